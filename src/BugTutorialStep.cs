using UnityEngine;
using UnityEngine.UI;
using LorleRo;

/// <summary>
/// Two phases: first points at the plant where bugs spawn, then NextStep switches to the remove-bug
/// hint.
/// </summary>
public class BugTutorialStep : TutorialStep
{
    #region Par1
    [SerializeField] private RectTransform spawnBugContainerTrans;
    [SerializeField] private RectTransform removeBugContainerTrans;

    [Space(10)]
    [SerializeField] private RectTransform spawnBugTittleTopTrans;
    [SerializeField] private RectTransform spawnBugTittleBottomTrans;
    [SerializeField] private RectTransform hand;
    [SerializeField] private RectTransform tittleBottomText;
    [Space(10)]
    [SerializeField] private RectTransform removeBugTittleTopTrans;
    [SerializeField] private RectTransform removeBugTittleBottomTrans;





    [SerializeField] private float spawnBugTittleTopOffset = 100;
    [SerializeField] private float spawnBugTittleBottomOffset = 100;
    [SerializeField] private float handOffset = 100;




    [SerializeField] private float removeBugTittleTopOffset = 100;
    [SerializeField] private float removeBugTittleBottomOffset = 100;

    private GameObject plantTreeWithBugObj;

    private float minX;
    private float maxX;

    #endregion Par1

    #region Par2

    public override void Activate()
    {
        AnimationShow();
        //Get the plant tree with bug
        plantTreeWithBugObj = BoardView.instance.plantTreeWithBugForTutorial;
        //Register the bug manager that bug tutorial was showing
        BoardView.instance.plantTreeViewWithBugForTutorial.bugTutorialShowByThis = true;

        //Chuyển vị trí của node plant and bug vào trong tutorial này
        //Set the bug title bottom at the plant tree with bug position 
        Vector3 bugTittlePos = spawnBugContainerTrans.InverseTransformPoint(plantTreeWithBugObj.transform.position);
        // Only y follows the plant; x stays at the container's own x so the labels stay
        // horizontally fixed.
        bugTittlePos.x = spawnBugContainerTrans.transform.localPosition.x;

        //Set the bug title top at the plant tree with bug position + offset
        spawnBugTittleTopTrans.transform.localPosition = new Vector3(0, bugTittlePos.y + spawnBugTittleTopOffset, 0);

        //Set the bug title bottom at the plant tree with bug position - offset
        spawnBugTittleBottomTrans.transform.localPosition = new Vector3(0, bugTittlePos.y - spawnBugTittleBottomOffset, 0);



        //Calculate the position of the bug for hand
        Vector3 bugPos = spawnBugTittleBottomTrans.InverseTransformPoint(plantTreeWithBugObj.transform.position);
        // x follows the bug, y is pushed up by handOffset from its current value, so each Activate
        // adds the offset again.
        hand.localPosition = new Vector3(bugPos.x, hand.localPosition.y + handOffset, hand.localPosition.z);


        //Camera topLeft
        Vector3 screenCameraTopLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
        // Viewport (0,0) is actually bottom-left; only x is used, as the left screen edge in this
        // label's local space.
        Vector3 positionTopLeft = spawnBugTittleBottomTrans.InverseTransformPoint(screenCameraTopLeft);
        minX = positionTopLeft.x;//Get the left position

        //Camera bottomRight
        Vector3 screenCameraBottomRight = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 positionBottomRight = spawnBugTittleBottomTrans.InverseTransformPoint(screenCameraBottomRight);
        maxX = positionBottomRight.x;
        
        //Hand
        //Calculater the center hand position
        bugPos = hand.localPosition;
        // Keeps the whole hand on screen: centre clamped half its width inside each edge. With
        // edges -540..540 and width 200, x stays in -440..440.
        bugPos.x = Mathf.Clamp(bugPos.x, minX + hand.rect.width / 2.0f, maxX - hand.rect.width / 2.0f);
        hand.localPosition = bugPos;

        //Tittle bottom
        //Calculater the center tittle bottom position
        bugPos = tittleBottomText.localPosition;
        bugPos.x = Mathf.Clamp(bugPos.x, minX + tittleBottomText.rect.width / 2.0f, maxX - tittleBottomText.rect.width / 2.0f);
        tittleBottomText.localPosition = bugPos;

        
        // Raycaster lets the raised plant take clicks above the overlay; the plant must already
        // have a Canvas or the lines below throw.
        if(plantTreeWithBugObj.GetComponent<GraphicRaycaster>() == null)
        {
            plantTreeWithBugObj.AddComponent<GraphicRaycaster>();
        }
        Canvas canvas = plantTreeWithBugObj.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        // Puts the plant on the "Tutorial" sorting layer so it draws over the dimmed overlay.
        canvas.sortingLayerName = "Tutorial";
        canvas.sortingOrder = 1;


        //Ẩn banner đi để nó không có block
        AdsGameManager.Instance.HideBanner();
    }


