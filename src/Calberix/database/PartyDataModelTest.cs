/*
 * Serializable setup of one party member. It holds identity, attack, weapon and armor types,
 * health, gauge, levels, a formation slot, attack particle names, equipment, and lists of starting
 * attributes, locked skills and magic, elements, commands, items and growth. The constructor sets
 * defaults and creates the EquipmentDataModel and every list, so none of them starts null.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.battle;

namespace Calberix.database
{
	[System.Serializable]
	public class PartyDataModelTest
	{
		public string ID;
		public AttackType AttackType;
		public string Name;
		public int Level;
		public Weapon.DamageType WeaponType;
		public Armor.ArmorType ArmorType;
		public float Health;
		public int Gauge;
		public int ClassLevel;
		/// <summary>
		/// Defaults to (-1, -1), unlike the (0, 1) default of BattleFormationModelTest and
		/// EncounterFormationTest.
		/// </summary>
		public Vector2 Formation;
		public string RangeAttackParticle;
		public string CasterAttackParticle;

		public List<BattleAttributeTest> NewGameBattleAttributes;
		public List<LockedMagic> LockedMagic;
		public List<LockedSkill> LockedSkill;
		public List<ElementModelTest> NewGameCharacterElements;
		public List<CommandDataTest> NewGameCommands;
		public List<CharacterItemModelTest> NewGameCharacterItems;
		public EquipmentDataModel Equipment;
		public List<BattleGrowthDataTest> BattleGrowth;

		public PartyDataModelTest()
		{
			this.RangeAttackParticle = string.Empty;
			this.CasterAttackParticle = string.Empty;
			this.ID = string.Empty;
			// EquipmentDataModel's constructor creates a new Sprite, so each new party member also
			// creates a Sprite object.
			this.Equipment = new EquipmentDataModel();
			this.AttackType = AttackType.Melee;
			this.Name = string.Empty;
			this.WeaponType = Weapon.DamageType.Slash;
			this.ArmorType = Armor.ArmorType.Light;
			this.Health = 0;
			this.Gauge = 0;
			// Level starts at 0 while ClassLevel starts at 1.
			this.Level = 0;
			this.ClassLevel = 1;
			this.NewGameBattleAttributes = new List<BattleAttributeTest>();
			this.LockedSkill = new List<LockedSkill>();
			this.LockedMagic = new List<LockedMagic>();
			this.NewGameCharacterElements = new List<ElementModelTest>();
			this.NewGameCommands = new List<CommandDataTest>();
			this.NewGameCharacterItems = new List<CharacterItemModelTest>();
			this.Formation = new Vector2(-1f, -1f);
			this.BattleGrowth = new List<BattleGrowthDataTest>();
		}
	}
}
