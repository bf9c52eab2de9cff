/*
 * Serializable data classes that describe a playable character's starting setup for a new game,
 * and the small records that setup is built from. CharacterDatamodelTest holds identity, combat
 * types, starting stats and many lists. ElementModelTest, BattleFormationModelTest,
 * BattleGrowthDataTest, BaseEquipmentStat and BattleAttributeTest are entry types held in some of
 * those lists. Each constructor sets a fixed default for every field and creates every list empty,
 * so code reading a newly constructed object can iterate its lists without null checks.
 */
using System.Collections.Generic;
using Calberix.database;
using UnityEngine;
using Calberix.battle;

namespace Calberix.database
{
	[System.Serializable]
	public class ElementModelTest
	{
		public int Id;
		public Element Element;

		public ElementModelTest()
		{
			this.Element = Element.Fire;
		}
	}

	[System.Serializable]
	public class BattleFormationModelTest
	{
		public int ID;
		public Vector2 Formation;

		public BattleFormationModelTest()
		{
			ID = 0;
			// Defaults to the vector (0, 1), the same default EncounterFormationTest uses for
			// Position.
			Formation = new Vector2(0, 1);
		}
	}

	[System.Serializable]
	public class BattleGrowthDataTest
	{
		public core.GrowthAttribute attributeType;
		public float value;
		
		public BattleGrowthDataTest()
		{
			this.attributeType = core.GrowthAttribute.Health;
			this.value = 0;
		}
	}
	
	[System.Serializable]
	public class BaseEquipmentStat
	{
		public core.Attribute AttributeType;
		public float Value;
		
		public BaseEquipmentStat()
		{
			this.AttributeType = core.Attribute.BaseDamage;
			this.Value = 0;
		}
	}

	[System.Serializable]
	public class CharacterDatamodelTest
	{
		public string ID;
		public AttackType AttackType;
		public string Name;
		public Weapon.DamageType WeaponType;
		public Armor.ArmorType ArmorType;


		public float health;

		public int gauge;

		public int Level;
		/// <summary>
		/// Starting attribute values; each entry pairs an attribute with a value, a description and
		/// an experience count.
		/// </summary>
		public List<BattleAttributeTest> NewGameBattleAttributes;
		public List<LockedSkill> LockedSkill;
		public List<LockedMagic> LockedMagic;
		public List<ElementModelTest> NewGameCharacterElements;
		public List<CommandDataTest> NewGameCommands;
		public List<CharacterItemModelTest> NewGameCharacterItems;
		/// <summary>
		/// Weapon and armor base stats are kept as two separate lists of attribute/value pairs,
		/// each defaulting to BaseDamage with value 0.
		/// </summary>
		public List<BaseEquipmentStat> NewCharacterWeaponBaseStat;
		public List<BaseEquipmentStat> NewCharacterArmorBaseStat;
        
		public List<EquipmentUpgradeModelTest> NewGameWeaponUpgrade;
		public List<EquipmentUpgradeModelTest> NewGameArmorUpgrade;
		public List<BattleFormationModelTest> NewGameFormations;
		/// <summary>
		/// Growth values stored as growth-attribute/value pairs.
		/// </summary>
		public List<BattleGrowthDataTest> BattleGrowth;

		public CharacterDatamodelTest()
		{
			this.ID = string.Empty;
			this.AttackType = AttackType.Melee;
			this.Name = string.Empty;
			this.WeaponType = Weapon.DamageType.Slash;
			this.ArmorType = Armor.ArmorType.Light;
			this.health = 0;
			this.gauge = 0;
			// Level starts at 1 here, whereas PartyDataModelTest starts Level at 0 and its
			// ClassLevel at 1.
			this.Level = 1;
			this.NewGameBattleAttributes = new List<BattleAttributeTest>();
			this.LockedSkill = new List<LockedSkill>();
			this.LockedMagic = new List<LockedMagic>();
			this.NewGameCharacterElements = new List<ElementModelTest>();
			this.NewGameCommands = new List<CommandDataTest>();
			this.NewGameCharacterItems = new List<CharacterItemModelTest>();
			this.NewCharacterWeaponBaseStat = new List<BaseEquipmentStat>();
			this.NewCharacterArmorBaseStat = new List<BaseEquipmentStat>();
			this.NewGameWeaponUpgrade = new List<EquipmentUpgradeModelTest>();
			this.NewGameArmorUpgrade = new List<EquipmentUpgradeModelTest>();
			this.NewGameFormations = new List<BattleFormationModelTest>();
			this.BattleGrowth = new List<BattleGrowthDataTest>();
		}
	}


	[System.Serializable]
	public class BattleAttributeTest
	{
		/// <summary>
		/// These public fields carry leading underscores, so any reflection lookup by field name
		/// must use the underscored spelling, for example "_Value" rather than "Value".
		/// </summary>
		public core.Attribute _Attribute;
		public int _Value;
		public string _Description;
		public int _Experiences;

		public BattleAttributeTest()
		{
			this._Attribute = core.Attribute.STR;
			this._Value = 0;
			this._Experiences = 0;
			this._Description = string.Empty;
		}
	}
}
