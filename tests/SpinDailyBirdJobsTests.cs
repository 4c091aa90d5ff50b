/*
 * Plays the spin wheel, the special-tree tab, the daily calendar and the bird gift through
 * HostRun.Play against a saved game built as JSON. Each test then reads both the printed dumps and
 * the playerprefs.json the game writes back. SavedGame lets a test edit the prefs through a
 * callback, then stores KEY_TreeData as a JSON string; Saved, Money and Cards undo that layering
 * to read results. Prizes are drawn at random, so the spin and bird tests branch on the prize the
 * popup shows and check only what that prize pays. Two tests call SpinManager.SlotByWeight and a
 * Tree asset directly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 15 to 18: the spin wheel, the special trees, the daily reward and the bird gift, each run
    /// through the host from a saved game (the tutorial done, an oak of DPS 1 on the first plot),
    /// and the rules they rest on.
    /// </summary>
    public class SpinDailyBirdJobsTests
    {
        /// <summary>
        /// Today and Yesterday are computed once when the class loads, in the yyyy-MM-dd form used
        /// for the claim date.
        /// </summary>
        private static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");
        private static readonly string Yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");

        /// <summary>
        /// Returns one tree's saved state as a JSON string, with the seed set equal to the level
        /// and collectCard set to cards.
        /// </summary>
        private static string Tree(int level, int cards = 0) =>
            new JObject { ["level"] = level, ["seed"] = level, ["plantting"] = false, ["collectCard"] = cards, ["giftTreeActive"] = false, ["indexShowUI"] = 0, ["showUnlockVideoButton"] = true }.ToString();

        /// <summary>A data folder holding a returning player's saved game, changed as the test needs.</summary>
        private static string SavedGame(Action<JObject> change = null)
        {
            // KEY_BoardData is a string holding an object whose "0" entry is itself a string:
            // board 0 unlocked, oak on slot 0, two empty slots. JArray.Parse accepts the
            // single-quoted, bare-key form used there.
            JObject prefs = new JObject
            {
                ["Tutorial_Done_Key"] = 1, ["Tutorial_Show_Key"] = 0, ["TermOfServiceShowKey"] = 0, ["Key_Money"] = "0",
                ["KEY_LAST_DAILY_CLAIM_DATE"] = Today,
                ["KEY_BoardData"] = new JObject { ["0"] = new JObject { ["unLocked"] = true, ["showUnlockVideoButton"] = true, ["slots"] = JArray.Parse("[{key:'oak',seed:1,bug:false},{key:null,seed:0,bug:false},{key:null,seed:0,bug:false}]") }.ToString() }.ToString(),
            };
            foreach (string button in new[] { "Tree", "PowerUp", "Spin", "SpecialTree", "Top_Banner", "Video" })
            {
                prefs[button + "_Button_Show_Key"] = 1;
            }
            // Tree data stays a JObject until change has run, so tests can add trees by key. Only
            // then is it turned into the string the save holds.
            prefs["KEY_TreeData"] = new JObject { ["oak"] = Tree(1) };
            change?.Invoke(prefs);
            prefs["KEY_TreeData"] = prefs["KEY_TreeData"].ToString();
            string folder = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(folder, "playerprefs.json"), prefs.ToString());
            return folder;
        }

        private static JObject Saved(string folder) => JObject.Parse(File.ReadAllText(Path.Combine(folder, "playerprefs.json")));

        /// <summary>
        /// Key_Money is saved as a string, so it is parsed rather than cast.
        /// </summary>
        private static double Money(string folder) => double.Parse((string)Saved(folder)["Key_Money"]);

        /// <summary>
        /// Both the tree table and each tree entry are strings. The method returns 0 when the table
        /// or the tree is absent.
        /// </summary>
        private static int Cards(string folder, string tree) =>
            Saved(folder)["KEY_TreeData"] is JToken data && JObject.Parse((string)data)[tree] is JToken t ? (int)JObject.Parse((string)t)["collectCard"] : 0;

        /// <summary>What the n-th (from 0) run of that command printed.</summary>
        private static string After(string output, string command, int n = 0) =>
            output.Split("\n> ").Where(block => (block + "\n").StartsWith(command + "\n")).ElementAt(n);

        /// <summary>The booster a prize popup shows, or null for gold and seeds.</summary>
        private static string Booster(string popup) =>
            new[] { ("MiracleRain", "miracleRain"), ("AntiBug", "antibug"), ("BeLikeBee", "beLikeBee") }
                .FirstOrDefault(b => popup.Contains("/" + b.Item2 + "DescriptionContainer/")).Item1;

        [Fact]
        public void SpinFreeThenByVideoPaysEachPrizeAndX2DoublesGoldWhileTheTimerRuns()
        {
            string data = SavedGame();
            // The first spin is free. The second, made while the timer runs, is by video and is
            // claimed with X2.
            var (output, err) = HostRun.Play("wait 6; click SpinTabButton; wait 1; show SpinButton; click SpinButton; wait 4.5; show Popups; click ClaimButton; wait 1.5; show Boosters; "
                + "show SpinTabContent; click SpinButton; wait 5; show Popups; click ClaimX2Button; wait 3; show Popups; click ClaimButton; wait 0.5; show Boosters", data);

            Assert.Contains("SpinButton/Free text=\"Free spin\"", After(output, "show SpinButton"));
            Assert.DoesNotContain("SpinButton/Video", After(output, "show SpinButton"));
            string afterFree = After(output, "show SpinTabContent");
            Assert.Contains("SpinButton/Video text=\"Spin by video\"", afterFree);
            // Right after the free spin, the timer reads between 00:10 and 00:19.
            Assert.Matches("timeText text=\"00:1[0-9]\"", afterFree);
            Assert.DoesNotContain("SpinButton/Free", afterFree);

            double gold = 0;
            int seeds = 0;
            // The count starts at 1 because the second spin itself costs one video.
            int videos = 1;
            string[] popups = { After(output, "show Popups", 0), After(output, "show Popups", 1) };
            for (int i = 0; i < 2; i++)
            {
                Assert.Contains("SpinRewardPopup(Clone)/tittleText", popups[i]);
                if (popups[i].Contains("goldRewardText text=\"600\""))
                {
                    // A 600 gold prize pays 600 on the free spin and 1200 when doubled by X2,
                    // which also adds one video when i is 1.
                    gold += i == 0 ? 600 : 1200;
                    videos += i;
                }
                else if (popups[i].Contains("+1</color> SUNNY seed"))
                {
                    seeds++;
                    // A seed prize offers no X2, so the second spin adds no video.
                    Assert.DoesNotContain("ClaimX2Button", popups[i]);
                }
                else
                {
                    Assert.Contains("Boosters/" + Booster(popups[i]) + "Particle/particle [particles]", After(output, "show Boosters", i));
                    // A booster prize is checked through its particle in Boosters. Claiming it
                    // with X2 on the second spin adds one video.
                    videos += i;
                }
            }
            // A seed popup has no X2 button, so the X2 click leaves it open and it is still in the
            // third dump. Any other prize is closed by X2.
            Assert.Equal(popups[1].Contains("SUNNY seed"), After(output, "show Popups", 2).Contains("SpinRewardPopup"));
            Assert.Equal(videos, Regex.Matches(err, "rewardedVideo' shown").Count);
            Assert.Equal(seeds, Cards(data, "sunny"));
            // Up to 100 coins of slack allow for the oak's income during the run. For example,
            // gold at 1800 accepts a balance from 1800 to 1900.
            Assert.InRange(Money(data) - gold, 0, 100);
        }

        [Fact]
        public void SlotsAreDrawnByTheirWeightsAndSeedSlotsDropOutWhenNoSeedIsWanted()
        {
            var items = SpinData.Instance.SpinItem;
            foreach (bool canCard in new[] { true, false })
            {
                int[] hits = new int[items.Count];
                const int steps = 21000;
                for (int i = 0; i < steps; i++)
                {
                    // The draws are evenly spaced values (i+0.5)/steps in (0,1) rather than random
                    // ones, so hit counts are exact up to rounding.
                    hits[SpinManager.SlotByWeight(items, canCard, (i + 0.5f) / steps)]++;
                }
                double total = items.Where(item => canCard || item.type != SpinType.CollectCard).Sum(item => item.weight);
                for (int i = 0; i < items.Count; i++)
                {
                    double share = canCard || items[i].type != SpinType.CollectCard ? items[i].weight / total : 0;
                    // Each slot must get its weight share of 21000 within 2 hits. For example,
                    // weight 10 of a total 70 gives 3000±2. When canCard is false, CollectCard
                    // slots must get none.
                    Assert.InRange(hits[i], share * steps - 2, share * steps + 2);
                }
            }
        }

        [Fact]
        public void SeedsCountUpToTheRequirementWhichAloneLetsASpecialTreeBePlanted()
        {
            // A copy: the loaded asset is shared with the other tests of the process.
            global::Tree sunny = UnityEngine.Object.Instantiate(TreeResources.Load("TreeResource").trees.First(tree => tree.Name == "SUNNY"));
            // cardRequire−1 collections are not enough to unlock the tree.
            for (int i = 1; i < sunny.cardRequire; i++)
            {
                sunny.CollectedCard();
            }
            Assert.False(sunny.CanUnlocked);
            sunny.CollectedCard();
            // Two more collections leave the count at cardRequire, not one over it. The count is
            // capped at the requirement.
            sunny.CollectedCard();
            Assert.Equal(sunny.cardRequire, sunny.CollectCard);
            Assert.True(sunny.CanUnlocked);
        }

        [Fact]
        public void SpecialTabListsUnlockedThenBySeedsAndASpecialTreeIsPlantedUpgradedAndExplained()
        {
            string data = SavedGame(prefs =>
            {
                // Sunny, ember and frosty start locked with 3, 2 and 1 seeds, and the coins pay
                // for the upgrade.
                JObject trees = (JObject)prefs["KEY_TreeData"];
                trees["sunny"] = Tree(0, 3);
                trees["frosty"] = Tree(0, 1);
                trees["ember"] = Tree(0, 2);
                prefs["Key_Money"] = "100000";
            });
            var (output, _) = HostRun.Play("wait 6; click SpecialTreeTabButton; wait 1; show SpecialTreeTabContent; click PlantButton; wait 1; click PlantHereButton; wait 1; "
                + "click SkipVideoButton; wait 2; show Slot1; click SpecialTreeTabButton; wait 1; click UpgradeButton; wait 1; show SpecialTreeTabContent; click InformationButton; wait 1; show Popups", data);

            string[] cards = Regex.Matches(After(output, "show SpecialTreeTabContent"), "cardText text=\"(\\d+)\"").Select(m => m.Groups[1].Value).ToArray();
            // Rows are ordered by seed count, high to low. The fourth row has none.
            Assert.Equal(new[] { "3", "2", "1", "0" }, cards);
            // Sunny is planted on the second plot, Slot1, and shows its level 1 skeleton.
            Assert.Contains("Slot1/PlantTreeView/skeletonGraphicObj skeleton=sunny_1", After(output, "show Slot1"));
            string upgraded = After(output, "show SpecialTreeTabContent", 1);
            Assert.Contains("nameText text=\"SUNNY\"", upgraded);
            Assert.Contains("LV.</color>2", upgraded);
            // The unlocked row's seed count hides with its icon.
            Assert.Equal(new[] { "2", "1", "0" }, Regex.Matches(upgraded, "cardText text=\"(\\d+)\"").Select(m => m.Groups[1].Value));
            Assert.Contains("SpecialInformationPopup(Clone)/descriptionText", After(output, "show Popups"));
        }

        [Fact]
        public void AnUnlockedSpecialRowOffersTenUpgradesOnceTheCoinsPayForThem()
        {
            string data = SavedGame(prefs =>
            {
                ((JObject)prefs["KEY_TreeData"])["sunny"] = Tree(1);
                prefs["Key_Money"] = "100000";
            });
            var (output, _) = HostRun.Play("wait 6; click SpecialTreeTabButton; wait 3; show SpecialTreeTabContent", data);
            // With an unlocked sunny at level 1 and 100000 coins, the x10 upgrade is offered.
            Assert.Contains("UpgradeX10Button/upgradeMultiTittle text=\"x10\"", output);
        }

        [Fact]
        public void DailyCalendarPaysDoubleCoinsByVideoOpensOnceADayAndNotAfterItsLastDay()
        {
            string data = SavedGame(prefs =>
            {
                // Count 1 with yesterday's claim date makes the calendar open on start.
                prefs["KEY_COUNT_DAY"] = 1;
                prefs["KEY_LAST_DAILY_CLAIM_DATE"] = Yesterday;
            });
            var (output, err) = HostRun.Play("wait 6; show DailyReward; click ClaimX2Button; wait 1; show Popups; wait 5", data);

            string calendar = After(output, "show DailyReward");
            Assert.Contains("Grid/Day2/claimed sprite=claimed", calendar);
            Assert.Contains("Grid/Day3/lock", calendar);
            Assert.DoesNotContain("Grid/Day4/claimed", calendar);
            Assert.Contains("rewardedVideo' shown", err);
            // The popup shows 1K doubled by video. The balance lands between 2000 and 2100, the
            // extra 100 allowing for income, and the count moves from 1 to 2.
            Assert.Contains("DailyRewardPopup(Clone)/goldDescriptionContainer/goldRewardText text=\"1K\"", After(output, "show Popups"));
            Assert.Contains("[analytics] DAILY_REWARD_DAY_3", err);
            Assert.InRange(Money(data), 2000, 2100);
            Assert.Equal(2, (int)Saved(data)["KEY_COUNT_DAY"]);

            // A second start on the same day must not open the calendar.
            var (again, _) = HostRun.Play("wait 6; show Home", data);
            Assert.DoesNotContain("DailyReward/Grid", again);

            // Day 14 claimed: the calendar is done and opens no more.
            JObject prefs = Saved(data);
            // With the count at 13 and yesterday's date, the calendar still stays closed, and the
            // count is left at 13.
            prefs["KEY_COUNT_DAY"] = 13;
            prefs["KEY_LAST_DAILY_CLAIM_DATE"] = Yesterday;
            File.WriteAllText(Path.Combine(data, "playerprefs.json"), prefs.ToString());
            var (done, _) = HostRun.Play("wait 6; show Home", data);
            Assert.DoesNotContain("DailyReward/Grid", done);
            Assert.Equal(13, (int)Saved(data)["KEY_COUNT_DAY"]);
        }

        [Fact]
        public void DailyBonusDayHasNoX2AndGivesAGiftTreeListedFirst()
        {
            string data = SavedGame(prefs =>
            {
                // Count 5 reaches a bonus day, which offers only ClaimButton.
                prefs["KEY_COUNT_DAY"] = 5;
                prefs["KEY_LAST_DAILY_CLAIM_DATE"] = Yesterday;
            });
            var (output, _) = HostRun.Play("wait 6; show DailyReward; click ClaimButton; wait 1; show Popups; wait 4; show SpecialTreeTabContent", data);

            string calendar = After(output, "show DailyReward");
            Assert.Contains("Grid/Day7/claimed sprite=claimed", calendar);
            Assert.DoesNotContain("Grid/Day8/claimed", calendar);
            Assert.DoesNotContain("ClaimX2Button", calendar);
            Assert.Contains("+1</color> Olly seed", After(output, "show Popups"));
            // Only the first nameText line of the tab is taken, so the gift tree must be listed
            // first.
            Assert.Contains("nameText text=\"OLLY\"", Regex.Match(After(output, "show SpecialTreeTabContent"), "[^\n]*nameText[^\n]*").Value);
            Assert.Equal(6, (int)Saved(data)["KEY_COUNT_DAY"]);
        }

        [Fact]
        public void TappedBirdDropsABoxOntoTheLowestPlotWhosePrizeIsPaidTwiceByVideoThenItFliesAgain()
        {
            string data = SavedGame();
            // The remote config shortens the bird's waits (its start delay is two minutes).
            File.WriteAllText(Path.Combine(data, "remote_config.json"),
                "{\"Bird_Fly_Game_Config\":{\"birdStartDelay\":4,\"birdTotalSpeed\":7,\"birdTimeRestart\":4,\"birdNewTimeRestart\":4}}");
            // The bird is tapped at 10.5 s. The box is located after 2.5 s of falling, and the
            // popup is dumped 2.5 s after that.
            var (output, err) = HostRun.Play("wait 10.5; tap Bird; wait 0.3; show BirdFly/BirdFlyBox; wait 2.5; where BirdFlyBox; where birdChildFlyTargetPos; "
                + "wait 2.5; show Popups; click ClaimX2Button; wait 3; show Boosters; wait 5", data);

            Assert.Contains("[analytics] TAP_BIRD", err);
            Assert.Contains("anim=fallingAnim", After(output, "show BirdFly/BirdFlyBox"));
            string box = Regex.Match(After(output, "where BirdFlyBox"), "at \\(.*\\)").Value;
            // Only the ", y)" parts are compared, so the box must sit at the target's height.
            Assert.Equal(Regex.Match(After(output, "where birdChildFlyTargetPos"), ", .*\\)").Value, Regex.Match(box, ", .*\\)").Value);
            // The bird was tapped on the screen, so its box falls on it.
            Assert.InRange(double.Parse(Regex.Match(box, "\\((-?[0-9.]+),").Groups[1].Value, CultureInfo.InvariantCulture), 0, 1080);
            string popup = After(output, "show Popups");
            Assert.Contains("SpinRewardPopup(Clone)/ClaimX2Button", popup);
            if (popup.Contains("goldRewardText text=\"600\""))
            {
                // 600 gold doubled by X2 pays 1200, with up to 100 coins of income on top.
                Assert.InRange(Money(data), 1200, 1300);
            }
            else
            {
                Assert.Contains("Boosters/" + Booster(popup) + "Particle/particle [particles]", After(output, "show Boosters"));
            }
            Assert.Contains("[analytics] BIRD_WATCH_VIDEO_X2", err);
            // BIRD_IS_SHOW is logged twice, so the bird flies again after its restart wait.
            Assert.Equal(2, Regex.Matches(err, "BIRD_IS_SHOW").Count);
        }
    }
}
