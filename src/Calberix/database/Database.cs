/*
 * Holds the game's data tables as serialized references grouped by header, plus runtime-only
 * containers that LoadSavedGame fills from a SaveData. A load writes the save's items into row 0
 * of the inventory table and keeps the row it replaced; NewGame puts that row back. SetItem
 * changes the inventory table itself, so every reader of row 0 sees the loaded items until NewGame
 * runs. A fresh game started after a load therefore needs NewGame first.
 */
using System.Collections.Generic;
using Calberix.core;
using UnityEngine;

namespace Calberix.database
{
    /// <summary>
    /// The game's one data asset: it holds every table the game reads through
    /// CalberixBackend.Instance.CalberixDatabase. Each field is a list asset of its own.
    /// </summary>
    public class Database : ScriptableObject
    {
        [Header("Characters")]
        public PartyDatabase PartyData;
        public CharacterLevelDatabase CharacterLevelData;
        public CharacterModelPathDatabase CharacterModelDatabase;
        public AttributePointDatabase AttributePointData;
        public AttributeLanguageDatabase AttributeLanguageDatabase;

        [Header("Encounters")]
        public EncounterDatabase EncounterData;
        public EncounterPartyDatabase EncounterPartyData;
        public LootChanceDatabase lootChanceData;

        [Header("Battle")]
        public MagicDatabase MagicData;
        public NormalSkillDatabase NormalSkillData;
        public OffenseSkillDatabase OffensiveSkillData;
        public DefensiveSkillDatabase DefensiveSkillData;
        public GuardBuffDatabase GuardBuffData;
        public BuffDatabase BuffData;
        public BattleEffectDatabase BattleEffectData;
        public ElementCircleDatabase ElementCircleData;
        public WeaponCircleDatabase WeaponCircleData;
        public BattlerWeaponCalculationDatabase WeaponCalculationData;
        public BattlerArmorCalculationDatabase ArmorCalculationData;
        public ConstantPercentageValueDatabase constantValueFormula;

        [Header("Items")]
        public ConsumableHealingsDatabase ConsumableHealingItemData;
        public ConsumableItemAttributeDatabase ConsumableItemAttributeData;
        public MaterialItemDatabase MaterialItemData;
        public MagicItemDatabase MagicItemData;
        public KeyDatabase KeyData;
        public EquipmentsDatabase EquipmentDatabase;
        public InventoryDatabase inventoryData;
        public BluePrintDatabase BlueprintData;
        public ShopModelDatabase ShopModelData;
        public MerchantLevelDatabase MerchantLevelDatabase;
        public TreasureChestDatabase TreasureChestDatabase;

        [Header("World")]
        public StoryDatabase storyData;
        public FastTravelDatabase FastTravelDatabase;
        public InnDatabase InnDatabase;
        public SpriteDatabase AreaSpriteDatabase;
        /// <summary>
        /// These arrays start empty rather than null, so loops over a fresh asset do not fail.
        /// </summary>
        public ResourcesData[] ResourcesDatabase = new ResourcesData[0];
        public CameraQualityPresetData[] AreaCameraPreset = new CameraQualityPresetData[0];

        [Header("Minigames")]
        public TournamentDatabase TournamentDatabase;
        public SkirmishDatabase SkirmishDatabase;
        public FencingParticipantStatusDatabase FencingParticipantDatabase;
        public MiniGameDatabase MiniGameLeaderboard;
        public MiniGameRewardDatabase MiniGameRewardDatabase;
        public MiniGameScoreDatabase MiniGameScoreDatabase;

        [Header("Interface")]
        public LanguageDatabase LanguageDatabase;
        public SpriteDatabase SpriteData;
        public KeyCodeDatabase KeyCodeData;
        public TutorialStepsDatabase TutorialData;

        [Header("Backers")]
        public KickstarterMemberDatabase KickstarterMemberDatabase;
        public KickstarterTierDatabase KickstarterTierDatabase;
        public KickstarterRewardDatabase KickstarterRewardDatabase;

