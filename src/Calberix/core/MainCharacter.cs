/*
 * Holds one playable party member's battle state: base and derived attributes, level and
 * experience, class level, magics and skills with their still-locked entries, a grid of command
 * slots, item slots, equipment and health. LoadCharacter builds everything in a fixed order. It
 * recreates the collections, seeds base attributes and growth data, and fills them from either a
 * save or the new-game database. It then derives battle attributes and health, unlocks magics and
 * skills, loads class-level data and finally applies stored commands. _BaseBattleAttributes is the
 * source that CalculateAttributes rebuilds _BattleAttributes and health from, and the unlock
 * checks read _BattleAttributes and _ClassLevel. So attribute changes should be followed by a
 * recalculation before anything learns from them. Item use, learning and equipment changes also
 * write to shared PartyManager and CalberixBackend state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calberix.battle;

namespace Calberix.core
{
    /// <summary>
    /// A party member that answers Character's queries (weapon, armor, equipment, attributes,
    /// magic, skills, items) from its own stored data.
    /// </summary>
    public class MainCharacter : Character
    {
        #region Properties
        /// <summary>
        /// Null until the first non-temporary CalculateAttributes, when AssignHealths adds it as a
        /// component on this GameObject; health reads before that throw.
        /// </summary>
        private Health							_Health;
        public Health Health
        {
            get { return _Health; }
        }

        public CharacterAttackType CharacterAttackType;

        /// <summary>
        /// Replaced with an empty class in LoadCharacter, then by GetLevelData with the class tied
        /// to the current class level.
        /// </summary>
        public CharacterClass _BattleClass;

        [SerializeField]
        private OffensiveBattleSkill _BattleOffensiveSkill;
        public OffensiveBattleSkill BattleOffensiveSkill
        {
            get { return _BattleOffensiveSkill; }
        }

        [SerializeField]
        private GuardBuff						_GuardSkill;
        public GuardBuff GuardSkill
        {
            get { return _GuardSkill; }
        }

        [SerializeField]
        private List<LockedSkill>				_LockedNormalSkill;
        public List<LockedSkill> LockedNormalSkill
        {
            get { return _LockedNormalSkill; }
        }

        [SerializeField]
        private List<NormalSkill>				_NormalSkills;
        public List<NormalSkill> NormalSkills
        {
            get { return _NormalSkills; }
        }

        /// <summary>
        /// Values are boxed and read back with (int) casts, so every stored value must be a boxed
        /// int or the unbox throws InvalidCastException.
        /// </summary>
        private Dictionary<Attribute, object>	_BaseBattleAttributes;
        public Dictionary<Attribute, object> BaseBattleAttributes
        {
            get { return _BaseBattleAttributes; }
        }
        /// <summary>
        /// Rebuilt from scratch by CalculateAttributes: the five primaries copied from the base
        /// values plus a Health entry, and nothing else.
        /// </summary>
        private Dictionary<Attribute, object>	_BattleAttributes;
        public Dictionary<Attribute, object> BattleAttributes
        {
            get { return _BattleAttributes; }
        }
        
        [SerializeField]
        private int								_AttributePoint;
        public int AttributePoint
        {
            get { return _AttributePoint; }
            set { _AttributePoint = value; }
        }
        public void SetATPoint(int points) { AttributePoint = points; }

		[SerializeField]
		private int								_StoredExperience;
		/// <summary>
		/// Clamped to 0..999999 on every write, e.g. 1200000 is stored as 999999 and -5 as 0.
		/// </summary>
		public int StoredExperience
		{
			get { return _StoredExperience; }
			set
			{
				if (value > 999999)
				{
					_StoredExperience = 999999;
				}
				else if (value < 0)
				{
					_StoredExperience = 0;
				}
				else
				{
					_StoredExperience = value;
				}
			}
		}

        [SerializeField]
        private int								_Level;	// 0 - 99
        public int Level
        {
            get { return _Level; }
            set { _Level = value; }
        }
        public void SetLevel(int level) { Level = level; }
        [SerializeField]
        private int								_CurrentEXP;
        public int CurrentEXP
        {
            get { return _CurrentEXP; }
            set { _CurrentEXP = value; }
        }
        [SerializeField]
        private int								_NextLevelEXP;
        public int NextLevelEXP
        {
            get { return _NextLevelEXP; }
        }
        
        /// <summary>
        /// Filled from the database in LoadBaseBattleAttributes; GetGrowth unboxes values with a
        /// float cast, so they must be boxed floats.
        /// </summary>
        private Dictionary<GrowthAttribute, object>	_BattleAttributeGrowths;
        public Dictionary<GrowthAttribute, object> BattleAttributeGrowths
        {
            get { return _BattleAttributeGrowths; }
        }

        /// <summary>
        /// Returns 1.0 for an attribute with no growth entry; throws if called before LoadCharacter
        /// has created the dictionary.
        /// </summary>
        public override float GetGrowth(GrowthAttribute attributeType)
        {
            if (!_BattleAttributeGrowths.ContainsKey(attributeType))
            {
                return 1.0f;
            }
            return (float)_BattleAttributeGrowths[attributeType];
        }

        public CharacterElement CharacterElements;

		[SerializeField]
        private CharacterMagicPresets           _Magics;
        public CharacterMagicPresets Magics
        {
            get { return _Magics; }
        }

        [SerializeField]
        private List<LockedMagic>               _LockedMagics;
        public List<LockedMagic> LockedMagics
        {
            get { return _LockedMagics; }
        }

        [SerializeField]
        private List<CommandData>				_CommandPresets;
        public List<CommandData> CommandPresets
        {
            get { return _CommandPresets; }
        }

        private Weapon							_BaseWeapon;
        public Weapon BaseWeapon
        {
            get { return _BaseWeapon; }
            set { _BaseWeapon = value; }
        }
        public override Weapon Weapon()
        {
            return _BaseWeapon;
        }
        /// <summary>
        /// Plain wrapper so callers can fetch the weapon without the overridable Weapon().
        /// </summary>
        public Weapon GetWeapon() { return Weapon(); }
        private Armor							_BaseArmor;
        public Armor BaseArmor
        {
            get { return _BaseArmor; }
            set { _BaseArmor = value; }
        }
        public override Armor Armor()
        {
            return _BaseArmor;
        }

        [SerializeField]
        private Equipments						_Equipments;

        public override Equipments Equipment()
        {
            return _Equipments;
        }

        [SerializeField]
        private List<ItemSlot>					_Items;
        /// <summary>
        /// Only read when LoadCharacter creates the slots, so changing it afterwards does not
        /// resize Items.
        /// </summary>
        public int MaxItem = 4;
        public List<ItemSlot> Items
        {
            get { return _Items; }
        }

        [SerializeField]
        private int								_Gauge;
        /// <summary>
        /// Clamped to 0..100 on every write, e.g. 130 becomes 100 and -10 becomes 0.
        /// </summary>
        public int Gauge
        {
            get { return _Gauge; }
            set
            {
                if (value > 100)
                {
                    _Gauge = 100;
                }
                else if (value < 0)
                {
                    _Gauge = 0;
                }
                else
                {
                    _Gauge = value;
                }
            }
        }

        public void SetGauge(int gauge) { Gauge = gauge; }

        /// <summary>
        /// The time the gauge takes to discharge, as a saved game keeps it.
        /// </summary>
        public float DischargeTime;
        public void SetDischargeTime(float time) { DischargeTime = time; }

        /// <summary>
        /// Sized to Attribute.COUNT; SetMaxAttribute indexes it by enum value, so a value at or
        /// above COUNT throws IndexOutOfRangeException.
        /// </summary>
        private int[] _MaxAttributes = new int[(int)Attribute.COUNT];
        /// <summary>
        /// The highest value each attribute may take, one an Attribute, as a saved game keeps it.
        /// </summary>
        public int[] MaxAttributes { get { return _MaxAttributes; } }
        public void SetMaxAttribute(Attribute type, int value) { _MaxAttributes[(int)type] = value; }

        /// <summary>
        /// The base value of each attribute, one an Attribute (0 for one the member has none of).
        /// </summary>
        public int[] BaseStats
        {
            get
            {
                // Builds a new array on each read; entries whose attribute has no base value stay
                // 0, e.g. a base STR of 5 puts 5 at index (int)Attribute.STR.
                int[] stats = new int[(int)Attribute.COUNT];
                foreach (KeyValuePair<Attribute, object> pair in _BaseBattleAttributes)
                {
                    stats[(int)pair.Key] = (int)pair.Value;
                }
                return stats;
            }
        }

        /// <summary>
        /// Creates a new StatModModel on every access.
        /// </summary>
        public StatModModel StatModModel { get { return new StatModModel(this); } }

        /// <summary>
        /// Takes up the weapon and equipment the loaded game gave the member: its attributes are
        /// worked out again with them.
        /// </summary>
        public void SelectLoadedEquippedWeapon()
        {
            // Passing false makes the recalculation also set the maximum health, creating the
            // Health component if it does not exist yet.
            CalculateAttributes(false);
        }

        /// <summary>
        /// One entry per GaugeType name, sized in LoadCharacter and filled by GetLevelData for the
        /// current class level.
        /// </summary>
        [SerializeField]
        private int[]							GaugeSpeed;
        public int GetGaugeSpeed(GaugeType type)
        {
            // A type whose index falls past the array yields 0 instead of throwing.
            if ((int)type < GaugeSpeed.Length)
            {
                return GaugeSpeed[(int)type];
            }
            return 0;
        }

        /// <summary>
        /// Integer mean of the five primaries, written by CalculatePrimaryAttributes.
        /// </summary>
        public int AverageAttribute;

        private int                             _ClassLevel = 1;
        public int ClassLevel
        {
            get { return _ClassLevel; }
            // Setting it reports the class change to the achievement data, but it does not reload
            // level data; ChangeClassLevel writes the field directly and reloads instead, so it
            // sends no report.
            set
            {
                _ClassLevel = value;
                PartyManager.Instance.AchievementData.ChangeClass(new VectorStringInteger(_ID, _ClassLevel), true);
            }
        }
        #endregion

        #region Init Functions
        public void LoadCharacter(bool fromSave)
        {
            // Every collection is recreated here, so a second load discards learned magics,
            // skills, commands and item slots rather than merging with them.
            _BattleClass = new CharacterClass();

            _BattleOffensiveSkill = new OffensiveBattleSkill();
            _NormalSkills = new List<NormalSkill>();

            _BaseBattleAttributes = new Dictionary<Attribute, object>();
            _BattleAttributes = new Dictionary<Attribute, object>();

            _BattleAttributeGrowths = new Dictionary<GrowthAttribute, object>();
            _Magics = new CharacterMagicPresets();
            CharacterElements = new CharacterElement();

            if (_Equipments == null)
            {
                _Equipments = new Equipments();
            }

            _CommandPresets = new List<CommandData>();
            // One speed per GaugeType name; GetLevelData writes the values later.
            GaugeSpeed = new int[System.Enum.GetNames(typeof(GaugeType)).Length];

            // Builds the full command grid in panel-major order, e.g. if TotalPos were 4, panel 2
            // slot 1 would get index 9; each CommandData receives its own index, which SetCommand
            // uses.
            for (int i = 0; i < (int)CommandPos.TotalPos; i++)
            {
                for (int j = 0; j < (int)CommandPos.TotalPos; j++)
                {
                    _CommandPresets.Add(new CommandData(i * (int)CommandPos.TotalPos + j, _ID, (CommandPos)i, (CommandPos)j));
                }
            }

            _Items = new List<ItemSlot>();
            // Each slot starts as a new empty ItemSlot rather than null.
            for (int i = 0; i < MaxItem; i++)
            {
                ItemSlot newItemSlot = new ItemSlot();
                Items.Add(newItemSlot);
            }

            // Must run before either deserializer: it seeds the five primaries at 1 and loads
            // growths, locked lists and particles, which the deserializers then overwrite or rely
            // on.
            LoadBaseBattleAttributes();

            if (fromSave)
            {
                DeserializeFromSave();
            }
            else
            {
                DeserializeFromDatabase();
            }

            // Battle attributes must exist before the unlock checks below, since
            // IsRequirementFulfilled reads _BattleAttributes; false also creates or resizes
            // health.
            CalculateAttributes(false);

            if (fromSave)
            {
                // Only a save load replays force-learned magics and skills; a new game has none to
                // replay.
                LearnSavedPower();
            }
            // Unlocks whatever the current class level and attributes allow without placing
            // commands, since InitializeCommand below sets the command layout.
            LearnMagic(autoAssignCommand: false);
            LearnNormalSkill(autoAssignSkill: false);
            // Sets class, offensive skill (which writes its own command), guard skill and gauge
            // speeds for _ClassLevel.
            GetLevelData();
            // Runs last so the saved or new-game commands overwrite anything the learning steps
            // placed.
            InitializeCommand(fromSave);
        }

        /// <summary>
        /// Finds the first PartyData entry with this member's ID and applies its new-game level,
        /// class level, base attributes, elements, items and equipment; nothing changes if the
        /// backend is missing or no entry matches.
        /// </summary>
        private void DeserializeFromDatabase()
        {
            if (CalberixBackend.Instance != null)
            {
                bool isDone = false;

                for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.PartyData.Count && !isDone; i++)
                {
                    var data = CalberixBackend.Instance.CalberixDatabase.PartyData.Get(i);
                    if (data.ID == _ID)
                    {
                        isDone = true;

                        _Level = data.Level;
                        _ClassLevel = data.ClassLevel;

                        for (int j = 0; j < data.NewGameBattleAttributes.Count; j++)
                        {
                            var attribute = data.NewGameBattleAttributes[j];
                            if (_BaseBattleAttributes.ContainsKey(attribute._Attribute))
                            {
                                // New-game values replace the seeded value of 1 or add attributes
                                // the seed did not include.
                                _BaseBattleAttributes[attribute._Attribute] = attribute._Value;
                            }
                            else
                            {
                                _BaseBattleAttributes.Add(attribute._Attribute, attribute._Value);
                            }
                        }

                        for (int j = 0; j < data.NewGameCharacterElements.Count; j++)
                        {
                            var element = data.NewGameCharacterElements[j];
                            CharacterElements.AddElement(element.Element);
                        }

                        for(int j = 0; j < data.NewGameCharacterItems.Count; j++)
                        {
                            var item = data.NewGameCharacterItems[j];
                            // The new-game stack is added to the shared party inventory, and the
                            // slot then refers to the inventory's entry for that item; item.Index
                            // must be below MaxItem or the list indexer throws.
                            PartyManager.Instance.Inventory.AddItems(CalberixBackend.Instance.ItemData[item.HealingAndMagicItemID], item.Stack);
                            Items[item.Index] = PartyManager.Instance.Inventory.GetItem(item.HealingAndMagicItemID);
                        }

                        _Equipments.ChangeEquipment(data.Equipment);
                    }
                }
            }
        }

        /// <summary>
        /// Applies saved rows tagged with this member's ID: base attributes, elements and item slot
        /// assignments; nothing happens if the backend is missing.
        /// </summary>
        private void DeserializeFromSave()
        {
            if (CalberixBackend.Instance != null)
            {
                for (int i = 0; i < CalberixBackend.Instance.MainCharacterBattleAttributes.Count; i++)
                {
                    var attribute = CalberixBackend.Instance.MainCharacterBattleAttributes[i];
                    if (attribute._CharacterID == _ID)
                    {
						// Saved attributes are stored by enum value and cast back to Attribute; an
						// existing key is overwritten, a new one is added.
						if (_BaseBattleAttributes.ContainsKey((Attribute)attribute._Attribute))
						{
							_BaseBattleAttributes[(Attribute)attribute._Attribute] = attribute._Value;
						}
						else
						{
							_BaseBattleAttributes.Add((Attribute)attribute._Attribute, attribute._Value);
						}
                    }
                }

                for (int i = 0; i < CalberixBackend.Instance.MainCharacterElements.Count; i++)
                {
                    var element = CalberixBackend.Instance.MainCharacterElements[i];
                    if(element.CharacterId == _ID)
                    {
                        CharacterElements.AddElement((Element)element.Element);
                    }
                }

                for (int i = 0; i < CalberixBackend.Instance.MainCharacterItems.Count; i++)
                {
                    var item = CalberixBackend.Instance.MainCharacterItems[i];
                    if (item.ItemId != null)
                    {
                        if (item.CharacterId == _ID)
                        {
                            // justAdded stays true when the inventory already held the item; it
                            // becomes false when one copy is added here only so that GetItem
                            // returns a slot.
                            bool justAdded = true;
                            if (PartyManager.Instance.Inventory.GetItem(item.ItemId) == null)
                            {
                                justAdded = false;
                                PartyManager.Instance.Inventory.AddItems(item.ItemId, 1);
                            }
                            Items[item.Index] = PartyManager.Instance.Inventory.GetItem(item.ItemId);
                            // The temporary copy is removed again, so the slot reference is kept
                            // without leaving an extra item in the inventory.
                            if (!justAdded)
                            {
                                PartyManager.Instance.Inventory.DeleteItemsByItemID(item.ItemId, 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses Add rather than the indexer, so it needs the freshly created dictionaries from
        /// LoadCharacter; a repeated key, or a growth attribute listed twice in the data, throws
        /// ArgumentException.
        /// </summary>
        private void LoadBaseBattleAttributes()
        {
            _BaseBattleAttributes.Add(Attribute.STR, 1);
            _BaseBattleAttributes.Add(Attribute.LUCK, 1);
            _BaseBattleAttributes.Add(Attribute.INT, 1);
            _BaseBattleAttributes.Add(Attribute.AGI, 1);
            _BaseBattleAttributes.Add(Attribute.VIT, 1);

            bool isDone = false;
            for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.PartyData.Count && !isDone; i++)
            {
                var data = CalberixBackend.Instance.CalberixDatabase.PartyData.Get(i);
                if (data.ID == _ID)
                {
                    foreach (var growth in data.BattleGrowth)
                    {
                        _BattleAttributeGrowths.Add(growth.attributeType, growth.value);
                    }

                    // Copies into new lists so that removing learned entries later does not alter
                    // the database's own lists.
                    _LockedMagics = new List<LockedMagic>(data.LockedMagic);
                    _LockedNormalSkill = new List<LockedSkill>(data.LockedSkill);
                    RangeAttackParticle = data.RangeAttackParticle;
                    CasterAttackParticle = data.CasterAttackParticle;
                    isDone = true;
                }
            }
        }
        
        /// <summary>
        /// Looks up this member's level table and uses the row whose Level equals _ClassLevel (not
        /// _Level); isDone stops both loops at the first match, and nothing changes if no row
        /// matches.
        /// </summary>
        private void GetLevelData()
        {
            bool isDone = false;
            for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.CharacterLevelData.Count && !isDone; i++)
            {
                var data = CalberixBackend.Instance.CalberixDatabase.CharacterLevelData.Get(i);
                if (data.ID_Character == _ID)
                {
                    for (int j = 0; j < data.CharacterLevelDatas.Count && !isDone; j++)
                    {
                        var lvlData = data.CharacterLevelDatas[j];
                        if (lvlData.Level == _ClassLevel)
                        {
                            _BattleClass = new CharacterClass(lvlData.Class);
                            LearnOffensiveSkill(lvlData.SkillUltimateOffensive);
                            LearnGuardSkill(lvlData.PassiveGuardSkill);

                            for(int k = 0; k < lvlData.GaugeDatas.Count; k++)
                            {
                                // Each gauge type's enum value indexes GaugeSpeed, so it must be
                                // below the number of GaugeType names.
                                GaugeSpeed[(int)lvlData.GaugeDatas[k].Type] = lvlData.GaugeDatas[k].Value;
                            }
                            isDone = true;
                        }
                    }
                }
            }
        }
        #endregion

        #region Experience Functions
        private void CalculateExperiences()
        {
            // MaxLevel is inherited from Character; the threshold depends only on the current
            // level and that cap.
            _NextLevelEXP = Formula.EXPforLevelUp(Level, MaxLevel);
        }

        /// <summary>
        /// Adds the gained experience to the current amount and lets SetExp resolve level-ups;
        /// returns 0 at level 99 without storing anything.
        /// </summary>
        public int IncreaseEXP(int exp)
        {
            if (Level == 99)
            {
                return 0;
            }
            return SetExp(exp + _CurrentEXP);
        }
        /// <summary>
        /// Treats newExp as the total experience at the current level and returns the sum of
        /// attribute points gained, not the number of levels; e.g. with 100 needed, newExp 250
        /// levels once to leave 150, and if the next threshold is 120 it levels again, leaving 30
        /// as _CurrentEXP.
        /// </summary>
        public int SetExp(int newExp)
        {
            if (Level == 99)
            {
                return 0;
            }
            int leveledUp = 0;
            while (newExp - _NextLevelEXP >= 0 && _Level < 99)
            {
                newExp -= _NextLevelEXP;
                leveledUp += LevelUp();
            }
            // Any leftover at the cap is discarded so a maxed member holds no experience.
            if (_Level == 99)
            {
                newExp = 0;
            }
            // A result of 0 leaves _CurrentEXP as LevelUp reset it (or unchanged if no level was
            // gained).
            if (newExp > 0)
            {
                _CurrentEXP = newExp;
            }
            return leveledUp;
        }

        /// <summary>
        /// Experience still needed for the next level, floored at 0 when the current amount already
        /// exceeds the threshold.
        /// </summary>
        public int ExpDifferences()
        {
            int difference = _NextLevelEXP - CurrentEXP;
            if (difference < 0)
            {
                difference = 0;
            }
            return difference;
        }

        /// <summary>
        /// For level up, current exp will be wiped out. 
        /// </summary>
        private int LevelUp()
        {
            _Level++;
            _CurrentEXP = 0;
            // Points come from the backend's table for the level just reached, and that amount is
            // both added to AttributePoint and returned to SetExp.
            int levelATP = CalberixBackend.Instance.GetLevelATP(_Level);
            _AttributePoint += levelATP;
            _NextLevelEXP = Formula.EXPforLevelUp(_Level, MaxLevel);

            return levelATP;
        }

        /// <summary>
        /// Raises one base attribute by value and keeps the member's health ratio: if health was at
        /// one quarter and the recalculated maximum is 240, current health becomes 60.
        /// </summary>
        public void LevelUp(Attribute type, int value)
        {
            // The ratio is taken before the attribute changes, because the recalculation below
            // changes MaxValue.
            float healthPercentage = Health.Value/ Health.MaxValue;
            _BaseBattleAttributes[type] = (int)_BaseBattleAttributes[type] + value;

            // Reports a maxed-out member each time all five base attributes are at 99 or more
            // after the change.
            if ((int)_BaseBattleAttributes[Attribute.STR] >= 99 &&
                (int)_BaseBattleAttributes[Attribute.AGI] >= 99 &&
                (int)_BaseBattleAttributes[Attribute.INT] >= 99 &&
                (int)_BaseBattleAttributes[Attribute.VIT] >= 99 &&
                (int)_BaseBattleAttributes[Attribute.LUCK] >= 99)
            {
                PartyManager.Instance.AchievementData.AddMaxedAttribute(_ID, true);
            }

            CalculateAttributes(false);

			float val = healthPercentage * Health.MaxValue;
			// Current health is floored at 1, so raising an attribute never leaves a living member
			// at 0.
			Health.ChangeCurrentValue(val > 1 ? val : 1);
        }
        /// <summary>
        /// Sets an existing base attribute to an absolute value and returns true; an attribute not
        /// in the dictionary is left alone and false is returned.
        /// </summary>
        public bool ChangeBaseAttribute(Attribute type, int value)
        {
            if (_BaseBattleAttributes.ContainsKey(type))
            {
                float healthPercentage = Health.Value / Health.MaxValue;
                _BaseBattleAttributes[type] = value;
                CalculateAttributes(false);
				float val = healthPercentage * Health.MaxValue;
				Health.ChangeCurrentValue(val > 1 ? val : 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the field directly, so the ClassLevel setter's achievement report is not sent,
        /// then reloads level data and unlocks with automatic command placement using the current
        /// battle attributes.
        /// </summary>
        public void ChangeClassLevel(int level)
        {
            _ClassLevel = level;
            GetLevelData();
            LearnMagic(autoAssignCommand: true);
            LearnNormalSkill(autoAssignSkill: true);
        }
        #endregion

        #region Attributes Functions
        #region Calculation Attributes and HP
        /// <summary>
        /// Rebuilds battle attributes from base values and refreshes the level-up threshold; pass
        /// true to skip touching health, e.g. for a preview.
        /// </summary>
        public void CalculateAttributes(bool isTemporary)
        {
            if (_BattleAttributes != null)
            {
                _BattleAttributes.Clear();
            }
            CalculatePrimaryAttributes();
            // Primaries are rebuilt first so Formula.CalculateHealth, which receives this object,
            // sees current values rather than an emptied dictionary.
            CalculateSecondaryAttributes();
            CalculateExperiences();

            if (!isTemporary)
            {
                AssignHealths();
            }
        }

        /// <summary>
        /// Add throws on a repeated key, so this relies on CalculateAttributes clearing the
        /// dictionary first; each primary must also exist in the base dictionary or the lookup
        /// throws KeyNotFoundException.
        /// </summary>
        private void CalculatePrimaryAttributes()
        {
            _BattleAttributes.Add(Attribute.STR, (int)_BaseBattleAttributes[Attribute.STR]);
            _BattleAttributes.Add(Attribute.INT, (int)_BaseBattleAttributes[Attribute.INT]);
            _BattleAttributes.Add(Attribute.AGI, (int)_BaseBattleAttributes[Attribute.AGI]);
            _BattleAttributes.Add(Attribute.VIT, (int)_BaseBattleAttributes[Attribute.VIT]);
            _BattleAttributes.Add(Attribute.LUCK, (int)_BaseBattleAttributes[Attribute.LUCK]);

            int sum = 0;
            int count = 0;
            foreach (KeyValuePair<Attribute, object> entry in _BattleAttributes)
            {
                sum += ((int)entry.Value);
                count++;
            }
            // Always divides by 5 here, truncating: 10, 12, 8, 9 and 11 give 50/5 = 10, and 10,
            // 10, 10, 10 and 11 give 51/5 = 10.
            AverageAttribute = sum / count;
        }
        /// <summary>
        /// Updates the Health entry if present or adds it, so it can also run alone, as
        /// ChangeEquipment does.
        /// </summary>
        private void CalculateSecondaryAttributes()
        {
            int health = Formula.CalculateHealth(this);
            if (_BattleAttributes.ContainsKey(Attribute.Health))
            {
                _BattleAttributes[Attribute.Health] = health;
            }
            else
            {
                _BattleAttributes.Add(Attribute.Health, health);
            }
        }
        /// <summary>
        /// Throws KeyNotFoundException for any attribute other than the five primaries and Health.
        /// </summary>
        public override int GetAttribute(Attribute attribute)
        {
            return (int)_BattleAttributes[attribute];
        }
        /// <summary>
        /// Returns 1 for an attribute with no battle value; Convert.ToSingle accepts any boxed
        /// numeric type.
        /// </summary>
        public override float GetSecondaryAtt(Attribute attribute)
        {
            float value = 1f;
            if (_BattleAttributes.ContainsKey(attribute))
            {
                value = System.Convert.ToSingle(_BattleAttributes[attribute]);
            }
            return value;
        }

        /// <summary>
        /// The first call creates the component and fills health to the maximum; later calls only
        /// change the maximum and leave current health for the caller to rescale.
        /// </summary>
        private void AssignHealths()
        {
            if (_Health == null)
            {
                _Health = gameObject.AddComponent<Health>();
                _Health.Name = "HP";
                _Health.ChangeMaximumValue((int)_BattleAttributes[Attribute.Health]);
                _Health.ChangeCurrentValue(_Health.MaxValue);
            }
            else
            {
                _Health.ChangeMaximumValue((int)_BattleAttributes[Attribute.Health]);
            }
        }
        #endregion

        public override void ReceiveDamage(float damage)
        {
			_Health.Decrease(damage);
        }
        public override Health GetHealth()
        {
            return Health;
        }

        public bool IsDead()
        {
            return Health.IsDead;
        }
        #endregion

        #region Item Functions
        /// <summary>
        /// Overwrites the slot at index; the list indexer throws for an index outside the existing
        /// slots.
        /// </summary>
        public void AddItem(ItemSlot itemToAdd, int index)
        {
            Items[index] = itemToAdd;
        }
        public void AddItems(Item itemToAdd, int index)
        {
            // Stores the inventory's slot for that item ID, so the slot reflects the shared
            // inventory stack.
            AddItem(PartyManager.Instance.Inventory.GetItem(itemToAdd._ID), index);
        }

        public void AddItems(string itemID, int index)
        {
            AddItems(CalberixBackend.Instance.ItemData[itemID], index);
        }

        public void SwapItem(int indexFrom, int indexTo)
        {
            ItemSlot temp = Items[indexFrom];
            Items[indexFrom] = Items[indexTo];
            Items[indexTo] = temp;
        }

        /// <summary>
        /// Empties the slot without changing the inventory and returns 0 in every case.
        /// </summary>
        public int ReturnItem(int index)
        {
            Items[index] = null;
            return 0;
        }
        /// <summary>
        /// Uses the slot's item on each target and removes one copy from the inventory only if at
        /// least one target was affected; the slot must hold an item the inventory still has in
        /// stock.
        /// </summary>
        public bool UseItem(int index, List<Battler> targets, Battler source)
        {
            if(index >= 0 && index < Items.Count && Items[index] != null && Items[index].ItemMaster != null &&
                PartyManager.Instance.Inventory.GetStackItem(Items[index].ItemMaster) > 0)
            {
                bool isSuccess = false;
                for(int i = 0; i < targets.Count; i++)
                {
                    bool isSuccessText = UseItem(Items[index].ItemMaster, targets[i], source);

                    if (isSuccessText) isSuccess = true;
                }

                if (isSuccess)
                {
                    PartyManager.Instance.Inventory.DeleteItemsByItemID(Items[index].ItemMaster._ID, 1);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handle battle item directly at battle
        /// </summary>
        private bool UseItem(Item itemToUse, Battler target, Battler source)
        {
            // Used in battle on a single Battler, with pop-ups for the result; only consumables of
            // the Healing or Magic kind report success.
            MainCharacter ch = target.Character as MainCharacter;
            bool isSuccess = false;

            if (itemToUse.ItemType == Item.Type.Consumable)
            {
                Consumable consumable = (Consumable)itemToUse;
                if (consumable.ConsumableType == Consumable.ConsumeType.Healing)
                {
                    var healing = (ConsumableHealing)consumable;

                    bool removeCurse = false;
                    foreach (Status st in healing.CuredStatuses)
                    {
                        // A Dead cure revives only through a ReviveHealth entry on a dead target:
                        // at 50 with a maximum of 300, the target returns with 150; every other
                        // restored entry checked here shows the L_Miss pop-up.
                        if (st == Status.Dead)
                        {
                            foreach(var restoredAttribute in healing.RestoredAttributes)
                            {
                                if(restoredAttribute._Attribute == Attribute.ReviveHealth && target.BattlerState == BattlerState.Dead)
                                {
                                    target.SetLockedState(false);
                                    target.BattlerState = BattlerState.Revived;
                                    float newValue = target.Health.MaxValue * (restoredAttribute.Value / 100.0f);
                                    target.Health.Revive(target.Health.MaxValue * (restoredAttribute.Value / 100.0f));
                                    target.PopUp(Mathf.RoundToInt(newValue).ToString(), 3, false);
                                }
                                else
                                {
                                    target.PopUp(CalberixBackend.Instance.GetLanguageData("L_Miss"), 6, false);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < target.BuffDebuffStat.Count; i++)
                            {
                                if (target.BuffDebuffStat[i].StatusBuff == st)
                                {
                                    // Other cured statuses end by setting the matching buffs'
                                    // remaining turns to 0, and the buff check below runs once
                                    // afterwards.
                                    target.BuffDebuffStat[i].Turns = 0;
                                    removeCurse = true;
                                }
                            }
                        }
                    }
                    if (removeCurse)
                    {
                        ItemController._Instance.CheckBuffCondition(target, true);
                    }

                    foreach(var restoredAttribute in healing.RestoredAttributes)
                    {
                        // A target revived above now has the Revived state, so it also receives
                        // any Health restore in the same item.
                        if(restoredAttribute._Attribute == Attribute.Health && target.BattlerState != BattlerState.Dead)
                        {
                            float newValue = target.Health.MaxValue * (restoredAttribute.Value / 100.0f);
                            target.Health.Increase(target.Health.MaxValue * (restoredAttribute.Value / 100.0f));
                            target.PopUp(Mathf.RoundToInt(newValue).ToString(), 3, false);
                        }
                    }

                    // Healing counts as success even when no entry changed anything.
                    isSuccess = true;
                }
                else if (consumable.ConsumableType == Consumable.ConsumeType.Magic)
                {
                    var magic = (ConsumableMagic)consumable;
                    // Magic consumables are handed to ItemController, which applies them from
                    // source to target.
                    ItemController._Instance.InitItem(magic, target, source);
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Used outside battle on party members by ID; checks the slot's own stack rather than the
        /// inventory count and removes one copy from the inventory on success.
        /// </summary>
        public bool UseItem(int index, List<string> targetIDs)
        {
            if (index < Items.Count && Items[index] != null && Items[index].ItemMaster != null && Items[index].Stack > 0 &&
                UseItem(Items[index].ItemMaster, targetIDs))
            {
                PartyManager.Instance.Inventory.DeleteItemsByItemID(Items[index].ItemMaster._ID, 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the item to every party member whose ID is in targetIDs: revive and health
        /// restore as a percentage of maximum health, or raised base attributes through LevelUp.
        /// </summary>
        private bool UseItem(Item itemToUse, List<string> targetIDs)
        {
            bool isSuccess = false;
            if (itemToUse.ItemType == Item.Type.Consumable)
            {
                Consumable consumable = (Consumable)itemToUse;
                if (consumable.ConsumableType == Consumable.ConsumeType.Healing)
                {
                    var healing = (ConsumableHealing)consumable;

                    foreach (Status st in healing.CuredStatuses)
                    {
                        if (st == Status.Dead)
                        {
                            foreach (var restoredAttribute in healing.RestoredAttributes)
                            {
                                if (restoredAttribute._Attribute == Attribute.ReviveHealth)
                                {
                                    // Revive here applies to each targeted member with no check on
                                    // whether it is dead.
                                    foreach (MainCharacter ch in PartyManager.Instance.CharacterParty)
                                    {
                                        if (targetIDs.Contains(ch._ID))
                                        {
                                            ch.Health.Revive( ch.Health.MaxValue * (restoredAttribute.Value / 100.0f) );
                                        }
                                    }
                                }
                            }
                        }
                    }

                    foreach (var restoredAttribute in healing.RestoredAttributes)
                    {
                        if (restoredAttribute._Attribute == Attribute.Health)
                        {
                            foreach (MainCharacter ch in PartyManager.Instance.CharacterParty)
                            {
                                if (targetIDs.Contains(ch._ID))
                                {
                                    ch.Health.Increase( ch.Health.MaxValue * (restoredAttribute.Value / 100.0f) );
                                }
                            }
                        }
                    }
                    isSuccess = true;
                }
                // Each raised attribute goes through LevelUp, which recalculates attributes and
                // keeps the health ratio per raise.
                if (consumable.ConsumableType == Consumable.ConsumeType.Attributes)
                {
                    var attributes = (ConsumableAttribute)consumable;
                    foreach (var attri in attributes.RaisedAttributes)
                    {
                        foreach (MainCharacter ch in PartyManager.Instance.CharacterParty)
                        {
                            if (targetIDs.Contains(ch._ID))
                            {
                                ch.LevelUp(attri._Attribute, attri._Value);
                            }
                        }
                    }
                    isSuccess = true;
                }
            }

            // Every targeted member is recalculated, including when the item had no effect, which
            // resets each maximum health from current attributes.
            foreach (MainCharacter ch in PartyManager.Instance.CharacterParty)
            {
                if (targetIDs.Contains(ch._ID))
                {
                    ch.CalculateAttributes(false);
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Removes the slots themselves, so Items.Count becomes 0 and index-based calls such as
        /// AddItem throw until LoadCharacter rebuilds the slots.
        /// </summary>
        public void DeleteAll()
        {
            Items.Clear();
        }

        /// <summary>
        /// id is a slot index into Items, not an item ID.
        /// </summary>
        public override Item GetItem(int id)
        {
            return Items[id].ItemMaster;
        }
        #endregion

        #region Magic and Skill
        #region Magic
        /// <summary>
        /// Looks the preset up by its _ID among this member's learned presets.
        /// </summary>
        public override Magic GetMagic(int id)
        {
            return _Magics.MagicPresets.Find(x => x._ID == id).MagicPreset;
        }

        /// <summary>
        /// Replays the magics and skills the backend lists as force-learned for this ID without
        /// placing commands; each call also records the learned entry in PartyManager and runs the
        /// requirement unlocks.
        /// </summary>
        public void LearnSavedPower()
        {
            if(CalberixBackend.Instance.ForceLearnedMagics != null)
            {
                for (int i = 0; i < CalberixBackend.Instance.ForceLearnedMagics.Count; i++)
                {
                    if (CalberixBackend.Instance.ForceLearnedMagics[i].CharacterID == _ID)
                    {
                        LearnMagic(CalberixBackend.Instance.ForceLearnedMagics[i].MagicID, false);
                    }
                }
            }

            if (CalberixBackend.Instance.ForceLearnedSkills != null)
            {
                for (int i = 0; i < CalberixBackend.Instance.ForceLearnedSkills.Count; i++)
                {
                    if (CalberixBackend.Instance.ForceLearnedSkills[i].CharacterID == _ID)
                    {
                        LearnSkill(CalberixBackend.Instance.ForceLearnedSkills[i].SkillID, false);
                    }
                }
            }
        }

        /// <summary>
        /// Learns one magic by database ID, optionally placing it in the first empty slot of the Up
        /// panel, then runs the requirement unlocks; the returned list holds only those unlocked
        /// entries, not the magic learned directly, and is empty for a known or unknown ID.
        /// </summary>
        public List<LockedMagic> LearnMagic(int magicID, bool autoAssignCommand = true)
        {
            Magic magicToLearn = null;
            if (_Magics.IsMagicExist(magicID))
            {
                return new List<LockedMagic>();
            }

            for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.MagicData.Count; i++)
            {
                magicToLearn = CalberixBackend.Instance.CalberixDatabase.MagicData.Get(i);
                if (magicID == magicToLearn.ID)
                {
                    _Magics.LearnMagicPreset(magicToLearn.ID, _ID, magicToLearn, false);
                    PartyManager.Instance.LearnedMagics.Add(new SavedMagic(_ID, magicID));

                    if (autoAssignCommand)
                    {
                        bool isDone = false;
                        // Slots are tried in order; if every Up slot is already used, the magic is
                        // learned without a command.
                        for (int j = 0; j < (int)CommandPos.TotalPos && !isDone; j++)
                        {
                            var command = GetCommand(CommandPos.Up, (CommandPos)j);
                            if (command.CommandType == (int)CommandTypes.None)
                            {
                                isDone = true;
                                command.CommandType = (int)CommandTypes.Magic;
                                command.CommandValue = magicToLearn.ID;
                            }
                        }
                    }

                    return LearnMagic(autoAssignCommand);
                }
            }
            return new List<LockedMagic>();
        }

        /// <summary>
        /// Learns every locked magic whose requirement is met, replacing its predecessor where one
        /// is named, and returns the entries learned; an entry can see magics learned earlier in
        /// the same pass but not ones learned after it.
        /// </summary>
        public List<LockedMagic> LearnMagic(bool autoAssignCommand = true)
        {
            List<LockedMagic> learnedMagics = new List<LockedMagic>();
            for (int i = 0; i < _LockedMagics.Count; i++)
            {
                if (_LockedMagics[i].IsRequirementFulfilled(_ClassLevel, _BattleAttributes, _Magics))
                {
                    _Magics.LearnMagicPreset(_LockedMagics[i].Magic.ID, _ID, _LockedMagics[i].Magic, false);

                    bool isReplacing = false;
                    // A non-negative PreviousMagicId marks an upgrade: the old magic is unlearned
                    // and the first command that cast it is pointed at the new one, which also
                    // skips automatic placement.
                    if (_LockedMagics[i].PreviousMagicId >= 0)
                    {
                        _Magics.UnlearnMagicPreset(_LockedMagics[i].PreviousMagicId);
                        for (int j = 0; j < _CommandPresets.Count && !isReplacing; j++)
                        {
                            if (_CommandPresets[j].CommandType == (int)CommandTypes.Magic &&
                                _CommandPresets[j].CommandValue == _LockedMagics[i].PreviousMagicId)
                            {
                                isReplacing = true;
                                _CommandPresets[j].CommandValue = _LockedMagics[i].Magic.ID;
                            }
                        }
                    }

                    if (autoAssignCommand && !isReplacing)
                    {
                        bool isDone = false;
                        for (int j = 0; j < (int)CommandPos.TotalPos && !isDone; j++)
                        {
                            var command = GetCommand(CommandPos.Up, (CommandPos)j);
                            if (command.CommandType == (int)CommandTypes.None)
                            {
                                isDone = true;
                                command.CommandType = (int)CommandTypes.Magic;
                                command.CommandValue = _LockedMagics[i].Magic.ID;
                            }
                        }
                    }
                    learnedMagics.Add(_LockedMagics[i]);
                }
            }
            // Learned entries are removed after the loop, because removing inside the indexed loop
            // would skip the entry after each removal.
            for (int i = 0; i < learnedMagics.Count; i++)
            {
                _LockedMagics.Remove(learnedMagics[i]);
            }

            // The grimoire achievement is reported whenever both locked lists are empty after a
            // pass, including passes that learned nothing.
            if (_LockedMagics.Count == 0 && _LockedNormalSkill.Count == 0)
            {
                PartyManager.Instance.AchievementData.MasterGrimoire(_ID, true);
            }

            return learnedMagics;
        }
        #endregion

        #region Skill
        /// <summary>
        /// Also fills the Right panel's Up slot with the skill as an ultimate, so the command grid
        /// must already exist.
        /// </summary>
        private void LearnOffensiveSkill(OffensiveBattleSkill newOffensiveSkill)
        {
            _BattleOffensiveSkill = newOffensiveSkill;
            SetCommand(CommandPos.Right, CommandPos.Up, CommandTypes.SkillUlti, _BattleOffensiveSkill.CommandValue);
        }

        /// <summary>
        /// Skill counterpart of LearnMagic(int): learns by IdSkill, records it in PartyManager,
        /// optionally fills the first empty Up slot, then runs the unlocks and returns only those;
        /// known or unknown IDs give an empty list.
        /// </summary>
        public List<LockedSkill> LearnSkill(string skillID, bool autoAssignCommand = true)
        {
            NormalSkill skillToLearn = null;
            if(NormalSkills.Exists(x => x.IdSkill == skillID))
            {
                return new List<LockedSkill>();
            }

            for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.NormalSkillData.Count; i++)
            {
                skillToLearn = CalberixBackend.Instance.CalberixDatabase.NormalSkillData.Get(i);
                if (skillID == skillToLearn.IdSkill)
                {
                    // The database's own skill object is added, not a copy.
                    NormalSkills.Add(skillToLearn);
                    PartyManager.Instance.LearnedSkill.Add(new SavedSkill(_ID, skillID));

                    if (autoAssignCommand)
                    {
                        bool isDone = false;
                        for (int j = 0; j < (int)CommandPos.TotalPos && !isDone; j++)
                        {
                            var command = GetCommand(CommandPos.Up, (CommandPos)j);
                            if (command.CommandType == (int)CommandTypes.None)
                            {
                                isDone = true;
                                command.CommandType = (int)CommandTypes.Skill;
                                command.CommandValue = skillToLearn.CommandValue;
                            }
                        }
                    }
                    return LearnNormalSkill(autoAssignCommand);
                }
            }
            return new List<LockedSkill>();
        }

        /// <summary>
        /// Skill counterpart of LearnMagic(bool): a skill whose requirement is met is added, a
        /// named predecessor is removed and its first command is repointed to the new skill, and
        /// learned entries are removed from the locked list after the loop.
        /// </summary>
        public List<LockedSkill> LearnNormalSkill(bool autoAssignSkill = true)
        {
            List<LockedSkill> learnedSkills = new List<LockedSkill>();
            for (int i = 0; i < _LockedNormalSkill.Count; i++)
            {
                if (_LockedNormalSkill[i].IsRequirementFulfilled(_ClassLevel, _BattleAttributes, _NormalSkills))
                {
                    _NormalSkills.Add(_LockedNormalSkill[i].Skill);

                    bool isReplacing = false;
                    // An empty PreviousSkillId means the skill replaces nothing.
                    if (_LockedNormalSkill[i].PreviousSkillId != string.Empty && _LockedNormalSkill[i].PreviousSkillId != string.Empty)
                    {
                        NormalSkill normalSkill = _NormalSkills.Find(skill => skill.IdSkill == _LockedNormalSkill[i].PreviousSkillId);
                        if (normalSkill != null)
                        {
                            _NormalSkills.Remove(normalSkill);

                            for (int j = 0; j < _CommandPresets.Count && !isReplacing; j++)
                            {
                                // Commands hold a skill's CommandValue, not its IdSkill, so the
                                // match uses the predecessor's CommandValue.
                                if (_CommandPresets[j].CommandType == (int)CommandTypes.Skill &&
                                    _CommandPresets[j].CommandValue == normalSkill.CommandValue)
                                {
                                    isReplacing = true;
                                    _CommandPresets[j].CommandValue = _LockedNormalSkill[i].Skill.CommandValue;
                                }
                            }
                        }
                    }

                    if (autoAssignSkill && !isReplacing)
                    {
                        bool isDone = false;
                        for (int j = 0; j < (int)CommandPos.TotalPos && !isDone; j++)
                        {
                            var command = GetCommand(CommandPos.Up, (CommandPos)j);
                            if (command.CommandType == (int)CommandTypes.None)
                            {
                                isDone = true;
                                command.CommandType = (int)CommandTypes.Skill;
                                command.CommandValue = _LockedNormalSkill[i].Skill.CommandValue;
                            }
                        }
                    }
                    learnedSkills.Add(_LockedNormalSkill[i]);
                }
            }
            for (int i = 0; i < learnedSkills.Count; i++)
            {
                _LockedNormalSkill.Remove(learnedSkills[i]);
            }

            if (_LockedMagics.Count == 0 && _LockedNormalSkill.Count == 0)
            {
                PartyManager.Instance.AchievementData.MasterGrimoire(_ID, true);
            }

            return learnedSkills;
        }

        private void LearnGuardSkill(GuardBuff newGuardSkill)
        {
            _GuardSkill = newGuardSkill;
        }

        /// <summary>
        /// Matches on CommandValue, the value commands store; returns null when no learned skill
        /// has it.
        /// </summary>
        public override NormalSkill GetNormalSkill(int id)
        {
            return _NormalSkills.Find(x => x.CommandValue == id);
        }

        /// <summary>
        /// Only one offensive skill is held, so any other id returns null.
        /// </summary>
        public override OffensiveBattleSkill GetOffensiveSkill(int id)
        {
            if (_BattleOffensiveSkill.CommandValue == id)
            {
                return _BattleOffensiveSkill;
            }
            return null;
        }

        /// <summary>
        /// The index is ignored; the single offensive skill is returned.
        /// </summary>
        public override OffensiveBattleSkill GetOffensiveSkillByIndex(int index)
        {
            return _BattleOffensiveSkill;
        }
        #endregion
        #endregion

        #region Command
        /// <summary>
        /// Linear scan of the grid; returns null when no entry has both positions.
        /// </summary>
        public CommandData GetCommand(CommandPos panelPos, CommandPos slotPos)
        {
            foreach (CommandData command in CommandPresets)
            {
                if (command.PanelPos == (int)panelPos && command.SlotPos == (int)slotPos)
                {
                    return command;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes through the entry's Index, which matches its list position for the grid
        /// LoadCharacter builds; positions outside the grid change nothing.
        /// </summary>
        public void SetCommand(CommandPos panelPos, CommandPos slotPos, CommandTypes type, int value)
        {
            foreach (CommandData command in CommandPresets)
            {
                if (command.PanelPos == (int)panelPos && command.SlotPos == (int)slotPos)
                {
                    _CommandPresets[command.Index].CommandType = (int)type;
                    _CommandPresets[command.Index].CommandValue = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Both positions must name an existing slot, since GetCommand returns null otherwise.
        /// </summary>
        public void SetCommandStatus(CommandPos panelPos, CommandPos slotPos, bool active)
        {
            CommandData command = GetCommand(panelPos, slotPos);
            command.SetCommandActive(active);
        }
        public void SetCommandStatus(CommandPos panelPos, CommandPos slotPos, bool active, bool important)
        {
            CommandData command = GetCommand(panelPos, slotPos);
            command.SetCommandActive(active);
            command.SetCommandImportant(important);
        }

        /// <summary>
        /// A save load applies each saved command row for this ID and returns without the new-game
        /// layout; otherwise the first matching PartyData entry's NewGameCommands are applied, and
        /// slots not mentioned keep their current contents.
        /// </summary>
        public void InitializeCommand(bool fromSave)
        {
            if (CalberixBackend.Instance != null)
            {
                if (fromSave)
                {
                    for (int i = 0; i < CalberixBackend.Instance.MainCharacterCommands.Count; i++)
                    {
                        var command = CalberixBackend.Instance.MainCharacterCommands[i];
                        if (command.CharacterID == _ID)
                        {
                            SetCommand((CommandPos)command.PanelPos, (CommandPos)command.SlotPos, (CommandTypes)command.CommandType, command.CommandValue);
                        }
                    }

                    return;
                }
                bool isDone = false;
                for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.PartyData.Count && !isDone; i++)
                {
                    var data = CalberixBackend.Instance.CalberixDatabase.PartyData.Get(i);
                    if (data.ID == _ID)
                    {
                        isDone = true;
                        for (int j = 0; j < data.NewGameCommands.Count; j++)
                        {
                            SetCommand(data.NewGameCommands[j].PanelPos, data.NewGameCommands[j].SlotPos, data.NewGameCommands[j].CommandType, data.NewGameCommands[j].CommandValue);
                        }
                    }
                }
            }
        }
        #endregion

        #region Equipment
        /// <summary>
        /// An empty or null ID is ignored; otherwise only the Health entry is recalculated, not the
        /// primaries, and current health keeps its ratio, floored at 1, which needs the Health
        /// component to exist already.
        /// </summary>
        public void ChangeEquipment(string id)
        {
			if (string.IsNullOrEmpty(id))
				return;
            
            _Equipments.ChangeEquipment(id);

			float healthPercentage = _Health.Value / _Health.MaxValue;
			CalculateSecondaryAttributes();
			AssignHealths();
			float val = healthPercentage * _Health.MaxValue;
			Health.ChangeCurrentValue(val > 1 ? val : 1);
        }
        #endregion

		public Sprite GetAvatar()
		{
			// The ID must parse as an integer; it indexes the story's party model list to choose
			// the starting portrait number.
			int portraitIndex = PartyManager.Instance.StoryProgression.PartyModels[int.Parse(_ID)];
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			Sprite portraitSprite = null;

			// Tries Portrait_{ID}_{n} for n counting down, e.g. ID 3 starting at 2 tries
			// Portrait_3_2, Portrait_3_1 and Portrait_3_0, and returns null if none exists;
			// resetting Length reuses the builder for each name.
			do
			{
				sb.AppendFormat("{0}_{1}_{2}", "Portrait", _ID, portraitIndex);
				portraitSprite = CalberixBackend.Instance.GetSpriteData(sb.ToString());
				sb.Length = 0;

				portraitIndex--;
			}
			while (portraitSprite == null && portraitIndex >= 0);

			return portraitSprite;
		}
    }
}
