using System;
using UnityEngine;

/// <summary>
/// One planting of a tree on the board or in the box. Its seed tells which planting it is: the
/// tree's newest seed grows with the tree's level, older seeds stay at the top level, and the seed
/// after the newest is the planting that is still growing.
/// </summary>
public class PlantTree
{
    public int seed;
    public Tree tree;
    public bool bug;

    public PlantTree()
    {
    }

    /// <summary>
    /// A new planting of the tree.
    /// </summary>
    public PlantTree(Tree tree)
    {
        this.tree = tree;
        seed = tree.upgrader.seed + 1;
    }

    public bool Planting
    {
        get { return tree.Plantting && seed > tree.upgrader.seed; }
    }

    public int CurrentLevel
    {
        get
        {
            if (seed == tree.upgrader.seed) return tree.upgrader.CurrentLevel;
            return seed < tree.upgrader.seed ? tree.upgrader.maxLevel : 0;
        }
    }

    /// <summary>
    /// Oxygen (and coins) per second; a bug cuts it by the config's percent unless Anti Bug is on.
    /// </summary>
    public double GetOxigen()
    {
        double value = tree.GetDps(CurrentLevel);
        if (bug && !GameSetting.antiBugActive)
        {
            value *= (100 - GameConfigManager.Instance.IncomeBugDescrease) / 100.0;
        }
        return value;
    }

    public void AddBug(bool bug)
    {
        this.bug = bug;
    }

    public void RemoveBug()
    {
        bug = false;
    }

    [Serializable]
    private class PlantTreeSave
    {
        public int seed;
        public bool bug;
    }

    public void BindPersistentData(string data)
    {
        PlantTreeSave d = JsonUtility.FromJson<PlantTreeSave>(data);
        seed = d.seed;
        bug = d.bug;
    }

    public string GetPersistentData()
    {
        return JsonUtility.ToJson(new PlantTreeSave { seed = seed, bug = bug });
    }
}
