/*
 * A serializable pair of a war character and its last recorded cost.
 */
using Calberix.core;
using Pathfinding;
using UnityEngine;

namespace Calberix.War
{
    [System.Serializable]
    public struct TurnData
    {
        public WarCharacter Character;
        public int LastCost;
    }
}
