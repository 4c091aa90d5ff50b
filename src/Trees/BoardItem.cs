using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One plot of the board with its slots. It unlocks with coins once the player's level reaches
/// levelUnlocked, or earlier once its unlock videos have been watched. The cost is the data's
/// price times the config's board price multiplier.
/// </summary>
[Serializable]
public class BoardItem
{
    [SerializeField] private int levelUnlocked;
    [SerializeField] private double unlockedCost;
    [SerializeField] private int slotCount;
    [SerializeField] private bool unLocked;
    [SerializeField] private bool showUnlockVideoButton = true;

    private List<BoardItemSlot> slots = new List<BoardItemSlot>();

    public int Index { get; private set; }

    public List<BoardItemSlot> Slots
    {
        get { return slots; }
    }

    public bool UnLocked
    {
        get { return unLocked; }
    }

    public int LevelUnlocked
    {
        get { return levelUnlocked; }
    }

    public double UnlockedCost
    {
        get { return Math.Round(unlockedCost * GameConfigManager.Instance.gameconfig.GameBalancingUpgradesPricesMultiplayerForBoard); }
    }

    /// <summary>
    /// Cleared once this plot's unlock videos have been watched.
    /// </summary>
    public bool ShowUnlockVideoButton
    {
        get { return showUnlockVideoButton; }
        set { showUnlockVideoButton = value; }
    }

    /// <summary>
    /// One video more for every boardEquilibriumConstant plots down the board, never more than
    /// boardVideoConstant.
    /// </summary>
    public int UnlockVideoCountRequire
    {
        get
        {
            var config = GameConfigManager.Instance.gameconfig;
            return Math.Min(config.boardVideoConstant, 1 + Index / config.boardEquilibriumConstant);
        }
    }

    public bool CanUnlock
    {
        get
        {
            return !unLocked &&
                   (levelUnlocked <= LevelManager.Instance.CurrentLevel.Index ||
                    (!showUnlockVideoButton && GameConfigManager.Instance.gameconfig.unlockBoardWithVideo)) &&
                   GameController.instance.GetCoin() >= UnlockedCost;
        }
    }

    /// <summary>
    /// Only the first locked plot above the player's level that still offers videos shows them.
    /// </summary>
    public bool CanShowUnlockWithVideoUI()
    {
        return GameConfigManager.Instance.gameconfig.unlockBoardWithVideo && !unLocked && showUnlockVideoButton &&
               Index == GameController.instance.LastBoardUnlockedIndex &&
               levelUnlocked > LevelManager.Instance.CurrentLevel.Index;
    }

    public void UnlockedItem()
    {
        unLocked = true;
        GameController.instance.SpendCoin(UnlockedCost);
        BoardManager.Instance.UpdateLastUnlockIndex();
    }

    public BoardItemSlot GetSlot(string index)
    {
        return slots.Find(item => item.Index == index);
    }

    /// <summary>
    /// Numbers the plot and makes its empty slots "0", "1"...
    /// </summary>
    public void Init(int index)
    {
        Index = index;
        slots.Clear();
        for (int i = 0; i < slotCount; i++)
        {
            slots.Add(new BoardItemSlot(i.ToString()));
        }
    }

    [Serializable]
    private class SlotSave
    {
        public string key;
        public int seed;
        public bool bug;
    }

    [Serializable]
    private class BoardItemSave
    {
        public bool unLocked;
        public bool showUnlockVideoButton;
        public List<SlotSave> slots = new List<SlotSave>();
    }

    public void BindPersistentData(string data)
    {
        BoardItemSave d = JsonUtility.FromJson<BoardItemSave>(data);
        unLocked = d.unLocked;
        showUnlockVideoButton = d.showUnlockVideoButton;
        for (int i = 0; i < d.slots.Count && i < slots.Count; i++)
        {
            if (d.slots[i].key == null) continue;
            var plantTree = new PlantTree(TreeManager.Instance.GetTree(d.slots[i].key));
            plantTree.seed = d.slots[i].seed;
            plantTree.bug = d.slots[i].bug;
            slots[i].AddTree(plantTree);
        }
    }

    public string GetPersistentData()
    {
        var d = new BoardItemSave { unLocked = unLocked, showUnlockVideoButton = showUnlockVideoButton };
        foreach (var slot in slots)
        {
            d.slots.Add(slot.Looked
                ? new SlotSave()
                : new SlotSave { key = slot.PlantTree.tree.Key, seed = slot.PlantTree.seed, bug = slot.PlantTree.bug });
        }
        return JsonUtility.ToJson(d);
    }
}
