/*
 * Wraps a single Transform in a GameEvent so handlers receive it as NewFocus.
 */
using UnityEngine;

namespace Calberix.War
{
    public class ChangeCameraFocus : GameEvent
    {
        public Transform NewFocus;

        public ChangeCameraFocus(Transform newFocus)
        {
            NewFocus = newFocus;
        }
    }
}
