/*
 * Shows one special or gift tree as a row in a scrolling list: its icon, name, level, income per
 * second and one action control, which is plant, watch video, upgrade or a max-level marker. Init
 * binds a Tree and redraws, and UpdateUI sends gift trees and special trees to separate redraw
 * routines that pick the action control through the Active helpers. Listeners added in Start and
 * removed in OnDestroy react to events keyed by tree key: they set or clear the tree's Plantting
 * flag, or redraw after a card is collected. Coin changes arrive from the manager through
 * OnCoinChanged. A finished ad only sets a flag, and the next Update turns it into an event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LorleRo;

public class SpecialTreeViewItem : MonoBehaviour
{


    /// <summary>
    /// Row background, tinted by the manager through SetColor and briefly recolored by HighLight.
    /// </summary>
    [SerializeField]
    Image thisImage;
    [SerializeField]
    Image icon;
    [SerializeField]
    Text nameText;
    [SerializeField]
    Text levelText;
    [SerializeField]
    Text dpsText;
    [SerializeField]
    Text upgradeText;
    [SerializeField]
    Text upgradeTittleText;
    [SerializeField]
    Text upgradeMultiText;
    [SerializeField]
    Text upgradeMultiTittle;

    [SerializeField]
    Button upgradeButton;
    [SerializeField]
    Button watchVideoButton;
    [SerializeField]
    Button plantButton;
    [SerializeField]
    Button x10Button;
    [SerializeField]
    PlantButton plantButtonScript;

    [SerializeField]
    GameObject maxUpgradeObj;
    [SerializeField]
    Image coinIcon;


    [Header("Sprite")]
    [Space(20)]
    [SerializeField]
    Sprite canUpgradeSprite;
    [SerializeField]
    Sprite cannotUpgradeSprite;
    [SerializeField]
    Sprite canUnlockAndPlantNewSprite;
    [SerializeField]
    Sprite canNotUnlockAndPlantNewSprite;
    [SerializeField]
    Sprite lockedAndDontHaveCardSprite;

    [Space(10)]
    [SerializeField]
    GameObject cardIcon;
    [SerializeField]
    Text cardText;
    [SerializeField]
    GameObject dpsContainer;
    [SerializeField]
    Text descriptionlockedText;

    [Space(10)]
    [Header("Gift Tree")]
    [Space(10)]
    [SerializeField]
    Text giftTreeSeedLockedText;

    [Space(10)]
    [SerializeField]
    private Color hightLightColor;

    [Space(10)]
    [SerializeField]
    private Tree tree;

    /// <summary>
    /// Set by the manager while the row is scrolled out of view, so that coin redraws skip it;
    /// Start resets it to false.
    /// </summary>
    public bool hideByOptimize;
	
    /// <summary>
    /// Set from the ad callback in OnWatchVideo and read and cleared in Update.
    /// </summary>
    bool isVideoCompleted;
    private void Start()
    {
        EventDispacher<string>.AddListener(EventName.On_Stop_Plant_Waitting, OnStopPlantWaitting);
        EventDispacher<string>.AddListener(EventName.On_Start_Plant_Waitting, OnStartPlantWatting);
        EventDispacher<string>.AddListener(EventName.On_Collected_Card, OnCollectedCard);
        hideByOptimize = false;
    }

    void OnDestroy()
    {
        EventDispacher<string>.RemoveListener(EventName.On_Stop_Plant_Waitting, OnStopPlantWaitting);
        EventDispacher<string>.RemoveListener(EventName.On_Start_Plant_Waitting, OnStartPlantWatting);
        EventDispacher<string>.RemoveListener(EventName.On_Collected_Card, OnCollectedCard);
    }

    public Tree Tree
    {
        get
        {
            return tree;
        }
    }

    /// <summary>
    /// Also called again by the manager when rows are reordered, so a row can switch trees and must
    /// fully redraw each time.
    /// </summary>
    public void Init(Tree tree)
    {
        this.tree = tree;
        UpdateUI();
    }

    public GameObject GetButtonCard()
    {
        return this.cardIcon.gameObject;
    }


    public GameObject GetDescriptionText()
    {
        return this.descriptionlockedText.gameObject;
    }

    /// <summary>
    /// Does nothing until a tree is bound; gift trees take their own layout and return early.
    /// </summary>
    void UpdateUI()
    {
        if (tree != null)
        {
            if (tree.GiftTree)
            {
                UpdateGiftTreeUI();
                return;
            }

            UpdateSpecialTreeUI();
        }
    }

    private void UpdateSpecialTreeUI()
    {
        // A locked tree with zero collected cards shows the placeholder sprite and "?" as its
        // name. After one card is collected, the real icon and name appear even though the tree is
        // still locked.
        icon.sprite = !tree.Unlocked && tree.CollectCard == 0 ? lockedAndDontHaveCardSprite : tree.Icon(tree.upgrader.CurrentLevel);
        nameText.text = !tree.Unlocked && tree.CollectCard == 0 ? "?" : tree.name;



        // The seed-locked label belongs to gift trees only, so special rows always hide it.
        this.giftTreeSeedLockedText.gameObject.SetActive(false);
        if (!tree.Unlocked)
        {

            this.cardIcon.SetActive(true);
            this.descriptionlockedText.gameObject.SetActive(true);
            this.dpsContainer.SetActive(false);
            this.levelText.gameObject.SetActive(false);
            // The color tag is rich text, so only the required card count is tinted.
            this.descriptionlockedText.text = "Collect <color=#FFFED7>" + tree.cardRequire.ToString() + "</color> pieces to unlock";
            this.cardText.text = tree.CollectCard.ToString();


        }
        else
        {
            this.cardIcon.SetActive(false);
            this.descriptionlockedText.gameObject.SetActive(false);
            this.dpsContainer.SetActive(true);
            this.levelText.gameObject.SetActive(true);
        }

        // While planting or locked, the level and rate texts are blanked rather than hidden.
        levelText.text = tree.Plantting || !tree.Unlocked ? "" : tree.upgrader.seed + "/" + tree.upgrader.seed + "<color=#FFCA7E> LV." + "</color>" + tree.upgrader.CurrentLevel;

        dpsText.text = tree.Plantting || !tree.Unlocked ? "" : StringExtension.ToCurrency(tree.GetCurrentEffectiveDps()) + "<color=#FFCA7E>/sec</color>";
        // State priority: planting wins and shows the video button. Otherwise a locked tree that
        // can unlock gets an enabled plant button, and a locked tree that can't gets a disabled
        // "Not yet" button. An unlocked tree shows either the max marker or the upgrade button.
        if (tree.Plantting)
        {
            ActiveWatchVideoButton();
        }
        else
        {
        if (!tree.Unlocked && tree.CanUnlocked)
        {
            // The badge is raised only if the notification center allows it and the special tab is
            // not already the open tab.
            if (NotificationCenter.instance.CanShowNotification() && Tab.instance.tabState != Tab.TabState.SpecialTree)
            {
                NotificationCenter.instance.UpdateNotification(true, NotificationCenter.NotificationType.SpecialTreeNotification);
            }

            ActivePlantButton();
            this.plantButton.gameObject.GetComponent<Image>().sprite = canUnlockAndPlantNewSprite;
            this.plantButtonScript.UpdateSpecialTreeUI(PlantButton.SpecialPlantState.CanUnlockSpecial);
            plantButton.interactable = true;

        }
        else if (!tree.Unlocked)
        {
            ActivePlantButton();
            this.plantButtonScript.UpdateSpecialTreeUI(PlantButton.SpecialPlantState.NotCollectedEnoughCard, "Not yet");
            this.plantButton.gameObject.GetComponent<Image>().sprite = canNotUnlockAndPlantNewSprite;
            plantButton.interactable = false;
        }
        else
        {
            if (tree.upgrader.MaxUpgraded)
            {
                ActiveMaxUpgradeObj();
            }
            else
            {
                ActiveUpgradeButton();
                // Affordability is checked for a single level against the current coin total, and
                // it drives the enabled or dimmed look below.
                bool canUpgrade = tree.CanUpgrade(1, GameController.instance.GetCoin());
                upgradeText.text = StringExtension.ToCurrency(tree.upgrader.GetCost());
                // Only the alpha changes, to 1 when affordable and 0.5 when not, so the tint set
                // in the prefab keeps its RGB.
                Color c;
                if (canUpgrade)
                {
                    c = coinIcon.color;
                    c.a = 1f;
                    coinIcon.color = c;

                    c = upgradeText.color;
                    c.a = 1f;
                    upgradeText.color = c;

                    c = upgradeTittleText.color;
                    c.a = 1f;
                    upgradeTittleText.color = c;

                    this.upgradeButton.gameObject.GetComponent<Image>().sprite = canUpgradeSprite;
                    upgradeButton.interactable = true;
                }
                else
                {

                    c = coinIcon.color;
                    c.a = 0.5f;
                    coinIcon.color = c;

                    c = upgradeText.color;
                    c.a = 0.5f;
                    upgradeText.color = c;

                    c = upgradeTittleText.color;
                    c.a = 0.5f;
                    upgradeTittleText.color = c;

                    this.upgradeButton.gameObject.GetComponent<Image>().sprite = cannotUpgradeSprite;
                    upgradeButton.interactable = false;
                }
            }
        }
        }
    }

    /// <summary>
    /// Gift trees always show their real icon and name and have no card progress. When locked, they
    /// show the seed label instead of the level and rate.
    /// </summary>
    private void UpdateGiftTreeUI()
    {
        icon.sprite = tree.Icon(tree.upgrader.CurrentLevel);
        nameText.text = tree.name;



        string levelString = "Seed";

        this.cardIcon.SetActive(false);
        this.descriptionlockedText.gameObject.SetActive(false);
        if (!tree.Unlocked)
        {
            this.dpsContainer.SetActive(false);
            this.levelText.gameObject.SetActive(false);

            this.giftTreeSeedLockedText.gameObject.SetActive(true);
        }
        else
        {
            this.dpsContainer.SetActive(true);
            this.levelText.gameObject.SetActive(true);

            this.giftTreeSeedLockedText.gameObject.SetActive(false);
        }
        // "Seed" stands in for the level text while planting or locked; in the same cases the rate
        // text below is blank.
        levelText.text = tree.Plantting || !tree.Unlocked ? levelString : tree.upgrader.seed + "/" + tree.upgrader.seed + "<color=#FFCA7E> LV." + "</color>" + tree.upgrader.CurrentLevel;



        dpsText.text = tree.Plantting || !tree.Unlocked ? "" : StringExtension.ToCurrency(tree.GetCurrentEffectiveDps()) + "<color=#FFCA7E>/sec</color>";
        if (tree.Plantting)
        {
            ActiveWatchVideoButton();
        }
        else
        {
            // The notification and enabled plant button match the special-tree path for unlockable
            // trees.
            if (!tree.Unlocked && tree.CanUnlocked)
            {

                if (NotificationCenter.instance.CanShowNotification() && Tab.instance.tabState != Tab.TabState.SpecialTree)
                {
                    NotificationCenter.instance.UpdateNotification(true, NotificationCenter.NotificationType.SpecialTreeNotification);
                }

                ActivePlantButton();
                this.plantButton.gameObject.GetComponent<Image>().sprite = canUnlockAndPlantNewSprite;
                this.plantButtonScript.UpdateSpecialTreeUI(PlantButton.SpecialPlantState.CanUnlockSpecial);
                plantButton.interactable = true;

            }
            else if (!tree.Unlocked)
            {

                ActivePlantButton();
                this.plantButtonScript.UpdateSpecialTreeUI(PlantButton.SpecialPlantState.CanUnlockSpecial);
                this.plantButton.gameObject.GetComponent<Image>().sprite = canUnlockAndPlantNewSprite;
                plantButton.interactable = true;
            }
            else
            {
                if (tree.upgrader.MaxUpgraded)
                {
                    ActiveMaxUpgradeObj();
                }
                else
                {
                    ActiveUpgradeButton();
                    bool canUpgrade = tree.CanUpgrade(1, GameController.instance.GetCoin());
                    upgradeText.text = StringExtension.ToCurrency(tree.upgrader.GetCost());

                    Color c;

                    if (canUpgrade)
                    {
                        c = coinIcon.color;
                        c.a = 1f;
                        coinIcon.color = c;

                        c = upgradeText.color;
                        c.a = 1f;
                        upgradeText.color = c;

                        c = upgradeTittleText.color;
                        c.a = 1f;
                        upgradeTittleText.color = c;

                        this.upgradeButton.gameObject.GetComponent<Image>().sprite = canUpgradeSprite;
                        upgradeButton.interactable = true;
                    }
                    else
                    {
                        c = coinIcon.color;
                        c.a = 0.5f;
                        coinIcon.color = c;

                        c = upgradeText.color;
                        c.a = 0.5f;
                        upgradeText.color = c;

                        c = upgradeTittleText.color;
                        c.a = 0.5f;
                        upgradeTittleText.color = c;

                        this.upgradeButton.gameObject.GetComponent<Image>().sprite = cannotUpgradeSprite;
                        upgradeButton.interactable = false;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the row bound to that key redraws, and only while its tree is still locked, since card
    /// counts are shown only on locked rows.
    /// </summary>
    void OnCollectedCard(string key)
    {
        if (tree != null && tree.Key == key && !tree.Unlocked)
        {
            UpdateUI();
        }
    }
    /// <summary>
    /// Locked rows do not depend on coins, so they are not redrawn here; the x10 check runs only
    /// while the row is shown.
    /// </summary>
    public void OnCoinChanged(double coin)
    {
        if (tree.Unlocked)
        {
            UpdateUI();
            if (gameObject.activeInHierarchy)
            {
                CheckX10();
            }
        }

    }

    /// <summary>
    /// Captures the current color first, switches to the highlight color, then tweens back to the
    /// captured color over 1 second after a 0.5 second delay.
    /// </summary>
    public void HighLight()
    {
        Color defaultColor = thisImage.color;
        thisImage.color = hightLightColor;
        thisImage.DOColor(defaultColor, 1f).SetDelay(0.5f);
    }

    /// <summary>
    /// The four Active helpers each leave exactly one of the video button, upgrade button, plant
    /// button and max marker active.
    /// </summary>
    void ActiveWatchVideoButton()
    {
        watchVideoButton.gameObject.SetActive(true);
        upgradeButton.gameObject.SetActive(false);
        plantButton.gameObject.SetActive(false);
        maxUpgradeObj.SetActive(false);
    }
    void ActiveUpgradeButton()
    {
        watchVideoButton.gameObject.SetActive(false);
        upgradeButton.gameObject.SetActive(true);
        plantButton.gameObject.SetActive(false);
        maxUpgradeObj.SetActive(false);
    }

    void ActivePlantButton()
    {
        watchVideoButton.gameObject.SetActive(false);
        upgradeButton.gameObject.SetActive(false);
        plantButton.gameObject.SetActive(true);
        maxUpgradeObj.SetActive(false);
    }

    void ActiveMaxUpgradeObj()
    {
        watchVideoButton.gameObject.SetActive(false);
        upgradeButton.gameObject.SetActive(false);
        plantButton.gameObject.SetActive(false);
        maxUpgradeObj.SetActive(true);
    }

    /// <summary>
    /// Clears the planting flag and redraws so the row leaves the video state; the manager also
    /// listens to this event and reorders the rows.
    /// </summary>
    void OnStopPlantWaitting(string key)
    {
        if (tree != null && tree.Key.Equals(key))
        {
            tree.Plantting = false;
            UpdateUI();
        }
    }

    /// <summary>
    /// Ignored while the grow popup is pending. Affordability is re-checked at click time because
    /// coins may have changed since the last redraw.
    /// </summary>
    public void OnUpgrade()
    {
        if (GameSetting.WaittingToShowGrowPopup) return;
        if (tree.CanUpgrade(1, GameController.instance.GetCoin()))
        {
            tree.Upgrade();
            CheckX10();
        }
    }

    /// <summary>
    /// Example with maxLevel 100: from level 90 on, the multi button appears whenever more than one
    /// level is affordable, so with 3 affordable it reads "x3" with the total cost of 3. Below 90,
    /// it appears only when at least 10 are affordable and is capped at "x10", so with 7 affordable
    /// it is hidden.
    /// </summary>
    void CheckX10()
    {
        if (!tree.Unlocked || tree.Plantting)
        {
            return;
        }
        int upgradeAbleLevel = tree.upgrader.GetMaxLevelsCanUpgrade(GameController.instance.GetCoin());
        if (tree.upgrader.CurrentLevel >= tree.upgrader.maxLevel - 10)
        {
            if (upgradeAbleLevel > 1)
            {
                x10Button.gameObject.SetActive(true);
                upgradeMultiText.text = StringExtension.ToCurrency(tree.upgrader.GetTotalCost(upgradeAbleLevel));
                upgradeMultiTittle.text = "x" + upgradeAbleLevel;
            }
            else
            {
                x10Button.gameObject.SetActive(false);
            }
        }
        else
        {
            if (upgradeAbleLevel >= 10)
            {
                upgradeAbleLevel = 10;
                x10Button.gameObject.SetActive(true);
                upgradeMultiText.text = StringExtension.ToCurrency(tree.upgrader.GetTotalCost(upgradeAbleLevel));
                upgradeMultiTittle.text = "x" + upgradeAbleLevel;
            }
            else
            {
                x10Button.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Buys as many levels as coins allow, capped at 10: 25 affordable gives 10, 4 gives 4 and 0
    /// does nothing.
    /// </summary>
    public void OnUpgradeX10()
    {
        if (GameSetting.WaittingToShowGrowPopup) return;
        int upgradeAbleLevel = tree.upgrader.GetMaxLevelsCanUpgrade(GameController.instance.GetCoin());
        if (upgradeAbleLevel > 10)
        {
            upgradeAbleLevel = 10;
        }

        if (upgradeAbleLevel > 0)
        {
            tree.UpgradeX10(upgradeAbleLevel);
            CheckX10();
        }
    }

    void OnStartPlantWatting(string key)
    {
        if (tree != null && tree.Key.Equals(key))
        {
            tree.Plantting = true;
            // The redraw alone switches the row to the video state.
            UpdateUI();
        }
    }

    /// <summary>
    /// Resizes the board for planting, then asks the plant manager to highlight this tree.
    /// </summary>
    public void OnPlantButtonClick()
    {
        BoardView.instance.ResizeWhenPlantTree();
        PlantManager.instance.Highlight(tree);
    }

    /// <summary>
    /// A video is shown only after the reload check reports it ready. The callback only sets a
    /// flag, a true result marks completion and the second callback is empty.
    /// </summary>
    public void OnWatchVideo()
    {
        AdsGameManager.Instance.CheckReloadVideo(() =>
        {
            if (AdsGameManager.Instance.IsVideoReady())
            {
                AdsGameManager.Instance.ShowVideo((t) => { if (t) isVideoCompleted = true; }, () =>
                {
                });

            }
        });
    }

    /// <summary>
    /// Dispatches the completion event with this row's tree key once per finished video, because
    /// the flag is cleared right after.
    /// </summary>
    private void Update()
    {
        if (isVideoCompleted)
        {
            EventDispacher<string>.Dispatch(EventName.On_Watch_Video_Completed_From_TreeView, tree.Key);
            isVideoCompleted = false;
        }
    }

    /// <summary>
    /// The manager passes alternating even and odd colors by row index.
    /// </summary>
    public void SetColor(Color c)
    {
        thisImage.color = c;
    }

    /// <summary>
    /// The upgrade sounds also vibrate if vibration is enabled, while the plain click sound below
    /// never vibrates.
    /// </summary>
    public void PlaySoundButtonX10()
    {
        SoundManager.instance.PlaySoundButtonX10();
        Vibrate();
    }
    public void PlaySoundButtonUpgrade()
    {
        SoundManager.instance.PlaySoundButtonUpgrade();
        Vibrate();
    }

    public void PlaySoundButtonClick()
    {
        SoundManager.instance.PlaySoundButton();
    }

    /// <summary>
    /// Does nothing when vibration is turned off in the game settings.
    /// </summary>
    void Vibrate()
    {
        if (GameSetting.VibrationsEnable)
            Vibration.Vibrate(100);
    }

}
