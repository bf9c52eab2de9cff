/*
 * Core character attribute enums: war stats, battle attributes, battle classes, status effects and
 * whether they help or hurt, growth stats and miscellaneous attributes. Attribute ends with COUNT,
 * whose value equals the number of real attributes, so it can size arrays indexed by attribute.
 */
namespace Calberix.core
{
    /// <summary>
    /// WarAttribute runs from STR at 0 to VisionRange at 10.
    /// </summary>
    public enum WarAttribute
    {
        STR,
        DEF,
        AGI,
        HIT,
        Troop,
        RangeAttack,
        CanMoveHidden,
        CanAttackHidden,
        ACRegen,
        PassiveChance,
        VisionRange
    }

    /// <summary>
    /// Attribute shares the names STR, AGI and DEF with WarAttribute but numbers them differently.
    /// For example, DEF is 1 in WarAttribute and 46 here, so convert between the two by name, never
    /// by integer cast.
    /// </summary>
    public enum Attribute
    {
        STR,
        VIT,
        INT,
        LUCK,
        AGI,
        BaseAttack,
        BaseDefense,
        CriticalDamage,
        DamageMultiplier,
        DamageRadius,
        TravelDistance,
        SkillCooldown,
        EvasionRate,
        Health,
        StatusResistance,
        AttackSpeed,
        CriticalRate,
        MoveSpeed,
        AllowAttack,
        AllowCast,
        Visible,
        TileMove,
        MaxTroops,
        ReflectAttack,
        DrainHealth,
        AllowMagic,
        HitRate,
        Eva,
        AttackAlly,
        AllowMove,
        Scan,
        TilePosition,
        TileAttack,
        PlainMove,
        ForestMove,
        DesertMove,
        MountainMove,
        FortMove,
        PhysicalAttack,
        PhysicalDefense,
        MagicAttack,
        MagicDefense,
        Accuracy,
        ReviveHealth,
        BaseDamage,
        CriticalResist,
        /// <summary>
        /// DEF sits just before COUNT, which makes COUNT 47; a new attribute must go above COUNT to
        /// keep that count right.
        /// </summary>
        DEF,
        /// <summary>
        /// How many attributes there are (the length of an array with one entry an attribute).
        /// </summary>
        COUNT
    }
    
    /// <summary>
    /// Fighter is 0 and Dragoon is last, at 15.
    /// </summary>
    public enum BattleClass
    {
        Fighter,
        Warrior,
        Warlord,
        Archer,
        Ranger,
        Sharpshooter,
        Apprentice,
        Mage,
        Sorceress,
        Thief,
        Rogue,
        Assassin,
        Brawler,
        Barbarian,
        Berserker,
        Dragoon
    }
    
    /// <summary>
    /// None is 0, so an unset Status reads as no status.
    /// </summary>
    public enum Status {
        None,Focus,Regen,Cleanse,Reflect,Dead,Drain,Cure,Burn,Silence,Paralyze,Poison,Blind,Fear,Confuse
    }

    /// <summary>
    /// Buff is 0, so an unset StatusType reads as Buff.
    /// </summary>
    public enum StatusType
    {
        Buff,Debuff
    }
    public enum GrowthAttribute
    {
        Health,PhysicalDamage,PhysicalDefense,MagicDamage,MagicDefense,AgiAcc,AgiCritical,AgiEva,LuckAcc,LuckCritical,LuckEva
    }

    public enum MiscAttribute
    {
        EncounterRate,InventoryWeight,Blueprint
    }
}
