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
    }
}
