using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LorleRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The spin tab's wheel. A spin is free once every TimeToSpinReload seconds (and always during the
/// tutorial), otherwise it costs a rewarded video. The slot is drawn by the SpinData weights, the
/// wheel turns onto it, and the reward popup opens; the reward is applied when it is claimed.
/// </summary>
public class SpinManager : MonoBehaviour
{
    public static SpinManager instance;

    [SerializeField]
    private Transform wheel;
    /// <summary>
    /// The wheel's slot images, in SpinData order, clockwise from the pointer.
    /// </summary>
    [SerializeField]
    private List<Image> slotIcons;
    [SerializeField]
    private GameObject freeSpinObj;
    [SerializeField]
    private GameObject videoSpinObj;
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private Text tittleText;
    [SerializeField]
    private string[] tittles = { "SPIN THE WHEEL", "TRY YOUR LUCK", "WIN A SPECIAL SEED" };
    [SerializeField]
    private int turns = 5;
    [SerializeField]
    private float minSpinTime = 3f;

    private const string Key = "SpinManager";
    private Timer timer;
    private SpinRewardItem currentReward;
    private bool watchVideoCompleted;

    public bool Spinning { get; private set; }

    /// <summary>
    /// True from the start of a spin until its reward is claimed.
    /// </summary>
    public bool WaitingToShowRewardPopup { get; set; }

    /// <summary>
    /// A free spin may be followed by an advert on claim; a spin paid by a video is not.
    /// </summary>
    public bool ShowAdsWhenReceivedReward { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        List<SpinItem> items = SpinData.Instance.SpinItem;
        for (int i = 0; i < slotIcons.Count && i < items.Count; i++)
        {
            slotIcons[i].sprite = items[i].icon;
        }
        timer = new Timer(Key + "timer", false);
        timer.OnUpdate = UpdateTimeText;
        timer.OnComplete = OnTimerCompleted;
        UpdateButton();
        if (!timer.isActive)
        {
            ShowReadyNotification();
        }
    }

    private void Update()
    {
        if (watchVideoCompleted)
        {
            watchVideoCompleted = false;
            MyFirebase.Instance.SendLogEvent("WATCH_VIDEO_SPIN");
            Spin(false);
        }
    }

    private bool IsFree
    {
        get
        {
            return !timer.isActive || !TutorialManager.instance.TutorialDone;
        }
    }

