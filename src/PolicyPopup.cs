/*
 * Consent popup: accepting records that the terms need not be shown again and closes the popup,
 * while the other buttons open the terms and privacy pages from game config.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PolicyPopup : Popup
{
    public void OnAcceptButtonClick()
    {
        GameSetting.TermOfServiceShow = false;
        // The preferences are saved at once, so the choice persists even if the app quits before
        // the next save.
        PlayerPrefs.Save();
        Close();
    }

    public void OnTermsOfServiceButtonClick()
    {
        Application.OpenURL(GameConfigManager.Instance.TermOfServiceUrl);
    }

    public void OnPolicyButtonClick()
    {
        Application.OpenURL(GameConfigManager.Instance.PrivacyPolicyUrl);
    }

    public void PlaySoundButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
    }
}
