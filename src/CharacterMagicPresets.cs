using System;
using System.Collections.Generic;

/// <summary>
/// The magics a character knows, each as a preset. A magic learned from the database keeps its own
/// ID as the preset ID; a magic the player makes gets a new ID from GenerateID.
/// </summary>
[Serializable]
public class CharacterMagicPresets
{
    public int MaxMagicPreset = 30;
    public List<CharacterMagicPreset> MagicPresets = new List<CharacterMagicPreset>();

    /// <summary>
    /// One more than the highest preset ID, so a new preset never takes an ID in use.
    /// </summary>
    public int GenerateID()
    {
        int id = 0;
        foreach (CharacterMagicPreset preset in MagicPresets)
        {
            if (preset._ID > id)
                id = preset._ID;
        }
        return id + 1;
    }

    public CharacterMagicPreset GetMagicPreset(int id)
    {
        return MagicPresets.Find(x => x._ID == id);
    }

    /// <summary>
    /// Whether a preset holds the database magic with this ID.
    /// </summary>
    public bool IsMagicExist(int magicId)
    {
        return MagicPresets.Exists(x => x.MagicPreset != null && x.MagicPreset.ID == magicId);
    }

    public void LearnMagicPreset(int id, string characterId, Magic magic, bool isNameDefault)
    {
        if (GetMagicPreset(id) != null)
            return;
        MagicPresets.Add(new CharacterMagicPreset(id, characterId, magic, isNameDefault));
    }

    /// <summary>
    /// A magic with an ID of its own (above 0) that no preset uses keeps it; any other is given
    /// GenerateID().
    /// </summary>
    public void LearnMagicPreset(Magic magic, string characterId, bool isNameDefault)
    {
        int id = magic.ID > 0 && GetMagicPreset(magic.ID) == null ? magic.ID : GenerateID();
        // The preset's magic carries the preset's ID, which commands and the menus find it by.
        magic.ID = id;
        LearnMagicPreset(id, characterId, magic, isNameDefault);
    }

    public void UnlearnMagicPreset(int id)
    {
        MagicPresets.RemoveAll(x => x._ID == id);
    }

    public void ChangeMagicPreset(int id, string name, string description, TargetType targetType, float damageModifier, float interuptChance, bool isNameDefault)
    {
        CharacterMagicPreset preset = GetMagicPreset(id);
        if (preset == null)
            return;
        preset.MagicPreset.Name = name;
        preset.MagicPreset.Description = description;
        preset.MagicPreset.MagicTargetType = targetType;
        preset.MagicPreset.MagicDamageModifier = damageModifier;
        preset.MagicPreset.InteruptChance = interuptChance;
        preset.IsNameDefault = isNameDefault;
    }

    public void ChangeMagicPresetElement(int id, Element element)
    {
        CharacterMagicPreset preset = GetMagicPreset(id);
        if (preset != null)
            preset.MagicPreset.Element = element;
    }
}
