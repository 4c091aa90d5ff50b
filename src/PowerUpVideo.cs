/*
 * Pulses its object while every booster has uses left, and grants a booster reload after a
 * rewarded video. It listens to the ready and used events, rebuilds or kills the pulse on each
 * event, and removes the listeners when destroyed. The video reward is passed by flag to Update,
 * which resets the watching timer and logs the event.
 */
using DG.Tweening;
using UnityEngine;
using LorleRo;

public class PowerUpVideo : MonoBehaviour
{
    Sequence tween;    
    bool isVideoCompleted = false;

    private void Start()
    {        
        EventDispacher.AddListener(EventName.Booster_Remaining_Ready, OnBoosterRemainingChanged);
        EventDispacher.AddListener(EventName.Booster_Remaining_Used, OnBoosterRemainingChanged);
        // Called once directly, so the pulse matches the state at start before any event arrives.
        OnBoosterRemainingChanged();
    }

    void OnDestroy()
    {
        EventDispacher.RemoveListener(EventName.Booster_Remaining_Ready, OnBoosterRemainingChanged);
        EventDispacher.RemoveListener(EventName.Booster_Remaining_Used, OnBoosterRemainingChanged);
    }

    void OnBoosterRemainingChanged()
    {
        if (PowerUpManager.Instance.AllPowerupRemaining)
        {
            // A pulse already running is kept.
            if (tween != null && tween.IsActive()) return;
            tween = DOTween.Sequence();
            // Six yoyo loops of 0.2 seconds give three grow-and-shrink beats in 1.2 seconds; a 2
            // second rest follows, and the whole sequence repeats forever.
            tween.Append(transform.DOScale(1.05f, 0.2f).SetLoops(6, LoopType.Yoyo));
            tween.AppendInterval(2f);
            tween.SetLoops(-1);
        }
        else
        {
            if (tween != null && tween.IsActive())
            {
                // Killing the tween leaves the scale wherever the tween stopped.
                tween.Kill();
            }
        }
    }


    public void OnWatchVideoClick()
    {
        AdsGameManager.Instance.CheckReloadVideo(() =>
        {
            if (AdsGameManager.Instance.IsVideoReady())
            {
                AdsGameManager.Instance.ShowVideo((t) =>
                {
                    // Only a rewarded result sets the flag.
                    if (t)
                    {
                        isVideoCompleted = true;
                    }

                }, () => { });
            }
        }, null);
    }

    private void Update()
    {
        if (isVideoCompleted)
        {
            PowerUpManager.Instance.ResetWatchingTimer();
            MyFirebase.Instance.SendLogEvent(FirebaseEventName.WATCH_VIDEO_RELOAD_BOOSTER_KEY);
            // The flag is cleared in the same frame, so each reward gives one reset and one log
            // event.
            isVideoCompleted = false;
        }
    }

}
