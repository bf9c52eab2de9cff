/*
 * Serializable records for setting up a war. They cover troop-increase quests with criteria,
 * player generals that may carry a progression character ID, and raw participants with starting
 * troops and an AI type. Per-faction skirmish data lists units and random groups next to a total
 * unit count.
 */
using System.Collections.Generic;
using Calberix.battle;
using Calberix.core;
using Calberix.database;
using Pathfinding;
using UnityEngine;

namespace Calberix.War
{
    [System.Serializable]
    public struct TroopIncreasingQuest
    {
        public int TroopIncrease;
        public CriterionStatic[] Criterion;
    }

    [System.Serializable]
    public struct DynamicPlayerGeneral
    {
        public string ID;
        public string UniqueID;
        public bool HaveProgression;
        public int ProgressionCharID;
        public CriterionStatic[] Criterion;
    }

    [System.Serializable]
    public struct RawParticipantModel
    {
        public string ID;
        public string BaseUniqueID;
        public int StartingTroops;
        public WarAIType AIType;
    }

    [System.Serializable]
    public struct SkirmishFactionData
    {
        public WarFaction Faction;
        public List<RawParticipantModel> Units;
        public List<RandomGeneralGroup> Groups;
        /// <summary>
        /// TotalUnitCount is a separate field; nothing in this struct derives it from Units or
        /// Groups.
        /// </summary>
        public int TotalUnitCount;
    }

    public enum ParticipantType
    {
        /// <summary>
        /// Active is 0, so an unset ParticipantType reads as Active.
        /// </summary>
        Active, Reserved
    }
}
