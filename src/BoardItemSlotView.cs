/*
 * View for one planting slot, bound to a BoardItemSlot through Init. IsLock reads the slot's
 * Looked flag, and plantTreeView gets slot data at Init only when that flag is false. A click is
 * routed by PlantManager's mode. In place mode, the selected tree moves from the box into this
 * slot, and a tree already shown here is pushed back to the box first. In highlight mode, a new
 * tree is planted only where IsLock is true. Theme changes swap the plant-here sprite between day
 * and night versions.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoardItemSlotView : MonoBehaviour
{
    [SerializeField]
    private GameObject plantButton;

    [SerializeField]
    private Image plantHereImage;

    [SerializeField]
    private Sprite plantDaySprite;

    [SerializeField]
    private Sprite plantNightSprite;
    
    public bool IsLock {get {return slot.Looked; }}
    
    public PlantTreeView plantTreeView;

    public BoardItemSlot slot;

    private BoardItem boardItem;

    private void Start()
    {
        EventDispacher<int>.AddListener(EventName.Theme_Changed, OnThemeChanged);
    }

    private void OnDestroy()
    {
        EventDispacher<int>.RemoveListener(EventName.Theme_Changed, OnThemeChanged);
    }

    public void Init(BoardItemSlot slot)
    {
        this.slot = slot;
        if (this.slot == null)
        {
            Debug.LogError("slot null");
        }
        // Init hides the plant button, disables the slot's own Image when IsLock is true, and
        // finally applies the current theme sprite.
        plantButton.SetActive(false);

        if (IsLock)
        {
            this.GetComponent<Image>().enabled = false;
        }
        else
        {
            plantTreeView.SetData(this.slot);
        }
        plantTreeView.looked = IsLock;
        
        OnThemeChanged(GameSetting.CurrentTheme);
    }

    public void OnThemeChanged(int newTheme)
    {
        if (newTheme == 0)
        {
            plantHereImage.sprite = plantDaySprite;
        }
        else if (newTheme == 1)
        {
            plantHereImage.sprite = plantNightSprite;
        }
    }
    
    public void HighLight()
    {
        plantButton.SetActive(true);
    }

    public void Normal()
    {
        plantButton.SetActive(false);
    }

    public void HighLightPlace()
    {
        plantButton.SetActive(true);
        if (!IsLock)
        {
            // In place mode an unlocked slot hides its plant-here image by setting alpha to 0;
            // NormalPlace sets it back to 1.
            var a = plantHereImage.color;
            a.a = 0;
            plantHereImage.color = a;
        }
    }

    public void NormalPlace()
    {
        if (!IsLock)
        {
            var a = plantHereImage.color;
            a.a = 1;
            plantHereImage.color = a;
        }

        plantButton.SetActive(false);
    }

    public void OnPlantClick()
    {
        if (PlantManager.instance.IsHighlightPlace)
        {
            PlaceNewTree();
        }
        else if (PlantManager.instance.IsHighlighting)
        {
            // In plain highlight mode only slots whose IsLock is true accept a new tree.
            if (IsLock)
            {
                PlantNewTree();
            }
        }
    }

    private void PlaceNewTree()
    {
        SoundManager.instance.PlaySoundButton();
        // When IsLock is false, the tree already in plantTreeView is pushed to the box before the
        // new one is added.
        if (!IsLock)
        {
            plantTreeView.PushPlantTreeToBox();
        }


        var plantTree = PlantManager.instance.PlantTree;
        slot.AddTree(plantTree);
        plantTreeView.SetData(slot);
        plantTreeView.InitBugTimer();
        // The Contains check keeps repeated placements from adding the same view to BoardView's
        // list twice.
        if (!BoardView.instance.ListPlantTreeViews.Contains(plantTreeView))
        {
            BoardView.instance.ListPlantTreeViews.Add(plantTreeView);
        }

        this.GetComponent<Image>().enabled = true;

        var a = plantHereImage.color;
        a.a = 1;
        plantHereImage.color = a;


        plantButton.SetActive(false);
        PlantManager.instance.NormalPlace();
        // The tree leaves the box only after the slot, its view and place mode have all been
        // updated.
        BoxTreeManager.Instance.RemovePlantTreeFromBox(plantTree);
    }

    private void PlantNewTree()
    {
        SoundManager.instance.PlaySoundButton();
        var plantTree = PlantManager.instance.PlantTree;

        // The tree's Key is dispatched before AddTree, so listeners hear of the planting before
        // the slot changes.
        EventDispacher<string>.Dispatch(EventName.On_Start_Plant_Waitting, plantTree.tree.Key);

        slot.AddTree(plantTree);
        plantTreeView.SetData(slot);

        this.GetComponent<Image>().enabled = true;


        plantButton.SetActive(false);
        PlantManager.instance.Normal();

        var tutorialManager = TutorialManager.instance;

        // If the slot-select tutorial is active, it is closed and the token tutorial is flagged to
        // show next.
        if (tutorialManager.CanActivate(TutorialType.TapToSelectSlotToPlant, false, false))
        {
            tutorialManager.Deactivate(TutorialType.TapToSelectSlotToPlant);
			TutorialManager.WaittingToShowTapToGetMoreTokens = true;
        }
    }

}
