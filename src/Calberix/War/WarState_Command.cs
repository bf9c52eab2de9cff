/*
 * Vision sources, special grid effects and a per-turn state record used while commanding war
 * units.
 */
using System.Collections.Generic;
using DG.Tweening;
using Calberix.War;
using Pathfinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calberix.War
{
    public enum VisionCategory
    {
        CharacterSight, ObjectiveMarker, ArrivalUnfogger,
        // The vision handler's name for a character's own sight.
        Player = CharacterSight
    }

    public enum SpecialGridEffect
    {
        None, Poison, Burn, Damage, ACDown, StopAndParalyze
    } 

    /// <summary>
    /// TurnState is a struct, so a copy shares the same FlankedGrids list but gets its own attack
    /// count and rotated flag. default(TurnState) leaves FlankedGrids null.
    /// </summary>
    public struct TurnState
    {
        public List<Grid> FlankedGrids;
        public int nAttackDone;
        public bool rotated;
    }
}
