// Stand-in for the Flux cutscene editor's tween event and its Vector4 tween (Flux namespace). It is not the
// Flux library. A tween event applies its property at 0 when it triggers, at the elapsed fraction of its
// length while it lasts, and at 1 when it finishes.
using UnityEngine;

namespace Flux
{
    /// <summary>A Vector4 going from From to To.</summary>
    [System.Serializable]
    public class FTweenVector4
    {
        public Vector4 From;
        public Vector4 To;

        /// <summary>The value at fraction t (0..1) of the tween.</summary>
        public Vector4 GetValue(float t)
        {
            return Vector4.Lerp(From, To, t);
        }
    }

    public abstract class FTweenEvent<T> : FEvent where T : new()
    {
        [SerializeField]
        protected T _tween = new T();

        protected abstract void ApplyProperty(float t);

        protected override void OnTrigger(float timeSinceTrigger)
        {
            ApplyProperty(Fraction(timeSinceTrigger));
        }

        protected override void OnUpdateEvent(float timeSinceTrigger)
        {
            ApplyProperty(Fraction(timeSinceTrigger));
        }

        protected override void OnFinish()
        {
            ApplyProperty(1f);
        }

        private float Fraction(float timeSinceTrigger)
        {
            if (Length <= 0f)
            {
                return 1f;
            }
            return Mathf.Clamp01(timeSinceTrigger / Length);
        }
    }
}
