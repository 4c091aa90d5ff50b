/*
 * Save, remote config, analytics, Facebook, test tools, scenery, library and timeline behaviour is
 * checked in two ways. Scripted sessions go through HostRun.Play, and passing one data folder to
 * two Play calls stands for quitting and restarting. In-process tests first call InProcess, which
 * resets Engine and points it at a new folder. They then build GameObjects and components directly
 * and advance time with Frames or Engine.Tick. Several of them create an object inactive, set
 * fields and then activate it, so the fields are in place before the component's start-up code
 * runs.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LorleRo;
using SRDebugger;
using SRF.FileUtil;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 25-31: saving and restoring, the remote config and analytics, Facebook, the test tools,
    /// the scenery, the library calls and the flip clip.
    /// </summary>
    public class SaveToolsJobsTests
    {
        /// <summary>A saved game whose tutorial is done, with every menu button shown.</summary>
        private static string SavedGame()
        {
            string data = HostRun.NewDataFolder();
            // The prefs JSON is written by hand: tutorial done, terms answered, and every menu
            // button flagged to show.
            File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"Tutorial_Done_Key\":1,\"TermOfServiceShowKey\":0,\"Tutorial_Show_Key\":0,"
                + "\"PowerUp_Button_Show_Key\":1,\"Spin_Button_Show_Key\":1,\"SpecialTree_Button_Show_Key\":1,\"Top_Banner_Button_Show_Key\":1}");
            return data;
        }

        private static string InProcess()
        {
            // Engine is used through its type, so its state is shared across tests and is reset
            // first. The folder is set after the reset and returned, so a test can write files
            // before any component reads them.
            Engine.Reset();
            Engine.DataFolder = HostRun.NewDataFolder();
            return Engine.DataFolder;
        }

        /// <summary>
        /// The default step is one frame at 30 per second; tests pass 1 s to cover whole seconds
        /// quickly.
        /// </summary>
        private static void Frames(int count, float seconds = 1f / 30f)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Tick(seconds);
            }
        }

        // ------------------------------------------------------------------ 25 save

        [Fact]
        public void CoinsTreesBoardBoxBoostersAndLevelComeBackAfterQuit()
        {
            string data = SavedGame();
            // The first session uses the test menu for 2000 coins, level 3 and instant planting.
            // It plants an oak and a pine, buys a power-up level, unlocks the level-2 plot and
            // moves the pine from Slot1 into the tree box with the mover. The second session, on
            // the same folder, checks that each of these came back.
            HostRun.Play("wait 6; click TestMenuButton; type CoinInput 2000; click AddCoinButton; type LevelInput 3; click SetLevelButton; "
                + "toggle PlantTimeZeroToggle; click TestMenuButton; click TreeTabButton; wait 1; click PlantButton; wait 1; click Slot0/PlantHereButton; "
                + "wait 1; click TreeTabButton; wait 1; click PlantButton; wait 1; click Slot1/PlantHereButton; wait 1; click PowerUpTabButton; wait 1; "
                + "click PowerUpRow0/UpgradeButton; click CloseTabButton; wait 1; click UnlockButton; wait 1; click MoverButton; "
                + "drag Slot1/PlantTreeView BoxTreeButton; wait 1; click MoverButton", data);
            var (output, _) = HostRun.Play("wait 6; show CoinText; show LevelText; show Slot0; show requireLevelText; click BoxTreeButton; wait 1; "
                + "show BoxTreeItemView(Clone)/container/nameText; click CloseBoxButton; click PowerUpTabButton; wait 1; show PowerUpRow0/levelText", data);
            // The purchases leave a four-digit sum, shown abbreviated as 1.xK.
            Assert.Matches("CoinText text=\"1\\.\\d+K\"", output);
            Assert.Contains("LevelText text=\"Level 3\"", output);
            Assert.Contains("Slot0/PlantTreeView/skeletonGraphicObj skeleton=oak_1", output);
            // The plot of level 2 was bought: the first locked plot left is the one of level 4.
            Assert.Contains("requireLevelText text=\"Unlock\\nat\\nlevel 4\"", output);
            Assert.Contains("container/nameText text=\"PINE\"", output);
            Assert.Contains("PowerUpRow0/levelText text=\"<color=#FFCA7E>Lv.</color>2\"", output);
        }

        [Fact]
        public void AStartBeforeTheTutorialIsDoneBeginsAgain()
        {
            string data = HostRun.NewDataFolder();
            // On a fresh folder, the first session accepts the terms and plants during the
            // tutorial, but stops before the tutorial ends.
            HostRun.Play("wait 6; click AcceptButton; click ContinueButton; wait 1; click TreeTabButton; wait 1; click PlantButton; wait 1; "
                + "click Slot0/PlantHereButton; wait 1", data);
            var (output, _) = HostRun.Play("wait 6; show Home; show Slot0", data);
            Assert.Contains("TutorialGroup/TapToContinue/ContinueButton [button]", output);
            Assert.DoesNotContain("Slot0/PlantTreeView", output);
            Assert.Contains("CoinText text=\"0\"", output);
            // Accepting the terms is kept.
            Assert.DoesNotContain("AcceptButton", output);
        }

        [Fact]
        public void CoinsAreSavedEveryTenSeconds()
        {
            InProcess();
            // The controller is added directly, and GameSetting.GetCoin reads the saved value, not
            // the running total.
            GameController game = new GameObject("GameController").AddComponent<GameController>();
            game.AddCoin(25);
            // Nine one-second frames leave the 25 coins unsaved; two more cross the ten-second
            // mark and the save appears.
            Frames(9, 1f);
            Assert.Equal(0, GameSetting.GetCoin());
            Frames(2, 1f);
            Assert.Equal(25, GameSetting.GetCoin());
        }

        [Fact]
        public void CoinsSavedUnderOneCultureReadTheSameUnderAnother()
        {
            InProcess();
            // CurrentCulture belongs to the thread and would leak into later tests, so finally
            // restores it even when an assertion fails.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE writes a decimal comma; reading 1234.5 back under both en-US and de-DE
                // shows the stored form does not follow the culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                GameSetting.SetCoin(1234.5);
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal(1234.5, GameSetting.GetCoin());
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(1234.5, GameSetting.GetCoin());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        // ------------------------------------------------------------------ 26 remote config and analytics

        [Fact]
        public void RemoteValuesApplyAtStartAndOnFetchAndPlaySendsAnalytics()
        {
            string data = SavedGame();
            // The remote price multiplier is 2, and a bird config is included. The start-up apply
            // and the fetch each log the bird values once, hence two matches.
            File.WriteAllText(Path.Combine(data, "remote_config.json"), "{\"GameBalancingUpgradesPricesMultiplayer\": 2, \"Bird_Fly_Game_Config\": "
                + "{\"birdStartDelay\": 5, \"birdTotalSpeed\": 3, \"birdTimeRestart\": 10, \"birdNewTimeRestart\": 10}}");
            // One coin is added before the fetch; the Miracle Rain button later sends its booster
            // event to analytics.
            var (output, errors) = HostRun.Play("wait 6; click TestMenuButton; type CoinInput 1; click AddCoinButton; click FetchDataButton; "
                + "click TestMenuButton; click PowerUpTabButton; wait 1; show PowerUpRow0/UpgradeButton/costText; click CloseTabButton; wait 1; "
                + "click MiracleRainButton", data);
            // Miracle Rain's first upgrade costs 500 at the local multiplier of 1.
            Assert.Contains("costText text=\"1K\"", output);
            Assert.Equal(2, Regex.Matches(errors, "birdNewTimeRestart 10 birdStartDelay 5 birdTimeRestart 10 birdTotalSpeed 3").Count);
            Assert.Contains("[analytics] BOOSTER_RAIN", errors);
        }

        [Fact]
        public void AFetchAppliesOnlyTheKeysTheRemoteHoldsAndOnlyWhileRemoteValuesAreOn()
        {
            string data = InProcess();
            // The remote file sets a bug chance of 150, a tap count of 3 and a notification
            // window, but holds no bug timer.
            File.WriteAllText(Path.Combine(data, "remote_config.json"), "{\"PERCENT_TREE_HAS_BUG\": 150, \"TOTAL_TAP_REMOVE_BUG\": 3, \"NOTI_VALID_TIME\": \"09:00:00-10:00:00\"}");
            GameConfigManager config = new GameObject("GameConfigManager").AddComponent<GameConfigManager>();
            // The timer is read before any fetch, so the end can show that the fetch left it
            // alone.
            int bugTimer = config.BugTimerRemaining;
            GameObject firebase = new GameObject("MyFirebase");
            // MyFirebase is added to an inactive object, so GetValueFromRemoteConfig is already
            // false when it activates; the first fetch must then leave the tap count unchanged.
            firebase.SetActive(false);
            firebase.AddComponent<MyFirebase>().GetValueFromRemoteConfig = false;
            firebase.SetActive(true);
            FetchData fetch = firebase.AddComponent<FetchData>();
            fetch.OnClick();
            Frames(10);
            Assert.NotEqual(3, config.TotalTapRemoveBug);

            // With remote values on, the result arrives over real time, so the loop sleeps 5 ms
            // and ticks one frame, up to 200 times, until the tap count reads 3.
            MyFirebase.Instance.GetValueFromRemoteConfig = true;
            fetch.OnClick();
            for (int i = 0; i < 200 && config.TotalTapRemoveBug != 3; i++)
            {
                System.Threading.Thread.Sleep(5);
                Frames(1);
            }
            Assert.Equal(3, config.TotalTapRemoveBug);
            // The bug chance of 150 is held to 100, the window is copied as text, and the timer
            // keeps its value.
            Assert.Equal(100, config.PercentTreeHasBug);
            Assert.Equal("09:00:00-10:00:00", config.NotiValidTime);
            Assert.Equal(bugTimer, config.BugTimerRemaining);
        }

        // ------------------------------------------------------------------ 27 Facebook

        [Fact]
        public void FacebookActivatesTheAppAtStartAndOnResume()
        {
            // "--no-log" starts the run with logging off, and the session pauses and resumes once.
            var (_, errors) = HostRun.Play("wait 6; pause; wait 0.2; resume; wait 0.2", null, "--no-log");
            // A build with the logs switched off (TestControl.isLog) still talks to Facebook.
            Assert.DoesNotContain("[log]", errors);
            // Only "[facebook]" lines are kept, with surrounding whitespace such as a trailing
            // carriage return trimmed. There must be one initialization and one activation each at
            // start and on resume, in that order.
            string[] lines = errors.Split('\n').Where(line => line.StartsWith("[facebook]")).Select(line => line.Trim()).ToArray();
            Assert.Equal(new[] { "[facebook] initialized", "[facebook] app activated", "[facebook] app activated" }, lines);
        }

        // ------------------------------------------------------------------ 28 test tools

        [Fact]
        public void TestToolsChangeCoinsLevelPlantTimeSpecialTreesBoardAndShowConsoleFpsAndReload()
        {
            // "--test" opens the test tools. 500 added and 200 spent leave 300, and choice 1 of
            // the special-tree list is unlocked. The board is hidden for one show and shown again
            // before planting. The pause exposes the console and frame rate, and the R key reloads
            // the scene.
            var (output, errors) = HostRun.Play("wait 6; click TestMenuButton; type CoinInput 500; click AddCoinButton; type CoinInput 200; "
                + "click SpendCoinButton; type LevelInput 7; click SetLevelButton; show CoinText; show LevelText; toggle PlantTimeZeroToggle; "
                + "choose SpecialTreeDropdown 1; click UnlockSpecialTreeButton; click ShowHideBoardButton; show Board; click ShowHideBoardButton; "
                + "click TreeTabButton; wait 1; click PlantButton; wait 1; click Slot0/PlantHereButton; wait 0.5; show Slot0; "
                + "click SpecialTreeTabButton; wait 1; show SpecialTreeViewItem(Clone); pause; show TestTools; resume; key R; wait 2; show TestTools",
                SavedGame(), "--test");
            Assert.Contains("CoinText text=\"300\"", output);
            Assert.Contains("LevelText text=\"Level 7\"", output);
            // While the board is hidden, show finds no object by that name and prints this
            // instead.
            Assert.Contains("nothing named Board", output);
            // Plant time zero: the tree has grown at once.
            Assert.Contains("Slot0/PlantTreeView/skeletonGraphicObj skeleton=oak_1", output);
            Assert.Contains("SpecialTreeViewItem(Clone)/nameText text=\"FROSTY\"", output);
            // The FPS panel and the debugger console both carry whole-number frame rates, and the
            // console line also reaches the error log under [log].
            Assert.Matches("TestTools/FPS text=\"\\d+\"", output);
            Assert.Matches("FPS/txtMax text=\"MAX : \\d+\"", output);
            Assert.Matches("FPS/txtMin text=\"MIN : \\d+\"", output);
            Assert.Matches("TestTools/SRDebugger text=\".*\\[Log\\] FPS\t _fpsMin = \\d+", output);
            Assert.Contains("[log] FPS\t _fpsMax", errors);
            // The reloaded scene starts with the test menu closed again.
            string afterReload = output.Substring(output.LastIndexOf("> show TestTools"));
            Assert.Contains("TestMenuButton [button]", afterReload);
            Assert.DoesNotContain("TestMenuPanel", afterReload);
        }

        [Fact]
        public void OutsideTestModeLogsFollowTheSwitchAndConsoleAndFpsStayHidden()
        {
            InProcess();
            GameObject tools = new GameObject("TestTools");
            tools.SetActive(false);
            // TestControl is added to an inactive object, so fps, srcDebug and isCheckRemoveAds
            // are set before it activates. No test mode is on in process, so activation turns
            // logging off, keeps both objects hidden and sets isCheckRemoveAds to true.
            TestControl control = tools.AddComponent<TestControl>();
            control.fps = new GameObject("FPS");
            control.fps.SetActive(false);
            control.srcDebug = new GameObject("SRDebugger");
            control.srcDebug.SetActive(false);
            control.isCheckRemoveAds = false;
            tools.SetActive(true);
            Assert.False(Debug.unityLogger.logEnabled);
            Assert.False(control.fps.activeSelf || control.srcDebug.activeSelf);
            Assert.True(control.isCheckRemoveAds);
            // The logger switch is global, so it is turned back on for the tests that follow.
            Debug.unityLogger.logEnabled = true;
        }

        [Fact]
        public void SRDebugInitRegistersAConsoleThatKeepsTheLogLines()
        {
            InProcess();
            SRDebug.Init();
            Debug.Log("watered the oak");
            // After Init, a Debug.Log line lands in the console entries with a "[Log] " prefix.
            Assert.Contains("[Log] watered the oak", SRDebug.Instance.Console.Entries);
        }

        // ------------------------------------------------------------------ 29 scenery

        [Fact]
        public void CloudsDriftAndBackgroundStripsFollowTheBoardAndWrap()
        {
            // The first two shows, one second apart, catch the cloud drifting. Each drag of the
            // board scroll, followed by 0.3 s, moves the background.
            var (output, _) = HostRun.Play("wait 6; show Scenery; wait 1; show Scenery; drag BoardScroll BoardItemView(Clone); wait 0.3; show Scenery; "
                + "drag BoardScroll BoardItemView(Clone); wait 0.3; show Scenery", SavedGame());
            // Per show: the cloud's x, then each strip's name and y.
            var shots = output.Split("> show Scenery").Skip(1).Select(shot => (
                Cloud: Regex.Match(shot, "Cloud0 at=(-?\\d+)").Groups[1].Value,
                Strips: Regex.Matches(shot, "(Strip\\d) sprite=\\w+ at=0,(-?\\d+)").Select(m => (Name: m.Groups[1].Value, Y: int.Parse(m.Groups[2].Value)))
                    .OrderBy(strip => strip.Y).ToArray())).ToArray();
            // Strips are sorted by y, so Strips[0] is the lowest; the cloud's x is compared as
            // text.
            Assert.NotEqual(shots[0].Cloud, shots[1].Cloud);
            // The strips stay a tile (600) apart, move with the board, and after two drags the
            // bottom one has wrapped to the top.
            Assert.All(shots, shot => Assert.Equal(new[] { 600, 600 }, new[] { shot.Strips[1].Y - shot.Strips[0].Y, shot.Strips[2].Y - shot.Strips[1].Y }));
            // After the first drag the lowest strip's y has changed. After the second, the
            // bottom-to-top order of names differs from before the drags, which positions alone
            // could not show.
            Assert.NotEqual(shots[1].Strips[0].Y, shots[2].Strips[0].Y);
            Assert.NotEqual(shots[1].Strips.Select(strip => strip.Name), shots[3].Strips.Select(strip => strip.Name));
        }

        [Fact]
        public void ACloudTurnsAtItsBounds()
        {
            InProcess();
            GameObject go = new GameObject("Cloud");
            go.SetActive(false);
            CloudItemMoved cloud = go.AddComponent<CloudItemMoved>();
            // Each Set's result feeds the next, so the three nested calls set xMin, xMax and
            // moveSpeed on the inactive cloud before it starts.
            Host.Wire.Set(Host.Wire.Set(Host.Wire.Set(cloud, "xMin", -10f), "xMax", 10f), "moveSpeed", 100f);
            go.SetActive(true);
            // Sixty ticks of 0.05 s make 3 s; at 100 units a second the cloud covers 300 units
            // across a 20-unit span, so it must turn many times. One tick moves it 5 units, so the
            // bound allows 15 each side, while both 10 and -10 must still be reached.
            float[] xs = Enumerable.Range(0, 60).Select(i => { Engine.Tick(0.05f); return go.transform.localPosition.x; }).ToArray();
            Assert.All(xs, x => Assert.InRange(x, -15f, 15f));
            Assert.Contains(xs, x => x >= 10f);
            Assert.Contains(xs, x => x <= -10f);
        }

        // ------------------------------------------------------------------ 30 library calls

        [Fact]
        public void ByteCountsReadAsTextAndADirectoryIsDeletedWithItsContents()
        {
            // Values below 1024 stay in bytes, 1536 reads 1.5 KB, and -2048 keeps its sign as -2
            // KB. 5L makes the 30-bit shift a long, where an int would overflow.
            Assert.Equal(new[] { "0 B", "1023 B", "1.5 KB", "-2 KB", "1 MB", "5 GB" },
                new long[] { 0, 1023, 1536, -2048, 1 << 20, 5L << 30 }.Select(SRFileUtil.GetBytesReadable));
            string folder = HostRun.NewDataFolder();
            Directory.CreateDirectory(Path.Combine(folder, "saves"));
            File.WriteAllText(Path.Combine(folder, "saves", "slot.json"), "{}");
            // The folder holds a subfolder and a file, and DeleteDirectory must remove it all.
            SRFileUtil.DeleteDirectory(folder);
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void PoolsHandOutTheirObjectsTakeThemBackAndGrowOnDemand()
        {
            InProcess();
            GameObject ball;
            // The ball is created inside the Engine.BuildingAssets scope and is used only as the
            // pools' prefab.
            using (Engine.BuildingAssets())
            {
                ball = new GameObject("Ball");
            }
            new GameObject("Pools").AddComponent<ObjectPoolManager>();
            // Each pool is built inactive, so its options list holds the ball prefab before the
            // pool activates.
            Pool Make(string name)
            {
                GameObject go = new GameObject(name);
                go.SetActive(false);
                go.AddComponent<Pool>()._PoolOptions.Add(new PoolOptions { prefab = ball });
                go.SetActive(true);
                return go.GetComponent<Pool>();
            }
            Pool balls = Make("Ball");
            Pool glows = Make("BallGlow");
            // Spawning by name and by prefab gives two distinct objects, the first placed at the
            // given position.
            GameObject first = balls.Spawn("Ball", Vector3.one, Quaternion.identity);
            GameObject second = balls.Spawn(ball, Vector3.zero, Quaternion.identity);
            Assert.NotSame(first, second);
            Assert.Equal(new Vector3(1, 1, 1), first.transform.position);
            // DeSpawn deactivates the object, and the next spawn by that name hands the same
            // object back. An unknown name returns null.
            balls.DeSpawn(first);
            Assert.False(first.activeSelf);
            Assert.Same(first, balls.Spawn("Ball", Vector3.zero, Quaternion.identity));
            Assert.Null(balls.Spawn("Star", Vector3.zero, Quaternion.identity));
            GameObject glow = glows.Spawn(ball, Vector3.zero, Quaternion.identity);
            // Despawning all through the manager deactivates the Ball pool's objects, while the
            // glow spawned from the BallGlow pool stays active.
            ObjectPoolManager.instance.DeSpawnAllButIgnoreParticle();
            Assert.False(first.activeSelf || second.activeSelf);
            Assert.True(glow.activeSelf);
        }

        [Fact]
        public void EventsReachTheHandlersOfTheirOwnNameAndArgumentTypes()
        {
            int heard = 0;
            // The handler is added twice, and each RemoveListener drops one copy. The string and
            // no-argument dispatches share the name but not the int type, so they reach nothing.
            // Trace: 5 reaches both copies for 10; after one removal, 1 adds 1 for 11; after the
            // second removal, 100 adds nothing.
            Callback<int> handler = value => heard += value;
            EventDispacher<int>.AddListener("Library_Test", handler);
            EventDispacher<int>.AddListener("Library_Test", handler);
            EventDispacher<string>.Dispatch("Library_Test", "5");
            EventDispacher.Dispatch("Library_Test");
            EventDispacher<int>.Dispatch("Library_Test", 5);
            EventDispacher<int>.RemoveListener("Library_Test", handler);
            EventDispacher<int>.Dispatch("Library_Test", 1);
            EventDispacher<int>.RemoveListener("Library_Test", handler);
            EventDispacher<int>.Dispatch("Library_Test", 100);
            Assert.Equal(11, heard);
        }

        // ------------------------------------------------------------------ 31 flip clip

        [Fact]
        public void EachFlipPlayableGetsItsOwnCopyOfTheTemplate()
        {
            SpineSkeletonFlipClip clip = ScriptableObject.CreateInstance<SpineSkeletonFlipClip>();
            // flipX is set on the template before either playable is made, so each copy can be
            // seen to carry it.
            clip.template.flipX = true;
            var a = (ScriptPlayable<SpineSkeletonFlipBehaviour>)clip.CreatePlayable(PlayableGraph.Create(), null);
            var b = (ScriptPlayable<SpineSkeletonFlipBehaviour>)clip.CreatePlayable(PlayableGraph.Create(), null);
            // Setting flipY on a's behaviour reaches neither b's behaviour nor the template, and
            // a's behaviour is a separate object from the template.
            a.GetBehaviour().flipY = true;
            Assert.True(b.GetBehaviour().flipX);
            Assert.False(b.GetBehaviour().flipY || clip.template.flipY);
            Assert.NotSame(clip.template, a.GetBehaviour());
        }
    }
}
