using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 10 (move trees, the box, the long press) and 11 (bugs), played through the host from a
    /// saved game with the tutorial done, at level 3 with 1000 coins, and grown trees in the first
    /// slots of the floor plot.
    /// </summary>
    public class MoveBugJobsTests
    {
        private const string Plot = "BoardItemView(Clone)/";

        /// <summary>
        /// A data folder holding the saved game, with trees given as key and level, and the remote
        /// config when given.
        /// </summary>
        private static string SavedGame(string remoteConfig, params (string key, int level)[] trees)
        {
            var slots = new List<object>();
            var treeData = new Dictionary<string, string>();
            for (int i = 0; i < 3; i++)
            {
                string key = i < trees.Length ? trees[i].key : null;
                slots.Add(new { key, seed = key == null ? 0 : 1, bug = false });
                if (key != null)
                {
                    treeData[key] = JsonConvert.SerializeObject(new
                    {
                        level = trees[i].level, seed = 1, plantting = false, collectCard = 0, giftTreeActive = false, indexShowUI = 0,
                        showUnlockVideoButton = true
                    });
                }
            }
            var prefs = new JObject
            {
                ["TermOfServiceShowKey"] = 0, ["Tutorial_Done_Key"] = 1, ["Tutorial_Show_Key"] = 0,
                ["Current_Tutorial_Key"] = (int)TutorialType.None, ["Key_Money"] = "1000", ["Level_Index_Key"] = 3, ["Level_Oxigen_Key"] = "0",
                ["KEY_TreeData"] = JsonConvert.SerializeObject(treeData),
                ["KEY_BoardData"] = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    ["0"] = JsonConvert.SerializeObject(new { unLocked = true, showUnlockVideoButton = true, slots })
                }),
            };
            string folder = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(folder, "playerprefs.json"), prefs.ToString());
            if (remoteConfig != null)
            {
                File.WriteAllText(Path.Combine(folder, "remote_config.json"), remoteConfig);
            }
            return folder;
        }

        /// <summary>
        /// What the nth run of a command printed: the lines after its echo up to the next command.
        /// </summary>
        private static string After(string output, string command, int nth = 1)
        {
            string[] parts = output.Split("> " + command + "\n");
            return parts[nth].Split("\n> ")[0];
        }

        private static string TreeIn(string shown, string slot)
        {
            Match tree = Regex.Match(shown, slot + "/PlantTreeView/skeletonGraphicObj skeleton=([a-z]+)_");
            return tree.Success ? tree.Groups[1].Value : null;
        }

        [Fact]
        public void MoverDragsTreesToSlotsAndTheBoxPlaceButtonPutsItBackLongPressShowsInfo()
        {
            string data = SavedGame(null, ("oak", 3), ("pine", 2));
            var (output, err) = HostRun.Play("wait 7; click MoverButton; show PlantTreeMover; "
                + "drag Slot0/PlantTreeView requireLevelText; wait 1; show " + Plot + "Slot0; "
                + "drag Slot0/PlantTreeView Slot2; wait 1; drag Slot1/PlantTreeView Slot2; wait 1; show " + Plot + "Slot1; show " + Plot + "Slot2; "
                + "drag Slot2/PlantTreeView BoxTreeButton; wait 1; show " + Plot + "Slot2; click BoxTreeButton; show BoxTreeList; "
                + "click PlaceButton; show " + Plot + "Slot0; click Slot0/PlantHereButton; click MoverButton; show PlantTreeMover; "
                + "hold Slot0/PlantTreeView; wait 1; show LongPress; drag Slot0/PlantTreeView requireLevelText; show LongPress; release; "
                + "show " + Plot + "Slot0; show " + Plot + "Slot1", data);

            Assert.Contains("MoverMode text=\"Drag a tree", After(output, "show PlantTreeMover"));
            // Dropped on a locked plot, the tree flies back.
            Assert.Equal("oak", TreeIn(After(output, "show " + Plot + "Slot0"), "Slot0"));
            // To the free Slot2 it moves; onto the PINE's slot the two swap.
            Assert.Equal("oak", TreeIn(After(output, "show " + Plot + "Slot1"), "Slot1"));
            Assert.Equal("pine", TreeIn(After(output, "show " + Plot + "Slot2"), "Slot2"));
            Assert.Null(TreeIn(After(output, "show " + Plot + "Slot2", 2), "Slot2"));
            string box = After(output, "show BoxTreeList");
            Assert.Contains("BoxTreeItemView(Clone)/container/nameText text=\"PINE\"", box);
            Assert.Contains("BoxTreeItemView(Clone)/container/level text=\"<color=#FFCA7E> Lv.</color>2\"", box);
            // The place button lights the slots; the tree goes where the player taps.
            Assert.Contains("Slot0/PlantHereButton [button]", After(output, "show " + Plot + "Slot0", 2));
            Assert.DoesNotContain("MoverMode", After(output, "show PlantTreeMover", 2));
            string card = After(output, "show LongPress");
            Assert.Contains("nameText text=\"PINE\"", card);
            Assert.Contains("levelText text=\"<color=#FFCA7E>LV.</color>2\"", card);
            Assert.DoesNotContain("nameText", After(output, "show LongPress", 2));
            Assert.Equal("pine", TreeIn(After(output, "show " + Plot + "Slot0", 3), "Slot0"));
            Assert.Equal("oak", TreeIn(After(output, "show " + Plot + "Slot1", 2), "Slot1"));
            Assert.Contains("[sound] move_Tree", err);

            // The board's saved slots followed every move; the box is empty again.
            JObject prefs = JObject.Parse(File.ReadAllText(Path.Combine(data, "playerprefs.json")));
            JArray saved = (JArray)JObject.Parse((string)JObject.Parse((string)prefs["KEY_BoardData"])["0"])["slots"];
            Assert.Equal(new[] { "pine", "oak", null }, saved.Select(slot => (string)slot["key"]));
            Assert.Equal("{}", (string)prefs["KEY_BoxTreeData"]);
        }

        [Fact]
        public void MoverModeStaysOffDuringTheTutorial()
        {
            var (output, _) = HostRun.Play("wait 6; click AcceptButton; click MoverButton; show PlantTreeMover");
            Assert.Contains("MoverButton/Label text=\"Move trees\"", output);
            Assert.DoesNotContain("MoverMode", output);
        }

        /// <summary>
        /// The player plants a PINE in Slot1 (it grows in 3 s with the remote time multiplier).
        /// </summary>
        private const string PlantPine = "wait 7; click TreeTabButton; click TreeViewItem(Clone)/PlantButton; wait 1; click Slot1/PlantHereButton; ";

        [Fact]
        public void AfterItsTimerABugLandsCutsIncomeDiesToTheConfiguredTapsAndLeavesWithTheBoxedTree()
        {
            // Once grown, the tree's bug countdown (4 s) runs; a bug then always lands, halves the
            // income and dies to three taps.
            string data = SavedGame("{\"PERCENT_TREE_HAS_BUG\":100,\"BUG_TIMER_REMAINING\":4,\"TOTAL_TAP_REMOVE_BUG\":3,"
                + "\"INCOME_BUG_DESCREASE\":50,\"GameBalancingUpgradesTimeMultiplayer\":0.1}", ("oak", 3));
            string bugOn = "show " + Plot + "Slot1/PlantTreeView";
            var (output, err) = HostRun.Play(PlantPine + "wait 4.5; " + bugOn + "; wait 6; " + bugOn + "; "
                + "tap Slot1/PlantTreeView; show Oxigen; tap Slot1/PlantTreeView; wait 0.2; " + bugOn + "; tap Slot1/PlantTreeView; wait 0.5; " + bugOn + "; "
                + "wait 6.5; " + bugOn + "; click MoverButton; drag Slot1/PlantTreeView BoxTreeButton; wait 0.5; show " + Plot + "Slot1", data);

            string grown = After(output, bugOn);
            Assert.Equal("pine", TreeIn(grown, "Slot1"));
            Assert.DoesNotContain("/Bug/", grown);
            // It flew in on its path and patrols.
            Assert.Contains("Slot1/PlantTreeView/Bug/childAvatar/childOfChildAvatar anim=flyAnim", After(output, bugOn, 2));
            Assert.Contains("[sound] active_Bug", err);
            // PINE at level 1 makes 8 a second, and as much a tap; the bug takes half.
            Assert.Contains("valueText text=\"+4\"", After(output, "show Oxigen"));
            // Two taps hit it; the third kills it: it falls, and then the pool takes it back.
            Assert.Contains("anim=flyAnim", After(output, bugOn, 3));
            Assert.Contains("Bug/childAvatar/childOfChildAvatar anim=hitAnim", After(output, bugOn, 4));
            Assert.Equal(3, Regex.Matches(err, @"\[sound\] tap_Tree_Has_Bug").Count);
            Assert.Contains("[analytics] TAP_BUG", err);
            // Its timer started again: a new bug came while the dead one went back to the pool.
            string later = After(output, bugOn, 5);
            Assert.Single(Regex.Matches(later, "/Bug/childAvatar/childOfChildAvatar"));
            Assert.Contains("anim=flyAnim", later);
            // Boxed, the tree takes its bug off the board.
            Assert.DoesNotContain("/Bug/", After(output, "show " + Plot + "Slot1"));
        }

        [Fact]
        public void ATreeBoxedWhileItsDeadBugFadesHandsTheBugBackToThePoolOnce()
        {
            string data = SavedGame("{\"PERCENT_TREE_HAS_BUG\":100,\"BUG_TIMER_REMAINING\":4,\"TOTAL_TAP_REMOVE_BUG\":3,"
                + "\"GameBalancingUpgradesTimeMultiplayer\":0.1}", ("oak", 3));
            var (output, err) = HostRun.Play(PlantPine + "wait 10.5; tap Slot1/PlantTreeView; tap Slot1/PlantTreeView; wait 0.2; tap Slot1/PlantTreeView; "
                + "wait 3.8; show Slot1/PlantTreeView/Bug; click MoverButton; drag Slot1/PlantTreeView BoxTreeButton; wait 2.5", data);
            Assert.Contains("Bug/childAvatar/childOfChildAvatar anim=diedAnim", output);
            Assert.DoesNotContain("does not exist in active list", err);
        }

        [Fact]
        public void WhenTheChanceMissesNoBugLandsAndTheCountdownStartsAgain()
        {
            string data = SavedGame("{\"PERCENT_TREE_HAS_BUG\":0,\"BUG_TIMER_REMAINING\":1,\"GameBalancingUpgradesTimeMultiplayer\":0.1}", ("oak", 3));
            var (output, err) = HostRun.Play(PlantPine + "wait 9; show " + Plot + "Slot1", data);
            DateTime closed = DateTime.UtcNow;

            Assert.Equal("pine", TreeIn(output, "Slot1"));
            Assert.DoesNotContain("/Bug/", output);
            Assert.DoesNotContain("[sound] active_Bug", err);
            // The grown PINE's 1 s countdown, saved under its key and seed, was started afresh in the
            // last moments, long after the tree had grown.
            JObject prefs = JObject.Parse(File.ReadAllText(Path.Combine(data, "playerprefs.json")));
            long[] timer = ((string)prefs["Bug_Timer_Keypine1"]).Split('|').Select(long.Parse).ToArray();
            Assert.Equal(TimeSpan.FromSeconds(1).Ticks, timer[1] - timer[0]);
            Assert.True(closed - new DateTime(timer[0], DateTimeKind.Utc) < TimeSpan.FromSeconds(3));
        }
    }
}
