/*
 * Guides the player to the spin button. Activate raises the button's Canvas onto the Tutorial
 * layer with a raycaster so it draws and receives clicks above the overlay, hooks Completed,
 * places the description container above it and keeps the title inside the screen edges. A click
 * completes the step and, 0.5 s later, activates the tap-here-to-spin step; DeActivate unhooks the
 * click and destroys the raycaster and Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToOpenSpinMenuTutorialStep : TutorialStep
{
    [SerializeField]
    private float descriptionContainerOffset = 100;
    [SerializeField]
    private RectTransform spinButtonTrans;

    [SerializeField]
    private RectTransform containerTrans;

    [SerializeField]
    private RectTransform tittleTextTrans;

    private float minX, maxX;

    #region Public API

    public override void Activate()
    {
        AnimationShow();

        // The raycaster is added on every activation; the button must already have a Canvas.
        spinButtonTrans.gameObject.AddComponent<GraphicRaycaster>();
        Canvas currentCanvas = spinButtonTrans.gameObject.GetComponent<Canvas>();
        currentCanvas.overrideSorting = true;
        currentCanvas.sortingLayerName = "Tutorial";
        currentCanvas.sortingOrder = 1;

        spinButtonTrans.gameObject.GetComponent<Button>().onClick.AddListener(Completed);
        Vector3 descriptionPos = transform.InverseTransformPoint(spinButtonTrans.transform.position);
        // x stays where the container already is; only y tracks the button, raised by
        // descriptionContainerOffset.
        descriptionPos.x = containerTrans.transform.localPosition.x;
        descriptionPos.y += descriptionContainerOffset;
        containerTrans.transform.localPosition = descriptionPos;

        //calculate tittle pos
        Vector3 leftPos = Camera.main.ViewportToWorldPoint(Vector3.zero);
        // The edges are measured in containerTrans's local space, so the clamp below uses the
        // title's own units only when containerTrans is the title's parent.
        Vector3 localLeftPos = containerTrans.InverseTransformPoint(leftPos);
        minX = localLeftPos.x;

        Vector3 rightPos = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 localRightPos = containerTrans.InverseTransformPoint(rightPos);
        maxX = localRightPos.x;

        Vector3 tittlePos = tittleTextTrans.localPosition;
        // For example, with minX -300, maxX 300 and a 100-wide title, a title at x 280 is pulled
        // back to 250.
        tittlePos.x = Mathf.Clamp(tittlePos.x, minX + tittleTextTrans.rect.width / 2f, maxX - tittleTextTrans.rect.width / 2f);
        tittleTextTrans.localPosition = tittlePos;
    }

    private void Completed()
    {
        TutorialManager.instance.CompletedCurrentStep();
        // The step is closed before the follow-up is queued, and TutorialManager.instance owns the
        // 0.5 s delay.
        TaskUtil.Schedule(TutorialManager.instance, () =>
        {
            TutorialManager.instance.Activate(TutorialType.TapHereToSpin);
        }, 0.5f);
    }

    public override void DeActivate()
    {
        spinButtonTrans.gameObject.GetComponent<Button>().onClick.RemoveListener(Completed);

        GraphicRaycaster currentGraphicRaycaster = spinButtonTrans.gameObject.GetComponent<GraphicRaycaster>();
        Canvas currentCanvas = spinButtonTrans.gameObject.GetComponent<Canvas>();

        DestroyImmediate(currentGraphicRaycaster);
        DestroyImmediate(currentCanvas);
    }

    /// <summary>
    /// Adds nothing beyond the base Hide.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
    }
    #endregion
}
