using System;
using System.Collections.Generic;
using Calberix.core;

/// <summary>
/// A magic a character learns once its class level and attributes reach the requirements. When
/// PreviousMagicId is 0 or more, the magic upgrades that one, which must be learned first; -1 means
/// it upgrades nothing.
/// </summary>
[Serializable]
public class LockedMagic
{
    public Magic Magic;
    public int PreviousMagicId;
    public int CharacterClassLevel;
    public List<AttributeValue> AttributeRequirements;

    public LockedMagic()
    {
        Magic = new Magic();
        PreviousMagicId = -1;
        CharacterClassLevel = 0;
        AttributeRequirements = new List<AttributeValue>();
    }

    public bool IsRequirementFulfilled(int classLevel, Dictionary<Calberix.core.Attribute, object> attributes, CharacterMagicPresets magics)
    {
        if (PreviousMagicId >= 0 && !magics.IsMagicExist(PreviousMagicId))
            return false;
        return LockedRequirement.IsFulfilled(CharacterClassLevel, AttributeRequirements, classLevel, attributes);
    }
}

/// <summary>
/// A normal skill a character learns once its class level and attributes reach the requirements.
/// A PreviousSkillId (not empty and not "-1") names the skill it upgrades, which must be learned
/// first.
/// </summary>
[Serializable]
public class LockedSkill
{
    public NormalSkill Skill;
    public string PreviousSkillId;
    public int CharacterClassLevel;
    public List<AttributeValue> AttributeRequirements;

    public LockedSkill()
    {
        Skill = new NormalSkill();
        PreviousSkillId = string.Empty;
        CharacterClassLevel = 0;
        AttributeRequirements = new List<AttributeValue>();
    }

    public bool IsRequirementFulfilled(int classLevel, Dictionary<Calberix.core.Attribute, object> attributes, List<NormalSkill> skills)
    {
        if (!string.IsNullOrEmpty(PreviousSkillId) && PreviousSkillId != "-1"
            && !skills.Exists(x => x.IdSkill == PreviousSkillId))
            return false;
        return LockedRequirement.IsFulfilled(CharacterClassLevel, AttributeRequirements, classLevel, attributes);
    }
}

static class LockedRequirement
{
    /// <summary>
    /// The class level must reach the required one, and every required attribute must be present
    /// and at least its required value.
    /// </summary>
    public static bool IsFulfilled(int requiredClassLevel, List<AttributeValue> requirements,
        int classLevel, Dictionary<Calberix.core.Attribute, object> attributes)
    {
        if (classLevel < requiredClassLevel)
            return false;
        foreach (AttributeValue requirement in requirements)
        {
            object value;
            if (!attributes.TryGetValue(requirement.AttributeType, out value)
                || Convert.ToSingle(value) < requirement.value)
                return false;
        }
        return true;
    }
}
