/*
 * Plays a one-shot Spine upgrade animation, either the x10 variant or the normal one as chosen by
 * Init. When either animation completes, this object returns to the "ParticleUpgradeTree" pool.
 * The completion handler is attached in Start and removed in OnDestroy.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

public class ParticleUpgradeTree : MonoBehaviour
{
    [SerializeField]
    [SpineAnimation]
    private string upgradeAnim;
    [SerializeField]
    [SpineAnimation]
    private string upgradeX10Anim;

    [SerializeField]
    SkeletonGraphic skeletonGraphic;

    private void Start()
    {
        skeletonGraphic.AnimationState.Complete += OnCompleted;
    }

    private void OnDestroy()
    {
        skeletonGraphic.AnimationState.Complete -= OnCompleted;
    }

    private void OnCompleted(TrackEntry entry)
    {
        // Completions are matched by the track entry's string form against both animation names.
        // Completions of any other animation on this skeleton leave the object active.
        if (entry.ToString().Equals(upgradeAnim)
            || entry.ToString().Equals(upgradeX10Anim))
        {
            ObjectPoolManager.instance._Pool["ParticleUpgradeTree"].DeSpawn(gameObject);
                             
        }
    }

    public void Init(bool x10)
    {
        // Both animations go on track 0 without looping, so each one completes a single time.
        if (x10)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, upgradeX10Anim, false);
        } else
        {
            skeletonGraphic.AnimationState.SetAnimation(0, upgradeAnim, false);
        }
    }
}
