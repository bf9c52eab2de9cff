/*
 * Serializable definition of one enemy encounter type. It holds text, base experience and level,
 * combat flags, attack class, element, projectile and size, visual names, damage and armor types,
 * growth, starting attributes, magics, skills, items, loot, debuff settings, a script name and
 * boss gauge data. The constructor gives the scalar fields fixed defaults and creates most of the
 * collections empty.
 */
using System.Collections.Generic;
using Calberix.core;

namespace Calberix.database
{
    [System.Serializable]
	public class EncounterDataModel 
	{
		public string ID;
		public string Name;
		public string Description;

		public int baseExp;
		public int baseLevel;

		public float HealthModifier;
		public bool IsFlying;
		public bool IsAntiPhysical;
		public bool IsAntiMagic;
		/// <summary>
		/// The field initializer and the constructor both set this to true, so it is true unless
		/// changed after construction.
		/// </summary>
		public bool Interuptable = true;

		public CharacterAttackType Class;
		public Element Element;
		public ProjectileType Projectile;
		public EncounterSize MonsterSize;
		public string PrefabName;
		public string RangeAttackParticle;
		public string CasterAttackParticle;

		public Weapon.DamageType Weapon;
		public Armor.ArmorType Armor;
		public EnemyType EnemyType;

		public EncounterGrowth Attribute;
		public List<BattleAttributeTest> EncounterBaseAttributes;
		public List<BattleGrowthDataTest> BattleGrowth;
		public List<Magic> EncounterMagics;
		public List<OffensiveBattleSkill> OffensiveBattleSkills;
		public List<CharacterItemModelEncounterTest> EncounterItems;
		public List<EncounterLootModelTest> EncounterLoots;
		public bool IsResistDebuff;
		public List<int> DebuffException;
		public string BattlerScript;
		public List<GaugeData> BossGaugeDatas;

		public EncounterDataModel()
		{
			this.ID = string.Empty;
			this.Name = string.Empty;
			this.Description = string.Empty;
			this.baseExp = 0;
			this.baseLevel = 0;
			this.HealthModifier = 0f;
			this.IsFlying = false;
			this.IsAntiPhysical = false;
			this.IsAntiMagic = false;
			Interuptable = true;
			this.Class = CharacterAttackType.Melee;
			// Element.Fire needs no prefix because the field Element has the type Element, so C#
			// can resolve the name as either the field or the type.
			this.Element = Element.Fire;
			this.Projectile = ProjectileType.None;
			this.MonsterSize = EncounterSize.Small;
			this.PrefabName = string.Empty;
			this.RangeAttackParticle = string.Empty;
			this.CasterAttackParticle = string.Empty;
			// global:: is required here because this class has fields named Weapon, Armor and
			// EnemyType, whose types differ from those names, so a plain Weapon inside the class
			// would resolve to the field.
			this.Weapon = global::Weapon.DamageType.Slash;
			this.Armor = global::Armor.ArmorType.Light;
			this.EnemyType = global::EnemyType.Attacker;
			this.Attribute = new EncounterGrowth();
			this.EncounterBaseAttributes = new List<BattleAttributeTest>();
			this.EncounterMagics = new List<Magic>();
			this.EncounterItems = new List<CharacterItemModelEncounterTest>();
			this.EncounterLoots = new List<EncounterLootModelTest>();
			this.OffensiveBattleSkills = new List<OffensiveBattleSkill>();
			this.IsResistDebuff = false;
			this.DebuffException = new List<int>();
			this.BattlerScript = string.Empty;
			this.BossGaugeDatas = new List<GaugeData>();
		}
	}
}
