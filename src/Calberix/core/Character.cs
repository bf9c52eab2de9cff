/*
 * Defines a Unity component base class for battle characters whose virtual members return neutral
 * defaults: null equipment, zero attributes, false for item use and buff calls, fresh empty
 * objects for lookups, and 1 for growth. Derived classes override what they support, so a call
 * through a Character gets these defaults for anything left alone. The display name comes from the
 * backend's language data. Three flags for flying, anti-magic and anti-physical are kept in
 * private fields behind plain properties.
 */
using UnityEngine;

using Calberix.battle;

namespace Calberix.core
{
    public class Character : MonoBehaviour
    {
        public const int MaxLevel = 99;

        public string _ID;

        public string _Name;

        public int _Type;

        public string RangeAttackParticle;
        public string CasterAttackParticle;

        private bool _IsFlying;
        private bool _IsAntiMagic;
        private bool _IsAntiPhysical;

        public enum CharacterType
        {
            Main,
            Encounter
        }

        public Character()
        {

        }

        /// <summary>
        /// Callers must handle null here, since the base class has no weapon; Armor and Equipment
        /// follow the same rule.
        /// </summary>
        public virtual Weapon Weapon()
        {
            return null;
        }

        public virtual Armor Armor()
        {
            return null;
        }

        public virtual Equipments Equipment()
        {
            return null;
        }

        public virtual void ReceiveDamage(float damage)
        {
        }

        public virtual int GetAttribute(Attribute attribute)
        {
            return 0;
        }

        public virtual float GetSecondaryAtt(Attribute attribute)
        {
            return 0;
        }

        public virtual bool UseItem(int index, Battler target, Battler source)
        {
            return false;
        }

        public virtual bool AddDeBuff()
        {
            return false;
        }

        public virtual bool AddBuff()
        {
            return false;
        }

        /// <summary>
        /// Each lookup below returns a new default object instead of null, whatever id or index is
        /// passed, so callers get a fresh instance on every call.
        /// </summary>
        public virtual Health GetHealth()
        {
            return new Health();
        }

        public virtual Magic GetMagic(int id)
        {
            return new Magic();
        }

        public virtual Item GetItem(int id)
        {
            return new Item();
        }

        public virtual DefensiveBattleSkill GetDefensiveBuff(int id)
        {
            return new DefensiveBattleSkill();
        }

        public virtual OffensiveBattleSkill GetOffensiveSkill(int id)
        {
            return new OffensiveBattleSkill();
        }

        public virtual OffensiveBattleSkill GetOffensiveSkillByIndex(int index)
        {
            return new OffensiveBattleSkill();
        }

        public virtual NormalSkill GetNormalSkill(int id)
        {
            return new NormalSkill();
        }

        public string GetName()
        {
            // _Name is passed as a language key, so the returned text is whatever the backend maps
            // that key to, not _Name itself.
            return CalberixBackend.Instance.GetLanguageData(_Name, true);
        }

        public virtual float GetGrowth(GrowthAttribute attributeType)
        {
            return 1f;
        }

        public bool IsFlying
        {
            get
            {
                return _IsFlying;
            }
            set
            {
                _IsFlying = value;
            }
        }

        public bool IsAntiMagic
        {
            get
            {
                return _IsAntiMagic;
            }
            set
            {
                _IsAntiMagic = value;
            }
        }

        public bool IsAntiPhysical
        {
            get
            {
                return _IsAntiPhysical;
            }
            set
            {
                _IsAntiPhysical = value;
            }
        }
    }
}
