/*
 * Holds the whole saved game state as serializable fields: characters with their learned magic and
 * skills, attributes, elements, commands, items and formations, plus inventory, storage,
 * blueprints, story and world progress, quests, tasks, tutorials, mini games, achievements and
 * rewards. Clear gives every field a new empty instance or zero, so lists fetched from this object
 * before Clear no longer belong to it.
 */
using System;
using System.Collections.Generic;
using Calberix.core;

[System.Serializable]
public class SaveData
{
    public List<CharacterModel> MainCharacters = new List<CharacterModel>();


    public List<SavedMagic> ForceLearnedMagic = new List<SavedMagic>();
    public List<SavedSkill> ForceLearnedSkill = new List<SavedSkill>();
    public List<BattleAttribute> MainCharacterBattleAttributes = new List<BattleAttribute>();
    public List<ElementModel> MainCharacterElements = new List<ElementModel>();
    public List<CommandData> MainCharacterCommands = new List<CommandData>();
    public List<CharacterItemModel> MainCharacterItems = new List<CharacterItemModel>();
    public List<BattleFormationModel> BattleFormations = new List<BattleFormationModel>();
    public List<BattleFormationModel> StoredFormations = new List<BattleFormationModel>();

    public List<ItemModel> InventoryItems = new List<ItemModel>();
    public List<ItemModel> StorageItems = new List<ItemModel>();
    public List<BluePrint> UnlockedBlueprints = new List<BluePrint>();


    /// <summary>
    /// Starts null here, while Clear assigns a new StoryProgression, so code reading a freshly
    /// built SaveData must handle null.
    /// </summary>
    public StoryProgression StoryProgressions = null;
    /// <summary>
    /// Three empty strings and three zeros, the same value Clear restores.
    /// </summary>
    public WorldState State = new WorldState(string.Empty, string.Empty, string.Empty, 0, 0, 0);
    public int TotalEXP = 0;

    public WorldInfoModel WorldInfo = new WorldInfoModel();
    public List<SavedQuest> QuestProgress = new List<SavedQuest>();
    public List<SavedTask> TaskProgress = new List<SavedTask>();

    public List<string> TutorialCompleted = new List<string>();
    public List<MiniGameData> MiniGameData = new List<MiniGameData>();
    public CalberixAchivementClient AchievementData = new CalberixAchivementClient(false);
    public List<string> BackerReward = new List<string>();//Reward yang pernah diambil oleh backer

    public void Clear()
    {
        MainCharacters = new List<CharacterModel>();


        ForceLearnedMagic = new List<SavedMagic>();
        ForceLearnedSkill = new List<SavedSkill>();
        MainCharacterBattleAttributes = new List<BattleAttribute>();
        MainCharacterElements = new List<ElementModel>();
        MainCharacterCommands = new List<CommandData>();
        BattleFormations = new List<BattleFormationModel>();
        StoredFormations = new List<BattleFormationModel>();
        InventoryItems = new List<ItemModel>();
        StorageItems = new List<ItemModel>();
        UnlockedBlueprints = new List<BluePrint>();

        MainCharacterItems = new List<CharacterItemModel>();
        StoryProgressions = new StoryProgression();
        State = new WorldState(string.Empty, string.Empty, string.Empty, 0, 0, 0);
        TotalEXP = 0;
        WorldInfo = new WorldInfoModel();
        QuestProgress = new List<SavedQuest>();
        TaskProgress = new List<SavedTask>();
        TutorialCompleted = new List<string>();
        MiniGameData = new List<MiniGameData>();
        // Carries the old client's Active flag into the new one, while the rest of the achievement
        // data starts over.
        AchievementData = new CalberixAchivementClient(AchievementData.Active);
        BackerReward = new List<string>();
    }
}
