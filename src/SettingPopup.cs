/*
 * Shows the settings popup and applies its toggles. OnOpen reads the stored sound, music,
 * vibration and theme-mode values from GameSetting and picks matching sprites. Each toggle handler
 * flips the stored value, pushes it to SoundManager or ThemeController where needed, and redraws
 * its own icon, so the icons always follow GameSetting rather than local state. The rate button
 * pulses until the player taps it once; that choice is stored under RateController.Rate_Show_Key
 * and checked again on each open. The feedback and follow buttons open addresses read from
 * GameConfigManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using LorleRo;
using TabTale;
using UnityEngine.UI;
using DG.Tweening;

public class SettingPopup : Popup
{
    [SerializeField]
    private Image soundButtonImage;

    [SerializeField]
    private Image musicButtonImage;

    [SerializeField]
    private Image vibrationButtonImage;

    [SerializeField]
    private Image themeModeButtonImage;

    [Space(20)]
    [SerializeField]
    private Sprite enableSprite;

    [SerializeField]
    private Sprite disableSprite;

    [Space(20)]
    [SerializeField]
    private Sprite dayModeSprite;

    [SerializeField]
    private Sprite nightModeSprite;

    [SerializeField]
    private Sprite autoModeSprite;


    /// <summary>
    /// Id shared by CheckAndRunRateAnim, which plays the tween, and OnRateAppButtonClick, which
    /// kills it. The tween itself is expected to carry this id.
    /// </summary>
    string rateButtonTweenId = "RateButtonTweenID";

    /// <summary>
    /// Syncs every icon with the saved settings each time the popup opens, because the values can
    /// change elsewhere between opens.
    /// </summary>
    public void OnOpen()
    {
        soundButtonImage.sprite = GameSetting.SoundEnable ? enableSprite : disableSprite;
        musicButtonImage.sprite = GameSetting.MusicEnable ? enableSprite : disableSprite;
        vibrationButtonImage.sprite = GameSetting.VibrationsEnable ? enableSprite : disableSprite;

        // Theme mode cycles 0 = auto, 1 = day, 2 = night. Any other value leaves the icon as it
        // was.
        switch (GameSetting.ThemeModeSetting)
        {
            case 0:
                themeModeButtonImage.sprite = autoModeSprite;
                break;

            case 1:
                themeModeButtonImage.sprite = dayModeSprite;
                break;

            case 2:
                themeModeButtonImage.sprite = nightModeSprite;
                break;
        }

        CheckAndRunRateAnim();
        SoundManager.instance.PlayShowHidePopup();
    }

    void CheckAndRunRateAnim()
    {
        // Defaults to true, so the button pulses on every open until the rate button has been
        // tapped once.
        bool needOpenRate = PlayerPrefsX.GetBool(RateController.Rate_Show_Key, true);
        
        if (needOpenRate)
        {
            // The 2-second delay is bound to this popup, so the tween starts only after the popup
            // has been shown for a moment.
            TaskUtil.Schedule(this, () => {
                DOTween.Play(rateButtonTweenId);
            }, 2f);
        }
    }

    public void SoundButtonClick()
    {
        // The stored setting is flipped first, then copied to SoundManager, then used for the
        // icon. All three therefore read the same new value.
        GameSetting.SoundEnable = !GameSetting.SoundEnable;
        SoundManager.instance.SoundEnable = GameSetting.SoundEnable;
        soundButtonImage.sprite = GameSetting.SoundEnable ? enableSprite : disableSprite;
    }

    public void MusicButtonClick()
    {
        GameSetting.MusicEnable = !GameSetting.MusicEnable;
        SoundManager.instance.MusicEnable = GameSetting.MusicEnable;
        musicButtonImage.sprite = GameSetting.MusicEnable ? enableSprite : disableSprite;

        // Turning music back on restarts the background track that matches the current theme (0
        // day, 1 night). Any other theme value starts no track but still calls OnSoundBooster.
        if (GameSetting.MusicEnable)
        {
            if (GameSetting.CurrentTheme == 0)
            {
                SoundManager.instance.PlayBackgroundSoundDay();
            }
            else if (GameSetting.CurrentTheme == 1)
            {
                SoundManager.instance.PlayBackgroundSoundNight();
            }
            BoosterSoundListener.instance.OnSoundBooster();
        }
        else
        {
            SoundManager.instance.StopMusicSound();
        }
    }

    public void VibrationButtonClick()
    {
        GameSetting.VibrationsEnable = !GameSetting.VibrationsEnable;
        vibrationButtonImage.sprite = GameSetting.VibrationsEnable ? enableSprite : disableSprite;
    }

    public void ThemeModeButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
        int settingMode = GameSetting.ThemeModeSetting;

        // Steps to the next mode and wraps around: 2 becomes (2 + 1) % 3 = 0, so night goes back
        // to auto.
        settingMode = (settingMode + 1) % 3;
        GameSetting.ThemeModeSetting = settingMode;

        switch (settingMode)
        {
            case 0:
                themeModeButtonImage.sprite = autoModeSprite;
                // Auto mode lets ThemeController decide the theme itself, instead of forcing one.
                ThemeController.instance.Check();
                break;

            case 1:
                themeModeButtonImage.sprite = dayModeSprite;

                // ChangedTheme is called only when the theme actually differs, so choosing day
                // while already in day does nothing.
                if (GameSetting.CurrentTheme != 0)
                {
                    ThemeController.instance.ChangedTheme(0);
                }
                break;

            case 2:
                themeModeButtonImage.sprite = nightModeSprite;

                if (GameSetting.CurrentTheme != 1)
                {
                    ThemeController.instance.ChangedTheme(1);
                }
                break;
        }
    }

    public void OnRateAppButtonClick()
    {
        // Clears the flag before opening the store page, so the pulse stays off on later opens
        // even if the page fails to open.
        PlayerPrefsX.SetBool(RateController.Rate_Show_Key, false);

        DOTween.Kill(rateButtonTweenId);

        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
	
	public void OnCloseButtonClick()
	{
        SoundManager.instance.PlayShowHidePopup();
        Close(); 
	}

    public void PlaySoundButton()
    {
        SoundManager.instance.PlaySoundButton();
    }

    public void OnFeedbackClick ()
    {
        SoundManager.instance.PlaySoundButton();
        SendEmail(
            GameConfigManager.Instance.EmailFeedback,
            GameConfigManager.Instance.EmailSubject,
            GameConfigManager.Instance.EmailContent);
        Debug.Log("OnFeedbackClick");
    }

    public void OnFollowClick ()
    {
        SoundManager.instance.PlaySoundButton();
        Application.OpenURL(GameConfigManager.Instance.FollowFacebook);
        Debug.Log("OnFollowClick");
    }

    /// <summary>
    /// Builds a mailto address. Only the subject and body are escaped; toEmail is inserted as
    /// given.
    /// </summary>
    void SendEmail(string toEmail, string emailSubject, string emailBody)
    {
        emailSubject = System.Uri.EscapeUriString(emailSubject);
        emailBody = System.Uri.EscapeUriString(emailBody);
        string url = "mailto:" + toEmail + "?subject=" + emailSubject + "&body=" + emailBody;
        Debug.Log("SendEmail mailto = " + url);
        Application.OpenURL(url);
    }
}
