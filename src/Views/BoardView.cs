using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scrolling board. It builds one plot view per BoardManager plot, from the floor (plot 0) up,
/// keeps the list of grown trees that the boosters act on, scrolls to a plot, and gives the
/// tutorial its anchors and its bug.
/// </summary>
public class BoardView : MonoBehaviour
{
    public static BoardView instance;

    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private BoardItemView boardItemViewPrefab;
    [SerializeField]
    private float moveDuration = 0.5f;

    private readonly List<BoardItemView> boardItemViews = new List<BoardItemView>();
    private readonly List<PlantTreeView> listPlantTreeViews = new List<PlantTreeView>();

    public ScrollRect mScrollRect => scrollRect;

    /// <summary>
    /// The plots, floor first.
    /// </summary>
    public List<BoardItemView> BoardItemViews => boardItemViews;

    /// <summary>
    /// Views of the grown trees on the board; a growing or boxed planting is not in it.
    /// </summary>
    public List<PlantTreeView> ListPlantTreeViews => listPlantTreeViews;

    public GameObject plantTreeWithBugForTutorial { get; private set; }
    public PlantTreeView plantTreeViewWithBugForTutorial { get; private set; }
    public PlantTreeView draggingPlantTreeView { get; set; }

    /// <summary>
    /// The tutorial plants on the floor plot, between its two markers.
    /// </summary>
    public Transform TopTutorialPos => boardItemViews[0].TopTutorialPos;
    public Transform BottomTutorialPos => boardItemViews[0].BottomTutorialPos;

    /// <summary>
    /// The first grown tree from the floor up, or null when none is grown.
    /// </summary>
    public PlantTreeView FirstPlantTree
    {
        get
        {
            foreach (var item in boardItemViews)
            {
                foreach (var slotView in item.itemSlotsView)
                {
                    if (listPlantTreeViews.Contains(slotView.plantTreeView)) return slotView.plantTreeView;
                }
            }
            return null;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        var items = BoardManager.Instance.BoardItems;
        var height = boardItemViewPrefab.GetComponent<RectTransform>().rect.height;
        for (int i = 0; i < items.Count; i++)
        {
            var view = Instantiate(boardItemViewPrefab, scrollRect.content);
            var rect = view.GetComponent<RectTransform>();
            // Plots stack upwards from the bottom edge of the content.
            rect.anchorMin = new Vector2(0.5f, 0f);
            rect.anchorMax = new Vector2(0.5f, 0f);
            rect.anchoredPosition = new Vector2(0f, height * (i + 0.5f));
            view.Init(items[i]);
            foreach (var slotView in view.itemSlotsView)
            {
                // An empty slot's tree view is told its slot too, so the board-wide events it
                // listens to find one.
                if (slotView.IsLock)
                    slotView.plantTreeView.SetData(slotView.slot);
                else if (!slotView.slot.PlantTree.Planting)
                    listPlantTreeViews.Add(slotView.plantTreeView);
            }
            boardItemViews.Add(view);
        }
        scrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height * items.Count);
        scrollRect.verticalNormalizedPosition = 0f;
        scrollRect.onValueChanged.AddListener(position => RefreshOptimize());
        RebuildOptimizeGroups();

        // The board stays still while the tutorial leads; the tutorial turns it back on.
        if (!TutorialManager.instance.TutorialDone)
            DisableScrollRect();

        // A bug tutorial that was armed but whose bug never landed (the game closed first) gets
        // its bug again.
        if (TutorialManager.instance.CanActivate(TutorialType.BugTutorial, true) &&
            !TutorialManager.instance.TutorialShow &&
            !listPlantTreeViews.Exists(view => view.slot.PlantTree.bug))
            MoveToFloorItemForTutorial();

        EventDispacher<string>.AddListener(EventName.On_Stop_Plant_Waitting, OnPlantGrown);
    }

    private void OnDestroy()
    {
        EventDispacher<string>.RemoveListener(EventName.On_Stop_Plant_Waitting, OnPlantGrown);
    }

