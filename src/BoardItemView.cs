/*
 * Displays one board of slot views with its lock overlay and handles unlocking by coins or by a
 * series of rewarded videos. Init binds the BoardItem, gives each slot view the slot keyed by its
 * index as a string, picks the ground sprite and calls UpdateUI. Level and coin events refresh the
 * lock text and buttons; coin changes also toggle the can-unlock highlight. The ad callback only
 * sets a flag, and Update then counts the video, resetting the shared counter once the required
 * count is reached. Highlight methods pass PlantManager's planting and placing modes on to the
 * slot views.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using LorleRo;

public class BoardItemView : MonoBehaviour
{
    [SerializeField]
    private Transform lockObject;
    [SerializeField]
    private SkeletonGraphic lockObjectAnim;
    [Space(10f)]
    [Spine.Unity.SpineAnimation]
    [SerializeField]
    private string idleLockAnim;
    [Spine.Unity.SpineAnimation]
    [SerializeField]
    private string activeLockAnim;
    [SerializeField]
    private Button unlockedButton;
    [SerializeField]
    private Text requireLevelText;
    [SerializeField]
    private Transform topTutorialPos, bottomTutorialPos;

    [SerializeField]
    private BoardItem boardItem;
    public List<BoardItemSlotView> itemSlotsView;

    [Space(10f)]
    [SerializeField]
    private Sprite ground2Sprite;
    [SerializeField]
    private Sprite ground3Sprite;
    [SerializeField]
    private Image groundImage;

    [Space(10f)]
    [SerializeField]
    private Sprite canUnlockSprite;

    [SerializeField]
    private Sprite canNotUnlockSprite;

    [SerializeField]
    private Animator lockObjectAnimator;

    [SerializeField]
    private GameObject lockGradientLightObj;

    [Space(10f)]
    [SerializeField]
    private Color canUnlockedColor;

    [SerializeField]
    private Color canNotUnlockedColor;

    [Space(10f)]
    [SerializeField]
    private UIOptimizeHolder uiOptimizeHolder;

    [Space(10f)]
    [SerializeField]
    private RectTransform birdChildFlyTargetPos;

    [Space(10f)]
    [SerializeField]
    private Text unlockWithVideoText;

    [SerializeField]
    private Image unlockWithVideoProgressImage;

    [SerializeField]
    private GameObject unlockVideoButton;

    public RectTransform BirdChilcFlyTargetPos
    {
        get { return birdChildFlyTargetPos; }

    }

    public BoardItem BoardItem
    {
        get { return boardItem; }
    }

    public Transform TopTutorialPos { get => topTutorialPos; }
    public Transform BottomTutorialPos { get => bottomTutorialPos; }

    /// <summary>
    /// Holds the last text written, so UpdateUI assigns requireLevelText.text only when the string
    /// changes.
    /// </summary>
    private string currentCostText = "";

    /// <summary>
    /// Lets OnUnlockedButtonClick start unlocking once; nothing in this class sets it back to true.
    /// </summary>
    private bool _isClick = true;

    /// <summary>
    /// Tracks whether the can-unlock highlight is on, so CheckShowUnlockAnim applies each change
    /// only once.
    /// </summary>
    private bool lockedObjectAnimRunning = false;

    void Start()
    {
        EventDispacher<int>.AddListener(EventName.On_Level_Changed, OnLevelChanged);
        EventDispacher<double>.AddListener(EventName.On_Coin_Changed, OnCoinChanged);

        // Only boards that are still locked play the idle lock animation.
        if (!boardItem.UnLocked)
        {
            PlayLockAnimIdle();
        }
    }

    private void OnDestroy()
    {
        EventDispacher<int>.RemoveListener(EventName.On_Level_Changed, OnLevelChanged);
        EventDispacher<double>.RemoveListener(EventName.On_Coin_Changed, OnCoinChanged);
    }

    private void OnLevelChanged(int level)
    {
        UpdateUI();
    }

    private void OnCoinChanged(double coin)
    {
        UpdateUI();
        CheckShowUnlockAnim();
    }

    private void UpdateUI()
    {

        if (!boardItem.UnLocked)
        {
            
            // When the board can be unlocked, the coin button replaces the video button and the
            // text shows the formatted cost.
            if (boardItem.CanUnlock)
            {
                unlockVideoButton.SetActive(false);
                unlockedButton.gameObject.SetActive(true);
                var uiText = "Unlock\nwith\n" + boardItem.UnlockedCost.ToCurrency();
                if (!currentCostText.Equals(uiText))
                {
                    currentCostText = uiText;
                    requireLevelText.text = currentCostText;
                }
            }
            else
            {
                unlockedButton.gameObject.SetActive(false);
                if(boardItem.CanShowUnlockWithVideoUI())
                {
                    ActiveWatchVideoToUnlockBoard();
                }
                else
                {
                    unlockVideoButton.SetActive(false);
                }

                // Cost text shows when the unlock level is reached. It also shows when video
                // unlocking is done for this board (ShowUnlockVideoButton false), the level is not
                // reached and the config enables video unlock. Example: LevelUnlocked 5, current
                // index 3, video done, config on gives cost text; with the video not done, the
                // text reads "Unlock at level 5".
                if (boardItem.LevelUnlocked <= LevelManager.Instance.CurrentLevel.Index || (!boardItem.ShowUnlockVideoButton && boardItem.LevelUnlocked > LevelManager.Instance.CurrentLevel.Index && GameConfigManager.Instance.gameconfig.unlockBoardWithVideo == true))
                {
                    var uiText = "Unlock\nwith\n" + boardItem.UnlockedCost.ToCurrency();
                    if (!currentCostText.Equals(uiText))
                    {
                        currentCostText = uiText;
                        requireLevelText.text = currentCostText;
                    }
                }
                else
                {
                    var uiText = "Unlock\nat\nlevel " + boardItem.LevelUnlocked;
                    if (!currentCostText.Equals(uiText))
                    {
                        currentCostText = uiText;
                        requireLevelText.text = currentCostText;
                    }
                }
            }

            // Avoids calling SetActive when the text is already active.
            if (!requireLevelText.gameObject.activeInHierarchy)
                requireLevelText.gameObject.SetActive(true);
        }
        else
        {
            lockObjectAnim.gameObject.SetActive(false);
            requireLevelText.gameObject.SetActive(false);
            unlockedButton.gameObject.SetActive(false);
        }
    }

    private void ActiveWatchVideoToUnlockBoard()
    {
        unlockVideoButton.SetActive(true);
        // Progress comes from GameController's shared counter; with 2 of 5 videos the text is
        // "2/5" and the fill 0.4, clamped to 0..1.
        unlockWithVideoText.text = GameController.instance.BoardUnlockVideoCount.ToString() + "/" + boardItem.UnlockVideoCountRequire.ToString();
        unlockWithVideoProgressImage.fillAmount = Mathf.Clamp01((GameController.instance.BoardUnlockVideoCount * 1.0f) / (boardItem.UnlockVideoCountRequire * 1.0f));
    }

    private void PlayLockAnimIdle()
    {
        // A random delay of 0 to 1 seconds makes separate boards start their idle loops at
        // different times.
        TaskUtil.Schedule(this, () =>
        {
            lockObjectAnim.AnimationState.SetAnimation(0, idleLockAnim, true);
        }, Random.value);
    }

    public void OnWatchVideoUnlockButtonClick()
    {
        // While clicks are blocked the method returns at once and the flag stays false.
        if(!GameSetting.IsAllowClickButton)
        {
            Debug.LogError("Nadia-----------------789");

            GameSetting.IsAllowClickButton = false;
            return;
        }

        // When Bootstrap's _isCanClick is true, StartWaitForCanClick is called with a label and
        // the method goes on; otherwise it returns.
        if (Bootstrap.instance._isCanClick)
        {
            Debug.LogError("Nadia-----------------456");

            Bootstrap.instance.StartWaitForCanClick("Unlock Board");
        }
        else
        {
            Debug.LogError("Nadia-----------------123");

            return;
        }

        Debug.LogError("Watch Video Unlock board");


        // Blocks clicks until an ad callback restores the flag: reload failed, video not ready, or
        // the video's result or close callback.
        GameSetting.IsAllowClickButton = false;
        AdsGameManager.Instance.CheckReloadVideo(() =>
        {
            if (AdsGameManager.Instance.IsVideoReady())
            {
                AdsGameManager.Instance.ShowVideo(
                    (t) =>
                    {
                        if (t)
                        {
                            // Only a successful result sets the flag; the count itself is applied
                            // in Update rather than inside this callback.
                            isVideoUnlockBoardCompleted = true;
                        }
                        GameSetting.IsAllowClickButton = true;
                    },
                    () =>
                    {
                        GameSetting.IsAllowClickButton = true;
                    });
            }
            else
            {
                GameSetting.IsAllowClickButton = true;
            }
        }, () =>
        {
            GameSetting.IsAllowClickButton = true;
        });
    }

    /// <summary>
    /// Set by the ad callback and consumed once by the next Update.
    /// </summary>
    private bool isVideoUnlockBoardCompleted = false;
    private void Update()
    {
        if (isVideoUnlockBoardCompleted)
        {
            GameSetting.IsAllowClickButton = true;
            var currentCount = GameController.instance.BoardUnlockVideoCount;
            currentCount += 1;
            GameController.instance.BoardUnlockVideoCount = currentCount;
            var requireCount = boardItem.UnlockVideoCountRequire;
            // Example: require 3, counter at 2 goes to 3. The button hides, the counter resets to
            // 0 and ShowUnlockVideoButton becomes false, so UpdateUI then shows the cost text.
            if (currentCount >= requireCount)
            {
                unlockVideoButton.SetActive(false);
                GameController.instance.BoardUnlockVideoCount = 0;
                boardItem.ShowUnlockVideoButton = false;

                BoardManager.Instance.UpdateLastUnlockIndex();
            }


            UpdateUI();

            isVideoUnlockBoardCompleted = false;
            MyFirebase.Instance.SendLogEvent(FirebaseEventName.WATCH_VIDEO_OPEN_BOARD);

        }

    }


    public void ApplyNewOptimizeUIGroupItem()
    {
        // Builds one container group per slot view from its tree view's avatar object and hands
        // the list to uiOptimizeHolder.
        List<UIOptimizeContainerGroup> containerGroups = new List<UIOptimizeContainerGroup>();
        foreach (var i in itemSlotsView)
        {
            UIOptimizeContainerGroup group = new UIOptimizeContainerGroup();
            group.container = i.plantTreeView.AvatarObj;
            group.plantTreeView = i.plantTreeView;

            containerGroups.Add(group);
        }
        uiOptimizeHolder.ChangedContainerGroupItem(containerGroups);
    }

    public bool RemoveOptimizeUIGroupItem(PlantTreeView plantTreeView)
    {
        // Returns true only when a group for this tree view was found and removed.
        var rs = uiOptimizeHolder.ContainerGroup.Find(item => item.plantTreeView == plantTreeView);

        if (rs != null)
        {
            uiOptimizeHolder.ContainerGroup.Remove(rs);
            return true;
        }

        return false;
    }

    public void CheckShowUnlockAnim()
    {
        // Turns the highlight on once when the board is locked and BoardView allows unlocking. It
        // turns it off once when the board is unlocked or no longer allowed.
        if (!boardItem.UnLocked && BoardView.instance.CanUnlock(this) && !lockedObjectAnimRunning)
        {
            requireLevelText.color = canUnlockedColor;
            lockObject.GetComponent<Image>().sprite = canUnlockSprite;
            lockGradientLightObj.SetActive(true);
            lockedObjectAnimRunning = true;

            lockObjectAnimator.SetBool("UnlockAnim", true);
        }
        else if (boardItem.UnLocked || (!boardItem.UnLocked && !BoardView.instance.CanUnlock(this)))
        {
            if (lockedObjectAnimRunning)
            {
                requireLevelText.color = canNotUnlockedColor;
                lockObject.GetComponent<Image>().sprite = canNotUnlockSprite;
                lockObjectAnimator.SetBool("UnlockAnim", false);
                lockGradientLightObj.SetActive(false);
                lockedObjectAnimRunning = false;
            }
        }
    }

    public bool IsFullSlot()
    {
        // True when no slot view has IsLock true.
        return !itemSlotsView.Exists(item => item.IsLock);
    }

    public void OnUnlockedButtonClick()
    {
        // Requires BoardView's permission and PlantTreeMover.Instance.isMover to be false.
        if (BoardView.instance.CanUnlock(this) && !PlantTreeMover.Instance.isMover)
        {
            if (!_isClick) return;
            _isClick = false;

            lockObject.gameObject.SetActive(false);
            lockGradientLightObj.SetActive(false);
            lockObjectAnim.AnimationState.SetAnimation(0, activeLockAnim, false);
            // Waits the length of the active lock animation before hiding it, marking the board
            // unlocked and calling BoardView's CheckShowUnlockAnim.
            var delayTime = lockObjectAnim.AnimationState.GetCurrent(0).animation.duration;

            TaskUtil.Schedule(this, () =>
            {
                lockObjectAnim.gameObject.SetActive(false);
                boardItem.UnlockedItem();

                BoardView.instance.CheckShowUnlockAnim();
            }, delayTime);

            // Leaves whichever planting mode is active, so slot highlights are switched off.
            if (PlantManager.instance.IsHighlighting)
            {
                PlantManager.instance.Normal();
            }
            else if (PlantManager.instance.IsHighlightPlace)
            {
                PlantManager.instance.NormalPlace();
            }

            SoundManager.instance.PlayUnlockBoard();
        }
    }
    
    public void Init(BoardItem boardItem)
    {
        this.boardItem = boardItem;
        
        if (this.boardItem == null)
        {
            Debug.LogError("BoardItem null");
        }
        
        for (int i = 0; i < itemSlotsView.Count; i++)
        {
            // Slots are looked up by their index as a string key: "0", "1" and so on.
            itemSlotsView[i].Init(boardItem.GetSlot(i.ToString()));
        }

        // Even Index uses ground2Sprite, odd Index ground3Sprite.
        groundImage.sprite = (this.boardItem.Index % 2 == 0) ? ground2Sprite : ground3Sprite;

        UpdateUI();
    }

    public bool UnLocked
	{ 
		get
        {
            return boardItem.UnLocked;
        }
	}
    
    /// <summary>
    /// HighLight and Normal touch only slots whose IsLock is true, while the place variants touch
    /// every slot.
    /// </summary>
    public void HighLight()
    {
        foreach (var i in itemSlotsView)
        {
            if (i.IsLock)
                i.HighLight();
        }
    }

    public void Normal()
    {
        foreach (var i in itemSlotsView)
        {
            if (i.IsLock)
                i.Normal();
        }
    }

    public void HighLightPlace()
    {
        foreach (var i in itemSlotsView)
        {
            i.HighLightPlace();
        }
    }

    public void NormalPlace()
    {
        foreach (var i in itemSlotsView)
        {
            i.NormalPlace();
        }
    }

}
