using LorleRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mover mode: while it is on (its button toggles it), a tree is dragged instead of tapped. A
/// tree dropped on another slot of an unlocked plot moves there, or swaps with the tree there; a
/// tree dropped on the box button goes into the box; anywhere else it flies back.
/// </summary>
public class PlantTreeMover : MonoBehaviour
{
    public static PlantTreeMover Instance { get; private set; }

    public bool isMover;

    [SerializeField]
    private Button moverButton;
    [SerializeField]
    private GameObject moverModeObj;

    private Vector3 dragOffset;

    private void Awake()
    {
        Instance = this;
        moverButton.onClick.AddListener(OnMoverButtonClick);
        moverModeObj.SetActive(isMover);
    }

    /// <summary>
    /// Turns mover mode on or off; not during the tutorial or a drag. The banner stays down while
    /// the mode is on.
    /// </summary>
    private void OnMoverButtonClick()
    {
        if (!TutorialManager.instance.TutorialDone || BoardView.instance.draggingPlantTreeView != null)
            return;
        SoundManager.instance.PlaySoundButton();
        isMover = !isMover;
        moverModeObj.SetActive(isMover);
        if (isMover)
        {
            if (Tab.instance.tabState != Tab.TabState.Hide)
                Tab.instance.Close();
            PlantManager.instance.Normal();
            PlantManager.instance.NormalPlace();
            LongPress.instance.Hide();
            AdsGameManager.Instance.HideBanner();
        }
        else
        {
            AdsGameManager.Instance.ShowBanner();
        }
    }

    /// <summary>
    /// The tree keeps its offset from the finger while it is dragged.
    /// </summary>
    public void BeginDrag(PlantTree plantTree, Vector2 position)
    {
        var view = BoardView.instance.ListPlantTreeViews.Find(item => item.slot.PlantTree == plantTree);
        dragOffset = view.transform.position - (Vector3)position;
        EventDispacher.Dispatch(EventName.On_Start_Move_Tree);
    }

    /// <summary>
    /// Follows the finger; the box button grows while the finger is over it.
    /// </summary>
    public void Drag(PlantTreeView plantTreeView, Vector2 position)
    {
        var target = (Vector3)position + dragOffset;
        target.z = plantTreeView.transform.position.z;
        plantTreeView.transform.position = target;

        var box = BoxTreeButton.instance;
        if (box != null)
        {
            bool over = Contains(box.GetComponent<RectTransform>(), position);
            if (over && !box.Showing)
                box.Show();
            else if (!over && box.Showing)
                box.Hide();
        }
    }

    public void EndDrag(PlantTreeView plantTreeView)
    {
        var from = plantTreeView.GetComponentInParent<BoardItemSlotView>();
        // Dropped on the box button: the tree went into the box and its slot is empty now.
        if (plantTreeView.slot.Looked)
        {
            from.GetComponent<Image>().enabled = false;
            EventDispacher.Dispatch(EventName.On_Stop_Move_Tree);
            return;
        }

        var to = SlotUnder(plantTreeView.transform.position, from);
        if (to == null)
        {
            plantTreeView.ApplyNewData(from.transform, true);
            return;
        }

        var other = to.plantTreeView;
        bool empty = to.IsLock;
        // ApplyNewData gives the target slot a new BoardItemSlot holding this tree, in the view
        // and in BoardManager; the view's own slot field is set here.
        plantTreeView.ApplyNewData(to.transform);
        if (empty)
        {
            // The target's empty tree view takes the emptied slot.
            var index = BoardManager.Instance.GetBoardItemSlotIndex(from.slot);
            var emptySlot = new BoardItemSlot(from.slot.Index);
            BoardManager.Instance.BoardItems[index.boardItemIndex].Slots[index.BoardItemSlotIndex] = emptySlot;
            from.slot = emptySlot;
            from.plantTreeView = other;
            other.transform.SetParent(from.transform);
            other.transform.SetAsFirstSibling();
            other.transform.localPosition = Vector3.zero;
            other.SetData(emptySlot);
            from.GetComponent<Image>().enabled = false;
            to.GetComponent<Image>().enabled = true;
        }
        else
        {
            other.ApplyNewData(from.transform);
            other.slot = from.slot;
        }
        plantTreeView.slot = to.slot;
    }

    /// <summary>
    /// The slot of an unlocked plot under the point, other than the one the tree came from; a
    /// slot whose tree is still growing takes no other.
    /// </summary>
    private BoardItemSlotView SlotUnder(Vector3 position, BoardItemSlotView from)
    {
        foreach (var item in BoardView.instance.BoardItemViews)
        {
            if (!item.UnLocked) continue;
            foreach (var slotView in item.itemSlotsView)
            {
                if (slotView != from && Contains(slotView.GetComponent<RectTransform>(), position) &&
                    (slotView.IsLock || !slotView.slot.PlantTree.Planting))
                    return slotView;
            }
        }
        return null;
    }

    private static bool Contains(RectTransform rect, Vector3 worldPosition)
    {
        return rect.rect.Contains(rect.InverseTransformPoint(worldPosition));
    }
}
