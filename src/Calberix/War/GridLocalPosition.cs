/*
 * A slot inside a grid that holds at most one character at a fixed location. Filling and removing
 * keep the character's CurrentGrid pointing back at this slot, and removal succeeds only for the
 * character currently inside.
 */
using UnityEngine;

namespace Calberix.War
{ 
    [System.Serializable]
    public class GridLocalPosition
    {
        public Grid ParentGrid;
        public Vector3 Location;
        public WarCharacter CharacterInside;

        public GridLocalPosition(Vector3 location, Grid parentGrid)
        {
            ParentGrid = parentGrid;
            Location = location;
        }

        public void FillCharacter(WarCharacter character)
        {
            // Replaces any previous occupant; that occupant's CurrentGrid is left unchanged.
            CharacterInside = character;
            CharacterInside.CurrentGrid = this;
        }

        public bool RemoveCharacter(WarCharacter character)
        {
            if(CharacterInside == character)
            {
                CharacterInside.CurrentGrid = null;
                CharacterInside = null;
                return true;
            }
            return false;
        }

        public bool IsEmpty()
        {
            return CharacterInside == null;
        }
    }
}
