/*
 * Flux event that snaps its owner's rotation to fixed Euler angles at trigger time. The angles
 * apply in world space, or relative to the parent when IsLocal is set.
 */
using UnityEngine;
using Flux;

namespace Flux
{
    [FEventAttribute("Transform/Set Rotation")]
    public class SetTransformRotation : FEvent
    {

        public Vector3 Rotation;
        public bool IsLocal;

        protected override void OnTrigger(float timeSinceTrigger)
        {
            base.OnTrigger(timeSinceTrigger);

            if (!IsLocal)
            {
                Owner.transform.eulerAngles = Rotation;
            }
            else
            {
                Owner.transform.localEulerAngles = Rotation;
            }
        }
    }
}
