/*
 * Timeline event that fades the effect value of the owner's HeadLookController to zero.
 */
using UnityEngine;
using DG.Tweening;

namespace Flux
{
    [FEvent("Character/HeadStopLookAt")]
    public class FluxStopLookAt : FEvent
    {
        private HeadLookController _HeadLookController;
        public float StopLookAtTimeRange = 1.0f;

        protected override void OnInit()
        {
            _HeadLookController = Owner.GetComponent<HeadLookController>();

        }

        protected override void OnTrigger(float timeSinceTrigger)
        {
            // DOTween reads the current effect as the start value and writes each step back, so
            // the fade runs for StopLookAtTimeRange seconds from wherever the value is.
            DOTween.To(() => _HeadLookController.effect, x => _HeadLookController.effect = x, 0.0f, StopLookAtTimeRange);
        }
    }
}
