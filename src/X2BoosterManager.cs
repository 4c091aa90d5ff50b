/*
 * Runs a double-booster offer that slides in and out on a repeating timer. Start schedules a first
 * check after a start delay, and each timer completion toggles between hidden (Died) and shown
 * (Show) and reschedules itself. A click while shown picks a weighted random booster item, opens
 * X2BoosterPopup, hides the offer and schedules a separate restart delay. The popup later calls
 * ReceivedReward through the static instance, which applies the stored currentItem.
 */
using LorleRo;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class X2BoosterManager : MonoBehaviour
{
    private string Key = "X2BoosterData";
    [SerializeField] private RectTransform imageRect;
    [SerializeField] private Text timeText;
    [SerializeField] private Transform showingPos;
    [SerializeField] private Transform hidingPos;

    private Timer timer;
    private X2BoosterData x2BoosterData;
    public static X2BoosterManager instance;

    /// <summary>
    /// Died means the offer is hidden and clicks are ignored; Show means it is on screen and
    /// clickable.
    /// </summary>
    public X2BoosterState currentState;

    /// <summary>
    /// Assigned by the click handler and read later by ReceivedReward, so a click must happen
    /// before a reward is granted.
    /// </summary>
    public X2BoosterItem currentItem;

    public enum X2BoosterState
    {
        Died,
        Show
    }
    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        x2BoosterData = X2BoosterData.Instance;
        currentState = X2BoosterState.Died;
        timer = new Timer(Key + "timer");
        if (timer.isActive)
        {
            timer.Invalidate();
        }
        timer.OnComplete = OnTimerCompleted;
        timer.ScheduleTimer(new TimeSpan(0, 0, GameConfigManager.Instance.gameconfig.x2BoosterStartDelay));

        ReplaceChildWithScreenSize();
    }
    private void OnTimerCompleted()
    {
        // Show expiring means the visible period ended, so the offer slides out and waits the
        // restart delay before trying again.
        if (currentState == X2BoosterState.Show)
        {
            //OnHide
            imageRect.transform.DOMove(hidingPos.position, 0.5f);
            currentState = X2BoosterState.Died;

            if (timer.isActive)
            {
                timer.Invalidate();
            }
            timer = new Timer(Key + "timer");
            timer.OnComplete = OnTimerCompleted;
            timer.ScheduleTimer(new TimeSpan(0, 0, GameConfigManager.Instance.gameconfig.x2BoosterTimeRestart));
        }
        else
        {
            // The offer appears only once the tutorial is done, no spin reward popup is pending
            // and no power-up is active; otherwise it stays hidden and retries after another
            // restart delay.
            if (TutorialManager.instance.TutorialDone
                && !SpinManager.instance.WaitingToShowRewardPopup 
                && !PowerUpManager.Instance.AnyPowerupActive)
            {
                //OnShow
                imageRect.transform.DOMove(showingPos.position, 0.5f);
                currentState = X2BoosterState.Show;

                timer = new Timer(Key + "timer");
                if (timer.isActive)
                {
                    timer.Invalidate();
                }
                timer.OnComplete = OnTimerCompleted;
                // Only the visible period gets an update callback, which drives the countdown
                // text.
                timer.OnUpdate = OnTimerUpdate;
                timer.ScheduleTimer(new TimeSpan(0, 0, GameConfigManager.Instance.gameconfig.x2BoosterTimeRestart));
            }
            else
            {
                //OnHide
                if (timer.isActive)
                {
                    timer.Invalidate();
                }
                timer = new Timer(Key + "timer");
                timer.OnComplete = OnTimerCompleted;
                timer.ScheduleTimer(new TimeSpan(0, 0, GameConfigManager.Instance.gameconfig.x2BoosterTimeRestart));
            }

        }
    }
    private void OnTimerUpdate()
    {
        if (timer.isActive)
        {
            TimeSpan timeSpan = timer.GetTimeLeft();
            // Only the Minutes and Seconds components are shown, so 90 seconds left displays as
            // 01:30.
            timeText.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
        }
    }
    [ContextMenu("ReplaceChildWithScreenSize")]
    private void ReplaceChildWithScreenSize()
    {
        // Viewport y 0.85 is 85% of the way up the main camera's view; only its world y is used to
        // align the offer and both anchors.
        Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.85f, 0));
        Vector3 pos = imageRect.transform.position;
        pos.y = topLeft.y;
        pos.z = 0;
        imageRect.transform.position = pos;
        Vector3 hiddenPos =hidingPos.position;
        hiddenPos.y = topLeft.y;
        hidingPos.position = hiddenPos;
        Vector3 showingPosition = showingPos.position;
        showingPosition.y = topLeft.y;
        showingPos.position = showingPosition;
        imageRect.transform.position = hidingPos.position;
    }
    public void OnX2BoosterButtonClick()
    {
        // Clicks are dropped while BirdFlyManager reports clicking, while the offer is hidden, or
        // while a spin reward popup is pending.
        if (BirdFlyManager.instance.clicking)
        {
            return;
        }

        if (currentState == X2BoosterState.Died)
        {
            return;
        }
        if (SpinManager.instance.WaitingToShowRewardPopup)
        {
            return;
        }
        // Goes on only if Bootstrap allows clicks, calling StartWaitForCanClick first; otherwise
        // the click is dropped.
        if (Bootstrap.instance._isCanClick == true)
        {
            Bootstrap.instance.StartWaitForCanClick("Level up");
        }
        else
        {
            return;
        }

        // Items are sorted ascending by weight and their weights copied into arrPer in that order,
        // so the index RandomItem returns maps back into the sorted list.
        List<X2BoosterItem> x2BoosterItems = x2BoosterData.X2Boosters.OrderBy(item => item.weight).ToList();

        int[] arrPer = new int[x2BoosterItems.Count];

        for (int i = 0; i < x2BoosterItems.Count; i++)
        {
            arrPer[i] = x2BoosterItems[i].weight;
        }
        currentItem = x2BoosterItems[RandomItem(arrPer)];

        Menu.instance.OpenPopup<X2BoosterPopup>("Popups/X2BoosterPopup", (popup) =>
        {
            popup.OnOpen();
        }, true);
        //OnHide
        imageRect.transform.DOMove(hidingPos.position, 0.5f);
        currentState = X2BoosterState.Died;

        if (timer.isActive)
        {
            timer.Invalidate();
        }
        timer = new Timer(Key + "timer");
        timer.OnComplete = OnTimerCompleted;
        // After a claim, the next appearance waits x2BoosterNewTimeRestart instead of the usual
        // restart delay.
        timer.ScheduleTimer(new TimeSpan(0, 0, GameConfigManager.Instance.gameconfig.x2BoosterNewTimeRestart));
    }
        
    /// <summary>
    /// Weighted pick: subtracts each weight from a point drawn in [0, total] until the point falls
    /// below one; weights 1, 3, 6 with Random.value 0.5 give point 5, then 4, then 1, which is
    /// below 6, so index 2.
    /// </summary>
    private int RandomItem(int[] probs)
    {
        int total = 0;

        foreach (int elem in probs)
        {
            total += elem;
        }

        float randomPoint = UnityEngine.Random.value * total;

        for (int i = 0; i < probs.Length; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }

        // Reached when the point equals total, since Random.value can return 1; the last index is
        // then chosen.
        return probs.Length - 1;
    }

    public void ReceivedReward()
    {
        // Each case finds the power-up whose runtime type matches exactly, then calls
        // ActivateXn(2) and StartWaiting; other types do nothing.
        switch (currentItem.type)
        {
            case PowerUpType.MiracleRain:
                var miracleRainPowerup = PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(MiracleRainPowerUp)));
                miracleRainPowerup.ActivateXn(2);
                miracleRainPowerup.StartWaiting();
                break;
            case PowerUpType.BeLikeBee:
                var beLikeBeePowerup = PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(BeLikeBeePowerUp)));
                beLikeBeePowerup.ActivateXn(2);
                beLikeBeePowerup.StartWaiting();
                break;
            case PowerUpType.AntiBug:
                var antiBugPowerUp = PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(AntiBugPowerUp)));
                antiBugPowerUp.ActivateXn(2);
                antiBugPowerUp.StartWaiting();
                break;
        }
    }
    public void OnPlaySoundTapToButton()
    {
        SoundManager.instance.PlaySoundButton();
    }
}
