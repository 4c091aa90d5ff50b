using UnityEngine;

/// <summary>
/// While active every plant is tapped automatically. Each level adds secondsPerLevel to the run.
/// </summary>
[CreateAssetMenu(menuName = "Data/PowerUp/MiracleRainPowerUp", fileName = "MiracleRainPowerUp")]
public class MiracleRainPowerUp : AbstractPowerup
{
    [SerializeField]
    private double secondsPerLevel = 2;

    public override string Description
    {
        get
        {
            return "<color=#FDFFD7>" + GetCurrentValue.TimeToString() + "</color><color=#FFCA7E> of rain tapping every plant</color>";
        }
    }

    public override void WakeUp()
    {
        upgrader = new MiracleRainUpgrader();
        upgrader.Wakeup();
        base.WakeUp();
    }

    /// <summary>
    /// Seconds of one run at level n: level 1 gives the base active time, level 3 four more.
    /// </summary>
    public override double GetValue(int n)
    {
        return activedTime + secondsPerLevel * (n - 1);
    }

    public override double ActivedTime
    {
        get
        {
            return GetCurrentValue;
        }
    }

    protected override void SetEffect(bool on)
    {
        GameSetting.miracleRainActive = on;
        if (on)
        {
            PowerUpViewManager.instance.ActivateMiracleRain();
        }
        else
        {
            PowerUpViewManager.instance.DeActivateMiracleRain();
        }
        base.SetEffect(on);
    }
}
