/*
 * Serialized table of battle camera placements, indexed by row and then column, with separate
 * column arrays for normal and massive cases.
 */
using System;
using UnityEngine;

namespace Calberix.battle
{
    public class BattleCameraPosition : MonoBehaviour {

        public Row[] Rows;

        [Serializable]
        public class Row
        {
            public CameraPosition[] ColoumnNormal;
            public CameraPosition[] ColoumnMassive;
        }
        [Serializable]
        public class CameraPosition
        {
            public Vector3 Position;
            public bool IsPositionLocal;
            public Vector3 Rotation;
            public bool IsRotationLocal;
            /// <summary>
            /// Defaults to -1 unless a value is set in the Inspector.
            /// </summary>
            public float FOV = -1;
        }
    }
}
