/*
 * Shows one stored PlantTree as a row of the box tree list. Init binds the tree and UpdateUI fills
 * in the icon, name and level. The place button highlights a board spot for that tree and closes
 * the list.
 */
using SimpleInputNamespace;
using UnityEngine;
using UnityEngine.UI;

public class BoxTreeItemView : MonoBehaviour
{
    [SerializeField] private Image thisImage;
    [SerializeField] private Image icon;
    [SerializeField] private Text nameText;
    [SerializeField] private Text level;
    [SerializeField] private GameObject container;

    private PlantTree planttree;

    public PlantTree PlantTree => planttree;

    public void Init(PlantTree planttree)
    {
        this.planttree = planttree;
        UpdateUI();
    }

    public void UpdateUI()
    {
        if (planttree != null && planttree.tree != null)
        {
            // If the stored seed matches the upgrader's seed, the current level is shown, and
            // otherwise the max level. The same test picks both the icon and the level text.
            icon.sprite = planttree.seed == planttree.tree.upgrader.seed
                ? planttree.tree.Icon(planttree.tree.upgrader.CurrentLevel)
                : planttree.tree.Icon(planttree.tree.upgrader.maxLevel);

            nameText.text = planttree.tree.Name;
            level.text = planttree.seed == planttree.tree.upgrader.seed
                ? "<color=#FFCA7E> Lv.</color>" + planttree.tree.upgrader.CurrentLevel
                : "<color=#FFCA7E> Lv.</color>" + planttree.tree.upgrader.maxLevel;
        }
    }

    public void OnPlaceButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
        PlantManager.instance.HighlightPlace(planttree);
        BoxTreeUIManager.instance.Close();
    }

    /// <summary>
    /// Toggles only the inner container, so the row object itself stays active.
    /// </summary>
    public void Optimize(bool show)
    {
        if (show)
        {
            container.SetActive(true);
        }
        else
        {
            container.SetActive(false);
        }
    }
    public void SetColor(Color c)
    {
        thisImage.color = c;
    }
}
