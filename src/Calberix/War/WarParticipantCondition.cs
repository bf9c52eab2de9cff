/*
 * Tracks each faction's war characters in three lists (active, reserved and killed) and answers
 * victory and roster queries from them. The constructor always creates the Ally and Enemy1 sets.
 * It adds Enemy2 and Enemy3 only when the faction count exceeds 2 and 3, and the aggregate queries
 * follow the same thresholds. SetActivateUnit, SetGeneralDead and ReenableGeneral move a character
 * between its faction's lists, toggling its GameObject where needed. The query methods build a
 * fresh list from the current contents on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.Serialization.JsonFx;
using Calberix.core;

namespace Calberix.War
{
    /// <summary>
    /// A class to hold num of existing character. They are characters that are initialized at the start of the encounter,
    /// by WarParticipantSpawner.cs in the scene, and the WorldInitDataHandler.cs at runtime. These class will not hold count
    /// of unit that are commanded to join at runtime. Unlike AddParticipants.cs, this has to be initialized with details of
    /// character's in the scene already, therefore this will work to handle wincon requiring capturing unit, escort without
    /// unit delivery, etc. if no units are ordered to join.
    /// 
    /// This is for reference for the encounter to decide which winning condition to be checked based on the unit present in
    /// the battle field, not by data of the interval which the unit is deployed from. The values are updated by several event's
    /// handler, and added the existing ones at runtime in WorldInitDataHandler.cs. Empty array should not be constructed.
    /// </summary>
    [System.Serializable]
    public class WarParticipantCondition
    {
        /// <summary>
        /// Holds only the factions the constructor created; indexing any other faction throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<WarFaction, ConditionSet> UnitsCondition;
        public ConditionSet AllyCondition;
        /// <summary>
        /// Enemy2Condition and Enemy3Condition stay null unless the count exceeds 2 and 3; these
        /// are the same objects stored in UnitsCondition.
        /// </summary>
        public ConditionSet Enemy1Condition;
        public ConditionSet Enemy2Condition;
        public ConditionSet Enemy3Condition;

        /// <summary>
        /// Faction count from the constructor, compared against 2 and 3 by the getters.
        /// </summary>
        private int numberOfFactions;

        /// <summary>
        /// nFactions 3 creates Ally, Enemy1 and Enemy2, while 2 or less creates only Ally and
        /// Enemy1.
        /// </summary>
        public WarParticipantCondition(int nFactions)
        {
            numberOfFactions = nFactions;
            UnitsCondition = new Dictionary<WarFaction, ConditionSet>();
            AllyCondition = new ConditionSet();
            Enemy1Condition = new ConditionSet();
            UnitsCondition.Add(WarFaction.Ally, AllyCondition);
            UnitsCondition.Add(WarFaction.Enemy1, Enemy1Condition);
            if (numberOfFactions > 2)
            {
                Enemy2Condition = new ConditionSet();
                UnitsCondition.Add(WarFaction.Enemy2, Enemy2Condition);
            }
            
            if (numberOfFactions > 3)
            {
                Enemy3Condition = new ConditionSet();
                UnitsCondition.Add(WarFaction.Enemy3, Enemy3Condition);
            }
        }

        /// <summary>
        /// True only when the faction's ActiveUnits list exists and is empty, so reserved
        /// NonActiveUnits do not keep a faction alive here.
        /// </summary>
        public bool IsAllTroopOfFactionKilled(WarFaction faction)
        {
            return (UnitsCondition[faction].ActiveUnits != null && UnitsCondition[faction].ActiveUnits.Count == 0) ? true : false;
        }

        /// <summary>
        /// A count of 3 also requires Enemy2, and 4 requires Enemy2 and Enemy3; any other count
        /// checks Enemy1 alone.
        /// </summary>
        public bool IsAllEnemyKilled()
        {
            bool enemy1isDead = IsAllTroopOfFactionKilled(WarFaction.Enemy1);
            if (numberOfFactions == 3)
            {
                return enemy1isDead && IsAllTroopOfFactionKilled(WarFaction.Enemy2);
            }
            else if(numberOfFactions == 4)
            {
                return enemy1isDead && IsAllTroopOfFactionKilled(WarFaction.Enemy2) && IsAllTroopOfFactionKilled(WarFaction.Enemy3);
            }
            else
            {
                return enemy1isDead;
            }
        }

        /// <summary>
        /// Order is Ally, Enemy1, Enemy2, Enemy3, each as active, reserved, then killed; the list
        /// is new but holds the same character references.
        /// </summary>
        public List<WarCharacter> GetAllCharacters()
        {
            List<WarCharacter> allCharacters = new List<WarCharacter>();
            allCharacters.AddRange(UnitsCondition[WarFaction.Ally].ActiveUnits);
            allCharacters.AddRange(UnitsCondition[WarFaction.Ally].NonActiveUnits);
            allCharacters.AddRange(UnitsCondition[WarFaction.Ally].KilledUnits);
            allCharacters.AddRange(UnitsCondition[WarFaction.Enemy1].ActiveUnits);
            allCharacters.AddRange(UnitsCondition[WarFaction.Enemy1].NonActiveUnits);
            allCharacters.AddRange(UnitsCondition[WarFaction.Enemy1].KilledUnits);

            if (numberOfFactions > 2)
            {
                allCharacters.AddRange(UnitsCondition[WarFaction.Enemy2].ActiveUnits);
                allCharacters.AddRange(UnitsCondition[WarFaction.Enemy2].NonActiveUnits);
                allCharacters.AddRange(UnitsCondition[WarFaction.Enemy2].KilledUnits);
            }

            if (numberOfFactions > 3)
            {
                allCharacters.AddRange(UnitsCondition[WarFaction.Enemy3].ActiveUnits);
                allCharacters.AddRange(UnitsCondition[WarFaction.Enemy3].NonActiveUnits);
                allCharacters.AddRange(UnitsCondition[WarFaction.Enemy3].KilledUnits);
            }

            return allCharacters;
        }

        /// <summary>
        /// Only ActiveUnits count as alive; reserved units are left out.
        /// </summary>
        public List<WarCharacter> GetAllAliveCharacters()
        {
            List<WarCharacter> allAliveCharacters = new List<WarCharacter>();
            allAliveCharacters.AddRange(UnitsCondition[WarFaction.Ally].ActiveUnits);
            allAliveCharacters.AddRange(UnitsCondition[WarFaction.Enemy1].ActiveUnits);
            if (numberOfFactions > 2)
            {
                allAliveCharacters.AddRange(UnitsCondition[WarFaction.Enemy2].ActiveUnits);
            }

            if (numberOfFactions > 3)
            {
                allAliveCharacters.AddRange(UnitsCondition[WarFaction.Enemy3].ActiveUnits);
            }

            return allAliveCharacters;
        }

        /// <summary>
        /// Reads ActiveUnits of the enemy factions only.
        /// </summary>
        public List<WarCharacter> GetAllAliveEnemies()
        {
            List<WarCharacter> allAliveCharacters = new List<WarCharacter>();
            allAliveCharacters.AddRange(UnitsCondition[WarFaction.Enemy1].ActiveUnits);

            if (numberOfFactions > 2)
            {
                allAliveCharacters.AddRange(UnitsCondition[WarFaction.Enemy2].ActiveUnits);
            }

            if (numberOfFactions > 3)
            {
                allAliveCharacters.AddRange(UnitsCondition[WarFaction.Enemy3].ActiveUnits);
            }

            return allAliveCharacters;
        }

        /// <summary>
        /// This reads NonActiveUnits, so it returns the enemies held in reserve.
        /// </summary>
        public List<WarCharacter> GetAllReservedEnemies()
        {
            List<WarCharacter> allReservedCharacters = new List<WarCharacter>();
            allReservedCharacters.AddRange(UnitsCondition[WarFaction.Enemy1].NonActiveUnits);

            if (numberOfFactions > 2)
            {
                allReservedCharacters.AddRange(UnitsCondition[WarFaction.Enemy2].NonActiveUnits);
            }

            if (numberOfFactions > 3)
            {
                allReservedCharacters.AddRange(UnitsCondition[WarFaction.Enemy3].NonActiveUnits);
            }

            return allReservedCharacters;
        }

        /// <summary>
        /// Reserved units count as remaining: Enemy1 with 3 active and 2 reserved plus Enemy2 with
        /// 1 active gives 6.
        /// </summary>
        public int GetEnemyRemainingCount()
        {
            int enemyRemainingCount = 0;

            enemyRemainingCount += UnitsCondition[WarFaction.Enemy1].ActiveUnits.Count + UnitsCondition[WarFaction.Enemy1].NonActiveUnits.Count;
            if (numberOfFactions > 2)
            {
                enemyRemainingCount += UnitsCondition[WarFaction.Enemy2].ActiveUnits.Count + UnitsCondition[WarFaction.Enemy2].NonActiveUnits.Count;
            }

            if (numberOfFactions > 3)
            {
                enemyRemainingCount += UnitsCondition[WarFaction.Enemy3].ActiveUnits.Count + UnitsCondition[WarFaction.Enemy3].NonActiveUnits.Count;
            }

            return enemyRemainingCount;
        }

        /// <summary>
        /// Enemy factions only; GetAllKilledCharacters also puts Ally's killed units first.
        /// </summary>
        public List<WarCharacter> GetAllKilledEnemies()
        {
            List<WarCharacter> allKilledEnemies = new List<WarCharacter>();
            allKilledEnemies.AddRange(UnitsCondition[WarFaction.Enemy1].KilledUnits);

            if (numberOfFactions > 2)
            {
                allKilledEnemies.AddRange(UnitsCondition[WarFaction.Enemy2].KilledUnits);
            }

            if (numberOfFactions > 3)
            {
                allKilledEnemies.AddRange(UnitsCondition[WarFaction.Enemy3].KilledUnits);
            }

            return allKilledEnemies;
        }

        public List<WarCharacter> GetAllKilledCharacters()
        {
            List<WarCharacter> allKilledEnemies = new List<WarCharacter>();
            allKilledEnemies.AddRange(UnitsCondition[WarFaction.Ally].KilledUnits);
            allKilledEnemies.AddRange(UnitsCondition[WarFaction.Enemy1].KilledUnits);

            if (numberOfFactions > 2)
            {
                allKilledEnemies.AddRange(UnitsCondition[WarFaction.Enemy2].KilledUnits);
            }

            if (numberOfFactions > 3)
            {
                allKilledEnemies.AddRange(UnitsCondition[WarFaction.Enemy3].KilledUnits);
            }

            return allKilledEnemies;
        }

        /// <summary>
        /// Searches only the list selected by isActive, so a killed unit, or one in the other list,
        /// gives false.
        /// </summary>
        public bool CheckUnitStatus(WarFaction faction, string uniqueID, bool isActive)
        {
            WarCharacter thisCharacter = null;
            if (!isActive)
            {
                thisCharacter = UnitsCondition[faction].NonActiveUnits.Find(x => x.UniqueID == uniqueID);
            }
            else
            {
                thisCharacter = UnitsCondition[faction].ActiveUnits.Find(x => x.UniqueID == uniqueID);
            }

            return thisCharacter != null;
        }

        /// <summary>
        /// Moves the unit from reserve to active when isActive is true, or back otherwise, and sets
        /// its GameObject's active state to match. Returns false with nothing changed when the unit
        /// is not in the source list, for example when activating a unit that is already active.
        /// </summary>
        public bool SetActivateUnit(WarFaction faction, string uniqueID, bool isActive)
        {
            if (isActive)
            {
                WarCharacter nonActiveUnit = UnitsCondition[faction].NonActiveUnits.Find(x => x.UniqueID == uniqueID);
                if(nonActiveUnit == null)
                {
                    return false;
                }

                nonActiveUnit.gameObject.SetActive(isActive);
                UnitsCondition[faction].NonActiveUnits.Remove(nonActiveUnit);
                UnitsCondition[faction].ActiveUnits.Add(nonActiveUnit);
            }
            else
            {
                WarCharacter activeUnit = UnitsCondition[faction].ActiveUnits.Find(x => x.UniqueID == uniqueID);
                if (activeUnit == null)
                {
                    return false;
                }

                activeUnit.gameObject.SetActive(isActive);
                UnitsCondition[faction].ActiveUnits.Remove(activeUnit);
                UnitsCondition[faction].NonActiveUnits.Add(activeUnit);
            }

            return true;
        }

        /// <summary>
        /// Moves an active unit to KilledUnits and ignores reserved or unknown IDs. Ally vision is
        /// unregistered first, and the GameObject is not deactivated here.
        /// </summary>
        public void SetGeneralDead(string uniqueID, WarFaction faction)
        {
            WarCharacter general = null;
            
            general = UnitsCondition[faction].ActiveUnits.Find(x => x.UniqueID == uniqueID);
            if (general != null)
            {
                if (faction == WarFaction.Ally)
                {
                    WarInfo.WarVisionController.UnregisterVisionOfCharacter(general.VisionHandler);
                }
                
                UnitsCondition[faction].ActiveUnits.Remove(general);
                UnitsCondition[faction].KilledUnits.Add(general);
            }
        }

        /// <summary>
        /// Looks in the reserve first, then in the killed list. Returns the unit after activating
        /// its GameObject and adding it to ActiveUnits, or null when neither list has it.
        /// </summary>
        public WarCharacter ReenableGeneral(WarFaction faction, string uniqueID)
        {
            WarCharacter general = null;
            general = UnitsCondition[faction].NonActiveUnits.Find(x => x.UniqueID == uniqueID);
            if (general != null)
            {
                // Removal and re-adding are keyed by the character's own FactionType, not by the
                // faction argument used for the search.
                UnitsCondition[general.FactionType].NonActiveUnits.Remove(general);
            }
            else
            {
                general = UnitsCondition[faction].KilledUnits.Find(x => x.UniqueID == uniqueID);
                if (general != null)
                {
                    UnitsCondition[general.FactionType].KilledUnits.Remove(general);
                }
            }

            if (general != null)
            {
                general.gameObject.SetActive(true);
                UnitsCondition[general.FactionType].ActiveUnits.Add(general);
            }

            return general;
        }
    }

    /// <summary>
    /// One faction's roster; the methods above remove a character from one list before adding it to
    /// another.
    /// </summary>
    [System.Serializable]
    public class ConditionSet
    {
        /// <summary>
        /// Units on the field; IsAllTroopOfFactionKilled tests only this list.
        /// </summary>
        public List<WarCharacter> ActiveUnits;
        public List<WarCharacter> NonActiveUnits;
        public List<WarCharacter> KilledUnits;

        public ConditionSet()
        {
            ActiveUnits = new List<WarCharacter>();
            NonActiveUnits = new List<WarCharacter>();
            KilledUnits = new List<WarCharacter>();
        }
    }
}
