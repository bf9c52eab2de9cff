/*
 * GameEvent whose only payload is the UniqueID string given to its constructor.
 */
using UnityEngine;

namespace Calberix.War
{
    public class WarCharacterDied : GameEvent
    {
        public string UniqueID;

        public WarCharacterDied(string uniqueID)
        {
            UniqueID = uniqueID;
        }
    }
}
