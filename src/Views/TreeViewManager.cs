using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tree tab's list: one row per ordinary tree in TreeManager's order, top to bottom, striped.
/// Rows follow the coins while the tab is open; with the tab closed the tab button gets a badge
/// when a tree can be planted.
/// </summary>
public class TreeViewManager : MonoBehaviour
{
    public static TreeViewManager instance;

    // The tutorial pays for the first tree's next single upgrade and the x10 after it.
    private const int TutorialUpgradeLevels = 11;

    [SerializeField]
    private TreeViewItem treeViewPrefab;
    [SerializeField]
    private ScrollRect scrollRect;
    [Space(20)]
    [SerializeField]
    private Color evenColor;
    [SerializeField]
    private Color oddColor;

    private readonly List<TreeViewItem> rows = new List<TreeViewItem>();

    public ScrollRect ScrollRect => scrollRect;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        EventDispacher<double>.AddListener(EventName.On_Coin_Changed, OnCoinChanged);
        EventDispacher<int>.AddListener(EventName.On_Level_Changed, OnLevelChanged);

        float height = treeViewPrefab.GetComponent<RectTransform>().rect.height;
        var trees = TreeManager.Instance.Trees;
        for (int i = 0; i < trees.Count; i++)
        {
            var row = Instantiate(treeViewPrefab, scrollRect.content);
            var rect = row.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0.5f, 1f);
            rect.anchorMax = new Vector2(0.5f, 1f);
            rect.anchoredPosition = new Vector2(0f, -(height / 2 + height * i));
            row.Init(trees[i]);
            row.SetColor(i % 2 == 0 ? evenColor : oddColor);
            rows.Add(row);
        }
        scrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height * rows.Count);
    }

    private void OnDestroy()
    {
        EventDispacher<double>.RemoveListener(EventName.On_Coin_Changed, OnCoinChanged);
        EventDispacher<int>.RemoveListener(EventName.On_Level_Changed, OnLevelChanged);
    }

    private void OnCoinChanged(double coin)
    {
        if (Tab.instance.tabState == Tab.TabState.Tree)
            OnCoinChangedPublic(coin);
        else
            CheckNotification(coin);
    }

    /// <summary>
    /// A level can unlock trees and moves the video offer on, so every row is redrawn.
    /// </summary>
    private void OnLevelChanged(int level)
    {
        TreeManager.Instance.UpdateLastUnlockIndex();
        var coin = GameController.instance.GetCoin();
        OnCoinChangedPublic(coin);
        if (Tab.instance.tabState != Tab.TabState.Tree)
            CheckNotification(coin);
    }

    public void OnCoinChangedPublic(double coin)
    {
        foreach (var row in rows)
            row.OnCoinChanged(coin);
    }

    private void CheckNotification(double coin)
    {
        if (NotificationCenter.instance.CanShowNotification() && rows.Exists(row => row.CanPlant(coin)))
            NotificationCenter.instance.UpdateNotification(true, NotificationCenter.NotificationType.TreeNotification);
    }

    public GameObject GetFirstTreeObject()
    {
        return rows[0].gameObject;
    }

    /// <summary>
    /// What the first tree's next single upgrade and the x10 after it cost together, within its
    /// level cap: the coins the tutorial hands out before asking for those two upgrades.
    /// </summary>
    public double GetFirstTreeUpgradeMaxLevelCost()
    {
        var upgrader = rows[0].Tree.upgrader;
        return upgrader.GetTotalCost(Mathf.Min(TutorialUpgradeLevels, upgrader.maxLevel - upgrader.CurrentLevel));
    }

    public void HightLight(Tree tree)
    {
        var row = rows.Find(item => item.Tree == tree);
        row.HighLight();
        scrollRect.CenterOnItem(row.GetComponent<RectTransform>());
    }
}
