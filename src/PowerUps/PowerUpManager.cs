using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the boosters of the Home scene, keeps their levels, answers what the views and the
/// notifications ask about them, and pays the Scarecrow's value for the time the game was away.
/// </summary>
public class PowerUpManager : MonoBehaviour
{
    public static PowerUpManager Instance;

    /// <summary>
    /// Resources paths of the boosters, in the order of the booster tab's rows.
    /// </summary>
    private static readonly string[] Paths =
    {
        "PowerUps/MiracleRainPowerUp", "PowerUps/AntiBugPowerUp", "PowerUps/BeLikeBeePowerUp", "PowerUps/ScareCrowPowerUp"
    };

    private const string Last_Online_Time_Key = "Last_Online_Time_Key";

    private readonly List<AbstractPowerup> powerups = new List<AbstractPowerup>();
    private PowerUpStorage storage;

    public List<AbstractPowerup> Powerups
    {
        get
        {
            return powerups;
        }
    }

    private void Awake()
    {
        Instance = this;
        storage = new PowerUpStorage();
        powerups.Add(Resources.Load<MiracleRainPowerUp>(Paths[0]));
        powerups.Add(Resources.Load<AntiBugPowerUp>(Paths[1]));
        powerups.Add(Resources.Load<BeLikeBeePowerUp>(Paths[2]));
        powerups.Add(Resources.Load<ScareCrowPowerUp>(Paths[3]));
        foreach (AbstractPowerup powerup in powerups)
        {
            powerup.WakeUp();
            string level = storage[powerup.Key];
            if (level != null)
            {
                powerup.upgrader.CurrentLevel = int.Parse(level);
            }
        }
    }

    private void Start()
    {
        PayTimeAway();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveOnlineTime();
        }
        else
        {
            PayTimeAway();
        }
    }

    private void OnApplicationQuit()
    {
        SaveOnlineTime();
    }

    /// <summary>
    /// Writes every booster's level.
    /// </summary>
    public void Save()
    {
        foreach (AbstractPowerup powerup in powerups)
        {
            storage[powerup.Key] = powerup.upgrader.CurrentLevel.ToString();
        }
        storage.Save();
    }

    /// <summary>
    /// True while every booster that recharges is recharging.
    /// </summary>
    public bool AllPowerupRemaining
    {
        get
        {
            return powerups.TrueForAll(item => item.ReloadTime <= 0 || item.timer.isActive);
        }
    }

    public bool AnyPowerupActive
    {
        get
        {
            return powerups.Exists(item => item.activedTimer != null && item.activedTimer.isActive);
        }
    }

    /// <summary>
    /// The reload video: every recharge ends at once and the booster buttons turn ready.
    /// </summary>
    public void ResetWatchingTimer()
    {
        foreach (AbstractPowerup powerup in powerups)
        {
            powerup.timer.Invalidate();
        }
        PowerUpViewManager.instance.OnWatchVideoCompleted();
    }

    /// <summary>
    /// The booster tab's badge shows while a booster is ready to use.
    /// </summary>
    public void CheckNotification()
    {
        bool anyReady = powerups.Exists(item => item.ReloadTime > 0 && !item.timer.isActive && !item.activedTimer.isActive);
        NotificationCenter.instance.UpdateNotification(anyReady, NotificationCenter.NotificationType.PowerupNotification);
    }

    /// <summary>
    /// Seconds Anti Bug stays active, 0 when it is off.
    /// </summary>
    public int AntibugActivateTime()
    {
        AbstractPowerup antiBug = Find<AntiBugPowerUp>();
        return antiBug.activedTimer.isActive ? (int)antiBug.activedTimer.GetTimeLeft().TotalSeconds : 0;
    }

    public int MiracleRainRemainerTime()
    {
        return RemainerTime(Find<MiracleRainPowerUp>());
    }

    public int AntiBugRemainerTime()
    {
        return RemainerTime(Find<AntiBugPowerUp>());
    }

    public int BeLikeBeeRemainerTime()
    {
        return RemainerTime(Find<BeLikeBeePowerUp>());
    }

    /// <summary>
    /// Seconds until the booster is recharged, 0 when it is ready.
    /// </summary>
    private int RemainerTime(AbstractPowerup powerup)
    {
        return powerup.timer.isActive ? (int)powerup.timer.GetTimeLeft().TotalSeconds : 0;
    }

    private AbstractPowerup Find<T>() where T : AbstractPowerup
    {
        return powerups.Find(item => item.GetType() == typeof(T));
    }

    private void SaveOnlineTime()
    {
        PlayerPrefs.SetString(Last_Online_Time_Key, DateTime.UtcNow.Ticks.ToString());
    }

    /// <summary>
    /// The Scarecrow pays its value per second for the time since the game went away, at most
    /// TimeOfflineEarning minutes; 10 minutes away at 40 a second pays 24000.
    /// </summary>
    private void PayTimeAway()
    {
        string saved = PlayerPrefs.GetString(Last_Online_Time_Key, "");
        if (saved.Length == 0)
        {
            return;
        }
        PlayerPrefs.DeleteKey(Last_Online_Time_Key);
        double seconds = (DateTime.UtcNow - new DateTime(long.Parse(saved), DateTimeKind.Utc)).TotalSeconds;
        seconds = Math.Min(seconds, GameConfigManager.Instance.TimeOfflineEarning * 60);
        double earning = Math.Floor(seconds * Find<ScareCrowPowerUp>().GetCurrentValue);
        if (earning > 0)
        {
            GameController.instance.AddCoin(earning);
            Debug.Log("Scarecrow kept your plants: " + earning.ToCurrency() + " nutries while you were away");
        }
    }
}
