// Stand-in for the DOTween tweening library (DG.Tweening): the DO... shortcuts on engine-core types that src/
// calls (Transform, RectTransform, Material, Light) and DOKill/DOComplete by target. This is not DOTween.
// Each shortcut makes a tween whose target is the object it was called on.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The fixed seed makes shakes repeat the same offsets on every run, unlike DOTween, which
        /// draws from Unity's random generator.
        /// </summary>
        static readonly System.Random shakeRandom = new System.Random(1);

        static float Lerp(float s, float e, float t) => s + (e - s) * t;
        static Vector3 Lerp(Vector3 s, Vector3 e, float t) => s + (e - s) * t;
        static Vector2 Lerp(Vector2 s, Vector2 e, float t) => s + (e - s) * t;
        static Vector3 Snap(Vector3 v) => new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snapping = false)
        {
            return DOTween.Add(new ValueTweener<float>(get, snapping ? v => set(Mathf.Round(v)) : set, end, duration,
                Lerp, (s, e) => s + e), target);
        }

        static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping)
        {
            return DOTween.Add(new ValueTweener<Vector3>(get, snapping ? v => set(Snap(v)) : set, end, duration,
                Lerp, (s, e) => s + e), target);
        }

        // ---- Transform: position

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.x,
                v => { Vector3 p = target.position; p.x = v; target.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.y,
                v => { Vector3 p = target.position; p.y = v; target.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.z,
                v => { Vector3 p = target.position; p.z = v; target.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y,
                v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, snapping);
        }

        /// <summary>Moves to endValue along hops of jumpPower height; returns the sequence that plays it.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int hops = Math.Max(1, numJumps);
            // Here the hops are sine arcs inside one linear tween, while DOTween appends separate
            // horizontal moves and looping Y moves with quadratic eases. Positions mid-jump
            // therefore differ, though the end point matches.
            var move = new ValueTweener<Vector3>(() => target.position,
                v => target.position = snapping ? Snap(v) : v, endValue, duration,
                (s, e, t) =>
                {
                    Vector3 p = Lerp(s, e, t);
                    p.y += jumpPower * Mathf.Abs(Mathf.Sin(Mathf.PI * hops * t));
                    return p;
                }, null).WithDefaultEase(Ease.Linear);
            Sequence seq = DOTween.Add(new Sequence(), target);
            return seq.Append(move);
        }

        // ---- Transform: rotation

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // mode is ignored, and the rotation always takes the shortest Slerp path; in DOTween,
            // FastBeyond360 and the other modes can turn past 360 degrees.
            return DOTween.Add(new ValueTweener<Quaternion>(() => target.rotation, q => target.rotation = q,
                Quaternion.Euler(endValue), duration, Quaternion.Slerp, (s, e) => s * e), target);
        }

        /// <summary>Turns the transform to face towards; AxisConstraint.Y turns it about the Y axis only.</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration,
                                       AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            var tween = new ValueTweener<Quaternion>(() => target.rotation, q => target.rotation = q,
                Quaternion.identity, duration, Quaternion.Slerp, null);
            tween.endFromStart = start =>
            {
                Vector3 dir = towards - target.position;
                if (axisConstraint == AxisConstraint.Y) dir.y = 0f;
                if (dir == Vector3.zero) return start;
                Quaternion look = Quaternion.LookRotation(dir, up ?? Vector3.up);
                if (axisConstraint != AxisConstraint.Y) return look;
                Vector3 e = start.eulerAngles;
                return Quaternion.Euler(e.x, look.eulerAngles.y, e.z);
            };
            return DOTween.Add(tween, target);
        }

        // ---- Transform: scale

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localScale.x,
                v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);
        }

        // ---- Transform: punch and shake (they end where they started)

        /// <summary>Swings the local position out by punch and back, vibrato times, overshooting the start by
        /// elasticity (0..1) of each swing, and ends at the start.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10,
                                              float elasticity = 1f, bool snapping = false)
        {
            return Punch(target, () => target.localPosition, v => target.localPosition = snapping ? Snap(v) : v,
                punch, duration, vibrato, elasticity);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
        }

        static Tweener Punch(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration,
                             int vibrato, float elasticity)
        {
            float swings = Math.Max(1, vibrato) + 1;
            float overshoot = Mathf.Clamp01(elasticity);
            // A single decaying sine replaces the keyframed path that DOTween builds for a punch,
            // so in-between positions differ; both end at the start.
            return DOTween.Add(new ValueTweener<Vector3>(get, set, punch, duration, (s, p, t) =>
            {
                float wave = Mathf.Sin(Mathf.PI * swings * t);
                if (wave < 0f) wave *= overshoot;
                return s + p * (wave * (1f - t));
            }, null).WithDefaultEase(Ease.Linear), target);
        }

        /// <summary>Moves the local position to random offsets up to strength away, about vibrato times a
        /// second (shrinking to nothing when fadeOut), and ends at the start.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
                                              float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            int steps = Math.Max(1, (int)Math.Round(vibrato * duration));
            int lastStep = -1;
            Vector3 offset = Vector3.zero;
            // randomness is ignored: each step takes an independent offset within a cube of side 2
            // × strength, while DOTween uses randomness to bound how far each shake's direction
            // turns.
            return DOTween.Add(new ValueTweener<Vector3>(() => target.localPosition,
                v => target.localPosition = snapping ? Snap(v) : v, Vector3.zero, duration, (s, unused, t) =>
                {
                    if (t >= 1f) return s;
                    int step = (int)(t * steps);
                    if (step != lastStep)
                    {
                        lastStep = step;
                        offset = new Vector3(RandomSigned(), RandomSigned(), RandomSigned()) * strength;
                    }
                    return s + offset * (fadeOut ? 1f - t : 1f);
                }, null).WithDefaultEase(Ease.Linear), target);
        }

        static float RandomSigned() => (float)(shakeRandom.NextDouble() * 2.0 - 1.0);

        // ---- RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new ValueTweener<Vector2>(() => target.anchoredPosition,
                v => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v,
                endValue, duration, Lerp, (s, e) => s + e), target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.anchoredPosition.y,
                v => { Vector2 p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, snapping);
        }

        // ---- Material and Light

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Float(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }

        public static Tweener DOIntensity(this Light target, float endValue, float duration)
        {
            return Float(target, () => target.intensity, v => target.intensity = v, endValue, duration);
        }

        // ---- by target

        /// <summary>Kills the tweens made on this component; with complete=true they first go to their end.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Sends the tweens made on this component to their end.</summary>
        public static int DOComplete(this Component target)
        {
            return DOTween.Complete(target);
        }
    }
}