        // The loaded game (LoadSavedGame), which PartyManager.DeserializeFromSave reads.
        [System.NonSerialized] public CharStatData charStatData = new CharStatData();
        /// <summary>
        /// Unity never writes NonSerialized fields into the asset, so each session starts from
        /// these initializers until a game is loaded.
        /// </summary>
        [System.NonSerialized] public WorldStateData worldStateData = new WorldStateData();
        [System.NonSerialized] public QuestData questData = new QuestData();
        [System.NonSerialized] public BattleFormationData battleFormationData = new BattleFormationData();
        [System.NonSerialized] public StoryProgression storyProgress = new StoryProgression();
        [System.NonSerialized] public WorldInfoData worldInfoData = new WorldInfoData();
        [System.NonSerialized] public TutorialSeenData Tutorial = new TutorialSeenData();
        [System.NonSerialized] public BluePrintUnlocks BluePrints = new BluePrintUnlocks();
        [System.NonSerialized] public CalberixAchivementClient AchievementData = new CalberixAchivementClient(false);

        // The new game's first inventory row, while a loaded game's items stand in its place.
        [System.NonSerialized] InventoryModel _NewGameInventory;

        /// <summary>
        /// Hands the game CalberixBackend.LoadGame read to the tables above. A loaded game starts in
        /// phase 1, where the world resumes at the saved position (AreaController.StartWorldRoutine).
        /// Its items stand in the inventory table's first row (NewGame puts the new game's back), and
        /// its formation cells, numbered in their order, in battleFormationData.
        /// </summary>
        public void LoadSavedGame(SaveData save)
        {
            // The row is captured only while none is held, so loading twice without NewGame keeps
            // the original new-game row, not the first save's items.
            if (_NewGameInventory == null)
                _NewGameInventory = inventoryData.Get(0);
            // A new model is built, so row 0 gets a fresh object instead of edits to the held
            // new-game row.
            InventoryModel inventory = new InventoryModel();
            // Each saved item becomes one entry with the same id and stack, in save order;
            // duplicate ids stay as separate entries.
            foreach (ItemModel item in save.InventoryItems)
                inventory.item.Add(new InventoryModel.ItemID() { AllItemID = item.ItemId, Stack = item.Stack });
            inventoryData.SetItem(0, inventory);
            charStatData.Characters = save.MainCharacters;
            // The world state list is rebuilt with exactly one entry: the map number is always 1
            // and the gold comes from the save.
            worldStateData.WorldStates = new List<WorldStateModel>() { new WorldStateModel() {
                gameArea = save.State.gameArea, gameSubArea = save.State.gameSubArea, gamePortal = save.State.gamePortal,
                gameEp = save.State.currChapter, gameMapNo = 1, gold = save.State.currGold } };
            // Quest progress likewise becomes a list with one entry.
            questData.Quests = new List<QuestModel>() { new QuestModel(save.QuestProgress, save.TaskProgress) };
            // Each saved cell's X and Y become that formation's Vector2 position.
            battleFormationData.BattleFormations = save.BattleFormations.ConvertAll(x => new BattleFormationModel(x.CharacterID, new Vector2(x.X, x.Y)));
            // Index is set afterwards from the list position, so the third saved cell gets Index
            // 2.
            for (int i = 0; i < battleFormationData.BattleFormations.Count; i++)
                battleFormationData.BattleFormations[i].Index = i;
            battleFormationData.StoredFormations = save.StoredFormations;
            storyProgress = save.StoryProgressions;
            // Only the first world-info row changes, and Get(0) must exist.
            worldInfoData.Get(0).Attributes = save.WorldInfo.LatestFacts;
            // Tutorials start from a new dictionary. Every tutorial in the table is set to false,
            // then every name in the save is set to true, including names the table lacks.
            Tutorial.TutorialSeen = new Dictionary<string, bool>();
            for (int i = 0; i < TutorialData.Count; i++)
                Tutorial.TutorialSeen[TutorialData.Get(i).Name] = false;
            foreach (string tutorial in save.TutorialCompleted)
                Tutorial.TutorialSeen[tutorial] = true;
            // Only the ids of the unlocked blueprints are kept.
            BluePrints.UnlockedBlueprintID = save.UnlockedBlueprints.ConvertAll(x => x.ID);
            AchievementData = save.AchievementData;
        }

        /// <summary>
        /// Puts the new game's first inventory row back where a loaded game's items stood.
        /// </summary>
        public void NewGame()
        {
            // When no game was loaded, nothing is held and row 0 is left as it is.
            if (_NewGameInventory != null)
                inventoryData.SetItem(0, _NewGameInventory);
            // Clearing the field lets the next load capture row 0 again.
            _NewGameInventory = null;
        }
    }
}
