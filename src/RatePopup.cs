/*
 * The rate button clears the rate flag, opens the store listing for this app's own identifier and
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatePopup : Popup
{
    public void OnRateButtonClick()
    {
        PlayerPrefsX.SetBool(RateController.Rate_Show_Key, false);
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        Close();
    }

    public void PlaySoundButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
    }
}
