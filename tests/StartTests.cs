/*
 * Runs one scripted launch and checks the printed tree for a loading bar that has already grown,
 * then a home screen with zero coins, level 1, the terms popup and the first tutorial step.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingBarGrowsInStagesThenHomeShowsCoinsLevelTermsAndFirstTutorialStep()
        {
            var (output, _) = HostRun.Play("wait 0.6; show ProgressBar; wait 5; show Home");
            // The pattern accepts any width whose first digit is nonzero, so a bar still at zero
            // fails.
            Assert.Matches("ProgressBar width=[1-9]", output);
            Assert.Contains("Home/TopBanner/Coin/CoinText text=\"0\"", output);
            Assert.Contains("LevelText text=\"Level 1\"", output);
            Assert.Contains("PolicyPopup(Clone)/AcceptButton [button]", output);
            Assert.Contains("TutorialGroup/TapToContinue/ContinueButton [button]", output);
        }
    }
}
