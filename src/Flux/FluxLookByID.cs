/*
 * On trigger, aims the owner's HeadLookController at the object registered under TargetID in
 * GlobalGameStatus and tweens its effect to 1; OnInit resolves both once, before any trigger.
 */
using UnityEngine;
using DG.Tweening;

#region Namespaces
using Flux;
#endregion

namespace Flux
{
    [FEvent("Character/Head Look At By ID")]
    public class FluxLookByID : FEvent
    {
        #region Members
        public string TargetID;
        private Transform Target;
        private HeadLookController _HeadLookController;
        public float LookAtTimeRange = 1f;
        #endregion
        #region FEvent
        protected override void OnTrigger(float timeSinceTrigger)
        {
            _HeadLookController.TargetTransform = Target.transform;

            // The tween takes effect's current value as its start, so a partial weight such as 0.4
            // rises smoothly to 1.
            DOTween.To(() => _HeadLookController.effect, x => _HeadLookController.effect = x, 1f, LookAtTimeRange);
        }

        protected override void OnInit()
        {
            Target = GlobalGameStatus.GetRegisteredObject(TargetID).transform;
            _HeadLookController = Owner.GetComponent<HeadLookController>();
        }
        #endregion
    }
}
