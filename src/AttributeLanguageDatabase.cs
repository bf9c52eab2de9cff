/*
 * Declares one concrete database class per record type by closing the generic ScriptableDatabase
 * over that type, so each kind of game data is reached through its own non-generic class. None of
 * these classes adds fields or methods, so all storage and lookup behavior comes from
 * ScriptableDatabase and only the element type differs between them. The usings bring in the
 * namespaces that hold the element types, such as Calberix.War for the war-mode records. Several
 * element types appear later in this document, and their constructor rules carry over to what
 * these databases hold.
 */
using UnityEngine;
using Calberix.core;
using Calberix.database;
using Calberix.War;

public class AttributeLanguageDatabase : ScriptableDatabase<AttributeLanguage> {	
}

public class AttributePointDatabase : ScriptableDatabase<AttributePoint> {	
}

public class BattleEffectDatabase : ScriptableDatabase<BattleEffect> {	
}

public class BattlerArmorCalculationDatabase : ScriptableDatabase<ArmorCalculationModel> {	
}

public class BattlerWeaponCalculationDatabase : ScriptableDatabase<WeaponCalculationModel> {	
}

public class BluePrintDatabase : ScriptableDatabase<BluePrint> {	
}

public class BuffDatabase : ScriptableDatabase<Buff> {	
}

public class CharacterDatabase : ScriptableDatabase<CharacterDatamodelTest> {	
}

public class CharacterLevelDatabase : ScriptableDatabase<CharacterLevel> {	
}

public class CharacterModelPathDatabase : ScriptableDatabase<CharacterModelPath> {	
}

public class ConstantPercentageValueDatabase : ScriptableDatabase<ConstantPercentageValueDataModel> {	
}

public class ConsumableHealingsDatabase : ScriptableDatabase<ConsumableHealing> {	
}

public class ConsumableItemAttributeDatabase : ScriptableDatabase<ConsumableAttribute> {	
}

public class ConsumableMiscDatabase : ScriptableDatabase<ConsumableMisc> {	
}

public class ElementCircleDatabase : ScriptableDatabase<ElementCircle> {	
}

public class EncounterDatabase : ScriptableDatabase<EncounterDataModel> {	
}

public class EncounterGrowthDatabase : ScriptableDatabase<EncounterGrowth> {	
}

public class EncounterPartyDatabase : ScriptableDatabase<EncounterPartyDataModelTest> {	
}

public class EquipmentsDatabase : ScriptableDatabase<EquipmentDataModel> {	
}

public class FastTravelDatabase : ScriptableDatabase<FastTravelDataModel> {	
}

public class FencingParticipantStatusDatabase : ScriptableDatabase<FencingParticipantStatusData> {	
}

public class FormulaDatabase : ScriptableDatabase<FormulaDataModel> {	
}

public class InnDatabase : ScriptableDatabase<InnData> {	
}

public class InventoryDatabase : ScriptableDatabase<InventoryModel> {	
}

public class KeyCodeDatabase : ScriptableDatabase<KeyCodeTranslate> {	
}

public class KeyDatabase : ScriptableDatabase<Key> {	
}

public class KickstarterMemberDatabase : ScriptableDatabase<KickstarterMember> {	
}

public class KickstarterRewardDatabase : ScriptableDatabase<KickstarterReward> {	
}

public class KickstarterTierDatabase : ScriptableDatabase<KickstarterTier> {	
}

public class LanguageDatabase : ScriptableDatabase<LanguageData> {	
}

public class LootChanceDatabase : ScriptableDatabase<LootChanceDataModel> {	
}

public class MagicDatabase : ScriptableDatabase<Magic> {	
}

public class MagicItemDatabase : ScriptableDatabase<ConsumableMagic> {	
}

public class MaterialItemDatabase : ScriptableDatabase<CraftingMaterial> {	
}

public class MerchantLevelDatabase : ScriptableDatabase<MerchantLevel> {	
}

public class MiniGameDatabase : ScriptableDatabase<MiniGameData> {	
}

public class MiniGameRewardDatabase : ScriptableDatabase<MiniGameReward> {	
}

public class MiniGameScoreDatabase : ScriptableDatabase<MiniGameScoreModel> {	
}

public class PartyDatabase : ScriptableDatabase<PartyDataModelTest> {	
}

public class QuestDatabase : ScriptableDatabase<Quest> {	
}

public class RulesDatabase : ScriptableDatabase<Rule> {	
}

public class SaveGameDatabase : ScriptableDatabase<SaveGameDataModel> {	
}

public class ShopModelDatabase : ScriptableDatabase<ShopDataModelTest> {	
}

public class CombinationSkillDatabase : ScriptableDatabase<CombinationSkill> {	
}

public class DefensiveSkillDatabase : ScriptableDatabase<DefensiveBattleSkill> {	
}

public class GuardBuffDatabase : ScriptableDatabase<GuardBuff> {	
}

public class NormalSkillDatabase : ScriptableDatabase<NormalSkill> {	
}

public class OffenseSkillDatabase : ScriptableDatabase<OffensiveBattleSkill> {	
}

public class SkirmishDatabase : ScriptableDatabase<SkirmishDataModel> {	
}

public class SpriteDatabase : ScriptableDatabase<SpriteDataModel> {	
}

public class StoryDatabase : ScriptableDatabase<StoryData> {	
}

public class TournamentDatabase : ScriptableDatabase<Tournament> {	
}

/// <summary>
/// Entries are TreasureChestModel records, each an ID with a list of TreasureChest item and amount
/// pairs.
/// </summary>
public class TreasureChestDatabase : ScriptableDatabase<TreasureChestModel> {	
}

public class TutorialStepsDatabase : ScriptableDatabase<TutorialSteps> {	
}

/// <summary>
/// Each WarArcanaDataModel entry carries its own list of WarArcanaEffect items, the same type that
/// WarArcanaEffectDatabase stores on its own.
/// </summary>
public class WarArcanaDataModelDatabase : ScriptableDatabase<WarArcanaDataModel> {	
}

/// <summary>
/// Entries are WarArcanaEffect values; the WarArcanaEffect copy constructor reuses the source's
/// AppliedBuff object instead of creating a new WarBuff, so effects copied this way share one buff.
/// </summary>
public class WarArcanaEffectDatabase : ScriptableDatabase<WarArcanaEffect> {	
}

/// <summary>
/// Entries are WarBuff records; a default-constructed WarBuff gets HashID and popupColor only from
/// Init, which derives HashID from ID and builds popupColor from popupColor_R, popupColor_G and
/// popupColor_B.
/// </summary>
public class WarBuffDatabase : ScriptableDatabase<WarBuff> {	
}

public class WarCharacterDataModelDatabase : ScriptableDatabase<WarCharacterDataModel> {	
}

public class WarClassDatabase : ScriptableDatabase<WarClassDataModel> {	
}

/// <summary>
/// This database stores PassiveTypeAndChance records, each pairing a passive skill type and
/// category with an integer chance and language keys for its name and description.
/// </summary>
public class WarSkillDatabase : ScriptableDatabase<PassiveTypeAndChance> {	
}

public class WarTipsDatabase : ScriptableDatabase<WarTipDataModel> {	
}

/// <summary>
/// Entries are WeaponCircle records, each naming a weapon damage type together with the damage type
/// it is weaker to and the one it is stronger to.
/// </summary>
public class WeaponCircleDatabase : ScriptableDatabase<WeaponCircle> {	
}
