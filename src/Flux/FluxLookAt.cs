/*
 * On trigger, points the owner's HeadLookController at Target and tweens its effect to 1 over
 * LookAtTimeRange seconds; OnInit resolves Target and caches the controller first.
 */
using UnityEngine;
using DG.Tweening;

#region Namespaces
using Flux;
#endregion

namespace Flux
{
    [FEvent("Character/HeadLookAt")]
    public class FluxLookAt : FEvent
    {
        #region Members
        public string TargetPath;
        public Transform Target;
        private HeadLookController _HeadLookController;
        public float LookAtTimeRange = 1f;
        #endregion
        #region FEvent
        protected override void OnTrigger(float timeSinceTrigger)
        {
            _HeadLookController.TargetTransform = Target.transform;

            DOTween.To(() => _HeadLookController.effect, x => _HeadLookController.effect = x, 1f, LookAtTimeRange);
        }

        protected override void OnInit()
        {
            // A set Target stores its path when none is given; otherwise a non-empty path is
            // looked up with GameObject.Find, and a miss leaves Target null.
            if (Target && TargetPath == string.Empty)
                TargetPath = CalberixUtility.GetGameObjectPath(Target.gameObject);
            if (!Target && TargetPath != string.Empty)
            {
                GameObject find = GameObject.Find(TargetPath);
                Target = find != null ? find.transform : null;
            }
            _HeadLookController = Owner.GetComponent<HeadLookController>();
        }
        #endregion
    }
}
