/*
 * Defines a power-up asset whose value is a share of the board's total plant DPS. It has zero
 * active time and zero reload time, and its activation and waiting methods do nothing. WakeUp must
 * run before use, because it creates the upgrader and a timer keyed by Key.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/PowerUp/ScareCrowPowerUp", fileName = "ScareCrowPowerUp")]
public class ScareCrowPowerUp : AbstractPowerup
{
    public override string Description
    {
        get
        {
            return "<color=#FDFFD7>" + StringExtension.ToCurrency(GetCurrentValue) + "</color><color=#FFCA7E> nutries/s while are away</color>";
        }
    }

    public override void WakeUp()
    {
        upgrader = new ScareCrowUpgrader();
        upgrader.Wakeup();
        timer = new Timer(Key + "timer", false);
    }

    public override double GetValue(int n)
    {
        // With n = 2 and a total DPS of 100, this gives ceil(100 * 11 * 0.01) = 11.
        return Math.Ceiling(BoardManager.Instance.TotalPlantTreeDps() * (5 + 3 * n) * 0.01);
    }

    public override double ActivedTime
    {
        get
        {
            return 0;
        }
    }

    public override double ReloadTime
    {
        get
        {
            return 0;
        }
    }

    public override void Activate(bool init)
    {
        
    }

    public override void Activate(long second)
    {
    }

    public override void DeActivate()
    {
    }

    public override void StartWaiting()
    {
    }

}
