/*
 * Assembles the Home scene in code. It builds a Managers root, the scenery, the scrolling board
 * and the Home UI, creating each object under its parent and setting component fields by name
 * through Wire.Set. Build runs the steps in a fixed order because later steps read what earlier
 * ones made. BuildTabs hands out the tab, the power-up rows and the spin button; BuildBoosters
 * looks up the power-up view that BuildTabs added; BuildExtras returns the daily reward manager
 * for the controller; and the tutorial links to all of them. TestMode and Log must be set before
 * Build, and Placeholders.Fill runs last over every root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorleRo;
using Textures.UI.popup.DailyReward;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The Home scene as the editor would hold it: the managers, the scenery, the board, the top
    /// banner, the bottom tabs, the boosters, the bird, the x2 badge, the box, the daily calendar,
    /// the tutorial and the test tools, with the references that tie them.
    /// </summary>
    public static class HomeSceneBuilder
    {
        /// <summary>TestControl's isTestAll and isLog, as the start's options set them.</summary>
        public static bool TestMode;
        /// <summary>
        /// Defaults to true; like TestMode, it is read once, when BuildTestTools runs, so changing
        /// it after Build has no effect.
        /// </summary>
        public static bool Log = true;

        public static void Build()
        {
            // Managers is a root of its own, with a null parent; the pool manager comes first
            // because WirePools looks it up under this object.
            GameObject managers = Wire.Child(null, "Managers");
            Wire.Child<ObjectPoolManager>(managers, "ObjectPoolManager");
            WirePools(managers);
            // Each manager gets its own child object named after its type, e.g. a GameController
            // object holding a GameController component; later steps find them again with
            // GetComponentInChildren.
            foreach (Type type in new[]
            {
                typeof(GameController), typeof(Bootstrap), typeof(PowerUpManager), typeof(PlantManager), typeof(Excute),
                typeof(ThemeController), typeof(BoosterSoundListener), typeof(MyFacebook),
                typeof(PurchaserManager), typeof(AdsGameManager), typeof(LocalNotificationController),
                typeof(ReloadSceneOnKeyDown), typeof(TestNextDayForReward),
                typeof(FlyAnimManager), typeof(DailyRewardController)
            })
            {
                Wire.Child(managers, type.Name).AddComponent(type);
            }

            GameObject scenery = Wire.Screen("Scenery");
            BackgroundController background = Wire.Child<BackgroundController>(scenery, "Background");
            Wire.Child<GradientController>(scenery, "Gradient");
            for (int i = 0; i < 2; i++)
            {
                CloudItemMoved cloud = Wire.Child<CloudItemMoved>(scenery, "Cloud" + i);
                // Each cloud drifts across the upper sky at its own speed, as the editor places it.
                cloud.transform.localPosition = new Vector3(0, 700 - 250 * i, 0);
                // The chained calls set three fields on the same cloud. Both clouds drift between
                // x -400 and 400; cloud 0 sits at y 700 with speed 40, and cloud 1 at y 450 with
                // speed 70.
                Wire.Set(Wire.Set(Wire.Set(cloud, "xMin", -400f), "xMax", 400f), "moveSpeed", 40f + 30f * i);
                Wire.Child<Image>(cloud.gameObject, "Image").sprite = new Sprite { name = "cloud" };
            }

            GameObject board = Wire.Screen("Board");
            ScrollRect scroll = Wire.Child<ScrollRect>(board, "BoardScroll");
            RectTransform viewport = Wire.Child(scroll.gameObject, "Viewport").GetComponent<RectTransform>();
            // The viewport matches the 1080 by 1920 reference resolution given to the Home
            // screen's CanvasScaler below.
            viewport.sizeDelta = new Vector2(1080, 1920);
            RectTransform content = Wire.Child(viewport.gameObject, "Content").GetComponent<RectTransform>();
            scroll.viewport = viewport;
            scroll.content = content;
            scroll.vertical = true;
            scroll.horizontal = false;
            BoardView boardView = scroll.gameObject.AddComponent<BoardView>();
            Wire.Set(boardView, "scrollRect", scroll);
            Wire.Set(boardView, "boardItemViewPrefab", Prefabs.BoardItemView);
            BackGroundItem strips = Wire.Child<BackGroundItem>(scenery, "BackgroundStrips");
            // The strips follow the board's ScrollRect, so they are built after it even though
            // they live under Scenery.
            Wire.Set(strips, "scrollRect", scroll);
            // Three strips, bottom to top, one backgroundSize apart, moving at half the board's scroll.
            Wire.Set(Wire.Set(strips, "backgroundSize", 600f), "offsetMoved", 0.5f);
            for (int i = 0; i < 3; i++)
            {
                Image strip = Wire.Child<Image>(strips.gameObject, "Strip" + i);
                strip.sprite = new Sprite { name = "backgroundStrip" };
                // Strip i sits at y = 600 × i, that is 0, 600 and 1200, in step with the
                // backgroundSize of 600.
                strip.rectTransform.anchoredPosition = new Vector2(0, 600 * i);
            }
            // OptimizeManager gets the whole Board screen; the test panel's show/hide button later
            // calls its ShowHideBoard.
            Wire.Set(Wire.Child<OptimizeManager>(managers, "OptimizeManager"), "boardObj", board);

            GameObject ui = Wire.Screen("Home");
            CanvasScaler scaler = ui.AddComponent<CanvasScaler>();
            scaler.referenceResolution = new Vector2(1080, 1920);
            Menu menu = ui.AddComponent<Menu>();
            menu.canvasScaler = scaler;
            GameObject banner = Wire.Child(ui, "TopBanner");
            // The banner's Coin object is also the object the tutorial points at through
            // topBannerCoinObj.
            menu.coinFlyTargetObject = Wire.Child(banner, "Coin");
            menu.coinFlyTargetText = Wire.Child<Text>(menu.coinFlyTargetObject, "CoinText");
            Wire.Set(menu, "levelText", Wire.Child<Text>(banner, "LevelText"));
            Wire.Set(menu, "oxigenBar", Wire.Child<Image>(banner, "OxigenBar"));
            GameObject bannerButtons = Wire.Child(banner, "Buttons");
            Wire.Set(menu, "topBannerButtons", bannerButtons);
            Button(bannerButtons, "SettingsButton", "Settings", menu.OnSettingButtonClick);
            // The remove-ads button is passed by its GameObject, not by its Button component.
            Wire.Set(menu, "removeAdsButton", Button(bannerButtons, "RemoveAdsButton", "Remove ads", menu.OnRemoveAdsButtonClick).gameObject);
            NotificationCenter notifications = Wire.Child<NotificationCenter>(ui, "NotificationCenter");
            Wire.Child<FlyViewManager>(ui, "FlyViewManager");
            foreach (Type type in new[] { typeof(CheckQuitGame), typeof(CheckShowPolicyPopup), typeof(RateController) })
            {
                // Each of these three managers gets the Menu as its baseScene.
                Wire.Set(Wire.Child(managers, type.Name).AddComponent(type), "baseScene", menu);
            }

            // BuildTabs must run before the boosters and the tutorial, since its out values and
            // the PowerUpViewManager it adds are what they link to.
            BuildTabs(ui, notifications, out Tab tab, out List<PowerUpItemView> powerUpRows, out Button spinButton);
            BuildBoosters(ui, powerUpRows, out PowerUpRemainer miracleRainRemainer, out PowerUpActivator miracleRainActivator);
            // BuildExtras makes the daily calendar and returns its manager, which goes straight
            // into the DailyRewardController made among the managers above.
            Wire.Set(managers.GetComponentInChildren<DailyRewardController>(), "dailyRewardManager", BuildExtras(ui));
            // powerUpRows[0] is the row the tutorial's upgrade step gets as miraclaRainItem.
            BuildTutorial(ui, tab, spinButton, miracleRainRemainer, miracleRainActivator, powerUpRows[0], menu);
            BuildTestTools(ui, managers);

            GameObject popups = Wire.Child(ui, "Popups");
            Wire.Set(menu, "popupCanvas", popups.transform);
            Wire.Set(menu, "fadePanel", Wire.Child<Image>(popups, "FadePanel", false));
            ControlLoadingVideo loadingVideo = Wire.Child<ControlLoadingVideo>(ui, "ControlLoadingVideo");
            Wire.Set(loadingVideo, "loadingPanel", Wire.Child(loadingVideo.gameObject, "LoadingVideoPanel", false));
            // Runs after the loading panel exists, because it reads that panel back through
            // Wire.Get.
            WireSettingsAdsNotifications(managers, background, loadingVideo);

            // Placeholders.Fill runs over the four roots only after every object and link is in
            // place.
            foreach (GameObject root in new[] { managers, scenery, board, ui })
            {
                Placeholders.Fill(root);
            }
        }

        /// <summary>
        /// The day and night scenery, the interstitial spacing, the loading panel's words and the
        /// notifications' texts, as the editor holds them.
        /// </summary>
        private static void WireSettingsAdsNotifications(GameObject managers, BackgroundController background, ControlLoadingVideo loadingVideo)
        {
            // Each theme gets an image child named after its field, e.g. "night" gives a child
            // nightObject with the sprite nightBackground, set into the background's nightObject
            // field.
            foreach (string theme in new[] { "day", "night" })
            {
                Image image = Wire.Child<Image>(background.gameObject, theme + "Object");
                image.sprite = new Sprite { name = theme + "Background" };
                Wire.Set(background, theme + "Object", image.gameObject);
            }
            managers.GetComponentInChildren<AdsGameManager>().autoCountDelayShowInterstitial = true;
            // Reads back the loadingPanel that Build stored; the cast requires a GameObject to
            // have been stored in that field.
            Wire.Child<Text>(((GameObject)Wire.Get(loadingVideo, "loadingPanel")), "Text").text = "Loading video...";

            LocalNotificationController notifications = managers.GetComponentInChildren<LocalNotificationController>();
            // Local helper that builds one title-and-message pair.
            NotificationData Data(string title, string message) => new NotificationData { title = title, message = message };
            // The general and bug messages are arrays to choose from; each booster, the spin and
            // quitting get a single message.
            Wire.Set(notifications, "notificationDatas", new[] { Data("Your garden misses you", "Come back and breathe the fresh air of your trees."), Data("Your trees have grown", "Come and collect what they made.") });
            Wire.Set(notifications, "bugNotificationDatas", new[] { Data("Bugs on your trees!", "A bug is eating your income: tap it away.") });
            Wire.Set(notifications, "miracleRainNotificationData", Data("Miracle Rain is ready", "Make it rain on your garden again."));
            Wire.Set(notifications, "antiBugNotificationData", Data("Anti Bug is ready", "Keep the bugs away from your trees."));
            Wire.Set(notifications, "beLikeBeeNotificationData", Data("Be Like Bee is ready", "Let the bees boost your garden."));
            Wire.Set(notifications, "spinReadyNotificationData", Data("Free spin", "Your free spin is ready!"));
            Wire.Set(notifications, "quitGameNotificationData", Data("Your garden keeps growing", "Come back to collect your coins."));
        }

        private static void WirePools(GameObject managers)
        {
            ObjectPoolManager pools = managers.GetComponentInChildren<ObjectPoolManager>();
            pools.bugPrefab = Prefabs.Bug;
            pools.oxigenPrefab = Prefabs.Oxigen;
            pools.bubblePrefab = Prefabs.Bubble;
            pools.particleUpgradeTreePrefab = Prefabs.ParticleUpgradeTree;
            pools.particleEvolveTreePrefab = Prefabs.ParticleEvolveTree;
            pools.particlePlantTreePrefab = Prefabs.ParticlePlantTree;
            pools.fxTapPrefab = Prefabs.FxTap;
            pools.birdFlyBoxPrefab = Prefabs.BirdFlyBox;
            // Eleven pools share eight prefabs. Each pool takes the first prefab, in the inner
            // array's order, whose name is a prefix of the pool name or begins with the pool name;
            // a prefab named Oxigen would serve both Oxigen and OxigenTutorial. First throws if no
            // prefab name fits, which stops the build.
            foreach (string name in new[] { "Bug", "Oxigen", "OxigenTutorial", "Bubble", "BubbleTutorial", "ParticleUpgradeTree", "ParticleEvolveTree", "ParticlePlantTree", "FxTap", "FxTapTutorial", "BirdFly" })
            {
                // Each pool hands out the prefab named as it (the tutorial pools share theirs).
                GameObject prefab = new[] { pools.bugPrefab, pools.oxigenPrefab, pools.bubblePrefab, pools.particleUpgradeTreePrefab, pools.particleEvolveTreePrefab, pools.particlePlantTreePrefab, pools.fxTapPrefab, pools.birdFlyBoxPrefab }.First(p => name.StartsWith(p.name) || p.name.StartsWith(name));
                // Each pool is a child of the pool manager, named as the pool, with one option
                // holding its prefab.
                Wire.Child<Pool>(pools.gameObject, name)._PoolOptions.Add(new PoolOptions { prefab = prefab });
            }
        }

        /// <summary>
        /// Builds the bottom tabs: four buttons, four content panels under Container, then what
        /// each panel holds. The tab, the four power-up rows and the spin button come back through
        /// out parameters for BuildBoosters and BuildTutorial.
        /// </summary>
        private static void BuildTabs(GameObject ui, NotificationCenter notifications, out Tab tab, out List<PowerUpItemView> powerUpRows, out Button spinButton)
        {
            tab = Wire.Child<Tab>(ui, "Tab");
            RectTransform container = Wire.Child(tab.gameObject, "Container").GetComponent<RectTransform>();
            Wire.Set(tab, "containerRect", container);
            // The close button shows once the container has slid up.
            GameObject closeTab = Button(container.gameObject, "CloseTabButton", "Close", tab.OnCloseButtonClick).gameObject;
            closeTab.SetActive(false);
            Wire.Set(tab, "closeButton", closeTab);
            GameObject buttons = Wire.Child(tab.gameObject, "TabButtons");
            List<TabButtonClick> tabButtons = new List<TabButtonClick>();
            string[] names = { "tree", "powerUp", "spin", "specialTree" };
            Tab.TabState[] states = { Tab.TabState.Tree, Tab.TabState.PowerUp, Tab.TabState.Spin, Tab.TabState.SpecialTree };
            string[] badges = { "treeNotification", "powerupNotification", "spinNotification", "specialTreeNotification" };
            GameObject[] tabObjects = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // Capitalizes only the first letter: "powerUp" becomes "PowerUp", giving
                // PowerUpTabButton and PowerUpTabContent.
                string title = char.ToUpperInvariant(names[i][0]) + names[i].Substring(1);
                TabButtonClick tabButton = Wire.Child<TabButtonClick>(buttons, title + "TabButton");
                Button button = tabButton.gameObject.AddComponent<Button>();
                Wire.Child<Text>(tabButton.gameObject, "Label").text = title;
                button.onClick.AddListener(tabButton.OnClick);
                Wire.Set(tabButton, "image", tabButton.gameObject.AddComponent<Image>());
                Wire.Set(tabButton, "tab", tab);
                Wire.Set(tabButton, "button", button);
                // names, states and badges are read by the same index, so the three arrays must
                // stay in the same order.
                tabButton.state = states[i];
                // The field name is names[i] plus "Button", e.g. treeButton or spinButton;
                // BuildTutorial reads these same fields back by name.
                Wire.Set(tab, names[i] + "Button", tabButton);
                tabButtons.Add(tabButton);
                // Each tab button gets its own Badge child, handed to the NotificationCenter field
                // named in badges at the same index.
                Wire.Set(notifications, badges[i], Wire.Child(tabButton.gameObject, "Badge", false));
                tabObjects[i] = Wire.Child(container.gameObject, title + "TabContent");
                Wire.Set(tab, names[i] + "TabObj", tabObjects[i]);
            }
            Wire.Set(tab, "tabButtons", tabButtons);

            TreeViewManager trees = tabObjects[0].AddComponent<TreeViewManager>();
            Wire.Set(trees, "treeViewPrefab", Prefabs.TreeRow);
            // List makes a ScrollRect with a Viewport and a Content under the tab content.
            Wire.Set(trees, "scrollRect", List(tabObjects[0]));

            PowerUpViewManager powerUps = tabObjects[1].AddComponent<PowerUpViewManager>();
            ScrollRect powerUpList = List(tabObjects[1]);
            powerUpRows = new List<PowerUpItemView>();
            for (int i = 0; i < 4; i++)
            {
                // Four rows are instantiated under the list content and renamed PowerUpRow0 to
                // PowerUpRow3; the same list goes to the view manager and back to Build.
                GameObject row = UnityEngine.Object.Instantiate(Prefabs.PowerUpRow.gameObject, powerUpList.content);
                row.name = "PowerUpRow" + i;
                powerUpRows.Add(row.GetComponent<PowerUpItemView>());
            }
            Wire.Set(powerUps, "powerUpViewPrefab", Prefabs.PowerUpRow.gameObject);
            Wire.Set(powerUps, "listPowerupViews", powerUpRows);
            PowerUpVideo video = Wire.Child<PowerUpVideo>(tabObjects[1], "PowerUpVideo");
            Wire.Set(powerUps, "watchVideoButton", Button(video.gameObject, "WatchVideoButton", "Reload boosters", video.OnWatchVideoClick));

            SpinManager spin = tabObjects[2].AddComponent<SpinManager>();
            GameObject wheel = Wire.Child(tabObjects[2], "Wheel");
            Wire.Set(spin, "wheel", wheel.transform);
            // One slot image for each entry in SpinData's SpinItem list, so the wheel always has
            // as many slots as the data has items.
            Image[] icons = new Image[SpinData.Instance.SpinItem.Count];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Wire.Child<Image>(wheel, "Slot" + i);
            }
            Wire.Set(spin, "slotIcons", icons);
            // The spin button carries both labels; SpinManager gets the free and the video label
            // objects as separate fields.
            spinButton = Button(tabObjects[2], "SpinButton", "Spin", spin.OnSpinButtonClick);
            Text free = Wire.Child<Text>(spinButton.gameObject, "Free");
            free.text = "Free spin";
            Wire.Set(spin, "freeSpinObj", free.gameObject);
            Text byVideo = Wire.Child<Text>(spinButton.gameObject, "Video");
            byVideo.text = "Spin by video";
            Wire.Set(spin, "videoSpinObj", byVideo.gameObject);

            SpecialTreeViewManager special = tabObjects[3].AddComponent<SpecialTreeViewManager>();
            ScrollRect specialList = List(tabObjects[3]);
            Wire.Set(special, "specialTreeViewPrefab", Prefabs.SpecialTreeRow);
            Wire.Set(special, "scrollRect", specialList);
            Wire.Set(special, "content", specialList.content);
        }

        /// <summary>
        /// Makes a button, an activator and a particle for each of the three boosters in one pass,
        /// collecting them into lists in the same order: MiracleRain, AntiBug, BeLikeBee. The
        /// miracle rain button and activator come back out for the tutorial.
        /// </summary>
        private static void BuildBoosters(GameObject ui, List<PowerUpItemView> rows, out PowerUpRemainer miracleRain, out PowerUpActivator miracleRainActivator)
        {
            GameObject boosters = Wire.Child(ui, "Boosters");
            PowerUpActivatorManager activators = Wire.Child<PowerUpActivatorManager>(ui, "Activators");
            List<PowerUpRemainer> remainers = new List<PowerUpRemainer>();
            List<PowerUpActivator> activatorList = new List<PowerUpActivator>();
            List<PowerupParticle> particles = new List<PowerupParticle>();
            miracleRain = null;
            miracleRainActivator = null;
            foreach (PowerUpType type in new[] { PowerUpType.MiracleRain, PowerUpType.AntiBug, PowerUpType.BeLikeBee })
            {
                // Names come from the enum's string form, e.g. MiracleRainButton,
                // MiracleRainActivator and MiracleRainParticle.
                PowerUpRemainer remainer = Wire.Child<PowerUpRemainer>(boosters, type + "Button");
                remainer.type = type;
                Button button = remainer.gameObject.AddComponent<Button>();
                // Tapping a booster button calls that remainer's Use.
                button.onClick.AddListener(remainer.Use);
                Wire.Set(remainer, "thisButton", button);
                Wire.Set(remainer, "icon", remainer.gameObject.AddComponent<Image>());
                remainers.Add(remainer);
                PowerUpActivator activator = Wire.Child<PowerUpActivator>(activators.gameObject, type + "Activator");
                activator.type = type;
                activatorList.Add(activator);
                // Each booster type takes its own particle class; the cast gives the three
                // branches one common type.
                PowerupParticle particle = type == PowerUpType.MiracleRain ? Wire.Child<MiracleRainParticle>(boosters, type + "Particle")
                    : type == PowerUpType.AntiBug ? Wire.Child<AntibugParticle>(boosters, type + "Particle")
                    : (PowerupParticle)Wire.Child<BeLikeBeeParticle>(boosters, type + "Particle");
                Wire.Set(particle, "powerUpType", type);
                particles.Add(particle);
                if (type == PowerUpType.MiracleRain)
                {
                    miracleRain = remainer;
                    miracleRainActivator = activator;
                }
            }
            Wire.Set(activators, "powerupActivators", activatorList);
            // Searches the Home UI, inactive objects included, for the PowerUpViewManager added in
            // BuildTabs, so BuildTabs must already have run.
            PowerUpViewManager view = ui.GetComponentInChildren<PowerUpViewManager>(true);
            Wire.Set(view, "powerUpRemainer", remainers);
            Wire.Set(view, "powerUpParticle", particles);
        }

        private static DailyRewardManager BuildExtras(GameObject ui)
        {
            // The bird is a child of the Home UI holding a Bird child that carries the image, the
            // tap button and the Spine skeleton.
            BirdFlyManager bird = Wire.Child<BirdFlyManager>(ui, "BirdFly");
            RectTransform birdChild = Wire.Child(bird.gameObject, "Bird").GetComponent<RectTransform>();
            Wire.Set(bird, "birdChildRect", birdChild);
            Wire.Child<Image>(birdChild.gameObject, "BirdImage");
            birdChild.gameObject.AddComponent<Button>().onClick.AddListener(bird.OnChildButtonClick);
            Wire.Set(bird, "birdSkeleton", birdChild.gameObject.AddComponent<Spine.Unity.SkeletonGraphic>());
            // The bird waits just off the right edge (its flights run between x and -x); a tapped
            // bird leaves over the top; its box drops from under it.
            birdChild.localPosition = new Vector3(640, 0, 0);
            Wire.Set(bird, "boxSpawnPos", Wire.Child(birdChild.gameObject, "BoxSpawnPos").GetComponent<RectTransform>());
            RectTransform leave = Wire.Child(bird.gameObject, "TapTargetPosition").GetComponent<RectTransform>();
            leave.localPosition = new Vector3(0, 1200, 0);
            Wire.Set(bird, "tapTargetPosition", leave);
            Wire.Set(bird, "flyingAnim", "fly");
            Wire.Set(bird, "tapAnim", "tap");

            X2BoosterManager x2 = Wire.Child<X2BoosterManager>(ui, "X2Booster");
            RectTransform badge = Wire.Child(x2.gameObject, "X2Badge").GetComponent<RectTransform>();
            Wire.Set(x2, "imageRect", badge);
            badge.gameObject.AddComponent<Image>();
            badge.gameObject.AddComponent<Button>().onClick.AddListener(x2.OnX2BoosterButtonClick);
            Wire.Set(x2, "timeText", Wire.Child<Text>(badge.gameObject, "TimeText"));
            // The badge slides between a point by the right edge and one past it.
            foreach (var (field, x) in new[] { ("showingPos", 440f), ("hidingPos", 700f) })
            {
                GameObject point = Wire.Child(x2.gameObject, field);
                point.transform.localPosition = new Vector3(x, 0, 0);
                Wire.Set(x2, field, point.transform);
            }

            BoxTreeButton box = Wire.Child<BoxTreeButton>(ui, "BoxTreeButton");
            box.gameObject.AddComponent<Image>();
            box.gameObject.AddComponent<Button>().onClick.AddListener(box.OnBoxTreeButtonClick);
            BoxTreeUIManager boxList = Wire.Child<BoxTreeUIManager>(ui, "BoxTreeList");
            Wire.Set(boxList, "boxTreeItemPrefab", Prefabs.BoxTreeRow);
            // The list's panel holds its close button and its scroll content; the close button
            // gets no listener here.
            GameObject boxPanel = Wire.Child(boxList.gameObject, "BoxPanel", false);
            Wire.Set(boxList, "panel", boxPanel);
            Wire.Set(boxList, "closeButton", Button(boxPanel, "CloseBoxButton", "Close", null));
            Wire.Set(boxList, "content", List(boxPanel).content);

            PlantTreeMover mover = Wire.Child<PlantTreeMover>(ui, "PlantTreeMover");
            // The mover button likewise gets no listener here; moverModeObj is the hint text shown
            // with it.
            Wire.Set(mover, "moverButton", Button(mover.gameObject, "MoverButton", "Move trees", null));
            Text moverMode = Wire.Child<Text>(mover.gameObject, "MoverMode");
            moverMode.text = "Drag a tree to another place, or onto the box";
            Wire.Set(mover, "moverModeObj", moverMode.gameObject);
            LongPress longPress = Wire.Child<LongPress>(ui, "LongPress");
            GameObject card = Wire.Child(longPress.gameObject, "TreeCard");
            Wire.Set(longPress, "panel", card);
            // The card's three texts are named after the fields they fill.
            foreach (string field in new[] { "nameText", "levelText", "dpsText" })
            {
                Wire.Set(longPress, field, Wire.Child<Text>(card, field));
            }

            DailyRewardManager daily = Wire.Child<DailyRewardManager>(ui, "DailyReward", false);
            GameObject grid = Wire.Child(daily.gameObject, "Grid");
            // Fourteen cells: i % 7 == 6 makes the seventh and fourteenth cells, Day7 and Day14,
            // bonus cells. indexDay counts from 0, while the names count from Day1.
            for (int i = 0; i < 14; i++)
            {
                GameObject cell = UnityEngine.Object.Instantiate(i % 7 == 6 ? Prefabs.ItemDailyBonus : Prefabs.ItemDaily, grid.transform);
                cell.name = "Day" + (i + 1);
                cell.GetComponent<ItemDaily>().indexDay = i;
                // cell is declared inside the loop body, so each listener captures its own cell
                // and passes it to OnClickItemDaily.
                cell.AddComponent<Button>().onClick.AddListener(() => daily.OnClickItemDaily(cell));
            }
            Wire.Set(daily, "grid", grid);
            // Resources.Load returns null when no such asset sits in a Resources folder.
            daily.dailyRewardData = Resources.Load<ItemDailyScriptableObject>("DailyReward/DailyRewardData");
            // The cells' icons, in TypeRewardDaily's order.
            daily.iconValue = new[] { "daily_coin", "daily_tree", "daily_rain", "daily_anti_bug", "daily_be_like_bee" }.Select(name => new Sprite { name = name }).ToArray();
            daily.colorTextUnlocked = Color.white;
            daily.btnClaim = Button(daily.gameObject, "ClaimButton", "Claim", null).gameObject;
            // The claim listeners read daily.btnClaim and daily.btnClaimX2 when clicked and pass
            // the button object to their handlers.
            daily.btnClaim.GetComponent<Button>().onClick.AddListener(() => daily.OnClaim(daily.btnClaim));
            daily.btnClaimX2 = Button(daily.gameObject, "ClaimX2Button", "Claim x2 (video)", null).gameObject;
            daily.btnClaimX2.GetComponent<Button>().onClick.AddListener(() => daily.OnClaimX2(daily.btnClaimX2));
            Wire.Set(daily, "DoTweenAnimation", daily.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>());
            return daily;
        }

        /// <summary>
        /// Builds the tutorial steps in list order, links each step to the object it points at,
        /// then adds a continue button to any step that would otherwise have none.
        /// </summary>
        private static void BuildTutorial(GameObject ui, Tab tab, Button spinButton, PowerUpRemainer miracleRain, PowerUpActivator miracleRainActivator, PowerUpItemView miracleRainRow, Menu menu)
        {
            TutorialManager manager = Wire.Child<TutorialManager>(ui, "Tutorial");
            GameObject group = Wire.Child(manager.gameObject, "TutorialGroup");
            Wire.Set(manager, "tutorialGroup", group);
            // Reads back the tab button that BuildTabs stored under a field such as treeButton,
            // and returns its transform cast to RectTransform.
            RectTransform TabButton(string name) => (RectTransform)((TabButtonClick)Wire.Get(tab, name)).transform;
            // Each tuple names a field on the step and the value it gets; both plant-menu steps
            // get the Tree tab button as plantButtonTrans.
            var steps = new List<TutorialStep>
            {
                Step<TapToContinueTutorialStep>(group, TutorialType.TapToContinue),
                Step<TapToOpenPlantMenuTutorialStep>(group, TutorialType.TapToOpenPlantMenu, ("plantButtonTrans", TabButton("treeButton"))),
                Step<TapHereToPlantTutorialStep>(group, TutorialType.TapHereToPlant),
                Step<TapToSelectSlotToPlantTutorialStep>(group, TutorialType.TapToSelectSlotToPlant),
                Step<TapToGetMoreTokenTutorialStep>(group, TutorialType.TapToGetMoreTokens),
                Step<TapToContinueAfterGetmoreTokensTutorialStep>(group, TutorialType.TapToContinueAfterGetMoreTokens, ("topBannerCoinObj", menu.coinFlyTargetObject)),
                Step<TapToOpenPlantMenuAfterGetMoreTokensTutorial>(group, TutorialType.TapToOpenPlantMenuAfterGetMoreTokens, ("plantButtonTrans", TabButton("treeButton"))),
                Step<TapToUpgradeTreeTutorialStep>(group, TutorialType.TapToUpgradeTree),
                Step<TapToUpgradeX10TreeTutorialStep>(group, TutorialType.TapToUpgradeX10Tree),
                Step<BugTutorialStep>(group, TutorialType.BugTutorial),
                Step<TapToOpenSpinMenuTutorialStep>(group, TutorialType.TapToOpenSpinMenu, ("spinButtonTrans", TabButton("spinButton"))),
                Step<TapHereToSpinTutorialStep>(group, TutorialType.TapHereToSpin, ("spinButton", spinButton.transform)),
                Step<TapToOpenSpecialPlantMenuTutorialStep>(group, TutorialType.TapToOpenSpecialPlantMenu, ("specialPlantButtonTrans", TabButton("specialTreeButton"))),
                Step<SpecialPlantDescriptionTutorialStep>(group, TutorialType.SpecialPlantDescription),
                Step<TapToOpenBoosterMenuTutorialStep>(group, TutorialType.TapToOpenBoosterMenu, ("boosterButtonTrans", TabButton("powerUpButton"))),
                Step<TapToActiveBoosterTutorialStep>(group, TutorialType.TapToActiveBooster, ("miracleRainTrans", miracleRain.transform)),
                Step<LookYourBoosterIsActiveTutorialStep>(group, TutorialType.LookYourBoosterIsActive, ("miracleRainActivator", miracleRainActivator.transform)),
                Step<UpgradeBoosterTutorialStep>(group, TutorialType.UpgradeBooster, ("miraclaRainItem", miracleRainRow)),
            };
            // The manager receives the steps in exactly this order.
            Wire.Set(manager, "tutorialSteps", steps);
            // The parts that a step reveals once its player action is done carry the button that
            // ends it: the dead bug's, and the upgraded booster's "well done".
            BugTutorialStep bug = (BugTutorialStep)steps.Find(s => s.type == TutorialType.BugTutorial);
            // These two containers and their buttons are made before the loop below, so both steps
            // already own a Button and the loop skips them.
            GameObject bugRemoved = Wire.Child(bug.gameObject, "BugRemoved", false);
            Wire.Set(bug, "removeBugContainerTrans", bugRemoved.transform);
            Button(bugRemoved, "ContinueButton", "Continue", bug.Completed);
            UpgradeBoosterTutorialStep upgrade = (UpgradeBoosterTutorialStep)steps.Find(s => s.type == TutorialType.UpgradeBooster);
            GameObject wellDone = Wire.Child(upgrade.gameObject, "WellDone", false);
            Wire.Set(upgrade, "wellDoneContainerTrans", wellDone.transform);
            Button(wellDone, "ContinueButton", "Well done", upgrade.CompletedButtonClick);
            foreach (TutorialStep step in steps)
            {
                var completed = step.GetType().GetMethod("Completed");
                // GetMethod finds a public Completed, and DeclaringType must equal the step's own
                // class, so a Completed that is only inherited does not count. Steps that already
                // hold any Button, inactive ones included, are left alone.
                if (completed != null && completed.DeclaringType == step.GetType() && step.GetComponentInChildren<Button>(true) == null)
                {
                    // CreateDelegate binds this step's Completed as a UnityAction; it throws if
                    // Completed takes parameters or returns a value.
                    Button(step.gameObject, "ContinueButton", "Continue", (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), step, completed));
                }
            }
        }

        /// <summary>
        /// Creates a step of type T named after its TutorialType, gives it an Image and a Hint
        /// text, and sets each (field, value) pair on it; links may be empty.
        /// </summary>
        private static TutorialStep Step<T>(GameObject group, TutorialType type, params (string field, object value)[] links) where T : TutorialStep
        {
            T step = Wire.Child<T>(group, type.ToString(), false);
            step.gameObject.AddComponent<Image>();
            step.type = type;
            // What the overlay tells the player: the step's name in words.
            Wire.Child<Text>(step.gameObject, "Hint").text = System.Text.RegularExpressions.Regex.Replace(type.ToString(), "(?<=[a-z0-9])(?=[A-Z])", " ");
            foreach (var (field, value) in links)
            {
                Wire.Set(step, field, value);
            }
            return step;
        }

        /// <summary>
        /// Builds the test menu button and its panel of inputs, toggle, dropdown and buttons, plus
        /// TestControl with its FPS and console objects.
        /// </summary>
        private static void BuildTestTools(GameObject ui, GameObject managers)
        {
            GameObject tools = Wire.Child(ui, "TestTools");
            TestMenu menu = Wire.Child<TestMenu>(tools, "TestMenu");
            Button(menu.gameObject, "TestMenuButton", "Test", menu.OnClickTestMenu);
            GameObject panel = Wire.Child(menu.gameObject, "TestMenuPanel", false);
            Wire.Set(menu, "testMenuPanel", panel);
            // Must follow the Button call above: transform.Find looks up the direct child
            // TestMenuButton, and the first Text under it is that button's Label.
            Wire.Set(menu, "testMenuButtonText", menu.transform.Find("TestMenuButton").GetComponentInChildren<Text>());
            Wire.Set(menu, "coinInputField", Wire.Child<InputField>(panel, "CoinInput"));
            Wire.Set(menu, "levelInputField", Wire.Child<InputField>(panel, "LevelInput"));
            Toggle plantTimeZero = Wire.Child<Toggle>(panel, "PlantTimeZeroToggle");
            // The listener drops the toggle's new value, because OnFakeTimePlantToggleChanged
            // takes no argument.
            plantTimeZero.onValueChanged.AddListener(on => menu.OnFakeTimePlantToggleChanged());
            Wire.Set(menu, "fakeTimePlantToggle", plantTimeZero);
            Wire.Set(menu, "listSpecialTreeDropdown", Wire.Child<Dropdown>(panel, "SpecialTreeDropdown"));
            Button(panel, "UnlockSpecialTreeButton", "Unlock special tree", menu.UnlockSpecialTree);
            Button(panel, "UnlockAllSpecialTreesButton", "Unlock all special trees", menu.UnlockAllTreeSpecial);
            Button(panel, "AddCoinButton", "Add coins", menu.OnClickAddCoinButton);
            Button(panel, "SpendCoinButton", "Spend coins", menu.OnClickSpendCoinButton);
            Button(panel, "SetLevelButton", "Set level", menu.OnClickAddLevelButton);
            OptimizeManager optimize = managers.GetComponentInChildren<OptimizeManager>();
            // Uses the OptimizeManager made in Build, whose boardObj is the Board screen.
            Button(panel, "ShowHideBoardButton", "Show/hide board", optimize.ShowHideBoard);
            FetchData fetch = Wire.Child<FetchData>(panel, "FetchData");
            Button(fetch.gameObject, "FetchDataButton", "Fetch remote config", fetch.OnClick);

            TestControl control = Wire.Child<TestControl>(tools, "TestControl");
            // The static options are copied here, once, at build time.
            control.isTestAll = TestMode;
            control.isLog = Log;
            // FPS and the console view each sit on their own Text object; TestControl gets the
            // objects, not the components.
            FPS fps = Wire.Child<Text>(tools, "FPS", false).gameObject.AddComponent<FPS>();
            Wire.Set(control, "fps", fps.gameObject);
            Wire.Set(control, "srcDebug", Wire.Child<Text>(tools, "SRDebugger", false).gameObject.AddComponent<SRDebugger.UI.ConsoleView>().gameObject);
        }

        /// <summary>
        /// A scroll list three levels deep: List, Viewport under it, Content under that; callers
        /// use the returned ScrollRect's content as the parent for rows.
        /// </summary>
        private static ScrollRect List(GameObject parent)
        {
            ScrollRect list = Wire.Child<ScrollRect>(parent, "List");
            list.viewport = Wire.Child(list.gameObject, "Viewport").GetComponent<RectTransform>();
            list.content = Wire.Child(list.viewport.gameObject, "Content").GetComponent<RectTransform>();
            return list;
        }

        private static Button Button(GameObject parent, string name, string label, UnityAction onClick)
        {
            // Every button here is an Image object with a Button added and a Label text child,
            // e.g. "Settings".
            Button button = Wire.Child<Image>(parent, name).gameObject.AddComponent<Button>();
            Wire.Child<Text>(button.gameObject, "Label").text = label;
            // A null onClick leaves the button with no listener, for callers that add their own or
            // none.
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }
    }
}
