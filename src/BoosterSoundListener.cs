/*
 * Plays booster sounds when a booster is turned on or off, choosing the sound from the three
 * GameSetting booster flags. Any two flags set at once selects the mixed sound. Otherwise the
 * single active flag's sound is chosen, checked in the order anti-bug, miracle rain, be-like-bee.
 * Event listeners are added in Start and removed in OnDestroy, and Awake stores the most recent
 * instance in the static field.
 */
using UnityEngine;

public class BoosterSoundListener : MonoBehaviour
{
    public static BoosterSoundListener instance;
    void Awake() 
    {
        instance = this;
    }
    private void Start()
    {
        EventDispacher.AddListener(EventName.Booster_Activate, OnSoundBooster);
        EventDispacher.AddListener(EventName.Booster_Deactivate, OnBoosterDeactivate);

    }
    private void OnDestroy()
    {
        EventDispacher.RemoveListener(EventName.Booster_Activate, OnSoundBooster);
        EventDispacher.RemoveListener(EventName.Booster_Deactivate, OnBoosterDeactivate);
    }
    public void OnSoundBooster()
    {
        // If any pair of flags is set (for example anti-bug plus miracle rain), the mixed sound
        // plays instead of either single sound.
        if (GameSetting.antiBugActive && GameSetting.beLikeBeeActive ||
      GameSetting.antiBugActive && GameSetting.miracleRainActive ||
      GameSetting.beLikeBeeActive && GameSetting.miracleRainActive)
        {
            SoundManager.instance.PlayMixBoosterSound();
            return;
        }

        if (GameSetting.antiBugActive)
        {
            SoundManager.instance.PlayAntiBugSound();
            return;
        }

        if (GameSetting.miracleRainActive)
        {
            SoundManager.instance.PlayMiracleRainSound();
            return;
        }

        if (GameSetting.beLikeBeeActive)
        {
            SoundManager.instance.PlayBeLikeBeeSound();
            return;
        }
    }
    private void OnBoosterDeactivate()
    {
        // With two or more boosters still set after one ends, no sound call is made.
        if (GameSetting.antiBugActive && GameSetting.beLikeBeeActive ||
       GameSetting.antiBugActive && GameSetting.miracleRainActive ||
       GameSetting.beLikeBeeActive && GameSetting.miracleRainActive)
        {
            return;
        }

        // A single remaining booster switches playback to its own sound.
        if (GameSetting.antiBugActive)
        {
            SoundManager.instance.PlayAntiBugSound();
            return;
        }

        if (GameSetting.miracleRainActive)
        {
            SoundManager.instance.PlayMiracleRainSound();
            return;
        }

        if (GameSetting.beLikeBeeActive)
        {
            SoundManager.instance.PlayBeLikeBeeSound();
            return;
        }

        if (!GameSetting.antiBugActive && !GameSetting.beLikeBeeActive && !GameSetting.miracleRainActive)
        {
            // Reached only when no flag is set, so the booster sound stops once every booster is
            // off.
            SoundManager.instance.StopBoosterSound();
        }
    }
}
