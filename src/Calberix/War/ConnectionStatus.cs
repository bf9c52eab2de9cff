/*
 * States of a war connection; Normal is 0, so an unset field reads as Normal, not Default.
 */
using UnityEngine;

namespace Calberix.War
{

    public enum ConnectionStatus
    {
        Normal,
        Hidden,
        Destroyed,
        FlyingAndRangeOnly,
        HiddenFlying,
        Default
    }
}
