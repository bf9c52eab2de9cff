/*
 * Serializable weapon damage type, Slash by default, with an empty buff list, for weapon
 * calculations.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WeaponCalculationModel
{
    public Weapon.DamageType DamageType;
    public List<Buff> WeaponBuff;

    public WeaponCalculationModel()
    {
        DamageType = Weapon.DamageType.Slash;
        WeaponBuff = new List<Buff>();
    }
}
