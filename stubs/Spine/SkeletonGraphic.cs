// Stands in for spine-unity (namespace Spine.Unity): SkeletonGraphic (a UI Graphic that plays a skeleton's
// animations each frame), SkeletonDataAsset (a blank placeholder listing animations with their durations
// and events) and the SpineAnimation/SpineSkin inspector attributes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSkinAttribute : Attribute
    {
    }

    // Lists the skeleton's animations; one it does not list lasts 1 s and has no events.
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration = 1f;
            public List<EventInfo> events = new List<EventInfo>();
        }

        [Serializable]
        public class EventInfo
        {
            public string name;
            public float time;
        }

        public List<AnimationInfo> animations = new List<AnimationInfo>();

        internal static Animation Find(SkeletonDataAsset asset, string name)
        {
            var info = asset == null ? null : asset.animations.Find(a => a.name == name);
            var animation = new Animation { name = name, duration = info == null ? 1f : info.duration };
            if (info != null) info.events.ForEach(e => animation.events.Add(new Event { name = e.name, Time = e.time }));
            return animation;
        }
    }

    public class SkeletonGraphic : Graphic
    {
        public SkeletonDataAsset skeletonDataAsset;

        private Skeleton skeleton;
        private AnimationState state;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        // Builds the skeleton and its animation state from skeletonDataAsset; overwrite rebuilds them.
        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            skeleton = new Skeleton();
            state = new AnimationState { data = skeletonDataAsset };
        }

        private void Update()
        {
            if (state != null) state.Update(Time.deltaTime);
        }
    }
}