    public void Completed()
    {
        // Clears the pending flag so Start no longer keeps the tutorial group alive for this step.
        PlayerPrefsX.SetBool(keyShow, false);
        TutorialManager.instance.CompletedCurrentStep();
        TutorialManager.instance.Activate(TutorialType.TapToOpenSpinMenu);
        //Hiện banner lên
        AdsGameManager.Instance.ShowBanner();
    }

    public override void DeActivate()
    {
        if (plantTreeWithBugObj != null)
        {
            if (plantTreeWithBugObj.GetComponent<GraphicRaycaster>() != null)
            {
                GraphicRaycaster graphicRaycaster = plantTreeWithBugObj.GetComponent<GraphicRaycaster>();
                Canvas canvas = plantTreeWithBugObj.GetComponent<Canvas>();
                // Raycaster is removed before the Canvas it depends on.
                DestroyImmediate(graphicRaycaster);
                DestroyImmediate(canvas);
            }
        }

        //Remove the highest order of plant if it was set in tutorial class
        BoardView.instance.EnableScrollRect();
        BoardView.instance.ResetDataWhenMove();
        PlayerPrefsX.SetBool(keyShow, false);
    }
    private string keyShow = "Bug_Show_Key";
    /// <summary>
    /// Key defaults to false, so this step shows only after SetDataShow.
    /// </summary>
    public override bool CanShow()
    {
        return PlayerPrefsX.GetBool(keyShow);
    }

    public override void SetDataShow()
    {
        PlayerPrefsX.SetBool(keyShow, true);
    }

    public override void NextStep()
    {
        //Register the bug manager that bug tutorial not more show
        BoardView.instance.plantTreeViewWithBugForTutorial.bugTutorialShowByThis = false;

        //Hide spawn
        spawnBugContainerTrans.gameObject.SetActive(false);
        //Show remove
        removeBugContainerTrans.gameObject.SetActive(true);

        //Chuyển vị trí của node plant and bug vào trong tutorial này
        //Set the remove bug title bottom at the plant tree with bug position 
        Vector3 bugTittlePos = removeBugContainerTrans.InverseTransformPoint(plantTreeWithBugObj.transform.position);
        // Same fixed-x placement as in Activate, but in the remove-bug container.
        bugTittlePos.x = removeBugContainerTrans.transform.localPosition.x;

        //Set the remove bug title top at the plant tree with bug position + offset
        removeBugTittleTopTrans.transform.localPosition = new Vector3(0, bugTittlePos.y + removeBugTittleTopOffset, 0);

        //Set the remove bug title bottom at the plant tree with bug position - offset
        removeBugTittleBottomTrans.transform.localPosition = new Vector3(0, bugTittlePos.y - removeBugTittleBottomOffset, 0);


        // Unraises the plant so the player removes the bug with normal sorting; the null check
        // comes after the plant was already used above.
        if (plantTreeWithBugObj != null)
        {
            if (plantTreeWithBugObj.GetComponent<GraphicRaycaster>() != null)
            {
                GraphicRaycaster graphicRaycaster = plantTreeWithBugObj.GetComponent<GraphicRaycaster>();
                Canvas canvas = plantTreeWithBugObj.GetComponent<Canvas>();
                DestroyImmediate(graphicRaycaster);
                DestroyImmediate(canvas);
            }
        }

        // Ending the bug phase reveals the whole menu; listeners refresh their buttons on
        // "On_Button_Show".
        TutorialManager.instance.TreeButtonShow = true;
        TutorialManager.instance.PowerUpButtonShow = true;
        TutorialManager.instance.SpinButtonShow = true;
        TutorialManager.instance.SpecialButtonShow = true;
        TutorialManager.instance.TopBannerButtonShow = true;

        EventDispacher.Dispatch(EventName.On_Button_Show);

    }
    #endregion Par2
}
