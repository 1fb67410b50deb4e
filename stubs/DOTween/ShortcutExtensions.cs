// Replacement for the DOTween library: the shortcut methods that start a tween on a transform or
// a UI element. The start value is taken when the tween first plays; SetRelative makes the end
// value an offset from it.
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        /// <summary>Shakes around the start position, vibrato shakes a second, fading out, and
        /// ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10)
        {
            Vector3 start = Vector3.zero, offset = Vector3.zero;
            int shakes = Math.Max(2, (int)(vibrato * duration)), last = -1;
            Tweener t = new Tweener(target, duration);
            t.ease = Ease.Linear;
            t.startup = () => start = target.position;
            t.apply = v =>
            {
                int k = Math.Min((int)(v * shakes), shakes);
                if (k != last)
                {
                    last = k;
                    // Each shake picks a new direction fully at random. DOTween's DOShakePosition
                    // also takes randomness (90 degrees by default), snapping and fadeOut
                    // arguments; randomness limits how far the direction turns between shakes.
                    // This stub has none of those arguments.
                    Vector3 d = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                    offset = k >= shakes ? Vector3.zero : d.normalized * (strength * (1f - (float)k / shakes));
                }
                target.position = start + offset;
            };
            return t;
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return To(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
        }

        // ---- the tweens DOTweenAnimation and DOTweenPath build ---------------------------------

        internal static Tweener To(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero, change = Vector3.zero;
            Tweener t = new Tweener(target, duration);
            t.startup = () =>
            {
                start = get();
                change = t.isRelative ? endValue : endValue - start;
            };
            t.apply = v => set(start + change * v);
            return t;
        }

        internal static Tweener To(Object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float start = 0f, change = 0f;
            Tweener t = new Tweener(target, duration);
            t.startup = () =>
            {
                start = get();
                change = t.isRelative ? endValue : endValue - start;
            };
            t.apply = v => set(start + change * v);
            return t;
        }

        internal static Tweener To(Object target, Func<Color> get, Action<Color> set, Color endValue, float duration)
        {
            Color start = endValue;
            Tweener t = new Tweener(target, duration);
            // SetRelative has no effect on color tweens here: the color always ends at endValue.
            // DOTween instead adds endValue to the start color.
            t.startup = () => start = get();
            t.apply = v => set(new Color(start.r + (endValue.r - start.r) * v, start.g + (endValue.g - start.g) * v,
                start.b + (endValue.b - start.b) * v, start.a + (endValue.a - start.a) * v));
            return t;
        }

        /// <summary>Fast takes the short way on each axis; FastBeyond360 turns the full difference
        /// of the angles (more than a turn if asked).</summary>
        internal static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 start = Vector3.zero, change = Vector3.zero;
            Tweener t = new Tweener(target, duration);
            t.startup = () =>
            {
                start = local ? target.localEulerAngles : target.eulerAngles;
                change = t.isRelative ? endValue : endValue - start;
                if (mode == RotateMode.Fast && !t.isRelative)
                    change = new Vector3(Short(change.x), Short(change.y), Short(change.z));
            };
            t.apply = v =>
            {
                if (local) target.localEulerAngles = start + change * v;
                else target.eulerAngles = start + change * v;
            };
            return t;
        }

        static float Short(float angle)
        {
            angle = Mathf.Repeat(angle, 360f);
            return angle > 180f ? angle - 360f : angle;
        }
    }
}
