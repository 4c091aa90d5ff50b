using UnityEngine;

/// <summary>
/// The board's two choosing modes: planting a new tree lights the free slots of the unlocked
/// plots, placing a boxed tree lights all their slots. The slot the player taps then reads the
/// tree from here.
/// </summary>
public class PlantManager : MonoBehaviour
{
    public static PlantManager instance;

    private PlantTree plantTree;
    private bool isHighlighting;
    private bool isHighlightPlace;

    public PlantTree PlantTree => plantTree;
    public bool IsHighlighting => isHighlighting;
    public bool IsHighlightPlace => isHighlightPlace;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A new planting of the tree waits for its slot.
    /// </summary>
    public void Highlight(Tree tree)
    {
        NormalPlace();
        plantTree = new PlantTree(tree);
        isHighlighting = true;
        foreach (var item in BoardView.instance.BoardItemViews)
        {
            if (item.UnLocked)
                item.HighLight();
        }
    }

    /// <summary>
    /// A boxed planting waits for its slot; a taken slot swaps its tree into the box.
    /// </summary>
    public void HighlightPlace(PlantTree plantTree)
    {
        Normal();
        this.plantTree = plantTree;
        isHighlightPlace = true;
        foreach (var item in BoardView.instance.BoardItemViews)
        {
            if (item.UnLocked)
                item.HighLightPlace();
        }
    }

    public void Normal()
    {
        isHighlighting = false;
        foreach (var item in BoardView.instance.BoardItemViews)
            item.Normal();
    }

    public void NormalPlace()
    {
        isHighlightPlace = false;
        foreach (var item in BoardView.instance.BoardItemViews)
            item.NormalPlace();
    }
}
