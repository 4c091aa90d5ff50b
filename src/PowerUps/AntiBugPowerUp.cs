using UnityEngine;

/// <summary>
/// While active no bug lands, and the bugs on the board die. Each level adds secondsPerLevel to
/// the run.
/// </summary>
[CreateAssetMenu(menuName = "Data/PowerUp/AntiBugPowerUp", fileName = "AntiBugPowerUp")]
public class AntiBugPowerUp : AbstractPowerup
{
    [SerializeField]
    private double secondsPerLevel = 2;

    public override string Description
    {
        get
        {
            return "<color=#FDFFD7>" + GetCurrentValue.TimeToString() + "</color><color=#FFCA7E> without bugs on your plants</color>";
        }
    }

    public override void WakeUp()
    {
        upgrader = new AntiBugUpgrader();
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

    /// <summary>
    /// The flag is set before the plants are told, so a bug that would respawn stays away; off,
    /// each plant that still carries a bug shows it again.
    /// </summary>
    protected override void SetEffect(bool on)
    {
        GameSetting.antiBugActive = on;
        foreach (PlantTreeView plantTreeView in BoardView.instance.ListPlantTreeViews)
        {
            if (on)
            {
                plantTreeView.ActivateAntiBug();
            }
            else
            {
                plantTreeView.DeActivateAntiBug();
            }
        }
        if (on)
        {
            PowerUpViewManager.instance.ActivateAntiBug();
        }
        else
        {
            PowerUpViewManager.instance.DeActivateAntibug();
        }
        base.SetEffect(on);
    }
}
