/*
 * Serializable skill kinds: normal and ultimate offense and defense, guard, and combination.
 */
using UnityEngine;

[System.Serializable]
public enum SkillTypes
{
    NormalOffense,
    NormalDefense,
    UltimateOffense,
    UltimateDefense,
    Guard,
    Combination
}
