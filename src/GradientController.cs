/*
 * Swaps a background image between the day and night gradient sprites. It applies the stored theme
 * at start and again on every theme-changed event until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradientController : MonoBehaviour
{
    [SerializeField] private Image gradientImage;
    [SerializeField] private Sprite dayGradient;
    [SerializeField] private Sprite nightGradient;

    void Start()
    {
        EventDispacher<int>.AddListener(EventName.Theme_Changed, OnChangedTheme);
        // Applied once by hand so the sprite matches the theme before any event fires.
        OnChangedTheme(GameSetting.CurrentTheme);
    }

    private void OnDestroy()
    {
        EventDispacher<int>.RemoveListener(EventName.Theme_Changed, OnChangedTheme);
    }

    void OnChangedTheme(int currentTheme)
    {
        if (currentTheme == 0)// day
        {
            gradientImage.sprite = dayGradient;
        }
        else if (currentTheme == 1)// night
        {
            gradientImage.sprite = nightGradient;
        }
    }
}
