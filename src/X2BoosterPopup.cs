/*
 * Confirmation popup for the double-booster offer: Yes asks the ad manager to reload and, if a
 * video is ready, show it; a completed view sets a flag that Update consumes to grant the reward,
 * log an event and close.
 */
using LorleRo;

public class X2BoosterPopup : Popup
{
    private bool watchVideoCompleted = false;
    public void OnOpen()
    {
        SoundManager.instance.PlayShowHidePopup();
    }

    public void OnYesButtonClick()
    {
        AdsGameManager.Instance.CheckReloadVideo(() =>
        {
            if (AdsGameManager.Instance.IsVideoReady())
            {
                AdsGameManager.Instance.ShowVideo((isCompleted) =>
                {
                    if (isCompleted)
                    {
                        watchVideoCompleted = true;
                    }
                }, () => { });
            }
        });
    }
    private void Update()
    {
        if (watchVideoCompleted)
        {
            // Cleared before granting so the reward is applied once per completed video.
            watchVideoCompleted = false;
            X2BoosterManager.instance.ReceivedReward();
            MyFirebase.Instance.SendLogEvent(FirebaseEventName.WATCH_VIDEO_X2_BOOSTER);
            Close();
        }
    }

    public void OnNoButtonClick()
    {
        Close();
    }

    public void PlaySoundButtonTap()
    {
        SoundManager.instance.PlaySoundButton();
    }

}
