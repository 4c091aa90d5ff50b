/*
 * Drives the game through HostRun.Play with a scripted command string against a prepared data
 * folder, then checks two streams: the printed scene dumps in output and the tagged log lines in
 * err ([sound], [ad], [notify], [url], [store]). The first five tests cover settings, the back
 * key, the remove-ads purchase, banners with rewarded videos, and pause scheduling. The last three
 * skip the host: they reset Engine, add components to new GameObjects, and either call private
 * methods by reflection or advance time with Run. SavedGame must write the prefs before each run,
 * and After relies on the host echoing every command as "> command" and a newline.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using LorleRo;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 20-24 (settings, the back key, remove ads, adverts, notifications) run through the
    /// start, and the rules they rest on: the theme by the hour, the valid notification hours and
    /// the interstitial delay.
    /// </summary>
    public class SettingsAdsJobsTests
    {
        /// <summary>
        /// The notification window runs from 11:00 to 23:00 local time. InRange and the slack
        /// comparisons below treat both ends as inside it.
        /// </summary>
        private static readonly TimeSpan ValidStart = new TimeSpan(11, 0, 0), ValidEnd = new TimeSpan(23, 0, 0);

        /// <summary>
        /// Night runs from 18:00 through 05:59 on the local clock. DateTime.Now is read again on
        /// every use, so the value is not cached.
        /// </summary>
        private static bool NightNow => DateTime.Now.Hour >= 18 || DateTime.Now.Hour < 6;

        /// <summary>
        /// A returning player's data folder: terms accepted, tutorial done, today's calendar claimed.
        /// </summary>
        private static string SavedGame(string extra = "")
        {
            string folder = HostRun.NewDataFolder();
            // The JSON is built by concatenation, so extra must begin with a comma and hold
            // complete pairs, e.g. ",\"ThemeModeKey\":2". The claim date is today in yyyy-MM-dd
            // form, which keeps the daily calendar from opening over the buttons.
            File.WriteAllText(Path.Combine(folder, "playerprefs.json"), "{\"Tutorial_Done_Key\":1,\"Tutorial_Show_Key\":0,"
                + "\"TermOfServiceShowKey\":0,\"Top_Banner_Button_Show_Key\":1,\"PowerUp_Button_Show_Key\":1,\"Spin_Button_Show_Key\":1,"
                + "\"SpecialTree_Button_Show_Key\":1,\"Video_Button_Show_Key\":1,\"KEY_LAST_DAILY_CLAIM_DATE\":\""
                + DateTime.Now.ToString("yyyy-MM-dd") + "\"" + extra + "}");
            return folder;
        }

        /// <summary>
        /// What the n-th (from 1) run of the command printed.
        /// </summary>
        private static string After(string output, string command, int n = 1)
        {
            // Splitting on the echoed prompt leaves parts[0] as everything before the first run.
            // Part n is then cut at the next prompt. For "> show X\nA\n> click Y" the first run
            // gives "A". A command run fewer than n times gives an empty string, which fails
            // Contains checks and passes DoesNotContain ones.
            string[] parts = output.Split("> " + command + "\n");
            return parts.Length > n ? parts[n].Split("\n> ")[0] : "";
        }

        [Fact]
        public void SettingsFlipAndKeepSoundMusicVibrationCycleTheThemeAndOpenTheLinks()
        {
            // Before any click, the popup shows the saved mode with nightModeSprite. The three
            // clicks then step through auto, day and night, as the comment below lists.
            string data = SavedGame(",\"ThemeModeKey\":2,\"CurrentThemeKey\":1");
            // Each theme click is followed by a 2.5 s wait so Scenery and Slot0 are dumped after
            // the change. The three toggles are then followed by the three link buttons.
            var (output, err) = HostRun.Play("wait 5; click TreeTabButton; wait 0.5; click PlantButton; click SettingsButton; wait 0.5; "
                + "show SettingPopup(Clone); click ThemeModeButton; wait 2.5; show Scenery; click ThemeModeButton; wait 2.5; show Scenery; "
                + "show Slot0; click ThemeModeButton; wait 2.5; show Scenery; show Slot0; click SoundButton; click MusicButton; "
                + "click VibrationButton; wait 1.5; show SettingPopup(Clone); click RateButton; click FeedbackButton; click FollowButton", data);
            // Before anything is toggled, all three switches show enableSprite, in this order
            // within the first popup dump.
            Assert.Matches("SoundButton .*enableSprite(.|\n)*MusicButton .*enableSprite(.|\n)*VibrationButton .*enableSprite(.|\n)*ThemeModeButton .*nightModeSprite",
                After(output, "show SettingPopup(Clone)"));
            // Night, auto (by the clock), day, night.
            Assert.Contains(NightNow ? "nightObject sprite=nightBackground" : "dayObject sprite=dayBackground", After(output, "show Scenery"));
            // The second click forces day whatever the clock says. Background, gradient and the
            // empty plot's button sprite must all agree.
            Assert.Matches("dayBackground(.|\n)*gradientImage sprite=dayGradient", After(output, "show Scenery", 2));
            Assert.Contains("PlantHereButton [button] sprite=plantDaySprite", After(output, "show Slot0"));
            Assert.Matches("nightBackground(.|\n)*gradientImage sprite=nightGradient", After(output, "show Scenery", 3));
            Assert.Contains("PlantHereButton [button] sprite=plantNightSprite", After(output, "show Slot0", 2));
            // Music starts on the day track, switches to the night track later, and is stopped
            // when MusicButton turns music off.
            Assert.Contains("[sound] music_Background_Day", err);
            Assert.True(err.IndexOf("[sound] music_Background_Day") < err.LastIndexOf("[sound] music_Background_Night"));
            Assert.Contains("[sound] stop music_Background_Night", err);
            // After the three toggles, the second popup dump holds exactly three disableSprite
            // entries, one per switch.
            Assert.Equal(3, Regex.Matches(After(output, "show SettingPopup(Clone)", 2), "disableSprite").Count);
            // Only URL prefixes are checked, so the query parts appended after them can vary.
            Assert.Contains("[url] https://play.google.com/store/apps/details?id=", err);
            Assert.Contains("[url] mailto:feedback@studio.example?subject=Feedback&body=", err);
            Assert.Contains("[url] https://www.facebook.com/", err);

            // The next start keeps them: silent, no music until it is turned on again.
            (output, err) = HostRun.Play("wait 5; click SettingsButton; wait 0.5; show SettingPopup(Clone); click MusicButton; wait 0.5", data);
            // All three switches come back off, so the button click makes no sound.
            Assert.Equal(3, Regex.Matches(After(output, "show SettingPopup(Clone)"), "disableSprite").Count);
            Assert.DoesNotContain("[sound] button", err);
            // With sound saved off, the night track starts exactly once, when MusicButton turns
            // music back on. Because nothing stops, no stop line is logged.
            Assert.Single(Regex.Matches(err, @"\[sound\] music_Background_Night"));
            Assert.DoesNotContain("[sound] stop", err);
        }

        [Fact]
        public void BackKeyShowsAnInterstitialThenTheExitPopupNoClosesItYesSavesSchedulesAndQuits()
        {
            string data = SavedGame();
            // Each Escape press is followed by a 1 s wait, so the interstitial can close before
            // the exit popup is dumped.
            var (output, err) = HostRun.Play("wait 10; key Escape; wait 1; show Popups; click NoButton; wait 0.5; show Popups; "
                + "key Escape; wait 1; click YesButton; wait 1; show Popups", data);
            Assert.Contains("ExitPopup(Clone)/YesButton [button]", After(output, "show Popups"));
            // The interstitial's close line must come before the popup's show sound. The exit
            // popup therefore opens only after the ad.
            Assert.True(err.IndexOf("[ad] AdMob interstitial closed") < err.IndexOf("[sound] show_Hide_Popup"));
            Assert.DoesNotContain("ExitPopup", After(output, "show Popups", 2));
            // Two interstitials are shown in total, one per Escape press.
            Assert.Equal(2, Regex.Matches(err, @"\[ad\] AdMob interstitial shown").Count);
            // Yes closes the game: the last command is never run.
            Assert.Equal(2, Regex.Matches(output, "> show Popups").Count);
            // Quitting schedules both of these notification ids.
            Assert.Contains("[notify] scheduled 88888", err);
            Assert.Contains("[notify] scheduled 44444", err);
            // The initial prefs have no Key_Money, so finding it proves the game saved on quit.
            Assert.Contains("\"Key_Money\"", File.ReadAllText(Path.Combine(data, "playerprefs.json")));
        }

        [Fact]
        public void RemoveAdsShowsThePriceAndAnUnpaidPurchaseFailsLeavingThePopupAndTheAds()
        {
            var (output, err) = HostRun.Play("wait 10; click RemoveAdsButton; wait 0.5; show Popups; click BuyButton; wait 0.5; show Popups; "
                + "click CloseButton; wait 0.5; show TopBanner; key Escape; wait 1", SavedGame());
            // The price appears on the buy button's text before anything is bought.
            Assert.Contains("RemoveAdsPopup(Clone)/BuyButton/txtPrice text=\"$1.99\"", After(output, "show Popups"));
            Assert.Contains("[store] buy remove_ads ($1.99)", err);
            Assert.Contains("[error] remove_ads purchase Failed", err);
            // The failed purchase leaves the popup open with its buy button. After closing it,
            // TopBanner still offers RemoveAdsButton.
            Assert.Contains("RemoveAdsPopup(Clone)/BuyButton [button]", After(output, "show Popups", 2));
            Assert.Contains("RemoveAdsButton [button]", After(output, "show TopBanner"));
            // Since remove_ads was not bought, the later Escape still shows an interstitial,
            // logged after the not-bought line.
            Assert.True(err.IndexOf("[store] remove_ads not bought") < err.IndexOf("[ad] AdMob interstitial shown"));
        }

        [Fact]
        public void BannerComesAfterTheTutorialAndLiftsTheTabAndAnUnloadedVideoWaitsBehindTheLoadingPanel()
        {
            // A fresh folder has no saved game, so the tutorial is not done and no banner appears.
            Assert.DoesNotContain("banner shown", HostRun.Play("wait 10").Err);

            // "ads nofill" comes after the start, so two videos already loaded can still be
            // watched. The third click waits until "ads fill" follows.
            var (output, err) = HostRun.Play("wait 10; where Home/Tab; ads nofill; click PowerUpTabButton; wait 0.5; "
                + "click WatchVideoButton; wait 0.5; click WatchVideoButton; wait 0.5; click WatchVideoButton; wait 1; "
                + "show ControlLoadingVideo; ads fill; wait 0.5; show ControlLoadingVideo", SavedGame());
            // The banner height is read from the log so the tab position can be compared with it.
            Match banner = Regex.Match(err, @"\[ad\] AdMob banner shown at the bottom, (\d+) px high");
            Assert.True(banner.Success);
            Match tab = Regex.Match(output, @"Home/Tab at \(540[.,]00, (\d+)[.,]00\)");
            // The tab is lifted by exactly the banner height above y 960. For example, a 150 px
            // banner puts Home/Tab at y 1110. "[.,]" accepts either decimal separator of the
            // current culture.
            Assert.Equal(960 + int.Parse(banner.Groups[1].Value), int.Parse(tab.Groups[1].Value));
            // Both loaded videos are watched; the third waits for fill.
            Assert.Contains("LoadingVideoPanel/Text text=\"Loading video...\"", After(output, "show ControlLoadingVideo"));
            // Once fill returns, the loading panel is gone from the second dump.
            Assert.DoesNotContain("LoadingVideoPanel", After(output, "show ControlLoadingVideo", 2));
            // Three clicks yield three videos: two logged as rewardedVideo shown and one as a
            // rewarded video shown by the other network.
            Assert.Equal(2, Regex.Matches(err, @"\[ad\] Unity Ads video 'rewardedVideo' shown").Count);
            Assert.Single(Regex.Matches(err, @"\[ad\] AdMob rewarded video shown"));
        }

        [Fact]
        public void PauseSchedulesInTheValidHoursResumeCancelsAndQuitAddsTheBugOne()
        {
            // One power-up is used before pause, so pausing has something to schedule, and resume
            // follows half a second later.
            var (_, err) = HostRun.Play("wait 5; click PowerUpTabButton; wait 0.5; click MiracleRainButton; wait 1; pause; wait 0.5; resume; wait 0.5", SavedGame());
            // Only [notify] lines are kept, in log order, so indexes below compare the order of
            // scheduling and cancelling.
            string[] lines = err.Split('\n').Where(l => l.StartsWith("[notify]")).ToArray();
            // The first scheduled 88888 line marks where quit scheduling begins. It must come
            // after at least two earlier notify lines.
            int quit = Array.FindIndex(lines, l => l.StartsWith("[notify] scheduled 88888"));
            Assert.StartsWith("[notify] scheduled 99999", lines[0]);
            Assert.True(quit > 1);
            // 44444 is scheduled during pause, before the quit block.
            Assert.Contains(lines.Take(quit), l => l.StartsWith("[notify] scheduled 44444"));
            foreach (string id in new[] { "77777", "66666", "55555", "33333" })
            {
                // An id scheduled before quit must be followed by its own cancel line.
                // Array.IndexOf starting at that index returns -1 when none exists, and -1 fails
                // the check.
                int scheduled = Array.FindIndex(lines, 0, quit, l => l.StartsWith("[notify] scheduled " + id));
                Assert.True(scheduled < 0 || Array.IndexOf(lines, "[notify] cancelled " + id, scheduled) > scheduled);
            }
            foreach (string line in lines.Where(l => l.Contains("scheduled")))
            {
                // The time is parsed from "(at yyyy-MM-dd HH:mm:ss)" using the invariant culture,
                // and only its time of day is kept.
                TimeSpan at = DateTime.ParseExact(Regex.Match(line, @"\(at (.*?)\)").Groups[1].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).TimeOfDay;
                if (line.StartsWith("[notify] scheduled 88888"))
                {
                    // 88888 may fall in the 08:00 hour, or from 19:00 up to 21:00:00 inclusive.
                    // Every other id must fall inside ValidStart..ValidEnd.
                    Assert.True(at.Hours == 8 || (at.Hours >= 19 && at < new TimeSpan(21, 0, 1)), line);
                }
                else
                {
                    Assert.InRange(at, ValidStart, ValidEnd);
                }
            }
        }

        [Fact]
        public void AutoThemeIsNightFromSixInTheEveningToSixInTheMorning()
        {
            // Engine.Reset and a new data folder keep static game state from earlier tests out of
            // this one.
            Engine.Reset();
            Engine.DataFolder = HostRun.NewDataFolder();
            int heard = -1;
            Callback<int> listener = theme => heard = theme;
            EventDispacher<int>.AddListener("Theme_Changed", listener);
            try
            {
                ThemeController controller = new GameObject("Theme").AddComponent<ThemeController>();
                int expected = NightNow ? 1 : 0;
                // Starting from the opposite theme forces Check to change it. For example, at
                // 20:00 expected is 1, the theme starts at 0, and Check must set 1 and raise
                // Theme_Changed with 1.
                GameSetting.CurrentTheme = 1 - expected;
                controller.Check();
                Assert.Equal(expected, GameSetting.CurrentTheme);
                Assert.Equal(expected, heard);
                heard = -1;
                // A second Check with the theme already right must raise nothing, so heard stays
                // -1.
                controller.Check();
                Assert.Equal(-1, heard);
            }
            finally
            {
                // The dispatcher is static, so the listener is removed even when an assertion
                // throws.
                EventDispacher<int>.RemoveListener("Theme_Changed", listener);
            }
        }

        [Fact]
        public void NotificationDelaysMoveIntoTheValidHoursAndLateOnesAreSkippedInTheChain()
        {
            Engine.Reset();
            Engine.DataFolder = HostRun.NewDataFolder();
            new GameObject("Config").AddComponent<GameConfigManager>();
            LocalNotificationController notifications = new GameObject("Notifications").AddComponent<LocalNotificationController>();
            // The private methods are found by reflection. The explicit (int, bool) types pick
            // that GetDelayTime overload.
            MethodInfo validTimes = typeof(LocalNotificationController).GetMethod("GetValidTimeData", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo delayTime = typeof(LocalNotificationController).GetMethod("GetDelayTime", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(int), typeof(bool) });
            // GetValidTimeData runs first so the window is loaded before any delay is computed.
            validTimes.Invoke(notifications, null);
            // Two seconds of slack absorb the clock moving between DateTime.Now here and the
            // method's own read.
            TimeSpan slack = TimeSpan.FromSeconds(2);
            // Delays step by 30 minutes through one day, 48 cases in all.
            for (int delay = 0; delay < 86400; delay += 1800)
            {
                DateTime now = DateTime.Now;
                TimeSpan target = now.AddSeconds(delay).TimeOfDay;
                int moved = (int)delayTime.Invoke(notifications, new object[] { delay, false });
                int chained = (int)delayTime.Invoke(notifications, new object[] { delay, true });
                TimeSpan at = now.AddSeconds(moved).TimeOfDay;
                Assert.True(moved >= 0 && at >= ValidStart - slack && at <= ValidEnd + slack, delay + " -> " + moved);
                // Inside the window, both modes return the delay unchanged.
                if (target > ValidStart + slack && target < ValidEnd - slack)
                {
                    Assert.Equal(delay, moved);
                    Assert.Equal(delay, chained);
                }
                else if (target > ValidEnd + slack)
                {
                    Assert.Equal(0, chained);
                }
                else if (target < ValidStart - slack)
                {
                    // Early: the window of the day the target falls on, so never sooner.
                    Assert.True(moved > delay, delay + " -> " + moved);
                }
            }
        }

        [Fact]
        public void AnInterstitialWaitsItsDelayAfterTheLastOne()
        {
            Engine.Reset();
            Engine.DataFolder = HostRun.NewDataFolder();
            // NoFill is static and another test may have set it, so it is cleared here to let the
            // interstitial load.
            AdNetwork.NoFill = false;
            new GameObject("Config").AddComponent<GameConfigManager>();
            new GameObject("TestControl").AddComponent<TestControl>();
            new GameObject("Purchaser").AddComponent<PurchaserManager>();
            AdsGameManager ads = new GameObject("Ads").AddComponent<AdsGameManager>();
            ads.autoCountDelayShowInterstitial = true;
            // 3.5 simulated seconds pass before the first request is made.
            Run(3.5f);

            bool closed = false;
            ads.ShowInterstitialWithCheckDelayTime(() => closed = true);
            // The callback is not run synchronously. It fires only after the ad closes on a later
            // tick.
            Assert.False(closed);
            Run(0.2f);
            Assert.True(closed);
            // Showing an ad resets the delay, so IsDelayShowInterstitial is false again.
            Assert.False(ads.IsDelayShowInterstitial);

            // One second short of the configured delay, the request is skipped and its callback
            // runs at once.
            Run(GameConfigManager.Instance.DelayTimeForShowInterstitial - 1);
            bool skipped = false;
            ads.ShowInterstitialWithCheckDelayTime(() => skipped = true);
            Assert.True(skipped);
            // Two more seconds carry it past the delay. The next request is shown, and its
            // callback waits for the close.
            Run(2);
            Assert.True(ads.IsDelayShowInterstitial);
            closed = false;
            ads.ShowInterstitialWithCheckDelayTime(() => closed = true);
            Assert.False(closed);
        }

        private static void Run(float seconds)
        {
            // The loop ticks 0.1 s at a time until the sum reaches seconds. Run(0.2f) therefore
            // ticks twice, since 0.1f+0.1f equals 0.2f exactly.
            for (float t = 0; t < seconds; t += 0.1f)
            {
                Engine.Tick(0.1f);
            }
        }
    }
}
