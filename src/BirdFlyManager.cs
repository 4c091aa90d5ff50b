/*
 * Runs the flying-bird event. A keyed Timer fires OnTimerCompleted, which starts a flight once the
 * tutorial is done and no spin reward is waiting, or reschedules itself otherwise. BirdStartFly
 * tweens the bird across the screen between mirrored x positions with random y offsets, and
 * rescheduling the timer when the tween ends. A tap picks a weighted reward item, fills in its
 * reward data, spawns a falling BirdFlyBox and sends the bird away. The box later calls
 * GetRewardItem and ResetTimerWhenOpenBox, and ReceiveRewardValue applies power-up rewards.
 * currentState and clicking let the box and other UI block taps while this runs.
 */
using System;
using System.Linq;
using LorleRo;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class BirdFlyManager : MonoBehaviour
{
    [SerializeField] private RectTransform birdChildRect;
    [SpaceAttribute(10f), SerializeField, SpineAnimationAttribute] private string flyingAnim;
    [SerializeField, SpineAnimationAttribute] private string tapAnim;
    [SerializeField] private SkeletonGraphic birdSkeleton;
    [SerializeField] private RectTransform tapTargetPosition;
    [SerializeField] private float yRandomPos = 300f;
    [SerializeField] private RectTransform boxSpawnPos;

    private BirdFlyData birdFlyData;

    /// <summary>
    /// Replaced by a new Timer with key "BirdFlytimer" at each reschedule, and the old one is
    /// invalidated first if it is still active.
    /// </summary>
    private Timer timer;
    /// <summary>
    /// World position of the bird container at 75% of viewport height, set in Start. Its x is
    /// mirrored to pick the side a flight starts from.
    /// </summary>
    Vector2 originBirdChildPos;

    private string Key = "BirdFlyData";

    private Vector3 leftScreen;
    private Vector3 rightScreen;

    private bool stopBackgroundSound;

    public static BirdFlyManager instance;

    /// <summary>
    /// Set on each tap from BoardView. BirdFlyBox reads it every frame as the height where the
    /// falling box stops.
    /// </summary>
    public Transform smallestNearBottomScreenPos;

    private Vector3 startFlyPos;
    private Vector3 endFlyPos;
    private bool isRight;
    /// <summary>
    /// True from an accepted tap until ResetTimerWhenOpenBox. BoxTreeButton ignores clicks while it
    /// is set.
    /// </summary>
    public bool clicking;
    private BirdFlyItem currentItem;
    public BirdState currentState;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Starts as Died, so taps before the first flight are ignored by OnChildButtonClick.
        currentState = BirdState.Died;
        birdFlyData = BirdFlyData.Instance;
        timer = new Timer(Key + "timer", false);
        // Any timer already active under this key is invalidated, so each launch schedules the
        // configured start delay instead of continuing an earlier one.
        if (timer.isActive)
            timer.Invalidate();

        timer.OnComplete = OnTimerCompleted;
        // TimeSpan(0,0,s) reads the config value as whole seconds.
        timer.ScheduleTimer(new TimeSpan(0,0, GameConfigManager.Instance.birdFlyGameConfig.birdStartDelay));
        ReplaceBirdChildWithScreenSize();
        leftScreen = Camera.main.ViewportToWorldPoint(Vector3.zero);
        rightScreen = Camera.main.ViewportToWorldPoint(Vector3.one);
    }

    private void OnTimerCompleted()
    {
        // When the bird cannot appear yet, a fresh timer with birdTimeRestart seconds retries
        // later rather than dropping the appearance.
        if (TutorialManager.instance.TutorialDone && !SpinManager.instance.WaitingToShowRewardPopup)
        {
            // Start fly
            BirdStartFly();
        }
        else
        {
            if (timer.isActive)
                timer.Invalidate();

            timer = new Timer(Key + "timer", false);
            timer.OnComplete = OnTimerCompleted;
            timer.ScheduleTimer(new TimeSpan(0,0, GameConfigManager.Instance.birdFlyGameConfig.birdTimeRestart));
        }
    }


    [ContextMenu("ReplaceBirdChildWithScreenSize")]
    private void ReplaceBirdChildWithScreenSize()
    {
        // Viewport y 0.75 maps to the world height three quarters up the screen. Only that y is
        // copied and z is zeroed, so the container keeps its x.
        Vector3 ViewportYPerCentPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.75f, 0));
        Vector3 screenPos = birdChildRect.transform.position;
        screenPos.y = ViewportYPerCentPos.y;
        screenPos.z = 0;
        birdChildRect.transform.position = screenPos;
        originBirdChildPos = screenPos;
    }

    [ContextMenu("Max Random Pos Y")]
    private void MaxRandomPosY()
    {
        var newYPos = birdChildRect.transform.position;
        newYPos.y = newYPos.y + yRandomPos;
        birdChildRect.transform.position = newYPos;
    }

    [ContextMenu("Min Random Pos Y")]
    private void MinRandomPosY()
    {
        var newYPos = birdChildRect.transform.position;
        newYPos.y = newYPos.y - yRandomPos;
        birdChildRect.transform.position = newYPos;
    }

    private void BirdStartFly()
    {
        currentState = BirdState.Flying;
        stopBackgroundSound = false;
        // Random.value >= 0.5 gives each side about half the time. With originBirdChildPos.x = 3,
        // isRight starts at x 3 and ends at x -3, and otherwise the flight goes from -3 to 3.
        isRight = UnityEngine.Random.value >= 0.5f;
        startFlyPos = isRight
            ? new Vector2(originBirdChildPos.x, originBirdChildPos.y)
            : new Vector2(-originBirdChildPos.x, originBirdChildPos.y);

        endFlyPos = new Vector3(-startFlyPos.x, startFlyPos.y, 0);

        birdChildRect.transform.eulerAngles = isRight ? Vector2.left : Vector2.right;
        // Start and end get independent noise in [-yRandomPos, yRandomPos], so the path can slope.
        // With 300, the two ends can differ by up to 600 units.
        float yNoise = UnityEngine.Random.Range(-yRandomPos, yRandomPos);
        float yNoiseEnd = UnityEngine.Random.Range(-yRandomPos, yRandomPos);
        startFlyPos.y += yNoise;
        endFlyPos.y += yNoiseEnd;

        endFlyPos.z = 0;
        birdChildRect.transform.position = startFlyPos;
        birdChildRect.transform
            .DOMove(endFlyPos, GameConfigManager.Instance.birdFlyGameConfig.birdTotalSpeed)
            .OnComplete(() =>
            {
                if (timer.isActive)
                {
                    timer.Invalidate();
                }
                timer = new Timer(Key + "timer", false);
                timer.OnComplete = OnTimerCompleted;
                timer.ScheduleTimer(new TimeSpan(0,0, GameConfigManager.Instance.birdFlyGameConfig.birdTimeRestart));
            });

        // Flips the skeleton by direction so the bird faces the way it flies.
        birdSkeleton.Skeleton.FlipX = isRight;
        birdSkeleton.AnimationState.SetAnimation(0, flyingAnim, true);
        SoundManager.instance.PlayBirdFlyBackgroundSound();
        MyFirebase.Instance.SendLogEvent(FirebaseEventName.BIRD_IS_SHOW);
    }

    private void Update()
    {
        // Stops the flying sound once, when the bird passes the far screen edge in its direction
        // of travel. The flag is cleared at each flight start, and the edges are measured once in
        // Start.
        if (!stopBackgroundSound)
        {
            if (!isRight && birdChildRect.position.x >= rightScreen.x)
            {
                stopBackgroundSound = true;
                SoundManager.instance.StopBirdFlyBackgroundSound();
            }
            else if (isRight && birdChildRect.position.x <= leftScreen.x)
            {
                stopBackgroundSound = true;
                SoundManager.instance.StopBirdFlyBackgroundSound();
            }
        }
    }

    public void OnChildButtonClick()
    {
        // Taps outside a flight, or while Bootstrap's click gate is closed, are ignored. An
        // accepted tap closes that gate through StartWaitForCanClick.
        if (currentState == BirdState.Died) return;
        if (Bootstrap.instance._isCanClick)
        {
            Bootstrap.instance.StartWaitForCanClick("Bird Child");
        }
        else
        {
            return;
        }

        smallestNearBottomScreenPos = BoardView.instance.GetSmallestItemNearBottomScreen();
        clicking = true;
        // The board scroll is disabled after the tab finishes closing, or at once if the tab is
        // already hidden.
        if (Tab.instance.tabState != Tab.TabState.Hide)
        {
            Tab.instance.Close(() => { BoardView.instance.DisableScrollRect(); });
        }
        else
        {
            BoardView.instance.DisableScrollRect();
        }

        // Items are sorted by ascending weight, and the index RandomItem returns refers to this
        // sorted list, not to the asset order.
        var birdFlyItemOrderByWeight = birdFlyData.BirdFlyItem.OrderBy(item => item.weight).ToList();
        var probs = new int[birdFlyItemOrderByWeight.Count];

        for (var i = 0; i < birdFlyItemOrderByWeight.Count; i++)
        {
            probs[i] = birdFlyItemOrderByWeight[i].weight;
        }

        currentItem = birdFlyItemOrderByWeight[RandomItem(probs)];
        SetRewardData();
        FlyToTargetPosWhenTap();
        MyFirebase.Instance.SendLogEvent(FirebaseEventName.TAP_BIRD);
        SoundManager.instance.PlayBirdFlyWhenByTap();
        SoundManager.instance.StopBirdFlyBackgroundSound();
    }

    public void ResetTimerWhenOpenBox()
    {
        if (timer.isActive)
            timer.Invalidate();

        timer = new Timer(Key + "timer", false);
        timer.ScheduleTimer(new TimeSpan(0,0, GameConfigManager.Instance.birdFlyGameConfig.birdNewTimeRestart));
        timer.OnComplete = OnTimerCompleted;
        clicking = false;
        currentState = BirdState.Died;
    }

    private void FlyToTargetPosWhenTap()
    {
        birdSkeleton.AnimationState.SetAnimation(0, tapAnim, true);
        // The box comes from the "BirdFly" pool at boxSpawnPos, its scale is reset to 1 and Init
        // restarts its falling animation.
        var box = ObjectPoolManager.instance._Pool["BirdFly"].Spawn(ObjectPoolManager.instance.birdFlyBoxPrefab,
            boxSpawnPos.position, Quaternion.identity);
        box.transform.localScale = Vector3.one;
        box.GetComponent<BirdFlyBox>().Init();
        // The bird leaves toward the x where its flight would have ended, but at
        // tapTargetPosition's height. DOKill first stops the running flight tween so the two moves
        // do not overlap.
        var targetPos = endFlyPos;
        targetPos.y = tapTargetPosition.position.y;
        birdChildRect.transform.DOKill();
        birdChildRect.transform.DOMove(targetPos,
            GameConfigManager.Instance.birdFlyGameConfig.birdTotalSpeedWhenDied);
    }

    public void DiedBySpin()
    {
        var targetPos = endFlyPos;
        targetPos.y = tapTargetPosition.position.y;
        birdChildRect.transform.DOKill();
        birdChildRect.transform.DOMove(targetPos,
            GameConfigManager.Instance.birdFlyGameConfig.birdTotalSpeedWhenDied).OnComplete(() =>
        {
            ResetTimerWhenOpenBox();
        });
    }

    private void SetRewardData()
    {
        // Writes into the chosen list element, so its values stay on it until a later tap
        // overwrites them. For Gold, the value is 600 × the board's total plant tree DPS: a DPS of
        // 2.5 gives 1500. Power-up types store that power-up's ActivedTime, and AddenSpin leaves
        // the item as it is.
        switch (currentItem.type)
        {
            case BirdFlyType.Gold:
                var value = 600 * BoardManager.Instance.TotalPlantTreeDps();
                currentItem.rewardDescription = "Nutries";
                currentItem.rewardValue = value;
                Debug.LogError(currentItem.rewardValue);
                break;

            case BirdFlyType.ActiveMiracleRain:
                var makeItRainPowerUp =
                    PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(MiracleRainPowerUp)));
                currentItem.rewardDescription = "Apply MAKE IT RAIN in ";
                currentItem.rewardValue = makeItRainPowerUp.ActivedTime;
                break;
            case BirdFlyType.ActiveBeLikeBee:
                var beLikeBeePowerUp =
                    PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(BeLikeBeePowerUp)));
                currentItem.rewardDescription = "Apply BE LIKE BEE in ";
                currentItem.rewardValue = beLikeBeePowerUp.ActivedTime;
                break;
            case BirdFlyType.ActiveAntiBug:
                var antiBugPowerup =
                    PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(AntiBugPowerUp)));
                currentItem.rewardDescription = "Apply ANTI BUG in ";
                currentItem.rewardValue = antiBugPowerup.ActivedTime;
                break;
            case BirdFlyType.AddenSpin:
                break;
        }
    }

    public BirdFlyRewardItem GetRewardItem()
    {
        // Copies the current item's display fields into a new object, so the popup gets a
        // snapshot. currentItem must first have been set by a tap.
        return new BirdFlyRewardItem
        {
            rewardImage = currentItem.rewardImage,
            rewardTittle = currentItem.rewardTittle,
            rewardDescription = currentItem.rewardDescription,
            rewardValue = currentItem.rewardValue,
            rewardType = currentItem.type
        };
    }

    public enum BirdState
    {
        Died,
        Flying
    }

    /// <summary>
    /// Roulette-wheel pick: each index is chosen with probability weight/total. With weights
    /// {1,3,6} (total 10), a point of 2.5 passes index 0 (2.5-1=1.5) and stops at index 1 because
    /// 1.5 &lt; 3.
    /// </summary>
    private int RandomItem(int[] probs)
    {
        var total = 0;

        foreach (int elem in probs)
        {
            total += elem;
        }

        // Random.value can be exactly 1, making the point equal total. No remaining weight then
        // exceeds it, so the loop ends and the last index is returned. All-zero weights also end
        // at the last index.
        var randomPoint = UnityEngine.Random.value * total;
        for (var i = 0; i < probs.Length; i++)
        {
            if (randomPoint < probs[i])
                return i;
            else
                randomPoint -= probs[i];
        }

        return probs.Length - 1;
    }

    public void ReceiveRewardValue(bool xnValue)
    {
        // When xnValue is true, ActivateXn receives the configured multiplier, and otherwise a
        // plain Activate(false) runs. Both paths then call StartWaiting, and Gold does nothing
        // here.
        var xn = GameConfigManager.Instance.birdFlyGameConfig.birdXnValue;
        var rewardItem = GetRewardItem();
        switch (rewardItem.rewardType)
        {
            case BirdFlyType.Gold:
                break;
            case BirdFlyType.ActiveMiracleRain:
                var makeItRainPowerUp =
                    PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(MiracleRainPowerUp)));
                if (xnValue)
                    makeItRainPowerUp.ActivateXn(xn);
                else
                    makeItRainPowerUp.Activate(false);

                makeItRainPowerUp.StartWaiting();
                break;
            case BirdFlyType.ActiveBeLikeBee:
                var beLikeBeePowerUp =
                    PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(BeLikeBeePowerUp)));
                if (xnValue)
                    beLikeBeePowerUp.ActivateXn(xn);
                else
                    beLikeBeePowerUp.Activate(false);

                beLikeBeePowerUp.StartWaiting();
                break;
            case BirdFlyType.ActiveAntiBug:
                var antiBugPowerUp =
                    PowerUpManager.Instance.Powerups.Find(item => item.GetType().Equals(typeof(AntiBugPowerUp)));
                if (xnValue)
                    antiBugPowerUp.ActivateXn(xn);
                else
                    antiBugPowerUp.Activate(false);

                antiBugPowerUp.StartWaiting();
                break;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Draws the last planned flight path in the Scene view.
        Gizmos.DrawLine(startFlyPos, endFlyPos);
    }
}
