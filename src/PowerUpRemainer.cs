/*
 * Drives one power-up button. Init binds the button to a power-up and subscribes to its timer;
 * after that, timer ticks refresh a countdown and timer completion redraws the button. UpdateUI
 * picks a state from timer.isActive. The charging state disables the button and shows the
 * countdown text. The ready state enables the button, swaps the icon, may run the manager's
 * notification check and dispatches a ready event. Use activates the power-up, starts its wait,
 * redraws, logs an analytics event chosen by the exact power-up type and dispatches a used event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpRemainer : MonoBehaviour
{
    [SerializeField]
    private Button thisButton;
    [SerializeField]
    private Text remainingText;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Sprite remainingSprite, readySprite;
    public PowerUpType type;
    AbstractPowerup powerUp;

    public void Init(AbstractPowerup powerUp)
    {
        this.powerUp = powerUp;
        // These subscriptions keep the countdown text and the ready state live once Init has run.
        powerUp.timer.OnUpdate += OnTimerUpdate;
        powerUp.timer.OnComplete += OnTimerComplete;
        UpdateUI();

        if (this.powerUp == null)
        {
            Debug.LogError("PowerUp Null");
        }
    }

    public void OnTimerUpdate()
    {
        if (powerUp.timer.isActive)
        {
            var timeSpan = powerUp.timer.GetTimeLeft();
            // Each TimeSpan part is padded to two digits, so 1 h 5 min 3 s shows as 01:05:03.
            remainingText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
    }

    public void OnTimerComplete()
    {
        Check();
    }

    public void DisableClick()
    {
        thisButton.interactable = false;
    }

    public void EnableClick()
    {
        thisButton.interactable = true;
    }

    void UpdateUI()
    {
        if (powerUp.timer.isActive)
        {
            SetCharging();
        }
        else
        {
            SetReady();
        }
    }

    public void OnWatchVideoCompleted()
    {
        UpdateUI();
    }

    public void SetReady()
    {
        thisButton.interactable = true;
        icon.sprite = readySprite;
        remainingText.gameObject.SetActive(false);

        if (NotificationCenter.instance.CanShowNotification() && Tab.instance.tabState != Tab.TabState.PowerUp)
        {
            PowerUpManager.Instance.CheckNotification();
        }

        EventDispacher.Dispatch(EventName.Booster_Remaining_Ready);
    }

    public void SetCharging()
    {
        thisButton.interactable = false;
        remainingText.gameObject.SetActive(true);
        icon.sprite = remainingSprite;
        OnTimerUpdate();
    }

    public void Use()
    {
        powerUp.Activate(false);
        powerUp.StartWaiting();
        Check();

        // GetType().Equals matches only the exact runtime type, so a subclass of these power-ups
        // logs no analytics event.
        if (powerUp.GetType().Equals(typeof(MiracleRainPowerUp)))
        {
            LorleRo.MyFirebase.Instance.SendLogEvent(FirebaseEventName.BOOSTER_RAIN_KEY);
        }
        else if (powerUp.GetType().Equals(typeof(BeLikeBeePowerUp)))
        {
            LorleRo.MyFirebase.Instance.SendLogEvent(FirebaseEventName.BOOSTER_BE_LIKE_BEE_KEY);
        }
        else if (powerUp.GetType().Equals(typeof(AntiBugPowerUp)))
        {
            LorleRo.MyFirebase.Instance.SendLogEvent(FirebaseEventName.BOOSTER_ANTI_KEY);
        }
        EventDispacher.Dispatch(EventName.Booster_Remaining_Used);
    }

    public void Check()
    {
        UpdateUI();
    }
}
