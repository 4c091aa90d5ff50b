using System;
using UnityEngine;

public class BeLikeBeeUpgrader : Upgrader
{
    public override double GetCost(int n)
    {
        // n = 2 with multiplier 1 gives round(750 * 2^2.55), about 4392.
        return Math.Round(750 * Math.Pow(n, 2.55f) * GameConfigManager.Instance.GameBalancingUpgradesPricesMultiplayer);
    }

}
