using System;

namespace Calberix.core
{
    /// <summary>
    /// One party member in a saved game (and the seed a new recruit is created from): who it is,
    /// its level, points, types as ints, health, gauge, experience, model set, class level,
    /// equipment and whether it is in the active party.
    /// </summary>
    [Serializable]
    public class CharacterModel
    {
        public string ID;
        public string Name;
        public int Level;
        public int ATP;
        public int AttackType;
        public int WeaponType;
        public int ArmorType;
        public float health;
        public int gauge;
        public int Experience;
        public int Model;
        public int ClassLevel;
        public string EquipmentID;
        public bool Active;
        public bool IsActive { get { return Active; } }
        /// <summary>
        /// How a limiter weapon performed (LimiterWeapon.SetPerform).
        /// </summary>
        public LimiterModel Limiter;
        public CharacterStats stats = new CharacterStats();
        /// <summary>
        /// The row (y) of the player's cell in the formation.
        /// </summary>
        public int PlayerFormationPosY;
        public float DischargeTime;

        public CharacterModel()
        {
            ID = string.Empty;
            Name = string.Empty;
            EquipmentID = string.Empty;
            Active = true;
        }

        public CharacterModel(string id, string name, int level, int atp, int attackType, int weaponType, int armorType,
            float health, int gauge, int experience, int model, int classLevel, string equipmentID, bool active)
        {
            ID = id;
            Name = name;
            Level = level;
            ATP = atp;
            AttackType = attackType;
            WeaponType = weaponType;
            ArmorType = armorType;
            this.health = health;
            this.gauge = gauge;
            Experience = experience;
            Model = model;
            ClassLevel = classLevel;
            EquipmentID = equipmentID;
            Active = active;
        }

        /// <summary>
        /// Keeps what a loaded game hands back to the member beside the values above: its max
        /// attributes, its gauge's discharge time, its limiter weapon's perform and its row.
        /// </summary>
        public void KeepBattleData(MainCharacter character, BattleFormations formations)
        {
            stats.MaxAttribute = (int[])character.MaxAttributes.Clone();
            DischargeTime = character.DischargeTime;
            LimiterWeapon limiter = character.GetWeapon() as LimiterWeapon;
            if (limiter != null)
            {
                Limiter = new LimiterModel { x = limiter.Perform.x, y = limiter.Perform.y, z = limiter.Perform.z };
            }
            BattleFormation cell = formations.Formations.Find(x => x.Character == character);
            if (cell != null)
            {
                PlayerFormationPosY = (int)cell.Position.y;
            }
        }
    }

    /// <summary>
    /// A member's max attributes, one an Attribute.
    /// </summary>
    [Serializable]
    public class CharacterStats
    {
        public int[] MaxAttribute = new int[(int)Attribute.COUNT];
    }

    /// <summary>
    /// A limiter weapon's perform, as three floats the save can keep.
    /// </summary>
    [Serializable]
    public struct LimiterModel
    {
        public float x, y, z;
    }
}
