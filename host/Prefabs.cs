/*
 * Builds the game's prefab templates in code: the popups registered under "Popups/" paths, the
 * pooled effect roots and the list-row templates kept in static properties. Register runs Popups,
 * Pooled and Rows inside the scope returned by Engine.BuildingAssets, so every object is made
 * while that scope is open. Each builder makes a root with Root, adds children through Child, Btn
 * and Label, and hands references to Set under the field names the components use. Btn and On
 * attach method groups of the instance being built, so each listener is bound to that instance.
 * The properties stay null until Register has run.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using Textures.UI.popup.DailyReward;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Wire;

namespace Host
{
    /// <summary>
    /// What the Unity project keeps as prefabs: the popups that BaseScene.OpenPopup loads from
    /// "Popups/NAME", the pooled effects that ObjectPoolManager hands out, and the list rows that
    /// views instantiate. Buttons that the editor wired get their listeners as method groups, so a
    /// copy calls its own component. Serialized fields left empty are filled by the engine (blank
    /// children) and by Placeholders (art).
    /// </summary>
    public static class Prefabs
    {
        // Pooled objects: ObjectPoolManager's prefab fields and the pools' options.
        public static GameObject Bug { get; private set; }
        public static GameObject Oxigen { get; private set; }
        public static GameObject Bubble { get; private set; }
        public static GameObject ParticleUpgradeTree { get; private set; }
        public static GameObject ParticleEvolveTree { get; private set; }
        public static GameObject ParticlePlantTree { get; private set; }
        public static GameObject FxTap { get; private set; }
        public static GameObject BirdFlyBox { get; private set; }

        // List rows.
        public static BoardItemView BoardItemView { get; private set; }
        /// <summary>
        /// Rows whose component is needed later are stored as that component, while the special
        /// row, the daily cells and the pooled objects are stored as their GameObject.
        /// </summary>
        public static TreeViewItem TreeRow { get; private set; }
        public static GameObject SpecialTreeRow { get; private set; }
        public static BoxTreeItemView BoxTreeRow { get; private set; }
        public static PowerUpItemView PowerUpRow { get; private set; }
        public static GameObject ItemDaily { get; private set; }
        public static GameObject ItemDailyBonus { get; private set; }

        /// <summary>
        /// Must run before anything reads the properties. A second call builds every template again
        /// and reassigns each property.
        /// </summary>
        public static void Register()
        {
            // The three builders share no state, so their order only changes the order in which
            // objects are created.
            using (Engine.BuildingAssets())
            {
                Popups();
                Pooled();
                Rows();
            }
        }

        private static void Popups()
        {
            PolicyPopup policy = Popup<PolicyPopup>("PolicyPopup", "Terms of Service",
                "Please read and accept our Terms of Service and Privacy Policy to play.");
            // Each button gets the sound listener first and then the action, and a UnityEvent
            // invokes its listeners in the order they were added.
            Btn(policy, "TermsButton", "Terms of Service", policy.PlaySoundButtonClick, policy.OnTermsOfServiceButtonClick);
            Btn(policy, "PolicyButton", "Privacy Policy", policy.PlaySoundButtonClick, policy.OnPolicyButtonClick);
            Btn(policy, "AcceptButton", "Accept", policy.PlaySoundButtonClick, policy.OnAcceptButtonClick);

            RatePopup rate = Popup<RatePopup>("RatePopup", "Enjoying the game?", "Give us five stars on the store!");
            Btn(rate, "RateButton", "Rate", rate.PlaySoundButtonClick, rate.OnRateButtonClick);
            Btn(rate, "CloseButton", "Later", rate.PlaySoundButtonClick, rate.Close);

            ExitPopup exit = Popup<ExitPopup>("ExitPopup", "Quit", "Do you really want to leave the game?");
            Btn(exit, "YesButton", "Yes", exit.PlaySoundButtonClick, exit.OnYesButtonClick);
            Btn(exit, "NoButton", "No", exit.PlaySoundButtonClick, exit.OnNoButtonClick);

            SettingPopup setting = Popup<SettingPopup>("SettingPopup", "Settings", null);
            // Btn puts the Button on the object of the Image it creates, so GetComponent<Image> on
            // the returned button gives the image that each toggle repaints.
            Set(setting, "soundButtonImage", Btn(setting, "SoundButton", "Sound", setting.PlaySoundButton, setting.SoundButtonClick).GetComponent<Image>());
            Set(setting, "musicButtonImage", Btn(setting, "MusicButton", "Music", setting.PlaySoundButton, setting.MusicButtonClick).GetComponent<Image>());
            Set(setting, "vibrationButtonImage", Btn(setting, "VibrationButton", "Vibration", setting.PlaySoundButton, setting.VibrationButtonClick).GetComponent<Image>());
            // The theme button is the only toggle here without the click sound listener.
            Set(setting, "themeModeButtonImage", Btn(setting, "ThemeModeButton", "Theme", setting.ThemeModeButtonClick).GetComponent<Image>());
            Button rateApp = Btn(setting, "RateButton", "Rate us", setting.PlaySoundButton, setting.OnRateAppButtonClick);
            // The rate button pulses: it scales to 1.1 over 0.5 s and back again, so one cycle
            // lasts 1 s.
            DOTweenAnimation pulse = rateApp.gameObject.AddComponent<DOTweenAnimation>();
            pulse.animationType = DOTweenAnimation.AnimationType.Scale;
            pulse.id = "RateButtonTweenID";
            pulse.duration = 0.5f;
            pulse.endValueV3 = new Vector3(1.1f, 1.1f, 1f);
            // -1 loops repeat forever, and Yoyo plays each loop in reverse after the forward one.
            pulse.loops = -1;
            pulse.loopType = LoopType.Yoyo;
            // With autoPlay off the pulse only runs when something plays it by its id
            // "RateButtonTweenID".
            pulse.autoPlay = false;
            Btn(setting, "FeedbackButton", "Feedback", setting.OnFeedbackClick);
            Btn(setting, "FollowButton", "Follow us", setting.OnFollowClick);
            Btn(setting, "CloseButton", "Close", setting.OnCloseButtonClick);

            RemoveAdsPopup removeAds = Popup<RemoveAdsPopup>("RemoveAdsPopup", "Remove Ads", "Play without adverts, for good.");
            // The label is null, so no "Text" child is made; txtPrice is the button's label
            // instead and starts as "Buy".
            Button buy = Btn(removeAds, "BuyButton", null, removeAds.PlaySoundButtonClick, removeAds.OnRemoveAdsButtonClick);
            removeAds.txtPrice = Label(buy, "txtPrice", "Buy");
            Btn(removeAds, "CloseButton", "Close", removeAds.ClosePopup);

            X2BoosterPopup x2 = Popup<X2BoosterPopup>("X2BoosterPopup", "x2 Booster", "Watch a video to run a booster for twice its time.");
            Btn(x2, "YesButton", "Watch video", x2.PlaySoundButtonTap, x2.OnYesButtonClick);
            Btn(x2, "NoButton", "No thanks", x2.PlaySoundButtonTap, x2.OnNoButtonClick);

            // With no title or message, the popup gets no Title or Message label; RewardParts
            // supplies tittleText instead.
            SpinRewardPopup spin = Popup<SpinRewardPopup>("SpinRewardPopup", null, null);
            RewardParts(spin);
            // The false argument makes the card image start inactive.
            Set(spin, "cardRewardImageObj", Child<Image>(spin.gameObject, "cardRewardImageObj", false).gameObject);
            Button spinX2 = Btn(spin, "ClaimX2Button", "Claim more (video)", spin.OnVideoX2ButtonClick);
            Set(spin, "claimX2ButtonObj", spinX2.gameObject);
            Set(spin, "xnButtonImage", spinX2.GetComponent<Image>());
            Btn(spin, "ClaimButton", "Claim", spin.OnClaim);

            // It claims by itself 1.5 s after it opens.
            RewardParts(Popup<DailyRewardPopup>("DailyRewardPopup", null, null));

            TreeGrownPopup grown = Popup<TreeGrownPopup>("TreeGrownPopup", "Your tree has grown!", null);
            Btn(grown, "ClaimButton", "Claim", grown.OnClaimButtonClick);
            // The popup keeps the GameObject of the x2 button rather than the Button.
            Set(grown, "claimX2ButtonObj", Btn(grown, "ClaimX2Button", "Claim x2 (video)", grown.OnClaimX2ButtonClick).gameObject);

            LevelUpBonusPopUp levelUp = Popup<LevelUpBonusPopUp>("LevelUpBonusPopup", "Level up bonus", null);
            Btn(levelUp, "ClaimButton", "Claim", levelUp.OnClaimButtonClick);
            Set(levelUp, "rewardTreeButtonObj", Btn(levelUp, "RewardTreeButton", "Get a special seed (video)", levelUp.OnRewardTreeButtonClick).gameObject);

            SpecialInformationPopup info = Popup<SpecialInformationPopup>("SpecialInformationPopup", "Special trees", null);
            Btn(info, "CloseButton", "Close", info.OnCloseButtonClick);
        }

        private static void Pooled()
        {
            // 200 by 200 is the bug root's size.
            Bug bug = Root<Bug>("Bug", 200, 200);
            Transform avatar = Child(bug.gameObject, "childAvatar").transform;
            // The skeleton sits under the avatar, so the bug keeps two transforms: the avatar and
            // the avatar's child.
            SkeletonGraphic bugSkeleton = Child<SkeletonGraphic>(avatar.gameObject, "childOfChildAvatar");
            Set(bug, "childAvatar", avatar);
            Set(bug, "childOfChildAvatar", bugSkeleton.transform);
            Set(bug, "skeletonGraphic", bugSkeleton);
            Set(bug, "skinNames", new List<string> { "green", "red" });
            // Each of these fields receives its own name as the animation name, for example
            // flyAnim = "flyAnim".
            Anims(bug, "flyAnim", "hitAnim", "diedAnim", "scaleAnim");
            // The patrol path around the tree, read from the points in Awake.
            Vector2[] patrol = { new Vector2(-120, 60), new Vector2(0, 140), new Vector2(120, 60), new Vector2(0, -40) };
            foreach (Vector2 point in patrol)
            {
                // Each pass adds another child named "BugPoint", so the four points differ only by
                // their sibling order and their anchored positions.
                Child<BugPoint>(bug.gameObject, "BugPoint").GetComponent<RectTransform>().anchoredPosition = point;
            }
            Bug = bug.gameObject;

            // The oxygen view is a bare 200 by 60 root with no children.
            Oxigen = Root<OxigenView>("Oxigen", 200, 60).gameObject;
            BubbleView bubble = Root<BubbleView>("Bubble", 40, 40);
            Image bubbleImage = Child<Image>(bubble.gameObject, "image");
            bubbleImage.sprite = new Sprite { name = "bubble" };
            Set(bubble, "image", bubbleImage);
            Bubble = bubble.gameObject;
            // The evolve, plant and tap effects are bare roots with nothing wired.
            ParticleEvolveTree = Root<ParticleEvolveTree>("ParticleEvolveTree", 300, 300).gameObject;
            ParticlePlantTree = Root<ParticlePlantTree>("ParticlePlantTree", 300, 300).gameObject;
            FxTap = Root<FxTap>("FxTap", 100, 100).gameObject;
            ParticleUpgradeTree upgrade = Root<ParticleUpgradeTree>("ParticleUpgradeTree", 300, 300);
            // Sets upgradeAnim = "upgradeAnim" and upgradeX10Anim = "upgradeX10Anim".
            Anims(upgrade, "upgradeAnim", "upgradeX10Anim");
            ParticleUpgradeTree = upgrade.gameObject;

            BirdFlyBox box = Root<BirdFlyBox>("BirdFlyBox", 150, 150);
            Anims(box, "fallingAnim", "openAnim");
            // The box pays out at the "particle" event of its opening.
            SkeletonDataAsset boxData = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            boxData.name = "boxSkeleton";
            // Only openAnim gets an entry. Its single "particle" event fires 0.5 s into the
            // animation, and fallingAnim has no entry.
            boxData.animations.Add(new SkeletonDataAsset.AnimationInfo
            {
                name = "openAnim",
                events = { new SkeletonDataAsset.EventInfo { name = "particle", time = 0.5f } },
            });
            SkeletonGraphic boxSkeleton = Child<SkeletonGraphic>(box.gameObject, "boxSkeleton");
            boxSkeleton.skeletonDataAsset = boxData;
            Set(box, "boxSkeleton", boxSkeleton);
            // It falls a screen's height in about two seconds; its burst plays once.
            Set(box, "moveSpeed", 900f);
            ParticleSystem burst = Child<ParticleSystem>(box.gameObject, "particle");
            // The main module is a struct, but its setters act on the particle system, so changing
            // this local copy still changes burst.
            ParticleSystem.MainModule main = burst.main;
            main.loop = false;
            // With looping off, the burst runs its 1.5 s duration once and then stops emitting.
            main.duration = 1.5f;
            Set(box, "particle", burst);
            BirdFlyBox = box.gameObject;
        }

        private static void Rows()
        {
            BoardItemView = BoardItemRow();

            // TreeRowBase supplies the shared buttons, and the ordinary row only adds the video
            // unlock button, its text and its progress image.
            TreeViewItem tree = TreeRowBase<TreeViewItem>("TreeViewItem");
            // No listener is added to this button here.
            Button unlockVideo = Btn(tree, "UnlockVideoButton", "Unlock (video)");
            Set(tree, "unlockVideoButton", unlockVideo);
            Set(tree, "unlockVideoText", Label(unlockVideo, "unlockVideoText", ""));
            Set(tree, "unlockVideoProgressImage", Child<Image>(unlockVideo.gameObject, "unlockVideoProgressImage"));
            TreeRow = tree;

            SpecialTreeViewItem special = TreeRowBase<SpecialTreeViewItem>("SpecialTreeViewItem");
            // On reads the Button that TreeRowBase stored in "plantButton", so the shared parts
            // must be built first. The PlantButton returned here is the script TreeRowBase added
            // to that button.
            Set(special, "plantButtonScript", On(special, "plantButton", special.PlaySoundButtonClick, special.OnPlantButtonClick).GetComponent<PlantButton>());
            On(special, "upgradeButton", special.PlaySoundButtonUpgrade, special.OnUpgrade);
            On(special, "x10Button", special.PlaySoundButtonX10, special.OnUpgradeX10);
            On(special, "watchVideoButton", special.PlaySoundButtonClick, special.OnWatchVideo);
            // On with no listeners only returns the stored button. Find then looks for the direct
            // child "upgradeTittleText" that TreeRowBase made but did not store.
            Set(special, "upgradeTittleText", On(special, "upgradeButton").transform.Find("upgradeTittleText").GetComponent<Text>());
            // The MAX marker and the locked text start inactive.
            Set(special, "maxUpgradeObj", Label(special, "maxUpgradeObj", "MAX", false).gameObject);
            Set(special, "giftTreeSeedLockedText", Label(special, "giftTreeSeedLockedText", "Plant the seed to grow it", false));
            // The seed count sits in its icon, so it hides with it on an unlocked row.
            GameObject cardIcon = Child<Image>(special.gameObject, "cardIcon").gameObject;
            Set(special, "cardIcon", cardIcon);
            // cardText is made under cardIcon, not under the row root.
            Set(special, "cardText", Label(cardIcon, "cardText", ""));
            SpecialTreeRow = special.gameObject;

            BoxTreeItemView boxRow = Root<BoxTreeItemView>("BoxTreeItemView", 1000, 200);
            // The row's own Image sits on its root object.
            Set(boxRow, "thisImage", boxRow.gameObject.AddComponent<Image>());
            GameObject container = Child(boxRow.gameObject, "container");
            Set(boxRow, "container", container);
            Set(boxRow, "icon", Child<Image>(container, "icon"));
            Set(boxRow, "nameText", Label(container, "nameText", ""));
            Set(boxRow, "level", Label(container, "level", ""));
            // Place is a child of the container, so it shows and hides with it.
            Btn(container, "PlaceButton", "Place", boxRow.OnPlaceButtonClick);
            BoxTreeRow = boxRow;

            // Its upgrade button is wired by Init.
            PowerUpItemView power = Root<PowerUpItemView>("PowerUpItemView", 1000, 200);
            Set(power, "background", power.gameObject.AddComponent<Image>());
            // upgradeButton is assigned directly, without Set, and gets no listener here.
            power.upgradeButton = Btn(power, "UpgradeButton", "Upgrade");
            // The cost label is made inside the upgrade button.
            Set(power, "costText", Label(power.upgradeButton, "costText", ""));
            Set(power, "maxUpgradeObj", Label(power, "maxUpgradeObj", "MAX", false).gameObject);
            PowerUpRow = power;

            // Calendar cells, in the child order DailyRewardManager reads.
            ItemDaily = DailyCell("ItemDaily", "background", "lock", "claimed", "name", "icon", "value");
            ItemDailyBonus = DailyCell("ItemDailyBonus", "claimedBackground", "lock", "name", "claimed");
        }

        /// <summary>
        /// A plot of the board with its three slots, each holding a tree view with its growing
        /// countdown.
        /// </summary>
        private static BoardItemView BoardItemRow()
        {
            // A plot is 1080 by 500, wider than the 1000-wide rows.
            BoardItemView item = Root<BoardItemView>("BoardItemView", 1080, 500);
            GameObject root = item.gameObject;
            Anims(item, "idleLockAnim", "activeLockAnim");
            // UIOptimizeHolder is added on the plot's root object.
            Set(item, "uiOptimizeHolder", root.AddComponent<UIOptimizeHolder>());
            Set(item, "lockObject", Child<Image>(root, "lockObject").transform);
            // A null label makes the unlock button with no "Text" child.
            Set(item, "unlockedButton", Btn(root, "UnlockButton", null, item.OnUnlockedButtonClick));
            Button video = Btn(root, "UnlockVideoButton", "Unlock (video)", item.OnWatchVideoUnlockButtonClick);
            // The video unlock button starts hidden, and the plot keeps its GameObject.
            video.gameObject.SetActive(false);
            Set(item, "unlockVideoButton", video.gameObject);
            Set(item, "unlockWithVideoText", Label(video, "unlockWithVideoText", ""));
            Set(item, "unlockWithVideoProgressImage", Child<Image>(video.gameObject, "unlockWithVideoProgressImage"));
            // The gradient light starts inactive.
            Set(item, "lockGradientLightObj", Child(root, "lockGradientLightObj", false));
            Transform top = Child(root, "topTutorialPos").transform;
            Transform bottom = Child(root, "bottomTutorialPos").transform;
            // The tutorial anchors sit 150 units above and below the plot's centre.
            top.localPosition = new Vector3(0, 150, 0);
            bottom.localPosition = new Vector3(0, -150, 0);
            Set(item, "topTutorialPos", top);
            Set(item, "bottomTutorialPos", bottom);
            item.itemSlotsView = new List<BoardItemSlotView>();
            for (int i = 0; i < 3; i++)
            {
                BoardItemSlotView slot = Child<BoardItemSlotView>(root, "Slot" + i);
                slot.gameObject.AddComponent<Image>();
                // x = -330 + 330 * i gives -330, 0 and 330 for slots 0 to 2, all 60 units below
                // the centre.
                slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(-330 + 330 * i, -60);
                // The "plant here" mark is the lit slot's button.
                Button plantHere = Btn(slot, "PlantHereButton", "Plant here", slot.OnPlantClick);
                Set(slot, "plantHereImage", plantHere.GetComponent<Image>());
                Set(slot, "plantButton", plantHere.gameObject);

                PlantTreeView tree = Child<PlantTreeView>(slot.gameObject, "PlantTreeView");
                // Moving the tree view to the first sibling draws it behind the plant-here button
                // made before it, because UI draws later siblings on top.
                tree.transform.SetAsFirstSibling();
                Set(tree, "skeletonGraphicObj", Child(tree.gameObject, "skeletonGraphicObj"));
                Set(tree, "particleSpecialTree", Child<ParticleSystem>(tree.gameObject, "particleSpecialTree", false));
                // The countdown starts inactive, and it is given a reference back to its tree
                // view.
                PlantWaitting waitting = Child<PlantWaitting>(tree.gameObject, "plantWaitting", false);
                Set(waitting, "plantTreeView", tree);
                Set(waitting, "progressText", Label(waitting, "progressText", ""));
                Set(waitting, "progressImage", Child<Image>(waitting.gameObject, "progressImage"));
                Set(waitting, "videoButton", Btn(waitting, "SkipVideoButton", "Grow now (video)", waitting.OnWatchVideoClick));
                Set(tree, "plantWaitting", waitting);
                // The slot's tree view and the plot's slot list are public fields, so they are
                // assigned directly.
                slot.plantTreeView = tree;
                item.itemSlotsView.Add(slot);
            }
            // Fill runs after all three slots exist, so it reaches every child of the plot.
            Placeholders.Fill(root);
            return item;
        }

        /// <summary>
        /// The parts an ordinary and a special tree row share, under the same field names: the
        /// plant, upgrade, x10 and video buttons.
        /// </summary>
        private static T TreeRowBase<T>(string name) where T : MonoBehaviour
        {
            // Both kinds of tree row are 1000 by 220 and keep their own Image as thisImage.
            T row = Root<T>(name, 1000, 220);
            Set(row, "thisImage", row.gameObject.AddComponent<Image>());

            Button plant = Btn(row, "PlantButton", null);
            // The PlantButton script lives on the plant button's object, and its thisImage is that
            // button's Image.
            PlantButton plantScript = plant.gameObject.AddComponent<PlantButton>();
            Set(plantScript, "thisImage", plant.GetComponent<Image>());
            // The information button is nested inside the plant button, starts hidden, and calls
            // the PlantButton script, not the row.
            Button information = Btn(plant, "InformationButton", "i", plantScript.PlaySoundButtonClick, plantScript.OnInformationButtonClick);
            information.gameObject.SetActive(false);
            Set(plantScript, "informationButton", information.gameObject);
            Set(row, "plantButton", plant);

            Button upgrade = Btn(row, "UpgradeButton", null);
            // This title is not stored, so the special row finds it by name later.
            Label(upgrade, "upgradeTittleText", "Upgrade");
            Set(row, "upgradeText", Label(upgrade, "upgradeText", ""));
            Set(row, "coinIcon", Child<Image>(upgrade.gameObject, "coinIcon"));
            Set(row, "upgradeButton", upgrade);

            Button x10 = Btn(row, "UpgradeX10Button", null);
            // The x10 button starts hidden. Its title and value labels are made inside it.
            x10.gameObject.SetActive(false);
            Set(row, "upgradeMultiTittle", Label(x10, "upgradeMultiTittle", ""));
            Set(row, "upgradeMultiText", Label(x10, "upgradeMultiText", ""));
            Set(row, "x10Button", x10);

            // The video button gets no listener here; the special row adds its listeners through
            // On.
            Set(row, "watchVideoButton", Btn(row, "WatchVideoButton", "Grow now (video)"));
            // Fill runs after the shared parts but before the subclass parts that callers add.
            Placeholders.Fill(row.gameObject);
            return row;
        }

        /// <summary>
        /// Both kinds of cell use the ItemDaily component and differ only in their parts. The parts
        /// "name" and "value" become empty Text labels, and every other part becomes an Image with
        /// a sprite named after it. For ItemDailyBonus this gives the claimedBackground image, the
        /// lock image, the name label and the claimed image, in that order.
        /// </summary>
        private static GameObject DailyCell(string name, params string[] parts)
        {
            GameObject cell = Root<ItemDaily>(name, 200, 240).gameObject;
            foreach (string part in parts)
            {
                if (part == "name" || part == "value")
                {
                    Label(cell, part, "");
                }
                else
                {
                    Child<Image>(cell, part).sprite = new Sprite { name = part };
                }
            }
            return cell;
        }

        /// <summary>
        /// The title, picture and the five reward descriptions (hidden until the reward's type shows
        /// one) of the spin and daily reward popups, which use the same field names.
        /// </summary>
        private static void RewardParts(Popup popup)
        {
            // In each entry, the first name is the container and the rest are labels inside it.
            // The card entry has a description but no reward text.
            string[][] containers =
            {
                new[] { "goldDescriptionContainer", "goldDescriptionText", "goldRewardText" },
                new[] { "cardDescriptionContainer", "cardDescriptionText" },
                new[] { "miracleRainDescriptionContainer", "miracleRainDescriptionText", "miracleRainRewardText" },
                new[] { "beLikeBeeDescriptionContainer", "beLikeBeeDescriptionText", "beLikeBeeRewardText" },
                new[] { "antibugDescriptionContainer", "antiBugDescriptionText", "antiBugRewardText" },
            };
            Set(popup, "tittleText", Label(popup, "tittleText", ""));
            Set(popup, "rewardImage", Child<Image>(popup.gameObject, "rewardImage"));
            foreach (string[] names in containers)
            {
                // The false argument makes the container inactive, so its labels stay hidden even
                // though they are active.
                GameObject container = Child(popup.gameObject, names[0], false);
                Set(popup, names[0], container);
                // Starting at 1 skips the container's own name.
                for (int i = 1; i < names.Length; i++)
                {
                    Set(popup, names[i], Label(container, names[i], ""));
                }
            }
            // Sets startAnim = "startAnim" and idleAnim = "idleAnim" on the popup.
            Anims(popup, "startAnim", "idleAnim");
        }

        /// <summary>
        /// A popup root registered under "Popups/NAME", with its title and message when given.
        /// </summary>
        private static T Popup<T>(string name, string title, string message) where T : Popup
        {
            // Every popup root is 900 by 1200.
            T popup = Root<T>(name, 900, 1200);
            if (title != null)
            {
                Label(popup, "Title", title);
            }
            if (message != null)
            {
                Label(popup, "Message", message);
            }
            // Fill runs before registration, after the Title and Message labels exist. It runs
            // before any buttons the caller adds afterwards.
            Placeholders.Fill(popup.gameObject);
            // For example, RatePopup is registered as "Popups/RatePopup".
            Engine.RegisterPrefab("Popups/" + name, popup.gameObject);
            return popup;
        }

        private static T Root<T>(string name, float width, float height) where T : Component
        {
            // A null parent makes a top-level object. The next line relies on Child giving it a
            // RectTransform.
            T root = Child<T>(null, name);
            root.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            return root;
        }

        /// <summary>
        /// A button with an image, a "Text" label when given, and the listeners the editor set.
        /// </summary>
        private static Button Btn(Component parent, string name, string label, params UnityAction[] calls)
        {
            // Forwards to the GameObject overload.
            return Btn(parent.gameObject, name, label, calls);
        }

        private static Button Btn(GameObject parent, string name, string label, params UnityAction[] calls)
        {
            // The Button goes on the object of the Image made here, which is why callers get the
            // image from the returned button.
            Button button = Child<Image>(parent, name).gameObject.AddComponent<Button>();
            // A null label makes no "Text" child, while an empty string still makes one.
            if (label != null)
            {
                Label(button, "Text", label);
            }
            // With no listeners passed, calls is empty and the button comes back without any.
            foreach (UnityAction call in calls)
            {
                button.onClick.AddListener(call);
            }
            return button;
        }

        /// <summary>
        /// Adds the editor's listeners to the button in the owner's field.
        /// </summary>
        private static Button On(Component owner, string field, params UnityAction[] calls)
        {
            // The cast throws if the field holds something other than a Button. A null field
            // passes the cast, and then AddListener throws if any listeners were given.
            Button button = (Button)Get(owner, field);
            foreach (UnityAction call in calls)
            {
                button.onClick.AddListener(call);
            }
            return button;
        }

        private static Text Label(Component parent, string name, string text, bool active = true)
        {
            return Label(parent.gameObject, name, text, active);
        }

        private static Text Label(GameObject parent, string name, string text, bool active = true)
        {
            // The active flag goes to Child, so an inactive label is made inactive along with its
            // object.
            Text label = Child<Text>(parent, name, active);
            label.text = text;
            return label;
        }

        /// <summary>
        /// Spine animation names, named after their fields as the art is.
        /// </summary>
        private static void Anims(Component owner, params string[] fields)
        {
            // Each field receives its own name, so Anims(bug, "hitAnim") sets hitAnim = "hitAnim".
            foreach (string field in fields)
            {
                Set(owner, field, field);
            }
        }
    }
}
