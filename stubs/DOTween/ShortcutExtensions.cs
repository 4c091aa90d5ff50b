// Stands in for DOTween's shortcut and settings extensions (DG.Tweening.ShortcutExtensions,
// DOTweenModuleUI, TweenSettingsExtensions): DO* on Transform/RectTransform/Graphic, DOKill, SetEase...
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To<T>(object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
        {
            return DOTween.Add(new ValueTweener<T>(target, get, set, lerp, end, duration));
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return Vector3.LerpUnclamped(a, b, t);
        }

        static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return Vector2.LerpUnclamped(a, b, t);
        }

        static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // Euler angles turn the short way round, as DOTween's RotateMode.Fast.
        static Vector3 LerpAngles(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + Delta(a.x, b.x) * t, a.y + Delta(a.y, b.y) * t, a.z + Delta(a.z, b.z) * t);
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360;
            if (d > 180) d -= 360;
            if (d < -180) d += 360;
            return d;
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, () => t.position, v => t.position = v, Lerp, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, () => t.localPosition, v => t.localPosition = v, Lerp, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, () => t.localScale, v => t.localScale = v, Lerp, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, () => t.localEulerAngles, v => t.localEulerAngles = v, LerpAngles, endValue, duration);
        }

        public static PathTweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            // The pathType and pathMode arguments are ignored here. DOTween uses them to pick the
            // curve type and whether the path is 2D or 3D.
            return DOTween.Add(new PathTweener(t, (Vector3[])path.Clone(), duration));
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
        {
            return To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, Lerp, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration)
        {
            return To(t, () => t.sizeDelta, v => t.sizeDelta = v, Lerp, endValue, duration);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return To(g, () => g.color, v => g.color = v, Lerp, endValue, duration);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return To(g, () => g.color.a, v =>
            {
                var c = g.color;
                c.a = v;
                g.color = c;
            }, (a, b, f) => a + (b - a) * f, endValue, duration);
        }

        // Kills the tweens whose target is this component; complete first sends them to their end.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Each(t => ReferenceEquals(t.target, target), t => t.Kill(complete));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static PathTweener SetOptions(this PathTweener t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            // The lockRotation argument is ignored here, unlike DOTween, which applies it to the
            // rotation of a path that looks ahead.
            t.closePath = closePath;
            t.lockPosition = lockPosition;
            return t;
        }

        public static PathTweener SetLookAt(this PathTweener t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            // The lookAhead and up arguments are ignored here. DOTween uses lookAhead to face a
            // point further along the path.
            t.lookAt = true;
            t.forward = forwardDirection ?? Vector3.forward;
            return t;
        }
    }
}
