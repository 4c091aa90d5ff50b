/*
 * Plant, growth, earning, level and plot behaviour is checked through scripted sessions. Each test
 * passes a command string to HostRun.Play, with or without a data folder built by SavedGame, and
 * gets back the printed output and the error log. Shows cuts the output into one block per show
 * command, so shows[n] is what the nth show printed. Coins and Count read numbers out of such a
 * block. Without a folder the run starts as a fresh install; with one, it resumes from the saved
 * prefs and from any remote config written beside them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 4 to 9: plant a tree, skip its growing by video, earn from it, level up, upgrade it,
    /// unlock board plots. Each runs the start on typed commands, from a fresh install or from a
    /// saved game past the tutorial.
    /// </summary>
    public class PlantJobsTests
    {
        /// <summary>
        /// Prefix of the tree-tab row objects as they appear in printed paths; assertions and
        /// clicks join it with a child name.
        /// </summary>
        private const string Row = "TreeViewItem(Clone)/";

        /// <summary>
        /// A saved game past the tutorial: the coins, the level and its oxygen, an oak grown at
        /// oakLevel on the floor plot's first slot (unless oakOnBoard is false), the first plots
        /// unlocked, and remote config values when given.
        /// </summary>
        private static string SavedGame(double coins, int level, double oxigen, int oakLevel, int unlockedPlots = 1, object remoteConfig = null, bool oakOnBoard = true)
        {
            // The folder comes from HostRun; everything below is written into it, and the path is
            // returned for HostRun.Play.
            string folder = HostRun.NewDataFolder();
            var board = new Dictionary<string, string>();
            // Plots 0 to unlockedPlots-1 are written as unlocked. With the default of 1 only plot
            // "0" exists, and 0 writes an empty board.
            for (int i = 0; i < unlockedPlots; i++)
            {
                // Only plot 0 gets the oak, in its first slot, and only when oakOnBoard is true;
                // every other plot is written with an empty slots array.
                var slots = i == 0 && oakOnBoard ? new[] { new { key = "oak", seed = 1, bug = false } } : new object[0];
                // Each plot is serialized on its own and stored as a string, so KEY_BoardData is
                // JSON whose values are themselves JSON text. KEY_TreeData is nested the same way.
                board[i.ToString()] = JsonConvert.SerializeObject(new { unLocked = true, showUnlockVideoButton = true, slots });
            }
            string oak = JsonConvert.SerializeObject(new { level = oakLevel, seed = 1, plantting = false, collectCard = 0, giftTreeActive = false, indexShowUI = 0, showUnlockVideoButton = true });
            // The prefs mark the terms as answered and the tutorial as done, so the run starts on
            // the home screen. Coins and oxygen go in as invariant-culture strings, so a decimal
            // point never turns into a comma.
            var prefs = new Dictionary<string, object>
            {
                ["TermOfServiceShowKey"] = 0,
                ["Tutorial_Done_Key"] = 1,
                ["Tutorial_Show_Key"] = 0,
                ["Video_Button_Show_Key"] = 1,
                ["Key_Money"] = coins.ToString(CultureInfo.InvariantCulture),
                ["Level_Index_Key"] = level,
                ["Level_Oxigen_Key"] = oxigen.ToString(CultureInfo.InvariantCulture),
                ["KEY_TreeData"] = JsonConvert.SerializeObject(new Dictionary<string, string> { ["oak"] = oak }),
                ["KEY_BoardData"] = JsonConvert.SerializeObject(board),
            };
            File.WriteAllText(Path.Combine(folder, "playerprefs.json"), JsonConvert.SerializeObject(prefs));
            // remote_config.json is written only when a config object is passed; otherwise the
            // folder holds no remote file.
            if (remoteConfig != null)
            {
                File.WriteAllText(Path.Combine(folder, "remote_config.json"), JsonConvert.SerializeObject(remoteConfig));
            }
            return folder;
        }

        /// <summary>
        /// What each `show` printed, in order.
        /// </summary>
        private static List<string> Shows(string output)
        {
            // The output is split at every line that starts with "> ", and each block runs up to
            // the next such line. Blocks for click, wait or tap are dropped, so indices count show
            // commands only. Example: "click A; show B; wait 1; show C" yields shows[0] for B and
            // shows[1] for C.
            return Regex.Split(output, "^> ", RegexOptions.Multiline).Where(block => block.StartsWith("show")).ToList();
        }

        /// <summary>
        /// Only plain digits after text=" are captured. An abbreviated value such as "6.2K" does
        /// not match, the group is empty and double.Parse throws, so callers must pass a block
        /// whose coin text is a plain integer.
        /// </summary>
        private static double Coins(string shown)
        {
            return double.Parse(Regex.Match(shown, "CoinText text=\"([0-9]+)\"").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The pattern is a regex, so callers escape the brackets in "[button]".
        /// </summary>
        private static int Count(string shown, string pattern)
        {
            return Regex.Matches(shown, pattern).Count;
        }

        [Fact]
        public void PlantFromTheTreeTabLightsTheEmptySlotsThenGrowsWithACountdown()
        {
            // With no folder this is a fresh install: the terms are accepted and the tutorial
            // continued before the tree tab opens. The first show runs in the same frame as the
            // click, before the tab is up; the second, one second later, sees it open.
            var (output, _) = HostRun.Play("wait 6; click AcceptButton; click ContinueButton; wait 1; click TreeTabButton; show Tab; " +
                "wait 1; show Tab; click PlantButton; wait 1; show Board; click PlantHereButton; wait 1; show Slot0; wait 5; show Slot0");
            var shows = Shows(output);
            Assert.DoesNotContain("CloseTabButton", shows[0]);
            Assert.Contains("Tab/Container/CloseTabButton [button]", shows[1]);
            // The tab lists one row that can plant now and one locked until level 3.
            Assert.Contains(Row + "PlantButton [button] sprite=plantWithCostZeroSprite", shows[1]);
            Assert.Contains(Row + "PlantButton/unlockLevelText text=\"Plant\"", shows[1]);
            Assert.Contains(Row + "PlantButton/unlockLevelText text=\"Plant at \\nLv.3\"", shows[1]);
            // The only unlocked plot lights its three empty slots.
            Assert.Equal(3, Count(shows[2], "PlantHereButton \\[button\\]"));
            // One second into planting, the countdown reads 1 to 4 seconds and the bar 0.1 to 0.4,
            // ranges wide enough for frame timing; five seconds later the oak has grown and the
            // waiting view is gone.
            Assert.Matches("plantWaitting/progressText text=\"00:00:0[1-4]\"", shows[3]);
            // The bar fills as the time passes.
            Assert.Matches("plantWaitting/progressImage fill=0\\.[1-4]", shows[3]);
            Assert.Contains("Slot0/PlantTreeView/skeletonGraphicObj skeleton=oak_1", shows[4]);
            Assert.DoesNotContain("plantWaitting", shows[4]);
        }

        [Fact]
        public void AVideoGrowsThePlantingAtOnceFromItsSlotOrItsRow()
        {
            // At level 5 with 3000 coins, two trees are planted. The first is skipped from its
            // slot's SkipVideoButton. The second is skipped from the WatchVideoButton on its
            // tree-tab row, after the tab is reopened half a second into growing.
            var (output, err) = HostRun.Play("wait 6; click TreeTabButton; wait 1; click PlantButton; wait 1; click Slot1/PlantHereButton; wait 1; show Slot1; " +
                "click Slot1/PlantTreeView/plantWaitting/SkipVideoButton; wait 1; show Slot1; " +
                "click TreeTabButton; wait 1; click PlantButton; wait 1; click Slot2/PlantHereButton; wait 0.5; click TreeTabButton; wait 1; " +
                "click " + Row + "WatchVideoButton; wait 1; show Slot2", SavedGame(3000, 5, 0, 20));
            var shows = Shows(output);
            // A countdown in the twenties shows this planting takes about 20 seconds or more, so a
            // grown look one second after the skip can come only from the video.
            Assert.Matches("Slot1/PlantTreeView/plantWaitting/progressText text=\"00:00:2[0-9]\"", shows[0]);
            Assert.Contains("Slot1/PlantTreeView/skeletonGraphicObj skeleton=pine_1", shows[1]);
            Assert.Contains("Slot2/PlantTreeView/skeletonGraphicObj skeleton=maple_1", shows[2]);
            // Each skip shows one video ad, so the error log holds exactly two ad lines.
            Assert.Equal(2, Count(err, "\\[ad\\] .*video.* shown"));
        }

        [Fact]
        public void GrownTreesPayEverySecondWithBubblesAndATapPaysMore()
        {
            // Zero coins and a level-20 oak. The first coin show comes before the two-second wait
            // and the second after it; the tap is shown in the same frame.
            var (output, _) = HostRun.Play("wait 6; show TopBanner/Coin; wait 2; show TopBanner/Coin; show ObjectPoolManager; " +
                "tap Slot0/PlantTreeView; show TopBanner/Coin; show ObjectPoolManager", SavedGame(0, 5, 0, 20));
            var shows = Shows(output);
            // At least 20 coins in two seconds is a loose bound on the oak's pay; the "+20" bubble
            // comes out of the object pool.
            Assert.True(Coins(shows[1]) >= Coins(shows[0]) + 20);
            Assert.Contains("Oxigen/Oxigen/valueText text=\"+20\"", shows[2]);
            Assert.Contains("Bubble/Bubble/image sprite=bubble", shows[2]);
            // The tap pays at once, with no wait before the show, and spawns the tap particles.
            Assert.True(Coins(shows[3]) >= Coins(shows[1]) + 20);
            Assert.Contains("FxTap/FxTap/particle [particles]", shows[4]);
        }

        [Fact]
        public void TheFullOxygenBarRaisesTheLevelUnlockingTreesAndPlotsAndTheRatePopupFollowsItsStep()
        {
            // A 100% chance makes the popup appear whenever level and step allow it; the level
            // threshold of 3 is below the level reached.
            var rate = new { KEY_PERCENT_SHOW_POPUP_RATE = 100, KEY_STEP_RATE = 4, KEY_LEVEL_ALLOW_SHOW_POPUP_RATE = 3 };
            // Level 2 with empty oxygen and a level-20 oak; the 12-second wait lets the level rise
            // from 2 to 4 on earned oxygen alone.
            var (output, _) = HostRun.Play("wait 6; click TreeTabButton; wait 1; show TopBanner; show Board; show TreeTabContent; " +
                "wait 12; show TopBanner; show Board; show TreeTabContent; show Popups", SavedGame(0, 2, 0, 20, 1, rate));
            var shows = Shows(output);
            Assert.Contains("LevelText text=\"Level 2\"", shows[0]);
            Assert.Matches("OxigenBar fill=0\\.[0-9]", shows[0]);
            // Before the rise, the next plot waits for level 4 and the second tree for level 3.
            Assert.Contains("requireLevelText text=\"Unlock\\nat\\nlevel 4\"", shows[1]);
            Assert.Contains("unlockLevelText text=\"Plant at \\nLv.3\"", shows[2]);
            // After the rise, the plot shows a coin price, the tree row drops its lock and offers
            // planting for 200, and the rate popup is open.
            Assert.Contains("LevelText text=\"Level 4\"", shows[3]);
            Assert.Contains("requireLevelText text=\"Unlock\\nwith\\n2.5K\"", shows[4]);
            Assert.DoesNotContain("Plant at \\nLv.3", shows[5]);
            Assert.Contains("PlantButton/plantCostText text=\"200\"", shows[5]);
            Assert.Contains("RatePopup(Clone)/RateButton [button]", shows[6]);
        }

        [Fact]
        public void TheRatePopupWaitsUntilTheLevelIsAboveItsThreshold()
        {
            // Step 1 allows a popup at every level-up, but the threshold of 5 holds it back until
            // the level is above 5.
            var rate = new { KEY_PERCENT_SHOW_POPUP_RATE = 100, KEY_STEP_RATE = 1, KEY_LEVEL_ALLOW_SHOW_POPUP_RATE = 5 };
            // Level 4 with 160 oxygen and a level-40 oak reaches level 5 by 6.5 s and level 6 nine
            // seconds later.
            var (output, err) = HostRun.Play("wait 6.5; show TopBanner/LevelText; show Popups; wait 9; show TopBanner/LevelText; show Popups; " +
                "click RateButton; wait 10; show TopBanner/LevelText; show Popups", SavedGame(0, 4, 160, 40, 1, rate));
            var shows = Shows(output);
            Assert.Contains("Level 5", shows[0]);
            Assert.DoesNotContain("RatePopup", shows[1]);
            Assert.Contains("Level 6", shows[2]);
            Assert.Contains("RatePopup(Clone)", shows[3]);
            // Once rated, a level-up asks no more.
            Assert.Contains("[url] https://play.google.com/store/apps/details?id=", err);
            Assert.Contains("Level 7", shows[4]);
            Assert.DoesNotContain("RatePopup", shows[5]);
        }

        [Fact]
        public void ALevelReachedOpensItsBonusWhoseVideoGivesOctusOnceAndTheNextTreeOffersItsVideos()
        {
            // Level 7 with 850 oxygen reaches level 8 at once, so the bonus popup is already up at
            // the first show.
            var (output, err) = HostRun.Play("wait 6; show Popups; click TreeTabButton; wait 1; show TreeTabContent; click RewardTreeButton; wait 2.5; " +
                "show Popups; click LevelUpBonusPopup(Clone)/ClaimButton; wait 3; show TopBanner/Coin; show Popups", SavedGame(0, 7, 850, 20));
            var shows = Shows(output);
            // 300 s of the oak's 20 a second.
            Assert.Contains("LevelUpBonusPopup(Clone)/levelText text=\"LEVEL 8\"", shows[0]);
            Assert.Contains("LevelUpBonusPopup(Clone)/bonusText text=\"6K\"", shows[0]);
            Assert.Contains("LevelUpBonusPopup(Clone)/RewardTreeButton [button]", shows[0]);
            Assert.Contains(Row + "UnlockVideoButton/unlockVideoText text=\"0/2\"", shows[1]);
            // Claiming by video is logged to analytics and, through the error log, as the OCTUS
            // activation.
            Assert.Contains("[analytics] WATCH_VIDEO_LEVEL_UP_TREE", err);
            Assert.Contains("[error] Activate OCTUS", err);
            // After the claim the popup still shows 6K, but its video button is gone, so the video
            // cannot be claimed twice.
            Assert.Contains("LevelUpBonusPopup(Clone)/bonusText text=\"6K\"", shows[2]);
            Assert.DoesNotContain("RewardTreeButton", shows[2]);
            // The 6K pushes the coins into the abbreviated range, so this block is matched as text
            // rather than read through Coins. Three seconds after the claim the popup has closed.
            Assert.Matches("CoinText text=\"6\\.[0-9]+K\"", shows[3]);
            Assert.DoesNotContain("LevelUpBonusPopup", shows[4]);
        }

        [Fact]
        public void UpgradesSpendTheCostRaiseTheLevelEvolveTheLookAndTheGrownPopupPaysTwiceTheBandsCost()
        {
            // 700 coins and a level-9 oak at level 3. One upgrade costs 31, the grown popup is
            // claimed, and then a x10 upgrade costs 716.
            var (output, _) = HostRun.Play("wait 6; click TreeTabButton; wait 1; show " + Row + "UpgradeButton; click UpgradeButton; wait 1.2; show Slot0; " +
                "show TreeGrownPopup(Clone); show TopBanner/Coin; click TreeGrownPopup(Clone)/ClaimButton; wait 2.5; show TopBanner/Coin; " +
                "show " + Row + "UpgradeX10Button; click UpgradeX10Button; wait 1.5; show " + Row + "levelText; show Slot0; show TreeGrownPopup(Clone)",
                SavedGame(700, 3, 0, 9));
            var shows = Shows(output);
            Assert.Contains("UpgradeButton/upgradeText text=\"31\"", shows[0]);
            // One level up from 9 reaches the next look, oak_2, with the evolve particles and the
            // upgrade animation.
            Assert.Contains("skeletonGraphicObj skeleton=oak_2", shows[1]);
            Assert.Contains("ParticleEvolveTree/evolveParticle [particles]", shows[1]);
            Assert.Contains("ParticleUpgradeTree/skeletonGraphic anim=upgrade", shows[1]);
            // The grown popup offers 70, and the claim adds at least that to the coins 2.5 s
            // later.
            Assert.Contains("earningText text=\"70\"", shows[2]);
            Assert.True(Coins(shows[4]) >= Coins(shows[3]) + 70);
            Assert.Contains("upgradeMultiTittle text=\"x10\"", shows[5]);
            Assert.Contains("upgradeMultiText text=\"716\"", shows[5]);
            // The x10 takes the oak to level 20, a new look of oak_3 and a grown popup of 284.
            Assert.Contains("LV.</color>20", shows[6]);
            Assert.Contains("skeletonGraphicObj skeleton=oak_3", shows[7]);
            Assert.Contains("earningText text=\"284\"", shows[8]);
        }

        [Fact]
        public void NearTheLevelCapTheMultiUpgradeBuysUpToTheCapThenTheRowOffersAPlantNew()
        {
            // 32000 coins and a level-45 oak: only five levels remain below 50, so the multi
            // button shows x5 priced for those five.
            var (output, _) = HostRun.Play("wait 6; click TreeTabButton; wait 1; show " + Row + "UpgradeX10Button; click UpgradeX10Button; wait 1; " +
                "show " + Row + "levelText; show " + Row + "PlantButton; show TreeGrownPopup(Clone)", SavedGame(32000, 3, 0, 45));
            var shows = Shows(output);
            Assert.Contains("upgradeMultiTittle text=\"x5\"", shows[0]);
            Assert.Contains("upgradeMultiText text=\"31.59K\"", shows[0]);
            Assert.Contains("LV.</color>50", shows[1]);
            // At the cap the row swaps upgrading for "Plant New".
            Assert.Contains("PlantButton/unlockLevelText text=\"Plant New\"", shows[2]);
            Assert.Contains("earningText text=\"18.85K\"", shows[3]);
        }

        [Fact]
        public void ALockedPlotShowsItsLevelOrCostAndUnlocksWithCoinsIntoSlots()
        {
            // The remote board price is the data's full price; with no tree, the coins stay put.
            var (output, _) = HostRun.Play("wait 6; show Board; click UnlockButton; show Board; wait 2.5; show Board; " +
                "click TreeTabButton; wait 1; click PlantButton; wait 1; show Board",
                SavedGame(700, 3, 0, 20, 1, new { GameBalancingUpgradesPricesMultiplayerForBoard = 1 }, false));
            var shows = Shows(output);
            // Before the purchase, the second plot is for sale at 500 with an unlock button and
            // the third waits for level 4.
            Assert.Contains("requireLevelText text=\"Unlock\\nwith\\n500\"", shows[0]);
            Assert.Contains("BoardItemView(Clone)/UnlockButton [button]", shows[0]);
            Assert.Contains("requireLevelText text=\"Unlock\\nat\\nlevel 4\"", shows[0]);
            // Right after the click the lock plays its open animation; 2.5 s later the price and
            // the button are gone.
            Assert.Contains("lockObjectAnim anim=activeLockAnim", shows[1]);
            Assert.DoesNotContain("Unlock\\nwith\\n500\"", shows[2]);
            Assert.DoesNotContain("UnlockButton", shows[2]);
            // Both unlocked plots are empty, so planting lights six slots, three per plot as on a
            // fresh install's single plot.
            Assert.Equal(6, Count(shows[3], "PlantHereButton \\[button\\]"));
        }

        [Fact]
        public void APlotAboveTheLevelCountsItsVideosUpToItsRequirement()
        {
            // Level 7 with four plots unlocked: the next plot lies above the level and offers
            // videos instead.
            var (output, err) = HostRun.Play("wait 6; show Board; click UnlockVideoButton; wait 1.5; show Board; click UnlockVideoButton; wait 1.5; show Board",
                SavedGame(0, 7, 0, 20, 4));
            var shows = Shows(output);
            // Each video adds one to the count. At 1 of 2 the bar is half full; at 2 of 2 the plot
            // turns to its coin price of 250K.
            Assert.Contains("unlockWithVideoText text=\"0/2\"", shows[0]);
            Assert.Contains("unlockWithVideoText text=\"1/2\"", shows[1]);
            Assert.Contains("unlockWithVideoProgressImage fill=0.50", shows[1]);
            Assert.Contains("requireLevelText text=\"Unlock\\nwith\\n250K\"", shows[2]);
            // One ad line per video watched.
            Assert.Equal(2, Count(err, "\\[ad\\] .*video.* shown"));
        }
    }
}
