/*
 * Drives the reward box that falls after the bird is tapped. Init starts the looping falling
 * animation, and Update moves the box down until it reaches the y of
 * BirdFlyManager.instance.smallestNearBottomScreenPos, then pins it there and plays the one-shot
 * open animation. A Spine event named "particle" during that open animation plays the particle
 * effect and a sound. Two seconds later it returns the box to the "BirdFly" pool, resets the
 * manager's timer and opens the reward popup with the manager's current reward item.
 */
using System;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class BirdFlyBox : MonoBehaviour
{
    [SerializeField, SpineAnimation] private string fallingAnim;
    [SerializeField, SpineAnimation] private string openAnim;
    [SerializeField] private SkeletonGraphic boxSkeleton;
    [SerializeField] private float moveSpeed = 100f;
    [SerializeField] private ParticleSystem particle;

    private AnimState currentAnimState;
    private bool isRight;

    public void Init()
    {
        boxSkeleton.AnimationState.SetAnimation(0, fallingAnim, true);
        currentAnimState = AnimState.Falling;
    }

    private void Start()
    {
        boxSkeleton.AnimationState.Event += OnAnimationEvent;
    }

    private void OnDestroy()
    {
        boxSkeleton.AnimationState.Event -= OnAnimationEvent;
    }

    private void Update()
    {
        // The check runs before the move, so the box can pass the target by up to one frame of
        // movement before it is snapped back to that y on the next frame.
        if (transform.position.y <= BirdFlyManager.instance.smallestNearBottomScreenPos.transform.position.y &&
            currentAnimState == AnimState.Falling)
        {
            var newPos = transform.position;
            newPos.y = BirdFlyManager.instance.smallestNearBottomScreenPos.transform.position.y;
            transform.position = newPos;
            boxSkeleton.AnimationState.SetAnimation(0, openAnim, false);
            currentAnimState = AnimState.Open;
        }

        // Speed is in units per second: with moveSpeed 100 and a 0.02 s frame, the box drops 2
        // units.
        if (currentAnimState == AnimState.Falling)
            transform.Translate(Vector2.down * Time.deltaTime * moveSpeed);
    }

    private void OnAnimationEvent(TrackEntry trackEntry, Spine.Event e)
    {
        // Only a "particle" event raised on the open animation's track entry counts. The isPlaying
        // check stops a repeated event from scheduling a second despawn and popup while the effect
        // still runs.
        if (!trackEntry.ToString().Equals(openAnim) || !e.ToString().Equals("particle")) return;
        if (particle != null && !particle.isPlaying)
        {
            particle.Play(true);
            SoundManager.instance.PlayBirdOpenGift();
            TaskUtil.Schedule(BirdFlyManager.instance, () =>
            {
                ObjectPoolManager.instance._Pool["BirdFly"].DeSpawn(gameObject);
                BirdFlyManager.instance.ResetTimerWhenOpenBox();
                Menu.instance.OpenPopup<SpinRewardPopup>("Popups/SpinRewardPopup", popup =>
                {
                    // Get Reward
                    popup.OnOpen(BirdFlyManager.instance.GetRewardItem());
                }, true);
            }, 2f);
        }
    }

    private enum AnimState
    {
        Falling,
        Open
    }
}
