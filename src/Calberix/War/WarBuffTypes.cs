/*
 * Enums for war buffs: when they trigger, what kind they are and which attribute they change. Also
 * a serializable record of a passed grid connection, with its movement cost and a validity flag.
 */
using UnityEngine;

namespace Calberix.War
{
    public enum WarBuffTriggerType
    {
        OnStartTurn, Ongoing, DefendBuff, FieldBoundPeriodic,
        // The buff handler's name for OnStartTurn.
        StartOfTurn = OnStartTurn
    }

    public enum WarBuffType { 
        None, HealthModifier, ActionSkipper, StatModifier, SecondaryStatModifier
    }

    [System.Serializable]
    public struct PassedGrid
    {
        public GridNeighbor PassedConnection;
        public int MovementCost;
        public bool IsValid;
    }

    public enum AttributeBuffed
    {
        Health,
        STR,
        DEF,
        AGI,
        HIT,
        ACRegen,
        AttackRange,
        AllCoreStat,
        PassiveChance,
        /// <summary>
        /// None is last, at 9, so default(AttributeBuffed) is Health, not None.
        /// </summary>
        None
    }
}
