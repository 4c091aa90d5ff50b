/*
 * Shows the plant-menu prompt after the token reward. It turns on the tree and spin buttons,
 * announces this with an On_Button_Show event, then lifts the plant button above the overlay and
 * wires its click to finish the step. DeActivate removes the click hook, the raycaster and the
 * Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToOpenPlantMenuAfterGetMoreTokensTutorial : TutorialStep
{
    [SerializeField]
    private float descriptionContainerOffset = 100;

    [SerializeField]
    private RectTransform plantButtonTrans;

    [SerializeField]
    private RectTransform descriptionContainerTrans;

    #region Public API
    public override void Activate()
    {
        AnimationShow();
        // Both flags are set before the dispatch, so anything reacting to On_Button_Show sees the
        // new values.
        TutorialManager.instance.TreeButtonShow = true;
        TutorialManager.instance.SpinButtonShow = true;
        EventDispacher.Dispatch(EventName.On_Button_Show);

        plantButtonTrans.gameObject.AddComponent<GraphicRaycaster>();
        Canvas currentCanvas = plantButtonTrans.gameObject.GetComponent<Canvas>();
        currentCanvas.overrideSorting = true;
        currentCanvas.sortingLayerName = "Tutorial";
        currentCanvas.sortingOrder = 1;

        plantButtonTrans.gameObject.GetComponent<Button>().onClick.AddListener(Completed);
        Vector3 descriptionPos = transform.InverseTransformPoint(plantButtonTrans.transform.position);
        // The box keeps its own x and is placed descriptionContainerOffset (100 by default) above
        // the button's y, in this step's local space.
        descriptionPos.x = descriptionContainerTrans.transform.localPosition.x;
        descriptionPos.y += descriptionContainerOffset;
        descriptionContainerTrans.transform.localPosition = descriptionPos;
    }

    private void Completed()
    {
        TutorialManager.instance.CompletedCurrentStep();
    }

    public override void DeActivate()
    {
        plantButtonTrans.gameObject.GetComponent<Button>().onClick.RemoveListener(Completed);

        Canvas currentCanvas = plantButtonTrans.gameObject.GetComponent<Canvas>();
        // The Canvas is fetched before the raycaster is destroyed and is destroyed last.
        DestroyImmediate(plantButtonTrans.gameObject.GetComponent<GraphicRaycaster>());
        DestroyImmediate(currentCanvas);
    }
    #endregion
}
