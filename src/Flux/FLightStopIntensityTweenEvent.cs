/*
 * Timeline event that kills all DOTween tweens targeting the owner's Light.
 */
using UnityEngine;
using DG.Tweening;

namespace Flux
{
    [FEvent("Light/Stop Intensity Tween")]
    public class FLightStopIntensityTweenEvent : FEvent
    {
        private Light _light;
        public bool IsComplete;

        private Tween _t;

        protected override void OnInit()
        {
            _light = Owner.GetComponent<Light>();
        }

        protected override void OnTrigger(float timeSinceTrigger)
        {
            // With IsComplete true the tweens jump to their end values before they are killed;
            // otherwise the light keeps its current value.
            _light.DOKill(IsComplete);
        }
    }
}
