using System;
using System.Collections.Generic;
using UnityEngine;
using Calberix.War;

/// <summary>
/// One character of the war mode as the war database lists it. A stat of 0 or less keeps the value
/// of the character's class.
/// </summary>
[Serializable]
public class WarCharacterDataModel
{
    public string ID;
    public string Name;
    public Sprite Avatar;
    public WarClass Class;
    public string ModelPrefabID;
    public int HP;
    public int STR;
    public int DEF;
    public int AGI;
    public int HIT;
    public int Troops;
    public int ACRegen;
    public int AC;
    public int MaxAC;
    public int AP;
    public int MaxAP;
    public List<PassiveTypeAndChance> PassiveSkill;
    public int AttackRange;
    public bool CanAttackHidden;
    public bool CanMoveHidden;
    public string HitParticleName;
    public WarArcanaDataModel Arcana;

    public WarCharacterDataModel()
    {
        ID = string.Empty;
        Name = string.Empty;
        ModelPrefabID = string.Empty;
        PassiveSkill = new List<PassiveTypeAndChance>();
        HitParticleName = string.Empty;
        Arcana = new WarArcanaDataModel();
    }
}
