using LorleRo;
using Textures.UI.popup.DailyReward;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level-up popup: pays the level's bonus and, from LevelStartShowButtonRewardTree on, offers
/// the video tree once. Watching it opens the tree gift, which brings this popup back with the
/// same bonus. An advert may follow the claim (PercentShowAdsLevelUp percent, past LevelAds).
/// </summary>
public class LevelUpBonusPopUp : Popup
{
    /// <summary>
    /// Set once the video tree has been received, so the offer is not shown again.
    /// </summary>
    public const string KEY_SPECIAL_REWARD_POPUP_LEVEL_UP = "KEY_SPECIAL_REWARD_POPUP_LEVEL_UP";

    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text bonusText;
    [SerializeField]
    private GameObject rewardTreeButtonObj;

    private double bonus;
    private bool received;
    private bool watchVideoCompleted;

    public void OnOpen(double value)
    {
        bonus = value;
        received = false;
        GameSetting.currentLevelUpBonus = value;
        levelText.text = "LEVEL " + LevelManager.Instance.CurrentLevel.Index;
        bonusText.text = value.ToCurrency();
        rewardTreeButtonObj.SetActive(LevelManager.Instance.CurrentLevel.Index >= GameConfigManager.Instance.LevelStartShowButtonRewardTree
            && !PlayerPrefsX.GetBool(KEY_SPECIAL_REWARD_POPUP_LEVEL_UP, false)
            && TreeManager.Instance.GetVideoTree() != null);
        SoundManager.instance.PlayProgressCompleted();
    }

    public void OnClaimButtonClick()
    {
        if (received) return;
        received = true;
        SoundManager.instance.PlaySoundButton();
        GameSetting.currentLevelUpBonus = 0;
        FlyViewManager.instance.StoreSth = Menu.instance.coinFlyTargetText;
        FlyViewManager.instance.SetTargetTran(Menu.instance.coinFlyTargetObject.transform);
        FlyViewManager.instance.FlyObjParent = FlyViewManager.instance.transform;
        FlyViewManager.instance.Collect(bonus, transform.position);
        if (AdsGameManager.Instance.CanShowAdsLevelUp && Random.Range(0, 100) < GameConfigManager.Instance.PercentShowAdsLevelUp)
        {
            TaskUtil.Schedule(AdsGameManager.Instance, () =>
            {
                AdsGameManager.Instance.ShowInterstitialWithCheckDelayTime(null);
            }, 0.2f);
        }
        Close();
    }

    public void OnRewardTreeButtonClick()
    {
        if (received) return;
        AdsGameManager.Instance.CheckReloadVideo(() =>
        {
            if (AdsGameManager.Instance.IsVideoReady())
            {
                AdsGameManager.Instance.ShowVideo((t) =>
                {
                    if (t)
                    {
                        watchVideoCompleted = true;
                    }
                }, () => { });
            }
        });
    }

    private void Update()
    {
        if (watchVideoCompleted)
        {
            watchVideoCompleted = false;
            received = true;
            MyFirebase.Instance.SendLogEvent("WATCH_VIDEO_LEVEL_UP_TREE");
            // Closed first: the scene forgets its newest popup on a close.
            Close();
            Menu.instance.OpenPopup<DailyRewardPopup>("Popups/DailyRewardPopup", popup =>
            {
                popup.OnOpenByReceivedTreeWithVideo();
            }, true);
        }
    }
}
