/*
 * Upgrade cost is round(900 * n^2.25 * configured price multiplier).
 */
using System;
using UnityEngine;

public class AntiBugUpgrader : Upgrader
{
    public override double GetCost(int n)
    {
         return Math.Round(900 * Math.Pow(n, 2.25) * GameConfigManager.Instance.GameBalancingUpgradesPricesMultiplayer);
    }
}
