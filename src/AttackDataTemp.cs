/*
 * Serializable pairing of a target Battler with an attack's damage amount.
 */
using UnityEngine;
using Calberix.battle;

[System.Serializable]
public class AttackDataTemp
{
    public Battler Target;
    public float AttackDamage;
}
