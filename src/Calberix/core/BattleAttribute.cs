/*
 * Serializable record of one character's battle attribute, its value, experience and description.
 * The default constructor zeroes every number and leaves _CharacterID null. The four-argument
 * constructor sets _ID to -1 and starts _Experiences at 0.
 */
using System;
using UnityEngine;

namespace Calberix.core
{
    [Serializable]
    public class BattleAttribute
    {
        public int _ID;
        public string _CharacterID;
        public int _Attribute;
        public int _Value;
        public int _Experiences;
        public string _Description;

        public BattleAttribute()
        {
            _ID = 0;
            _Attribute = 0;
            _Value = 0;
            _Experiences = 0;
            _Description = string.Empty;
        }

        public BattleAttribute(string characterID, int attribute, int value, string description)
        {
            _ID = -1;
            _CharacterID = characterID;
            _Attribute = attribute;
            _Value = value;
            _Experiences = 0;
            _Description = description;
        }
    }
}
