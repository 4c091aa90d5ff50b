/*
 * Highlights the booster button. Activate raises the button's Canvas onto the Tutorial layer, adds
 * a raycaster, hooks Completed to its click, places the description above it and clamps the title
 * inside the screen. A click completes the current step; DeActivate unhooks the listener and
 * destroys the raycaster and Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToOpenBoosterMenuTutorialStep : TutorialStep
{
    [SerializeField]
    private float descriptionContainerOffset = 75;

    [SerializeField]
    private RectTransform boosterButtonTrans;

    [SerializeField]
    private RectTransform containerTrans;

    [SerializeField]
    private RectTransform tittleTextTrans;

    private float minX, maxX;

    #region Public API

    public override void Activate()
    {
        AnimationShow();

        // The raycaster is added on every activation, and the button must already have the Canvas
        // fetched on the next line.
        boosterButtonTrans.gameObject.AddComponent<GraphicRaycaster>();
        Canvas currentCanvas = boosterButtonTrans.gameObject.GetComponent<Canvas>();
        currentCanvas.overrideSorting = true;
        currentCanvas.sortingLayerName = "Tutorial";
        currentCanvas.sortingOrder = 1;

        // The listener added here is removed in DeActivate, so each activation must be paired with
        // a deactivation to keep listeners from piling up.
        boosterButtonTrans.gameObject.GetComponent<Button>().onClick.AddListener(Completed);
        Vector3 descriptionPos = transform.InverseTransformPoint(boosterButtonTrans.transform.position);
        // Only y follows the button: x keeps the container's current local x, and the box sits
        // descriptionContainerOffset (75 by default) above the button.
        descriptionPos.x = containerTrans.transform.localPosition.x;
        descriptionPos.y += descriptionContainerOffset;
        containerTrans.transform.localPosition = descriptionPos;

        //calculate tittle pos
        Vector3 leftPos = Camera.main.ViewportToWorldPoint(Vector3.zero);
        Vector3 localLeftPos = containerTrans.InverseTransformPoint(leftPos);
        minX = localLeftPos.x;

        Vector3 rightPos = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 localRightPos = containerTrans.InverseTransformPoint(rightPos);
        maxX = localRightPos.x;

        Vector3 tittlePos = tittleTextTrans.localPosition;
        tittlePos.x = Mathf.Clamp(tittlePos.x, minX + tittleTextTrans.rect.width / 2f, maxX - tittleTextTrans.rect.width / 2f);
        tittleTextTrans.localPosition = tittlePos;
    }

    private void Completed()
    {
        TutorialManager.instance.CompletedCurrentStep();
    }

    public override void DeActivate()
    {
        boosterButtonTrans.gameObject.GetComponent<Button>().onClick.RemoveListener(Completed);

        GraphicRaycaster currentGraphicRaycaster = boosterButtonTrans.gameObject.GetComponent<GraphicRaycaster>();
        Canvas currentCanvas = boosterButtonTrans.gameObject.GetComponent<Canvas>();

        // Without its override Canvas, the button draws and sorts with its parent canvas again.
        DestroyImmediate(currentGraphicRaycaster);
        DestroyImmediate(currentCanvas);
    }
    #endregion
}
