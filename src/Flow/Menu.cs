using LorleRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Home screen: the top banner with the coin counter, the level and its oxygen bar, and the
/// settings and remove-ads buttons; it opens the game's popups.
/// </summary>
public class Menu : BaseScene
{
    public static Menu instance;

    public Text coinFlyTargetText;
    public GameObject coinFlyTargetObject;
    public CanvasScaler canvasScaler;

    [SerializeField] private Text levelText;
    [SerializeField] private Image oxigenBar;
    [SerializeField] private GameObject topBannerButtons;
    [SerializeField] private GameObject removeAdsButton;

    /// <summary>
    /// The screen has the canvas's reference aspect, so screen pixels turn into canvas units by
    /// the height alone.
    /// </summary>
    public bool DefaultScreenAspect { get; private set; }

    /// <summary>
    /// A tree is flying to another slot: the tab buttons wait.
    /// </summary>
    public bool IsMovingTreeAnimated { get; set; }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
        Vector2 reference = canvasScaler.referenceResolution;
        DefaultScreenAspect = Mathf.Approximately((float)Screen.width / Screen.height, reference.x / reference.y);
    }

    private void Start()
    {
        EventDispacher<double>.AddListener(EventName.On_Coin_Changed, OnCoinChanged);
        EventDispacher<int>.AddListener(EventName.On_Level_Changed, OnLevelChanged);
        EventDispacher.AddListener(EventName.On_Button_Show, OnButtonShow);
        EventDispacher.AddListener(EventName.Remove_Ads_Done, OnRemoveAdsDone);
        EventDispacher.AddListener(EventName.On_Start_Move_Tree, OnStartMoveTree);
        EventDispacher.AddListener(EventName.On_Stop_Move_Tree, OnStopMoveTree);

        OnCoinChanged(GameController.instance.GetCoin());
        levelText.text = "Level " + LevelManager.Instance.CurrentLevel.Index;
        OnButtonShow();
        removeAdsButton.SetActive(!PurchaserManager.Instance.IsPurchasedProductId(PurchaserManager.Instance.ListKeyNonConsumable[0]));
    }

    private void OnDestroy()
    {
        EventDispacher<double>.RemoveListener(EventName.On_Coin_Changed, OnCoinChanged);
        EventDispacher<int>.RemoveListener(EventName.On_Level_Changed, OnLevelChanged);
        EventDispacher.RemoveListener(EventName.On_Button_Show, OnButtonShow);
        EventDispacher.RemoveListener(EventName.Remove_Ads_Done, OnRemoveAdsDone);
        EventDispacher.RemoveListener(EventName.On_Start_Move_Tree, OnStartMoveTree);
        EventDispacher.RemoveListener(EventName.On_Stop_Move_Tree, OnStopMoveTree);
    }

    private void Update()
    {
        oxigenBar.fillAmount = LevelManager.Instance.PercentOxigen;
    }

    private void OnCoinChanged(double coin)
    {
        coinFlyTargetText.text = coin.ToCurrency();
    }

    /// <summary>
    /// Each level reached after the tutorial pays its bonus, and may ask for a rating until the
    /// player has rated.
    /// </summary>
    private void OnLevelChanged(int level)
    {
        levelText.text = "Level " + level;
        if (TutorialManager.instance.TutorialDone)
        {
            OpenPopup<LevelUpBonusPopUp>("Popups/LevelUpBonusPopup", popup => popup.OnOpen(LevelManager.Instance.LevelData.LevelUpBonus));
        }
        if (PlayerPrefsX.GetBool(RateController.Rate_Show_Key, true))
        {
            RateController.instance.CheckAndShowRatePopup();
        }
    }

    /// <summary>
    /// The tutorial hides the top banner's buttons until it reveals them.
    /// </summary>
    private void OnButtonShow()
    {
        topBannerButtons.SetActive(TutorialManager.instance.TopBannerButtonShow);
    }

    private void OnRemoveAdsDone()
    {
        removeAdsButton.SetActive(false);
    }

    private void OnStartMoveTree()
    {
        IsMovingTreeAnimated = true;
    }

    private void OnStopMoveTree()
    {
        IsMovingTreeAnimated = false;
    }

    public void OnSettingButtonClick()
    {
        OpenPopup<SettingPopup>("Popups/SettingPopup", popup => popup.OnOpen());
    }

    public void OnRemoveAdsButtonClick()
    {
        SoundManager.instance.PlayShowHidePopup();
        OpenPopup<RemoveAdsPopup>("Popups/RemoveAdsPopup");
    }
}
