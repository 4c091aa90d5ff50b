using System;
using UnityEngine;

/// <summary>
/// The level of a tree or a booster and what each next level costs. Level n to n + 1 costs
/// baseCost * costGrowth^(n-1) times the remote price multiplier; the booster upgraders replace
/// that formula with their own. seed counts the plantings of a tree and index is its place in the
/// tree list.
/// </summary>
[Serializable]
public class Upgrader
{
    public int index;
    public int maxLevel = 50;
    public int seed;
    // Plain values: no config gives a tree's price curve, so each tree's data sets its own.
    [SerializeField] private double baseCost = 10;
    [SerializeField] private double costGrowth = 1.15;

    private int currentLevel;

    public int CurrentLevel
    {
        get { return currentLevel; }
        set { currentLevel = Mathf.Clamp(value, 0, maxLevel); }
    }

    public bool MaxUpgraded
    {
        get { return currentLevel >= maxLevel; }
    }

    /// <summary>
    /// A booster starts at level 1.
    /// </summary>
    public virtual void Wakeup()
    {
        CurrentLevel = 1;
    }

    /// <summary>
    /// The cost of going from level n to level n + 1.
    /// </summary>
    public virtual double GetCost(int n)
    {
        return Math.Round(baseCost * Math.Pow(costGrowth, n - 1) *
                          GameConfigManager.Instance.GameBalancingUpgradesPricesMultiplayer);
    }

    public double GetCost()
    {
        return GetCost(currentLevel);
    }

    /// <summary>
    /// The cost of the next n levels together.
    /// </summary>
    public double GetTotalCost(int n)
    {
        double total = 0;
        for (int i = 0; i < n; i++)
        {
            total += GetCost(currentLevel + i);
        }
        return total;
    }

    /// <summary>
    /// How many levels in a row the coins pay for, up to the level cap.
    /// </summary>
    public int GetMaxLevelsCanUpgrade(double coin)
    {
        int levels = 0;
        double total = 0;
        while (currentLevel + levels < maxLevel)
        {
            total += GetCost(currentLevel + levels);
            if (total > coin) break;
            levels++;
        }
        return levels;
    }

    public void Upgrade(int n)
    {
        CurrentLevel = currentLevel + n;
    }
}
