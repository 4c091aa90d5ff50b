using System;
using UnityEngine;

/// <summary>
/// A booster asset: its level lives in the upgrader, its run in activedTimer (the booster is
/// active while it runs) and its recharge in timer (the button waits while it runs). Both timers
/// are keyed, so a run or a recharge goes on across a restart.
/// </summary>
public abstract class AbstractPowerup : ScriptableObject
{
    [SerializeField]
    private string key;
    [SerializeField]
    private string tittle;
    [SerializeField]
    private Sprite icon;
    [SerializeField]
    protected PowerUpType type;
    /// <summary>
    /// Seconds a use keeps the booster active, and seconds it then needs to recharge.
    /// </summary>
    [SerializeField]
    protected double activedTime = 15;
    [SerializeField]
    protected double reloadTime = 45;

    [NonSerialized]
    public Upgrader upgrader;
    [NonSerialized]
    public Timer timer;
    [NonSerialized]
    public Timer activedTimer;

    [NonSerialized]
    private bool running;

    public string Key
    {
        get
        {
            return key;
        }
    }

    public string Tittle
    {
        get
        {
            return tittle;
        }
    }

    public Sprite Icon
    {
        get
        {
            return icon;
        }
    }

    public abstract string Description { get; }

    /// <summary>
    /// Builds the upgrader and the two timers; a run or recharge saved under the keys resumes.
    /// </summary>
    public virtual void WakeUp()
    {
        running = false;
        timer = new Timer(Key + "timer", false);
        activedTimer = new Timer(Key + "activedTimer", false);
        activedTimer.OnComplete += DeActivate;
    }

    public abstract double GetValue(int n);

    public double GetCurrentValue
    {
        get
        {
            return GetValue(upgrader.CurrentLevel);
        }
    }

    public virtual double ActivedTime
    {
        get
        {
            return activedTime;
        }
    }

    public virtual double ReloadTime
    {
        get
        {
            return reloadTime;
        }
    }

    /// <summary>
    /// init true resumes a run whose timer survived a restart; false starts a run of ActivedTime.
    /// </summary>
    public virtual void Activate(bool init)
    {
        if (init)
        {
            TurnOn();
        }
        else
        {
            Activate((long)ActivedTime);
        }
    }

    /// <summary>
    /// Runs the booster for the given seconds, added to what is left of a run already going.
    /// </summary>
    public virtual void Activate(long second)
    {
        double left = activedTimer.isActive ? activedTimer.GetTimeLeft().TotalSeconds : 0;
        activedTimer.Invalidate();
        activedTimer.ScheduleTimer(TimeSpan.FromSeconds(left + second));
        TurnOn();
    }

    public void ActivateXn(int n)
    {
        Activate((long)(ActivedTime * n));
    }

    public virtual void DeActivate()
    {
        if (!running)
        {
            return;
        }
        running = false;
        activedTimer.Invalidate();
        SetEffect(false);
    }

    /// <summary>
    /// Starts the recharge (kept if one already runs), shows it on the booster buttons and the
    /// run's bar on the activator.
    /// </summary>
    public virtual void StartWaiting()
    {
        timer.ScheduleTimer(TimeSpan.FromSeconds(ReloadTime));
        PowerUpViewManager.instance.OnWatchVideoCompleted();
        PowerUpActivatorManager.Instance.StartWaiting(type);
    }

    private void TurnOn()
    {
        if (running)
        {
            return;
        }
        running = true;
        SetEffect(true);
    }

    /// <summary>
    /// Plays or stops the booster's particle on the board and tells the listeners (the booster
    /// sound). Subclasses set their GameSetting flag and board effect first.
    /// </summary>
    protected virtual void SetEffect(bool on)
    {
        PowerupParticle particle = PowerUpViewManager.instance.powerUpParticle.Find(item => item.powerUpType == type);
        if (on)
        {
            particle.Activate((float)activedTimer.GetTimeLeft().TotalSeconds);
            EventDispacher.Dispatch(EventName.Booster_Activate);
        }
        else
        {
            particle.DeActivate();
            EventDispacher.Dispatch(EventName.Booster_Deactivate);
        }
    }
}
