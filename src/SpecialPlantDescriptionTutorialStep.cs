/*
 * Points at the first special tree's card icon and description text. Activate fetches both from
 * SpecialTreeViewManager, moves two containers to their heights and keeps the title texts within
 * the camera's width. It then gives each object its own Canvas on the Tutorial sorting layer.
 * DeActivate destroys those Canvases again, so it acts on whatever objects the last Activate
 * fetched. Completed changes which buttons show, ends the step and opens TapToOpenBoosterMenu only
 * once the Tab has closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialPlantDescriptionTutorialStep : TutorialStep
{
    #region Par1

    [SerializeField] private Transform buttonCardContainerTrans;
    [SerializeField] private Transform descriptionTextContainerTrans;

    [SerializeField] private RectTransform buttonCardTittleTextTrans;
    [SerializeField] private RectTransform descriptionTittleTextTrans;
    [SerializeField] private float bottonCardOffset = 10;
    [SerializeField] private float descriptionTextOffset = 10;

    [SerializeField] private GameObject buttonCard;
    [SerializeField] private GameObject descriptionText;

    private float minX;
    private float maxX;

    #endregion Par1

    #region Par2

    public override void Activate()
    {
        AnimationShow();

        // These overwrite the inspector values, and DeActivate later destroys the Canvases on
        // whichever objects were fetched here.
        buttonCard = SpecialTreeViewManager.instance.GetFirstTreeCardIcon();
        descriptionText = SpecialTreeViewManager.instance.GetFirstTreeDescriptionText();

        //Set button card
        Vector3 pos = transform.InverseTransformPoint(buttonCard.transform.position);
        // Only y follows the card, converted into this step's local space; x stays where the
        // container already sits.
        pos.x = buttonCardContainerTrans.transform.localPosition.x;
        pos.y += bottonCardOffset;
        buttonCardContainerTrans.transform.localPosition = pos;

        //Set description text
        pos = transform.InverseTransformPoint(descriptionText.transform.position);
        pos.x = descriptionTextContainerTrans.transform.localPosition.x;
        pos.y -= descriptionTextOffset;
        descriptionTextContainerTrans.transform.localPosition = pos;

        //Camera topLeft
        Vector3 screenCameraTopLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
        // Both camera corners go into the button card container's space, and these same bounds are
        // reused for the description title below.
        Vector3 positionTopLeft = buttonCardContainerTrans.InverseTransformPoint(screenCameraTopLeft);
        minX = positionTopLeft.x;//Get the left position

        //Camera bottomRight
        Vector3 screenCameraBottomRight = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 positionBottomRight = buttonCardContainerTrans.InverseTransformPoint(screenCameraBottomRight);
        maxX = positionBottomRight.x;

        //ButtonCard card
        pos = buttonCardTittleTextTrans.localPosition;
        // Example: minX -540, maxX 540 and a title 200 wide give the range -440 to 440, so a title
        // at x 500 moves to 440 and its right edge lands on 540.
        pos.x = Mathf.Clamp(pos.x, minX + buttonCardTittleTextTrans.rect.width / 2.0f, maxX - buttonCardTittleTextTrans.rect.width / 2.0f);
        buttonCardTittleTextTrans.localPosition = pos;

        //Description text
        pos = descriptionTittleTextTrans.localPosition;
        pos.x = Mathf.Clamp(pos.x, minX + descriptionTittleTextTrans.rect.width / 2.0f, maxX - descriptionTittleTextTrans.rect.width / 2.0f);
        descriptionTittleTextTrans.localPosition = pos;

        //Active button card
        Canvas buttonCardCanvas = buttonCard.AddComponent<Canvas>();
        buttonCardCanvas.overrideSorting = true;
        buttonCardCanvas.sortingLayerName = "Tutorial";
        buttonCardCanvas.sortingOrder = 1;

        //Active desciption text
        Canvas descriptionTextCanvas = descriptionText.AddComponent<Canvas>();
        descriptionTextCanvas.overrideSorting = true;
        descriptionTextCanvas.sortingLayerName = "Tutorial";
        descriptionTextCanvas.sortingOrder = 1;
    }

    public void Completed()
    {
        TutorialManager tutorialManager = TutorialManager.instance;
        tutorialManager.PowerUpButtonShow = true;
        tutorialManager.TreeButtonShow = false;
        tutorialManager.SpinButtonShow = false;
        tutorialManager.SpecialButtonShow = false;
        EventDispacher.Dispatch(EventName.On_Button_Show);
        tutorialManager.CompletedCurrentStep();
        // CompletedCurrentStep runs first, so the current type is None while the Tab closes; the
        // next step starts from the close callback.
        Tab.instance.Close(()=> 
        {
            tutorialManager.Activate(TutorialType.TapToOpenBoosterMenu);
        });
    }

    public override void DeActivate()
    {
        DestroyImmediate(buttonCard.GetComponent<Canvas>());
        DestroyImmediate(descriptionText.GetComponent<Canvas>());
    }
    #endregion Par2
}
