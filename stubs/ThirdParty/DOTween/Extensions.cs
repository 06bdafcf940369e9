// Stand-in for DOTween's settings and shortcut extension methods (SetEase, OnComplete, DOScale, DOFade, ...).
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Lerp
    {
        internal static float Float(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector2 Vector2(Vector2 a, Vector2 b, float t) { return new Vector2(Float(a.x, b.x, t), Float(a.y, b.y, t)); }
        internal static Vector3 Vector3(Vector3 a, Vector3 b, float t) { return new Vector3(Float(a.x, b.x, t), Float(a.y, b.y, t), Float(a.z, b.z, t)); }
        internal static Color Color(Color a, Color b, float t) { return new Color(Float(a.r, b.r, t), Float(a.g, b.g, t), Float(a.b, b.b, t), Float(a.a, b.a, t)); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>Number of loops; -1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t.active) t.playing = true; return t; }
    }

    /// <summary>DOTween's control calls are extensions: one on a tween not made yet (null) does nothing.</summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.KillTween(complete); }
        public static bool IsActive(this Tween t) { return t != null && t.active; }
        /// <summary>Jumps to the end and fires OnComplete; an infinite loop is left alone.</summary>
        public static void Complete(this Tween t) { if (t != null && t.active && !t.complete && t.loops >= 0) { t.delayElapsed = t.delay; t.Goto(t.FullDuration - t.delay); } }
    }

    public static partial class ShortcutExtensions
    {
        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            return new TweenerCore<T>(getter, setter, end, duration, lerp) { target = target };
        }

        static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v; }
        static Vector2 Snap(Vector2 v, bool snapping) { return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v; }
        static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.Vector3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration, Lerp.Float);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, Lerp.Vector3);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = Snap(v, snapping); target.localPosition = p; }, endValue, duration, Lerp.Float);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration, Lerp.Vector3);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position.x, v => { Vector3 p = target.position; p.x = Snap(v, snapping); target.position = p; }, endValue, duration, Lerp.Float);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = target.localRotation;
                return new TweenerCore<Vector3>(() => { start = target.localRotation; return new Vector3(0, 0, 0); },
                    v => target.localRotation = start * Quaternion.Euler(v), endValue, duration, Lerp.Vector3) { target = target };
            }
            return Make(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, ShortestEuler);
        }

        /// <summary>
        /// The mode argument is ignored in this stub, so every call tweens eulerAngles by the
        /// shortest path on each axis. DOTween honours RotateMode here, so with LocalAxisAdd it
        /// adds the rotation on the local axes instead.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, ShortestEuler);
        }

        static Vector3 ShortestEuler(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + Delta(a.x, b.x) * t, a.y + Delta(a.y, b.y) * t, a.z + Delta(a.z, b.z) * t);
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>Shakes localPosition along strength, vibrato times, fading out if fadeOut, and ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 origin = new Vector3(0, 0, 0);
            // The randomness argument is ignored here. The stub moves only along strength, by a
            // sine of vibrato cycles over the whole duration, scaled down linearly when fadeOut is
            // set, and it comes back to its start at t = 1. DOTween also turns the direction of
            // each shake step by up to randomness degrees.
            return new TweenerCore<float>(() => { origin = target.localPosition; return 0f; }, t =>
            {
                float amount = t >= 1f ? 0f : (float)Math.Sin(t * vibrato * 2 * Math.PI) * (fadeOut ? 1f - t : 1f);
                target.localPosition = Snap(origin + strength * amount, snapping);
            }, 1f, duration, Lerp.Float) { target = target, ease = Ease.Linear };
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.sizeDelta, v => target.sizeDelta = Snap(v, snapping), endValue, duration, Lerp.Vector2);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration, Lerp.Vector2);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(Snap(v, snapping), target.anchoredPosition.y), endValue, duration, Lerp.Float);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Snap(v, snapping)), endValue, duration, Lerp.Float);
        }
    }
}