    public void OnSpinButtonClick()
    {
        if (Spinning || WaitingToShowRewardPopup)
        {
            return;
        }
        if (IsFree)
        {
            Spin(true);
            return;
        }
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

    /// <summary>
    /// Shows one of the titles, popping in.
    /// </summary>
    public void RandomTittleAnim()
    {
        tittleText.text = tittles[UnityEngine.Random.Range(0, tittles.Length)];
        tittleText.transform.DOKill();
        tittleText.transform.localScale = Vector3.zero;
        tittleText.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
    }

    public void ResetWheel()
    {
        wheel.localEulerAngles = Vector3.zero;
        UpdateButton();
    }

    /// <summary>
    /// Applies the claimed reward: a seed to the special tree drawn for it, or a booster run
    /// (doubled with x2). Gold is paid by the popup itself.
    /// </summary>
    public void ReceiveSpinValue(bool x2)
    {
        switch (currentReward.rewardType)
        {
            case SpinType.CollectCard:
                TreeManager.Instance.ReceiveCollectCardValue();
                break;
            case SpinType.ActiveMiracleRain:
                ActivatePowerUp(typeof(MiracleRainPowerUp), x2);
                break;
            case SpinType.ActiveAntiBug:
                ActivatePowerUp(typeof(AntiBugPowerUp), x2);
                break;
            case SpinType.ActiveBeLikeBee:
                ActivatePowerUp(typeof(BeLikeBeePowerUp), x2);
                break;
        }
    }

    private void ActivatePowerUp(Type type, bool x2)
    {
        AbstractPowerup powerUp = PowerUpManager.Instance.Powerups.Find(item => item.GetType() == type);
        if (x2)
        {
            powerUp.ActivateXn(2);
        }
        else
        {
            powerUp.Activate(false);
        }
        powerUp.StartWaiting();
    }

    private void Spin(bool free)
    {
        Spinning = true;
        WaitingToShowRewardPopup = true;
        ShowAdsWhenReceivedReward = free;
        if (free)
        {
            timer.ScheduleTimer(TimeSpan.FromSeconds(GameConfigManager.Instance.TimeToSpinReload));
        }
        UpdateButton();
        NotificationCenter.instance.UpdateNotification(false, NotificationCenter.NotificationType.SpinNotification);
        // A bird in flight leaves, as its gift could not be opened while the reward waits.
        if (BirdFlyManager.instance.currentState == BirdFlyManager.BirdState.Flying && !BirdFlyManager.instance.clicking)
        {
            BirdFlyManager.instance.DiedBySpin();
        }
        int index = DrawSlot();
        currentReward = CreateReward(SpinData.Instance.SpinItem[index]);
        SoundManager.instance.PlaySpin();
        StartCoroutine(IERotate(index, free));
    }

    /// <summary>
    /// Seed slots are left out once every special tree has its seeds. During the tutorial, and
    /// while the first special tree is being filled (in PercentSpecialTreeFake percent of spins),
    /// a seed slot is given; otherwise the slot is drawn by weight: weights 20 and 10 give the
    /// first two out of three times.
    /// </summary>
    private int DrawSlot()
    {
        List<SpinItem> items = SpinData.Instance.SpinItem;
        bool canCard = TreeManager.Instance.CanReceivedCardTree;
        List<int> cards = new List<int>();
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].type == SpinType.CollectCard)
            {
                cards.Add(i);
            }
        }
        if (canCard && cards.Count > 0 && (!TutorialManager.instance.TutorialDone ||
            GameSetting.FakeSpecialTree && UnityEngine.Random.Range(0, 100) < GameConfigManager.Instance.PercentSpecialTreeFake))
        {
            return cards[UnityEngine.Random.Range(0, cards.Count)];
        }
        return SlotByWeight(items, canCard, UnityEngine.Random.value);
    }

    /// <summary>
    /// The slot at that fraction (0 to 1) of the summed weights, walking the slots in order; seed
    /// slots count only when canCard.
    /// </summary>
    public static int SlotByWeight(List<SpinItem> items, bool canCard, float fraction)
    {
        int total = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (canCard || items[i].type != SpinType.CollectCard)
            {
                total += items[i].weight;
            }
        }
        float point = fraction * total;
        int last = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (!canCard && items[i].type == SpinType.CollectCard)
            {
                continue;
            }
            last = i;
            if (point < items[i].weight)
            {
                return i;
            }
            point -= items[i].weight;
        }
        return last;
    }

    /// <summary>
    /// Gold shows its rewardValue times the board's DPS (600 times, as the popup pays); a booster
    /// shows its run time; a seed names the special tree drawn for it.
    /// </summary>
    private SpinRewardItem CreateReward(SpinItem item)
    {
        SpinRewardItem reward = new SpinRewardItem
        {
            rewardType = item.type,
            rewardImage = item.rewardImage,
            rewardTittle = item.rewardTittle
        };
        switch (item.type)
        {
            case SpinType.Gold:
                reward.rewardValue = item.rewardValue * BoardManager.Instance.TotalPlantTreeDps();
                reward.rewardDescription = "Nutries";
                break;
            case SpinType.CollectCard:
                Tree tree = TreeManager.Instance.RandomCollectCard();
                reward.rewardValue = 1;
                reward.rewardDescription = "<color=#FEFFD7>+1</color> " + tree.Name + " seed";
                break;
            case SpinType.ActiveMiracleRain:
                reward.rewardValue = FindPowerUp(typeof(MiracleRainPowerUp)).ActivedTime;
                reward.rewardDescription = "Apply MAKE IT RAIN in ";
                break;
            case SpinType.ActiveAntiBug:
                reward.rewardValue = FindPowerUp(typeof(AntiBugPowerUp)).ActivedTime;
                reward.rewardDescription = "Apply ANTI BUG in ";
                break;
            case SpinType.ActiveBeLikeBee:
                reward.rewardValue = FindPowerUp(typeof(BeLikeBeePowerUp)).ActivedTime;
                reward.rewardDescription = "Apply BE LIKE BEE in ";
                break;
        }
        item.rewardDescription = reward.rewardDescription;
        return reward;
    }

    private AbstractPowerup FindPowerUp(Type type)
    {
        return PowerUpManager.Instance.Powerups.Find(item => item.GetType() == type);
    }

    /// <summary>
    /// Turns the wheel clockwise a few whole turns onto the slot, slowing down to a stop, then
    /// opens the reward popup.
    /// </summary>
    private IEnumerator IERotate(int index, bool free)
    {
        float step = 360f / SpinData.Instance.SpinItem.Count;
        float start = wheel.localEulerAngles.z;
        float target = -(turns * 360f + index * step);
        float duration = Mathf.Max(SoundManager.instance.SpinClicpLength(), minSpinTime);
        float time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            float k = 1f - Mathf.Pow(1f - Mathf.Clamp01(time / duration), 3f);
            wheel.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(start, target, k));
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        Spinning = false;
        SpinRewardItem reward = currentReward;
        Menu.instance.OpenPopup<SpinRewardPopup>("Popups/SpinRewardPopup", popup =>
        {
            popup.OnOpen(reward, free);
        }, true);
    }

    private void UpdateButton()
    {
        bool free = IsFree;
        freeSpinObj.SetActive(free);
        videoSpinObj.SetActive(!free);
        timeText.gameObject.SetActive(!free);
        UpdateTimeText();
    }

    private void UpdateTimeText()
    {
        TimeSpan left = timer.GetTimeLeft();
        timeText.text = string.Format("{0:D2}:{1:D2}", (int)left.TotalMinutes, left.Seconds);
    }

    private void OnTimerCompleted()
    {
        UpdateButton();
        ShowReadyNotification();
    }

    /// <summary>
    /// The spin tab's badge tells a free spin is ready, unless the tab is open.
    /// </summary>
    private void ShowReadyNotification()
    {
        if (NotificationCenter.instance.CanShowNotification() && Tab.instance.tabState != Tab.TabState.Spin)
        {
            NotificationCenter.instance.UpdateNotification(true, NotificationCenter.NotificationType.SpinNotification);
        }
    }
}
