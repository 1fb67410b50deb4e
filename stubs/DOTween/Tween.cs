// Replacement for the DOTween library (DG.Tweening): a small tween core driven by the player loop
// (EngineHost.FrameUpdate). Tweens run on scaled time unless independent, take their start value
// when they first play, and fire their callbacks. iTween runs on the same core.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        internal Object target;             // the tween dies with it, as in DOTween's safe mode
        internal GameObject onlyWhileActive; // iTween: waits while its object is inactive
        internal string id;
        internal float duration, delay, delayDone, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative, isBackwards, playing = true, started, alive = true, autoKill = true, independent;
        internal Action startup;
        internal Action<float> apply;
        internal TweenCallback onComplete, onStepComplete, onRewind;

        static Tween()
        {
            EngineHost.FrameUpdate += UpdateAll;
            EngineHost.Cleared += () => running.Clear();
        }

        internal Tween(Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            running.Add(this);
        }

        static void UpdateAll()
        {
            foreach (Tween t in running.ToArray())
            {
                if (!t.alive || !t.playing) continue;
                if (!ReferenceEquals(t.target, null) && t.target == null) { t.Kill(); continue; }
                if (t.onlyWhileActive != null && !t.onlyWhileActive.activeInHierarchy) continue;
                // Only Unity's delta time is used. DOTween also scales it by the global
                // DOTween.timeScale and by each tween's own timeScale, and this stub has neither.
                float dt = t.independent ? Time.unscaledDeltaTime : Time.deltaTime;
                if (!t.isBackwards && t.delayDone < t.delay)
                {
                    t.delayDone += dt;
                    if (t.delayDone < t.delay) continue;
                    dt = t.delayDone - t.delay;
                    t.delayDone = t.delay;
                }
                t.Advance(dt);
            }
        }

        internal static void KillAll(Func<Tween, bool> which)
        {
            foreach (Tween t in running.ToArray())
                if (which(t)) t.Kill();
        }

        bool AtEnd { get { return loops >= 0 && completedLoops >= loops - 1 && position >= duration; } }
        bool AtStart { get { return completedLoops == 0 && position <= 0f; } }

        void Advance(float dt)
        {
            if (!started)
            {
                started = true;
                if (startup != null && !Run(() => startup())) { Kill(); return; }
            }
            if (duration <= 0f)
            {
                completedLoops = isBackwards ? 0 : Math.Max(loops - 1, 0);
                position = isBackwards ? 0f : duration;
            }
            else if (!isBackwards)
            {
                position += dt;
                while (position >= duration && !AtEnd)
                {
                    position -= duration;
                    completedLoops++;
                    Fire(onStepComplete);
                }
                if (AtEnd) position = duration;
            }
            else
            {
                position -= dt;
                while (position < 0f && completedLoops > 0)
                {
                    position += duration;
                    completedLoops--;
                }
                if (position < 0f) position = 0f;
            }
            Apply();
            if (!alive) return;
            if (isBackwards && AtStart) Rewound();
            else if (!isBackwards && (AtEnd || duration <= 0f)) Completed();
        }

        void Completed()
        {
            playing = false;
            Fire(onStepComplete);
            Fire(onComplete);
            if (autoKill) Kill();
        }

        void Rewound()
        {
            playing = false;
            Fire(onStepComplete);
            Fire(onRewind);
        }

        void Apply()
        {
            if (apply == null || !started) return;
            float p = duration > 0f ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) p = 1f - p;
            float v = EaseValue(ease, p);
            if (loopType == LoopType.Incremental) v += completedLoops;
            if (!Run(() => apply(v))) Kill();
        }

        static void Fire(TweenCallback callback)
        {
            if (callback != null) Run(() => callback());
        }

        /// <summary>Runs a step or callback; what it throws is logged, as in DOTween's safe mode
        /// (a tween whose target cannot be read or set is then killed).</summary>
        static bool Run(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
                return false;
            }
        }

        // ---- control (used by DOTweenAnimation, DOTweenPath and iTween) -------------------------

        internal void PlayForward()
        {
            isBackwards = false;
            if (alive && !AtEnd) playing = true;
        }

        internal void PlayBackwards()
        {
            isBackwards = true;
            if (alive && !AtStart) playing = true;
        }

        internal void Play()
        {
            if (alive && !(isBackwards ? AtStart : AtEnd)) playing = true;
        }

        internal void Pause() { playing = false; }

        internal void Kill()
        {
            alive = false;
            playing = false;
            running.Remove(this);
        }

        // ---- eases ----------------------------------------------------------------------------

        static float EaseValue(Ease ease, float t)
        {
            if (ease == Ease.Linear) return t;
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            int n = (int)ease - (int)Ease.InSine;
            int family = n / 3, kind = n % 3;
            if (kind == 0) return In(family, t);
            if (kind == 1) return 1f - In(family, 1f - t);
            return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
        }

        /// <summary>The "in" form of each ease family, in the order of the Ease names.</summary>
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t * t * t * t;
                case 4: return t * t * t * t * t;
                case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case 7:
                    if (t <= 0f || t >= 1f) return t;
                    return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075f) * 2 * Math.PI / 0.3f));
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1f - OutBounce(1f - t);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Object target, float duration) : base(target, duration) { }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// DOTween has SetEase overloads that take an overshoot, or an amplitude and period; this
        /// stub has none of them. Back and Elastic eases therefore always keep their default shape
        /// here.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.isRelative = true; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return t.alive && t.playing; }
    }
}
