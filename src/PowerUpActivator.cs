/*
 * Shows the charge bar of one power-up while its active timer runs, and hides its own object when
 * the timer is not running. Init stores the power-up, and StartWaiting hooks the timer's update
 * and completion events. Each completion re-checks the timer state to show or hide the object.
 */
using UnityEngine;
using UnityEngine.UI;


public class PowerUpActivator : MonoBehaviour
{
    [SerializeField]
    private GameObject progress;
    [SerializeField]
    private Image progressImage;
    public PowerUpType type;
    AbstractPowerup powerUp;
    public AbstractPowerup PowerUp { get { return powerUp; } }
    public void Init(AbstractPowerup powerUp)
    {
        this.powerUp = powerUp;
        // A null power-up is logged but still stored.
        if (this.powerUp == null)
        {
            Debug.LogError("PowerUp Null");
        }
    }

    public void OnTimerUpdate()
    {
        if(powerUp.activedTimer.isActive)
        {
            progressImage.fillAmount = powerUp.activedTimer.GetPercentage();

        }
    }
    public void OnTimerComplete()
    {
        Check();
    }

    public void StartWaiting()
    {
        // Handlers are added on every call; the manager calls this only for power-ups whose timer
        // is active.
        powerUp.activedTimer.OnUpdate += OnTimerUpdate;
        powerUp.activedTimer.OnComplete += OnTimerComplete;
        UpdateUI();
    }

    void UpdateUI()
    {
        if (powerUp.activedTimer.isActive)
        {
            SetCharging();
        }
        else
        {
            SetReady();
        }
    }

    public void SetReady()
    {
        gameObject.SetActive(false);
    }

    public void SetCharging()
    {
        // The bar is filled before the object is shown, so it does not appear with an old amount.
        OnTimerUpdate();
        gameObject.SetActive(true);
        // During the booster tutorial step, a Canvas with overridden sorting lifts this item onto
        // the Tutorial layer above other UI; the Canvas is added if none exists.
        if(TutorialManager.instance != null && TutorialManager.instance.CurrentTutorialStep != null && TutorialManager.instance.CurrentTutorialStep.type == TutorialType.LookYourBoosterIsActive)
        {
            Canvas canvas = gameObject.GetComponent<Canvas>();
            if (canvas == null) canvas = gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "Tutorial";
            canvas.sortingOrder = 1;
        }
    }

    public void Check()
    {
        UpdateUI();
    }

}
