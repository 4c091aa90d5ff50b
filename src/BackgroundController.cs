/*
 * Shows the day or night background object and plays the matching background sound, at start and
 * on every Theme_Changed event.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    [SerializeField]
    private GameObject dayObject;

    [SerializeField]
    private GameObject nightObject;
    // Start is called before the first frame update
    void Start()
    {
        // Subscribes before reading the setting; theme 2 is skipped here, and OnChangedTheme
        // ignores values other than 0 or 1, leaving both objects as they are.
        EventDispacher<int>.AddListener(EventName.Theme_Changed, OnChangedTheme);
        var currentTheme = GameSetting.CurrentTheme;
        if (currentTheme != 2)
            OnChangedTheme(currentTheme);
    }

    private void OnDestroy()
    {
        // Unsubscribes so the static dispatcher no longer calls into this destroyed object.
        EventDispacher<int>.RemoveListener(EventName.Theme_Changed, OnChangedTheme);
    }

    private void OnChangedTheme(int newTheme)
    {
        if (newTheme == 0)
        {
            dayObject.SetActive(true);
            nightObject.SetActive(false);
            SoundManager.instance.PlayBackgroundSoundDay();
        }
        else if (newTheme == 1)
        {
            dayObject.SetActive(false);
            nightObject.SetActive(true);
            SoundManager.instance.PlayBackgroundSoundNight();
        }
    }
}
