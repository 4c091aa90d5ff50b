using DG.Tweening;
using LorleRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the ordinary tree list. It shows one action at a time: plant (or plant again once
/// the newest planting is at its top level), upgrade with x10 beside it, or the video that skips
/// the growing. Below its level a tree may offer videos that unlock it early. The row also moves
/// the tutorial's plant and upgrade steps on.
/// </summary>
public class TreeViewItem : MonoBehaviour
{
    // The planted tree shows its upgrade for a moment before the tutorial goes on.
    private const float TutorialUpgradeShowTime = 1.5f;

    [SerializeField]
    private Image thisImage;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text dpsText;

    [Space(10)]
    [SerializeField]
    private Button plantButton;
    [SerializeField]
    private Button upgradeButton;
    [SerializeField]
    private Text upgradeText;
    [SerializeField]
    private Image coinIcon;
    [SerializeField]
    private Button x10Button;
    [SerializeField]
    private Text upgradeMultiText;
    [SerializeField]
    private Text upgradeMultiTittle;
    [SerializeField]
    private Button watchVideoButton;

    [Space(10)]
    [SerializeField]
    private Button unlockVideoButton;
    [SerializeField]
    private Text unlockVideoText;
    [SerializeField]
    private Image unlockVideoProgressImage;

    [Space(10)]
    [SerializeField]
    private Color hightLightColor;

    private Tree tree;
    private PlantButton plantButtonScript;
    private bool isVideoCompleted;
    private bool isUnlockVideoCompleted;

    public Tree Tree => tree;

    /// <summary>
    /// Listeners are added here rather than in Start, as the row may sit in a hidden tab until
    /// the player opens it.
    /// </summary>
    private void Awake()
    {
        plantButtonScript = plantButton.GetComponent<PlantButton>();
        plantButton.onClick.AddListener(OnPlantButtonClick);
        upgradeButton.onClick.AddListener(OnUpgrade);
        x10Button.onClick.AddListener(OnUpgradeX10);
        watchVideoButton.onClick.AddListener(OnWatchVideo);
        unlockVideoButton.onClick.AddListener(OnWatchVideoToUnlock);
        EventDispacher<string>.AddListener(EventName.On_Start_Plant_Waitting, OnStartPlantWaitting);
        EventDispacher<string>.AddListener(EventName.On_Stop_Plant_Waitting, OnStopPlantWaitting);
    }

    private void OnDestroy()
    {
        EventDispacher<string>.RemoveListener(EventName.On_Start_Plant_Waitting, OnStartPlantWaitting);
        EventDispacher<string>.RemoveListener(EventName.On_Stop_Plant_Waitting, OnStopPlantWaitting);
    }

    public void Init(Tree tree)
    {
        this.tree = tree;
        OnCoinChanged(GameController.instance.GetCoin());
    }

    public void SetColor(Color c)
    {
        thisImage.color = c;
    }

    /// <summary>
    /// Flashes the highlight colour, then fades back over a second after half a second.
    /// </summary>
    public void HighLight()
    {
        Color defaultColor = thisImage.color;
        thisImage.color = hightLightColor;
        thisImage.DOColor(defaultColor, 1f).SetDelay(0.5f);
    }

    /// <summary>
    /// A first planting, or a new one once the newest is at its top level, that the coins pay for.
    /// </summary>
    public bool CanPlant(double coin)
    {
        return !tree.Plantting && (!tree.Activated || tree.upgrader.MaxUpgraded) && tree.CanUnlocked &&
               coin >= tree.PlantCost;
    }

    public void OnCoinChanged(double coin)
    {
        UpdateUI(coin);
        CheckX10(coin);
    }

    private void UpdateUI(double coin)
    {
        icon.sprite = tree.Icon(tree.upgrader.CurrentLevel);
        nameText.text = tree.Name;
        levelText.text = tree.Activated ? "<color=#FFCA7E>LV.</color>" + tree.upgrader.CurrentLevel : "";
        dpsText.text = tree.Activated ? tree.GetCurrentEffectiveDps().ToCurrency() + "<color=#FFCA7E>/sec</color>" : "";
        unlockVideoButton.gameObject.SetActive(false);

        if (tree.Plantting)
        {
            ShowAction(watchVideoButton);
        }
        else if (tree.Activated && !tree.upgrader.MaxUpgraded)
        {
            ShowAction(upgradeButton);
            bool canUpgrade = tree.CanUpgrade(1, coin);
            upgradeText.text = tree.upgrader.GetCost().ToCurrency();
            // Full colour when the coins pay for it, half when they do not.
            float alpha = canUpgrade ? 1f : 0.5f;
            SetAlpha(coinIcon, alpha);
            SetAlpha(upgradeText, alpha);
            upgradeButton.interactable = canUpgrade;
        }
        else
        {
            ShowAction(plantButton);
            if (!tree.CanUnlocked)
            {
                plantButtonScript.UpdateUI(PlantButton.PlantState.NotEnoughlevel, tree.PlantCost, tree.LevelUnlocked);
                plantButton.interactable = false;
                // Only the first tree waiting for a higher level offers its unlock videos.
                if (GameConfigManager.Instance.gameconfig.unlockTreeWithVideo && tree.ShowUnlockVideoButton &&
                    tree.upgrader.index == GameController.instance.LastTreeUnlockedIndex)
                {
                    unlockVideoButton.gameObject.SetActive(true);
                    int count = GameController.instance.TreeUnlockVideoCount;
                    unlockVideoText.text = count + "/" + tree.UnlockVideoCountRequire;
                    unlockVideoProgressImage.fillAmount = Mathf.Clamp01(count * 1f / tree.UnlockVideoCountRequire);
                }
            }
            else
            {
                bool canPlant = CanPlant(coin);
                // A free planting of a tree that has grown before is a new one.
                var state = !canPlant ? PlantButton.PlantState.EnoughLevel
                    : tree.Activated && tree.PlantCost == 0 ? PlantButton.PlantState.CanPlantNew : PlantButton.PlantState.CanPlant;
                plantButtonScript.UpdateUI(state, tree.PlantCost);
                plantButton.interactable = canPlant;
            }
        }
    }

    private void ShowAction(Button action)
    {
        watchVideoButton.gameObject.SetActive(action == watchVideoButton);
        upgradeButton.gameObject.SetActive(action == upgradeButton);
        plantButton.gameObject.SetActive(action == plantButton);
    }

    private static void SetAlpha(Graphic graphic, float alpha)
    {
        Color c = graphic.color;
        c.a = alpha;
        graphic.color = c;
    }

    /// <summary>
    /// Levels the x10 button buys: ten when the coins pay for ten; near the cap, any run above one.
    /// None while the tutorial asks for a single upgrade.
    /// </summary>
    private int MultiLevels(double coin)
    {
        if (!tree.Activated || tree.Plantting || tree.upgrader.MaxUpgraded ||
            TutorialManager.instance.CanActivate(TutorialType.TapToUpgradeTree))
            return 0;
        int levels = tree.upgrader.GetMaxLevelsCanUpgrade(coin);
        if (tree.upgrader.CurrentLevel >= tree.upgrader.maxLevel - 10)
            return levels > 1 ? levels : 0;
        return levels >= 10 ? 10 : 0;
    }

    private void CheckX10(double coin)
    {
        int levels = MultiLevels(coin);
        x10Button.gameObject.SetActive(levels > 0);
        if (levels > 0)
        {
            upgradeMultiText.text = tree.upgrader.GetTotalCost(levels).ToCurrency();
            upgradeMultiTittle.text = "x" + levels;
        }
    }

    /// <summary>
    /// The tab goes down and the free slots light up; in the tutorial the slot step follows once
    /// the tab is down.
    /// </summary>
    private void OnPlantButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
        var tutorialManager = TutorialManager.instance;
        bool tutorialStep = tutorialManager.CanActivate(TutorialType.TapHereToPlant);
        if (tutorialStep)
            tutorialManager.Deactivate(TutorialType.TapHereToPlant);
        BoardView.instance.ResizeWhenPlantTree();
        PlantManager.instance.Highlight(tree);
        if (tutorialStep)
        {
            TaskUtil.Schedule(tutorialManager, () => tutorialManager.Activate(TutorialType.TapToSelectSlotToPlant),
                GameSetting.TabAnimOpenAndClose + 0.1f);
        }
    }

    /// <summary>
    /// The chosen slot starts the planting, which pays its cost.
    /// </summary>
    private void OnStartPlantWaitting(string key)
    {
        if (tree != null && tree.Key == key)
        {
            tree.Plantting = true;
            OnCoinChanged(GameController.instance.GetCoin());
        }
    }

    private void OnStopPlantWaitting(string key)
    {
        if (tree != null && tree.Key == key)
            OnCoinChanged(GameController.instance.GetCoin());
    }

    private void OnUpgrade()
    {
        if (GameSetting.WaittingToShowGrowPopup || !tree.CanUpgrade(1, GameController.instance.GetCoin())) return;
        SoundManager.instance.PlaySoundButtonUpgrade();
        bool tutorialStep = TutorialManager.instance.CanActivate(TutorialType.TapToUpgradeTree);
        tree.Upgrade();
        OnCoinChanged(GameController.instance.GetCoin());
        if (tutorialStep)
            TaskUtil.Schedule(TutorialManager.instance, CompleteUpgradeTutorial, TutorialUpgradeShowTime);
    }

    /// <summary>
    /// Ends the single-upgrade step and starts the x10 one.
    /// </summary>
    private void CompleteUpgradeTutorial()
    {
        var tutorialManager = TutorialManager.instance;
        var step = tutorialManager.CurrentTutorialStep;
        // A step hidden by closing the tab meanwhile shows again when the tab opens, and waits
        // for another upgrade.
        if (tutorialManager.CurrentTutorialType != TutorialType.TapToUpgradeTree || !step.gameObject.activeInHierarchy)
            return;
        // The step lifts the planted tree in NextStep, which the tree view calls only on its
        // delayed upgrade path; the step's DeActivate needs it done.
        step.NextStep();
        step.SendMessage("Completed");
        tutorialManager.Activate(TutorialType.TapToUpgradeX10Tree);
        CheckX10(GameController.instance.GetCoin());
    }

    private void OnUpgradeX10()
    {
        if (GameSetting.WaittingToShowGrowPopup) return;
        int levels = MultiLevels(GameController.instance.GetCoin());
        if (levels == 0) return;
        SoundManager.instance.PlaySoundButtonX10();
        var tutorialManager = TutorialManager.instance;
        bool tutorialStep = tutorialManager.CanActivate(TutorialType.TapToUpgradeX10Tree);
        tree.UpgradeX10(levels);
        OnCoinChanged(GameController.instance.GetCoin());
        if (tutorialStep)
        {
            TaskUtil.Schedule(tutorialManager, () =>
            {
                if (tutorialManager.CurrentTutorialType == TutorialType.TapToUpgradeX10Tree)
                    tutorialManager.CompletedCurrentStep();
            }, TutorialUpgradeShowTime);
        }
    }

    private void OnWatchVideo()
    {
        SoundManager.instance.PlaySoundButton();
        AdsGameManager.Instance.CheckReloadVideo(() =>
        {
            if (AdsGameManager.Instance.IsVideoReady())
                AdsGameManager.Instance.ShowVideo(rewarded => { if (rewarded) isVideoCompleted = true; }, null);
        });
    }

    private void OnWatchVideoToUnlock()
    {
        SoundManager.instance.PlaySoundButton();
        AdsGameManager.Instance.CheckReloadVideo(() =>
        {
            if (AdsGameManager.Instance.IsVideoReady())
                AdsGameManager.Instance.ShowVideo(rewarded => { if (rewarded) isUnlockVideoCompleted = true; }, null);
        });
    }

    /// <summary>
    /// Rewards from the ad callbacks are applied here, on the main loop. The unlock count is shared
    /// by the trees, as only one offers videos at a time; reaching it unlocks this tree and moves
    /// the offer on.
    /// </summary>
    private void Update()
    {
        if (isVideoCompleted)
        {
            isVideoCompleted = false;
            EventDispacher<string>.Dispatch(EventName.On_Watch_Video_Completed_From_TreeView, tree.Key);
        }
        if (isUnlockVideoCompleted)
        {
            isUnlockVideoCompleted = false;
            int count = GameController.instance.TreeUnlockVideoCount + 1;
            if (count >= tree.UnlockVideoCountRequire)
            {
                count = 0;
                tree.ShowUnlockVideoButton = false;
            }
            GameController.instance.TreeUnlockVideoCount = count;
            TreeManager.Instance.UpdateLastUnlockIndex();
            TreeViewManager.instance.OnCoinChangedPublic(GameController.instance.GetCoin());
        }
    }
}
