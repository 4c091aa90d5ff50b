/*
 * Places a title container above an anchor and lifts the first tree from TreeViewManager onto the
 * Tutorial sorting layer, so it can be tapped above the backdrop. DeActivate looks that tree up
 * again and strips its raycaster and Canvas, while Hide leaves both in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapHereToPlantTutorialStep : TutorialStep
{
    #region Par1

    [SerializeField] private Transform anchorsTittlePos;
    [SerializeField] private Transform containerTrans;

    [SerializeField] private float tittleOffset = 175;
    #endregion Par1

    #region Par2
    public override void Activate()
    {
        AnimationShow();
        Vector3 pos = transform.InverseTransformPoint(anchorsTittlePos.transform.position);
        pos.x = containerTrans.transform.localPosition.x;
        pos.y += tittleOffset;
        containerTrans.transform.localPosition = pos;

        //Get the highest order of plant and attach to canvas 
        GameObject firstTree = TreeViewManager.instance.GetFirstTreeObject();
        // Adding a GraphicRaycaster also adds the Canvas it requires, so the GetComponent below
        // finds one either way.
        if (firstTree.GetComponent<GraphicRaycaster>() == null)
        {
            firstTree.AddComponent<GraphicRaycaster>();
        }
        Canvas canvas = firstTree.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "Tutorial";
        canvas.sortingOrder = 1;
    }
    public override void DeActivate()
    {
        //Remove the highest order of plant if it was set in tutorial class
        GameObject firstTree = TreeViewManager.instance.GetFirstTreeObject();
        GraphicRaycaster graphicRaycaster = firstTree.GetComponent<GraphicRaycaster>();
        Canvas canvas = firstTree.GetComponent<Canvas>();
        // The raycaster goes first because Unity will not remove a Canvas while a component that
        // requires it is still attached.
        DestroyImmediate(graphicRaycaster);
        DestroyImmediate(canvas);
    }

	public override void Hide ()
	{
	}
    #endregion Par2
}
