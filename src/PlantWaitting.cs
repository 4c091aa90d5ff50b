/*
 * Shows a countdown for a planting step and tells the tree view when it ends. StartWaitting builds
 * a keyed timer whose update events refresh the hh:mm:ss text and fill bar, and whose completion
 * reports to the PlantTreeView. A rewarded video can end the wait early; the reward is passed
 * through a flag that Update picks up.
 */
using UnityEngine;
using UnityEngine.UI;
using LorleRo;

public class PlantWaitting : MonoBehaviour
{
    #region INSPECTOR
    [SerializeField]
    Text            progressText;
    [SerializeField]
    Image           progressImage;
    [SerializeField]
    Button          videoButton;
    [SerializeField]
    PlantTreeView   plantTreeView;
    #endregion

    Timer timer;

    bool isVideoCompleted = false;

    public void StartWaitting(string plantTreeKey, int timePlant)
    {
        // A new timer is built on each call, keyed by the plant tree key, and the handlers are
        // attached before the timer is scheduled.
        timer = new Timer("PlantWaitting" + plantTreeKey, false);
        timer.OnUpdate += OnUpdate;
        timer.OnComplete += OnCompleted;
        // The duration is in whole seconds, so a timePlant of 90 gives a span of one minute thirty
        // seconds.
        timer.ScheduleTimer(new System.TimeSpan(0, 0, timePlant));
        progressImage.fillAmount = 0;
        progressText.text = "";
        // The video shortcut is offered only when the tutorial manager allows it.
        if(TutorialManager.instance.VideoButtonShow)
        {
            videoButton.interactable = true;
        }
        else
        {
            videoButton.interactable = false;
        }
    }

    void OnUpdate()
    {
        System.TimeSpan t = timer.GetTimeLeft();
        // Hours, minutes and seconds are each padded to two digits; a span longer than a day drops
        // its days part.
        progressText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        progressImage.fillAmount = timer.GetPercentage();
    }

    void OnCompleted()
    {
        progressImage.fillAmount = 1;
        plantTreeView.OnPlantProgressCompleted();
    }

    public void OnWatchVideoClick()
    {
        AdsGameManager.Instance.CheckReloadVideo(() =>
        {
            if(AdsGameManager.Instance.IsVideoReady())
            {
                AdsGameManager.Instance.ShowVideo((isRewarded) =>
                {
                    if(isRewarded)
                    {
                        // Only a rewarded view sets the flag, and the follow-up work then runs in
                        // Update rather than inside the ad callback.
                        isVideoCompleted = true;
                    }
                }, null);
            }
        }, null);
    }

    void Update()
    {
        if(isVideoCompleted)
        {
            OnWatchVideoCompleted();
            isVideoCompleted = false;
        }
    }

    /// <summary>
    /// Ends the wait at once by logging the event, invalidating the timer and reporting completion
    /// to the tree view, without setting the fill bar to full.
    /// </summary>
    public void OnWatchVideoCompleted()
    {
        MyFirebase.Instance.SendLogEvent(FirebaseEventName.WATCH_VIDEO_ACCELERATE);
        timer.Invalidate();
        plantTreeView.OnPlantProgressCompleted();     
    }
}
