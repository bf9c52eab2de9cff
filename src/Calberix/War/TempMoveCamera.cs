/*
 * GameEvent that carries a single Vector3 target position for its handlers.
 */
using UnityEngine;

namespace Calberix.War
{
    public class TempMoveCamera : GameEvent
    {
        public Vector3 TargetPosition;

        public TempMoveCamera(Vector3 target)
        {
            TargetPosition = target;
        }
    }
}
