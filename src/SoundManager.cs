/*
 * Plays the game's audio from one persistent object: one-shot effects go through a shared
 * AudioSource, and looping tracks play on three more sources for background music, boosters and
 * bird ambience. One-shots and the bird sounds play only while SoundEnable is true; music and
 * booster tracks start only while MusicEnable is true. To switch a loaded looping track,
 * IEFadeInSound fades the source out, swaps the clip in a callback and fades back in. Each source
 * keeps its own coroutine handle, so a new request stops the previous fade first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later copy destroys itself in Awake.
    /// </summary>
    public static SoundManager instance = null;

    [SerializeField]
    private AudioClip button, buttonX10, button_Upgrade, click_Tab, show_Hide_Tab;
    [SerializeField]
    private AudioClip spin, spin_Item_Rewarded, booster_Rain_Active, booster_Anti_Active, booster_Be_Like_Bee_Active, collect_Oxy, tap_Tree_Has_Bug, noti_For_Tab, spin_Item_Again, move_Tree, active_Bug, tap_To_Tree, txt_X3, progress_Level_Up_completed, show_Hide_Popup, unlock_Board, all_Booster_Active;
    [Space(10)]
    [SerializeField]
    private AudioClip music_Background_Day, music_Background_Night;
    [Space(10)]
    [Header("-------------------------------------------------")]
    [SerializeField]
    private AudioClip bird_bg, bird_fly_when_by_tap, bird_sing, bird_open_gift;
    [Header("-------------------------------------------------")]
    [Space(10)]
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioSource backGroundSound, boosterAudioSource, birdLoopAudioSource;
    /// <summary>
    /// Target volumes for the looping sources and for one-shots; UpdateVolume sets both to 1.
    /// </summary>
    private float volSound, volSFX;
    private int index;
    private bool soundEnable, musicEnable;
    public bool SoundEnable { get => soundEnable; set => soundEnable = value; }
    public bool MusicEnable { get => musicEnable; set => musicEnable = value; }
    /// <summary>
    /// Last clip sent to PlayOneShot; PlayNotiForTap reads it to avoid repeating its clip.
    /// </summary>
    private AudioClip currentAudioClick;
    /// <summary>
    /// Fade handles for the background, bird-loop and booster sources, plus the repeating bird
    /// song, kept so a newer request can stop the running coroutine before it starts its own.
    /// </summary>
    private Coroutine coFadeBackgroundSound, coBirdFlyMixSound, CoFadeBirdFlySound, coFadeBoosterSound;
    /// <summary>
    /// Keeps this object across scene loads; DestroyImmediate removes a duplicate, with its whole
    /// GameObject, at once.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            DestroyImmediate(gameObject);
    }
    private void Start()
    {
        // The flags are read from GameSetting only here; setting SoundEnable or MusicEnable later
        // only changes the field and does not stop anything already playing.
        soundEnable = GameSetting.SoundEnable;
        musicEnable = GameSetting.MusicEnable;
        UpdateVolume();
    }
    /// <summary>
    /// Pushes volSound onto the music and booster sources; the one-shot source's own volume is left
    /// alone, because volSFX is passed with each PlayOneShot call instead.
    /// </summary>
    public void UpdateVolume()
    {
        volSound = 1;
        volSFX = 1;
        SoundBackground();
    }
    public void PlaySoundButton()
    {
        PlayAudioClip(button, volSFX);
    }
    public void PlaySoundButtonX10()
    {
        PlayAudioClip(buttonX10, volSFX);
    }
    public void PlaySoundButtonUpgrade()
    {
        PlayAudioClip(button_Upgrade, volSFX);
    }
    public void PlaySoundClickTab()
    {
        PlayAudioClip(click_Tab, volSFX);
    }
    public void PlaySoundShowTab()
    {
        PlayAudioClip(show_Hide_Tab, volSFX);
    }
    public void PlaySpin()
    {
        PlayAudioClip(spin, volSFX);
    }
    public void PlaySpinItemReward()
    {
        PlayAudioClip(spin_Item_Rewarded, volSFX);
    }
    public void PlaySpinItemAgain()
    {
        PlayAudioClip(spin_Item_Again, volSFX);
    }
    public void PlayCollectOxy()
    {
        PlayAudioClip(collect_Oxy, volSFX);
    }
    public void PlayTapTreeHasBug()
    {
        PlayAudioClip(tap_Tree_Has_Bug, volSFX);
    }
    /// <summary>
    /// Plays nothing if the last one-shot played was this same clip, however long ago; any other
    /// one-shot in between lets it play again.
    /// </summary>
    public void PlayNotiForTap()
    {
        if (currentAudioClick == noti_For_Tab)
            return;
        PlayAudioClip(noti_For_Tab, volSFX);
    }
    public void PlayMoveTree()
    {
        PlayAudioClip(move_Tree, volSFX);
    }
    public void PlayActivateBug()
    {
        PlayAudioClip(active_Bug, volSFX);
    }
    public void PlayTapToTree()
    {
        PlayAudioClip(tap_To_Tree, volSFX);
    }
    public void PlayTxtX3()
    {
        PlayAudioClip(txt_X3, volSFX);
    }
    public void PlayProgressCompleted()
    {
        PlayAudioClip(progress_Level_Up_completed, volSFX);
    }
    public void PlayShowHidePopup()
    {
        PlayAudioClip(show_Hide_Popup, volSFX);
    }
    public void PlayUnlockBoard()
    {
        PlayAudioClip(unlock_Board, volSFX);
    }
    /// <summary>
    /// Length in seconds of the spin clip, for callers that time work to it.
    /// </summary>
    public float SpinClicpLength()
    {
        return spin.length;
    }
    public void SoundBackground()
    {
        backGroundSound.volume = volSound;
        boosterAudioSource.volume = volSound;
    }
    /// <summary>
    /// Does nothing while sound is off, and currentAudioClick then keeps the previous clip.
    /// </summary>
    private void PlayAudioClip(AudioClip audio, float vol)
    {
        if (soundEnable)
        {
            audioSource.PlayOneShot(audio, vol);
            currentAudioClick = audio;
        }
    }
    /// <summary>
    /// Does nothing with music off. If a clip is already loaded, it swaps to the day track through
    /// a two-second fade, one second down and one up; on an empty source, such as after
    /// StopMusicSound, it starts at once.
    /// </summary>
    public void PlayBackgroundSoundDay()
    {
        if (musicEnable)
        {
            if (backGroundSound.clip != null)
            {
                // Stopping the old fade first keeps two coroutines from writing the volume; the
                // new fade starts from volSound, so a half-faded source jumps back up before it
                // fades down.
                if (coFadeBackgroundSound != null)
                {
                    StopCoroutine(coFadeBackgroundSound);
                    coFadeBackgroundSound = null;
                }

                coFadeBackgroundSound =
                    StartCoroutine(IEFadeInSound(backGroundSound, 2, () =>
                    {
                        backGroundSound.clip = music_Background_Day;
                        backGroundSound.Play();
                    }));
            }
            else
            {
                backGroundSound.clip = music_Background_Day;
                backGroundSound.Play();
            }
        }
    }
    /// <summary>
    /// Same steps as the day track, with the night clip.
    /// </summary>
    public void PlayBackgroundSoundNight()
    {
        if (musicEnable)
        {
            if (backGroundSound.clip != null)
            {
                if (coFadeBackgroundSound != null)
                {
                    StopCoroutine(coFadeBackgroundSound);
                    coFadeBackgroundSound = null;
                }

                coFadeBackgroundSound =
                    StartCoroutine(IEFadeInSound(backGroundSound, 2, () =>
                    {
                        backGroundSound.clip = music_Background_Night;
                        backGroundSound.Play();
                    }));
            }
            else
            {
                backGroundSound.clip = music_Background_Night;
                backGroundSound.Play();
            }
        }
    }
    /// <summary>
    /// Runs whether or not music is enabled. It fades out over one second, then stops and clears
    /// the clip so the next play starts without a fade, and fades the empty source back to
    /// volSound; the booster track stops at once.
    /// </summary>
    public void StopMusicSound()
    {
        if (coFadeBackgroundSound != null)
        {
            StopCoroutine(coFadeBackgroundSound);
            coFadeBackgroundSound = null;
        }

        coFadeBackgroundSound =
            StartCoroutine(IEFadeInSound(backGroundSound, 2, () =>
            {
                backGroundSound.Stop();
                backGroundSound.clip = null;
            }));

        StopBoosterSound();
    }
    /// <summary>
    /// Even a first call goes through the fade, since only the callback loads bird_bg into the
    /// source.
    /// </summary>
    public void PlayBirdFlyBackgroundSound()
    {
        if (soundEnable)
        {
            if (CoFadeBirdFlySound != null)
            {
                StopCoroutine(CoFadeBirdFlySound);
                CoFadeBirdFlySound = null;
            }
            CoFadeBirdFlySound =
                StartCoroutine(IEFadeInSound(birdLoopAudioSource, 2, () =>
                {
                    birdLoopAudioSource.clip = bird_bg;
                    birdLoopAudioSource.Play();
                }));
            if (coBirdFlyMixSound != null)
            {
                StopCoroutine(coBirdFlyMixSound);
                coBirdFlyMixSound = null;
            }
            coBirdFlyMixSound = StartCoroutine(IEBirdFlyMixSound());
        }
    }
    /// <summary>
    /// Plays bird_sing every three seconds until StopBirdFlyBackgroundSound stops it; each pass
    /// checks soundEnable again through PlayAudioClip.
    /// </summary>
    IEnumerator IEBirdFlyMixSound()
    {
        while (true)
        {
            PlayAudioClip(bird_sing, volSFX);
            yield return new WaitForSeconds(3);
        }
    }
    /// <summary>
    /// Fades the loop out and stops it but keeps bird_bg as its clip; the second half of the fade
    /// then raises the volume of the stopped source. The bird song stops at once.
    /// </summary>
    public void StopBirdFlyBackgroundSound()
    {
        if (CoFadeBirdFlySound != null)
        {
            StopCoroutine(CoFadeBirdFlySound);
            CoFadeBirdFlySound = null;
        }
        CoFadeBirdFlySound =
            StartCoroutine(IEFadeInSound(birdLoopAudioSource, 2, () =>
            {
                birdLoopAudioSource.Stop();
            }));
        if (coBirdFlyMixSound != null)
        {
            StopCoroutine(coBirdFlyMixSound);
            coBirdFlyMixSound = null;
        }
    }
    public void PlayBirdFlyWhenByTap()
    {
        PlayAudioClip(bird_fly_when_by_tap, volSFX);
    }
    public void PlayBirdOpenGift()
    {
        PlayAudioClip(bird_open_gift, volSFX);
    }
    /// <summary>
    /// Booster tracks follow the background pattern on boosterAudioSource: with a clip loaded they
    /// swap through a two-second fade, and otherwise they start at once.
    /// </summary>
    public void PlayMiracleRainSound()
    {
        if (musicEnable)
        {
            if (boosterAudioSource.clip != null)
            {
                if (coFadeBoosterSound != null)
                {
                    StopCoroutine(coFadeBoosterSound);
                    coFadeBoosterSound = null;
                }
                coFadeBoosterSound = StartCoroutine(IEFadeInSound(boosterAudioSource, 2, () =>
                 {
                     boosterAudioSource.clip = booster_Rain_Active;
                     boosterAudioSource.Play();
                 }));
            }
            else
            {
                boosterAudioSource.clip = booster_Rain_Active;
                boosterAudioSource.Play();
            }
        }
    }
    public void PlayAntiBugSound()
    {
        if (musicEnable)
        {
            if (boosterAudioSource.clip != null)
            {
                if (coFadeBoosterSound != null)
                {
                    StopCoroutine(coFadeBoosterSound);
                    coFadeBoosterSound = null;
                }
                coFadeBoosterSound = StartCoroutine(IEFadeInSound(boosterAudioSource, 2, () =>
                {
                    boosterAudioSource.clip = booster_Anti_Active;
                    boosterAudioSource.Play();
                }));
            }
            else
            {
                boosterAudioSource.clip = booster_Anti_Active;
                boosterAudioSource.Play();
            }
        }
    }
    public void PlayBeLikeBeeSound()
    {
        if (musicEnable)
        {
            if (boosterAudioSource.clip != null)
            {
                if (coFadeBoosterSound != null)
                {
                    StopCoroutine(coFadeBoosterSound);
                    coFadeBoosterSound = null;
                }
                coFadeBoosterSound = StartCoroutine(IEFadeInSound(boosterAudioSource, 2, () =>
                {
                    boosterAudioSource.clip = booster_Be_Like_Bee_Active;
                    boosterAudioSource.Play();
                }));
            }
            else
            {
                boosterAudioSource.clip = booster_Be_Like_Bee_Active;
                boosterAudioSource.Play();
            }
        }
    }
    public void PlayMixBoosterSound()
    {
        if (musicEnable)
        {
            if (boosterAudioSource.clip != null)
            {
                if (coFadeBoosterSound != null)
                {
                    StopCoroutine(coFadeBoosterSound);
                    coFadeBoosterSound = null;
                }
                coFadeBoosterSound = StartCoroutine(IEFadeInSound(boosterAudioSource, 2, () =>
                {
                    boosterAudioSource.clip = all_Booster_Active;
                    boosterAudioSource.Play();
                }));
            }
            else
            {
                boosterAudioSource.clip = all_Booster_Active;
                boosterAudioSource.Play();
            }
        }
    }
    public void StopBoosterSound()
    {
        if (coFadeBoosterSound != null)
        {
            StopCoroutine(coFadeBoosterSound);
            coFadeBoosterSound = null;
        }
        // Stops without a fade. Clearing the clip makes the next booster start immediately,
        // without a cross-fade, so a stopped fade's volume is put back.
        boosterAudioSource.Stop();
        boosterAudioSource.clip = null;
        boosterAudioSource.volume = volSound;
    }
    /// <summary>
    /// Plays clip at a world position on a temporary GameObject that is destroyed after clip.length
    /// seconds, so the returned AudioSource is gone after that.
    /// </summary>
    AudioSource PlayClipAt(AudioClip clip, Vector3 pos, float vol)
    {
        GameObject tempGO = new GameObject("TempAudio"); // create the temp object
        tempGO.transform.position = pos; // set its position
        AudioSource aSource = tempGO.AddComponent<AudioSource>(); // add an audio source
        aSource.clip = clip; // define the clip
        aSource.volume = vol;
        aSource.Play(); // start the sound
        Destroy(tempGO, clip.length); // destroy object after clip duration
        return aSource; // return the AudioSource reference
    }
    /// <summary>
    /// Waits timeDelay seconds, then plays through PlayAudioClip, so the sound flag is checked at
    /// play time, not when the sound was scheduled.
    /// </summary>
    private IEnumerator PlaySoundDelay(float timeDelay, AudioClip audio)
    {
        yield return new WaitForSeconds(timeDelay);
        PlayAudioClip(audio, volSFX);
    }
    /// <summary>
    /// Splits duration into two equal halves. With duration 2, half is 1, and after 0.5 s the
    /// volume is Lerp(volSound, 0, 0.5), which is 0.5 when volSound is 1. At zero the callback
    /// swaps or stops the clip, and the volume then climbs back over the second half.
    /// </summary>
    private IEnumerator IEFadeInSound(AudioSource audioSource, float duration, Callback callback)
    {
        float half = duration / 2;
        var t = 0f;
        while (t < half)
        {
            t += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(volSound, 0, t / half);
            yield return null;
        }
        // Frame steps can overshoot half, so the volume is pinned at 0 before the callback runs.
        audioSource.volume = 0;
        if (callback != null)
            callback();
        t = 0f;
        while (t < half)
        {
            t += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(0, volSound, t / half);
            yield return null;
        }
        audioSource.volume = 1;
    }
}
