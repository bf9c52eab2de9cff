/*
 * GameEvent that carries a single IsFreeRoam flag set by its constructor.
 */
using UnityEngine;

namespace Calberix.War
{
    public class SetPointerMode : GameEvent
    {
        public bool IsFreeRoam;

        public SetPointerMode(bool _isFreeRoam)
        {
            IsFreeRoam = _isFreeRoam;
        }
    }
}
