/*
 * Serializable binding of one ControlType to a key or a named input axis, with direction,
 * inversion flags and the last axis reading.
 */
using System;
using UnityEngine;

namespace Calberix.GameSettings
{
    [Serializable]
    public class BindInfo
    {
        public bool MainButton;
        public KeyCode keyCode;
        public ControlType controlType;

        public bool isAxis;
        public bool isPositive;
        public string AxisName;
        public float AxisValue;
        public bool invertAxis;
        public InputMode inputMode;
    }
}
