/*
 * Highlights the first tree object and the first planted board tree together for the x10 upgrade.
 * Both get a raycaster and have their Canvas moved onto the Tutorial layer, the description is
 * placed above the first tree, and the title is clamped to the screen. DeActivate queues the bug
 * tutorial, asks the board to move to its floor item, then removes the raycasters and Canvases and
 * clears the planted tree's flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToUpgradeX10TreeTutorialStep : TutorialStep
{
    [SerializeField]
    private float descriptionContainerOffset = 100;

    private GameObject firstTreeObj;
    private GameObject firstPlantTreeObj;

    [SerializeField]
    private RectTransform containerTrans;

    [SerializeField]
    private RectTransform tittleTextTrans;

    private float minX, maxX;
    #region Public API
    public override void Activate()
    {
        firstTreeObj = TreeViewManager.instance.GetFirstTreeObject();
        firstPlantTreeObj = BoardView.instance.FirstPlantTree.gameObject;
        // The flag on the planted tree's PlantTreeView is set here and cleared at the end of
        // DeActivate.
        firstPlantTreeObj.GetComponentInChildren<PlantTreeView>().bugTutorialShowByThis = true;
        // The box is placed from the first tree object, not the planted tree, and its x is left
        // unchanged.
        Vector3 descriptionPos = transform.InverseTransformPoint(firstTreeObj.transform.position);
        descriptionPos.x = containerTrans.transform.localPosition.x;
        descriptionPos.y += descriptionContainerOffset;
        containerTrans.transform.localPosition = descriptionPos;

        if (firstPlantTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>() == null)
        {
            firstPlantTreeObj.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        }

        Canvas currentCanvas = firstPlantTreeObj.GetComponent<Canvas>();
        currentCanvas.overrideSorting = true;
        currentCanvas.sortingLayerName = "Tutorial";
        currentCanvas.sortingOrder = 1;

        // Same rule as for the planted tree: the raycaster is added only if missing, and the
        // Canvas must already exist.
        if (firstTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>() == null)
        {
            firstTreeObj.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        }

        Canvas firstTreeCanvas = firstTreeObj.GetComponent<Canvas>();
        firstTreeCanvas.overrideSorting = true;
        firstTreeCanvas.sortingLayerName = "Tutorial";
        firstTreeCanvas.sortingOrder = 1;

        // calculate tittle pos
        Vector3 leftPos = Camera.main.ViewportToWorldPoint(Vector3.zero);
        Vector3 localLeftPos = containerTrans.InverseTransformPoint(leftPos);
        minX = localLeftPos.x;

        Vector3 rightPos = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 localRightPos = containerTrans.InverseTransformPoint(rightPos);
        maxX = localRightPos.x;

        Vector3 tittlePos = tittleTextTrans.localPosition;
        // For example, with minX -300, maxX 300 and a 200-wide title, a title at x -260 is pushed
        // to -200.
        tittlePos.x = Mathf.Clamp(tittlePos.x, minX + tittleTextTrans.rect.width / 2f, maxX - tittleTextTrans.rect.width / 2f);
        tittleTextTrans.localPosition = tittlePos;
    }

    public override void DeActivate()
    {
        // The bug tutorial is marked showable and the board move is requested before any highlight
        // is removed.
        TutorialManager.instance.SetTutorialStepDataShow(TutorialType.BugTutorial);
        BoardView.instance.MoveToFloorItemForTutorial();

        // Each object's Canvas is removed only while a raycaster is still on it.
        if (firstTreeObj != null && firstTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
        {
            DestroyImmediate(firstTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>());
            DestroyImmediate(firstTreeObj.GetComponent<Canvas>());
        }

        if (firstPlantTreeObj != null && firstPlantTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
        {
            DestroyImmediate(firstPlantTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>());
            DestroyImmediate(firstPlantTreeObj.GetComponent<Canvas>());
        }
        firstPlantTreeObj.GetComponentInChildren<PlantTreeView>().bugTutorialShowByThis = false;
    }
    #endregion
}
