/*
 * GameEvent carrying pointer, input and target flags plus an optional pawn object. Every
 * constructor fills all four fields. When left out, InputActive copies pointerActive, TargetActive
 * becomes the opposite of pointerActive, and ShadowPawn stays null.
 */
using UnityEngine;

namespace Calberix.War
{
    public class SetPointerActive : GameEvent
    {
        public bool PointerActive;
        public bool InputActive;
        public bool TargetActive;
        public GameObject ShadowPawn;

        public SetPointerActive(bool pointerActive)
        {
            PointerActive = pointerActive;
            InputActive = pointerActive;
            TargetActive = !pointerActive;
            ShadowPawn = null;
        }

        public SetPointerActive(bool pointerActive, bool inputActive)
        {
            PointerActive = pointerActive;
            InputActive = inputActive;
            TargetActive = !pointerActive;
            ShadowPawn = null;
        }

        /// <summary>
        /// The only overload that sets TargetActive freely; for example, (false, false, false)
        /// turns every flag off.
        /// </summary>
        public SetPointerActive(bool pointerActive, bool inputActive, bool targetActive)
        {
            PointerActive = pointerActive;
            InputActive = inputActive;
            TargetActive = targetActive;
            ShadowPawn = null;
        }

        public SetPointerActive(bool pointerActive, bool inputActive, GameObject Pawn)
        {
            PointerActive = pointerActive;
            InputActive = inputActive;
            ShadowPawn = Pawn;
            TargetActive = !pointerActive;
        }
    }
}
