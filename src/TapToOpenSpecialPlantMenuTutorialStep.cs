/*
 * Runs a one-time prompt on the special-plant button, with its shown state kept in PlayerPrefsX
 * under showKey. Activate lifts the button above the overlay, wires its click, positions the
 * description and clamps the title to the screen. A click clears TutorialManager's waiting flag,
 * completes the step and activates the special-plant description after 0.5 s. DeActivate records
 * the step as shown and removes the listener, the raycaster and the Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToOpenSpecialPlantMenuTutorialStep : TutorialStep
{
    [SerializeField]
    private float descriptionContainerOffset = 100;
    [SerializeField]
    private RectTransform specialPlantButtonTrans;

    [SerializeField]
    private RectTransform containerTrans;

    [SerializeField]
    private RectTransform tittleTextTrans;

    /// <summary>
    /// Persisted flag: while the key is absent it reads as true, and it turns false once DeActivate
    /// writes it.
    /// </summary>
    private string showKey = "Tap_To_Open_Special_Plant_Menu_Key";

    private float minX, maxX;

    #region Public API

    public override void Activate()
    {
        AnimationShow();

        specialPlantButtonTrans.gameObject.AddComponent<GraphicRaycaster>();
        Canvas currentCanvas = specialPlantButtonTrans.gameObject.GetComponent<Canvas>();
        currentCanvas.overrideSorting = true;
        currentCanvas.sortingLayerName = "Tutorial";
        currentCanvas.sortingOrder = 1;

        specialPlantButtonTrans.gameObject.GetComponent<Button>().onClick.AddListener(Completed);
        Vector3 descriptionPos = transform.InverseTransformPoint(specialPlantButtonTrans.transform.position);
        descriptionPos.x = containerTrans.transform.localPosition.x;
        // The box keeps its x and is raised descriptionContainerOffset above the button's y.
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
        // For example, with minX -400, maxX 400 and a 300-wide title, x is held in [-250, 250] so
        // neither edge leaves the screen.
        tittlePos.x = Mathf.Clamp(tittlePos.x, minX + tittleTextTrans.rect.width / 2f, maxX - tittleTextTrans.rect.width / 2f);
        tittleTextTrans.localPosition = tittlePos;
    }

    private void Completed()
    {
        // Cleared first, so the flag is already false when CompletedCurrentStep runs.
        TutorialManager.WaittingToShowTapToOpenSpecialPlant = false;
        TutorialManager.instance.CompletedCurrentStep();
        TaskUtil.Schedule(TutorialManager.instance, () =>
        {
            TutorialManager.instance.Activate(TutorialType.SpecialPlantDescription);
        }, 0.5f);
    }

    public override bool CanShow()
    {
        // The default of true lets the step show while no value is stored; after DeActivate stores
        // false, it stays hidden for as long as that value remains.
        return PlayerPrefsX.GetBool(showKey, true);
    }

    public override void DeActivate()
    {
        // This is written on every deactivation, so the prompt counts as shown even if the button
        // was never clicked.
        PlayerPrefsX.SetBool(showKey, false);

        specialPlantButtonTrans.gameObject.GetComponent<Button>().onClick.RemoveListener(Completed);

        GraphicRaycaster currentGraphicRaycaster = specialPlantButtonTrans.gameObject.GetComponent<GraphicRaycaster>();
        Canvas currentCanvas = specialPlantButtonTrans.gameObject.GetComponent<Canvas>();

        DestroyImmediate(currentGraphicRaycaster);
        DestroyImmediate(currentCanvas);
    }

    public override void Hide()
    {
        base.Hide();
    }
    #endregion
}
