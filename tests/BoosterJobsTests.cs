/*
 * Each test plays a scripted session through HostRun.Play, starting from a playerprefs.json that
 * SavedGame writes into a fresh data folder. It then checks what the script's show and where
 * commands printed to standard output, and what sound, ad, analytics and Scarecrow lines went to
 * standard error. After cuts out the output of one run of one command, and Fill reads a booster
 * bar's fill from that text. Each of the four played scripts begins with wait 6 before any tap or
 * show. The last three tests skip the player and call the booster assets, the upgraders and
 * X2BoosterManager directly; two of them set Engine.ResourcesFolder so Resources.Load finds the
 * assets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 12-14 and 19: the boosters, their upgrades and the Scarecrow, the reload video and the
    /// x2 badge, played from a saved game whose tutorial is done (as a returning player).
    /// </summary>
    public class BoosterJobsTests
    {
        /// <summary>
        /// A data folder holding a saved game: tutorial done, an oak of the level on the first plot.
        /// </summary>
        private static string SavedGame(int oakLevel, bool bug, string coins, DateTime? lastOnline = null)
        {
            // The oak is serialized to a JSON string on its own, and that string is then nested as
            // the value of "oak" inside KEY_TreeData. The tree data is therefore encoded twice,
            // whereas the plot below is kept as an object inside its string.
            string oak = JsonConvert.SerializeObject(new { level = oakLevel, seed = 1, plantting = false, collectCard = 0, giftTreeActive = false, indexShowUI = 0, showUnlockVideoButton = true });
            // Plot "0" is unlocked; its first slot holds the oak with the given bug flag, and the
            // other two slots are empty (null key, seed 0).
            string plot = JsonConvert.SerializeObject(new { unLocked = true, showUnlockVideoButton = true, slots = new object[] { new { key = "oak", seed = 1, bug }, new { key = (string)null, seed = 0, bug = false }, new { key = (string)null, seed = 0, bug = false } } });
            // The coin count goes in as the caller's string under Key_Money, so "100" and "3000"
            // are written exactly as given.
            var prefs = new Dictionary<string, object>
            {
                ["Tutorial_Done_Key"] = 1, ["TermOfServiceShowKey"] = 0, ["Tutorial_Show_Key"] = 0, ["Current_Tutorial_Key"] = -1,
                ["PowerUp_Button_Show_Key"] = 1, ["Spin_Button_Show_Key"] = 1, ["SpecialTree_Button_Show_Key"] = 1, ["Top_Banner_Button_Show_Key"] = 1,
                ["Key_Money"] = coins, ["KEY_TreeData"] = JsonConvert.SerializeObject(new { oak }), ["KEY_BoardData"] = JsonConvert.SerializeObject(new Dictionary<string, string> { ["0"] = plot })
            };
            // Without lastOnline no Last_Online_Time_Key is written, so a saved game built this
            // way has no time away to pay.
            if (lastOnline != null)
            {
                // The time is stored as DateTime ticks in decimal text; the Scarecrow test passes
                // two hours before now in UTC.
                prefs["Last_Online_Time_Key"] = lastOnline.Value.Ticks.ToString();
            }
            // Every call gets its own folder, so tests never share a prefs file.
            string folder = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(folder, "playerprefs.json"), JsonConvert.SerializeObject(prefs));
            return folder;
        }

        /// <summary>What the n-th run of a command (counted from 0) printed on standard output.</summary>
        private static string After(string output, string command, int n = 0)
        {
            // The output holds an echo "> command" before each command's output. Splitting ">
            // a\nX\n> a\nY\n" on "> a\n" gives "", "X\n" and "Y\n", so run n is parts[n + 1].
            // Fewer than n + 1 runs throws IndexOutOfRangeException.
            string[] parts = output.Split("> " + command + "\n");
            // Cutting at "\n> " drops everything from the next command's echo onward. With the
            // example above and n = 0, this leaves "X" and discards the rest of the output.
            return parts[n + 1].Split("\n> ")[0];
        }

        /// <summary>How full a booster's activator bar was at the first `show Activators`.</summary>
        private static double Fill(string output, string booster) =>
            double.Parse(Regex.Match(After(output, "show Activators"), booster + "Activator/progressImage fill=([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

        [Fact]
        public void BoostersRunWithEffectsAndSoundThenRechargeAndAreReadyAgain()
        {
            // On the game's clock, Anti Bug is tapped at about 6 s, Miracle Rain at 8 s and Be
            // Like Bee at 8.5 s. The three shows run at 10, 16.5 and 25 s.
            var (output, err) = HostRun.Play("wait 6; show Slot0; click AntiBugButton; wait 2; show Slot0; click MiracleRainButton; wait 0.5; "
                + "click BeLikeBeeButton; wait 1.5; show ObjectPoolManager/Oxigen; show Home/Boosters; show Activators; wait 6.5; "
                + "show Home/Boosters; show Activators; wait 8.5; show Home/Boosters", SavedGame(1, true, "100"));

            // Anti Bug kills the bug on the oak and the boosted trees dance.
            Assert.Contains("Bug/childAvatar/childOfChildAvatar anim=flyAnim", After(output, "show Slot0"));
            // The second show Slot0 comes 2 s after Anti Bug's tap.
            Assert.DoesNotContain("anim=flyAnim", After(output, "show Slot0", 1));
            Assert.Contains("skeletonGraphicObj skeleton=oak_1 anim=buffed", After(output, "show Slot0", 1));
            // Be Like Bee doubles the oak's 1 a second; Miracle Rain taps it many times a second.
            Assert.True(Regex.Matches(After(output, "show ObjectPoolManager/Oxigen"), "valueText text=\"\\+2\"").Count >= 3);
            string running = After(output, "show Home/Boosters");
            foreach (string booster in new[] { "MiracleRain", "AntiBug", "BeLikeBee" })
            {
                Assert.Contains(booster + "Button [button, cannot tap] sprite=remainingSprite", running);
                Assert.Matches(booster + "Button/remainingText text=\"00:00:[01][0-9]\"", running);
                Assert.Contains(booster + "Particle/particle [particles]", running);
                // A fill of "0." followed by a digit means each bar is only partly through its
                // run.
                Assert.Matches(booster + "Activator/progressImage fill=0\\.[0-9]", After(output, "show Activators"));
            }
            // The bars fill as the runs pass: Anti Bug's, the first, is the fullest.
            Assert.True(Fill(output, "AntiBug") > Fill(output, "BeLikeBee"));
            // All ended: effects gone, the buttons still recharging; later all ready again.
            string ended = After(output, "show Home/Boosters", 1);
            Assert.DoesNotContain("[particles]", ended);
            // After 6.5 s more, all three runs are over, yet all three buttons still show the
            // recharge sprite.
            Assert.Equal(3, Regex.Matches(ended, "cannot tap\\] sprite=remainingSprite").Count);
            Assert.DoesNotContain("Activator", After(output, "show Activators", 1));
            // 8.5 s later, all three buttons are tappable again with the ready sprite.
            Assert.Equal(3, Regex.Matches(After(output, "show Home/Boosters", 2), "Button \\[button\\] sprite=readySprite").Count);
            // One booster: its sound; two or more: the mix; one left: its own again; none: silence.
            int[] order = new[] { "[sound] booster_Anti_Active", "[sound] all_Booster_Active", "[sound] booster_Be_Like_Bee_Active", "[sound] stop booster_Be_Like_Bee_Active" }.Select(s => err.IndexOf(s)).ToArray();
            Assert.True(order[0] >= 0 && order.Zip(order.Skip(1), (a, b) => a < b).All(x => x), err);
        }

        [Fact]
        public void BoosterRowsUpgradeForCoinsAndTheScarecrowPaysTimeAwayUpToItsCap()
        {
            // The save was last online two hours ago. The pause, wait 4 and resume then give a
            // second stretch of time away, after both upgrades.
            var (output, err) = HostRun.Play("wait 6; click PowerUpTabButton; wait 1; show PowerUpRow0; show PowerUpRow3; "
                + "click PowerUpRow0/UpgradeButton; click PowerUpRow3/UpgradeButton; show PowerUpRow0; show PowerUpRow3; pause; wait 4; resume; wait 0.5",
                SavedGame(25, false, "3000", DateTime.UtcNow.AddHours(-2)));

            // Two hours away are paid as the 30 minutes cap at 2 a second (8% of the oak's 25).
            Assert.Contains("Scarecrow kept your plants: 3.6K nutries while you were away", err);
            // Row 0 starts at level 1 with 5s and costs 500; row 3 starts at 2 and costs 1K. The
            // 3000 coins cover both taps, 1500 in all.
            Assert.Contains("levelText text=\"<color=#FFCA7E>Lv.</color>1\"", After(output, "show PowerUpRow0"));
            Assert.Contains("descriptionText text=\"<color=#FDFFD7>5s</color>", After(output, "show PowerUpRow0"));
            Assert.Contains("costText text=\"500\"", After(output, "show PowerUpRow0"));
            Assert.Contains("descriptionText text=\"<color=#FDFFD7>2</color>", After(output, "show PowerUpRow3"));
            Assert.Contains("costText text=\"1K\"", After(output, "show PowerUpRow3"));
            // After one upgrade, row 0 is at level 2 with 7s and now costs 2.38K.
            Assert.Contains("levelText text=\"<color=#FFCA7E>Lv.</color>2\"", After(output, "show PowerUpRow0", 1));
            Assert.Contains("descriptionText text=\"<color=#FDFFD7>7s</color>", After(output, "show PowerUpRow0", 1));
            Assert.Contains("costText text=\"2.38K\"", After(output, "show PowerUpRow0", 1));
            Assert.Contains("levelText text=\"<color=#FFCA7E>Lv.</color>2\"", After(output, "show PowerUpRow3", 1));
            // Row 3 moves from 2 to 3 and its next cost rises from 1K to 4.76K; that 3 is the rate
            // used for the pause.
            Assert.Contains("descriptionText text=\"<color=#FDFFD7>3</color>", After(output, "show PowerUpRow3", 1));
            Assert.Contains("costText text=\"4.76K\"", After(output, "show PowerUpRow3", 1));
            // Four seconds in the background at the new 3 a second.
            Assert.Matches("Scarecrow kept your plants: 1[23] nutries", err);
        }

        [Fact]
        public void ReloadVideoPulsesWhileEveryBoosterRechargesAndMakesThemReady()
        {
            var (output, err) = HostRun.Play("wait 6; click PowerUpTabButton; wait 1; click MiracleRainButton; click AntiBugButton; show PowerUpVideo; "
                + "click BeLikeBeeButton; wait 0.3; show PowerUpVideo; show Home/Boosters; click WatchVideoButton; wait 1; show Home/Boosters",
                SavedGame(1, false, "100"));

            // Before Be Like Bee is tapped, PowerUpVideo prints no scale, so it is not pulsing.
            Assert.DoesNotContain("scale=", After(output, "show PowerUpVideo"));
            // Once all three boosters recharge, the scale swings a little above 1, between 1.01
            // and 1.05 at this moment.
            Assert.Matches("PowerUpVideo scale=1\\.0[1-5]", After(output, "show PowerUpVideo", 1));
            Assert.Equal(3, Regex.Matches(After(output, "show Home/Boosters"), "cannot tap\\] sprite=remainingSprite").Count);
            // The ad line only has to contain "video" and end in "shown", whatever else it holds.
            Assert.Matches("\\[ad\\] .*video.* shown", err);
            Assert.Contains("[analytics] WATCH_VIDEO_RELOAD_BOOSTER", err);
            // One second after the video, all three buttons are ready again.
            Assert.Equal(3, Regex.Matches(After(output, "show Home/Boosters", 1), "Button \\[button\\] sprite=readySprite").Count);
        }

        [Fact]
        public void X2BadgeSlidesInAfterItsDelayAndItsVideoRunsABoosterDoubled()
        {
            // After the start, the badge is checked at 6 s and again at 130 s, after its delay.
            // After the tap and Yes, it is checked at about 151.5 s, about 20 s after that tap.
            var (output, err) = HostRun.Play("wait 6; where X2Badge; wait 124; where X2Badge; show X2Badge; click X2Badge; wait 0.5; show Popups; "
                + "where X2Badge; click YesButton; wait 8; show Activators; show Home/Boosters; wait 13; where X2Badge; click X2Badge; wait 0.5; click NoButton; wait 0.5; show Popups",
                SavedGame(1, false, "100"));

            // The two places differ only in x, by 260, so the badge slides horizontally and its y
            // stays at 1632.
            const string hidden = "Home/X2Booster/X2Badge at (1240.00, 1632.00)";
            const string shown = "Home/X2Booster/X2Badge at (980.00, 1632.00)";
            Assert.Contains(hidden, After(output, "where X2Badge"));
            Assert.Contains(shown, After(output, "where X2Badge", 1));
            // The badge shows a countdown in minutes and seconds, under 20 s here.
            Assert.Matches("X2Badge/TimeText text=\"00:[01][0-9]\"", After(output, "show X2Badge"));
            Assert.Contains("X2BoosterPopup(Clone)/YesButton [button]", After(output, "show Popups"));
            // Tapping the badge hides it again while its popup is open.
            Assert.Contains(hidden, After(output, "where X2Badge", 2));
            Assert.Contains("[analytics] WATCH_VIDEO_X2_BOOSTER", err);
            // 8 s on, a single run (5 to 7 s) is over; the doubled one still shows its bar.
            Assert.Matches("Activators/(MiracleRain|AntiBug|BeLikeBee)Activator/progressImage", After(output, "show Activators"));
            // Its button shows the recharge that the prize run started.
            Assert.Single(Regex.Matches(After(output, "show Home/Boosters"), "Button \\[button, cannot tap\\] sprite=remainingSprite"));
            // Back 20 s after the tap; no closes the popup.
            Assert.Contains(shown, After(output, "where X2Badge", 3));
            // The second tap is answered with No, and half a second later no X2BoosterPopup is
            // left under Popups.
            Assert.DoesNotContain("X2BoosterPopup", After(output, "show Popups", 1));
        }

        [Fact]
        public void BoosterRunsLengthenAndBeeMultiplierGrowsWithLevel()
        {
            // Resources.Load then reads the assets from the Resources folder beside the test
            // binaries.
            Engine.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            // Each booster's GetValue is asked at levels 1 and 3. Miracle Rain gives 5 and 9, Anti
            // Bug 6 and 10, and Be Like Bee's multiplier 2 and 2.5.
            Assert.Equal(new[] { 5d, 9d }, new[] { 1, 3 }.Select(Resources.Load<MiracleRainPowerUp>("PowerUps/MiracleRainPowerUp").GetValue));
            Assert.Equal(new[] { 6d, 10d }, new[] { 1, 3 }.Select(Resources.Load<AntiBugPowerUp>("PowerUps/AntiBugPowerUp").GetValue));
            Assert.Equal(new[] { 2d, 2.5d }, new[] { 1, 3 }.Select(Resources.Load<BeLikeBeePowerUp>("PowerUps/BeLikeBeePowerUp").GetValue));
        }

        [Fact]
        public void AntiBugAndBeLikeBeeUpgradesCostTheirOwnCurves()
        {
            Engine.Reset();
            Engine.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            // The Config object with its GameConfigManager is built before any cost is asked for.
            new GameObject("Config").AddComponent<GameConfigManager>();
            // Anti Bug costs 4281 at level 2 and 10660 at level 3, and Be Like Bee costs 4392 and
            // 12352, so the two curves differ.
            Assert.Equal(4281, new AntiBugUpgrader().GetCost(2));
            Assert.Equal(10660, new AntiBugUpgrader().GetCost(3));
            Assert.Equal(4392, new BeLikeBeeUpgrader().GetCost(2));
            Assert.Equal(12352, new BeLikeBeeUpgrader().GetCost(3));
        }

        [Fact]
        public void X2BadgePicksBoostersByWeight()
        {
            Engine.Reset();
            X2BoosterManager manager = new GameObject("X2").AddComponent<X2BoosterManager>();
            // RandomItem is a private instance method, so it is found and called through
            // reflection. Its boxed result is used as an index into counts.
            MethodInfo pick = typeof(X2BoosterManager).GetMethod("RandomItem", BindingFlags.Instance | BindingFlags.NonPublic);
            int[] counts = new int[3];
            for (int i = 0; i < 4000; i++)
            {
                // The weights are 1, 0 and 3, out of a total of 4. Over 4000 draws, index 0
                // expects 1000 picks, index 1 none and index 2 about 3000.
                counts[(int)pick.Invoke(manager, new object[] { new[] { 1, 0, 3 } })]++;
            }
            Assert.Equal(0, counts[1]);
            // The test allows ±150 around the expected 1000 for randomness.
            Assert.InRange(counts[0], 850, 1150);
        }
    }
}
