// Stand-in for the DOTween tweening library (DG.Tweening): the DOTween static class, the chained settings
// (TweenSettingsExtensions) and the frame-loop runner. This is not DOTween; it has only what src/ calls.
// Tweens run on the engine's frame loop: a hidden GameObject kept across scenes carries a MonoBehaviour whose
// Update advances every tween by Time.deltaTime (Time.unscaledDeltaTime after SetUpdate(true)). A tween first
// moves in the frame after the one that made it.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // src/ imports this namespace (FontDataModel.cs) and uses nothing from it; a type is needed for it to exist.
    internal static class NamespaceMarker { }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        // A tween made while the engine resets (a script's OnDisable or OnDestroy as the old world goes) would leave a
        // runner the new world never updates: the reset drops it, and the next tween makes a new one.
        static DOTween()
        {
            Engine.AfterReset += () => { runner = null; tweens.Clear(); };
        }

        internal static DOTweenRunner Runner
        {
            get
            {
                if (!runner)
                {
                    // First use, or the engine was reset and destroyed the old runner with the tweens' world.
                    tweens.Clear();
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<DOTweenRunner>();
                }
                return runner;
            }
        }

        internal static T Add<T>(T t, object target) where T : Tween
        {
            _ = Runner;
            t.target = target;
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
            return t;
        }

        /// <summary>Tweens a float read by getter and written by setter to endValue.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration,
                (s, e, t) => s + (e - s) * t, (s, e) => s + e), null);
        }

        /// <summary>Tweens an int read by getter and written by setter to endValue (rounded each step).</summary>
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new ValueTweener<int>(() => getter(), v => setter(v), endValue, duration,
                (s, e, t) => (int)Math.Round(s + (e - s) * (double)t), (s, e) => s + e), null);
        }

        /// <summary>Tweens a virtual float from startValue to endValue, handing each step to setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        /// <summary>Tweens only the alpha of a colour read by getter and written by setter.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); },
                endValue, duration, (s, e, t) => s + (e - s) * t, (s, e) => s + e), null);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence(), null);
        }

        /// <summary>Kills every tween whose target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in Named(targetOrId))
            {
                t.Kill(complete);
                count++;
            }
            return count;
        }

        /// <summary>Whether some tween whose target is targetOrId is still active.</summary>
        public static bool IsTweening(object targetOrId)
        {
            return Named(targetOrId).Count > 0;
        }

        /// <summary>Completes every tween whose target is targetOrId; returns how many.</summary>
        internal static int Complete(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in Named(targetOrId))
            {
                t.Complete();
                count++;
            }
            return count;
        }

        static List<Tween> Named(object targetOrId)
        {
            var found = new List<Tween>();
            if (targetOrId == null) return found;
            foreach (Tween t in tweens)
                if (t.active && t.parent == null && ReferenceEquals(t.target, targetOrId)) found.Add(t);
            return found;
        }

        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            int frame = Time.frameCount;
            int count = tweens.Count; // tweens made during this tick start next frame
            Exception failure = null;
            for (int i = 0; i < count; i++)
            {
                Tween t = tweens[i];
                if (!t.active || t.parent != null || t.createdFrame >= frame) continue;
                if (t.target is UnityEngine.Object o && !o)
                {
                    // The target was destroyed: the tween dies with it, without callbacks.
                    t.active = false;
                    t.OnKilled();
                    continue;
                }
                try
                {
                    t.Advance(t.unscaled ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    // A failing setter or callback stops that tween only; the others go on.
                    t.Kill();
                    if (failure == null) failure = e; else Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }

    /// <summary>The chained settings; each returns the tween it was called on.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null) return t;
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops -1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        /// <summary>true: the tween runs on unscaled time, ignoring Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        /// <summary>The end value is taken as an offset from the start value.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (!t.startedUp) t.isRelative = isRelative;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }
}
