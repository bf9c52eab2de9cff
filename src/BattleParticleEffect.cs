/*
 * Maps an element to a battle effect name from one of three fixed seven-entry tables: casting,
 * melee and ranged. The melee and ranged builders append a suffix from GenerateMagicByTarget. The
 * casting lookup depends only on the element. Any element outside the seven listed cases gives
 * "Ruin".
 */
using UnityEngine;

public class BattleParticleEffect {
    public BattleParticleEffect()
    {

    }
    /// <summary>
    /// All three tables follow the element order Fire, Earth, Water, Lighting, Light, Dark, Air as
    /// indices 0 to 6, whatever name is stored there. Reordering an array changes which effect each
    /// element gets.
    /// </summary>
    private static string[] CastingMagicName = new string[7] { "FireCasting", "EarthCasting", "WaterCasting", "LightingCasting", "OrbCasting", "DarkCasting", "TornadoCasting" };
    private static string[] MeleeMagicName = new string[7] { "FireMagic", "EarthMagic", "WaterMagic", "LightingMagic", "LightMagic", "DarkMagic", "AirMagic" };
    private static string[] RangeMagicName = new string[7] { "FireArrow", "EarthArrow", "WaterArrow", "LightingArrow", "LightArrow", "DarkArrow", "AirArrow" };

    public void GetMagicPooling(Magic magicChar)
    {
        for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.BattleEffectData.Count; i++)
        {
            if (CalberixBackend.Instance.CalberixDatabase.BattleEffectData.Get(i).Name.Equals(magicChar.Name))
            {

            }
        }
    }

    /// <summary>
    /// Builds the melee name as the element's table entry plus the target suffix; e.g. Water gives
    /// "WaterMagic" followed by that suffix.
    /// </summary>
    public static string GenerateMeleeMagicCharacterEffect(Element element,TargetType targetMagic)
    {
        switch (element)
        {
            case Element.Fire:
                return MeleeMagicName[0]+GenerateMagicByTarget(targetMagic);
            case Element.Earth:
                return MeleeMagicName[1] + GenerateMagicByTarget(targetMagic);
            case Element.Water:
                return MeleeMagicName[2] + GenerateMagicByTarget(targetMagic);
            case Element.Lighting:
                return MeleeMagicName[3] + GenerateMagicByTarget(targetMagic);
            case Element.Light:
                return MeleeMagicName[4] + GenerateMagicByTarget(targetMagic);
            case Element.Dark:
                return MeleeMagicName[5] + GenerateMagicByTarget(targetMagic);
            case Element.Air:
                return MeleeMagicName[6] + GenerateMagicByTarget(targetMagic);
            default:
                return "Ruin";
        }
    }
    /// <summary>
    /// Both branches return string.Empty, so the suffix adds nothing for any target type.
    /// </summary>
    static string GenerateMagicByTarget(TargetType targetMagic)
    {
        if (targetMagic == TargetType.Single)
            return string.Empty;
        return string.Empty;
    }

    /// <summary>
    /// Same mapping over the ranged table; e.g. Air gives "AirArrow" plus the suffix, and an
    /// unlisted element gives "Ruin".
    /// </summary>
    public static string GenerateRangeMagicEffect(Element element, TargetType targetMagic)
    {
        switch (element)
        {
            case Element.Fire:
                return RangeMagicName[0] + GenerateMagicByTarget(targetMagic);
            case Element.Earth:
                return RangeMagicName[1] + GenerateMagicByTarget(targetMagic);
            case Element.Water:
                return RangeMagicName[2] + GenerateMagicByTarget(targetMagic);
            case Element.Lighting:
                return RangeMagicName[3] + GenerateMagicByTarget(targetMagic);
            case Element.Light:
                return RangeMagicName[4] + GenerateMagicByTarget(targetMagic);
            case Element.Dark:
                return RangeMagicName[5] + GenerateMagicByTarget(targetMagic);
            case Element.Air:
                return RangeMagicName[6] + GenerateMagicByTarget(targetMagic);
            default:
                return "Ruin";
        }
    }

    /// <summary>
    /// The name depends only on the element; e.g. Dark gives "DarkCasting" for every target type.
    /// </summary>
    public static string GenerateMeleeCastingMagicCharacterEffect(Element element, TargetType targetMagic)
    {
        switch (element)
        {
            case Element.Fire:
                return CastingMagicName[0];
            case Element.Earth:
                return CastingMagicName[1];
            case Element.Water:
                return CastingMagicName[2];
            case Element.Lighting:
                return CastingMagicName[3];
            case Element.Light:
                return CastingMagicName[4];
            case Element.Dark:
                return CastingMagicName[5];
            case Element.Air:
                return CastingMagicName[6];
            default:
                return "Ruin";
        }
    }
}
