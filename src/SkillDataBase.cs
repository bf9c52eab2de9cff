/*
 * Defines the serializable skill records. Skill holds the ID, prefab name and language keys.
 * SkillBuffs adds a command value, a skill type, a buff percentage and a target. The battle, guard
 * and normal skills build on it, and each constructor sets its own SkillType default. Each derived
 * constructor runs after its base ones, so values set in a subclass overwrite the base defaults; a
 * CombinationSkill, for example, starts as UltimateOffense and ends as Combination. EnumExtension2
 * turns targeting, damage, rarity, attribute and item-type enums into display text through
 * CalberixBackend language keys.
 */
using System.Collections.Generic;
using Calberix.core;
using System;

/// <summary>
/// Base record for every skill. Name and Description are passed to CalberixBackend as language keys
/// each time they are read.
/// </summary>
[Serializable]
public class Skill
{
    public string IdSkill;
    public string PrefabName;
    public string Name;
    public string Description;

    public Skill()
    {
        IdSkill = string.Empty;
        PrefabName = string.Empty;
        Name = string.Empty;
        Description = string.Empty;
    }

    public string GetName()
    {
        // Rewrites the stored Name itself, not just the lookup key, so after the first call the
        // field holds "L_None".
        if(Name == "None")
        {
            Name = "L_None";
        }
        return CalberixBackend.Instance.GetLanguageData(Name, true);
    }
    public string GetDescription()
    {
        return CalberixBackend.Instance.GetLanguageData(Description, true);
    }
}

[Serializable]
public class WarSkill : Skill
{

    /// <summary>
    /// One attribute entry of a war skill: an ID, which attribute it affects and a float amount;
    /// new entries start at STR with 0.
    /// </summary>
    [Serializable]public class WarSkillAttribute{
        public int _ID;
        public Calberix.core.Attribute _Attribute;
        public float Value;

        public WarSkillAttribute()
        {
            _ID = 0;
            _Attribute = Calberix.core.Attribute.STR;
            Value = 0;
        }

    }

    public enum Type
    {
        Instant,
        Target,
        Point,
        CrowdControl,
        DamageOverTime,
        InstantDamage,
    }

    public int AttributeID;
    [UnityEngine.HideInInspector]
    public List<WarSkillAttribute> WarSkillAttributes;
    /// <summary>
    /// Stored as a plain int, with 0 as the default.
    /// </summary>
    public int SkillType;

    public WarSkill()
    {
        WarSkillAttributes = new List<WarSkillAttribute>();
        SkillType = 0;
    }
}

[Serializable]
public class SkillBuffs : Skill
{
    public int CommandValue;
    public SkillTypes SkillType;
    public float BuffPercentage;
    public TargetType Target;

    public SkillBuffs()
    {
        // Computed once here, while IdSkill still holds the string.Empty set by Skill's
        // constructor, which has already run. Assigning IdSkill later doesn't update CommandValue.
        CommandValue = CalberixUtility.GetUniqueSymbol(IdSkill);
        BuffPercentage = 0f;
        Target = TargetType.Single;
    }
}

[Serializable]
public class DefensiveBattleSkill : SkillBuffs
{
    public int SkillBaseLevel;
    public int Cost;
    public List<Buff> Buffs;
    public TargetFormation TargetFormationType;

    public DefensiveBattleSkill()
    {
        SkillBaseLevel = 1;
        // Overwrites the SkillType left by SkillBuffs; Cost 100 and SkillBaseLevel 1 are this
        // type's starting values.
        SkillType = SkillTypes.UltimateDefense;
        Buffs = new List<Buff>();
        BuffPercentage = 0f;
        Cost = 100;
        Target = TargetType.Single;
        TargetFormationType = TargetFormation.Self;
    }
}

[Serializable]
public class OffensiveBattleSkill : SkillBuffs
{
    public int SkillBaseLevel;
    public float DamagePercentage;
    public Element Element;
    public TypeDamage DamageType;
    public int Cost;
    public List<BuffChance> BuffsChance;

    public OffensiveBattleSkill()
    {
        SkillBaseLevel = 1;
        // CombinationSkill inherits this constructor, so it also gets SkillBaseLevel 1, Cost 100
        // and a new BuffsChance list before its own constructor runs.
        SkillType = SkillTypes.UltimateOffense;
        BuffPercentage = 0f;
        BuffsChance = new List<BuffChance>();
        Target = TargetType.Single;
        DamagePercentage = 0f;
        Element = Element.Air;
        DamageType = TypeDamage.Physical;
        Cost = 100;
    }
}

[Serializable]
public class CombinationSkill : OffensiveBattleSkill
{
    public string PartnerID;

    public CombinationSkill()
    {
        // Replaces the UltimateOffense set by OffensiveBattleSkill's constructor. The other resets
        // repeat values the base constructor already set.
        SkillType = SkillTypes.Combination;
        BuffPercentage = 0f;
        Target = TargetType.Single;
        DamagePercentage = 0f;
        Element = Element.Air;
        DamageType = TypeDamage.Physical;
        PartnerID = string.Empty;
    }

}

[Serializable]
public class NormalSkill : SkillBuffs
{
    public float DamagePercentage;
    public Element Element;
    public TypeDamage DamageType;
    public TargetFormation TargetFormationType;
    public string NormalSkillParticle;
    public List<BuffChance> BuffsChance;

