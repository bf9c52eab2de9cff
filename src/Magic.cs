/*
 * Holds one magic's data. The constructor fills defaults: fire element, single target, zero
 * modifier and chances, empty effect names and an empty buff list. GetName and GetDescription turn
 * the stored keys into display text on each call, so they need CalberixBackend.Instance set.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One magic (grimoire) as the database and the characters' magic presets hold it. Name and
/// Description are language keys, read through CalberixBackend.
/// </summary>
[Serializable]
public class Magic
{
    public int ID;
    public string Name;
    public string Description;
    public Element Element;
    public TargetType MagicTargetType;
    public float MagicDamageModifier;
    public float InteruptChance;
    public float HitPercentage;
    public float CritPercentage;
    public string CastingMagicEffect;
    public string AttackMagicEffect;
    /// <summary>
    /// Starts as an empty list rather than null, so it can be enumerated straight after
    /// construction.
    /// </summary>
    public List<BuffChance> BuffEffect;

    public Magic()
    {
        ID = 0;
        Name = string.Empty;
        Description = string.Empty;
        Element = Element.Fire;
        MagicTargetType = TargetType.Single;
        MagicDamageModifier = 0f;
        InteruptChance = 0f;
        HitPercentage = 0f;
        CritPercentage = 0f;
        CastingMagicEffect = string.Empty;
        AttackMagicEffect = string.Empty;
        BuffEffect = new List<BuffChance>();
    }

    public string GetName()
    {
        return CalberixBackend.Instance.GetLanguageData(Name, true);
    }

    public string GetDescription()
    {
        return CalberixBackend.Instance.GetLanguageData(Description, true);
    }
}
