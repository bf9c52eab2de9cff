// Stand-in for the DOTween tweening library (DG.Tweening): Tween, Tweener, Sequence and the enums and delegates
// that src/ uses. This is not DOTween; it is written from src/'s calls only. A tween waits out its delay, moves its
// value from the value it finds when it starts to its end value over its duration (eased, looped as set), then
// calls its callbacks; DOTween.Tick drives it from the engine's frame loop (see DOTween.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, OutQuad, InOutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast }

    public enum AxisConstraint { None, Y }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Unset;
        internal bool isRelative;
        internal bool unscaled;
        internal bool autoKill = true;
        internal TweenCallback onUpdate;
        public TweenCallback onComplete;

        internal bool active = true;      // false once killed
        internal bool playing = true;
        internal bool isComplete;
        internal bool startedUp;
        internal Sequence parent;         // set when the tween is part of a sequence; the sequence drives it
        internal int createdFrame;
        float delayElapsed;
        float elapsed;                    // time played since the delay ended, across loops

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Reads the start value (and makes a relative end value absolute) when the tween first plays.</summary>
        internal abstract void Startup();

        /// <summary>Sets the tweened value at eased position 0..1 of loop number loopIndex.</summary>
        internal abstract void Apply(float easedPosition, int loopIndex);

        internal virtual Ease DefaultEase => Ease.OutQuad;

        /// <summary>Advances the tween by dt seconds of its own clock (scaled or unscaled).</summary>
        internal void Advance(float dt)
        {
            if (!active || !playing || isComplete) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Puts the tween at the given time after its delay, firing its callbacks and killing it
        /// once complete when it kills itself.</summary>
        internal void Goto(float time)
        {
            if (!active) return;
            if (!startedUp)
            {
                startedUp = true;
                Startup();
            }
            bool wasComplete = isComplete;
            float full = FullDuration;
            isComplete = time >= full;
            elapsed = isComplete ? full : Math.Max(0f, time);

            int loopIndex;
            float position;
            if (isComplete)
            {
                loopIndex = Math.Max(loops, 1) - 1;
                position = 1f;
            }
            else if (duration <= 0f)
            {
                loopIndex = 0;
                position = 1f;
            }
            else
            {
                loopIndex = (int)(elapsed / duration);
                position = (elapsed - loopIndex * duration) / duration;
            }
            bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            Apply(Evaluate(backwards ? 1f - position : position), loopIndex);

            onUpdate?.Invoke();
            if (isComplete && !wasComplete)
            {
                onComplete?.Invoke();
                if (autoKill && isComplete && parent == null) this.Kill();
            }
        }

        float Evaluate(float t)
        {
            switch (ease == Ease.Unset ? DefaultEase : ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                default: // OutQuad
                    return -t * (t - 2f);
            }
        }

        /// <summary>Sends the tween to its end and calls its callbacks; no effect on tweens that loop forever.</summary>
        public void Complete()
        {
            if (!active || loops < 0 || isComplete) return;
            Goto(FullDuration);
        }

        internal virtual void OnKilled() { }

        /// <summary>Goes back to the start (the start value it read) and plays again, waiting out the delay.</summary>
        public void Restart()
        {
            if (!active) return;
            delayElapsed = 0f;
            elapsed = 0f;
            isComplete = false;
            playing = true;
            if (startedUp) Apply(Evaluate(0f), 0);
        }

        /// <summary>Plays a paused tween (a killed one stays killed).</summary>
        public Tween Play()
        {
            if (active) playing = true;
            return this;
        }

        /// <summary>A coroutine that ends once the tween is complete or killed.</summary>
        public YieldInstruction WaitForCompletion()
        {
            return DOTween.Runner.StartCoroutine(WaitUntilDone());
        }

        IEnumerator WaitUntilDone()
        {
            while (active && !isComplete) yield return null;
        }
    }

    /// <summary>The calls made on a tween reference, as DOTween's TweenExtensions: a reference that holds no tween
    /// (null) is ignored, as DOTween ignores it.</summary>
    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good; with complete=true it first goes to its end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete)
            {
                t.Complete();
                if (!t.active) return;
            }
            t.active = false;
            t.OnKilled();
        }

        /// <summary>Pauses the tween where it is; Play or Restart plays it again.</summary>
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }
    }

    /// <summary>A tween of one value between a start and an end.</summary>
    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tween of a value of type T read and written through a getter and setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> evaluate;   // value at position t between start and end
        readonly Func<T, T, T> add;               // for SetRelative; null where the end is already an offset
        T start, end;
        Ease defaultEase = Ease.OutQuad;
        internal Func<T, T> endFromStart;          // where the end depends on the start (look-at targets)

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration,
                              Func<T, T, float, T> evaluate, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = endValue;
            this.duration = duration;
            this.evaluate = evaluate;
            this.add = add;
        }

        internal ValueTweener<T> WithDefaultEase(Ease e)
        {
            defaultEase = e;
            return this;
        }

        internal override Ease DefaultEase => defaultEase;

        internal override void Startup()
        {
            start = getter();
            if (endFromStart != null) end = endFromStart(start);
            else if (isRelative && add != null) end = add(start, end);
        }

        internal override void Apply(float easedPosition, int loopIndex)
        {
            setter(evaluate(start, end, easedPosition));
        }
    }

    /// <summary>Tweens played one after another on one timeline.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal override Ease DefaultEase => Ease.Linear;

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public Sequence Append(Tween t)
        {
            if (t == null || !t.active || t.parent != null) return this;
            t.parent = this;
            items.Add((duration + t.delay, t));
            duration += t.delay + (t.loops < 0 ? t.duration : t.FullDuration);
            return this;
        }

        internal override void Startup() { }

        internal override void Apply(float easedPosition, int loopIndex)
        {
            float time = easedPosition * duration;
            foreach (var (at, t) in items)
            {
                if (!t.active) continue;
                float local = time - at;
                if (local < 0f)
                {
                    t.isComplete = false; // not reached yet in this pass
                    continue;
                }
                if (t.isComplete && local >= t.FullDuration) continue;
                t.Goto(local);
            }
        }

        internal override void OnKilled()
        {
            foreach (var (_, t) in items) t.active = false;
        }
    }
}
