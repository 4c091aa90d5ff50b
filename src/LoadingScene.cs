/*
 * Persistent loading screen that loads a scene asynchronously while a progress bar grows in fixed
 * steps. Activation is held until the bar reaches 97% and the Spine loading animation ends a
 * cycle: the last step's tween raises waitingForActivateScene, and OnAnimCompleted then releases
 * activation. When the loaded scene raises its start event, OnSceneStart fills the bar, resets it
 * to zero width and hides the group. Init must run in Start before LoadScene, because every bar
 * target is a fraction of maxWidth.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;

public class LoadingScene : MonoBehaviour
{
    #region Private Variables
    public static LoadingScene instance;
    [SerializeField] private GameObject loadingGroup;
    [SerializeField] private RectTransform progressContainerTrans;
    [SerializeField] private RectTransform progressImageTrans;
    [SerializeField, Space(10)] private SkeletonGraphic loadingAnim;
    [SerializeField, SpineAnimation] private string loadingAnimation;

    private AsyncOperation asy;
    private float maxWidth;
    private bool waitingForActivateScene;
    #endregion

    #region Public Variables
    public bool isClick;
    #endregion

    #region Private Variables
    private Coroutine coLoadScene;
    #endregion

    #region UNITY CALLBACKS
    private void Awake()
    {
        // The first instance survives scene loads, and any later copy destroys its own GameObject,
        // so one loader handles every scene change.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        EventDispacher.AddListener(EventName.ON_SCENE_START, OnSceneStart);
        // Complete fires at the end of each play of an entry, and this handler drives both the
        // replay loop and scene activation.
        loadingAnim.AnimationState.Complete += OnAnimCompleted;

        Init();
    }

    private void OnAnimCompleted(TrackEntry trackEntry)
    {
        // Only the loading animation counts here; the entry's string form is compared with the
        // configured name.
        if (trackEntry.ToString().Equals(loadingAnimation))
        {
            if (waitingForActivateScene)
            {
                waitingForActivateScene = false;
                // Releasing the hold lets the async load finish, so isDone turns true and the
                // coroutine loop ends.
                asy.allowSceneActivation = true;
            }
            else
            {
                // The animation plays without looping and is restarted here, so each cycle ends in
                // a Complete event where the flag is checked again.
                loadingAnim.AnimationState.SetAnimation(0, loadingAnimation, false);
            }
        }
    }

    private void OnDestroy()
    {
        EventDispacher.RemoveListener(EventName.ON_SCENE_START, OnSceneStart);
        loadingAnim.AnimationState.Complete -= OnAnimCompleted;
    }
    #endregion

    #region EVENT
    private void OnSceneStart()
    {
        // Targets the full container width, finishing the bar from wherever the steps left it.
        Vector2 toScaleSize = new Vector2(maxWidth, progressImageTrans.rect.height);
        progressImageTrans.DOSizeDelta(toScaleSize, 0.2f).OnComplete(() =>
        {
            if (coLoadScene != null)
            {
                StopCoroutine(coLoadScene);
                coLoadScene = null;
            }
            progressImageTrans.DOKill();

            ChangedSize();
            loadingGroup.SetActive(false);
            isClick = true;
        });
    }

    void ChangedSize()
    {
        // The bar takes the container's sizeDelta height and is set to zero width, ready for the
        // next load.
        Vector2 vector2 = progressContainerTrans.sizeDelta;
        vector2.x = 0;
        progressImageTrans.sizeDelta = vector2;
    }
    #endregion
    #region Coroutine
    IEnumerator IEWaitting()
    {
        yield return new WaitForEndOfFrame();
        Vector2 vector2 = progressContainerTrans.sizeDelta;
        vector2.x = 0;
        progressContainerTrans.sizeDelta = vector2;
    }
    #endregion

    #region Methods
    private Vector2 originSizeDelta = Vector2.zero;

    private void Init()
    {
        // Container width is measured once, and the steps are 20, 40, 60, 80 and 97 percent of it.
        // For example, 500 gives 100, 200, 300, 400 and 485.
        maxWidth = progressContainerTrans.rect.width;
        originSizeDelta = progressImageTrans.sizeDelta;
    }


    #endregion

    #region Public Methods
    public void LoadScene(string sceneName)
    {
        // A running load is stopped first, so only one coroutine writes the bar and asy.
        if (coLoadScene != null)
        {
            StopCoroutine(coLoadScene);
            coLoadScene = null;
        }
        coLoadScene = StartCoroutine(IELoadScene(sceneName));
    }
    #endregion

    #region IEnumerator
    IEnumerator IELoadScene(string scene)
    {
        // Restarts the animation cycle and clears any activation flag left by an earlier load.
        loadingAnim.AnimationState.SetAnimation(0, loadingAnimation, false);
        waitingForActivateScene = false;

        loadingGroup.SetActive(true);

        asy = SceneManager.LoadSceneAsync(scene);

        // With activation held, progress stops at 0.9 until allowSceneActivation is set, which is
        // why the last step tests 0.9.
        asy.allowSceneActivation = false;

        Rect rect = progressImageTrans.rect;
        Vector2 targetSizeDelta1 = new Vector2(maxWidth * 0.2f, rect.height);
        Vector2 targetSizeDelta2 = new Vector2(maxWidth * 0.4f, rect.height);
        Vector2 targetSizeDelta3 = new Vector2(maxWidth * 0.6f, rect.height);
        Vector2 targetSizeDelta4 = new Vector2(maxWidth * 0.8f, rect.height);
        Vector2 targetSizeDelta5 = new Vector2(maxWidth * 0.97f, rect.height);

        float duration = 0.4f;

        bool run1 = false;
        bool run2 = false;
        bool run3 = false;
        bool run4 = false;
        bool run5 = false;

        // Set while a tween for steps 1 to 4 runs, so a later step waits for it instead of
        // starting on top of it.
        bool animComplete = false;

        // Each frame, the highest progress band reached picks at most one step, and its run flag
        // keeps that step from running twice.
        while (!asy.isDone)
        {
            if (asy.progress >= 0.9f)
            {
                if (!run5)
                {
                    run5 = true;

                    float t = duration;
                    // The duration grows when earlier steps were skipped. Reaching 0.9 before step
                    // 4 ran gives 0.4 × 5 = 2 s; otherwise it takes 0.4 s.
                    if (!run4)
                    {
                        t = duration * 5;
                    }

                    // Unlike steps 1 to 4, this step does not wait on animComplete, and its
                    // completion marks the bar ready for activation.
                    progressImageTrans.DOSizeDelta(targetSizeDelta5, t).OnComplete(() =>
                    {
                        waitingForActivateScene = true;
                    });
                }
            }
            else if (asy.progress >= 0.8f)
            {
                if (!run4)
                {
                    float t = duration;
                    // For example, if progress jumps from under 0.6 to 0.8 with step 3 unrun, this
                    // tween takes 0.4 × 4 = 1.6 s.
                    if (!run3)
                    {
                        t = duration * 4;
                    }
                    if (!animComplete)
                    {
                        animComplete = true;
                        run4 = true;
                        progressImageTrans.DOSizeDelta(targetSizeDelta4, t).OnComplete(() =>
                        {
                            animComplete = false;
                        });
                    }
                }
            }
            else if (asy.progress >= 0.6f)
            {
                if (!run3)
                {
                    float t = duration;
                    if (!run2)
                    {
                        t = duration * 3;
                    }
                    if (!animComplete)
                    {
                        animComplete = true;
                        run3 = true;
                        progressImageTrans.DOSizeDelta(targetSizeDelta3, t).OnComplete(() =>
                        {
                            animComplete = false;
                        });
                    }
                }
            }
            else if (asy.progress >= 0.4f)
            {
                if (!run2)
                {
                    float t = duration;
                    if (!run1)
                    {
                        t = duration * 2;
                    }
                    if (!animComplete)
                    {
                        animComplete = true;
                        run2 = true;
                        progressImageTrans.DOSizeDelta(targetSizeDelta2, t).OnComplete(() =>
                        {
                            animComplete = false;
                        });
                    }
                }
            }
            else if (asy.progress >= 0.2f)
            {
                if (!run1)
                {
                    if (!animComplete)
                    {
                        animComplete = true;
                        run1 = true;
                        progressImageTrans.DOSizeDelta(targetSizeDelta1, duration).OnComplete(() =>
                        {
                            animComplete = false;
                        });
                    }
                }
            }

            yield return null;
        }
    }
    #endregion
}
