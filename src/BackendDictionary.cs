/*
 * Builds in-memory lookup tables from the tables of a Database, each keyed by the ID, name or enum
 * field that lookups use. The constructor fills every table in one pass. Dictionary.Add throws on
 * a repeated key, so a duplicate key in almost any source table stops construction. Only the
 * key-code table (logs and keeps the first row) and the resources table (later rows overwrite)
 * accept repeats. Language comes from game settings rather than the database, and the blueprint,
 * equipment, language and resource tables can be refreshed later through the public methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackendDictionary
{
    /// <summary>
    /// One store for consumable healing, consumable attribute, material, magic and key items, keyed
    /// by each row's "_ID" field. Fields without an initializer stay null until the constructor
    /// assigns them.
    /// </summary>
    public Dictionary<string, Item> ItemData;
    /// <summary>
    /// Keyed by the buff's "_ID" field parsed as an integer.
    /// </summary>
    public Dictionary<int, Buff> BuffDictionary;
    public Dictionary<string, QuestWorldEvents> WorldEventData;
    public Dictionary<string, string> Language;
    public Dictionary<string, CharacterLevel> CharacterLevel = new Dictionary<string, CharacterLevel>();
    /// <summary>
    /// Maps a level to its attribute point value.
    /// </summary>
    public Dictionary<int, int> ATPDictionary;
    public Dictionary<string, KeyCodeTranslate> KeyCode = new Dictionary<string, KeyCodeTranslate>();
    public Dictionary<string, Calberix.core.BluePrint> BlueprintDictionary;
    public Dictionary<string, EquipmentDataModel> EquipmentsDictionary;
    public Dictionary<string, Sprite> MapAreaSpriteDictionary;
    public Dictionary<int, Magic> MagicDictionary = new Dictionary<int, Magic>();
    public Dictionary<string, OffensiveBattleSkill> OffensiveSkill = new Dictionary<string, OffensiveBattleSkill>();
    public Dictionary<string, DefensiveBattleSkill> DefensiveSkill = new Dictionary<string, DefensiveBattleSkill>();
    public Dictionary<string, NormalSkill> NormalSkill = new Dictionary<string, NormalSkill>();
    public Dictionary<string, GuardBuff> GuardSkill = new Dictionary<string, GuardBuff>();
    public Dictionary<string, float> ConstantPercentageValueDictionary = new Dictionary<string, float>();
    public Dictionary<string, MerchantLevel> MerchantLevelDictionary = new Dictionary<string, MerchantLevel>();
    public Dictionary<string, List<string>> CharacterModelPathDictionary = new Dictionary<string, List<string>>();
    public Dictionary<string, Tournament> TournamentDictionary = new Dictionary<string, Tournament>();
    public Dictionary<string, FencingParticipantStatusData> FencingParticipantDictionary = new Dictionary<string, FencingParticipantStatusData>();
    public Dictionary<string, TreasureChestModel> TreasureChestDictionary = new Dictionary<string, TreasureChestModel>();
    public Dictionary<string, FastTravelDataModel> FastTravelDictionary = new Dictionary<string, FastTravelDataModel>();
    public Dictionary<Calberix.core.Attribute, string> AttributeLanguageDictionary = new Dictionary<Calberix.core.Attribute, string>();
    public Dictionary<string, GameObject> ResourcesDictionary = new Dictionary<string, GameObject>();
    public Dictionary<string, InnData> InnDataDictionary = new Dictionary<string, InnData>();
    public Dictionary<string, SkirmishDataModel> SkirmishDictionary = new Dictionary<string, SkirmishDataModel>();
    public Dictionary<string, float> MiniGameScoreDictionary = new Dictionary<string, float>();
    public Dictionary<string, KickstarterMember> KickstarterMemberDictionary = new Dictionary<string, KickstarterMember>();

    /// <summary>
    /// Each loop walks its source by index from 0 to Count-1 and adds row i under its key. An empty
    /// source leaves its dictionary empty. An exception partway through leaves every later table
    /// unfilled.
    /// </summary>
    public BackendDictionary(Calberix.database.Database db)
    {
        ItemData = new Dictionary<string, Item>();
        // All five item loops add into the same dictionary, so an ID that appears in two different
        // item tables also throws, on the second Add.
        for (int i = 0; i < db.ConsumableHealingItemData.Count; i++)
        {
            ItemData.Add(db.ConsumableHealingItemData.GetFieldValue(i, "_ID"), db.ConsumableHealingItemData.Get(i));
        }
        for (int i = 0; i < db.ConsumableItemAttributeData.Count; i++)
        {
            ItemData.Add(db.ConsumableItemAttributeData.GetFieldValue(i, "_ID"), db.ConsumableItemAttributeData.Get(i));
        }
        for (int i = 0; i < db.MaterialItemData.Count; i++)
        {
            ItemData.Add(db.MaterialItemData.GetFieldValue(i, "_ID"), db.MaterialItemData.Get(i));
        }
        for (int i = 0; i < db.MagicItemData.Count; i++)
        {
            ItemData.Add(db.MagicItemData.GetFieldValue(i, "_ID"), db.MagicItemData.Get(i));
        }
        for (int i = 0; i < db.KeyData.Count; i++)
        {
            ItemData.Add(db.KeyData.GetFieldValue(i, "_ID"), db.KeyData.Get(i));
        }

        BuffDictionary = new Dictionary<int, Buff>();
        for (int i = 0; i < db.BuffData.Count; i++)
        {
            // The ID is turned to text and parsed, so a row whose ID is "12" is stored under key
            // 12. A non-numeric ID makes int.Parse throw FormatException.
            BuffDictionary.Add(int.Parse(db.BuffData.GetFieldValue(i, "_ID").ToString()), db.BuffData.Get(i));
        }

        ATPDictionary = new Dictionary<int, int>();
        for (int i = 0; i < db.AttributePointData.Count; i++)
        {
            var _Data = db.AttributePointData.Get(i);
            ATPDictionary.Add(_Data.Level, _Data.Point);
        }
        WorldEventData = new Dictionary<string, QuestWorldEvents>();
        for (int i = 0; i < db.storyData.Count; i++)
        {
            WorldEventData.Add(db.storyData.Get(i).ID, db.storyData.Get(i).Scene);
        }

        for (int i = 0; i < db.CharacterLevelData.Count; i++)
        {
            var level = db.CharacterLevelData.Get(i);
            // Keyed by character ID, so each character can have only one level row.
            CharacterLevel.Add(level.ID_Character, level);
        }

        // Keys are named from the enum value itself, since KeyCode values are not consecutive.
        for (int i = 0; i < db.KeyCodeData.Count; i++)
        {
            string codeName;
            // Rows bound to an axis rather than a key carry KeyCode.None and are stored under
            // their AxisCode string. Other rows are stored under the enum name, e.g. KeyCode.Space
            // becomes "Space".
            if (db.KeyCodeData.Get(i).KeyCode == UnityEngine.KeyCode.None)
            {
                codeName = db.KeyCodeData.Get(i).AxisCode;
            }
            else
            {
                codeName = System.Enum.GetName(typeof(UnityEngine.KeyCode), db.KeyCodeData.Get(i).KeyCode);
            }

            // A repeated name is logged as an error and skipped, so the first row keeps the key
            // and construction continues.
            if (!KeyCode.ContainsKey(codeName))
            {
                KeyCode.Add(codeName, db.KeyCodeData.Get(i));
            }
            else
            {
                Debug.LogError("keycode error");
            }
        }
        // Language must be non-null here, because SetLanguage starts by clearing it.
        Language = new Dictionary<string, string>();
        SetLanguage();

        // The same public methods can be called again later to rebuild these two tables.
        SetBlueprintDictionary(db);
        SetEquipmentDictionary(db);

        MapAreaSpriteDictionary = new Dictionary<string, Sprite>();
        for (int i = 0; i < db.AreaSpriteDatabase.Count; i++)
        {
            MapAreaSpriteDictionary.Add(db.AreaSpriteDatabase.Get(i).ID, db.AreaSpriteDatabase.Get(i).sprite);
        }
        for (int i = 0; i < db.MagicData.Count; i++)
        {
            MagicDictionary.Add(db.MagicData.Get(i).ID, db.MagicData.Get(i));
        }
        for (int i = 0; i < db.OffensiveSkillData.Count; i++)
        {
            // The four skill kinds use separate dictionaries keyed by IdSkill, so one skill ID may
            // appear in more than one of them.
            OffensiveSkill.Add(db.OffensiveSkillData.Get(i).IdSkill, db.OffensiveSkillData.Get(i));
        }
        for (int i = 0; i < db.DefensiveSkillData.Count; i++)
        {
            DefensiveSkill.Add(db.DefensiveSkillData.Get(i).IdSkill, db.DefensiveSkillData.Get(i));
        }
        for (int i = 0; i < db.NormalSkillData.Count; i++)
        {
            NormalSkill.Add(db.NormalSkillData.Get(i).IdSkill, db.NormalSkillData.Get(i));
        }
        for (int i = 0; i < db.GuardBuffData.Count; i++)
        {
            GuardSkill.Add(db.GuardBuffData.Get(i).IdSkill, db.GuardBuffData.Get(i));
        }
        for (int i = 0; i < db.constantValueFormula.Count; i++)
        {
            ConstantPercentageValueDictionary.Add(db.constantValueFormula.Get(i).Name, db.constantValueFormula.Get(i).Value);
        }

        MerchantLevelDictionary.Clear();
        for (int i = 0; i < db.MerchantLevelDatabase.Count; i++)
        {
            MerchantLevelDictionary.Add(db.MerchantLevelDatabase.Get(i).ID, db.MerchantLevelDatabase.Get(i));
        }
        CharacterModelPathDictionary.Clear();
        for (int i = 0; i < db.CharacterModelDatabase.Count; i++)
        {
            CharacterModelPathDictionary.Add(db.CharacterModelDatabase.Get(i).Name, db.CharacterModelDatabase.Get(i).JsonPaths);
        }
        TournamentDictionary.Clear();
        for (int i = 0; i < db.TournamentDatabase.Count; i++)
        {
            TournamentDictionary.Add(db.TournamentDatabase.Get(i)._ID, db.TournamentDatabase.Get(i));
        }

        FencingParticipantDictionary.Clear();
        for (int i = 0; i < db.FencingParticipantDatabase.Count; i++)
        {
            FencingParticipantDictionary.Add(db.FencingParticipantDatabase.Get(i).ID, db.FencingParticipantDatabase.Get(i));
        }

        TreasureChestDictionary.Clear();
        for (int i = 0; i < db.TreasureChestDatabase.Count; i++)
        {
            TreasureChestDictionary.Add(db.TreasureChestDatabase.Get(i).ID, db.TreasureChestDatabase.Get(i));
        }

        FastTravelDictionary.Clear();
        for (int i = 0; i < db.FastTravelDatabase.Count; i++)
        {
            // Keyed by AreaName, so there is at most one fast travel entry per area.
            FastTravelDictionary.Add(db.FastTravelDatabase.Get(i).AreaName, db.FastTravelDatabase.Get(i));
        }

        AttributeLanguageDictionary.Clear();
        for (int i = 0; i < db.AttributeLanguageDatabase.Count; i++)
        {
            // Maps each attribute enum value to the language ID of its display text.
            AttributeLanguageDictionary.Add(db.AttributeLanguageDatabase.Get(i).Attribute, db.AttributeLanguageDatabase.Get(i).LanguageId);
        }
        ResourcesDictionary.Clear();
        // ResourcesDatabase is an array of groups, each with its own Resources list. All of their
        // names go into one flat dictionary.
        for (int i = 0; i < db.ResourcesDatabase.Length; i++)
        {
            for (int j = 0; j < db.ResourcesDatabase[i].Resources.Count; j++)
            {
                // Uses indexer assignment instead of Add, so a name repeated within or across
                // groups keeps the last object seen rather than throwing.
                ResourcesDictionary[db.ResourcesDatabase[i].Resources[j].Name] = db.ResourcesDatabase[i].Resources[j].ResourcesObj;
            }
        }

        InnDataDictionary.Clear();
        for (int i = 0; i < db.InnDatabase.Count; i++)
        {
            InnDataDictionary.Add(db.InnDatabase.Get(i).ID, db.InnDatabase.Get(i));
        }

        SkirmishDictionary.Clear();
        for (int i = 0; i < db.SkirmishDatabase.Count; i++)
        {
            SkirmishDictionary.Add(db.SkirmishDatabase.Get(i).ID, db.SkirmishDatabase.Get(i));
        }

        MiniGameScoreDictionary.Clear();
        for (int i = 0; i < db.MiniGameScoreDatabase.Count; i++)
        {
            MiniGameScoreDictionary.Add(db.MiniGameScoreDatabase.Get(i).ScoreID, db.MiniGameScoreDatabase.Get(i).ScoreValue);
        }

        KickstarterMemberDictionary.Clear();
        for (int i = 0; i < db.KickstarterMemberDatabase.Count; i++)
        {
            KickstarterMemberDictionary.Add(db.KickstarterMemberDatabase.Get(i).Username, db.KickstarterMemberDatabase.Get(i));
        }
    }
    /// <summary>
    /// Registers one resource after construction. An existing name is left unchanged, so here the
    /// first registration wins, unlike the constructor's loop.
    /// </summary>
    public void SetResourcesDatabase(ResourcesObject db)
    {
        if (!ResourcesDictionary.ContainsKey(db.Name))
            ResourcesDictionary.Add(db.Name, db.ResourcesObj);
    }

    /// <summary>
    /// Empties the current dictionary, then points Language at the one settings returns. The old
    /// instance is emptied rather than refilled, so any other reference to it sees no entries.
    /// </summary>
    public void SetLanguage()
    {
        Language.Clear();
        Language = GameSetting.GetLanguage();
    }

    public void SetBlueprintDictionary(global::Calberix.database.Database db)
    {
        // Builds a new dictionary on each call instead of clearing the old one, so a reference
        // taken before a refresh keeps the old contents.
        BlueprintDictionary = new Dictionary<string, Calberix.core.BluePrint>();
        for (int i = 0; i < db.BlueprintData.Count; i++)
        {
            BlueprintDictionary.Add(db.BlueprintData.Get(i).ID, db.BlueprintData.Get(i));
        }
    }
    public void SetEquipmentDictionary(global::Calberix.database.Database db)
    {
        // A duplicate equipment ID throws partway through the loop, leaving the field pointing at
        // a partly filled new dictionary.
        EquipmentsDictionary = new Dictionary<string, EquipmentDataModel>();
        for (int i = 0; i < db.EquipmentDatabase.Count; i++)
        {
            EquipmentsDictionary.Add(db.EquipmentDatabase.Get(i).ID, db.EquipmentDatabase.Get(i));
        }
    }
}
