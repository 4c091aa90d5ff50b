/*
 * Builds and keeps the scrolling list of special-tree rows, one per entry in the tree manager's
 * sorted special-tree list. It places each row by hand at a fixed step down the content and sizes
 * the content to fit. Awake publishes the static instance, and Start registers for
 * planting-stopped and coin-changed events before building the rows. Reordering rebinds existing
 * rows to trees at their new indexes instead of moving rows. Scrolling support hides rows outside
 * two marker transforms and flags them so that coin updates skip them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialTreeViewManager : MonoBehaviour
{

    /// <summary>
    /// After Init or SortListSpecialTree, index i holds the row bound to SpecialTreesSort[i] and
    /// placed at slot i.
    /// </summary>
    List<SpecialTreeViewItem> listSpecialTreeViews = new List<SpecialTreeViewItem>();

    /// <summary>
    /// Assigned in Awake; if more than one manager exists, the last to wake wins.
    /// </summary>
    public static SpecialTreeViewManager instance;

    [SerializeField]
    GameObject specialTreeViewPrefab;
    [SerializeField]
    Transform content;
    [SerializeField]
    ScrollRect scrollRect;
    [Space(20)]
    [SerializeField]
    private Color evenColor;
    [SerializeField]
    private Color oddColor;


    [Header("Optimize")]
    [Space(10)]
    [SerializeField]
    Transform topHidePos;
    [SerializeField]
    Transform bottomHidePos;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        EventDispacher<string>.AddListener(EventName.On_Stop_Plant_Waitting, OnStopPlantWaitting);
        EventDispacher<double>.AddListener(EventName.On_Coin_Changed, OnCoinChanged);
        Init();
    }

    void OnDestroy()
    {
        EventDispacher<string>.RemoveListener(EventName.On_Stop_Plant_Waitting, OnStopPlantWaitting);
        EventDispacher<double>.RemoveListener(EventName.On_Coin_Changed, OnCoinChanged);
    }

    /// <summary>
    /// Sets the finished tree's IndexShowUI to 0 before re-sorting, so the sort order decides where
    /// it lands.
    /// </summary>
    void OnStopPlantWaitting(string key)
    {
        Tree t = TreeManager.Instance.SpecialTrees.Find(item => item.idString.Equals(key));
        if (t != null)
        {
            t.IndexShowUI = 0;
            SortListSpecialTree();
        }
    }

    /// <summary>
    /// Coin updates reach rows only while the special tab is open, and rows flagged as hidden are
    /// skipped.
    /// </summary>
    void OnCoinChanged(double coin)
    {
        if (Tab.instance.tabState == Tab.TabState.SpecialTree)
        {
            foreach (SpecialTreeViewItem item in listSpecialTreeViews)
            {
                if (!item.hideByOptimize)
                    item.OnCoinChanged(coin);
            }
        }
    }

    /// <summary>
    /// Unlike the event handler, this forwards to every row, whatever the tab or hidden flag.
    /// </summary>
    public void OnCoinChangedPublic(double coin)
    {
        foreach (SpecialTreeViewItem item in listSpecialTreeViews)
        {
            item.OnCoinChanged(coin);
        }
    }


    /// <summary>
    /// Example: with a prefab height of 200, totalSize starts at 100 and row i sits at y = -(100 +
    /// 200i). Row 0 is at -100 and row 1 at -300, and 5 rows give a content height of 1100.
    /// </summary>
    float itemSize;
    float totalSize;
    void Init()
    {

        itemSize = specialTreeViewPrefab.GetComponent<RectTransform>().rect.height;
        totalSize = itemSize / 2;

        // The sort must run before the count and indexes are read.
        TreeManager.Instance.SortSpecialTreeList();
        int length = TreeManager.Instance.SpecialTreesSort.Count;

        // With no special trees, no rows are made and the content size is left unchanged.
        if (length <= 0)
        {
            return;
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                GameObject go = Instantiate(specialTreeViewPrefab, content);
                RectTransform rect = go.GetComponent<RectTransform>();
                Vector2 anchorPos = new Vector2(rect.anchoredPosition.x, -(totalSize + itemSize * i));
                rect.anchoredPosition = anchorPos;
                SpecialTreeViewItem specialTreeView = go.GetComponent<SpecialTreeViewItem>();

                // A row without the view component is still placed but is not listed, so it is
                // left out of the content height.
                if (specialTreeView != null)
                {
                    specialTreeView.Init(TreeManager.Instance.SpecialTreesSort[i]);

                    specialTreeView.SetColor(i % 2 == 0 ? evenColor : oddColor);
                    listSpecialTreeViews.Add(specialTreeView);
                }
            }
            totalSize += itemSize * listSpecialTreeViews.Count;
            content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalSize);
        }
    }

    /// <summary>
    /// Reuses existing rows and rebinds each one to the tree now at its index, then repositions and
    /// recolors it. When the counts differ, a single new row is added for the last tree, so the
    /// loop relies on the list reaching at least newLength entries.
    /// </summary>
    public void SortListSpecialTree()
    {
        itemSize = specialTreeViewPrefab.GetComponent<RectTransform>().rect.height;
        totalSize = itemSize / 2;

        TreeManager.Instance.SortSpecialTreeList();
        int count = listSpecialTreeViews.Count;
        int newLength = TreeManager.Instance.SpecialTreesSort.Count;
        if (newLength != count)
        {
            Debug.LogError("New Count " + newLength + " count " + count);
            GameObject go = Instantiate(specialTreeViewPrefab, content);
            RectTransform tempRect = go.GetComponent<RectTransform>();
            Vector2 tempAnchorPos = new Vector2(tempRect.anchoredPosition.x, -(totalSize + itemSize * (newLength - 1)));
            tempRect.anchoredPosition = tempAnchorPos;
            SpecialTreeViewItem tempSpecialTreeView = go.GetComponent<SpecialTreeViewItem>();

            if (tempSpecialTreeView != null)
            {
                tempSpecialTreeView.Init(TreeManager.Instance.SpecialTreesSort[newLength - 1]);

                tempSpecialTreeView.SetColor((newLength - 1) % 2 == 0 ? evenColor : oddColor);
                listSpecialTreeViews.Add(tempSpecialTreeView);
            }
        }
        for (int i = 0; i < newLength; i++)
        {
            SpecialTreeViewItem specialTreeView = listSpecialTreeViews[i];
            RectTransform rect = specialTreeView.GetComponent<RectTransform>();
            Vector2 anchorPos = new Vector2(rect.anchoredPosition.x, -(totalSize + itemSize * i));
            rect.anchoredPosition = anchorPos;
            specialTreeView.Init(TreeManager.Instance.SpecialTreesSort[i]);

            specialTreeView.SetColor(i % 2 == 0 ? evenColor : oddColor);
        }
        totalSize += itemSize * listSpecialTreeViews.Count;
        content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalSize);
    }

    /// <summary>
    /// Compares each row's position, converted into this manager's local space, with the local y of
    /// the two markers. Rows above the top marker or below the bottom marker are deactivated and
    /// flagged, and the rest are reactivated.
    /// </summary>
    public void OnValueChanged()
    {
        foreach (SpecialTreeViewItem item in listSpecialTreeViews)
        {
            float checkPos = transform.InverseTransformPoint(item.transform.position).y;
            if (checkPos > topHidePos.localPosition.y)
            {
                item.gameObject.SetActive(false);
                item.hideByOptimize = true;
            }
            else if (checkPos < bottomHidePos.localPosition.y)
            {
                item.gameObject.SetActive(false);
                item.hideByOptimize = true;
            }
            else
            {
                item.gameObject.SetActive(true);
                item.hideByOptimize = false;
            }
        }
    }
    /// <summary>
    /// Appends a row bound to the tree and gives the tree the row's list index as its IndexShowUI.
    /// </summary>
    public void PushNewTreeUnlockable(Tree newUnlockableTree)
    {
        GameObject go = Instantiate(specialTreeViewPrefab, content);

        SpecialTreeViewItem specialTreeView = go.GetComponent<SpecialTreeViewItem>();
        if (specialTreeView != null)
        {

            newUnlockableTree.IndexShowUI = listSpecialTreeViews.Count;
            specialTreeView.Init(newUnlockableTree);
            listSpecialTreeViews.Add(specialTreeView);

        }
    }

    /// <summary>
    /// Needs at least one row in the list.
    /// </summary>
    public GameObject GetFirstTreeCardIcon()
    {
        return this.listSpecialTreeViews[0].GetButtonCard();
    }

    public GameObject GetFirstTreeDescriptionText()
    {
        return this.listSpecialTreeViews[0].GetDescriptionText();
    }

    /// <summary>
    /// Finds the row by tree reference, flashes it, then asks the scroll view to center on it.
    /// </summary>
    public void HightLight(Tree tree)
    {
        SpecialTreeViewItem item = listSpecialTreeViews.Find(view => view.Tree == tree);
        item.HighLight();
        RectTransform rect = item.GetComponent<RectTransform>(); ;
        scrollRect.CenterOnItem(rect);
    }
}
