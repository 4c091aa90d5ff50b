/*
 * Shows one tree on the board and runs its gameplay. It adds a Spine SkeletonGraphic for the
 * tree's current level and switches track 0 between buffed and idle loops. It produces oxygen once
 * per second from a coroutine and on every tap, and spawns pooled particles, oxygen and bubbles.
 * It also runs each tree's bug cycle through a timer keyed by tree key and seed. Pointer input
 * either drags the tree through PlantTreeMover or shows long-press info and passes the drag on to
 * the board's scroll rect. Global events are filtered by the slot's tree key and seed, so only the
 * matching view reacts. SetData must run before any handler, since nearly all of them read slot.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Implements the pointer and drag interfaces so taps and drags on the tree image reach this view.
/// Drags it does not take for moving the tree are forwarded to the board scroll rect, so the board
/// still scrolls when a drag starts on a tree.
/// </summary>
public class PlantTreeView : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler,
    IPointerClickHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Progress view shown while the tree is planting; SetData turns it on and
    /// OnPlantProgressCompleted turns it off.
    /// </summary>
    [SerializeField] private PlantWaitting plantWaitting;
    public PlantWaitting PlantWaitting => plantWaitting;

    /// <summary>
    /// Host object for the SkeletonGraphic, which is added at runtime and destroyed and re-added
    /// whenever the skeleton asset changes or the tree is pushed to the box.
    /// </summary>
    [SerializeField] private GameObject skeletonGraphicObj;
    public GameObject AvatarObj => skeletonGraphicObj;

    /// <summary>
    /// Anchor for the upgrade particle; its localPosition is passed, with this transform as parent.
    /// </summary>
    [SerializeField] private Transform particleUpgradePos;
    /// <summary>
    /// Anchor for the evolve particle; unlike the other anchors, its world position is passed.
    /// </summary>
    [SerializeField] private Transform particleEvolvePos;
    [SerializeField] private Transform particlePlantTreePos;
    [SerializeField] private Transform bugDiedPos;
    /// <summary>
    /// Loop effect for special or gift trees, started when such a tree is shown and stopped when it
    /// is pushed to the box.
    /// </summary>
    [SerializeField] private ParticleSystem particleSpecialTree;
    /// <summary>
    /// Copy of slot.Looked taken in SetData.
    /// </summary>
    public bool looked;
    /// <summary>
    /// Spine animation names; buffed and idle run on track 0, tap mix is set on track 1 on top of
    /// them.
    /// </summary>
    [Space(20)] private string buffedAnim = "buffed";

    private string idleAnim = "idle";
    private string tapMixAnim = "tap mix";

    /// <summary>
    /// Board slot whose tree this view shows. Most handlers dereference it without a null check.
    /// </summary>
    public BoardItemSlot slot;
    /// <summary>
    /// Handle of the IEUpdate production loop; it is stopped before every restart so each view runs
    /// at most one loop.
    /// </summary>
    private Coroutine coUpdateRuntime;
    /// <summary>
    /// Stays null until a grown tree is shown; OnUpgradeTree uses that to tell a first appearance
    /// from an evolve or a level-up.
    /// </summary>
    private SkeletonGraphic skeletonGraphic;
    /// <summary>
    /// Pooled Bug instance under this transform; set to null once the bug dies.
    /// </summary>
    private Bug bug;
    /// <summary>
    /// When true, oxygen and bubbles come from the tutorial pools and OxigenView and BubbleView are
    /// told a tutorial is running.
    /// </summary>
    public bool bugTutorialShowByThis;
    /// <summary>
    /// When true, timed and auto-tap production still credits oxygen but spawns no oxygen or bubble
    /// visuals.
    /// </summary>
    [HideInInspector] public bool hideByOptimize;

    /// <summary>
    /// Set by AutoTap and cleared by StopAutoTap. While it is set, the per-second loop credits
    /// nothing and shows oxygen with value 0; AddOxigenAutoTap does the crediting instead.
    /// </summary>
    private bool isAutoTap;
    /// <summary>
    /// Hits on an alive bug; the bug dies when this equals TotalTapRemoveBug, and the count resets
    /// on death and in SetData.
    /// </summary>
    private int totalTapForBug;
    /// <summary>
    /// Taps made while the TapToGetMoreTokens tutorial is showing; the fifth one moves the tutorial
    /// on.
    /// </summary>
    private int totalTapForTutorial;
    /// <summary>
    /// True from a mover drag starting in OnPointerDown until OnPointerUp or ApplyDataWhenPause
    /// ends it.
    /// </summary>
    public bool moving;
    private Transform originParent;

    /// <summary>
    /// Which loop track 0 is running. A plain level-up replays buffed-then-idle only from Idle, so
    /// a running buffed loop is not cut off.
    /// </summary>
    public enum PlantTreeAnimState
    {
        Idle,
        Buffed
    };

    /// <summary>
    /// Registers the three global listeners; OnDestroy removes the same three.
    /// </summary>
    private void Start()
    {
        EventDispacher<PlantTreeData>.AddListener(EventName.On_Upgrade_Tree, OnUpgradeTree);
        EventDispacher<TreeBug>.AddListener(EventName.On_Invoke_Bug, OnBugChanged);
        EventDispacher<string>.AddListener(EventName.On_Watch_Video_Completed_From_TreeView, OnWatchVideoCompletedFromTreeView);
    }

    /// <summary>
    /// Removes the listeners so the static dispatcher does not call back into a destroyed view.
    /// </summary>
    private void OnDestroy()
    {
        EventDispacher<PlantTreeData>.RemoveListener(EventName.On_Upgrade_Tree, OnUpgradeTree);
        EventDispacher<TreeBug>.RemoveListener(EventName.On_Invoke_Bug, OnBugChanged);
        EventDispacher<string>.RemoveListener(EventName.On_Watch_Video_Completed_From_TreeView, OnWatchVideoCompletedFromTreeView);
    }

    /// <summary>
    /// Handles three cases for the matching tree. With no skeleton yet it builds the first one. If
    /// the incoming avatar asset differs, it rebuilds the skeleton (evolve). Otherwise it treats
    /// the event as a level-up on the same skeleton.
    /// </summary>
    private void OnUpgradeTree(PlantTreeData plantTreeAvatar)
    {
        // Runs before the match test below; ScrollToParentItem applies its own key, seed and lock
        // checks and also needs level above 1 and a visible tab.
        ScrollToParentItem(plantTreeAvatar);
        // A tree is matched by both key and seed; a locked slot ignores the event.
        if (slot != null && !slot.Looked && slot.PlantTree.tree.Key == plantTreeAvatar.key &&
            slot.PlantTree.seed.Equals(plantTreeAvatar.seed))

        {
            // First display: while none of the anti-bug, miracle-rain or be-like-bee buffs is
            // active, buffed plays once and then idle loops. While any of them is active, buffed
            // loops.
            if (skeletonGraphic == null)
            {
                skeletonGraphic = skeletonGraphicObj.AddComponent<SkeletonGraphic>();
                skeletonGraphic.skeletonDataAsset = plantTreeAvatar.avatar;
                skeletonGraphic.Initialize(true);
                if (slot.plantTree.tree.SpecialTree || slot.plantTree.tree.GiftTree)
                    ActivateSpecialTreeParticle();
                if (!GameSetting.antiBugActive && !GameSetting.miracleRainActive && !GameSetting.beLikeBeeActive)
                {
                    // AddAnimation with delay 0 queues idle behind the one-shot buffed, so idle
                    // starts when buffed ends.
                    skeletonGraphic.AnimationState.SetAnimation(0, buffedAnim, false);
                    skeletonGraphic.AnimationState.AddAnimation(0, idleAnim, true, 0);
                    currentAnimLoopState = PlantTreeAnimState.Idle;
                }
                else
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, buffedAnim, true);
                    currentAnimLoopState = PlantTreeAnimState.Buffed;
                }
                SpawnEvolveParticle();
                CheckShowGrownPopup();
            }
            else if (skeletonGraphic.skeletonDataAsset != plantTreeAvatar.avatar)
            {
                // DestroyImmediate takes the old component off at once; Destroy would leave it
                // attached until the end of the frame, beside the new one.
                DestroyImmediate(skeletonGraphicObj.GetComponent<SkeletonGraphic>());
                skeletonGraphic = skeletonGraphicObj.AddComponent<SkeletonGraphic>();
                skeletonGraphic.skeletonDataAsset = plantTreeAvatar.avatar;
                skeletonGraphic.Initialize(true);
                if (!GameSetting.antiBugActive && !GameSetting.miracleRainActive && !GameSetting.beLikeBeeActive)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, buffedAnim, false);
                    skeletonGraphic.AnimationState.AddAnimation(0, idleAnim, true, 0);
                    currentAnimLoopState = PlantTreeAnimState.Idle;
                }
                else
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, buffedAnim, true);
                    currentAnimLoopState = PlantTreeAnimState.Buffed;
                }
                // While the first-open flag is set, the particles wait 0.5 s. The flag is cleared
                // at the end of this handler, so only the first matching upgrade after it is set
                // gets the delay.
                if (Tab.instance.OpenTabTreeFirstTime == true)
                {
                    TaskUtil.Schedule(this, () =>
                    {
                        SpawnEvolveParticle();
                        // Evolve passes true to ParticleUpgradeTree.Init, whereas a plain level-up
                        // passes upgradeX10.
                        ObjectPoolManager.instance._Pool["ParticleUpgradeTree"]
                            .SpawnLocal(
                                ObjectPoolManager.instance.particleUpgradeTreePrefab,
                                particleUpgradePos.localPosition, Quaternion.identity, transform)
                            .GetComponent<ParticleUpgradeTree>()
                            .Init(true);
                    }, 0.5f);
                }
                else
                {
                    SpawnEvolveParticle();
                    ObjectPoolManager.instance._Pool["ParticleUpgradeTree"]
                        .SpawnLocal(
                            ObjectPoolManager.instance.particleUpgradeTreePrefab,
                            particleUpgradePos.localPosition, Quaternion.identity, transform)
                        .GetComponent<ParticleUpgradeTree>()
                        .Init(true);
                }
                CheckShowGrownPopup();
            }
            else
            {
                if (Tab.instance.OpenTabTreeFirstTime == true)
                {
                    TaskUtil.Schedule(this, () =>
                    {
                        ObjectPoolManager.instance._Pool["ParticleUpgradeTree"]
                            .SpawnLocal(
                                ObjectPoolManager.instance.particleUpgradeTreePrefab,
                                particleUpgradePos.localPosition, Quaternion.identity, transform)
                            .GetComponent<ParticleUpgradeTree>()
                            .Init(plantTreeAvatar.upgradeX10);

                        // The TapToUpgradeTree tutorial step is advanced only on this delayed
                        // path.
                        if (TutorialManager.instance.CanActivate(TutorialType.TapToUpgradeTree))
                            TutorialManager.instance.CurrentTutorialStep.NextStep();
                    }, 0.5f);
                }
                else
                {
                    ObjectPoolManager.instance._Pool["ParticleUpgradeTree"]
                        .SpawnLocal(
                            ObjectPoolManager.instance.particleUpgradeTreePrefab,
                            particleUpgradePos.localPosition,
                            Quaternion.identity, transform)
                        .GetComponent<ParticleUpgradeTree>()
                        .Init(plantTreeAvatar.upgradeX10);
                }
                // On a plain level-up the grown popup is considered only once the upgrader reports
                // MaxUpgraded.
                if (slot.plantTree.tree.upgrader.MaxUpgraded)
                {
                    CheckShowGrownPopup();
                }
                // Replays buffed once and then idle only when idle is looping; a buffed loop from
                // an active global buff is left running.
                if (currentAnimLoopState == PlantTreeAnimState.Idle)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, buffedAnim, false);
                    skeletonGraphic.AnimationState.AddAnimation(0, idleAnim, true, 0);
                }
            }
            // At level 1 the view joins the board's list; the Contains check prevents a duplicate
            // entry on repeated events.
            if (slot.plantTree.tree.upgrader.CurrentLevel == 1 && !BoardView.instance.ListPlantTreeViews.Contains(this))
                BoardView.instance.ListPlantTreeViews.Add(this);

            Tab.instance.OpenTabTreeFirstTime = false;
        }
    }

    /// <summary>
    /// Shows and starts the special or gift tree loop effect.
    /// </summary>
    private void ActivateSpecialTreeParticle()
    {
        particleSpecialTree.gameObject.SetActive(true);
        particleSpecialTree.Play();
    }

    /// <summary>
    /// Stops the effect and hides its object; used when the tree leaves the board for the box.
    /// </summary>
    private void DeActivateSpecialTreeParticle()
    {
        particleSpecialTree.Stop();
        particleSpecialTree.gameObject.SetActive(false);
    }

    /// <summary>
    /// Spawns the evolve particle as a child of this view, using the prefab's own local rotation.
    /// </summary>
    private void SpawnEvolveParticle()
    {
        ObjectPoolManager.instance._Pool["ParticleEvolveTree"]
            .SpawnLocal(ObjectPoolManager.instance.particleEvolveTreePrefab, particleEvolvePos.position,
                ObjectPoolManager.instance.particleEvolveTreePrefab.transform.localRotation, transform)
            .GetComponent<ParticleEvolveTree>()
            .Init();
    }

    /// <summary>
    /// Shows the grown popup 0.5 s later, paying twice the upgrader's cost at the tree's level
    /// bucket. It skips when a tutorial is showing or unfinished, when the bug tutorial is pending,
    /// or when a popup is already waiting.
    /// </summary>
    private void CheckShowGrownPopup()
    {
        if (TutorialManager.instance.TutorialShow || !TutorialManager.instance.TutorialDone ||
            TutorialManager.instance.CanActivate(TutorialType.BugTutorial, true) ||
            GameSetting.WaittingToShowGrowPopup)
            return;
        int levelUpgrade = 0;
        int currentLevel = slot.plantTree.tree.upgrader.CurrentLevel;
        // nếu cây chưa đến level 10 trở lên
        if (currentLevel < 10)
            return;
        if (currentLevel >= 10 && currentLevel < 20) // 10 -19
            levelUpgrade = 10;
        else if (currentLevel >= 20 && currentLevel < 30) //20 -29
            levelUpgrade = 20;
        else if (currentLevel >= 30 && currentLevel < 40) //30 - 39
            levelUpgrade = 30;
        else if (currentLevel >= 40 && currentLevel < 50) //40 - 49
            levelUpgrade = 40;
        else //50+
            levelUpgrade = 50;
        // Example: level 27 falls in the 20 bucket, so earning = 2 × GetCost(20); level 63 uses
        // GetCost(50).
        var earning = 2 * slot.plantTree.tree.upgrader.GetCost(levelUpgrade);
        // Set before scheduling so further calls return early; it is not cleared in this class.
        GameSetting.WaittingToShowGrowPopup = true;
        TaskUtil.Schedule(this,
            () => { Menu.instance.OpenPopup<TreeGrownPopup>("Popups/TreeGrownPopup", popup => popup.OnOpen(earning)); },
            0.5f);
    }

    /// <summary>
    /// Scrolls the board to this tree only if the tab is not hidden, the slot is unlocked, the key
    /// and seed match and the tree is above level 1.
    /// </summary>
    private void ScrollToParentItem(PlantTreeData treeIcon)
    {
        if (Tab.instance.tabState != Tab.TabState.Hide && slot != null && !slot.Looked &&
            slot.PlantTree.tree.Key == treeIcon.key &&
            slot.PlantTree.seed.Equals(treeIcon.seed) &&
            slot.PlantTree.tree.upgrader.CurrentLevel > 1
           )
        {
            var boardItemView = GetComponentInParent<BoardItemView>();
            BoardView.instance.MoverToTarget(boardItemView);
        }
    }

    /// <summary>
    /// Unconditional scroll to the BoardItemView that contains this tree.
    /// </summary>
    private void ScrollToParentItem()
    {
        var boardItemView = GetComponentInParent<BoardItemView>();
        BoardView.instance.MoverToTarget(boardItemView);
    }

    /// <summary>
    /// Matched by tree key alone, and only while the slot is still planting; it completes the
    /// waiting view and scrolls to the tree.
    /// </summary>
    private void OnWatchVideoCompletedFromTreeView(string key)
    {
        if (!slot.Looked && slot.PlantTree.tree.Key == key && slot.PlantTree.Planting)
        {
            plantWaitting.OnWatchVideoCompleted();
            ScrollToParentItem();
        }
    }

    /// <summary>
    /// Bug countdown. Its key joins Bug_Timer_Key, the tree key and the seed, so each tree and seed
    /// pair has its own timer. Each (re)scheduling creates a new Timer wired to
    /// OnBugTimerCompleted.
    /// </summary>
    private Timer bugTimer;
    private const string Bug_Timer_Key = "Bug_Timer_Key";

    /// <summary>
    /// For the matching tree: if the event carries a bug and anti-bug is off, the bug is stored and
    /// shown. Otherwise a new countdown starts.
    /// </summary>
    private void OnBugChanged(TreeBug treebug)
    {
        if (!slot.Looked && slot.PlantTree.tree.Key == treebug.key && slot.PlantTree.seed.Equals(treebug.seed))
        {
            if (treebug.bug && !GameSetting.antiBugActive)
            {
                slot.PlantTree.AddBug(treebug.bug);
                SpawnBug();
            }
            else
            {
                var bugTimerKey =
                    Bug_Timer_Key + slot.plantTree.tree.Key + slot.plantTree.seed;
                bugTimer = new Timer(bugTimerKey, true);
                bugTimer.OnComplete += OnBugTimerCompleted;
                // The TimeSpan holds seconds only: BugTimerRemaining = 300 gives a 5-minute
                // countdown.
                bugTimer.ScheduleTimer(new System.TimeSpan(0, 0,
                    GameConfigManager.Instance.BugTimerRemaining));
            }
        }
    }

    /// <summary>
    /// Kills the visible bug after TimeToDiedBugByAntibug seconds, then clears it from data, resets
    /// the hit count and starts a new countdown. A bug that is absent or already dying is left
    /// alone.
    /// </summary>
    public void ActivateAntiBug()
    {
        if (!slot.Looked && slot.PlantTree.bug && bug!= null && bug.animState != BugAnimState.Died)
        {
            TaskUtil.Schedule(this, () =>
            {
                slot.PlantTree.RemoveBug();
                bug.Died(bugDiedPos.localPosition);
                bug = null;
                totalTapForBug = 0;
                var bugTimerKey =
                    Bug_Timer_Key + slot.plantTree.tree.Key + slot.plantTree.seed;
                bugTimer = new Timer(bugTimerKey, true);
                bugTimer.OnComplete += OnBugTimerCompleted;
                bugTimer.ScheduleTimer(new System.TimeSpan(0, 0,
                    GameConfigManager.Instance.BugTimerRemaining));
            }, GameConfigManager.Instance.TimeToDiedBugByAntibug);
        }
    }

    /// <summary>
    /// Shows the bug again for a tree that still has one in data but no Bug instance, as happens
    /// while anti-bug kept it from spawning.
    /// </summary>
    public void DeActivateAntiBug()
    {
        if (!slot.Looked && slot.PlantTree.bug && bug == null)
        {
            SpawnBug();
        }
    }

    /// <summary>
    /// Spawns the pooled bug under this view and cancels any pending bug countdown. If the bug
    /// tutorial can run and is not already current, it first hides the tutorial-gated buttons and
    /// scrolls the board to this tree. It then marks this slot and activates the tutorial.
    /// </summary>
    public void SpawnBug()
    {
        Debug.LogError("Spawn Bug");
        var gameobject = ObjectPoolManager.instance._Pool["Bug"]
            .SpawnLocal(ObjectPoolManager.instance.bugPrefab, Vector3.zero, Quaternion.identity,
                transform);
        bug = gameobject.GetComponent<Bug>();
        bug.Init(this);
        if (TutorialManager.instance.CanActivate(TutorialType.BugTutorial, true) &&
            TutorialManager.instance.CurrentTutorialType != TutorialType.BugTutorial
           )
        {
            TutorialManager.instance.CurrentTutorialType = TutorialType.BugTutorial;
            TutorialManager.instance.TreeButtonShow = false;
            TutorialManager.instance.PowerUpButtonShow = false;
            TutorialManager.instance.SpinButtonShow = false;
            TutorialManager.instance.SpecialButtonShow = false;
            TutorialManager.instance.TopBannerButtonShow = false;
            EventDispacher.Dispatch(EventName.On_Button_Show);
            // With the tab open, the tab closes first, then the scroll runs 0.5 s later and
            // activation 0.5 s after that. With the tab hidden, the scroll waits 2 s.
            if (Tab.instance.tabState != Tab.TabState.Hide)
            {
                Tab.instance.Close(() =>
                {
                    TaskUtil.Schedule(TutorialManager.instance, () =>
                    {
                        var boardItemView = GetComponentInParent<BoardItemView>();
                        BoardView.instance.MoveToItemForTutorial(boardItemView);
                        TaskUtil.Schedule(TutorialManager.instance, () =>
                        {
                            BoardView.instance.SetSlotWithBugForTutorial(slot, this);
                            TutorialManager.instance.Activate(TutorialType.BugTutorial);
                        }, 0.5f);
                    }, 0.5f);
                });
            }
            else
            {
                TaskUtil.Schedule(TutorialManager.instance, () =>
                {
                    var boardItemView = GetComponentInParent<BoardItemView>();
                    BoardView.instance.MoveToItemForTutorial(boardItemView);
                    TaskUtil.Schedule(TutorialManager.instance, () =>
                    {
                        BoardView.instance.SetSlotWithBugForTutorial(slot, this);
                        TutorialManager.instance.Activate(TutorialType.BugTutorial);
                    }, 0.5f);
                }, 2f);
            }
        }
        // A bug is now present, so the countdown that would create one is invalidated and dropped.
        bugTimer?.Invalidate();
        bugTimer = null;
    }

    /// <summary>
    /// Binds the view to a slot. A locked slot returns at once, leaving the tap counters as they
    /// were. A planting tree gets the waiting view and the plant particle. A grown tree gets a
    /// fresh skeleton for its current level, the production loop, a pending bug and a bug timer.
    /// </summary>
    public void SetData(BoardItemSlot slot)
    {
        this.slot = slot;
        this.looked = this.slot.Looked;
        if (this.slot.Looked) return;
        if (this.slot.PlantTree.Planting)
        {
            plantWaitting.gameObject.SetActive(true);
            plantWaitting.StartWaitting(this.slot.PlantTree.tree.Key, (int) this.slot.PlantTree.tree.TimePlant);
            ObjectPoolManager.instance._Pool["ParticlePlantTree"]
                .SpawnLocal(ObjectPoolManager.instance.particlePlantTreePrefab, particlePlantTreePos.localPosition,
                    Quaternion.identity, transform)
                .GetComponent<ParticlePlantTree>()
                .Init(this);
        }

        if (!this.slot.Looked && !this.slot.PlantTree.Planting)
        {
            originParent = transform.parent;
            // Removes any SkeletonGraphic left from a tree this view showed before, so the new one
            // is the only one.
            var skeletonGraphic = skeletonGraphicObj.GetComponent<SkeletonGraphic>();
            if (skeletonGraphic != null) DestroyImmediate(skeletonGraphic);
            this.skeletonGraphic = skeletonGraphicObj.AddComponent<SkeletonGraphic>();
            this.skeletonGraphic.skeletonDataAsset =
                this.slot.PlantTree.tree.SkeletonDataAsset(this.slot.PlantTree.CurrentLevel);
            this.skeletonGraphic.Initialize(true);
            if (this.slot.plantTree.tree.SpecialTree || this.slot.plantTree.tree.GiftTree)
                ActivateSpecialTreeParticle();
            if (!GameSetting.antiBugActive && !GameSetting.miracleRainActive && !GameSetting.beLikeBeeActive)
            {
                this.skeletonGraphic.AnimationState.SetAnimation(0, idleAnim, true);
                currentAnimLoopState = PlantTreeAnimState.Idle;
            }
            else
            {
                this.skeletonGraphic.AnimationState.SetAnimation(0, buffedAnim, true);
                currentAnimLoopState = PlantTreeAnimState.Buffed;
            }
            // A stored bug spawns after 0.1 s, and only if anti-bug is still off at that moment.
            if (this.slot.PlantTree.bug)
            {
                TaskUtil.Schedule(this,
                    () =>
                    {
                        if (!GameSetting.antiBugActive)
                        {
                            SpawnBug();
                        }
                    }, 0.1f);
            }
            // Stops any earlier loop so a repeated SetData does not run two production loops.
            if (coUpdateRuntime != null)
            {
                StopCoroutine(coUpdateRuntime);
                coUpdateRuntime = null;
            }

            coUpdateRuntime = StartCoroutine(IEUpdate());
            var bugTimerKey =
                Bug_Timer_Key + this.slot.plantTree.tree.Key + this.slot.plantTree.seed;
            // Created without ScheduleTimer here; whatever completes it still routes to
            // OnBugTimerCompleted.
            bugTimer = new Timer(bugTimerKey, false);
            bugTimer.OnComplete += OnBugTimerCompleted;
        }

        totalTapForBug = 0;
        totalTapForTutorial = 0;
    }

    /// <summary>
    /// Rolls for a bug when a countdown ends. Random.Range(0, 100) on ints yields 0 to 99, so
    /// PercentTreeHasBug = 30 passes for 30 of the 100 values. If the roll fails or the other
    /// conditions block it, a new countdown starts, so the cycle repeats until a bug appears.
    /// </summary>
    private void OnBugTimerCompleted()
    {
        var shouldHaveBug = Random.Range(0, 100) < GameConfigManager.Instance.PercentTreeHasBug &&
                            !TutorialManager.instance.CanActivate(TutorialType.BugTutorial, true);
        Debug.LogError("Bug Time Completed " + shouldHaveBug);
        if (shouldHaveBug && !GameSetting.antiBugActive &&
            slot.plantTree.bug == false &&
            !TutorialManager.instance.TutorialShow &&
            TutorialManager.instance.TutorialDone)
        {
            // shouldHaveBug is always true inside this branch.
            slot.PlantTree.AddBug(shouldHaveBug);
            if (slot.PlantTree.bug && !GameSetting.antiBugActive)
            {
                SpawnBug();
            }
        }
        else
        {
            var bugTimerKey =
                Bug_Timer_Key + slot.plantTree.tree.Key + slot.plantTree.seed;
            bugTimer = new Timer(bugTimerKey, true);
            bugTimer.OnComplete += OnBugTimerCompleted;
            bugTimer.ScheduleTimer(new System.TimeSpan(0, 0,
                GameConfigManager.Instance.BugTimerRemaining));
        }
    }

    /// <summary>
    /// Runs once planting finishes, only while the tree still reports Plantting. It plants the
    /// tree, hides the waiting view, tells listeners to stop the waiting view and plant particle,
    /// and starts production. It then sends an analytics event and plays a sound.
    /// </summary>
    public void OnPlantProgressCompleted()
    {
        if (slot.PlantTree.tree.Plantting)
        {
            slot.PlantTree.tree.Plant();
            plantWaitting.gameObject.SetActive(false);
            if (coUpdateRuntime != null)
                StopCoroutine(coUpdateRuntime);
            EventDispacher<string>.Dispatch(EventName.On_Stop_Plant_Waitting, slot.PlantTree.tree.Key);
            EventDispacher<PlantTreeView>.Dispatch(EventName.On_Stop_Plant_Tree_Particle, this);
            // Clears the stale handle before the restart so exactly one production loop is left
            // running.
            if (coUpdateRuntime != null)
            {
                StopCoroutine(coUpdateRuntime);
                coUpdateRuntime = null;
            }

            coUpdateRuntime = StartCoroutine(IEUpdate());
            // The pending tap-for-tokens tutorial opens 1 s later, and the pending flag is cleared
            // then.
            if (TutorialManager.WaittingToShowTapToGetMoreTokens)
            {
                TaskUtil.Schedule(TutorialManager.instance, () =>
                {
                    TutorialManager.instance.Activate(TutorialType.TapToGetMoreTokens);
                    TutorialManager.WaittingToShowTapToGetMoreTokens = false;
                }, 1f);
            }

            var isSpecial = slot.PlantTree.tree.SpecialTree;
            var name = slot.plantTree.tree.Name;
            // Dashes, dots and spaces become underscores: "Oak Tree-2" becomes "Oak_Tree_2".
            name = name.Replace('-', '_');
            name = name.Replace('.', '_');
            name = name.Replace(' ', '_');
            // Special trees fill {0} with the name. Other trees fill {0} with the seed and {1}
            // with the name.
            if (isSpecial)
            {
                var plantEventName = FirebaseEventName.SPECIAL_PLANT_KEY;
                plantEventName = plantEventName.Replace("{0}", name);
                LorleRo.MyFirebase.Instance.SendLogEvent(plantEventName);
            }
            else
            {
                var plantEventName = FirebaseEventName.PLANT_KEY;
                plantEventName = plantEventName.Replace("{0}", slot.plantTree.seed.ToString());
                plantEventName = plantEventName.Replace("{1}", name);
                LorleRo.MyFirebase.Instance.SendLogEvent(plantEventName);
            }
            SoundManager.instance.PlayProgressCompleted();
        }
    }
    
    /// <summary>
    /// Produces oxygen once a second, forever, until StopCoroutine. A random offset splits each
    /// cycle into waits of (1 − offset) and offset, so trees tick out of phase. With offset 0.3,
    /// the first tick comes at 0.7 s, then every 1 s.
    /// </summary>
    private IEnumerator IEUpdate()
    {
        var offsetTime = Random.Range(0f, 1f);
        var waitBefore = new WaitForSeconds(1 - offsetTime);
        var waitAfter = new WaitForSeconds(offsetTime);
        while (true)
        {
            yield return waitBefore;
            // The spawn height is read again each tick from the tree and seed.
            var posY = slot.PlantTree.tree.OxigenSpawnPosY(slot.plantTree.seed);
            AddOxigenAutoUpdate(posY);

            yield return waitAfter;
        }
    }

    /// <summary>
    /// Per-second production: value = GetOxigen × boosterProduction is added both as coin and as
    /// level oxygen. During auto-tap, value stays 0 and nothing is credited here. Unless hidden for
    /// optimisation, an oxygen item appears at local height posY and a bubble at local y −150.
    /// </summary>
    private void AddOxigenAutoUpdate(float posY)
    {
        var value = 0d;
        if (!isAutoTap)
        {
            value = slot.PlantTree.GetOxigen() * GameSetting.boosterProduction;
            GameController.instance.AddCoin(value);
            LevelManager.Instance.AddOxigen(value);
        }

        if (!hideByOptimize)
        {
            var oxigenPosition =
                transform.TransformPoint(new Vector3(0f, posY, 0f));
            var bubblePosition = new Vector3(0, -150, 0);
            bubblePosition = transform.TransformPoint(bubblePosition);
            var oxigen = bugTutorialShowByThis
                ? ObjectPoolManager.instance._Pool["OxigenTutorial"]
                    .Spawn(ObjectPoolManager.instance.oxigenPrefab, oxigenPosition, Quaternion.identity)
                : ObjectPoolManager.instance._Pool["Oxigen"]
                    .Spawn(ObjectPoolManager.instance.oxigenPrefab, oxigenPosition,
                        Quaternion.identity);
            var bubble = bugTutorialShowByThis
                ? ObjectPoolManager.instance._Pool["BubbleTutorial"]
                    .Spawn(ObjectPoolManager.instance.bubblePrefab, bubblePosition, Quaternion.identity)
                : ObjectPoolManager.instance._Pool["Bubble"]
                    .Spawn(ObjectPoolManager.instance.bubblePrefab, bubblePosition, Quaternion.identity);
            // The second argument is true only when the tree has a bug and anti-bug is off.
            oxigen.GetComponent<OxigenView>().Init(value, this.slot.PlantTree.bug && !GameSetting.antiBugActive,
                bugTutorialShowByThis);
            bubble.GetComponent<BubbleView>().Init(bugTutorialShowByThis);
        }
    }

    /// <summary>
    /// Tap production: credits coin and level oxygen like the timed tick, but always spawns its
    /// oxygen item, even when hideByOptimize is set.
    /// </summary>
    private void AddOxigen()
    {
        // Tap mix goes on track 1 with mixDuration 0, so it plays at once over the track 0 loop
        // without replacing it.
        skeletonGraphic.AnimationState.SetAnimation(1, tapMixAnim, false).mixDuration = 0;
        var value = slot.PlantTree.GetOxigen() * GameSetting.boosterProduction;
        GameController.instance.AddCoin(value);
        LevelManager.Instance.AddOxigen(value);
        var posY = slot.PlantTree.tree.OxigenSpawnPosY(slot.plantTree.seed);
        var oxigenPosition =
            transform.TransformPoint(new Vector3(0f, posY, 0f));

        var oxigen = bugTutorialShowByThis
            ? ObjectPoolManager.instance._Pool["OxigenTutorial"]
                .Spawn(ObjectPoolManager.instance.oxigenPrefab, oxigenPosition, Quaternion.identity)
            : ObjectPoolManager.instance._Pool["Oxigen"]
                .Spawn(ObjectPoolManager.instance.oxigenPrefab, oxigenPosition,
                    Quaternion.identity);
        oxigen.GetComponent<OxigenView>().Init(value, this.slot.PlantTree.bug && !GameSetting.antiBugActive,
            bugTutorialShowByThis);
    }

    /// <summary>
    /// Uses the tutorial pool and tutorial styling if any of the four tap-related tutorials can
    /// activate.
    /// </summary>
    private void SpawnTapFx(Vector3 pos)
    {
        var tutorialManager = TutorialManager.instance;
        var isTutorial = tutorialManager.CanActivate(TutorialType.TapToGetMoreTokens)
                         || tutorialManager.CanActivate(TutorialType.TapToUpgradeTree)
                         || tutorialManager.CanActivate(TutorialType.TapToUpgradeX10Tree)
                         || tutorialManager.CanActivate(TutorialType.BugTutorial);
        GameObject go;
        if (isTutorial)
        {
            go = ObjectPoolManager.instance._Pool["FxTapTutorial"].Spawn(ObjectPoolManager.instance.fxTapPrefab, pos,
                Quaternion.identity);
        }
        else
        {
            go = ObjectPoolManager.instance._Pool["FxTap"].Spawn(ObjectPoolManager.instance.fxTapPrefab, pos,
                Quaternion.identity);
        }

        go.GetComponent<FxTap>().Init(isTutorial);
    }

    /// <summary>
    /// Auto-tap production credits only LevelManager oxygen and adds no coin, unlike the timed and
    /// tap paths.
    /// </summary>
    private void AddOxigenAutoTap()
    {
        var value = slot.PlantTree.GetOxigen() * GameSetting.boosterProduction;
        LevelManager.Instance.AddOxigen(value);
        if (!hideByOptimize)
        {
            var posY = slot.PlantTree.tree.OxigenSpawnPosY(slot.plantTree.seed);
            var oxigenPosition =
                transform.TransformPoint(new Vector3(0f, posY, 0f));
            var oxigen = bugTutorialShowByThis
                ? ObjectPoolManager.instance._Pool["OxigenTutorial"]
                    .Spawn(ObjectPoolManager.instance.oxigenPrefab, oxigenPosition, Quaternion.identity)
                : ObjectPoolManager.instance._Pool["Oxigen"]
                    .Spawn(ObjectPoolManager.instance.oxigenPrefab, oxigenPosition,
                        Quaternion.identity);
            oxigen.GetComponent<OxigenView>().Init(value, this.slot.PlantTree.bug && !GameSetting.antiBugActive,
                bugTutorialShowByThis);
        }
    }

    public void StopAutoTap()
    {
        if (slot.plantTree.tree != null) isAutoTap = false;
    }

    /// <summary>
    /// Set wherever track 0 switches between buffed and idle; read by the plain level-up branch of
    /// OnUpgradeTree.
    /// </summary>
    private PlantTreeAnimState currentAnimLoopState;

    /// <summary>
    /// Replaces track 0 with the buffed loop straight away.
    /// </summary>
    public void RunAnimBuffed()
    {
        if (slot.plantTree.tree != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, buffedAnim, true);
            currentAnimLoopState = PlantTreeAnimState.Buffed;
        }
    }

    /// <summary>
    /// Idle is queued behind the current buffed entry instead of set, so it follows the buffed
    /// cycle, with a 0.2 s blend.
    /// </summary>
    public void StopAnimBuffed()
    {
        if (slot.plantTree.tree != null && skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.AddAnimation(0, idleAnim, true, 0f).MixDuration = 0.2f;
            currentAnimLoopState = PlantTreeAnimState.Idle;
        }
    }

    /// <summary>
    /// Flags auto-tap so the timed loop stops crediting, and credits one auto-tap yield.
    /// </summary>
    public void AutoTap()
    {
        if (slot.plantTree.tree != null)
        {
            isAutoTap = true;
            AddOxigenAutoTap();
        }
    }

    /// <summary>
    /// Ignored while in tree-moving mode or while the tree is planting. A tap yields oxygen and a
    /// tap effect. It hits an alive bug, kills the bug when the hit count reaches the configured
    /// total, and counts taps for the token tutorial.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (PlantTreeMover.Instance.isMover)
            return;
        if (slot.PlantTree.tree != null && !slot.PlantTree.Planting)
        {
            AddOxigen();
            // z = 10 is the distance from the camera used to turn the screen point into a world
            // point.
            var position = (Vector2) Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x,
                eventData.position.y, 10));
            SpawnTapFx(position);
            if (slot.PlantTree.bug && bug != null && bug.animState == BugAnimState.Alive)
            {
                totalTapForBug++;
                bug.Hit();
            }

            // The check is for equality: with TotalTapRemoveBug = 5, the fifth hit kills the bug,
            // clears it from data and starts a new countdown.
            if (totalTapForBug == GameConfigManager.Instance.TotalTapRemoveBug && bug != null &&
                !GameSetting.antiBugActive)
            {
                if (TutorialManager.instance.CanActivate(TutorialType.BugTutorial, true))
                {
                    TutorialManager.instance.CurrentTutorialStep.NextStep();
                }

                LorleRo.MyFirebase.Instance.SendLogEvent(FirebaseEventName.TAP_BUG);
                slot.PlantTree.RemoveBug();
                bug.Died(bugDiedPos.localPosition);
                bug = null;
                totalTapForBug = 0;
                var bugTimerKey =
                    Bug_Timer_Key + slot.plantTree.tree.Key + slot.plantTree.seed;
                bugTimer = new Timer(bugTimerKey, true);
                bugTimer.OnComplete += OnBugTimerCompleted;
                bugTimer.ScheduleTimer(new System.TimeSpan(0, 0,
                    GameConfigManager.Instance.BugTimerRemaining));
            }

            var tutorialManager = TutorialManager.instance;
            if (tutorialManager.TutorialShow && tutorialManager.CurrentTutorialType == TutorialType.TapToGetMoreTokens)
            {
                totalTapForTutorial++;
            }

            // After 5 counted taps the token tutorial closes and the follow-up tutorial opens 0.5
            // s later.
            if (tutorialManager.CanActivate(TutorialType.TapToGetMoreTokens) && totalTapForTutorial == 5)
            {
                tutorialManager.Deactivate(TutorialType.TapToGetMoreTokens);
                TaskUtil.Schedule(tutorialManager, () =>
                {
                    tutorialManager.Activate(TutorialType.TapToContinueAfterGetMoreTokens);
                }, 0.5f);
            }

            // The tap sound plays only when no bug is present or anti-bug is active.
            if (bug == null || GameSetting.antiBugActive)
                SoundManager.instance.PlayTapToTree();
        }
    }

    /// <summary>
    /// World y where the long-press info was opened, compared during drag against
    /// offsetToHideLongPress.
    /// </summary>
    private float initDragY;
    /// <summary>
    /// True while the DOTween move into a slot is running; OnPointerDown starts no new drag until
    /// it finishes.
    /// </summary>
    public bool animating;

    /// <summary>
    /// In tree-moving mode, starts a drag unless a move tween is still running. Otherwise, for a
    /// grown tree, opens long-press info at the touch point unless a tutorial is showing.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (PlantTreeMover.Instance.isMover && !slot.Looked && !slot.PlantTree.Planting)
        {
            if (animating == false)
            {
                var position = (Vector2) Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x,
                    eventData.position.y, 10));
                // The added Canvas with overrideSorting and order 2 draws the dragged tree above
                // its neighbours; OnPointerUp or ApplyDataWhenPause destroys it.
                var canvas = gameObject.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                canvas.sortingOrder = 2;
                PlantTreeMover.Instance.BeginDrag(slot.PlantTree, position);
                BoardView.instance.draggingPlantTreeView = this;
                moving = true;
                Debug.LogError(animating);
            }
        }
        else if (!slot.Looked && !slot.PlantTree.Planting)
        {
            var position = (Vector2) Camera.main.ScreenToWorldPoint(
                new Vector3(eventData.position.x, eventData.position.y, 10));
            var boardItemView = GetComponentInParent<BoardItemView>();
            if (!TutorialManager.instance.TutorialShow)
            {
                LongPress.instance.Show(slot.plantTree.tree.idString, boardItemView, position);
                initDragY = position.y;
            }
        }

    }

    /// <summary>
    /// A mover drag goes to PlantTreeMover and returns before the scroll rect is fed, so the board
    /// does not scroll under the tree. Otherwise long-press info closes after 0.5 world units of
    /// vertical travel, and the drag scrolls the board.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (PlantTreeMover.Instance.isMover && moving)
        {
            var position = (Vector2) Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x,
                eventData.position.y, 10));
            PlantTreeMover.Instance.Drag(this, position);
            return;
        }
        else
        {
            var position = (Vector2) Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x,
                eventData.position.y, 10));
            if (System.Math.Abs(initDragY - position.y) >= offsetToHideLongPress)
            {
                LongPress.instance.Hide();
            }
        }

        BoardView.instance.mScrollRect.OnDrag(eventData);
        // SendMessage also reaches any other component on the scroll rect's object that defines
        // OnDrag.
        BoardView.instance.mScrollRect.SendMessage("OnDrag", eventData, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Begin and end of drag are forwarded only outside tree-moving mode, matching the scroll
    /// forwarding in OnDrag.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (PlantTreeMover.Instance.isMover)
            return;
        BoardView.instance.mScrollRect.OnBeginDrag(eventData);
        BoardView.instance.mScrollRect.SendMessage("OnBeginDrag", eventData,
            SendMessageOptions.DontRequireReceiver);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (PlantTreeMover.Instance.isMover)
            return;

        BoardView.instance.mScrollRect.OnEndDrag(eventData);
        BoardView.instance.mScrollRect.SendMessage("OnEndDrag", eventData, SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Ends a mover drag by removing the sorting Canvas and clearing the board's dragging
    /// reference. If the box button is showing, it pushes the tree into the box before EndDrag. Any
    /// other release closes long-press info.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (PlantTreeMover.Instance.isMover && moving)
        {
            moving = false;
            Destroy(GetComponent<Canvas>());
            BoardView.instance.draggingPlantTreeView = null;
            if (BoxTreeButton.instance != null && BoxTreeButton.instance.Showing)
            {
                PushPlantTreeToBox();
            }

            PlantTreeMover.Instance.EndDrag(this);
        }
        else
        {
            LongPress.instance.Hide();
        }
    }

    /// <summary>
    /// Moves the tree from the board into the box. The special-tree check reads
    /// slot.plantTree.tree, so it stays ahead of slot.RemoveTree. The skeleton is then destroyed,
    /// the bug or its countdown stopped, production halted, the view dropped from the board list
    /// and recentred.
    /// </summary>
    public void PushPlantTreeToBox()
    {
        if (BoxTreeButton.instance != null)
            BoxTreeButton.instance.Hide();
        BoxTreeManager.Instance.PushPlantTreeToBox(slot.plantTree);
        EventDispacher<PlantTreeView>.Dispatch(EventName.Box_Tree, this);
        if (slot.plantTree.tree.SpecialTree || slot.plantTree.tree.GiftTree)
            DeActivateSpecialTreeParticle();
        slot.RemoveTree();
        var skeletonGraphic = skeletonGraphicObj.GetComponent<SkeletonGraphic>();
        if (skeletonGraphic != null) DestroyImmediate(skeletonGraphic);
        // A visible bug handles its own removal; with no bug, only the pending countdown is
        // invalidated.
        if (bug != null)
        {
            bug.DiedWhenMoveTreeToBox();
        }
        else if (bugTimer != null)
        {
            bugTimer.Invalidate();
        }

        if (coUpdateRuntime != null)
        {
            StopCoroutine(coUpdateRuntime);
            coUpdateRuntime = null;
        }

        if (BoardView.instance.ListPlantTreeViews.Contains(this))
            BoardView.instance.ListPlantTreeViews.Remove(this);
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Starts a new scheduled bug countdown of BugTimerRemaining seconds for this tree and seed.
    /// </summary>
    public void InitBugTimer()
    {
        var bugTimerKey = Bug_Timer_Key + slot.plantTree.tree.Key + slot.plantTree.seed;
        bugTimer = new Timer(bugTimerKey, true);
        bugTimer.OnComplete += OnBugTimerCompleted;
        bugTimer.ScheduleTimer(new System.TimeSpan(0, 0, GameConfigManager.Instance.BugTimerRemaining));
    }

    /// <summary>
    /// Plays the move sound, then applies the move.
    /// </summary>
    public void ApplyNewData(Transform newParent, bool backToInitPos = false)
    {
        SoundManager.instance.PlayMoveTree();
        ApplyData(newParent, backToInitPos);
    }


    /// <summary>
    /// With backToInitPos, the tree glides back to the centre of its current parent. Otherwise it
    /// is reparented under the target slot view, and a new BoardItemSlot with the same index,
    /// carrying this tree, is written into BoardManager's board array. Either way it ends with a
    /// 0.5 s OutQuint move to local zero, after which animating clears and the board refreshes its
    /// optimised groups.
    /// </summary>
    private void ApplyData(Transform newParent, bool backToInitPos)
    {
        animating = true;
        if (backToInitPos)
        {
            Debug.LogError("Back To Init Pos");
            // DOKill(true) completes any running tween on this transform before the new move
            // starts, so two moves never run at once.
            transform.DOKill(true);
            transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.OutQuint).OnComplete(() =>
                {
                    animating = false;
                    BoardView.instance.ApplyNewOptimizeUIGroupItem();
                });
            return;
        }

        transform.SetParent(newParent);
        // As first sibling the tree draws behind the slot view's other children.
        transform.SetAsFirstSibling();

        // The new parent must carry a BoardItemSlotView whose slot BoardManager can locate.
        var itemSlotView = newParent.gameObject.GetComponent<BoardItemSlotView>();
        var boardIndex = BoardManager.Instance.GetBoardItemSlotIndex(itemSlotView.slot);
        itemSlotView.plantTreeView = this;
        var newItemSlot = new BoardItemSlot(itemSlotView.slot.Index);
        newItemSlot.plantTree = slot.plantTree;
        itemSlotView.slot = newItemSlot;
        BoardManager.Instance.BoardItems[boardIndex.boardItemIndex].Slots[boardIndex.BoardItemSlotIndex] =
            itemSlotView.slot;
        transform.DOKill(true);
        transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.OutQuint)
            .OnComplete(() =>
            {
                animating = false;
                BoardView.instance.ApplyNewOptimizeUIGroupItem();
            });
    }

    /// <summary>
    /// Ends a drag still in progress the way OnPointerUp does, but with no box check.
    /// </summary>
    public void ApplyDataWhenPause()
    {
        if (PlantTreeMover.Instance.isMover && moving)
        {
            moving = false;
            Destroy(GetComponent<Canvas>());
            PlantTreeMover.Instance.EndDrag(this);
            BoardView.instance.draggingPlantTreeView = null;
            Debug.LogError("Apply When pause");
        }
    }

    /// <summary>
    /// Vertical drag distance, in world units, after which long-press info closes.
    /// </summary>
    private float offsetToHideLongPress = .5f;
}
