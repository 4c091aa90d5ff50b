/*
 * Controls a bottom panel that slides its container up to show one of four content tabs and back
 * down to hide them. tabState records the open tab, with Hide meaning closed. OnClick either opens
 * the panel with a slide or swaps the content if it is already open. Close slides the panel down,
 * and only when that slide completes does it mark the panel hidden and deactivate all content.
 * isAnimated blocks both methods while a slide runs, and CanClose stays false until the first open
 * has finished. Ad banner events shift the whole panel up by the banner height and slide it back
 * when ads are hidden or removed.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tab : MonoBehaviour
{
    public enum TabState
    {
        Tree,
        PowerUp,
        Spin,
        SpecialTree,
        Hide
    }

    /// <summary>
    /// Starts false and is set true only when an opening slide completes. Close refuses to run
    /// before that.
    /// </summary>
    public bool CanClose { get; set; }
    public bool IsAnimated { get { return isAnimated; } }
    public bool OpenTabTreeFirstTime { get { return openTabTreeFirstTime; } set { openTabTreeFirstTime = value; } }
    public Vector3 ContainerPos
    {
        get
        {
            return anchorsUpgradePos.transform.position;
        }
    }
    public Vector3 BugTutorialPos
    {
        get
        {
            return anchorsShowBugTutorialPos.transform.position;
        }
    }

    [SerializeField]
    private GameObject treeTabObj;
    [SerializeField]
    private GameObject powerUpTabObj;
    [SerializeField]
    private GameObject spinTabObj;
    [SerializeField]
    private GameObject specialTreeTabObj;

    [SerializeField]
    private TabButtonClick treeButton;
    [SerializeField]
    private TabButtonClick powerUpButton;
    [SerializeField]
    private TabButtonClick spinButton;
    [SerializeField]
    private TabButtonClick specialTreeButton;

    [SerializeField]
    private RectTransform containerRect;
    [SerializeField]
    private GameObject closeButton;

    [SerializeField]
    private RectTransform anchorsUpgradePos;
    [SerializeField]
    private RectTransform anchorsShowBugTutorialPos;

    /// <summary>
    /// Keeps naming the old tab during a closing slide and becomes Hide only when that slide
    /// completes.
    /// </summary>
    public TabState tabState;

    private bool isAnimated;

    /// <summary>
    /// Anchored position of the container while the panel is open. originPos, captured in Start, is
    /// its closed position.
    /// </summary>
    private Vector2 shownPos = new Vector2(0, 1100f);
    private Vector2 originPos = Vector2.zero;

    public static Tab instance;

    /// <summary>
    /// The target that ResetToOrigin slides the panel back to. It is always reset to the position
    /// captured in Awake.
    /// </summary>
    private Vector2 entryPos = Vector2.zero;
    public List<TabButtonClick> tabButtons = new List<TabButtonClick>();
    /// <summary>
    /// The panel's own anchored position at Awake. Banner offsets are always added to this base,
    /// never to an already shifted position.
    /// </summary>
    private Vector2 anchoredPositionOrigin;
    private bool openTabTreeFirstTime = false;

    /// <summary>
    /// Also publishes this component as the shared instance that other scripts reach as
    /// Tab.instance.
    /// </summary>
    private void Awake()
    {
        instance = this;
        RectTransform thisRect = GetComponent<RectTransform>();
        anchoredPositionOrigin = thisRect.anchoredPosition;
        entryPos = anchoredPositionOrigin;
    }

    void Start()
    {
        EventDispacher<float>.AddListener(EventName.On_Admob_Show, ResizeTabWithBanner);
        EventDispacher.AddListener(EventName.Remove_Ads_Done, ResetToOrigin);
        EventDispacher.AddListener(EventName.On_Admob_Hide, ResetToOrigin);

        tabState = TabState.Hide;
        isAnimated = false;
        originPos = containerRect.anchoredPosition;
        // The content objects are deactivated at the end of the first frame rather than
        // immediately.
        StartCoroutine(IEHideAllTab());

        // Gathers the tab buttons that OpenTab searches by state. With its default argument,
        // GetComponentsInChildren skips inactive children.
        foreach (TabButtonClick tabButton in GetComponentsInChildren<TabButtonClick>())
        {
            tabButtons.Add(tabButton);
        }
    }

    private void OnDestroy()
    {
        EventDispacher<float>.RemoveListener(EventName.On_Admob_Show, ResizeTabWithBanner);
        EventDispacher.RemoveListener(EventName.Remove_Ads_Done, ResetToOrigin);
        EventDispacher.RemoveListener(EventName.On_Admob_Hide, ResetToOrigin);
    }

    IEnumerator IEHideAllTab()
    {
        yield return new WaitForEndOfFrame();
        HideAllTab();
    }

    private void HideAllTab()
    {
        treeTabObj.SetActive(false);
        powerUpTabObj.SetActive(false);
        spinTabObj.SetActive(false);
        specialTreeTabObj.SetActive(false);
    }

    private void ResetToOrigin()
    {
        // Animated return over 0.5 seconds to the Awake position, undoing any banner offset.
        GetComponent<RectTransform>().DOAnchorPos(entryPos, 0.5f);
    }

    /// <summary>
    /// Converts the banner height from pixels to canvas units when Menu reports the default aspect.
    /// For a reference height of 1920, a screen height of 1080 and a 90-pixel banner, 90 * 1920 /
    /// 1080 = 160. The panel is then placed, without animation, 160 units above its Awake position.
    /// Because the base is always anchoredPositionOrigin, repeated banner events do not stack.
    /// </summary>
    private void ResizeTabWithBanner(float bannerSizeY)
    {
        if (Menu.instance.DefaultScreenAspect)
        {
            bannerSizeY = bannerSizeY * Menu.instance.canvasScaler.referenceResolution.y / Screen.height;
        }
        RectTransform thisRect = GetComponent<RectTransform>();
        entryPos = anchoredPositionOrigin;
        Vector3 anchoredPositionApplied = new Vector3(anchoredPositionOrigin.x, anchoredPositionOrigin.y + bannerSizeY, 0);
        thisRect.anchoredPosition = anchoredPositionApplied;
    }

    /// <summary>
    /// Moves the panel to the world point under the bottom centre of the screen's safe area, with z
    /// forced to 0.
    /// </summary>
    private void PlacePosWithSafeArea()
    {
        Rect safeArea = Screen.safeArea;

        Vector3 anchoredPoint = new Vector3(safeArea.center.x, safeArea.min.y, 0);
        Vector3 anchoredPosInWorldSpace = Camera.main.ScreenToWorldPoint(anchoredPoint);
        anchoredPosInWorldSpace.z = 0;
        transform.position = anchoredPosInWorldSpace;
    }

    public void PlaySoundButtonClose()
    {
        SoundManager.instance.PlaySoundButton();
    }

    /// <summary>
    /// Does nothing while a slide runs. Before showing the tree or special-tree tab, it refreshes
    /// that list with the current coin count. From Hide it slides the container open and disables
    /// board scrolling. If the panel is already open, it only deactivates the outgoing content. In
    /// both cases the new content is activated at the end of this call, so it is already visible
    /// during the opening slide.
    /// </summary>
    public void OnClick(TabState newState)
    {
        if (IsAnimated) return;
        // Every button goes to its inactive sprite here. TabButtonClick sets its own active sprite
        // after this call returns.
        DeActivateSprite();
        PlantManager.instance.Normal();
        PlantManager.instance.NormalPlace();
        if (newState == TabState.Tree)
        {
            var coin = GameController.instance.GetCoin();
            TreeViewManager.instance.OnCoinChangedPublic(coin);
        }
        else if (newState == TabState.SpecialTree)
        {
            var coin = GameController.instance.GetCoin();
            SpecialTreeViewManager.instance.OnCoinChangedPublic(coin);
        }

        if (tabState == TabState.Hide)
        {
            PlaySoundShowTab();
            BoardView.instance.DisableScrollRect();
            // Set before the tween starts and cleared in its completion callback, so further
            // clicks and Close are rejected during the slide.
            isAnimated = true;
            if (newState == TabState.Tree)
            {
                // True only when the panel opens directly on the tree tab. Switching tabs inside
                // an open panel leaves this flag unchanged.
                openTabTreeFirstTime = true;
                // The tree list cannot be scrolled until the tutorial is done.
                if (!TutorialManager.instance.TutorialDone)
                {
                    TreeViewManager.instance.ScrollRect.enabled = false;
                }
                else
                {
                    TreeViewManager.instance.ScrollRect.enabled = true;
                }
            }
            else
            {
                if (newState == TabState.Spin)
                {
                    SpinManager.instance.RandomTittleAnim();
                }
                openTabTreeFirstTime = false;
            }
            containerRect.DOAnchorPos(shownPos, GameSetting.TabAnimOpenAndClose).OnComplete(delegate
            {
                TutorialManager tutorialManager = TutorialManager.instance;
                isAnimated = false;
                closeButton.SetActive(true);
                CanClose = true;

                // Runs after the slide completes. Each tab tries at most one tutorial step, and a
                // second step is tried only when the first cannot activate.
                if (!tutorialManager.TutorialDone)
                {
                    if (newState == TabState.Tree)
                    {
                        if (tutorialManager.CanActivate(TutorialType.TapHereToPlant))
                        {
                            tutorialManager.Activate(TutorialType.TapHereToPlant);
                        }
                        else if (tutorialManager.CanActivate(TutorialType.TapToUpgradeTree, true))
                        {
                            tutorialManager.Activate(TutorialType.TapToUpgradeTree);
                        }
                    }
                    else if (newState == TabState.PowerUp)
                    {
                        if (tutorialManager.CanActivate(TutorialType.TapToActiveBooster, true))
                        {
                            tutorialManager.Activate(TutorialType.TapToActiveBooster);
                        }
                        else if (tutorialManager.CanActivate(TutorialType.UpgradeBooster, true))
                        {
                            tutorialManager.Activate(TutorialType.UpgradeBooster);
                        }
                    }
                    else if (newState == TabState.Spin)
                    {
                        if (tutorialManager.CanActivate(TutorialType.TapHereToSpin))
                        {
                            tutorialManager.Activate(TutorialType.TapHereToSpin);
                        }
                    }
                    else if (newState == TabState.SpecialTree)
                    {
                        if (tutorialManager.CanActivate(TutorialType.SpecialPlantDescription))
                        {
                            tutorialManager.Activate(TutorialType.SpecialPlantDescription);
                        }
                    }
                }
            });
        }
        else
        {
            PlaySoundClickTab();
            // The panel stays at shownPos with no slide, and only the outgoing content object is
            // hidden.
            switch (tabState)
            {
                case TabState.Tree:
                    treeTabObj.SetActive(false);
                    break;

                case TabState.PowerUp:
                    powerUpTabObj.SetActive(false);
                    break;

                case TabState.Spin:
                    spinTabObj.SetActive(false);
                    break;

                case TabState.SpecialTree:
                    specialTreeTabObj.SetActive(false);
                    break;
            }
            TutorialManager tutorialManager = TutorialManager.instance;
            if (!tutorialManager.TutorialDone)
            {
                if (newState == TabState.Tree)
                {
                    if (tutorialManager.CanActivate(TutorialType.TapHereToPlant))
                    {
                        // With no slide to wait for, the tree and power-up tutorial steps are
                        // started after a 0.1-second delay. Only their first steps are tried on
                        // this path.
                        TaskUtil.Schedule(tutorialManager, delegate
                        {
                            tutorialManager.Activate(TutorialType.TapHereToPlant);
                        }, 0.1f);
                    }
                }
                else if (newState == TabState.PowerUp)
                {
                    if (tutorialManager.CanActivate(TutorialType.TapToActiveBooster, true))
                    {
                        TaskUtil.Schedule(tutorialManager, delegate
                        {
                            tutorialManager.Activate(TutorialType.TapToActiveBooster);
                        }, 0.1f);
                    }
                }
            }
        }
        tabState = newState;
        switch (tabState)
        {
            case TabState.Tree:
                treeTabObj.SetActive(true);
                break;

            case TabState.PowerUp:
                powerUpTabObj.SetActive(true);
                break;

            case TabState.Spin:
                // The wheel is reset every time the spin tab is shown.
                SpinManager.instance.ResetWheel();
                spinTabObj.SetActive(true);
                break;

            case TabState.SpecialTree:
                specialTreeTabObj.SetActive(true);
                break;
        }
    }

    public void DeActivateSprite()
    {
        treeButton.DeactivateSprite();
        powerUpButton.DeactivateSprite();
        spinButton.DeactivateSprite();
        specialTreeButton.DeactivateSprite();
    }

    public void OnCloseButtonClick()
    {
        // When _isCanClick is true, StartWaitForCanClick is called with a label and the close goes
        // ahead. When it is false, the click is dropped.
        if (Bootstrap.instance._isCanClick)
        {
            Bootstrap.instance.StartWaitForCanClick("Close tab");
        } else return;

        Close();

        //Turtorial
        {
            TutorialManager tutorialManager = TutorialManager.instance;
            // The current tutorial step is hidden even when Close returned without doing anything.
            if (tutorialManager.TutorialShow && !tutorialManager.TutorialDone)
            {
                tutorialManager.Hide(tutorialManager.CurrentTutorialType);
            }
        }
    }
    /// <summary>
    /// Returns early while a slide runs, before the first open has finished, or while the wheel is
    /// spinning, and completedCallback is then never called. It also skips the callback when the
    /// panel is already hidden, but the button sprites are still reset in that case.
    /// </summary>
    public void Close(Callback completedCallback = null)
    {
        if (IsAnimated || !CanClose || SpinManager.instance.Spinning) return;
        DeActivateSprite();
        if (tabState != TabState.Hide)
        {
            isAnimated = true;
            if (tabState == TabState.Tree)
            {
                openTabTreeFirstTime = false;
            }
            // Board scrolling comes back at the start of the slide, but only once the tutorial is
            // done and the bug tutorial cannot activate. Otherwise scrolling stays disabled.
            if (TutorialManager.instance.TutorialDone
                && !TutorialManager.instance.CanActivate(TutorialType.BugTutorial))
            {
                BoardView.instance.EnableScrollRect();
            }
            containerRect.DOAnchorPos(originPos, GameSetting.TabAnimOpenAndClose).OnComplete(delegate
            {
                // All state changes wait for the slide to finish. Until then, isAnimated blocks
                // OnClick and tabState still names the old tab.
                tabState = TabState.Hide;
                isAnimated = false;
                if (completedCallback != null) completedCallback();

                closeButton.SetActive(false);
                HideAllTab();
                BoardView.instance.ResetDataWhenMove();
            }
                );
        }
    }

    /// <summary>
    /// Goes through the matching button's OnClick, so its guards, sprite and notification handling
    /// all apply, and choosing the tab that is already open closes the panel. Find returns null
    /// when no collected button has this state, and calling OnClick on that null throws.
    /// </summary>
    public void OpenTab(TabState tab)
    {
        tabButtons.Find(item => item.state == tab).OnClick();
    }

    public void PlaySoundClickTab()
    {
        SoundManager.instance.PlaySoundClickTab();
    }

    public void PlaySoundShowTab()
    {
        SoundManager.instance.PlaySoundShowTab();
    }
}
