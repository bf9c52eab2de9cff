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
        /// How a limiter weapon performed (LimiterWeapon.SetPerform); the save file does not keep it.
        /// </summary>
        [NonSerialized] public UnityEngine.Vector3 Limiter;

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
    }
}
