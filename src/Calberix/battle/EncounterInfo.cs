using UnityEngine;

namespace Calberix.battle
{
    /// <summary>
    /// A level set from the battle editor for the encounter standing on one formation slot
    /// (Battle.StartBattle replaces the database level of the slot whose x and y match).
    /// </summary>
    [System.Serializable]
    public class EncounterInfo
    {
        public Vector2 Formation;
        public int Level;
    }
}
