using System.Collections.Generic;
using Calberix.core;

namespace Calberix.database
{
    /// <summary>
    /// The loaded game's characters, as the save keeps them (SaveData.MainCharacters).
    /// </summary>
    public class CharStatData
    {
        public List<CharacterModel> Characters = new List<CharacterModel>();

        /// <summary>
        /// Fills character with the loaded values of the character with this ID; an ID the table
        /// does not hold leaves it as it is.
        /// </summary>
        public void GetCharacter(CharacterModel character, string id)
        {
            CharacterModel saved = Characters.Find(x => x.ID == id);
            if (saved == null || saved == character)
                return;
            character.ID = saved.ID;
            character.Name = saved.Name;
            character.Level = saved.Level;
            character.ATP = saved.ATP;
            character.AttackType = saved.AttackType;
            character.WeaponType = saved.WeaponType;
            character.ArmorType = saved.ArmorType;
            character.health = saved.health;
            character.gauge = saved.gauge;
            character.Experience = saved.Experience;
            character.Model = saved.Model;
            character.ClassLevel = saved.ClassLevel;
            character.EquipmentID = saved.EquipmentID;
            character.Active = saved.Active;
        }
    }

    /// <summary>
    /// Where the loaded game stands: area, sub-area, portal, episode (chapter), the phase the world
    /// starts in and gold.
    /// </summary>
    public class WorldStateModel
    {
        public string gameArea;
        public string gameSubArea;
        public string gamePortal;
        public int gameEp;
        public int gameMapNo;
        public int gold;
    }

    public class WorldStateData
    {
        public List<WorldStateModel> WorldStates = new List<WorldStateModel>();
    }

    /// <summary>
    /// A loaded game's quests and the tasks within them, as QuestManager.InitDataQuest takes them.
    /// </summary>
    public class QuestModel
    {
        public List<SavedQuest> QuestDatas;
        public List<SavedTask> BranchingQC;

        public QuestModel(List<SavedQuest> quests, List<SavedTask> tasks)
        {
            QuestDatas = quests;
            BranchingQC = tasks;
        }
    }

    public class QuestData
    {
        public List<QuestModel> Quests = new List<QuestModel>();
    }

    /// <summary>
    /// The loaded game's formation cells and its stored formation.
    /// </summary>
    public class BattleFormationData
    {
        public List<BattleFormationModel> BattleFormations = new List<BattleFormationModel>();
        public List<BattleFormationModel> StoredFormations = new List<BattleFormationModel>();
    }

    /// <summary>
    /// The loaded game's world facts.
    /// </summary>
    public class WorldInfoAttributes
    {
        public List<Fact> Attributes = new List<Fact>();
    }

    public class WorldInfoData
    {
        List<WorldInfoAttributes> _Rows = new List<WorldInfoAttributes>() { new WorldInfoAttributes() };

        public WorldInfoAttributes Get(int index)
        {
            return _Rows[index];
        }
    }

    /// <summary>
    /// Each tutorial by name, and whether the loaded game has seen it.
    /// </summary>
    public class TutorialSeenData
    {
        public Dictionary<string, bool> TutorialSeen = new Dictionary<string, bool>();
    }

    public class BluePrintUnlocks
    {
        public List<string> UnlockedBlueprintID = new List<string>();
    }
}
