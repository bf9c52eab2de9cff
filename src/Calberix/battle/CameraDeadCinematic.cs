using UnityEngine;

namespace Calberix.battle
{
    /// <summary>
    /// A boss died: the camera moves under the boss's death camera helper.
    /// </summary>
    public class CameraDeadCinematic : GameEvent
    {
        public Battler bat;
        public Transform deadTrans;

        public CameraDeadCinematic(Battler battler, Transform deadCamera)
        {
            bat = battler;
            deadTrans = deadCamera;
        }
    }
}
