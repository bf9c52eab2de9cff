/*
 * Holds war data. WarClassDataModel is one class's stats with defaults. WarDB is a scene singleton
 * that, on Awake, copies every entry from its database assets into plain lists, initialising each
 * buff as it is added, for later lookups such as GetBuff by hash.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Calberix.War;


[System.Serializable]
public class WarClassDataModel
{
    public WarClass Class;
    public int HP;
    public int STR;
    public int DEF;
    public int AGI;
    public int HIT;
    public int Troops;
    public int ACRegen;
    public int MaxAC;
    public Sprite ClassIcon;
    public List<PassiveTypeAndChance> PassiveSkill;
    public int AttackRange;
    public bool CanAttackHidden;
    public bool CanMoveHidden;
    public string HitParticleName;

    /// <summary>
    /// Defaults for a new class: 100 HP and 100 troops, 1 in STR, DEF, AGI and HIT, ACRegen 3,
    /// MaxAC 6, range 1, and both hidden-unit flags off.
    /// </summary>
    public WarClassDataModel()
    {
        Class = WarClass.Mercenary;
        HP = 100;
        STR = 1;
        DEF = 1;
        AGI = 1;
        HIT = 1;
        Troops = 100;
        ACRegen = 3;
        MaxAC = 6;
        AttackRange = 1;
        PassiveSkill = new List<PassiveTypeAndChance>();
        CanAttackHidden = false;
        CanMoveHidden = false;
        HitParticleName = "WarHitParticle";
    }
}

public class WarDB : MonoBehaviour 
{
    public static WarDB _Instance;

    public WarCharacterDataModelDatabase WarCharacterDB;
    public WarBuffDatabase WarbuffDB;
    public WarClassDatabase WarClassDB;
    public WarSkillDatabase WarSkillDB;
    public WarTipsDatabase WarTipsDB;

    public List<WarCharacterDataModel> WarCharacterDataModels;
    public List<WarClassDataModel> WarClassDataModels;
    public List<WarBuff> Warbuffs;
    public List<WarCommandCost> WarCommandCostModels;
    public List<PassiveTypeAndChance> WarPassiveSkills;
    public List<WarTipDataModel> WarTips;

    private void Awake()
    {
        // Each Awake overwrites the static reference, so with several WarDB objects the last one
        // to wake wins.
        _Instance = this;
        LoadFromDB();
    }


    private void LoadFromDB()
    {
        // Entries are appended, so anything already in the serialized lists stays ahead of them.
        for (int i = 0; i < WarCharacterDB.Count; i++)
        {
            WarCharacterDataModels.Add(WarCharacterDB.Get(i));
        }

        for (int i = 0; i < WarbuffDB.Count; i++)
        {
            Warbuffs.Add(WarbuffDB.Get(i));
            // Init runs on the entry just appended, whatever the list held before the loop.
            Warbuffs[Warbuffs.Count - 1].Init();
        }

        for (int i = 0; i < WarClassDB.Count; i++)
        {
            WarClassDataModels.Add(WarClassDB.Get(i));
        }

        for (int i = 0; i < WarSkillDB.Count; i++)
        {
            WarPassiveSkills.Add(WarSkillDB.Get(i));
        }

        for (int i = 0; i < WarTipsDB.Count; i++)
        {
            WarTips.Add(WarTipsDB.Get(i));
        }
    }

    public WarBuff GetBuff(double hashID)
    {
        // Returns the first buff whose HashID equals the argument exactly, or null when none
        // matches.
        return Warbuffs.Find(x => x.HashID == hashID);
    }
}
