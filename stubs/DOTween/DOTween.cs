// Stands in for DOTween (DG.Tweening): the tween engine, its Tween/Tweener/Sequence types and enums.
// Tweens run on Engine.FrameHooks over real frame time and write their target's real value each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InCubic, OutCubic, OutQuint, InBack, OutBack }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    [Flags] public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
    public delegate void TweenCallback();

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        // Plays every paused tween whose target or id is targetOrId; returns how many.
        public static int Play(object targetOrId)
        {
            return Each(t => Matches(t, targetOrId), t => t.playing = true);
        }

        // Kills every tween whose target or id is targetOrId, completing it first if asked; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            return Each(t => Matches(t, targetOrId), t => t.Kill(complete));
        }

        static bool Matches(Tween t, object targetOrId)
        {
            return ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId);
        }

        internal static int Each(Predicate<Tween> match, Action<Tween> act)
        {
            var found = tweens.FindAll(t => t.active && match(t));
            found.ForEach(act);
            return found.Count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            // Engine.Reset drops the hooks: subscribe again, once.
            Engine.FrameHooks -= Update;
            Engine.FrameHooks += Update;
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                if (t.TargetGone)
                {
                    t.Kill();
                    continue;
                }
                t.position += dt;
                if (t.Goto(t.position)) t.Finish();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            float u = 1 - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (1 - (float)Math.Cos(t * Math.PI)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - u * u * u;
                case Ease.OutQuint: return 1 - u * u * u * u * u;
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.OutBack: return 1 - u * u * (2.70158f * u - 1.70158f);
                default: return 1 - u * u;
            }
        }
    }

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, autoKill = true, started, completed;
        internal TweenCallback onComplete;

        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;
        internal float FullDuration => delay + duration * Math.Max(loops, 1);

        public bool IsActive()
        {
            return active;
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && loops >= 0 && !completed)
            {
                Goto(FullDuration);
                completed = true;
                onComplete?.Invoke();
            }
            active = false;
            DOTween.Remove(this);
        }

        internal void Finish()
        {
            completed = true;
            onComplete?.Invoke();
            if (autoKill) Kill();
            else playing = false;
        }

        // Puts the tween at time t (delay and loops included); true once its last loop has ended.
        internal bool Goto(float t)
        {
            if (t < delay && !started) return false;
            if (!started)
            {
                started = true;
                Startup();
            }
            float d = Math.Max(0, t - delay);
            bool end = loops >= 0 && d >= duration * loops;
            int loop = 0;
            float frac = 1;
            if (end) loop = Math.Max(loops, 1) - 1;
            else if (duration > 0)
            {
                loop = (int)(d / duration);
                frac = d / duration - loop;
            }
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            float e = DOTween.Evaluate(ease, back ? 1 - frac : frac);
            Apply(loopType == LoopType.Incremental ? loop + e : e, loop);
            return end;
        }

        protected abstract void Startup();

        // value: eased progress from the start (0) to the end (1), plus the loop count for Incremental loops.
        protected abstract void Apply(float value, int loop);
    }

    public abstract class Tweener : Tween
    {
    }

    sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;

        internal ValueTweener(object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.lerp = lerp;
            this.end = end;
            this.duration = duration;
        }

        protected override void Startup()
        {
            start = get();
        }

        protected override void Apply(float value, int loop)
        {
            set(lerp(start, end, value));
        }
    }

    // A local-position path through waypoints (straight lines between them, constant speed).
    public sealed class PathTweener : Tweener
    {
        readonly Transform transform;
        readonly Vector3[] waypoints;
        internal bool closePath, lookAt;
        internal AxisConstraint lockPosition;
        internal Vector3 forward = Vector3.forward;
        Vector3[] points;
        float[] lengths;

        /// <summary>
        /// No path type is taken, so every path is straight segments between waypoints, unlike
        /// DOTween, whose CatmullRom paths curve through them.
        /// </summary>
        internal PathTweener(Transform transform, Vector3[] waypoints, float duration)
        {
            target = transform;
            this.transform = transform;
            this.waypoints = waypoints;
            this.duration = duration;
        }

        protected override void Startup()
        {
            var list = new List<Vector3> { transform.localPosition };
            list.AddRange(waypoints);
            if (closePath) list.Add(list[0]);
            points = list.ToArray();
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
        }

        protected override void Apply(float value, int loop)
        {
            int laps = loopType == LoopType.Incremental ? loop : 0;
            Vector3 start = points[0];
            Vector3 pos = PointAt(Math.Clamp(value - laps, 0f, 1f)) + (points[points.Length - 1] - start) * laps;
            if ((lockPosition & AxisConstraint.X) != 0) pos.x = start.x;
            if ((lockPosition & AxisConstraint.Y) != 0) pos.y = start.y;
            if ((lockPosition & AxisConstraint.Z) != 0) pos.z = start.z;
            float dx = pos.x - transform.localPosition.x;
            // With the Z rotation locked, looking ahead on a flat path only turns the forward side to the way it goes.
            if (lookAt && Math.Abs(dx) > 1e-4f) transform.localRotation = Quaternion.Euler(0, dx * forward.x < 0 ? 180 : 0, 0);
            transform.localPosition = pos;
        }

        Vector3 PointAt(float f)
        {
            float total = lengths[lengths.Length - 1], s = f * total;
            for (int i = 1; i < points.Length; i++)
            {
                if (s <= lengths[i] || i == points.Length - 1)
                {
                    float seg = lengths[i] - lengths[i - 1];
                    return Vector3.LerpUnclamped(points[i - 1], points[i], seg > 0 ? (s - lengths[i - 1]) / seg : 1);
                }
            }
            return points[0];
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        int lastLoop;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override bool TargetGone => items.Exists(i => i.Value.TargetGone);

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            items.Add(new KeyValuePair<float, Tween>(duration, tween));
            duration += tween.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        protected override void Startup()
        {
        }

        protected override void Apply(float value, int loop)
        {
            if (loop != lastLoop)
            {
                // A new pass: finish the last one, then rewind every part to its start.
                Seek(duration);
                lastLoop = loop;
                foreach (var i in items)
                {
                    i.Value.completed = false;
                    i.Value.Goto(0);
                }
            }
            Seek(value * duration);
        }

        void Seek(float time)
        {
            foreach (var i in items)
            {
                var t = i.Value;
                if (t.completed || time < i.Key || !t.active) continue;
                if (t.Goto(time - i.Key))
                {
                    t.completed = true;
                    t.onComplete?.Invoke();
                }
            }
        }
    }
}
