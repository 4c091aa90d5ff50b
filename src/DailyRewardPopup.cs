/*
 * Shows one daily reward in a popup, grants it, then closes. OnOpen fills the title, the image and
 * the texts of the matching description container, and stores the amount in rewardValue. After 1.5
 * seconds it claims the reward, first running a count-up when the reward is doubled. OnClaim
 * grants the reward once, guarded by received, through PowerUpManager, FlyViewManager or
 * TreeManager, and schedules Close after 0.5 seconds. OnOpenByReceivedTreeWithVideo is a separate
 * entry for a tree earned by video: it claims through TreeManager and opens the level-up bonus
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using LorleRo;
using DG.Tweening;
using Spine.Unity;
using Textures.UI.popup.DailyReward;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : Popup
{
    [SerializeField] private Text tittleText;
    [SerializeField] private Image rewardImage;
    [Space(10)]
    [SerializeField] private GameObject goldDescriptionContainer;
    [SerializeField] private GameObject cardDescriptionContainer;
    [SerializeField] private GameObject miracleRainDescriptionContainer;
    [SerializeField] private GameObject beLikeBeeDescriptionContainer;
    [SerializeField] private GameObject antibugDescriptionContainer;

    [Space(10)]
    [SerializeField] private Text goldDescriptionText;

    [SerializeField] private Text goldRewardText;
    [SerializeField] private Text cardDescriptionText;
    [SerializeField] private Text miracleRainDescriptionText;
    [SerializeField] private Text miracleRainRewardText;
    [SerializeField] private Text beLikeBeeDescriptionText;
    [SerializeField] private Text beLikeBeeRewardText;
    [SerializeField] private Text antiBugDescriptionText;
    [SerializeField] private Text antiBugRewardText;

    [Space(10)]
    [SerializeField, SpineAnimation()] string startAnim;
    [SerializeField, SpineAnimation()] string idleAnim;
    [SerializeField] private SkeletonGraphic skeletonGraphic;
    
    [Space(10)]
    [SerializeField] private Sprite goldRewardSprite;

    [SerializeField] private Sprite antiBugRewardSprite;

    [SerializeField] private Sprite beLikebeeRewardSprite;

    [SerializeField] private Sprite miracleRainRewardSprite;

    [Space(10)]
    [SerializeField] private Sprite sPainTreeRewardSprite;

    [SerializeField] private Sprite octusTreeRewardSprite;

    [SerializeField] private Sprite ollyTreeRewardSprite;

    /// <summary>
    /// Set by OnOpen and read by OnClaim and IETextAnim. OnClaim needs OnOpen to have run with a
    /// non-null item.
    /// </summary>
    private ItemDailyReward currentRewardItem;

    /// <summary>
    /// When true, the reward is doubled: boosters use ActivateXn(2) and coins are multiplied by 2.
    /// </summary>
    private bool x2Reward;

    /// <summary>
    /// Set by OnClaim, so any later call grants nothing.
    /// </summary>
    private bool received;

    private string goldRewardTittle = "YOU HAVE WON LOTTETY !!";
    private string miracleRainRewardTittle = "MIRACLE RAIN, PLANT GROW FASTER";
    private string beLikeBeeRewardTittle = "BE LIKE BEE, PLANT GROW FASTER";
    private string antibugRewardTittle = "ANTI BUG, PLANT GROW FASTER";
    private string treeRewardTittle = "YOU HAVE FOUND A SPECIAL SEED\nKEEP WORKING!!";
    
    private string goldRewardDescription = "Nutries";
    private string miracleRainRewardDescription = "Apply MAKE IT RAIN in ";
    private string beLikeBeeRewardDescription = "Apply BE LIKE BEE in ";
    private string antibugRewardDescription = "Apply ANTI BUG in ";


    /// <summary>
    /// Texts of the shown reward, used by ChangedText and IETextAnim. The tree case does not set
    /// them.
    /// </summary>
    private Text currentRewardText;
    private Text currentDescriptionText;

    /// <summary>
    /// Base amount of the reward: the coin value for COIN, or the booster's ActivedTime for the
    /// three boosters.
    /// </summary>
    private double rewardValue;

    protected override void Awake()
    {
        base.Awake();
        skeletonGraphic.Initialize(true);
    }

    protected override void Start()
    {
        closing = false;
    }

    public void OnOpen(ItemDailyReward rewardItem, bool x2Value)
    {
        x2Reward = x2Value;

        received = false;

        currentRewardItem = rewardItem;
        // A null item skips all setup, but the claim below is still scheduled.
        if (currentRewardItem != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, startAnim, false);
            // The looping idle animation is queued to follow the one-shot start animation on the
            // same track.
            skeletonGraphic.AnimationState.AddAnimation(0, idleAnim, true, 0);
            switch (currentRewardItem.typeRewardDaily)
            {
                case TypeRewardDaily.COIN:
                    goldDescriptionContainer.SetActive(true);
                    goldDescriptionText.text = goldRewardDescription;
                    tittleText.text = "YOU HAVE RECEIVED DAILY GIFT";
                    rewardImage.sprite = goldRewardSprite;
                    goldRewardText.text = currentRewardItem.value.ToCurrency();
                    rewardValue = currentRewardItem.value;
                    currentRewardText = goldRewardText;
                    currentDescriptionText = goldDescriptionText;
                    break;
                case TypeRewardDaily.BOOSTER_BE_LIKE_BEE:
                    beLikeBeeDescriptionContainer.SetActive(true);
                    tittleText.text = beLikeBeeRewardTittle;
                    rewardImage.sprite = beLikebeeRewardSprite;
                    // Finds the booster by its exact runtime type. Its ActivedTime becomes the
                    // amount that is shown and doubled.
                    var bootsterLikeBee = PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(BeLikeBeePowerUp)));
                    rewardValue = bootsterLikeBee.ActivedTime;
                    beLikeBeeRewardText.text = rewardValue.TimeToString();
                    beLikeBeeDescriptionText.text = beLikeBeeRewardDescription;
                    currentRewardText = beLikeBeeRewardText;
                    currentDescriptionText = beLikeBeeDescriptionText;
                    break;
                case TypeRewardDaily.BOOSTER_RAIN:
                    miracleRainDescriptionContainer.SetActive(true);
                    tittleText.text = miracleRainRewardTittle;
                    rewardImage.sprite = miracleRainRewardSprite;
                    var bootsterRain = PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(MiracleRainPowerUp)));
                    rewardValue = bootsterRain.ActivedTime;
                    miracleRainRewardText.text = rewardValue.TimeToString();
                    miracleRainDescriptionText.text = miracleRainRewardDescription;
                    currentRewardText = miracleRainRewardText;
                    currentDescriptionText = miracleRainDescriptionText;
                    break;
                case TypeRewardDaily.BOOSTER_ANTI:
                    antibugDescriptionContainer.SetActive(true);
                    tittleText.text = antibugRewardTittle;
                    rewardImage.sprite = antiBugRewardSprite;
                    var bootsterAntiBug = PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(AntiBugPowerUp)));
                    rewardValue = bootsterAntiBug.ActivedTime;
                    antiBugRewardText.text = rewardValue.TimeToString();
                    antiBugDescriptionText.text = antibugRewardDescription;
                    currentRewardText = antiBugRewardText;
                    currentDescriptionText = antiBugDescriptionText;
                    break;
                case TypeRewardDaily.TREE:
                    cardDescriptionContainer.SetActive(true);
                    tittleText.text = treeRewardTittle;

                    // Only the C-PAIN and OLLY seeds set a sprite and text. Any other name, or a
                    // null tree, leaves the previous image and text in place.
                    var tree = TreeManager.Instance.GetTreeDailyReward();
                    if (tree != null)
                    {
                        switch (tree.Name)
                        {
                            case "C-PAIN":
                                rewardImage.sprite = sPainTreeRewardSprite;
                                cardDescriptionText.text = "<color=#FEFFD7>+1</color> C-Pain seed";
                                break;
                            case "OLLY":
                                rewardImage.sprite = ollyTreeRewardSprite;
                                cardDescriptionText.text = "<color=#FEFFD7>+1</color> Olly seed";
                                break;
                        }
                    }
                    break;
            }

            // Resizes the image to the chosen sprite's own pixel size.
            rewardImage.SetNativeSize();
        }

        SoundManager.instance.PlaySpinItemReward();
        // After 1.5 s, the doubled case counts the number up first and claims when the animation's
        // callback runs.
        TaskUtil.Schedule(this, () =>
        {
            if (x2Reward) ChangedText(() => OnClaim());
            else OnClaim();
        }, 1.5f);
    }

    public void OnOpenByReceivedTreeWithVideo()
    {
        SoundManager.instance.PlaySpinItemReward();
        // With no video tree, nothing is shown and received is not reset, but the claim still runs
        // after 1 s.
        var tree = TreeManager.Instance.GetVideoTree();
        if (tree != null)
        {
            received = false;
            skeletonGraphic.AnimationState.SetAnimation(0, startAnim, false);
            skeletonGraphic.AnimationState.AddAnimation(0, idleAnim, true, 0);
            cardDescriptionContainer.SetActive(true);
            tittleText.text = treeRewardTittle;
            switch (tree.Name)
            {
                case "OCTUS":
                    rewardImage.sprite = octusTreeRewardSprite;
                    cardDescriptionText.text = "<color=#FEFFD7>+1</color> Octus seed";
                    break;
            }
        }

        TaskUtil.Schedule(this, () =>
        {
            OnClaimVideoTree();
        }, 1);
    }

    private void OnClaimVideoTree()
    {
        // Returns if OnClaim already ran. This method does not set received itself.
        if (received)
        {
            return;
        }

        TreeManager.Instance.ClaimVideoTree();
        // The flag is saved before the level-up popup opens. The opening is scheduled on
        // Menu.instance rather than on this popup, which closes at once below.
        PlayerPrefsX.SetBool(LevelUpBonusPopUp.KEY_SPECIAL_REWARD_POPUP_LEVEL_UP, true);
        TaskUtil.Schedule(Menu.instance, () =>
        {
            Menu.instance.OpenPopup<LevelUpBonusPopUp>("Popups/LevelUpBonusPopup", popup =>
            {
                popup.OnOpen(GameSetting.currentLevelUpBonus);
            });
        }, 0.5f);
        Close();
    }

    public void OnClaim()
    {
        if (received) return;
        received = true;
        // Each booster branch grants the booster, flies the icon and records the day. COIN
        // collects coins and records the day. TREE only schedules the seed grant.
        switch (currentRewardItem.typeRewardDaily)
        {
            case TypeRewardDaily.BOOSTER_RAIN:
                var bootsterRain = PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(MiracleRainPowerUp)));
                // ActivateXn(2) for a doubled reward, otherwise a plain activation. StartWaiting
                // runs in both cases.
                if (x2Reward) bootsterRain.ActivateXn(2);
                else bootsterRain.Activate(false);
                bootsterRain.StartWaiting();
                // The reward icon flies to the matching power-up activator. An activator of that
                // type must exist, since Find returns null otherwise.
                FlyAnimManager.instance.FlyTo(rewardImage.gameObject, rewardImage.transform.position, PowerUpActivatorManager.Instance.powerupActivators.Find(item => item.type == PowerUpType.MiracleRain).gameObject.transform.position, Menu.instance.transform);
                SaveDailyClaimData();
                break;
            case TypeRewardDaily.BOOSTER_BE_LIKE_BEE:
                var bootsterLikeBee = PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(BeLikeBeePowerUp)));
                if (x2Reward) bootsterLikeBee.ActivateXn(2);
                else bootsterLikeBee.Activate(false);
                bootsterLikeBee.StartWaiting();
                FlyAnimManager.instance.FlyTo(rewardImage.gameObject, rewardImage.transform.position, PowerUpActivatorManager.Instance.powerupActivators.Find(item => item.type == PowerUpType.BeLikeBee).gameObject.transform.position, Menu.instance.transform);
                SaveDailyClaimData();
                break;
            case TypeRewardDaily.BOOSTER_ANTI:
                var bootsterAntiBug = PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(AntiBugPowerUp)));
                if (x2Reward) bootsterAntiBug.ActivateXn(2);
                else bootsterAntiBug.Activate(false);
                bootsterAntiBug.StartWaiting();
                FlyAnimManager.instance.FlyTo(rewardImage.gameObject, rewardImage.transform.position, PowerUpActivatorManager.Instance.powerupActivators.Find(item => item.type == PowerUpType.AntiBug).gameObject.transform.position, Menu.instance.transform);
                SaveDailyClaimData();
                break;
            case TypeRewardDaily.COIN:
                // Example: rewardValue 500 with x2Reward collects 1000.
                var reward = x2Reward ? 2f * rewardValue : rewardValue;
                // FlyViewManager is pointed at the menu's coin counter before Collect starts the
                // flight from the popup's position.
                FlyViewManager.instance.StoreSth = Menu.instance.coinFlyTargetText;
                FlyViewManager.instance.SetTargetTran(Menu.instance.coinFlyTargetObject.transform);
                FlyViewManager.instance.FlyObjParent = FlyViewManager.instance.transform;
                FlyViewManager.instance.Collect(reward, transform.position);
                SaveDailyClaimData();
                break;
            case TypeRewardDaily.TREE:
                // The seed is granted 1.75 s later, scheduled on Menu.instance; this popup is told
                // to close at 0.5 s. This branch does not call SaveDailyClaimData.
                TaskUtil.Schedule(Menu.instance, () =>
                {
                    TreeManager.Instance.ClaimTreeDailyReward();
                }, 1.75f);
                break;
        }

        TaskUtil.Schedule(this, () =>
        {
            Close();
        }, 0.5f);
    }

    private void ChangedText(Callback callback)
    {
        SoundManager.instance.PlayTxtX3();
        // Moves the description text directly under the popup before the count-up. The null check
        // covers rewards that never set it.
        if (currentDescriptionText != null) currentDescriptionText.transform.SetParent(transform);
        StartCoroutine(IETextAnim(callback));
    }

    private void SaveDailyClaimData()
    {
        // SaveDayReward returns the day index, and the log id adds 1, so day 0 logs
        // DAILY_REWARD_DAY_1.
        var day = DailyRewardController.Instance.SaveDayReward();
        var logId = $"DAILY_REWARD_DAY_{day + 1}";
        MyFirebase.Instance.SendLogEvent(logId);
    }

    private IEnumerator IETextAnim(Callback callback)
    {
        // Coins are formatted as currency; booster amounts are formatted as time.
        bool isGold = currentRewardItem.typeRewardDaily == TypeRewardDaily.COIN;
        var targetNum = rewardValue;
        var total = 10;
        var current = 0;
        double textNum = 0;
        currentRewardText.transform.DOScale(1.2f, 0.1f);
        // Ten steps of 0.1 s count from rewardValue up to twice its value. With 300, the text
        // shows 330, 360, and so on up to 600.
        while (current < total)
        {
            textNum = (rewardValue + targetNum / total * (current + 1));
            if (isGold) currentRewardText.text = textNum.ToCurrency();
            else currentRewardText.text = textNum.TimeToString();
            current++;
            yield return new WaitForSeconds(0.1f);
        }
        currentRewardText.transform.DOScale(1f, 0.1f);
        // Short pause after scaling back, then the callback runs, which is the claim when called
        // from OnOpen.
        yield return new WaitForSeconds(0.25f);
        if (callback != null)
            callback();
    }
}
