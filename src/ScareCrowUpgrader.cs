/*
 * Cost for level n is round(1000 * n^2.25 * multiplier), so n = 1 with multiplier 1 costs 1000.
 */
using System;
using UnityEngine;

public class ScareCrowUpgrader : Upgrader
{
    public override double GetCost(int n)
    {
        return Math.Round(1000 * Math.Pow(n, 2.25) * GameConfigManager.Instance.GameBalancingUpgradesPricesMultiplayer);
    }
}
