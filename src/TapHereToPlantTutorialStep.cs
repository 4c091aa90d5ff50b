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
        // Label sits tittleOffset above the anchor, at the container's own x.
        Vector3 pos = transform.InverseTransformPoint(anchorsTittlePos.transform.position);
        pos.x = containerTrans.transform.localPosition.x;
        pos.y += tittleOffset;
        containerTrans.transform.localPosition = pos;

        //Get the highest order of plant and attach to canvas 
        GameObject plant1 = TreeViewManager.instance.GetFirstTreeObject();
        // Needs an existing Canvas on the plant; only the raycaster is added.
        if (plant1.GetComponent<GraphicRaycaster>() == null)
        {
            plant1.AddComponent<GraphicRaycaster>();
        }
        Canvas canvas1 = plant1.GetComponent<Canvas>();
        canvas1.overrideSorting = true;
        canvas1.sortingLayerName = "Tutorial";
        canvas1.sortingOrder = 1;
    }
    public override void DeActivate()
    {
        //Remove the highest order of plant if it was set in tutorial class
        GameObject plant1 = TreeViewManager.instance.GetFirstTreeObject();
        GraphicRaycaster graphicRaycaster1 = plant1.GetComponent<GraphicRaycaster>();
        Canvas canvas1 = plant1.GetComponent<Canvas>();
        DestroyImmediate(graphicRaycaster1);
        DestroyImmediate(canvas1);
    }

	public override void Hide ()
	{
	}
    #endregion Par2
}
