/*
 * Timeline event that tweens the intensity of the owner's Light to IntensityTo over Duration
 * seconds with DOTween, and can loop the tween.
 */
using UnityEngine;
using DG.Tweening;

namespace Flux
{
    [FEvent("Light/Intensity Tween")]
    public class FLightIntensityTweenEvent : FEvent
    {
        public float IntensityTo;
        public float Duration;
        /// <summary>
        /// In DOTween, -1 loops forever; this count and LoopType are applied only when IsLoop is
        /// set.
        /// </summary>
        public int LoopCount = -1;

        public bool IsLoop = false;
        public LoopType LoopType;

        private Light _light;
        private Tween _t;

        protected override void OnInit()
        {
            _light = Owner.GetComponent<Light>();
        }

        protected override void OnTrigger(float timeSinceTrigger)
        {
            // Kills every tween already targeting this light first, so a new tween does not
            // compete with an earlier one.
            _light.DOKill();

            if(IsLoop)
            {
                _light.DOIntensity(IntensityTo, Duration).SetLoops(LoopCount, LoopType);
            }
            else
            {
                _light.DOIntensity(IntensityTo, Duration);
            }
        }
    }
}
