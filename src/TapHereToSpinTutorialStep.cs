/*
 * Highlights the spin button. Activate gives it a raycaster and Canvas on the Tutorial layer,
 * hooks its click to Completed, places the title container above it and keeps both titles inside
 * the camera's width. A click marks the special plant step as waiting and ends this step.
 * DeActivate then turns on the special button flag, unhooks the click and removes the added
 * components.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapHereToSpinTutorialStep : TutorialStep
{
    #region Par1
    [SerializeField] private float offset = 100;
    [SerializeField] private RectTransform tittle1Trans;
    [SerializeField] private RectTransform tittle2Trans;
    [SerializeField] private Transform containerTrans;
    [SerializeField] private Transform spinButton;

    private float minX;
    private float maxX;

    #endregion Par1

    #region Par2

    public override void Activate()
    {
        AnimationShow();
        // AddComponent runs unconditionally; the Canvas that GraphicRaycaster requires comes with
        // it, and the next line relies on that.
        spinButton.gameObject.AddComponent<GraphicRaycaster>();

        Canvas canvas = spinButton.gameObject.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "Tutorial";
        canvas.sortingOrder = 1;
        spinButton.gameObject.GetComponent<Button>().onClick.AddListener(Completed);

        //Set the position for the canvas
        Vector3 pos = transform.InverseTransformPoint(spinButton.transform.position);
        pos.x = containerTrans.transform.localPosition.x;
        // Example: with offset 100 and the button at local y -300, the container sits at y -200
        // and keeps its own x.
        pos.y += offset;
        containerTrans.transform.localPosition = pos;

        //Camera topLeft
        Vector3 screenCameraTopLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
        Vector3 positionTopLeft = containerTrans.InverseTransformPoint(screenCameraTopLeft);
        minX = positionTopLeft.x;//Get the left position

        //Camera bottomRight
        Vector3 screenCameraBottomRight = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 positionBottomRight = containerTrans.InverseTransformPoint(screenCameraBottomRight);
        maxX = positionBottomRight.x;

        //Make sure the position is not out of screen
        pos = tittle1Trans.localPosition;
        pos.x = Mathf.Clamp(pos.x, minX + tittle1Trans.rect.width / 2.0f, maxX - tittle1Trans.rect.width / 2.0f);
        tittle1Trans.localPosition = pos;

        pos = tittle2Trans.localPosition;
        pos.x = Mathf.Clamp(pos.x, minX + tittle2Trans.rect.width / 2.0f, maxX - tittle2Trans.rect.width / 2.0f);
        tittle2Trans.localPosition = pos;
    }

    private void Completed()
    {
        // Set before the step ends because Deactivate clears TutorialShow. TutorialManager.Start
        // opens TapToOpenSpecialPlantMenu when TutorialShow is false and this flag is true.
        TutorialManager.WaittingToShowTapToOpenSpecialPlant = true;
        TutorialManager.instance.CompletedCurrentStep();
    }


    public override void DeActivate()
    {
        TutorialManager.instance.SpecialButtonShow = true;
        EventDispacher.Dispatch(EventName.On_Button_Show);
        spinButton.gameObject.GetComponent<Button>().onClick.RemoveListener(Completed);
        GraphicRaycaster graphicRaycaster = spinButton.gameObject.GetComponent<GraphicRaycaster>();
        Canvas canvas = spinButton.gameObject.GetComponent<Canvas>();
        DestroyImmediate(graphicRaycaster);
        DestroyImmediate(canvas);
    }


    /// <summary>
    /// This override is empty, so hiding leaves the listener, raycaster and Canvas on the spin
    /// button.
    /// </summary>
    public override void Hide()
    {
    }
    #endregion Par2
}
