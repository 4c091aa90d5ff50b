/*
 * Drives the game through HostRun.Play scripts and checks the text that each show command prints,
 * or builds a TutorialManager and TutorialCheckHomeScene directly on Engine and reads back
 * playerprefs.json. Shows cuts a run's output into the blocks printed by show commands, and Seen
 * reduces one block to the same "step | lit | tabs" form the Steps table uses, so the long
 * walk-through can be compared row by row. Tests that reuse one data folder across two runs check
 * what persists between launches. The direct tests call Engine.Reset and set a new DataFolder
 * first, so no earlier prefs leak in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 2 and 3: the terms popup of the first launch, and the tutorial from its intro to done.
    /// </summary>
    public class TutorialJobsTests
    {
        /// <summary>
        /// Splits at each line starting with the "&gt; " prompt and keeps only the blocks of show
        /// commands, so index 0 is the script's first show; text before the first prompt is kept
        /// only if it starts with "show".
        /// </summary>
        private static List<string> Shows(string output)
        {
            return Regex.Split(output, "^> ", RegexOptions.Multiline).Where(block => block.StartsWith("show")).ToList();
        }

        /// <summary>
        /// Reads the prefs file a run wrote into the given data folder; File.ReadAllText throws if
        /// none was written.
        /// </summary>
        private static JObject Prefs(string data)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(data, "playerprefs.json")));
        }

        [Fact]
        public void TermsLinksOpenAcceptClosesForGoodAndAnUnfinishedTutorialStartsOverKeepingThem()
        {
            // The expected links come from the config copied beside the test binaries, so this
            // test follows edits to that config.
            JObject config = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameConfig", "GameConfig.json")));
            string data = HostRun.NewDataFolder();
            var (first, firstErr) = HostRun.Play("wait 6; show Popups; click TermsButton; click PolicyButton; click AcceptButton; wait 1; show Popups; " +
                "click ContinueButton; click TreeTabButton; wait 1; click PlantButton; wait 1; click PlantHereButton; wait 1; show Slot0", data);
            // Three show commands ran: shows[0] is before accepting, shows[1] after accepting, and
            // shows[2] is the slot after planting.
            var shows = Shows(first);
            Assert.Contains("PolicyPopup(Clone)/AcceptButton [button]", shows[0]);
            // Each link tap is expected on the error stream as a "[url] " line carrying the
            // configured value.
            Assert.Contains("[url] " + config["termOfServiceUrl"], firstErr);
            Assert.Contains("[url] " + config["privacyPolicyUrl"], firstErr);
            Assert.DoesNotContain("PolicyPopup", shows[1]);
            Assert.Contains("Slot0/PlantTreeView/plantWaitting", shows[2]);

            // Same data folder: the second launch sees what the first saved, namely accepted terms
            // and a half-finished tutorial.
            var (second, _) = HostRun.Play("wait 6; show Popups; show Tutorial; show CoinText; show Board", data);
            shows = Shows(second);
            Assert.DoesNotContain("PolicyPopup", shows[0]);
            // The tutorial is back at its first step, while the coins and the planted tree are
            // gone.
            Assert.Contains("TutorialGroup/TapToContinue/Hint", shows[1]);
            Assert.Contains("CoinText text=\"0\"", shows[2]);
            Assert.DoesNotContain("PlantTreeView/", shows[3]);
        }

        /// <summary>
        /// Each step as `show` tells it: the step, what it lights (* when not checked) and the menu
        /// buttons that can be tapped.
        /// </summary>
        private static readonly string[] Steps =
        {
            "TapToContinue |  | Tree",
            "TapToOpenPlantMenu | TreeTabButton | Tree",
            "TapHereToPlant | TreeViewItem(Clone) | Tree",
            "TapToSelectSlotToPlant |  | Tree",
            "TapToGetMoreTokens | PlantTreeView | ",
            "TapToContinueAfterGetMoreTokens |  | ",
            "TapToOpenPlantMenuAfterGetMoreTokens | TreeTabButton | Tree,Spin",
            "TapToUpgradeTree | TreeViewItem(Clone) | Tree,Spin",
            "TapToUpgradeX10Tree | PlantTreeView,TreeViewItem(Clone) | Tree,Spin",
            "BugTutorial | Slot0 | ",
            "BugTutorial |  | Tree,PowerUp,Spin,SpecialTree",
            "TapToOpenSpinMenu | SpinTabButton | Tree,PowerUp,Spin,SpecialTree",
            "TapHereToSpin | SpinButton | Tree,PowerUp,Spin,SpecialTree",
            "TapToOpenSpecialPlantMenu | SpecialTreeTabButton | Tree,PowerUp,Spin,SpecialTree",
            "SpecialPlantDescription | cardIcon,descriptionlockedText | Tree,PowerUp,Spin,SpecialTree",
            "TapToOpenBoosterMenu | PowerUpTabButton | PowerUp",
            "TapToActiveBooster | MiracleRainButton | PowerUp",
            "LookYourBoosterIsActive | * | PowerUp",
            "UpgradeBooster | PowerUpRow0 | PowerUp",
            "UpgradeBooster | PowerUpRow0 | PowerUp",
            "UpgradeBooster |  | Tree,PowerUp,Spin,SpecialTree",
            "- |  | Tree,PowerUp,Spin,SpecialTree",
        };

        /// <summary>
        /// Builds "step | lit | tabs": step is the word between TutorialGroup/ and /Hint, or "-"
        /// when no hint is printed; lit is the last path segment of each line marked [lit], in
        /// output order; tabs are the TabButtons entries with their TabButton suffix cut. A block
        /// holding TutorialGroup/TapToOpenPlantMenu/Hint and TabButtons/TreeTabButton [button]
        /// [lit] gives "TapToOpenPlantMenu | TreeTabButton | Tree". When checkLit is false, the lit
        /// part is "*".
        /// </summary>
        private static string Seen(string shown, bool checkLit)
        {
            string step = Regex.Match(shown, "TutorialGroup/(\\w+)/Hint").Groups[1].Value;
            var lit = Regex.Matches(shown, "^(?:\\S*/)?([^/\\s]+) .*\\[lit\\]", RegexOptions.Multiline).Select(m => m.Groups[1].Value);
            var tabs = Regex.Matches(shown, "TabButtons/(\\w+)TabButton \\[button\\]").Select(m => m.Groups[1].Value);
            return (step == "" ? "-" : step) + " | " + (checkLit ? string.Join(",", lit) : "*") + " | " + string.Join(",", tabs);
        }

        [Fact]
        public void TappingThroughTheStepsFromTheIntroReachesTutorialDone()
        {
            // Five taps on the plant view; the script uses this once and later twice in a row.
            string taps5 = string.Concat(Enumerable.Repeat("tap PlantTreeView; ", 5));
            string data = HostRun.NewDataFolder();
            var (output, err) = HostRun.Play("wait 6; show; click AcceptButton; click ContinueButton; show; " +
                "click TreeTabButton; wait 1; show; click PlantButton; wait 1; show; click PlantHereButton; wait 8; show; " +
                taps5 + "wait 1; show; click ContinueButton; wait 3; show; " +
                "click TreeTabButton; wait 1; show; click UpgradeButton; wait 2; show; click UpgradeX10Button; wait 8; show; " +
                taps5 + taps5 + "wait 1; show; click ContinueButton; wait 1; show; " +
                "click SpinTabButton; wait 1.5; show; click SpinButton; wait 5; click ClaimButton; wait 2; show; " +
                "click SpecialTreeTabButton; wait 1.5; show; click ContinueButton; wait 1.5; show; " +
                "click PowerUpTabButton; wait 1.5; show; click MiracleRainButton; wait 1; show; click ContinueButton; wait 1; show; " +
                "click PowerUpRow0/UpgradeButton; wait 1; show; wait 35; click PowerUpRow0/UpgradeButton; wait 1; show; click ContinueButton; wait 1.5; show", data);
            Assert.DoesNotContain("[exception]", err);
            // Show block i is compared with Steps[i], so the script must hold exactly as many show
            // commands as Steps has rows, in the same order; rows containing * skip the lit check.
            Assert.Equal(Steps, Shows(output).Select((shown, i) => Seen(shown, !Steps[i].Contains("*"))).ToArray());
            // The booster upgrade waits for its cost, then the step ends on a real upgrade.
            Assert.Contains("PowerUpRow0/UpgradeButton cannot be tapped", output);
            // [^2] is the show just before the final ContinueButton, taken after the second,
            // successful upgrade.
            Assert.Contains("PowerUpRow0/levelText text=\"<color=#FFCA7E>Lv.</color>2\"", Shows(output)[^2]);
            Assert.Equal(1, (int)Prefs(data)["Tutorial_Done_Key"]);
        }

        [Fact]
        public void AHomeReloadMidwayResumesAtTheStoredStep()
        {
            // Key R is sent after the intro step has been passed, so the reload must bring back
            // the stored step rather than the intro.
            var (output, _) = HostRun.Play("wait 6; click AcceptButton; click ContinueButton; key R; wait 4; show Tutorial; show TabButtons");
            var shows = Shows(output);
            Assert.Contains("TutorialGroup/TapToOpenPlantMenu/Hint", shows[0]);
            Assert.DoesNotContain("TapToContinue", shows[0]);
            Assert.Contains("TreeTabButton [button] [lit]", shows[1]);
        }

        /// <summary>
        /// Builds a manager whose step list is assigned by field name, with one GameObject per pair
        /// that is named after its type and carries an Image and the given step component with its
        /// type set.
        /// </summary>
        private static TutorialManager Manager(params (TutorialType type, Type step)[] steps)
        {
            TutorialManager manager = new GameObject("Tutorial").AddComponent<TutorialManager>();
            var list = new List<TutorialStep>();
            foreach (var (type, stepType) in steps)
            {
                GameObject go = new GameObject(type.ToString());
                // Steps start inactive, so a later activeSelf check shows only what the manager
                // itself turned on.
                go.SetActive(false);
                go.AddComponent<Image>();
                TutorialStep step = (TutorialStep)go.AddComponent(stepType);
                step.type = type;
                list.Add(step);
            }
            Wire.Set(manager, "tutorialSteps", list);
            Wire.Set(manager, "tutorialGroup", new GameObject("TutorialGroup"));
            // One tick runs the new components before the caller queries the manager, and the
            // caller expects the current step to be active by then.
            Engine.Tick(0.03f);
            return manager;
        }

        [Fact]
        public void StepsAreStoredAndGatedByTheCurrentStepTheirOwnFlagAndDone()
        {
            // A fresh engine and data folder keep prefs from other tests out of the stored-step
            // checks.
            Engine.Reset();
            Engine.DataFolder = HostRun.NewDataFolder();
            var steps = new[] { (TutorialType.TapToContinue, typeof(TapToContinueTutorialStep)), (TutorialType.TapToUpgradeTree, typeof(TapToUpgradeTreeTutorialStep)) };
            TutorialManager manager = Manager(steps);
            Assert.True(manager.CurrentTutorialStep.gameObject.activeSelf);
            Assert.True(manager.CanActivate(TutorialType.TapToContinue));
            // By these asserts, the second argument admits a step that is not the current one only
            // after its show flag is set.
            Assert.False(manager.CanActivate(TutorialType.TapToUpgradeTree, true));
            manager.SetTutorialStepDataShow(TutorialType.TapToUpgradeTree);
            Assert.False(manager.CanActivate(TutorialType.TapToUpgradeTree));
            Assert.True(manager.CanActivate(TutorialType.TapToUpgradeTree, true));

            manager.CompletedCurrentStep();
            // Completing the current step here stores None as the current step key.
            Assert.Equal((int)TutorialType.None, PlayerPrefs.GetInt("Current_Tutorial_Key"));
            // After Reset and a rebuild, the manager shows no tutorial and leaves the first step
            // inactive.
            Engine.Reset();
            manager = Manager(steps);
            Assert.False(manager.TutorialShow);
            Assert.DoesNotContain(Engine.Roots(), root => root.name == "TapToContinue" && root.activeSelf);

            // Once the tutorial is done, the show flag alone no longer admits a step; only the
            // third argument does.
            manager.TutorialDone = true;
            Assert.False(manager.CanActivate(TutorialType.TapToUpgradeTree, true));
            Assert.True(manager.CanActivate(TutorialType.TapToUpgradeTree, true, true));
        }

        /// <summary>
        /// Each row gives the prefs before the start and the exact prefs expected after it:
        /// accepted terms survive while money and the current step are cleared, and a finished
        /// tutorial leaves everything unchanged.
        /// </summary>
        [Theory]
        [InlineData("{\"TermOfServiceShowKey\":0,\"Key_Money\":\"50\",\"Current_Tutorial_Key\":7}", "{\"TermOfServiceShowKey\":0}")]
        [InlineData("{\"Key_Money\":\"50\",\"Current_Tutorial_Key\":7}", "{}")]
        [InlineData("{\"Tutorial_Done_Key\":1,\"Key_Money\":\"50\"}", "{\"Tutorial_Done_Key\":1,\"Key_Money\":\"50\"}")]
        public void AStartBeforeTheTutorialIsDoneClearsProgressButKeepsAcceptedTerms(string saved, string kept)
        {
            Engine.Reset();
            Engine.DataFolder = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(Engine.DataFolder, "playerprefs.json"), saved);
            new GameObject("TutorialCheckHomeScene").AddComponent<TutorialCheckHomeScene>();
            Engine.Tick(0.03f);
            // DeepEquals compares the whole object, so any key left over in the saved prefs fails
            // the test.
            Assert.True(JToken.DeepEquals(JObject.Parse(kept), Prefs(Engine.DataFolder)));
        }
    }
}
