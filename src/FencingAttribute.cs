/*
 * Defines a serializable fencing skill record with an ID, two names, a chance value, dialogue clue
 * strings and three lists of skill IDs grouped as strength, weakness and draw.
 */
using System.Collections.Generic;
using UnityEngine;

public class FencingAttribute
{
    [System.Serializable]
    public class FencingSkillAttribute
    {
        public int skillID;
        public string skillName;
        public string skillAltName;
        public int skillChance;

        public List<string> DialogueClues;
        public List<int> skillStrengthID;
        public List<int> skillWeaknessID;
        public List<int> skillDrawID;

        /// <summary>
        /// Every list starts empty rather than null, so callers can add to it without a null check.
        /// </summary>
        public FencingSkillAttribute()
        {
            skillID = 0;
            skillName = string.Empty;
            skillAltName = string.Empty;
            skillChance = 0;
            DialogueClues = new List<string>();
            skillStrengthID = new List<int>();
            skillWeaknessID = new List<int>();
            skillDrawID = new List<int>();
        }

        /// <summary>
        /// Nested modifier type holding only a skill ID.
        /// </summary>
        [System.Serializable]
        public class FencingSkillModifier
        {
            public int skillID;
        }
    }

}
