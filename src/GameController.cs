/*
 * Keeps the player's coin balance in memory along with tree and board unlock progress, all read
 * from GameSetting in Awake. The unlock setters write through to PlayerPrefs immediately. Coin
 * changes reach storage only when the coroutine started in Start saves them every
 * timeDelayToSaveCoin seconds, or when Save is called. AddCoin and SpendCoin broadcast the new
 * balance through EventDispacher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController instance;
    /// <summary>
    /// Seconds between automatic coin saves. It is read once when the coroutine starts, so later
    /// changes do not affect a running loop.
    /// </summary>
    private int timeDelayToSaveCoin = 10;

    private double currentCoin;

    private int treeUnlockVideoCount;

    private int lastTreeUnlockedIndex;
    private int lastBoardUnlockIndex;
    private int boardUnlockVideoCount;
    /// <summary>
    /// Neither loaded from nor saved to GameSetting, so it starts at 0 on every run.
    /// </summary>
    private int lastBoard;

    private void Awake() 
    {
        instance = this;

        currentCoin = GameSetting.GetCoin();

        treeUnlockVideoCount = GameSetting.TreeUnlockVideoCount;
        lastTreeUnlockedIndex = GameSetting.LastTreeUnlockedIndex;
        boardUnlockVideoCount = GameSetting.BoardUnlockVideoCount;
        lastBoardUnlockIndex = GameSetting.LastBoardUnlockedIndex;
    }
    private void Start()
    {
        StartCoroutine(IEAutoSaveCoin());
    }

    public int LastBoardIndex
    {
        get { return lastBoard; }
        set { lastBoard = value; }
    }

    public int TreeUnlockVideoCount
    {
        get => treeUnlockVideoCount;
        set
        {
            treeUnlockVideoCount = value;
            GameSetting.TreeUnlockVideoCount = value;
        }
    }

    public int LastTreeUnlockedIndex
    {
        get => lastTreeUnlockedIndex;
        set
        {
            lastTreeUnlockedIndex = value;
            GameSetting.LastTreeUnlockedIndex = value;
        }
    }

    public int BoardUnlockVideoCount
    {
        get => boardUnlockVideoCount;
        set
        {
            boardUnlockVideoCount = value;
            GameSetting.BoardUnlockVideoCount = value;
        }
    }

    public int LastBoardUnlockedIndex
    {
        get => lastBoardUnlockIndex;
        set
        {
            lastBoardUnlockIndex = value;
            GameSetting.LastBoardUnlockedIndex = value;
        }
    }

    IEnumerator IEAutoSaveCoin()
    {
        // One WaitForSeconds object is created and reused on each pass of the loop.
        WaitForSeconds waitForSeconds = new WaitForSeconds(timeDelayToSaveCoin);
        // Runs until the coroutine stops, which Unity does when this GameObject is disabled or
        // destroyed.
        while (true)
        {
            yield return waitForSeconds;
            SetCoin();
        }
    }

    public double GetCoin() => currentCoin;

    private void SetCoin()
    {
        GameSetting.SetCoin(currentCoin);
    }

    public void AddCoin(double coin)
    {
        // A negative amount is ignored rather than treated as spending.
        if (coin < 0)
            return;
        currentCoin += coin;
        EventDispacher<double>.Dispatch(EventName.On_Coin_Changed, currentCoin);
    }

    public void SpendCoin(double coin)
    {
        if (coin < 0)
            return;
        currentCoin -= coin;
        // Floors the balance at zero: spending 80 from 50 leaves 0, not -30. Nothing checks
        // beforehand whether the player can afford the cost.
        currentCoin = System.Math.Max(currentCoin, 0);
        EventDispacher<double>.Dispatch(EventName.On_Coin_Changed, currentCoin);
    }

    /// <summary>
    /// Stores the balance now. Without this call, changes since the last timed save are not
    /// written.
    /// </summary>
    public void Save()
    {
        SetCoin();
    }
}
