/*
 * Drives an exit confirmation popup. Opening and closing play a popup sound. Yes, outside the
 * editor, runs tutorial and notification steps and then saves. No clears the quit-check popup flag
 * and closes.
 */
using UnityEngine;
public class ExitPopup : Popup
{
    public void OnOpen()
    {
        SoundManager.instance.PlayShowHidePopup();
    }

    public void OnYesButtonClick()
    {
        // In the editor, Yes does nothing and leaves the popup open.
        if (!Application.isEditor)
        {
            Debug.LogError(this.name + " OnYesButtonClick");
            Bootstrap.instance.CheckBugTutorial();
            LocalNotificationController.instance.InvokeBugNotify();
            LocalNotificationController.instance.BoosterAndEarningOfflineNotification(true);
            Bootstrap.instance.SaveGameFromExitPopup();
        }
    }

    public void OnNoButtonClick()
    {
        // The flag is cleared before closing.
        CheckQuitGame.instance.isShowPopup = false;
        OnClose();
    }

    public void PlaySoundButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
    }

    void OnClose()
    {
        SoundManager.instance.PlayShowHidePopup();
        this.Close();
    }
}
