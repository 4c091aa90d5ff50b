/*
 * Spotlights the first planted tree. The tree's own Canvas is moved onto the Tutorial sorting
 * layer so it draws and takes taps above the overlay, a description box is placed above it, and
 * the title is kept on screen. DeActivate undoes this by clearing the tree's flag and destroying
 * its raycaster and Canvas.
 */
using UnityEngine;

public class TapToGetMoreTokenTutorialStep : TutorialStep
{
    [SerializeField]
    private float offsetY = 1.5f;

    [SerializeField]
    private float offsetX = 1.5f;

    [SerializeField]
    private Transform container;

    [SerializeField]
    private RectTransform tittleTextTrans;

    private float minX, maxX;
    #region Public API
    public override void Activate()
    {
        OnActivate();
    }

    #endregion
    private void OnActivate()
    {
        AnimationShow();

        TutorialManager.instance.VideoButtonShow = true;

        var firstTreeObj = BoardView.instance.FirstPlantTree.gameObject;
        firstTreeObj.GetComponentInChildren<PlantTreeView>().bugTutorialShowByThis = true;
        // The tree's world position is turned into this step's local space, so offsetY lifts the
        // box in local units.
        var descriptionPos = transform.InverseTransformPoint(firstTreeObj.transform.position);
        descriptionPos.y += offsetY;
        container.transform.localPosition = descriptionPos;

        // The raycaster is added only when missing, so repeated activations do not stack them; the
        // tree must already carry a Canvas for the sorting changes below.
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
        // The viewport corners (0,0) and (1,1), mapped into the container's space, give the
        // screen's left and right edges.
        Vector3 localLeftPos = container.InverseTransformPoint(leftPos);
        minX = localLeftPos.x;

        Vector3 rightPos = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 localRightPos = container.InverseTransformPoint(rightPos);
        maxX = localRightPos.x;

        Vector3 tittlePos = tittleTextTrans.localPosition;
        // Clamping by half the title's width keeps both of its edges on screen; for example, with
        // minX -300, maxX 300 and a width of 200, x is held between -200 and 200.
        tittlePos.x = Mathf.Clamp(tittlePos.x, minX + tittleTextTrans.rect.width / 2f, maxX - tittleTextTrans.rect.width / 2f);
        tittleTextTrans.localPosition = tittlePos;
    }

    public override void DeActivate()
    {
        var firstTreeObj = BoardView.instance.FirstPlantTree.gameObject;
        firstTreeObj.GetComponentInChildren<PlantTreeView>().bugTutorialShowByThis = false;
        if (firstTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
        {
            DestroyImmediate(firstTreeObj.GetComponent<UnityEngine.UI.GraphicRaycaster>());
        }
        // The raycaster goes before the Canvas, and DestroyImmediate removes both within this call
        // rather than at the end of the frame.
        DestroyImmediate(firstTreeObj.GetComponent<Canvas>());
    }
}
