/*
 * Serializable armor type, Light by default, with an empty buff list, for armor calculations.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ArmorCalculationModel
{
    public Armor.ArmorType ArmorType;
    public List<Buff> ArmorBuff;

    public ArmorCalculationModel()
    {
        ArmorType = Armor.ArmorType.Light;
        ArmorBuff = new List<Buff>();
    }
}
