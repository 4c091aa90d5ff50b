/*
 * Tutorial step that points at the miracle rain power-up's upgrade button and finishes the
 * tutorial when it is pressed. Activate lifts the item above other UI with an override-sorting
 * canvas and raycaster and moves the hint container to its height. Completed is hooked to the
 * upgrade button. It shows the well-done panel, re-enables the main buttons, saves the show key as
 * false and undoes the canvas changes. CompletedButtonClick then closes the tab and finishes the
 * step.
 */
using UnityEngine;
using UnityEngine.UI;
using LorleRo;

public class UpgradeBoosterTutorialStep : TutorialStep
{
    [SerializeField]
    private PowerUpItemView miraclaRainItem;

    [SerializeField]
    private RectTransform containerTrans;

    [SerializeField]
    private RectTransform wellDoneContainerTrans;
    
    [SerializeField]
    private float offset = 50f;
    
    private string keyShow = "Upgrade_Booster_Tutorial_Show_Key";
    
    public override void Activate()
    {
        PowerUpManager.Instance.ResetWatchingTimer();
        miraclaRainItem = PowerUpViewManager.instance.GetMiracleRainItem();
        // Completed removes this listener again, so it runs for one press.
        miraclaRainItem.upgradeButton.gameObject.GetComponent<Button>().onClick.AddListener(Completed);
        
        
        // GraphicRaycaster requires a Canvas, so one is added if missing. The raycaster lets the
        // item receive clicks on the "Tutorial" sorting layer.
        miraclaRainItem.gameObject.AddComponent<GraphicRaycaster>();
        var canvas = miraclaRainItem.gameObject.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "Tutorial";
        canvas.sortingOrder = 1; // change this for priority
        
        // Converts the item's world position to this step's local space, keeps the container's x
        // and raises y by offset (50 by default).
        var pos = transform.InverseTransformPoint(miraclaRainItem.transform.position);
        pos.x = containerTrans.transform.localPosition.x;
        pos.y += offset;
        containerTrans.transform.localPosition = pos;

    }

    void Completed()
    {
        containerTrans.gameObject.SetActive(false);
        wellDoneContainerTrans.gameObject.SetActive(true);

        TutorialManager.instance.TreeButtonShow = true;
        TutorialManager.instance.PowerUpButtonShow = true;
        TutorialManager.instance.SpinButtonShow = true;
        TutorialManager.instance.SpecialButtonShow = true;
        TutorialManager.instance.TopBannerButtonShow = true;
        
        EventDispacher.Dispatch(EventName.On_Button_Show);
        // Saving false makes CanShow return false afterwards, so the step is not offered again.
        PlayerPrefsX.SetBool(keyShow, false);
        TutorialManager.instance.TutorialDone = true;

        AdsGameManager.Instance.LoadBanner();
        
        
        miraclaRainItem.upgradeButton.GetComponent<Button>().onClick.RemoveListener(Completed);
        var graphicRaycaster = miraclaRainItem.gameObject.GetComponent<GraphicRaycaster>();
        var canvas = miraclaRainItem.gameObject.GetComponent<Canvas>();
        // The raycaster is destroyed before the canvas because it requires the canvas.
        DestroyImmediate(graphicRaycaster);
        DestroyImmediate(canvas);
    }

    public void CompletedButtonClick()
    {
        BoardView.instance.EnableScrollRect();
        Tab.instance.Close(null);
        PowerUpManager.Instance.CheckNotification();
        TutorialManager.instance.CompletedCurrentStep();
        AdsGameManager.Instance.ShowBanner();
    }
    
    public override bool CanShow()
    {
        // Defaults to true, so the step shows until Completed saves false.
        return PlayerPrefsX.GetBool(keyShow, true);
    }

    public override void DeActivate()
    {

    }
}
