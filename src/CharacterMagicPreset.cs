/*
 * Pairs a Magic definition with an integer id, an optional character id and a flag for whether the
 * name is the default. Three constructors fill it. One wraps an existing Magic. One also sets
 * CharacterId. One builds a new Magic from separate name, description, element, target, modifier,
 * chance and effect values.
 */
using UnityEngine;
using System;


[Serializable]
public class CharacterMagicPreset
{
	public Magic MagicPreset;
	public bool IsNameDefault;
    public int _ID;
    public string CharacterId;

    /// <summary>
    /// CharacterId is left null by this constructor, since it is a string field that is never
    /// assigned here.
    /// </summary>
    public CharacterMagicPreset(int id,Magic magic, bool isNameDefault)
    {
        _ID = id;
        this.MagicPreset = magic;
        this.IsNameDefault = isNameDefault;
    }
    public CharacterMagicPreset(int id, string CharacterId, Magic magic, bool isNameDefault)
    {
        _ID = id;
        this.CharacterId = CharacterId;
        this.MagicPreset = magic;
        this.IsNameDefault = isNameDefault;
    }
    public CharacterMagicPreset(
		int id,
		string magicName, string magicDescription,
		Element magicElement,
		TargetType magicTargetType,
		float magicDamageModifier,
		float interuptChance,
		string castingEffect,
		string attackEffect,
        bool isNameDefault)
    {
        _ID = id;
		// A new Magic object is made here, so this preset does not hold a Magic passed in from
		// elsewhere.
		this.MagicPreset 					= new Magic();
		this.MagicPreset.Name				= magicName;
		this.MagicPreset.Description		= magicDescription;
		this.MagicPreset.Element			= magicElement;
		this.MagicPreset.MagicDamageModifier= magicDamageModifier;
		this.MagicPreset.InteruptChance		= interuptChance;
		this.MagicPreset.MagicTargetType	= magicTargetType;
		this.MagicPreset.CastingMagicEffect	= castingEffect;
		this.MagicPreset.AttackMagicEffect	= attackEffect;
        this.IsNameDefault = isNameDefault;
    }
}
