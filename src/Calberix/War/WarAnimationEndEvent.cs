/*
 * GameEvent with no data, so its type alone is the signal.
 */
using UnityEngine;

namespace Calberix.War
{
    public class WarAnimationEndEvent : GameEvent
    {
        public WarAnimationEndEvent()
        { }
    }
}
