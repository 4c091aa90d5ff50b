using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board: its plots from the "BoardResource" asset, with which plots are unlocked and which
/// planting sits in each slot saved under KEY_BoardData. Loaded on first use, after TreeManager.
/// </summary>
[CreateAssetMenu(menuName = "Data/BoardManager", fileName = "BoardResource")]
public class BoardManager : ScriptableObject
{
    private const string PATH = "BoardResource";

    private static BoardManager instance;

    [SerializeField] private List<BoardItem> boardItems = new List<BoardItem>();

    private BoardStorage storage;

    public static BoardManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<BoardManager>(PATH);
                instance.Load();
            }
            return instance;
        }
    }

    public List<BoardItem> BoardItems
    {
        get { return boardItems; }
    }

    private void Load()
    {
        storage = new BoardStorage();
        for (int i = 0; i < boardItems.Count; i++)
        {
            boardItems[i].Init(i);
            var data = storage[i.ToString()];
            if (data != null)
            {
                boardItems[i].BindPersistentData(data);
            }
        }
        // Reaching a plot's level moves the video offer on to the next plot.
        EventDispacher<int>.AddListener(EventName.On_Level_Changed, level => UpdateLastUnlockIndex());
        UpdateLastUnlockIndex();
    }

    /// <summary>
    /// The plot and slot positions of a slot in BoardItems, or -1 and -1 when it is not there.
    /// </summary>
    public (int boardItemIndex, int BoardItemSlotIndex) GetBoardItemSlotIndex(BoardItemSlot slot)
    {
        for (int i = 0; i < boardItems.Count; i++)
        {
            int j = boardItems[i].Slots.IndexOf(slot);
            if (j >= 0) return (i, j);
        }
        return (-1, -1);
    }

    /// <summary>
    /// Oxygen per second of every grown planting on the board.
    /// </summary>
    public double TotalPlantTreeDps()
    {
        double total = 0;
        foreach (var item in boardItems)
        {
            foreach (var slot in item.Slots)
            {
                if (!slot.Looked && !slot.PlantTree.Planting)
                {
                    total += slot.PlantTree.GetOxigen();
                }
            }
        }
        return total;
    }

    /// <summary>
    /// The first locked plot above the player's level that still offers videos, or -1.
    /// </summary>
    public void UpdateLastUnlockIndex()
    {
        var item = boardItems.Find(i =>
            !i.UnLocked && LevelManager.Instance.CurrentLevel.Index < i.LevelUnlocked && i.ShowUnlockVideoButton);
        GameController.instance.LastBoardUnlockedIndex = item != null ? item.Index : -1;
    }

    public void Save()
    {
        for (int i = 0; i < boardItems.Count; i++)
        {
            storage[i.ToString()] = boardItems[i].GetPersistentData();
        }
        storage.Save();
    }

    private class BoardStorage : PersistentDataStorage
    {
        protected override void SetPath()
        {
            path = GameSetting.Board_Save_Path;
        }
    }
}
