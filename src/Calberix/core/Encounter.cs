/*
 * Builds a battle participant from a level, a formation entry and a database ID, then serves its
 * attributes, health, items, magic, skills and drops to the battle code. init resets every
 * collection, seeds five primary attributes at 1, overlays the matching database record (and, if
 * the formation asks, its own attribute values), then derives the live attribute table and the
 * Health component. LoadBaseBattleAttributes, DeserializeFromDatabase and CalculateAttributes run
 * in that order, because each one reads what the previous one wrote. BattleAttributes is always
 * rebuilt from BaseBattleAttributes. Loot rolls and steals draw from the Loots list and add items
 * to the party inventory.
 */
using Calberix.battle;
using Calberix.database;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Calberix.core
{
    /// <summary>
    /// Character script for Battle particapants
    /// </summary>
    public class Encounter : Character
    {
        #region variables
        //General identity

        public int AverageAttribute = 1;

        /// <summary>
        /// Set only by init and exposed read-only through PartyID.
        /// </summary>
        private string _PartyID;


        //Attributes
        private Health _Health;

        /// <summary>
        /// Copied from the database record only when that value is positive. While positive,
        /// CalculateSecondaryAttributes uses it as the flat HP value instead of the health formula.
        /// </summary>
        private float _HealthModifier;
        public CharacterAttackType _EncounterClass;
        public EncounterSize MonsterSize;

        //Battle Attribute List
        private Dictionary<Attribute, object> _BaseBattleAttributes;

        /// <summary>
        /// A derived table that CalculateAttributes clears and refills. It holds the five primary
        /// attributes and Health as boxed values, and GetAttribute and GetSecondaryAtt read from
        /// it.
        /// </summary>
        private Dictionary<Attribute, object> _BattleAttributes;

        /// <summary>
        /// Filled from the record's growth entries. GetGrowth falls back to 1 for any attribute not
        /// present.
        /// </summary>
        private Dictionary<GrowthAttribute, object> _BattleAttributeGrowths;

        private Weapon _BaseWeapon;

        private Armor _BaseArmor;

        //items
        [SerializeField]
        private List<ItemSlot> _Items;

        [SerializeField]
        public CharacterMagicPresets _Magics;

        [SerializeField]
        private List<OffensiveBattleSkill> _Skills;

        //element
        public CharacterElement EncounterElements;

        //Loots
        private List<Loot> _Loots;

        /// <summary>
        /// Deserialization replaces this with the record's gauge list itself, so both refer to the
        /// same list object.
        /// </summary>
        public List<GaugeData> GaugeDatas = new List<GaugeData>();
        public bool BurnShaderActive = true;
        public int Exp;
        public int Level;

        private CommandTypes _ComTypes;
        public EnemyType enemyType;
        private AttackTarget _AttackTarget;
        public EncounterFormationTest EncForm;
        public bool ResistDebuff;
        public List<int> ResistException;
        public string BattlerScript;
        public bool Interruptable;
        #endregion variables

        #region properties
        public string PartyID
        {
            get { return _PartyID; }
        }

        public Health Health
        {
            get { return _Health; }
        }

        public Dictionary<Attribute, object> BaseBattleAttributes
        {
            get { return _BaseBattleAttributes; }
        }

        public Dictionary<Attribute, object> BattleAttributes
        {
            get { return _BattleAttributes; }
        }

        public Dictionary<GrowthAttribute, object> BattleAttributeGrowths
        {
            get { return _BattleAttributeGrowths; }
        }

        /// <summary>
        /// A missing attribute yields a neutral 1. A stored value is unboxed directly as float, and
        /// C# only allows that when the boxed value really is a float.
        /// </summary>
        public override float GetGrowth(GrowthAttribute attributeType)
        {
            if (!_BattleAttributeGrowths.ContainsKey(attributeType))
            {
                return 1f;
            }
            else
            {
                return (float)_BattleAttributeGrowths[attributeType];
            }
        }

        public Weapon BaseWeapon
        {
            get { return _BaseWeapon; }
            set { _BaseWeapon = value; }
        }

        public override Weapon Weapon()
        {
            return this.BaseWeapon;
        }

        public Armor BaseArmor
        {
            get { return _BaseArmor; }
            set { _BaseArmor = value; }
        }

        public override Armor Armor()
        {
            return this.BaseArmor;
        }

        public List<ItemSlot> Items
        {
            get { return _Items; }
        }

        public CharacterMagicPresets Magics
        {
            get { return _Magics; }
        }

        public List<OffensiveBattleSkill> Skills
        {
            get { return _Skills; }
        }

        public List<Loot> Loots
        {
            get { return _Loots; }
        }

        public CommandTypes ComTypes
        {
            get { return _ComTypes; }
            set { _ComTypes = value; }
        }

        public AttackTarget attackTarget
        {
            get { return _AttackTarget; }
            set { _AttackTarget = value; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Initializes the encounter
        /// </summary>
        /// <param name="lvl">Character's level</param>
        /// <param name="eForm">Formation entry of the encounter</param>
        /// <param name="id">Character's ID</param>
        /// <param name="partyID">Party's ID</param>
        public void init(int lvl, EncounterFormationTest eForm, string id, string partyID)
        {
            // Melee is only the default. It is overwritten by the record's class when a record
            // with this ID is found.
            this._EncounterClass = CharacterAttackType.Melee;
            this._Skills = new List<OffensiveBattleSkill>();
            this._ID = id;
            this._PartyID = partyID;
            this.EncForm = eForm;

            // EncForm and its Monster must be non-null here, or init throws before anything else
            // is set up.
            this.MonsterSize = this.EncForm.Monster.MonsterSize;

            this._BaseBattleAttributes = new Dictionary<Attribute, object>();
            this._BattleAttributes = new Dictionary<Attribute, object>();
            this._BattleAttributeGrowths = new Dictionary<GrowthAttribute, object>();
            this._Items = new List<ItemSlot>();
            // Level 0 means "not set yet". DeserializeFromDatabase applies the record's baseLevel
            // only while Level is still 0. So a call with lvl 5 keeps 5, while a call with lvl 0
            // takes the record's base level.
            this.Level = 0;
            this.Exp = 0;

            // Creates exactly four empty slots. Item indexes in the database record must therefore
            // fall in 0–3, or the slot assignment during deserialization throws.
            for (int items = 0; items < 4; items++)
            {
                ItemSlot slot = new ItemSlot();
                this.Items.Add(slot);
            }
            this._Loots = new List<Loot>();
            this.EncounterElements = new CharacterElement();

            if (lvl > 0) this.Level = lvl;

            // The order matters. LoadBaseBattleAttributes uses Add, which throws on existing keys,
            // so it must run on the fresh dictionary before the record writes values.
            // CalculateAttributes needs the final base values, level and health modifier.
            this.LoadBaseBattleAttributes();
            this.DeserializeFromDatabase();
            this.CalculateAttributes();
        }

        private void DeserializeFromDatabase()
        {
            // With no backend instance, nothing is loaded. The encounter keeps all primaries at 1,
            // the given level (or 0), no loot, no skills and a null weapon and armor.
            if (CalberixBackend.Instance != null)
            {
                bool charFound = false;
                // Scans the encounter table linearly and stops at the first record whose ID equals
                // this encounter's ID. Later duplicates are ignored.
                for (int monsterIndex = 0; monsterIndex < CalberixBackend.Instance.CalberixDatabase.EncounterData.Count && charFound == false; monsterIndex++)
                {
                    var monsterSingleton = CalberixBackend.Instance.CalberixDatabase.EncounterData.Get(monsterIndex);
                    if (monsterSingleton.ID.Equals(this._ID))
                    {
                        _EncounterClass = monsterSingleton.Class;
                        this.gameObject.name = monsterSingleton.Name;
                        this._Name = monsterSingleton.Name;
                        if (Level == 0) this.Level = monsterSingleton.baseLevel;
                        this.EncounterElements.AddElement(monsterSingleton.Element);
                        this._Type = 1;
                        if (monsterSingleton.HealthModifier > 0)
                        {
                            this._HealthModifier = monsterSingleton.HealthModifier;
                        }

                        // A positive baseExp is used as given, and exactly zero derives Exp from
                        // the level. A negative value leaves Exp at the 0 set in init.
                        if (monsterSingleton.baseExp > 0)
                        {
                            this.Exp = monsterSingleton.baseExp;
                        }
                        else if (monsterSingleton.baseExp == 0)
                        {
                            this.Exp = Formula.ExpCalculation(this.Level);
                        }

                        this.IsFlying = monsterSingleton.IsFlying;
                        this.IsAntiMagic = monsterSingleton.IsAntiMagic;
                        this.IsAntiPhysical = monsterSingleton.IsAntiPhysical;
                        this.Interruptable = monsterSingleton.Interuptable;
                        this.enemyType = monsterSingleton.EnemyType;

                        this._BaseWeapon = new Weapon(monsterSingleton.Weapon);
                        this._BaseArmor = new Armor(monsterSingleton.Armor);

                        // Record attributes overwrite the five defaults. Any other attribute key
                        // is added to the base table as a new entry.
                        for (int charBattleAtts = 0; charBattleAtts < monsterSingleton.EncounterBaseAttributes.Count; charBattleAtts++)
                        {
                            BattleAttributeTest battleAtt = monsterSingleton.EncounterBaseAttributes[charBattleAtts];
                            if (_BaseBattleAttributes.ContainsKey(battleAtt._Attribute))
                            {
                                _BaseBattleAttributes[battleAtt._Attribute] = battleAtt._Value;
                            }
                            else
                            {
                                _BaseBattleAttributes.Add(battleAtt._Attribute, battleAtt._Value);
                            }
                        }

                        //force replace attributes
                        if (EncForm.ReplaceAttributes)
                        {
                            // Runs after the record's attributes, so values from the formation
                            // entry override the database values for the same attribute.
                            ReplacePrimaryAttributes();
                        }

                        foreach (var charMagic in monsterSingleton.EncounterMagics)
                        {
                            // Each magic listed in the record is looked up by ID on the backend
                            // and learned into this encounter's magic presets under its own ID.
                            Magics.LearnMagicPreset(CalberixBackend.Instance.GetMagic(charMagic.ID), _ID, false);
                        }

                        foreach (var battleSkill in monsterSingleton.OffensiveBattleSkills)
                        {
                            this._Skills.Add(battleSkill);
                        }

                        // Places each listed item into the slot named by its Index and sets that
                        // slot's stack count. Unlisted slots stay empty.
                        for (int charItems = 0; monsterSingleton.EncounterItems.Count > 0 && charItems < monsterSingleton.EncounterItems.Count; charItems++)
                        {
                            CharacterItemModelEncounterTest characterItem = monsterSingleton.EncounterItems[charItems];
                            Items[characterItem.Index].ItemMaster = CalberixBackend.Instance.ItemData[characterItem.HealingAndMagicItemID];
                            Items[characterItem.Index].Stack = characterItem.Stack;
                        }

                        for (int itemLoot = 0; itemLoot < monsterSingleton.EncounterLoots.Count; itemLoot++)
                        {
                            EncounterLootModelTest lootItem = monsterSingleton.EncounterLoots[itemLoot];
                            Loot loot = null;
                            // A positive chance uses the three-argument Loot constructor. A zero
                            // or negative chance falls back to the two-argument one, which keeps
                            // whatever chance Loot assigns by default.
                            if (lootItem.Chance > 0)
                            {
                                loot = new Loot(CalberixBackend.Instance.ItemData[lootItem.AllItemID], lootItem.Amount, lootItem.Chance);
                            }
                            else
                            {
                                loot = new Loot(CalberixBackend.Instance.ItemData[lootItem.AllItemID], lootItem.Amount);
                            }

                            this._Loots.Add(loot);
                        }

                        // Replaces the list with a new one sorted by ascending chance. OrderBy is
                        // stable, so loots with equal chance keep their record order.
                        _Loots = _Loots.OrderBy(x => x.Chance).ToList();

                        foreach (var growth in monsterSingleton.BattleGrowth)
                        {
                            // Uses the indexer rather than Add, so a repeated growth attribute
                            // keeps the last value listed.
                            _BattleAttributeGrowths[growth.attributeType] = growth.value;
                        }

                        this.ResistDebuff = monsterSingleton.IsResistDebuff;
                        // The debuff exceptions are copied into a new list. The gauge data, by
                        // contrast, shares the record's list reference.
                        this.ResistException = new List<int>(monsterSingleton.DebuffException);
                        this.GaugeDatas = monsterSingleton.BossGaugeDatas;
                        this.CasterAttackParticle = monsterSingleton.CasterAttackParticle;
                        this.RangeAttackParticle = monsterSingleton.RangeAttackParticle;
                        charFound = true;
                    }
                }
            }
        }
        void LoadBaseBattleAttributes()
        {
            // Add throws ArgumentException on an existing key. This only works on the dictionary
            // freshly created in init, before any record values are written.
            this._BaseBattleAttributes.Add(Attribute.STR, 1);
            this._BaseBattleAttributes.Add(Attribute.LUCK, 1);
            this._BaseBattleAttributes.Add(Attribute.INT, 1);
            this._BaseBattleAttributes.Add(Attribute.AGI, 1);
            this._BaseBattleAttributes.Add(Attribute.VIT, 1);
        }

        public void CalculateAttributes()
        {
            //_BattleAttributes is a temp variable, so when changes happen in this object, we need to recalculate the attributes. 
            if (_BattleAttributes != null)
            {
                // Clearing first lets the Add calls below succeed again. That makes this method
                // safe to call repeatedly after base values change.
                this._BattleAttributes.Clear();
            }

            CalculatePrimaryAttributes();
            CalculateSecondaryAttributes();
            AssignHealths();

        }

        void CalculatePrimaryAttributes()
        {
            // Each primary is unboxed as int, so base values stored by the record or formation
            // must be boxed ints for these casts to succeed.
            this._BattleAttributes.Add(Attribute.STR, (int)_BaseBattleAttributes[Attribute.STR]);
            this._BattleAttributes.Add(Attribute.INT, (int)_BaseBattleAttributes[Attribute.INT]);
            this._BattleAttributes.Add(Attribute.AGI, (int)_BaseBattleAttributes[Attribute.AGI]);
            this._BattleAttributes.Add(Attribute.VIT, (int)_BaseBattleAttributes[Attribute.VIT]);
            this._BattleAttributes.Add(Attribute.LUCK, (int)_BaseBattleAttributes[Attribute.LUCK]);

            int totalStats = 0;
            int count = 0;
            foreach (KeyValuePair<Attribute, object> primStats in _BattleAttributes)
            {
                totalStats += (int)primStats.Value;
                count++;
            }
            // Integer division over the five primaries just added. For example, 7, 3, 5, 4, 6
            // gives 25 / 5 = 5, and 1, 1, 1, 1, 2 gives 6 / 5 = 1.
            AverageAttribute = totalStats / count;
        }

        void ReplacePrimaryAttributes()
        {
            // Formation attributes overwrite existing base entries and add any missing ones. They
            // are written into the base table, not the derived one.
            for (int monsterAttributeIndex = 0; monsterAttributeIndex < this.EncForm.EncounterBaseAttributes.Count; monsterAttributeIndex++)
            {
                BattleAttributeTest monsterAttribute = this.EncForm.EncounterBaseAttributes[monsterAttributeIndex];
                if (!_BaseBattleAttributes.ContainsKey(monsterAttribute._Attribute))
                {
                    _BaseBattleAttributes.Add(monsterAttribute._Attribute, monsterAttribute._Value);
                }
                else
                {
                    _BaseBattleAttributes[monsterAttribute._Attribute] = monsterAttribute._Value;
                }
            }
        }

        void ReplaceHealthValue()
        {
            if (!_BattleAttributes.ContainsKey(Attribute.Health))
            {
                // Writes the formation's fixed HP into the derived table, in place of both the
                // modifier and the formula.
                _BattleAttributes.Add(Attribute.Health, this.EncForm.HealthMonster);
            }
            else
            {
                _BattleAttributes[Attribute.Health] = this.EncForm.HealthMonster;
            }
        }

        void CalculateSecondaryAttributes()
        {
            // There are three ways to get HP. The formation can force a value. Otherwise a
            // positive database modifier is truncated to int. Otherwise the formula is evaluated
            // on this encounter, after the primaries are already in the table.
            if (!EncForm.ReplaceHealth)
            {
                int hp = 0;
                if (this._HealthModifier > 0)
                {
                    hp = (int)this._HealthModifier;
                }
                else
                {
                    hp = Formula.CalculateHealth(this);
                }

                _BattleAttributes.Add(Attribute.Health, hp);
            }
            else
            {
                ReplaceHealthValue();
            }
        }

        public int RoundBaseAttributes()
        {
            // Unlike AverageAttribute, this reads the base table and divides as a float before
            // truncating. For example, 1, 1, 1, 1, 2 gives 6 / 5f = 1.2, which becomes 1.
            return (int)(((int)_BaseBattleAttributes[Attribute.STR] + (int)_BaseBattleAttributes[Attribute.AGI] + (int)_BaseBattleAttributes[Attribute.INT] + (int)_BaseBattleAttributes[Attribute.LUCK] + (int)_BaseBattleAttributes[Attribute.VIT]) / 5f);
        }

        /// <summary>
        /// Indexes the derived table directly, so asking for an attribute that was never added
        /// throws KeyNotFoundException. GetSecondaryAtt falls back to 1 instead.
        /// </summary>
        public override int GetAttribute(Attribute attribute)
        {
            //Pure attribute, bonus excluded.
            return (int)_BattleAttributes[attribute];
        }

        /// <summary>
        /// Returns 1 when the attribute is missing.
        /// </summary>
        public override float GetSecondaryAtt(Attribute attribute)
        {
            float percentage = 1f;
            if (_BattleAttributes.ContainsKey(attribute))
            {
                // Convert.ToSingle accepts any convertible boxed number, so int and float entries
                // both read correctly here.
                percentage = System.Convert.ToSingle(_BattleAttributes[attribute]);
            }
            return percentage;
        }

        void AssignHealths()
        {
            //Exceptional, add health component if not been added
            if (this._Health == null)
            {
                // On the first calculation, the Health component is created with the table's HP as
                // its maximum and then filled to that maximum.
                this._Health = this.gameObject.AddComponent<Health>();
                this._Health.Name = "HP";
                this._Health.ChangeMaximumValue((int)_BattleAttributes[Attribute.Health]);
                this._Health.ChangeCurrentValue(_Health.MaxValue);
            }
            // for equipment use
            else
            {
                // On later calls the component already exists. The maximum is set from the
                // component's current value, not re-read from the attribute table.
                _Health.ChangeMaximumValue((int)_Health.Value);
            }
        }

        public override void ReceiveDamage(float damage)
        {
            // Damage goes straight to the Health component. Its Invincible flag and its zero and
            // death events decide the outcome.
            _Health.Decrease(damage);
        }

        public override Health GetHealth()
        {
            return this.Health;
        }

        public override Item GetItem(int id)
        {
            // The id is a slot index in 0–3. An empty slot returns its ItemMaster as it is.
            return _Items[id].ItemMaster;
        }


        public bool UseItem(int index, List<Battler> targets, Battler source)
        {
            bool success = false;
            // Applies the slot's item to every target, without stopping on a failure. The result
            // is true if any single application succeeded.
            for (int i = 0; i < targets.Count; i++)
            {
                if (UseItem(_Items[index].ItemMaster, targets[i], source))
                {
                    success = true;
                }
            }
            return success;
        }

        public override bool UseItem(int index, Battler target, Battler source)
        {
            return UseItem(_Items[index].ItemMaster, target, source);
        }

        bool UseItem(Item itemToUse, Battler target, Battler source)
        {
            bool success = false;
            // Only healing consumables return true. Magic consumables are handed to the item
            // controller and still return false, as do non-consumables.
            if (itemToUse.ItemType == Item.Type.Consumable)
            {
                Consumable consumable = (Consumable)itemToUse;
                if (consumable.ConsumableType == Consumable.ConsumeType.Healing)
                {
                    ConsumableHealing cH = (ConsumableHealing)consumable;

                    for (int healIndex = 0; healIndex < cH.CuredStatuses.Count; healIndex++)
                    {
                        Status healStatus = cH.CuredStatuses[healIndex];
                        // Revival is handled before the healing pass. A Dead cure paired with a
                        // ReviveHealth entry brings the target back first, and any Health entries
                        // then heal the revived target.
                        if (healStatus == Status.Dead)
                        {
                            for (int attributeIndex = 0; attributeIndex < cH.RestoredAttributes.Count; attributeIndex++)
                            {
                                ConsumableHealing.RestoredAttribute restoredAttribute = cH.RestoredAttributes[attributeIndex];
                                if (restoredAttribute._Attribute == Attribute.ReviveHealth)
                                {
                                    // The restore value is a percentage of maximum HP. For
                                    // example, MaxValue 150 with value 30 revives with 45, and the
                                    // popup shows "45". The popup is rounded while Revive receives
                                    // the unrounded float.
                                    int totalHealth = Mathf.RoundToInt(target.Health.MaxValue * (restoredAttribute.Value / 100f));
                                    target.Health.Revive(target.Health.MaxValue * (restoredAttribute.Value / 100f));
                                    target.PopUp(totalHealth.ToString(), 3, false);
                                }
                            }
                        }
                    }

                    for (int attributeIndex = 0; attributeIndex < cH.RestoredAttributes.Count; attributeIndex++)
                    {
                        ConsumableHealing.RestoredAttribute restoredAttribute = cH.RestoredAttributes[attributeIndex];
                        if (restoredAttribute._Attribute == Attribute.Health)
                        {
                            int totalHealth = Mathf.RoundToInt(target.Health.MaxValue * (restoredAttribute.Value / 100f));
                            // This is percentage healing again. For example, MaxValue 200 with
                            // value 25 passes 50 to Increase. Health.Increase does nothing on a
                            // target that is still marked dead.
                            target.Health.Increase(target.Health.MaxValue * (restoredAttribute.Value / 100f));
                            target.PopUp(totalHealth.ToString(), 3, false);
                        }
                    }
                    success = true;
                }
                else if (consumable.ConsumableType == Consumable.ConsumeType.Magic)
                {
                    ConsumableMagic cM = (ConsumableMagic)consumable;
                    ItemController._Instance.InitItem(cM, target, source);
                }
            }
            return success;
        }
        #endregion
        public override Magic GetMagic(int id)
        {
            if (this._Magics != null)
            {
                // Matches a preset by its _ID. Null is returned both when there are no presets and
                // when no preset matches.
                CharacterMagicPreset cmp = this._Magics.MagicPresets.Find(x => x._ID == id);
                if (cmp != null)
                {
                    return this._Magics.MagicPresets.Find(x => x._ID == id).MagicPreset;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        #region skills

        public override OffensiveBattleSkill GetOffensiveSkill(int id)
        {
            if (this._Skills.Count > 0)
            {
                // List.Find returns null when no skill has this command value.
                return this._Skills.Find(x => x.CommandValue == id);
            }

            return null;
        }

        public override OffensiveBattleSkill GetOffensiveSkillByIndex(int index)
        {
            // Returns null for an index past the end instead of throwing.
            if (this._Skills.Count > index)
            {
                return this._Skills[index];
            }

            return null;
        }
        #endregion
        public void RetrieveLoots(float lootBonus, ref List<VectorStringInteger> retrievedlLoots)
        {
            // Works on a copy, so removing the guaranteed drops below leaves the encounter's Loots
            // list unchanged.
            List<Loot> bossDrop = new List<Loot>(this.Loots);

            // Boss-only items and anything with chance exactly 100 are always awarded, outside the
            // random roll.
            List<Loot> bossItems = bossDrop.FindAll(x => x.ItemLoot.RareType == Item.Rarity.BossOnly || x.Chance == 100f);

            if (bossItems != null)
            {
                int count = 0;
                while (count < bossItems.Count)
                {
                    PartyManager.Instance.Inventory.AddItems(bossItems[count].ItemLoot, bossItems[count].Amount);
                    // Results are merged by display name. A name already in retrievedlLoots has
                    // its count increased instead of getting a second entry.
                    VectorStringInteger previousLoot = retrievedlLoots.Find(existLoots => existLoots.x == bossItems[count].ItemLoot.GetName());
                    int currentAmount = bossItems[count].Amount;
                    if (previousLoot != null)
                    {
                        previousLoot.y += currentAmount;
                    }
                    else
                    {
                        retrievedlLoots.Add(new VectorStringInteger(bossItems[count].ItemLoot.GetName(),
                            currentAmount));
                    }
                    // Removes each guaranteed drop so it cannot also be picked in the weighted
                    // roll.
                    bossDrop.Remove(bossItems[count]);
                    count++;
                }
            }

            RngCandidates candidates = new RngCandidates();

            // Each remaining loot gets its chance plus lootBonus, and a null "no drop" entry gets
            // the sum of the raw chances. For example, chances 10 and 30 with bonus 5 add values
            // 15, 35 and 40.
            float totalChance = 0;
            foreach (Loot loot in bossDrop)
            {
                totalChance += loot.Chance;
                candidates.Add(
                    new RngCandidate(loot,loot.Chance + lootBonus));
            }
            candidates.Add(new RngCandidate(null, totalChance));

            // Rolls LootTries times. The same loot can appear more than once in the result and is
            // then added and counted once per appearance.
            List<object> choosenloot = candidates.Execute((int)Formula.LootTries);

            foreach (object obj in choosenloot)
            {
                // A null pick stands for no drop and is skipped.
                if (obj == null) continue;
                Loot loot = (Loot)obj;
                PartyManager.Instance.Inventory.AddItems(loot.ItemLoot, loot.Amount);
                VectorStringInteger previousLoot = retrievedlLoots.Find(existLoots => existLoots.x == loot.ItemLoot.GetName());
                int currentAmount = loot.Amount;
                if (previousLoot != null)
                {
                    previousLoot.y += currentAmount;
                }
                else
                {
                    retrievedlLoots.Add(new VectorStringInteger(loot.ItemLoot.GetName(),
                        currentAmount));
                }
            }
        }

        public Item StealLoot(TimedHitState hitState)
        {

            bool haveRareLoot = false;
            bool haveVeryRareLoot = false;
            // Records which rare tiers this encounter carries. Those flags choose which rarity
            // table the steal uses.
            for (int i = 0; i < Loots.Count; i++)
            {
                if (Loots[i].ItemLoot.RareType == Item.Rarity.Rare)
                {
                    haveRareLoot = true;
                }

                if (Loots[i].ItemLoot.RareType == Item.Rarity.VeryRare)
                {
                    haveVeryRareLoot = true;
                }
            }
            float successChance;
            // Hit quality sets the steal success chance: Perfect 100, Good 70, anything else 20.
            if (hitState == TimedHitState.Perfect)
            {
                successChance = 100f;
            }
            else if (hitState == TimedHitState.Good)
            {
                successChance = 70f;
            }
            else
            {
                successChance = 20f;
            }
            // A roll between 1 and 100 must fall below the success chance. A miss returns null
            // without adding anything.
            if (CalberixUtility.Random(1f, 100f) < successChance)
            {
                Item.Rarity lootrarity;

                // The rarity tables widen with the loot on offer. With very rare loot present, all
                // four rarities can be picked. With rare loot, three can. Otherwise only Uncommon
                // and Common.
                if (haveVeryRareLoot)
                {
                    float veryRareChance;
                    float rareChance;
                    float uncommonChance;
                    float commonChance;
                    if (hitState == TimedHitState.Perfect)
                    {
                        // Under a Perfect hit, the four very-rare-table values are 30, 30, 10 and
                        // 10. They do not sum to 100, so their weight is relative to one another.
                        veryRareChance = 30f;
                        rareChance = 30f;
                        uncommonChance = 10f;
                        commonChance = 10f;
                    }
                    else if (hitState == TimedHitState.Good)
                    {
                        veryRareChance = 5f;
                        rareChance = 5f;
                        uncommonChance = 30f;
                        commonChance = 60f;
                    }
                    else
                    {
                        veryRareChance = 5f;
                        rareChance = 5f;
                        uncommonChance = 20f;
                        commonChance = 70f;
                    }

                    RngCandidates candidates = new RngCandidates();
                    candidates.Add(new RngCandidate(
                        Item.Rarity.VeryRare, veryRareChance));
                    candidates.Add(new RngCandidate(
                    Item.Rarity.Rare, rareChance));
                    candidates.Add(new RngCandidate(
                    Item.Rarity.Uncommon, uncommonChance));
                    candidates.Add(new RngCandidate(
                    Item.Rarity.Common, commonChance));

                    // Exactly one rarity is drawn, and the boxed pick is unboxed through int back
                    // to Item.Rarity.
                    List<object> chosenRarity = candidates.Execute(1);

                    lootrarity = (Item.Rarity)(int)chosenRarity[0];
                }
                else if (haveRareLoot)
                {
                    float rareChance;
                    float uncommonChance;
                    float commonChance;
                    if (hitState == TimedHitState.Perfect)
                    {
                        rareChance = 50f;
                        uncommonChance = 40f;
                        commonChance = 10f;
                    }
                    else if (hitState == TimedHitState.Good)
                    {
                        rareChance = 10f;
                        uncommonChance = 30f;
                        commonChance = 60f;
                    }
                    else
                    {
                        rareChance = 10f;
                        uncommonChance = 20f;
                        commonChance = 70f;
                    }

                    RngCandidates candidates = new RngCandidates();
                    candidates.Add(new RngCandidate(
                        Item.Rarity.Rare, rareChance));
                    candidates.Add(new RngCandidate(
                    Item.Rarity.Uncommon, uncommonChance));
                    candidates.Add(new RngCandidate(
                    Item.Rarity.Common, commonChance));

                    List<object> chosenRarity = candidates.Execute(1);

                    lootrarity = (Item.Rarity)(int)chosenRarity[0];
                }

                else
                {
                    float uncommonChance;
                    float commonChance;
                    if (hitState == TimedHitState.Perfect)
                    {
                        uncommonChance = 70f;
                        commonChance = 30f;
                    }
                    else if (hitState == TimedHitState.Good)
                    {
                        uncommonChance = 35f;
                        commonChance = 65f;
                    }
                    else
                    {
                        uncommonChance = 30f;
                        commonChance = 70f;
                    }

                    RngCandidates candidates = new RngCandidates();
                    candidates.Add(new RngCandidate(
                    Item.Rarity.Uncommon, uncommonChance));
                    candidates.Add(new RngCandidate(
                    Item.Rarity.Common, commonChance));

                    List<object> chosenRarity = candidates.Execute(1);

                    lootrarity = (Item.Rarity)(int)chosenRarity[0];
                }

                // After the rarity is chosen, only loot of that rarity is eligible. If none
                // exists, the steal returns null even though the roll succeeded. For example,
                // picking Uncommon when the encounter only carries Common and Rare loot yields
                // nothing.
                List<Loot> rarityLoots = new List<Loot>();
                for (int i = 0; i < Loots.Count; i++)
                {
                    if (Loots[i].ItemLoot.RareType == lootrarity)
                    {
                        rarityLoots.Add(Loots[i]);
                    }
                }
                Item itemLoot = null;
                if (rarityLoots.Count > 0)
                {
                    // Exactly one unit is added to the inventory, whatever Amount the loot entry
                    // carries.
                    itemLoot = rarityLoots[CalberixUtility.Random(0, rarityLoots.Count)].ItemLoot;
                    PartyManager.Instance.Inventory.AddItems(itemLoot, 1);

                }
                return itemLoot;
            }
            return null;
        }

    }
}
