/*
 * Shows a won reward, either from the spin wheel or from a bird-fly event, and hands it to the
 * matching manager when claimed. Each OnOpen overload stores its item, fills in the title, the
 * image and the description block for the reward type, and starts a looping pulse on the
 * multiplier button. OnClaim is guarded by `received` so the reward is paid once; it tells
 * SpinManager or BirdFlyManager whether the multiplier applies, flies the reward icon or coins to
 * their targets, may schedule an interstitial ad, and closes. Watching a rewarded video only sets
 * a flag; Update then runs a counting text animation and claims through the same OnClaim path.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using TabTale;
using LorleRo;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class SpinRewardPopup : Popup
{
    [SerializeField]
    private Text tittleText;
    [SerializeField]
    private Image rewardImage;

    [SerializeField]
    private GameObject cardRewardImageObj;
    [SerializeField]
    private GameObject claimX2ButtonObj;

    [Space(10)]
    [SerializeField]
    private GameObject goldDescriptionContainer;
    [SerializeField]
    private GameObject cardDescriptionContainer;
    [SerializeField]
    private GameObject miracleRainDescriptionContainer;
    [SerializeField]
    private GameObject beLikeBeeDescriptionContainer;
    [SerializeField]
    private GameObject antibugDescriptionContainer;

    [Space(10)]
    [SerializeField]
    private Text goldDescriptionText;
    [SerializeField]
    private Text goldRewardText;

    [SerializeField]
    private Text cardDescriptionText;

    [SerializeField]
    private Text miracleRainDescriptionText;
    [SerializeField]
    private Text miracleRainRewardText;

    [SerializeField]
    private Text beLikeBeeDescriptionText;
    [SerializeField]
    private Text beLikeBeeRewardText;

    [SerializeField]
    private Text antiBugDescriptionText;
    [SerializeField]
    private Text antiBugRewardText;

    [Space(10)]
    [SerializeField]
    private Image xnButtonImage;

    [SerializeField]
    private Sprite x3Sprite;

    [SerializeField]
    private Sprite x4Sprite;

    [SerializeField]
    private Sprite x5Sprite;

    [Space(20)]
    [SerializeField]
    [SpineAnimation]
    string startAnim;
    [SerializeField]
    [SpineAnimation]
    string idleAnim;
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;

    /// <summary>
    /// The skeleton is initialized here so that OnOpen can set animations on its AnimationState
    /// right away.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        skeletonGraphic.Initialize(true);
    }
    protected override void Start()
    {
        closing = false;
    }

    /// <summary>
    /// Set by the spin OnOpen; read in OnClaim and IETextAnim whenever isBirdFlyReward is false.
    /// </summary>
    SpinRewardItem currentRewardItem;
    BirdFlyRewardItem currentBirdFlyRewardItem;
    /// <summary>
    /// True once a rewarded video has finished. It is passed to the managers and picks the larger
    /// gold amount in OnClaim.
    /// </summary>
    bool x2Reward = false;
    Tweener x2ButtonAnim;
    /// <summary>
    /// Makes OnClaim and OnVideoX2ButtonClick no-ops after the first claim, so a second tap or a
    /// late video callback cannot pay out again.
    /// </summary>
    bool received = false;
    /// <summary>
    /// The value label and description label of the shown reward type, which the count animation
    /// works on. CollectCard assigns neither.
    /// </summary>
    Text currentRewardText;
    Text currentDescriptionText;
    private bool spinFree;

    /// <summary>
    /// spinFreeParam is kept for the ad check in OnClaim. Both flags are reset so that a reused
    /// popup starts unclaimed and without the multiplier.
    /// </summary>
    public void OnOpen(SpinRewardItem rewardItem, bool spinFreeParam)
    {
        spinFree = spinFreeParam;
        x2Reward = false;
        received = false;

        currentRewardItem = rewardItem;

        if (currentRewardItem != null)
        {

            tittleText.text = currentRewardItem.rewardTittle;

            rewardImage.sprite = currentRewardItem.rewardImage;
            rewardImage.SetNativeSize();

            // Plays the intro animation once, then queues the idle animation to loop right after
            // it on the same track.
            skeletonGraphic.AnimationState.SetAnimation(0, startAnim, false);
            skeletonGraphic.AnimationState.AddAnimation(0, idleAnim, true, 0);

            switch (currentRewardItem.rewardType)
            {
                case SpinType.Gold:
                    goldDescriptionContainer.SetActive(true);
                    goldDescriptionText.text = currentRewardItem.rewardDescription;
                    goldRewardText.text = currentRewardItem.rewardValue.ToCurrency();
                    currentRewardText = goldRewardText;
                    currentDescriptionText = goldDescriptionText;
                    break;

                case SpinType.CollectCard:
                    cardDescriptionContainer.SetActive(true);
                    cardDescriptionText.text = currentRewardItem.rewardDescription;
                    break;

                case SpinType.ActiveMiracleRain:
                    miracleRainDescriptionContainer.SetActive(true);
                    miracleRainDescriptionText.text = currentRewardItem.rewardDescription;
                    miracleRainRewardText.text = currentRewardItem.rewardValue.TimeToString();
                    currentRewardText = miracleRainRewardText;
                    currentDescriptionText = miracleRainDescriptionText;
                    break;

                case SpinType.ActiveBeLikeBee:
                    beLikeBeeDescriptionContainer.SetActive(true);
                    beLikeBeeDescriptionText.text = currentRewardItem.rewardDescription;
                    beLikeBeeRewardText.text = currentRewardItem.rewardValue.TimeToString();
                    currentRewardText = beLikeBeeRewardText;
                    currentDescriptionText = beLikeBeeDescriptionText;
                    break;

                case SpinType.ActiveAntiBug:
                    antibugDescriptionContainer.SetActive(true);
                    antiBugDescriptionText.text =
                    currentRewardItem.rewardDescription;
                    antiBugRewardText.text = currentRewardItem.rewardValue.TimeToString();
                    currentRewardText = antiBugRewardText;
                    currentDescriptionText = antiBugDescriptionText;
                    break;
            }
        }

        // Card rewards show the card image and never offer the multiplier button.
        if (currentRewardItem.rewardType == SpinType.CollectCard)
        {
            cardRewardImageObj.SetActive(true);
            claimX2ButtonObj.SetActive(false);
            x2Reward = false;
        }
        else if (!AdsGameManager.Instance.IsVideoReady())
        {
            claimX2ButtonObj.SetActive(false);
        }

        SoundManager.instance.PlaySpinItemReward();

        // Scales the button to 1.05 and back every 0.25 s with no end. Update stops it with DOKill
        // on the same transform.
        x2ButtonAnim = claimX2ButtonObj.transform.DOScale(1.05f, 0.25f).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnClaim()
    {
        if (received) return;

        // For spin rewards the pending-popup flag is cleared before the value is paid. For bird
        // rewards the board's scroll rect is re-enabled unless PlantTreeMover reports isMover.
        if (!isBirdFlyReward)
        {
            SpinManager.instance.WaitingToShowRewardPopup = false;
            SpinManager.instance.ReceiveSpinValue(x2Reward);
        }
        else
        {
			
            BirdFlyManager.instance.ReceiveRewardValue(x2Reward);
            if (!PlantTreeMover.Instance.isMover)
                BoardView.instance.EnableScrollRect();
        }
        // Set only after the manager call, so the guard above covers taps that come after this
        // one.
        received = true;
        SoundManager.instance.PlaySoundButton();
        if (isBirdFlyReward)
        {
            switch (currentBirdFlyRewardItem.rewardType)
            {
                case BirdFlyType.ActiveMiracleRain:
                    // Flies a copy of the reward image from the popup to the activator of the
                    // matching power-up. The Find lambda expects exactly one activator of that
                    // type in the list.
                    FlyAnimManager.instance.FlyTo
                        (
                            rewardImage.gameObject,
                            rewardImage.transform.position,
                            PowerUpActivatorManager.Instance.powerupActivators.Find(item => item.type == PowerUpType.MiracleRain).gameObject.transform.position,
                            Menu.instance.transform
                        );
                    break;

                case BirdFlyType.ActiveBeLikeBee:
                    FlyAnimManager.instance.FlyTo
                        (
                            rewardImage.gameObject,
                            rewardImage.transform.position,
                            PowerUpActivatorManager.Instance.powerupActivators.Find(item => item.type == PowerUpType.BeLikeBee).gameObject.transform.position,
                            Menu.instance.transform
                        );
                    break;
                case BirdFlyType.ActiveAntiBug:
                    FlyAnimManager.instance.FlyTo
                        (
                            rewardImage.gameObject,
                            rewardImage.transform.position,
                            PowerUpActivatorManager.Instance.powerupActivators.Find(item => item.type == PowerUpType.AntiBug).gameObject.transform.position,
                            Menu.instance.transform
                        );
                    break;

                case BirdFlyType.Gold:
                    {
                        var xnValue = GameConfigManager.Instance.birdFlyGameConfig.birdXnValue;
                        // The bird gold payout depends on the current plant output, not on
                        // rewardValue. With birdXnValue 3 and TotalPlantTreeDps 10, the multiplied
                        // amount is 3 × 600 × 10 = 18000, and the plain amount is 6000.
                        var goldValue = x2Reward ? xnValue * 600 * BoardManager.Instance.TotalPlantTreeDps() : 600 * BoardManager.Instance.TotalPlantTreeDps();
                        FlyViewManager.instance.StoreSth = Menu.instance.coinFlyTargetText;
                        FlyViewManager.instance.SetTargetTran(Menu.instance.coinFlyTargetObject.transform);
                        FlyViewManager.instance.FlyObjParent = FlyViewManager.instance.transform;
                        FlyViewManager.instance.Collect(goldValue, transform.position);
                    }
                    break;
            }
        }
        else
        {
            switch (currentRewardItem.rewardType)
            {
                case SpinType.ActiveMiracleRain:
                    FlyAnimManager.instance.FlyTo
                        (
                            rewardImage.gameObject,
                            rewardImage.transform.position,
                            PowerUpActivatorManager.Instance.powerupActivators.Find(item => item.type == PowerUpType.MiracleRain).gameObject.transform.position,
                            Menu.instance.transform
                        );
                    break;

                case SpinType.ActiveBeLikeBee:
                    FlyAnimManager.instance.FlyTo
                        (
                            rewardImage.gameObject,
                            rewardImage.transform.position,
                            PowerUpActivatorManager.Instance.powerupActivators.Find(item => item.type == PowerUpType.BeLikeBee).gameObject.transform.position,
                            Menu.instance.transform
                        );
                    break;
                case SpinType.ActiveAntiBug:
                    FlyAnimManager.instance.FlyTo
                        (
                            rewardImage.gameObject,
                            rewardImage.transform.position,
                            PowerUpActivatorManager.Instance.powerupActivators.Find(item => item.type == PowerUpType.AntiBug).gameObject.transform.position,
                            Menu.instance.transform
                        );
                    break;

                case SpinType.Gold:
                    // The spin gold payout is 1200 × dps with the multiplier and 600 × dps without
                    // it. With dps 10 that is 12000 or 6000.
                    var goldValue = x2Reward ? 1200 * BoardManager.Instance.TotalPlantTreeDps() : 600 * BoardManager.Instance.TotalPlantTreeDps();
                    FlyViewManager.instance.StoreSth = Menu.instance.coinFlyTargetText;
                    FlyViewManager.instance.SetTargetTran(Menu.instance.coinFlyTargetObject.transform);
                    FlyViewManager.instance.FlyObjParent = FlyViewManager.instance.transform;
                    FlyViewManager.instance.Collect(goldValue, transform.position);
                    break;
            }
        }

        // A pending special-plant tutorial is started only after the Tab closes, and only for spin
        // rewards.
        if (!isBirdFlyReward && TutorialManager.WaittingToShowTapToOpenSpecialPlant)
        {
            Tab.instance.Close(() =>
            {
                TutorialManager.instance.Activate(TutorialType.TapToOpenSpecialPlantMenu);
            });
        }

        // Interstitial ads are checked only for plain spin claims. Each of the two conditions can
        // schedule its own delayed interstitial on AdsGameManager, so the call outlives this
        // closing popup.
        if (!isBirdFlyReward && !x2Reward)
        {
            if (TutorialManager.instance.TutorialDone && TutorialManager.instance.CanActivate(TutorialType.BugTutorial, true, true) && AdsGameManager.Instance.CanShowAdsAfterClaimSpinReward && SpinManager.instance.ShowAdsWhenReceivedReward)
            {
                TaskUtil.Schedule(AdsGameManager.Instance, () =>
                {
                    AdsGameManager.Instance.ShowInterstitialWithCheckDelayTime();
                }, 0.2f);
            }

            if (TutorialManager.instance.TutorialDone && spinFree && AdsGameManager.Instance.CanShowAdsAfterClaimSpinReward && SpinManager.instance.ShowAdsWhenReceivedReward)
            {
                TaskUtil.Schedule(AdsGameManager.Instance, () =>
                {
                    AdsGameManager.Instance.ShowInterstitialWithCheckDelayTime();
                }, 0.2f);
            }
        }

        Close();
    }

    /// <summary>
    /// Asks the ad manager to reload if needed, then shows the video only if one is ready. Skipping
    /// or an unfinished video leaves x2Reward false.
    /// </summary>
    public void OnVideoX2ButtonClick()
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
                        // The success callback only raises a flag; the claim itself runs in
                        // Update, in the popup's own frame loop rather than inside the ad
                        // callback.
                        watchVideoCompleted = true;
                    }
                }, () =>
                {
                    //Skip => Do nothing...
                });
            }
        });
    }

    bool watchVideoCompleted = false;

    /// <summary>
    /// Handles the video flag once: clears it, stops the button pulse, and plays the count
    /// animation that ends by calling OnClaim.
    /// </summary>
    private void Update()
    {
        if (watchVideoCompleted)
        {
            x2Reward = true;
            claimX2ButtonObj.transform.DOKill();

            watchVideoCompleted = false;

            ChangedText(() =>
            {
                Debug.LogError("Changed Text Done");
                OnClaim();
            });

            if (isBirdFlyReward)
            {
                // The "{0}" placeholder in the event name is replaced with the current multiplier.
                // For example, 3 turns the name into its x3 variant.
                string key = FirebaseEventName.BIRD_WATCH_VIDEO_Xn;
                key = key.Replace("{0}", GameConfigManager.Instance.birdFlyGameConfig.birdXnValue.ToString());

                MyFirebase.Instance.SendLogEvent(key);
            }
        }
    }

    /// <summary>
    /// Plays the multiplier sound, moves the description label directly under the popup transform,
    /// and starts the counting coroutine that later invokes the callback.
    /// </summary>
    void ChangedText(Callback callback)
    {
        SoundManager.instance.PlayTxtX3();

        if (currentDescriptionText != null)
        {
            currentDescriptionText.transform.SetParent(transform);
        }

        StartCoroutine(IETextAnim(callback));
    }

    IEnumerator IETextAnim(Callback callback)
    {
        // Reads the value and type from whichever item is active, so one animation serves both
        // reward sources.
        var rewardValue = isBirdFlyReward ? currentBirdFlyRewardItem.rewardValue : currentRewardItem.rewardValue;
        var isGold = isBirdFlyReward ? currentBirdFlyRewardItem.rewardType == BirdFlyType.Gold : currentRewardItem.rewardType == SpinType.Gold;

        // The amount added on top of the base. For spin rewards it equals the base, so the label
        // ends at double. For bird rewards it is base × (xn − 1), so the label ends at base × xn.
        var targetNum = isBirdFlyReward ? rewardValue * (GameConfigManager.Instance.birdFlyGameConfig.birdXnValue - 1) : rewardValue;

        int total = 10;
        int current = 0;

        double tempValue = 0;

        currentRewardText.transform.DOScale(1.2f, 0.1f);

        while (current < total)
        {
            // Ten steps 0.1 s apart. With base 100 and a spin reward the step is 10, so the label
            // reads 110, 120, … 200. With a bird reward and xn 3 the step is 20, ending at 300.
            tempValue = rewardValue + (targetNum / total) * (current + 1);

            if (isGold)
            {
                currentRewardText.text = tempValue.ToCurrency();
            }
            else
            {
                currentRewardText.text = tempValue.TimeToString();
            }

            current++;
            yield return new WaitForSeconds(0.1f);
        }

        // The label is scaled back down, and a 0.25 s pause follows before the callback, so the
        // final number is visible before OnClaim closes the popup.
        currentRewardText.transform.DOScale(1f, 0.1f);
        yield return new WaitForSeconds(0.25f);

        if (callback != null)
        {
            callback.Invoke();
        }
    }

    /// <summary>
    /// Only multipliers 3, 4 and 5 have sprites; any other value keeps the button's current sprite.
    /// </summary>
    void SetSpriteForXnButton()
    {
        var xnValue = GameConfigManager.Instance.birdFlyGameConfig.birdXnValue;

        if (xnValue == 3)
        {
            xnButtonImage.sprite = x3Sprite;
        }
        else if (xnValue == 4)
        {
            xnButtonImage.sprite = x4Sprite;
        }
        else if (xnValue == 5)
        {
            xnButtonImage.sprite = x5Sprite;
        }
    }

    bool isBirdFlyReward = false;

    /// <summary>
    /// The bird-fly entry point. It marks the popup as a bird reward, so OnClaim, Update and
    /// IETextAnim take the bird branches. Unlike the spin path, no type hides the multiplier button
    /// here.
    /// </summary>
    public void OnOpen(BirdFlyRewardItem rewardItem)
    {
        isBirdFlyReward = true;

        x2Reward = false;
        received = false;

        currentBirdFlyRewardItem = rewardItem;

        if (currentBirdFlyRewardItem != null)
        {
            SetSpriteForXnButton();

            tittleText.text = currentBirdFlyRewardItem.rewardTittle;

            rewardImage.sprite = currentBirdFlyRewardItem.rewardImage;
            rewardImage.SetNativeSize();

            skeletonGraphic.AnimationState.SetAnimation(0, startAnim, false);
            skeletonGraphic.AnimationState.AddAnimation(0, idleAnim, true, 0);

            switch (currentBirdFlyRewardItem.rewardType)
            {
                case BirdFlyType.Gold:
                    goldDescriptionContainer.SetActive(true);
                    goldDescriptionText.text = currentBirdFlyRewardItem.rewardDescription;
                    goldRewardText.text = currentBirdFlyRewardItem.rewardValue.ToCurrency();
                    currentRewardText = goldRewardText;
                    currentDescriptionText = goldDescriptionText;
                    break;

                case BirdFlyType.ActiveMiracleRain:
                    miracleRainDescriptionContainer.SetActive(true);
                    miracleRainDescriptionText.text = currentBirdFlyRewardItem.rewardDescription;
                    miracleRainRewardText.text = currentBirdFlyRewardItem.rewardValue.TimeToString();
                    currentRewardText = miracleRainRewardText;
                    currentDescriptionText = miracleRainDescriptionText;
                    break;

                case BirdFlyType.ActiveBeLikeBee:
                    beLikeBeeDescriptionContainer.SetActive(true);
                    beLikeBeeDescriptionText.text = currentBirdFlyRewardItem.rewardDescription;
                    beLikeBeeRewardText.text = currentBirdFlyRewardItem.rewardValue.TimeToString();
                    currentRewardText = beLikeBeeRewardText;
                    currentDescriptionText = beLikeBeeDescriptionText;
                    break;

                case BirdFlyType.ActiveAntiBug:
                    antibugDescriptionContainer.SetActive(true);
                    antiBugDescriptionText.text =
                    currentBirdFlyRewardItem.rewardDescription;
                    antiBugRewardText.text = currentBirdFlyRewardItem.rewardValue.TimeToString();
                    currentRewardText = antiBugRewardText;
                    currentDescriptionText = antiBugDescriptionText;
                    break;
            }
        }

        // The multiplier is offered only if a rewarded video is ready when the popup opens.
        if (!AdsGameManager.Instance.IsVideoReady())
        {
            claimX2ButtonObj.SetActive(false);
        }

        SoundManager.instance.PlaySpinItemReward();

        x2ButtonAnim = claimX2ButtonObj.transform.DOScale(1.05f, 0.25f).SetLoops(-1, LoopType.Yoyo);
    }
}