    /// <summary>
    /// A planting that has just grown starts its bug countdown.
    /// </summary>
    private void OnPlantGrown(string key)
    {
        var view = listPlantTreeViews.Find(item =>
            item.slot.PlantTree.tree.Key == key && item.slot.PlantTree.seed == item.slot.PlantTree.tree.upgrader.seed);
        if (view != null)
            InvokeBug(view, false);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause && draggingPlantTreeView != null)
            draggingPlantTreeView.ApplyDataWhenPause();
    }

    public void EnableScrollRect()
    {
        scrollRect.enabled = true;
    }

    public void DisableScrollRect()
    {
        scrollRect.enabled = false;
    }

    /// <summary>
    /// After the board moved while its scroll was off (under the tab, in a tutorial), each plot
    /// checks again whether it is on screen.
    /// </summary>
    public void ResetDataWhenMove()
    {
        RefreshOptimize();
    }

    /// <summary>
    /// Scrolls the board so that the plot sits in the middle of the view, as far as the board
    /// allows.
    /// </summary>
    public void MoverToTarget(BoardItemView target)
    {
        var content = scrollRect.content;
        var from = content.anchoredPosition;
        scrollRect.CenterOnItem(target.GetComponent<RectTransform>());
        var to = content.anchoredPosition;
        content.anchoredPosition = from;
        content.DOKill();
        content.DOAnchorPos(to, moveDuration).SetEase(Ease.OutQuint).OnComplete(RefreshOptimize);
    }

    /// <summary>
    /// Locks the board and brings the plot into view for a tutorial step.
    /// </summary>
    public void MoveToItemForTutorial(BoardItemView target)
    {
        DisableScrollRect();
        MoverToTarget(target);
    }

    /// <summary>
    /// Brings the floor plot into view and, once there, a bug lands on its first grown tree: the
    /// bug that the bug tutorial explains.
    /// </summary>
    public void MoveToFloorItemForTutorial()
    {
        MoveToItemForTutorial(boardItemViews[0]);
        TaskUtil.Schedule(this, () =>
        {
            var view = FirstPlantTree;
            if (view != null)
                InvokeBug(view);
        }, moveDuration);
    }

    public void SetSlotWithBugForTutorial(BoardItemSlot slot, PlantTreeView plantTreeView)
    {
        plantTreeViewWithBugForTutorial = plantTreeView;
        foreach (var item in boardItemViews)
        {
            var slotView = item.itemSlotsView.Find(view => view.slot == slot);
            if (slotView != null)
                plantTreeWithBugForTutorial = slotView.gameObject;
        }
    }

    public void RunAnimBuffed()
    {
        foreach (var view in listPlantTreeViews)
            view.RunAnimBuffed();
    }

    public void StopAnimBuffed()
    {
        foreach (var view in listPlantTreeViews)
            view.StopAnimBuffed();
    }

    /// <summary>
    /// Plots unlock in order: a plot whose own terms are met still waits for the one below it.
    /// </summary>
    public bool CanUnlock(BoardItemView boardItemView)
    {
        int index = boardItemViews.IndexOf(boardItemView);
        return boardItemView.BoardItem.CanUnlock && (index <= 0 || boardItemViews[index - 1].UnLocked);
    }

    public void CheckShowUnlockAnim()
    {
        foreach (var item in boardItemViews)
            item.CheckShowUnlockAnim();
    }

    /// <summary>
    /// The bird's landing mark of the lowest plot whose mark is still above the bottom of the
    /// screen.
    /// </summary>
    public Transform GetSmallestItemNearBottomScreen()
    {
        float bottom = Camera.main.ViewportToWorldPoint(Vector3.zero).y;
        Transform smallest = null;
        foreach (var item in boardItemViews)
        {
            Transform target = item.BirdChilcFlyTargetPos;
            if (target.position.y >= bottom && (smallest == null || target.position.y < smallest.position.y))
                smallest = target;
        }
        return smallest;
    }

    /// <summary>
    /// When the bug notification falls due and no tree has a bug, one grown tree gets a bug with
    /// the configured chance.
    /// </summary>
    public void RandomPercentBugForNotification()
    {
        if (listPlantTreeViews.Count == 0 || listPlantTreeViews.Exists(view => view.slot.PlantTree.bug))
            return;
        if (Random.Range(0, 100) < GameConfigManager.Instance.PercentRandomBugIfNothingTreeHasBug)
            InvokeBug(listPlantTreeViews[Random.Range(0, listPlantTreeViews.Count)]);
    }

    /// <summary>
    /// Choosing where to plant: the tab goes down and the board shows the lowest unlocked plot
    /// with a free slot.
    /// </summary>
    public void ResizeWhenPlantTree()
    {
        Tab.instance.Close();
        var target = boardItemViews.Find(item => item.UnLocked && !item.IsFullSlot());
        if (target != null)
            MoverToTarget(target);
    }

    /// <summary>
    /// Called when a moved tree has landed: the plots rebuild their on-screen groups and the
    /// tab buttons stop waiting.
    /// </summary>
    public void ApplyNewOptimizeUIGroupItem()
    {
        RebuildOptimizeGroups();
        EventDispacher.Dispatch(EventName.On_Stop_Move_Tree);
    }

    private void RebuildOptimizeGroups()
    {
        foreach (var item in boardItemViews)
            item.ApplyNewOptimizeUIGroupItem();
    }

    private void RefreshOptimize()
    {
        foreach (var item in boardItemViews)
            item.GetComponentInChildren<UIOptimizeHolder>().Refresh();
    }

    /// <summary>
    /// A bug lands on the tree, or, with bug false, its bug countdown starts.
    /// </summary>
    private void InvokeBug(PlantTreeView view, bool bug = true)
    {
        EventDispacher<TreeBug>.Dispatch(EventName.On_Invoke_Bug, new TreeBug
        {
            key = view.slot.PlantTree.tree.Key,
            seed = view.slot.PlantTree.seed,
            bug = bug
        });
    }
}
