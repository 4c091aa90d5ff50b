/*
 * Highlights the miracle rain booster. Activate hooks its button to Completed, lifts it onto the
 * Tutorial layer, places the title above it within the camera's width and disables items through
 * PowerUpViewManager. Completed ends this step and opens LookYourBoosterIsActive. DeActivate
 * undoes each change and records the step as shown, while Hide undoes only the button changes and
 * leaves the show key as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToActiveBoosterTutorialStep : TutorialStep
{
    #region Par1

    [SerializeField] private Transform miracleRainTrans;
    [SerializeField] private Transform containerTrans;

    [SerializeField] private RectTransform tittleTrans;

    [SerializeField] private float offset = 100;

    private float minX;
    private float maxX;

    private string showKey = "Tap_To_Active_Booster_Show_Key";

    #endregion Par1
    #region Par2


    public override bool CanShow()
    {
        // Defaults to true, so the step counts as showable until DeActivate writes false.
        return PlayerPrefsX.GetBool(showKey, true);
    }

    public override void Activate()
    {
        AnimationShow();

        miracleRainTrans.GetComponent<Button>().onClick.AddListener(Completed);
        miracleRainTrans.gameObject.AddComponent<GraphicRaycaster>();

        Canvas canvas = miracleRainTrans.gameObject.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "Tutorial";
        canvas.sortingOrder = 1;

        //Set the position for the canvas
        Vector3 pos = transform.InverseTransformPoint(miracleRainTrans.position);
        // Unlike the other steps, x also follows the booster here, because the whole converted
        // point is used.
        pos.y += offset;
        containerTrans.localPosition = pos;

        //Camera topLeft
        Vector3 screenCameraTopLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
        Vector3 positionTopLeft = containerTrans.InverseTransformPoint(screenCameraTopLeft);
        minX = positionTopLeft.x;//Get the left position

        //Camera bottomRight
        Vector3 screenCameraBottomRight = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 positionBottomRight = containerTrans.InverseTransformPoint(screenCameraBottomRight);
        maxX = positionBottomRight.x;

        //Make sure the position is not out of screen
        pos = tittleTrans.localPosition;
        // The range shrinks by half the title's width on each side, so the title's edges, not just
        // its centre, stay between minX and maxX.
        pos.x = Mathf.Clamp(pos.x, minX + tittleTrans.rect.width / 2, maxX - tittleTrans.rect.width / 2);
        tittleTrans.localPosition = pos;

        PowerUpViewManager.instance.DisableItemByTutorial();
    }
    
    private void Completed()
    {
        TutorialManager.instance.CompletedCurrentStep();
        TutorialManager.instance.Activate(TutorialType.LookYourBoosterIsActive);
    }

    public override void DeActivate()
    {
        // Pairs with DisableItemByTutorial in Activate.
        PowerUpViewManager.instance.EnableItemByTutorial();
        PlayerPrefsX.SetBool(showKey, false);
        miracleRainTrans.GetComponent<Button>().onClick.RemoveListener(Completed);
        GraphicRaycaster graphicRaycaster = miracleRainTrans.gameObject.GetComponent<GraphicRaycaster>();
        Canvas canvas = miracleRainTrans.gameObject.GetComponent<Canvas>();
        DestroyImmediate(graphicRaycaster);
        DestroyImmediate(canvas);
    }

	public override void Hide()
	{
		miracleRainTrans.GetComponent<Button>().onClick.RemoveListener(Completed);
		GraphicRaycaster graphicRaycaster = miracleRainTrans.gameObject.GetComponent<GraphicRaycaster>();
		Canvas canvas = miracleRainTrans.gameObject.GetComponent<Canvas>();
		// Hide leaves showKey untouched, so CanShow still returns true afterwards.
		DestroyImmediate(graphicRaycaster);
		DestroyImmediate(canvas);
	}
    #endregion Par2
}
