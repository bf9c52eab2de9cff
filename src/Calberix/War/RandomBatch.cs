/*
 * Declares a global axis selector for random moves. It also declares a serializable group record:
 * center grids, excluded grids, a facing, aggressiveness, a batch number, and a min and max.
 */
using System.Collections.Generic;
using Calberix.core;
using UnityEngine;

public enum RandomMoveCoordinates
{
    None, XY, XZ, YZ, XYZ
}

namespace Calberix.War
{
    [System.Serializable]
    public struct RandomGeneralGroup
    {
        public List<Grid> SpawnableCenterGrid;
        public List<Grid> ExceptionGrid;
        public WarDirection FaceDirection;

        public int Aggresiveness;
        public int Batch;
        public int min;
        public int max;
    }
}
