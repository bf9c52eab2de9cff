/*
 * GameEvent carrying a character-info flag; its constructor also copies the same value into
 * AutomaticChangeValue.
 */
using UnityEngine;

namespace Calberix.War
{
    public class SetInfoActive : GameEvent
    {
        public bool CharacterInfoActive;
        public bool AutomaticChangeValue;

        public SetInfoActive(bool characterInfoActive)
        {
            CharacterInfoActive = characterInfoActive;
            AutomaticChangeValue = characterInfoActive;
        }
    }
}
