/*
 * Drives one pooled bug that flies in from a side of its parent, loops around a path built from
 * its BugPoint children, and leaves by one of three exits. Awake must fill paths before Init
 * starts the entry flight. Died, DiedByAntiBug and DiedWhenMoveTreeToBox each set the state to
 * Died, stop the movement tweens and end by despawning the object to the "Bug" pool. The private
 * plantTreeView links the bug to the tree it was spawned for, so a Box_Tree event for that tree
 * removes a dying bug at once.
 */
using LorleRo;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Newtonsoft.Json;

public class Bug : MonoBehaviour
{
    [SerializeField, SpineAnimation()]
    private string flyAnim;
    [SerializeField, SpineAnimation()]
    private string hitAnim;
    [SerializeField, SpineAnimation()]
    private string diedAnim;
    [SerializeField, SpineAnimation()]
    private string scaleAnim;

    /// <summary>
    /// Filled once in Awake. Each BugPoint.Pos read adds random jitter, so every instance gets its
    /// own fixed loop, which it keeps when it is reused from the pool.
    /// </summary>
    public List<Vector3> paths = new List<Vector3>();
    [SerializeField]
    SkeletonGraphic skeletonGraphic;
    [SerializeField, SpineSkin()] private List<string> skinNames;

    [SerializeField] Transform childAvatar;
    [SerializeField] Transform childOfChildAvatar;

    public BugAnimState animState;

    /// <summary>
    /// Spawn point chosen in Init; DiedByAntiBug flies back to it.
    /// </summary>
    private Vector3 childPos;
    /// <summary>
    /// Set by Init and compared in PushTreeOnBox; cleared just before each despawn.
    /// </summary>
    private PlantTreeView plantTreeView;

    public PlantTreeView PlantTreeView;

    void Awake()
    {
        skeletonGraphic.Initialize(true);
        // The loop visits the points in the order GetComponentsInChildren returns them.
        var points = GetComponentsInChildren<BugPoint>();
        foreach (var item in points)
        {
            paths.Add(item.Pos);
        }
    }

    void Start()
    {
        EventDispacher<PlantTreeView>.AddListener(EventName.Box_Tree, PushTreeOnBox);
    }
    void OnDestroy()
    {
        EventDispacher<PlantTreeView>.RemoveListener(EventName.Box_Tree, PushTreeOnBox);
    }
    void PushTreeOnBox(PlantTreeView view)
    {
        // Acts only when this bug belongs to the moved tree and is already dying. It then despawns
        // without waiting for the rest of the death sequence.
        if(plantTreeView != null && plantTreeView == view && animState == BugAnimState.Died)
        {
            Debug.LogError("Qeuallllllldflsdfsdfsdlfsldflsdlfsf");
            DiedWhenMoveTreeToBox();
        }
    }

    void AnimationState_Completed(Spine.TrackEntry trackEntry)
    {
        // Despawns when the finished track entry's string form matches the death animation name.
        if (trackEntry.ToString().Equals(diedAnim))
        {
            ObjectPoolManager.instance._Pool["Bug"].DeSpawn(gameObject);
        }
    }

    void OnEnable()
    {
        // Runs on every enable, so a bug taken again from the pool gets a new random skin.
        RandomSkin();
    }

    void RandomSkin()
    {
        // Integer Random.Range excludes the upper bound, so the index runs from 0 to Count - 1.
        // skinNames must not be empty.
        skeletonGraphic.Skeleton.SetSkin(skinNames[UnityEngine.Random.Range(0, skinNames.Count)]);
    }

    public void Init(PlantTreeView plantTreeView)
    {
        animState = BugAnimState.Spawning;
        this.plantTreeView = plantTreeView;

        // Resets the rotation and opacity left by an earlier death before the bug shows again.
        childOfChildAvatar.transform.DOLocalRotate(new Vector3(0, 0, 90), 0f);
        skeletonGraphic.DOFade(1, 0f);

        // Starts at the left or right edge, x = -1000 or 1000, with even odds. y is between -200
        // and 200.
        childPos = UnityEngine.Random.value >= 0.5f ? new Vector3(-1000f, UnityEngine.Random.Range(-200f, 200f), 0f) : new Vector3(1000f, UnityEngine.Random.Range(-200f, 200f), 0f);
        childAvatar.transform.localPosition = childPos;
        // The entry target uses the integer overload, so each axis falls between -100 and 99.
        Vector3[] toPoints = new Vector3[2] {
            childPos, new Vector3(UnityEngine.Random.Range(-100,100), UnityEngine.Random.Range(-100,100), 0f)
        };

        // An open two-point path of 2 s. SetLookAt turns the avatar to face its direction of
        // travel.
        childAvatar.DOLocalPath(toPoints, 2f, PathType.CatmullRom, PathMode.Full3D)
            .SetOptions(false, AxisConstraint.Z, AxisConstraint.Z)
            .SetLookAt(.01f, childAvatar.right).OnComplete(() =>
            {
                animState = BugAnimState.Alive;
                childAvatar.transform.localRotation = Quaternion.identity;
                var ease = GetEaseRandom();
                // A closed loop that repeats forever, with a random ease and a start delay of up
                // to 2 s, so pooled bugs do not move in step.
                childAvatar.DOLocalPath(paths.ToArray(), 5f, PathType.CatmullRom, PathMode.Full3D).SetLoops(-1, LoopType.Incremental)
                .SetOptions(true, AxisConstraint.Z, AxisConstraint.Z)
                .SetLookAt(.01f, childAvatar.right)
                .SetEase(ease)
                .SetDelay(UnityEngine.Random.Range(0,2f));
                SoundManager.instance.PlayActivateBug();
            });

        skeletonGraphic.AnimationState.SetAnimation(0, flyAnim, true);
    }

