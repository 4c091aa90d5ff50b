/*
 * Points at the plant button. Activate adds a raycaster, puts the button's Canvas on the Tutorial
 * layer and places the description above it, and a click then completes the step. Half a second
 * later the plant-placing step is activated; DeActivate removes the listener, the raycaster and
 * the Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToOpenPlantMenuTutorialStep : TutorialStep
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
        // The button must already carry a Canvas; only the raycaster is added, on every
        // activation.
        plantButtonTrans.gameObject.AddComponent<GraphicRaycaster>();
        Canvas currentCanvas = plantButtonTrans.gameObject.GetComponent<Canvas>();
        currentCanvas.overrideSorting = true;
        currentCanvas.sortingLayerName = "Tutorial";
        currentCanvas.sortingOrder = 1;

        plantButtonTrans.gameObject.GetComponent<Button>().onClick.AddListener(Completed);
        Vector3 descriptionPos = transform.InverseTransformPoint(plantButtonTrans.transform.position);
        descriptionPos.x = descriptionContainerTrans.transform.localPosition.x;
        descriptionPos.y += descriptionContainerOffset;
        descriptionContainerTrans.transform.localPosition = descriptionPos;
    }

    private void Completed()
    {
        TutorialManager.instance.CompletedCurrentStep();
        // Completion runs first, so the current step is closed before TapHereToPlant is activated
        // 0.5 s later through TutorialManager.instance.
        TaskUtil.Schedule(TutorialManager.instance, () =>
        {
            TutorialManager.instance.Activate(TutorialType.TapHereToPlant);
        }, 0.5f);
    }

    public override void DeActivate()
    {
        plantButtonTrans.gameObject.GetComponent<Button>().onClick.RemoveListener(Completed);

        Canvas currentCanvas = plantButtonTrans.gameObject.GetComponent<Canvas>();
        DestroyImmediate(plantButtonTrans.gameObject.GetComponent<GraphicRaycaster>());
        DestroyImmediate(currentCanvas);
    }
    #endregion
}
