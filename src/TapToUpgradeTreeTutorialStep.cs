/*
 * Highlights the tree upgrade in two phases. Activate lifts the first tree object from
 * TreeViewManager above the overlay and places the description over it; NextStep then also lifts
 * the first planted board tree and flags its PlantTreeView. Whether the step may show is a
 * PlayerPrefsX flag that SetDataShow sets and Completed clears. DeActivate strips the raycaster
 * and Canvas from whichever object still has a raycaster and resets the planted tree reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToUpgradeTreeTutorialStep : TutorialStep
{
    [SerializeField]
    private float descriptionContainerOffset = 100;

    /// <summary>
    /// Kept between calls so DeActivate can undo both Activate and NextStep; firstPlantTreeObj
    /// stays null unless NextStep ran.
    /// </summary>
    private GameObject firstTreeObj;
    private GameObject firstPlantTreeObj;

    [SerializeField]
    private RectTransform containerTrans;

    [SerializeField]
    private RectTransform tittleTextTrans;

    /// <summary>
    /// The persisted flag defaults to false here, so the step appears only after SetDataShow has
    /// stored true.
    /// </summary>
    private string keyShow = "Tap_To_Upgrade_Tree_Show_Key";

    private float minX, maxX;
    #region Public API
    public override void Activate()
    {
        AnimationShow();

        firstTreeObj = TreeViewManager.instance.GetFirstTreeObject();
        Vector3 descriptionPos = transform.InverseTransformPoint(firstTreeObj.transform.position);
        descriptionPos.x = containerTrans.transform.localPosition.x;
        descriptionPos.y += descriptionContainerOffset;
        // The box keeps its x and sits descriptionContainerOffset (100 by default) above the first
        // tree's y.
        containerTrans.transform.localPosition = descriptionPos;

        // The raycaster is added only when missing, and the object must already have a Canvas for
        // the sorting changes below.
        if (firstTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>() == null)
        {
            firstTreeObj.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        }

        Canvas currentCanvas = firstTreeObj.GetComponent<Canvas>();
        currentCanvas.overrideSorting = true;
        currentCanvas.sortingLayerName = "Tutorial";
        currentCanvas.sortingOrder = 1;

        // calculate tittle pos
        Vector3 leftPos = Camera.main.ViewportToWorldPoint(Vector3.zero);
        Vector3 localLeftPos = containerTrans.InverseTransformPoint(leftPos);
        minX = localLeftPos.x;

        Vector3 rightPos = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 localRightPos = containerTrans.InverseTransformPoint(rightPos);
        maxX = localRightPos.x;

        Vector3 tittlePos = tittleTextTrans.localPosition;
        // For example, with minX -300, maxX 300 and a 200-wide title, x is held between -200 and
        // 200.
        tittlePos.x = Mathf.Clamp(tittlePos.x, minX + tittleTextTrans.rect.width / 2f, maxX - tittleTextTrans.rect.width / 2f);
        tittleTextTrans.localPosition = tittlePos;
    }

    private void Completed()
    {
        // Stored false before completing, so CanShow blocks the step until SetDataShow is called
        // again.
        PlayerPrefsX.SetBool(keyShow, false);
        TutorialManager.instance.CompletedCurrentStep();
    }

    public override void NextStep()
    {
        // This second phase lifts the planted board tree with the same raycaster and Canvas
        // sorting used for the first tree.
        firstPlantTreeObj = BoardView.instance.FirstPlantTree.gameObject;
        firstPlantTreeObj.GetComponentInChildren<PlantTreeView>().bugTutorialShowByThis = true;
        if (firstPlantTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>() == null)
        {
            firstPlantTreeObj.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        }

        Canvas currentCanvas = firstPlantTreeObj.GetComponent<Canvas>();
        currentCanvas.overrideSorting = true;
        currentCanvas.sortingLayerName = "Tutorial";
        currentCanvas.sortingOrder = 1;
    }

    public override void DeActivate()
    {
        // Removal depends on the raycaster: an object without one keeps its Canvas.
        if (firstPlantTreeObj != null && firstPlantTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
        {
            DestroyImmediate(firstPlantTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>());
            DestroyImmediate(firstPlantTreeObj.GetComponent<Canvas>());
        }

        if (firstTreeObj != null && firstTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
        {
            DestroyImmediate(firstTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>());
            DestroyImmediate(firstTreeObj.GetComponent<Canvas>());
        }

        // Only a planted tree that NextStep lifted has its flag to clear.
        if (firstPlantTreeObj != null) firstPlantTreeObj.GetComponentInChildren<PlantTreeView>().bugTutorialShowByThis = false;
        // Reset so a later DeActivate without a preceding NextStep does not touch this tree again.
        firstPlantTreeObj = null;
    }

    public override bool CanShow()
    {
        return PlayerPrefsX.GetBool(keyShow, false);
    }

    public override void SetDataShow()
    {
        // Re-arms the step; CanShow then returns true until Completed stores false.
        PlayerPrefsX.SetBool(keyShow, true);
    }
    #endregion
}