    public NormalSkill()
    {
        NormalSkillParticle = string.Empty;
        SkillType = SkillTypes.NormalOffense;
        BuffsChance = new List<BuffChance>();
        BuffPercentage = 0f;
        Target = TargetType.Single;
        DamagePercentage = 0f;
        Element = Element.Air;
        DamageType = TypeDamage.Physical;
        // Unlike the defensive and guard skills, which default to Self, a normal skill starts
        // aimed at the enemy formation.
        TargetFormationType = TargetFormation.Enemy;
    }
}

[Serializable]
public class GuardBuff : SkillBuffs
{
    public int SkillBaseLevel;
    public List<Buff> Buffs;
    public TargetFormation TargetFormations;

    public GuardBuff()
    {
        SkillBaseLevel = 1;
        // GuardBuff names its formation field TargetFormations, not TargetFormationType as in the
        // other skill types.
        SkillType = SkillTypes.Guard;
        Buffs = new List<Buff>();
        BuffPercentage = 0f;
        Target = TargetType.Single;
        TargetFormations = TargetFormation.Self;
    }
}

public static class EnumExtension2
{
    /// <summary>
    /// Each overload maps one enum value to a language key and passes it to CalberixBackend. Any
    /// value not listed falls back to the key in the default branch.
    /// </summary>
    public static string GetLanguagedString(this TargetType ttype)
    {
        switch (ttype)
        {
            case TargetType.All:
                return CalberixBackend.Instance.GetLanguageData("L_All", true);
            case TargetType.Column:
                return CalberixBackend.Instance.GetLanguageData("L_Column", true);
            case TargetType.Row:
                return CalberixBackend.Instance.GetLanguageData("L_Row", true);

            case TargetType.Single:
                return CalberixBackend.Instance.GetLanguageData("L_Single", true);

            // Any TargetType not listed is shown with the Single key.
            default:
                return CalberixBackend.Instance.GetLanguageData("L_Single", true);
        }

    }
    public static string GetLanguagedString(this TargetFormation ttype)
    {
        switch (ttype)
        {
            case TargetFormation.Ally:
                return CalberixBackend.Instance.GetLanguageData("L_Ally", true);
            case TargetFormation.All:
                return CalberixBackend.Instance.GetLanguageData("L_All", true);
            case TargetFormation.Enemy:
                return CalberixBackend.Instance.GetLanguageData("L_Enemy", true);

            case TargetFormation.Self:
                return CalberixBackend.Instance.GetLanguageData("L_Self", true);

            // Any TargetFormation not listed is shown with the Self key.
            default:
                return CalberixBackend.Instance.GetLanguageData("L_Self", true);
        }

    }
    public static string GetLanguagedString(this TypeDamage typedmg)
    {
        switch (typedmg)
        {
            case TypeDamage.Magic:
                return CalberixBackend.Instance.GetLanguageData("L_Magical", true);
            case TypeDamage.Physical:
                return CalberixBackend.Instance.GetLanguageData("L_Physical", true);

            default:
                return CalberixBackend.Instance.GetLanguageData("L_Physical", true);
        }
    }
    /// <summary>
    /// Rarities not listed use the Common key.
    /// </summary>
    public static string GetLanguagedString(this Item.Rarity rarity)
    {
        switch (rarity)
        {
            case Item.Rarity.Common:
                return CalberixBackend.Instance.GetLanguageData("L_Common", true);
            case Item.Rarity.Uncommon:
                return CalberixBackend.Instance.GetLanguageData("L_Uncommon", true);
            case Item.Rarity.Rare:
                return CalberixBackend.Instance.GetLanguageData("L_Rare", true);

            case Item.Rarity.VeryRare:
                return CalberixBackend.Instance.GetLanguageData("L_VeryRare", true);

            case Item.Rarity.BossOnly:
                return CalberixBackend.Instance.GetLanguageData("L_BossOnly", true);

            default:
                return CalberixBackend.Instance.GetLanguageData("L_Common", true);
        }
    }

    /// <summary>
    /// Only four attributes have language keys; every other attribute, STR included, returns its
    /// raw enum name without translation.
    /// </summary>
    public static string GetLanguagedString (this Calberix.core.Attribute attribute)
    {
        switch (attribute)
        {
            case Calberix.core.Attribute.CriticalRate:
                return CalberixBackend.Instance.GetLanguageData("L_CritRate", true);
                case Calberix.core.Attribute.HitRate:
                return CalberixBackend.Instance.GetLanguageData("L_HitRate", true);
                case Calberix.core.Attribute.MagicAttack:
                return CalberixBackend.Instance.GetLanguageData("L_MagicAttackEffect", true);
                case Calberix.core.Attribute.MagicDefense:
                return CalberixBackend.Instance.GetLanguageData("L_MagicDefenseEffect", true);

            default:
                return attribute.ToString();
        }
    }

    public static string GetLanguagedString(this Item.Type itemtype)
    {
        switch (itemtype)
        {
            case Item.Type.Consumable:
                return CalberixBackend.Instance.GetLanguageData("L_Consumable", true);

            case Item.Type.CraftingMaterial:
                return CalberixBackend.Instance.GetLanguageData("L_CraftingMat", true);

            case Item.Type.Key:
                return CalberixBackend.Instance.GetLanguageData("L_Key", true);

            // Item types other than the three listed also skip translation and return the enum
            // name.
            default:
                return itemtype.ToString();
        }
    }
}
