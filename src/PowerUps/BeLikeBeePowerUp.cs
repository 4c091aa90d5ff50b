using UnityEngine;

/// <summary>
/// While active every plant's production is multiplied by the current value.
/// </summary>
[CreateAssetMenu(menuName = "Data/PowerUp/BeLikeBeePowerUp", fileName = "BeLikeBeePowerUp")]
public class BeLikeBeePowerUp : AbstractPowerup
{
    [SerializeField]
    private double baseProduction = 2;
    [SerializeField]
    private double productionPerLevel = 0.25;

    public override string Description
    {
        get
        {
            return "<color=#FDFFD7>x" + GetCurrentValue.ToString("0.##") + "</color><color=#FFCA7E> production for " + ActivedTime.TimeToString() + "</color>";
        }
    }

    public override void WakeUp()
    {
        upgrader = new BeLikeBeeUpgrader();
        upgrader.Wakeup();
        base.WakeUp();
    }

    /// <summary>
    /// Production multiplier at level n: 2 at level 1, 2.5 at level 3 with the default step.
    /// </summary>
    public override double GetValue(int n)
    {
        return baseProduction + productionPerLevel * (n - 1);
    }

    protected override void SetEffect(bool on)
    {
        GameSetting.beLikeBeeActive = on;
        GameSetting.boosterProduction = on ? GetCurrentValue : 1;
        if (on)
        {
            PowerUpViewManager.instance.ActivateBeLikeBee();
        }
        else
        {
            PowerUpViewManager.instance.DeActivateBeLikeBee();
        }
        base.SetEffect(on);
    }
}
