/*
 * Describes one AI objective, which is a character or a grid named by a string ID, along with a
 * per-grid bonus and an int array of proximities. The copy constructor duplicates an existing
 * objective but swaps in a new proximity array. InitObjective turns the ID into either a
 * WarCharacter reference or a Grid reference.
 */
using Calberix.core;
namespace Calberix.War
{
    using System;
    using UnityEngine;

    [Serializable]
    public class ObjectiveAndProximities
    {
        public string ID;

        [HideInInspector]
        public WarCharacter WarChar;

        [HideInInspector]
        public Grid TargetGrid;

        public float SpecificGridBonus;

        [HideInInspector]
        public int[] Proximities;

        /// <summary>
        /// Clone the values copy of a copy data
        /// </summary>
        public ObjectiveAndProximities(ObjectiveAndProximities objDefault, int[] newProximityMap)
        {
            ID = objDefault.ID;
            // WarChar and TargetGrid are reference copies, so the clone and the source point to
            // the same character and grid objects.
            WarChar = objDefault.WarChar;
            TargetGrid = objDefault.TargetGrid;
            SpecificGridBonus = objDefault.SpecificGridBonus;
            // The array is copied element by element, so later writes to newProximityMap do not
            // reach this object.
            Proximities = new int[newProximityMap.Length];
            for (var i = 0; i < newProximityMap.Length; ++i)
            {
                Proximities[i] = newProximityMap[i];
            }
        }

        public void InitObjective(bool isCharacter)
        {
            if (isCharacter)
            {
                WarChar = WarInfo.WarParticipant.getWarCharacterFromUniqueID(ID);
            }
            else
            {
                // For grids the ID must be an integer string such as "12"; int.Parse throws a
                // FormatException for anything else.
                TargetGrid = WarInfo.GridController.GetGrid(int.Parse(ID));
            }
        }
    }

}