    public void Hit()
    {
        SoundManager.instance.PlayTapTreeHasBug();
        // Track 1 plays the scale animation on top of the fly animation on track 0 without
        // replacing it.
        skeletonGraphic.AnimationState.SetAnimation(1, scaleAnim, false);
    }
    public void Died(Vector3 diedPos)
    {
        animState = BugAnimState.Died;
        // Stops the flight loop, so the new path starts from the bug's current position.
        childAvatar.transform.DOKill();
        childAvatar.DOKill();

        Vector3[] toPoints = new Vector3[2] { childAvatar.transform.localPosition, diedPos};
        childAvatar.transform.localRotation = Quaternion.identity;
        skeletonGraphic.AnimationState.SetAnimation(0, hitAnim, false);
        childOfChildAvatar.transform.DOLocalRotate(new Vector3(0, 0, -90), 0f);
        // The sequence is a 2 s flight to diedPos, the death animation, a 1 s pause, a 2 s fade,
        // then despawn. plantTreeView stays set until the end, so PushTreeOnBox can cut the
        // sequence short.
        childAvatar.DOLocalPath(toPoints, 2f, PathType.CatmullRom, PathMode.Full3D)
            .SetOptions(false, AxisConstraint.Z, AxisConstraint.Z)
            .SetLookAt(.01f, childAvatar.right)
            .OnComplete(() =>
            {
                childAvatar.transform.localRotation = Quaternion.identity;
                childOfChildAvatar.transform.DOLocalRotate(Vector3.zero, 0);
                skeletonGraphic.AnimationState.SetAnimation(0, diedAnim, false);
                TaskUtil.Schedule(this, () =>
                {
                    skeletonGraphic.DOFade(0, 2f).OnComplete(() =>
                    {
                        plantTreeView = null;
                        ObjectPoolManager.instance._Pool["Bug"].DeSpawn(gameObject);
                    });
                }, 1.0f);
            });
    }
    public void DiedWhenMoveTreeToBox()
    {
        animState = BugAnimState.Died;
        childAvatar.transform.DOKill();
        childAvatar.DOKill();
        // Also kills the fade tween, so its completion callback cannot despawn the object again.
        skeletonGraphic.DOKill();
        childAvatar.transform.localRotation = Quaternion.identity;
        plantTreeView = null;
        ObjectPoolManager.instance._Pool["Bug"].DeSpawn(gameObject);
    }
    public void DiedByAntiBug()
    {
        animState = BugAnimState.Died;
        childAvatar.transform.DOKill();
        childAvatar.DOKill();

        // Retreats to the off-screen spawn point chosen in Init before despawning.
        Vector3[] toPoints = new Vector3[2] { childAvatar.transform.localPosition, childPos };
        childAvatar.transform.localRotation = Quaternion.identity;
        childAvatar.DOLocalPath(toPoints, 2f, PathType.CatmullRom, PathMode.Full3D)
            .SetOptions(false, AxisConstraint.Z, AxisConstraint.Z)
            .SetLookAt(.01f, childAvatar.right)
            .OnComplete(() =>
            {
                childAvatar.transform.localRotation = Quaternion.identity;
                plantTreeView = null;
                ObjectPoolManager.instance._Pool["Bug"].DeSpawn(gameObject);
            });
    }

    Ease GetEaseRandom()
    {
        Ease ease = Ease.Linear;
        // The integer range 0 to 7 maps one-to-one onto the eight cases, so each ease is equally
        // likely.
        switch (UnityEngine.Random.Range(0, 8))
        {
            case 0:
                ease = Ease.InSine;
                break;
            case 1:
                ease = Ease.InOutSine;
                break;
            case 2:
                ease = Ease.OutSine;
                break;
            case 3:
                ease = Ease.InQuad;
                break;
            case 4:
                ease = Ease.OutQuad;
                break;
            case 5:
                ease = Ease.InCubic;
                break;
            case 6:
                ease = Ease.OutCubic;
                break;
            case 7:
                ease = Ease.Linear;
                break;
        }
        return ease;
    }
}
