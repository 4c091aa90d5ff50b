/*
 * Cost for level n is round(500 * n^2.25 * multiplier), so n = 1 with multiplier 1 costs 500.
 */
using System;
using UnityEngine;

public class MiracleRainUpgrader : Upgrader
{
    public override double GetCost(int n)
    {
        return Math.Round(500 * Math.Pow(n, 2.25) * GameConfigManager.Instance.GameBalancingUpgradesPricesMultiplayer);
    }
}
