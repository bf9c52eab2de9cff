/*
 * Keeps the game's live save model and its static lookup tables in one MonoBehaviour singleton
 * that survives scene loads. The save properties forward to a serialized SaveData object. The
 * lookup getters forward to a BackendDictionary that Awake builds from the Database asset. Saving
 * clears SaveModel, refills it from PartyManager, AreaController and QuestManager in
 * GetGameCurrentData, and writes it with BinaryFormatter to SavePath/<name>/Save.gd. Loading reads
 * that file back into SaveModel and passes it to Database.LoadSavedGame, after which
 * StartLoadWorldScene starts PartyManager's deserialization coroutine. Separate helpers swap
 * reference fonts for the fonts chosen in GameSetting and back.
 */
using Calberix.battle;
using Calberix.core;
using Calberix.database;
using Calberix.GameSettings;
using Pathfinding;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;

public class CalberixBackend : MonoBehaviour
{
    /// <summary>
    /// Cache behind Instance. It stays null until the first Instance read finds a scene object.
    /// </summary>
    private static CalberixBackend _Instance;
    public List<FontDataModel> FontDatas;
    /// <summary>
    /// Backing store for every save property below. UpdateDataFromFile replaces the whole object,
    /// so those properties always read whatever model was loaded last.
    /// </summary>
    [SerializeField] SaveData SaveModel;
    /// <summary>
    /// The authored font assets that FindFont and RevertFont compare against to pick the
    /// GameSetting counterpart.
    /// </summary>
    public FontDataModel ReferenceDataModel;
    /// <summary>
    /// When true, StartNewWorldScene keeps the events already registered in EventManager instead of
    /// clearing them.
    /// </summary>
    public bool TestingScene;
    public GameObject KeyboardTextObject; // for testing on Editor on language menu.

    // string name of the tutorial as key and id as value
    public Dictionary<string, int> listIdTutorial = new Dictionary<string, int>();

    #region Tutorial
    /// <summary>
    /// Filled in Awake in step with listIdTutorial, so the index stored there for a name is the
    /// position of its step in this list.
    /// </summary>
    List<TutorialSteps> _listTutorialSteps = new List<TutorialSteps>();
    #endregion

    /// <summary>
    /// Source for BackendDictionary, the tutorial list, SpriteData and the camera presets. It must
    /// be assigned before Awake runs.
    /// </summary>
    public Database CalberixDatabase;
    public CalberixEnv Env = new CalberixEnv();
    /// <summary>
    /// The battle formations, one a BattleFormation.FormationClass in its order (CalberixUtility.GetBattleFormationIndex).
    /// </summary>
    public List<BattleFormationModel> FormationTemplates = new List<BattleFormationModel>();
    /// <summary>
    /// By chapter, the names of the formations a loaded game of that chapter leaves out.
    /// </summary>
    public List<string>[] Formations = new List<string>[0];

    /// <summary>
    /// Play time carried over from State.TimeElapsed when a world scene starts. GetGameCurrentData
    /// adds the time spent since then.
    /// </summary>
    float _InitialTime;
    float _WorldSceneStartTime;

    #region Key
    public Vector2KeycodeString[] Keys;
    #endregion

    /// <summary>
    /// Root for every save, setting and controller file. Each path is built by string concatenation
    /// with "/" and the caller's folder and file names. It is computed once, when the class is
    /// first used.
    /// </summary>
    public static string SavePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Jaldarel/Calberix Legacy";
    /// <summary>
    /// Singleton property of the backend
    /// </summary>
    public static CalberixBackend Instance
    {
        // Searches the scene lazily, and searches again after the cached object is destroyed,
        // because Unity's == treats a destroyed object as null. It returns null when no instance
        // exists.
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<CalberixBackend>();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Maps a reference TMP font asset to the asset currently chosen in GameSetting. With
    /// CheckName, a different asset whose fontInfo.Name matches also counts. Without it, only the
    /// exact reference asset matches. Null or unmatched input comes back unchanged. The branches
    /// are tried in order, so the first matching reference wins.
    /// </summary>
    public TMPro.TMP_FontAsset FindFont(TMPro.TMP_FontAsset FontAsset, bool CheckName = true)
    {
        if (CheckName)
        {
            if (FontAsset != null)
            {
                if (FontAsset.fontInfo.Name == ReferenceDataModel.TMPro_AntiHistory.fontInfo.Name)
                {
                    return GameSetting.usedAntiHistoryFontAssets;
                }
                else if (FontAsset.fontInfo.Name == ReferenceDataModel.TMPro_AntiHistory_italic.fontInfo.Name)
                {
                    return GameSetting.usedAntiHistoryItalicFontAssets;
                }
                else if (FontAsset.fontInfo.Name == ReferenceDataModel.TMPro_OptimusPrinceps.fontInfo.Name)
                {
                    return GameSetting.usedOptimusPrincepsAssets;
                }
                else if (FontAsset.fontInfo.Name == ReferenceDataModel.TMPro_Charcuterie.fontInfo.Name)
                {
                    return GameSetting.usedCharcuterieFontAssets;
                }
            }
        }
        else
        {
            if (FontAsset == ReferenceDataModel.TMPro_AntiHistory)
            {
                return GameSetting.usedAntiHistoryFontAssets;
            }
            else if (FontAsset == ReferenceDataModel.TMPro_AntiHistory_italic)
            {
                return GameSetting.usedAntiHistoryItalicFontAssets;
            }
            else if (FontAsset == ReferenceDataModel.TMPro_OptimusPrinceps)
            {
                return GameSetting.usedOptimusPrincepsAssets;
            }
            else if (FontAsset == ReferenceDataModel.TMPro_Charcuterie)
            {
                return GameSetting.usedCharcuterieFontAssets;
            }
        }
        return FontAsset;
    }

    /// <summary>
    /// Legacy-font version of FindFont. In name mode it compares fontNames[0], so every font it
    /// compares needs at least one entry in fontNames. Null or unmatched fonts are returned
    /// unchanged.
    /// </summary>
    public Font FindFont(Font theFont, bool CheckName = true)
    {
        if (CheckName)
        {
            if (theFont != null)
            {
                if (theFont.fontNames[0] == ReferenceDataModel.UI_AntiHistory.fontNames[0])
                {
                    return GameSetting.usedAntiHistoryFont;
                }
                else if (theFont.fontNames[0] == ReferenceDataModel.UI_OptimusPrinceps.fontNames[0])
                {
                    return GameSetting.usedOptimusPrincepsFont;
                }
                else if (theFont.fontNames[0] == ReferenceDataModel.UI_OptimusPrincepsSemiBold.fontNames[0])
                {
                    return GameSetting.usedOptimusPrincepsSemiboldFont;
                }
                else if (theFont.fontNames[0] == "Goudy Bookletter 1911") //Goudy Bookletter 1911
                {
                    return GameSetting.usedOptimusPrincepsSemiboldFont;
                }
            }
        }
        else
        {
            if (theFont == ReferenceDataModel.UI_AntiHistory)
            {
                return GameSetting.usedAntiHistoryFont;
            }
            else if (theFont == ReferenceDataModel.UI_OptimusPrinceps)
            {
                return GameSetting.usedOptimusPrincepsFont;
            }
            else if (theFont == ReferenceDataModel.UI_OptimusPrincepsSemiBold)
            {
                return GameSetting.usedOptimusPrincepsSemiboldFont;
            }
        }
        return theFont;
    }

    /// <summary>
    /// Inverse of the TMP FindFont: turns a GameSetting font asset back into its reference asset.
    /// If two GameSetting slots hold assets with the same name, the earlier branch decides which
    /// reference is returned.
    /// </summary>
    public TMPro.TMP_FontAsset RevertFont(TMPro.TMP_FontAsset FontAsset, bool CheckName = true)
    {
        if (CheckName)
        {
            if (FontAsset != null)
            {
                if (FontAsset.fontInfo.Name == GameSetting.usedAntiHistoryFontAssets.fontInfo.Name)
                {
                    return ReferenceDataModel.TMPro_AntiHistory;
                }
                else if (FontAsset.fontInfo.Name == GameSetting.usedAntiHistoryItalicFontAssets.fontInfo.Name)
                {
                    return ReferenceDataModel.TMPro_AntiHistory_italic;
                }
                else if (FontAsset.fontInfo.Name == GameSetting.usedOptimusPrincepsAssets.fontInfo.Name)
                {
                    return ReferenceDataModel.TMPro_OptimusPrinceps;
                }
                else if (FontAsset.fontInfo.Name == GameSetting.usedCharcuterieFontAssets.fontInfo.Name)
                {
                    return ReferenceDataModel.TMPro_Charcuterie;
                }
            }
        }
        else
        {
            if (FontAsset == GameSetting.usedAntiHistoryFontAssets)
            {
                return ReferenceDataModel.TMPro_AntiHistory;
            }
            else if (FontAsset == GameSetting.usedAntiHistoryItalicFontAssets)
            {
                return ReferenceDataModel.TMPro_AntiHistory_italic;
            }
            else if (FontAsset == GameSetting.usedOptimusPrincepsAssets)
            {
                return ReferenceDataModel.TMPro_OptimusPrinceps;
            }
            else if (FontAsset == GameSetting.usedCharcuterieFontAssets)
            {
                return ReferenceDataModel.TMPro_Charcuterie;
            }
        }
        return FontAsset;
    }

    /// <summary>
    /// Inverse of the legacy FindFont. Unity's implicit bool conversion below rejects both null and
    /// destroyed fonts.
    /// </summary>
    public Font RevertFont(Font theFont, bool CheckName = true)
    {
        if (CheckName)
        {
            if (theFont)
            {
                if (theFont.fontNames[0] == GameSetting.usedAntiHistoryFont.fontNames[0])
                {
                    return ReferenceDataModel.UI_AntiHistory;
                }
                else if (theFont.fontNames[0] == GameSetting.usedOptimusPrincepsFont.fontNames[0])
                {
                    return ReferenceDataModel.UI_OptimusPrinceps;
                }
                else if (theFont.fontNames[0] == GameSetting.usedOptimusPrincepsSemiboldFont.fontNames[0])
                {
                    return ReferenceDataModel.UI_OptimusPrincepsSemiBold;
                }
            }
        }
        else
        {
            if (theFont == GameSetting.usedAntiHistoryFont)
            {
                return ReferenceDataModel.UI_AntiHistory;
            }
            else if (theFont == GameSetting.usedOptimusPrincepsFont)
            {
                return ReferenceDataModel.UI_OptimusPrinceps;
            }
            else if (theFont == GameSetting.usedOptimusPrincepsSemiboldFont)
            {
                return ReferenceDataModel.UI_OptimusPrincepsSemiBold;
            }
        }
        return theFont;
    }

    #region Save Data
    /// <summary>
    /// Like every save property in this region, the setter swaps the list inside SaveModel, and the
    /// getter returns that list itself, so Add calls write straight into the next save.
    /// </summary>
    public List<CharacterModel> MainCharacters
    {
        get { return SaveModel.MainCharacters; }
        set { SaveModel.MainCharacters = value; }
    }

    /// <summary>
    /// Builds a new dictionary on every read, which costs O(n) each time. ToDictionary throws if
    /// two characters share an ID.
    /// </summary>
    public Dictionary<string, CharacterModel> CharacterData { get { return MainCharacters.ToDictionary(x => x.ID); } }

    public List<SavedMagic> ForceLearnedMagics
    {
        get { return SaveModel.ForceLearnedMagic; }
        set { SaveModel.ForceLearnedMagic = value; }
    }

    public List<SavedSkill> ForceLearnedSkills
    {
        get { return SaveModel.ForceLearnedSkill; }
        set { SaveModel.ForceLearnedSkill = value; }
    }


    public List<BattleAttribute> MainCharacterBattleAttributes
    {
        get { return SaveModel.MainCharacterBattleAttributes; }
        set { SaveModel.MainCharacterBattleAttributes = value; }
    }

    public List<ElementModel> MainCharacterElements
    {
        get { return SaveModel.MainCharacterElements; }
        set { SaveModel.MainCharacterElements = value; }
    }

    public List<CommandData> MainCharacterCommands
    {
        get { return SaveModel.MainCharacterCommands; }
        set { SaveModel.MainCharacterCommands = value; }
    }

    public List<CharacterItemModel> MainCharacterItems
    {
        get { return SaveModel.MainCharacterItems; }
        set { SaveModel.MainCharacterItems = value; }
    }

    public List<BattleFormationModel> BattleFormations
    {
        get { return SaveModel.BattleFormations; }
        set { SaveModel.BattleFormations = value; }
    }

    public List<BattleFormationModel> StoredFormations
    {
        get { return SaveModel.StoredFormations; }
        set { SaveModel.StoredFormations = value; }
    }

    public List<ItemModel> InventoryItems
    {
        get { return SaveModel.InventoryItems; }
        set { SaveModel.InventoryItems = value; }
    }

    public List<ItemModel> StorageItems
    {
        get { return SaveModel.StorageItems; }
        set { SaveModel.StorageItems = value; }
    }

    public StoryProgression StoryProgressions
    {
        get { return SaveModel.StoryProgressions; }
        set { SaveModel.StoryProgressions = value; }
    }

    public WorldState State
    {
        get { return SaveModel.State; }
        set { SaveModel.State = value; }
    }

    public WorldInfoModel WorldInfo
    {
        get { return SaveModel.WorldInfo; }
        set { SaveModel.WorldInfo = value; }
    }

    public int TotalEXP
    {
        get { return SaveModel.TotalEXP; }
        set { SaveModel.TotalEXP = value; }
    }

    public List<SavedQuest> QuestProgression
    {
        get { return SaveModel.QuestProgress; }
        set { SaveModel.QuestProgress = value; }
    }

    public List<SavedTask> TaskProgression
    {
        get { return SaveModel.TaskProgress; }
        set { SaveModel.TaskProgress = value; }
    }

    public List<string> TutorialCompleted
    {
        get { return SaveModel.TutorialCompleted; }
        set { SaveModel.TutorialCompleted = value; }
    }

    public List<BluePrint> UnlockedBlueprints
    {
        get { return SaveModel.UnlockedBlueprints; }
        set { SaveModel.UnlockedBlueprints = value; }
    }

    public CalberixAchivementClient AchievementData
    {
        get { return SaveModel.AchievementData; }
        set { SaveModel.AchievementData = value; }
    }

    public List<string> ObtainedBackerRewards
    {
        get { return SaveModel.BackerReward; }
        set { SaveModel.BackerReward = value; }
    }
    #endregion

    #region Backend Dictionary
    /// <summary>
    /// Null until Awake. Any lookup getter called earlier throws a NullReferenceException.
    /// </summary>
    BackendDictionary BackEndDictionary;

    public Dictionary<string, Item> ItemData
    {
        get { return BackEndDictionary.ItemData; }
    }

    public Dictionary<string, QuestWorldEvents> WorldEventData
    {
        get { return BackEndDictionary.WorldEventData; }
    }

    public Dictionary<int, Buff> BuffDictionary
    {
        get { return BackEndDictionary.BuffDictionary; }
    }

    public Dictionary<string, BluePrint> BluePrintData { get { return BackEndDictionary.BlueprintDictionary; } }

    /// <summary>
    /// Like most lookups here, a missing key returns null rather than throwing.
    /// </summary>
    public BluePrint GetBlueprint(string ID)
    {
        if (BackEndDictionary.BlueprintDictionary.ContainsKey(ID))
        {
            return BackEndDictionary.BlueprintDictionary[ID];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Linear scan that returns the first blueprint, in dictionary enumeration order, whose
    /// ResultItemID equals ID. Each blueprint needs a non-null ResultItemID for the Equals call.
    /// </summary>
    public BluePrint GetBlueprintByResultItem(string ID)
    {
        foreach (KeyValuePair<string, BluePrint> pair in BackEndDictionary.BlueprintDictionary)
        {
            if (pair.Value.ResultItemID.Equals(ID))
            {
                return pair.Value;
            }
        }
        return null;
    }

    public Sprite GetAreaSprite(string areaName)
    {
        if (BackEndDictionary.MapAreaSpriteDictionary.ContainsKey(areaName))
        {
            return BackEndDictionary.MapAreaSpriteDictionary[areaName];
        }
        else
        {
            return null;
        }
    }

    public Magic GetMagic(int id)
    {
        if (BackEndDictionary.MagicDictionary.ContainsKey(id))
        {
            return BackEndDictionary.MagicDictionary[id];
        }
        else
        {
            return null;
        }
    }

    public FastTravelDataModel GetFastTravel(string areaName)
    {
        if (BackEndDictionary.FastTravelDictionary.ContainsKey(areaName))
        {
            return BackEndDictionary.FastTravelDictionary[areaName];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Two-step lookup: attribute to language id, then id to text through GetLanguageData. An
    /// unknown attribute gives an empty string, but a known attribute whose id has no translation
    /// gives the raw id.
    /// </summary>
    public string GetAttributeLanguage(Calberix.core.Attribute attribute)
    {
        if (BackEndDictionary.AttributeLanguageDictionary.ContainsKey(attribute))
        {
            return GetLanguageData(BackEndDictionary.AttributeLanguageDictionary[attribute]);
        }
        else
        {
            return string.Empty;
        }
    }

    public GameObject GetResources(string name)
    {
        if (BackEndDictionary.ResourcesDictionary.ContainsKey(name))
        {
            return BackEndDictionary.ResourcesDictionary[name];
        }
        else
        {
            return null;
        }
    }

    public float InitialTime
    {
        get { return _InitialTime; }
    }

    /// <summary>
    /// Save this since this will offset the position of the player in accordance with location save.
    /// </summary>
    public float WorldSceneStartTime
    {
        // GetGameCurrentData subtracts this from Time.realtimeSinceStartup, so it must be a
        // reading of that same clock.
        get { return _WorldSceneStartTime; }
        set { _WorldSceneStartTime = value; }
    }

    public List<TutorialSteps> ListTutorialSteps
    {
        get
        {
            return _listTutorialSteps;
        }
    }

    /// <summary>
    /// Get Sprite using the key.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public Sprite GetSpriteData(string key)
    {
        // Linear search over the database each call. The first sprite with a matching ID wins, and
        // null is returned when none matches.
        for (int i = 0; i < CalberixDatabase.SpriteData.Count; i++)
        {
            SpriteDataModel data = CalberixDatabase.SpriteData.Get(i);
            if (data.ID == key)
            {
                return data.sprite;
            }
        }

        return null;
    }

    public CharacterLevel GetCharacterLevel(string CharacterID)
    {
        if (BackEndDictionary.CharacterLevel.ContainsKey(CharacterID))
        {
            return BackEndDictionary.CharacterLevel[CharacterID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// An unmapped key code is returned unchanged, so callers always get something to display.
    /// returnKey2 selects the second name.
    /// </summary>
    public string GetKeyName(string KeyCode, bool returnKey2 = false)
    {
        if (BackEndDictionary.KeyCode.ContainsKey(KeyCode))
        {
            return returnKey2 ? BackEndDictionary.KeyCode[KeyCode].KeyName_2 : BackEndDictionary.KeyCode[KeyCode].KeyName;
        }

        return KeyCode;
    }

    /// <summary>
    /// Returns null for unmapped codes. getIcon2 selects the second icon.
    /// </summary>
    public Sprite GetKeyIcon(string KeyCode, bool getIcon2 = false)
    {
        if (BackEndDictionary.KeyCode.ContainsKey(KeyCode))
        {
            return getIcon2 ? BackEndDictionary.KeyCode[KeyCode].Icon2 : BackEndDictionary.KeyCode[KeyCode].Icon;
        }

        return null;
    }

    #region Sprite Data
    //we use this to save all sprites in editor and get it at runtime because Sprite.create is causing alot of GC overhead//
    [System.Serializable]
    public struct EditorIconTable
    {
        public string Key;
        public Sprite Icon;
    }

    /// <summary>
    /// Authored pairs copied into IconFromName. If a key repeats, the later entry's icon overwrites
    /// the earlier one.
    /// </summary>
    public EditorIconTable[] SpriteIconDatabase;
    Dictionary<string, Sprite> IconFromName = new Dictionary<string, Sprite>();

    /// <summary>
    /// Fills IconFromName from SpriteIconDatabase, overwriting rather than adding on a repeated
    /// key. Two entries with the same key therefore leave only the second icon. It is called from
    /// Awake and again by GetSpriteFromName whenever the table is empty.
    /// </summary>
    void LoadSpriteToDictionary()
    {
        for (int i = 0, Count = SpriteIconDatabase.Length; i < Count; i++)
        {
            if (IconFromName.ContainsKey(SpriteIconDatabase[i].Key))
            {
                IconFromName[SpriteIconDatabase[i].Key] = SpriteIconDatabase[i].Icon;
            }
            else
            {
                IconFromName.Add(SpriteIconDatabase[i].Key, SpriteIconDatabase[i].Icon);
            }
        }
    }

    /// <summary>
    /// Reloads the table when it is empty. With an empty SpriteIconDatabase, every call rescans the
    /// empty array and returns null.
    /// </summary>
    public Sprite GetSpriteFromName(string Name)
    {
        if (IconFromName.Count <= 0)
        {
            LoadSpriteToDictionary();
        }

        if (IconFromName.ContainsKey(Name))
        {
            return IconFromName[Name];
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Delegates to BackendDictionary, whose Language table GetLanguageData reads afterwards.
    /// </summary>
    public void SetLanguage()
    {
        BackEndDictionary.SetLanguage();
    }

    /// <summary>
    /// A null or empty id gives an empty string. An id missing from the table, or a table that is
    /// still null, gives the id itself, so untranslated keys appear as their raw ids.
    /// </summary>
    public string GetLanguageData(string id, bool returnIdIfNotFound = false)
    {
        if (string.IsNullOrEmpty(id))
        {
            return string.Empty;
        }

        if (BackEndDictionary.Language != null && BackEndDictionary.Language.ContainsKey(id))
        {
            return BackEndDictionary.Language[id];
        }

        return id;
    }
    /// <summary>
    /// Levels with no entry give 0 ATP.
    /// </summary>
    public int GetLevelATP(int level)
    {
        if (BackEndDictionary.ATPDictionary.ContainsKey(level))
        {
            return BackEndDictionary.ATPDictionary[level];
        }
        return 0;
    }

    /// <summary>
    /// The ContainsKey check makes the TryGetValue redundant for presence, but together they return
    /// null for an unknown ID.
    /// </summary>
    public EquipmentDataModel GetEquipment(string ID)
    {
        if (BackEndDictionary.EquipmentsDictionary.ContainsKey(ID))
        {
            EquipmentDataModel temp;
            BackEndDictionary.EquipmentsDictionary.TryGetValue(ID, out temp);
            return temp;
        }
        return null;
    }

    /// <summary>
    /// Unlike the null-returning lookups, these skill getters use the indexer directly, so an
    /// unknown id throws KeyNotFoundException.
    /// </summary>
    public OffensiveBattleSkill GetOffensiveSkill(string id)
    {
        return BackEndDictionary.OffensiveSkill[id];
    }

    public DefensiveBattleSkill GetDefensiveSkill(string id)
    {
        return BackEndDictionary.DefensiveSkill[id];
    }

    public NormalSkill GetNormalSkill(string id)
    {
        return BackEndDictionary.NormalSkill[id];
    }

    public GuardBuff GetGuardBuffSkill(string id)
    {
        return BackEndDictionary.GuardSkill[id];
    }

    /// <summary>
    /// Unknown constant names give 0 instead of throwing.
    /// </summary>
    public float GetConstantValueFormula(string name)
    {
        if (!BackEndDictionary.ConstantPercentageValueDictionary.ContainsKey(name))
        {
            return 0;
        }

        return BackEndDictionary.ConstantPercentageValueDictionary[name];
    }

    public MerchantLevel GetMerchantLevel(string ID)
    {
        if (BackEndDictionary.MerchantLevelDictionary.ContainsKey(ID))
        {
            return BackEndDictionary.MerchantLevelDictionary[ID];
        }
        else
        {
            return null;
        }
    }

    public Tournament GetTournament(string ID)
    {
        if (BackEndDictionary.TournamentDictionary.ContainsKey(ID))
        {
            return BackEndDictionary.TournamentDictionary[ID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Copies the values into a new list on each call, in dictionary enumeration order. Adding or
    /// removing entries in the result does not change the table.
    /// </summary>
    public List<Tournament> GetAllTournament()
    {
        List<Tournament> tournaments = new List<Tournament>();

        foreach (KeyValuePair<string, Tournament> tournamentpair in BackEndDictionary.TournamentDictionary)
        {
            tournaments.Add(tournamentpair.Value);
        }

        return tournaments;
    }

    public SkirmishDataModel GetSkirmish(string ID)
    {
        if (BackEndDictionary.SkirmishDictionary.ContainsKey(ID))
        {
            return BackEndDictionary.SkirmishDictionary[ID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Same copy-into-a-new-list behaviour as GetAllTournament.
    /// </summary>
    public List<SkirmishDataModel> GetAllSkirmish()
    {
        List<SkirmishDataModel> skirmishs = new List<SkirmishDataModel>();

        foreach (KeyValuePair<string, SkirmishDataModel> skirmishPair in BackEndDictionary.SkirmishDictionary)
        {
            skirmishs.Add(skirmishPair.Value);
        }

        return skirmishs;
    }

    /// <summary>
    /// Lookup by username. Null means no entry.
    /// </summary>
    public KickstarterMember GetKickstarterMember(string username)
    {
        if (BackEndDictionary.KickstarterMemberDictionary.ContainsKey(username))
        {
            return BackEndDictionary.KickstarterMemberDictionary[username];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the stored list object itself, so changing it changes the table for every later
    /// caller.
    /// </summary>
    public List<string> GetModelPath(string name)
    {
        if (BackEndDictionary.CharacterModelPathDictionary.ContainsKey(name))
        {
            return BackEndDictionary.CharacterModelPathDictionary[name];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// level is used directly as a list index. With 3 paths, level 2 returns the third path, and
    /// level 3 returns null. level must not be negative, because Count &gt; level is true for
    /// negatives and the indexer then throws.
    /// </summary>
    public string GetModelPath(string name, int level)
    {
        if (BackEndDictionary.CharacterModelPathDictionary.ContainsKey(name))
        {
            //this maybe cause bugs if the player has n ot loaded yet.
            if (BackEndDictionary.CharacterModelPathDictionary[name].Count > level)
            {
                return BackEndDictionary.CharacterModelPathDictionary[name][level];
            }
        }

        return null;
    }

    public FencingParticipantStatusData GetFencingParticipant(string ID)
    {
        if (BackEndDictionary.FencingParticipantDictionary.ContainsKey(ID))
        {
            return BackEndDictionary.FencingParticipantDictionary[ID];
        }

        return null;
    }

    /// <summary>
    /// Saved directly in SaveModel. GetGameCurrentData replaces it with the leaderboard's
    /// serialized data.
    /// </summary>
    public List<MiniGameData> MiniGameData
    {
        get { return SaveModel.MiniGameData; }
        set { SaveModel.MiniGameData = value; }
    }

    public TreasureChestModel GetTreasureChest(string id)
    {
        if (BackEndDictionary.TreasureChestDictionary.ContainsKey(id))
        {
            return BackEndDictionary.TreasureChestDictionary[id];
        }

        return null;
    }

    /// <summary>
    /// VideoQuality is used as an index into AreaCameraPreset. With 4 presets, quality 4 or higher
    /// returns null.
    /// </summary>
    public CameraQualityPreset GetCameraPreset()
    {
        if (GameSetting.VideoQuality < CalberixDatabase.AreaCameraPreset.Length)
        {
            return CalberixDatabase.AreaCameraPreset[GameSetting.VideoQuality].GetValue();
        }

        return null;
    }

    /// <summary>
    /// Returns -1 for an unknown inn, which keeps "not found" apart from a price of 0.
    /// </summary>
    public int GetInnPrice(string id)
    {
        if (BackEndDictionary.InnDataDictionary.ContainsKey(id))
        {
            return BackEndDictionary.InnDataDictionary[id].Value;
        }
        return -1;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown score id.
    /// </summary>
    public float GetMiniGameScore(string scoreId)
    {
        return BackEndDictionary.MiniGameScoreDictionary[scoreId];
    }
    #endregion

    /// <summary>
    /// Order matters: the dictionary and sprite table must exist before anything calls the lookup
    /// getters. Each tutorial name may appear only once, because Dictionary.Add throws on a
    /// repeated name and stops the loop before the remaining steps are added.
    /// </summary>
    private void Awake()
    {
        // don't destroy this... its static!!
        DontDestroyOnLoad(gameObject);
        BackEndDictionary = new BackendDictionary(CalberixDatabase);
        LoadSpriteToDictionary();

        // Each pass adds exactly once to both collections, so index i in listIdTutorial always
        // points at the matching entry in _listTutorialSteps.
        for (int i = 0; i < CalberixDatabase.TutorialData.Count; i++)
        {
            listIdTutorial.Add(CalberixDatabase.TutorialData.Get(i).Name, i);

            // Copies the authored fields into a separate TutorialSteps object rather than storing
            // the database entry itself.
            TutorialSteps tutorialStep = new TutorialSteps();
            tutorialStep.Name = CalberixDatabase.TutorialData.Get(i).Name;
            tutorialStep.Title = CalberixDatabase.TutorialData.Get(i).Title;
            tutorialStep.IsCompleted = CalberixDatabase.TutorialData.Get(i).IsCompleted;
            tutorialStep.TutorialPrefab = CalberixDatabase.TutorialData.Get(i).TutorialPrefab;
            _listTutorialSteps.Add(tutorialStep);
        }
    }

    public void StartNewWorldScene()
    {
        // Captures the saved play time so GetGameCurrentData can add the time spent in this scene.
        _InitialTime = State.TimeElapsed;
        if (!TestingScene)
        {
            EventManager.Instance.RemoveAll();
        }
        Calberix.GameSettings.GameplayInputManager.Instance.AddChangeControllerListener();
        // The coroutine runs on this persistent object, so it keeps running across the scene load.
        StartCoroutine(PartyManager.Instance.NewGameInitiation());
    }

    public void StartLoadWorldScene()
    {
        // activate the AREAInitilization after the player position is get.
        PartyManager.Instance._ReadyToPlay = false;
        // Runs after LoadGame has replaced SaveModel, so State.TimeElapsed here is the loaded
        // value.
        _InitialTime = State.TimeElapsed;
        EventManager.Instance.RemoveAll();
        Calberix.GameSettings.GameplayInputManager.Instance.AddChangeControllerListener();
        // The rebuild of the party from the loaded SaveModel happens inside this coroutine, after
        // _ReadyToPlay has been cleared above.
        StartCoroutine(PartyManager.Instance.DeserializeFromSave());
    }

    /// <summary>
    /// New Game
    /// </summary>
    /// <returns></returns>
    public System.Collections.IEnumerator NewGame()
    {
        // Coroutine: clears the save model and resets the database, waits one frame, then starts
        // the world scene. QuestProgression is reset to an empty list afterwards.
        PartyManager.Instance._ReadyToPlay = false;

        SaveModel.Clear();
        CalberixDatabase.NewGame();

        yield return null;
        StartNewWorldScene();

        QuestProgression = new List<SavedQuest>();
    }


    /// <summary>
    /// True only when the Save.gd file exists. The folder alone is not enough.
    /// </summary>
    public bool IsSaveGameDataExist(string saveName)
    {
        if (File.Exists(CalberixBackend.SavePath + "/" + saveName + "/Save.gd"))
            return true;

        return false;
    }

    /// <summary>
    /// This function is called before the save data is loaded. so the in-game data is yet existing.
    /// Get the save data and return it to the save and load menu.
    /// </summary>
    /// <param name="saveName"></param>
    /// <param name="state"></param>
    /// <param name="characters"></param>
    /// <returns></returns>
    public bool GetSaveGameData(string saveName, out WorldState state, out List<CharacterModel> characters)
    {
        //treat this as read only
        BinaryFormatter _formatter = new BinaryFormatter { Binder = new SaveTypeBinder() };

        // Both outputs are null on every false return, so callers can test either one.
        state = null;
        characters = null;

        //chance that user has not saved on his/her data
        if (File.Exists(CalberixBackend.SavePath + "/" + saveName + "/Save.gd"))
        {
            SaveData saveData;
            //treat this as read only
            using (FileStream _fileStream = new FileStream(CalberixBackend.SavePath + "/" + saveName + "/Save.gd", FileMode.Open))
            {
                // Deserializes into a local preview only. SaveModel and the running game are left
                // untouched. The as cast yields null if the file holds a different type.
                try
                {
                    saveData = _formatter.Deserialize(_fileStream) as SaveData;
                }
                catch (System.Exception ex)
                {
                    // A file that cannot be deserialized is logged and reported as false, the same
                    // as a missing save.
                    Debug.LogError(ex + "Exception caught in encoding");
                    return false;
                }
            }

            // Only the world state and character list are handed to the save/load menu. The rest
            // of the deserialized data is dropped.
            state = saveData.State;
            characters = saveData.MainCharacters;

            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// The indexer throws for an unknown tutorial name. A stored index greater than
    /// TutorialData.Count falls back to 0, so with Count 5 an index of 7 returns the first step.
    /// </summary>
    public TutorialSteps GetTutorialSteps(string nameTutorial)
    {
        int dbIndex = listIdTutorial[nameTutorial];

        dbIndex = dbIndex > CalberixDatabase.TutorialData.Count ? 0 : dbIndex;
        return ListTutorialSteps[dbIndex];
    }

    /// <summary>
    /// Reports whether UpdateDataFromFile both read the file and passed it to the database.
    /// </summary>
    public bool LoadGame(string saveName)
    {
        if (UpdateDataFromFile(saveName))
            return true;

        return false;
    }

    /// <summary>
    /// Updqte Save Data From file
    /// </summary>
    /// <param name="FileLocation"></param>
    bool UpdateDataFromFile(string FileLocation)
    {
        //treat this as read only
        BinaryFormatter _formatter = new BinaryFormatter { Binder = new SaveTypeBinder() };

        //chance that user has not saved on his/her data
        if (File.Exists(SavePath + "/" + FileLocation + "/Save.gd"))
        {
            //treat this as read only
            using (FileStream _fileStream = new FileStream(SavePath + "/" + FileLocation + "/Save.gd", FileMode.Open))
            {
                // SaveModel is assigned only after Deserialize returns, so a failed read keeps the
                // previous model in place.
                try
                {
                    SaveModel = _formatter.Deserialize(_fileStream) as SaveData;
                }
                catch (System.Exception ex)
                {
                    // Returning here also skips LoadSavedGame, so the database is not fed a
                    // half-read model.
                    Debug.LogError(ex + "Exception caught in encoding");
                    return false;
                }
            }
        }
        else
            return false;

        // Reached only after a successful read. The database rebuilds its state from the new
        // model.
        CalberixDatabase.LoadSavedGame(SaveModel);
        return true;
    }

    /// <summary>
    /// SaveModel must be cleared first, because GetGameCurrentData appends to its lists with Add.
    /// Without the clear, each save would repeat the previous save's entries.
    /// </summary>
    public bool SaveGame(string SaveName)
    {
        SaveModel.Clear();
        GetGameCurrentData();

        BinaryFormatter formatter = new BinaryFormatter();

        // CreateDirectory does nothing if the folder already exists.
        Directory.CreateDirectory(SavePath + "/" + SaveName);

        // FileMode.Create truncates an existing Save.gd before writing.
        using (FileStream fileStream = new FileStream(SavePath + "/" + SaveName + "/Save.gd", FileMode.Create))
        {
            try
            {
                formatter.Serialize(fileStream, SaveModel);
            }
            catch (System.Exception)
            {
                // On a serialization failure the method returns false without the confirm sound.
                return false;
            }
        }

        // The confirm sound plays only after the file has been written and closed.
        WwiseManager.Instance.PlaySFX(AK.EVENTS.CONFIRM);
        return true;
    }

    /// <summary>
    /// Writes ControllerSaveClass to SavePath/FolderName/FileName. Only IOException is caught, so
    /// any other exception reaches the caller.
    /// </summary>
    public bool SaveController(string FolderName, string FileName, ControllerSaveClass Data)
    {
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            Directory.CreateDirectory(SavePath + "/" + FolderName);

            using (Stream thestream = System.IO.File.Create(SavePath + "/" + FolderName + "/" + FileName))
            {
                bf.Serialize(thestream, Data);
            }
            WwiseManager.Instance.PlaySFX(AK.EVENTS.CONFIRM);
            return true;
        }
        catch (IOException)
        {
            return false;
        }
    }

    /// <summary>
    /// Stores a single string through BinaryFormatter. LoadSetting reads it back with a cast to
    /// string.
    /// </summary>
    public bool SaveSetting(string FolderName, string FileName, string Data)
    {
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            Directory.CreateDirectory(SavePath + "/" + FolderName);

            using (Stream thestream = System.IO.File.Create(SavePath + "/" + FolderName + "/" + FileName))
            {
                bf.Serialize(thestream, Data);
            }
            WwiseManager.Instance.PlaySFX(AK.EVENTS.CONFIRM);
            return true;
        }
        catch (IOException)
        {
            return false;
        }
    }

    /// <summary>
    /// A missing file and an unreadable file both return an empty string, which callers cannot tell
    /// apart from a stored empty setting.
    /// </summary>
    public string LoadSetting(string FolderName, string FileName)
    {
        BinaryFormatter _formatter = new BinaryFormatter { Binder = new SaveTypeBinder() };
        string returnValue = string.Empty;

        //chance that user has not saved on his/her data
        if (File.Exists(SavePath + "/" + FolderName + "/" + FileName))
        {
            //treat this as read only
            using (Stream _fileStream = File.Open(SavePath + "/" + FolderName + "/" + FileName, FileMode.Open))
            {
                try
                {
                    // If the file holds something other than a string, the cast throws
                    // InvalidCastException, which the catch below turns into an empty string.
                    returnValue = (string)_formatter.Deserialize(_fileStream);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex + "Exception caught in encoding");
                    return string.Empty;
                }
            }
        }
        else
            return string.Empty;

        return returnValue;
    }

    /// <summary>
    /// Returns null for a missing or unreadable file, and the deserialized object otherwise.
    /// </summary>
    public ControllerSaveClass LoadController(string FolderName, string FileName)
    {
        BinaryFormatter _formatter = new BinaryFormatter { Binder = new SaveTypeBinder() };
        ControllerSaveClass returnValue = new ControllerSaveClass();

        //chance that user has not saved on his/her data
        if (File.Exists(SavePath + "/" + FolderName + "/" + FileName))
        {
            //treat this as read only
            using (Stream _fileStream = File.Open(SavePath + "/" + FolderName + "/" + FileName, FileMode.Open))
            {
                try
                {
                    returnValue = (ControllerSaveClass)_formatter.Deserialize(_fileStream);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex + "Exception caught in encoding");
                    return null;
                }
            }
        }
        else
            return null;

        return returnValue;
    }

    /// <summary>
    /// This function is called when the player is saving game.
    /// </summary>
    public void GetGameCurrentData()
    {
        // Reads the live party and world and appends it to the SaveModel lists, which SaveGame has
        // just cleared. _modelChanger is reused across both character loops.
        PartyManager _partyManager = PartyManager.Instance;
        ModelChanger _modelChanger = null;
        #region PartyCharData
        // Active party members are saved with the final CharacterModel flag set to true.
        // Non-active members in the next loop are saved with false.
        foreach (MainCharacter character in _partyManager.CharacterParty)
        {
            // Defaults to model set 0 when the character has no ModelChanger.
            int CurrentModelSet = 0;
            _modelChanger = CalberixUtility.GetComponentInChildren<ModelChanger>(character.gameObject, -1, 0);
            if (_modelChanger != null)
            {
                CurrentModelSet = _modelChanger.CurrentModelSet;
            }

            MainCharacters.Add(new CharacterModel(character._ID, character._Name, character.Level, character.AttributePoint,
                    (int)character.CharacterAttackType, (int)character.BaseWeapon.Type, (int)character.BaseArmor.Type,
                    character.Health.Value, character.Gauge, character.CurrentEXP, CurrentModelSet, character.ClassLevel, character.Equipment().ID, true));
            // Attaches battle data to the entry just appended, which is the last element of the
            // list.
            MainCharacters[MainCharacters.Count - 1].KeepBattleData(character, _partyManager.BattleFormations);

            foreach (KeyValuePair<Calberix.core.Attribute, object> attributePair in character.BaseBattleAttributes)
            {
                // Each attribute value is unboxed with (int), which works only if the boxed object
                // is exactly an int. Any other type throws InvalidCastException.
                MainCharacterBattleAttributes.Add(new BattleAttribute(character._ID, (int)attributePair.Key, (int)attributePair.Value, string.Empty));
            }

            foreach (Element elems in character.CharacterElements.Elements)
            {
                MainCharacterElements.Add(new ElementModel(character._ID, (int)elems));
            }

            foreach (CommandData command in character.CommandPresets)
            {
                MainCharacterCommands.Add(command);
            }

            // Walks slots 0 to MaxItem-1 and saves only slots that hold an item with an ID. The
            // slot index i is stored with each item, so gaps between items are kept.
            for (int i = 0; i < character.MaxItem; i++)
            {
                if (character.Items[i] != null && character.Items[i].ItemMaster != null
                    && !string.IsNullOrEmpty(character.Items[i].ItemMaster._ID) && character.Items[i].ItemMaster._ID != string.Empty)
                {
                    MainCharacterItems.Add(new CharacterItemModel(character._ID, i, character.Items[i].ItemMaster._ID));
                }
            }
        }
        #endregion
        #region NPCData
        foreach (MainCharacter npc in _partyManager.NonActiveParty)
        {
            int CurrentModelSet = 0;
            _modelChanger = CalberixUtility.GetComponentInChildren<ModelChanger>(npc.gameObject, -1, 0);
            if (_modelChanger != null)
            {
                CurrentModelSet = _modelChanger.CurrentModelSet;
            }

            // Same record as for active members, except the final flag is false.
            MainCharacters.Add(new CharacterModel(npc._ID, npc._Name, npc.Level, npc.AttributePoint,
                    (int)npc.CharacterAttackType, (int)npc.BaseWeapon.Type, (int)npc.BaseArmor.Type,
                    npc.Health.Value, npc.Gauge, npc.CurrentEXP, CurrentModelSet, npc.ClassLevel, npc.Equipment().ID, false));
            MainCharacters[MainCharacters.Count - 1].KeepBattleData(npc, _partyManager.BattleFormations);

            foreach (KeyValuePair<Calberix.core.Attribute, object> attributePair in npc.BaseBattleAttributes)
            {
                MainCharacterBattleAttributes.Add(new BattleAttribute(npc._ID, (int)attributePair.Key, (int)attributePair.Value, string.Empty));
            }

            foreach (Element elems in npc.CharacterElements.Elements)
            {
                MainCharacterElements.Add(new ElementModel(npc._ID, (int)elems));
            }

            foreach (CommandData command in npc.CommandPresets)
            {
                MainCharacterCommands.Add(command);
            }

            for (int i = 0; i < npc.MaxItem; i++)
            {
                if (npc.Items[i] != null && npc.Items[i].ItemMaster != null
                    && !string.IsNullOrEmpty(npc.Items[i].ItemMaster._ID) && npc.Items[i].ItemMaster._ID != string.Empty)
                {
                    // The slot index is kept, as in the active-party loop.
                    MainCharacterItems.Add(new CharacterItemModel(npc._ID, i, npc.Items[i].ItemMaster._ID));
                }
            }
        }
        #endregion

        #region Skill & Magic
        // Copies each entry into a new SavedMagic, so later changes to the party's list do not
        // alter the saved one.
        foreach (SavedMagic magic in _partyManager.LearnedMagics)
            ForceLearnedMagics.Add(new SavedMagic(magic.CharacterID, magic.MagicID));

        foreach (SavedSkill skill in _partyManager.LearnedSkill)
            ForceLearnedSkills.Add(new SavedSkill(skill.CharacterID, skill.SkillID));

        #endregion

        #region BattleFormation
        // Saves each formation as the character's ID plus its position.
        foreach (BattleFormation battleFormation in _partyManager.BattleFormations.Formations)
        {
            BattleFormations.Add(new BattleFormationModel(battleFormation.Character._ID, battleFormation.Position));
        }

        if (_partyManager.StoredBattleFormation != null)
        {
            // Each string must contain at least three '_'-separated parts: ID, X and Y. A shorter
            // string throws IndexOutOfRangeException, and the ID itself must not contain '_'. For
            // example, "a_12.5_40" becomes ID "a" at (12.5, 40).
            foreach (string battleFormation in _partyManager.StoredBattleFormation)
            {
                string[] splitResult = battleFormation.Split('_');
                //0_1_32,464_380
                //0:CharacterID, 1:X Position, 2: Y Position
                StoredFormations.Add(new BattleFormationModel(splitResult[0],
                    new Vector2(float.Parse(splitResult[1]), float.Parse(splitResult[2]))));
            }
        }
        #endregion

        #region Inventory
        // Flattens every inner collection of Inventory.Items into one list of ID and stack pairs.
        // Which inner collection an item came from is not saved.
        for (int i = 0; i < _partyManager.Inventory.Items.Length; i++)
        {
            foreach (ItemSlot items in _partyManager.Inventory.Items[i])
            {
                InventoryItems.Add(new ItemModel(items.ItemMaster._ID, items.Stack));
            }
        }
        #endregion

        #region Storage
        // Same flattening as for the inventory, applied to storage.
        for (int i = 0; i < _partyManager.Storage.Items.Length; i++)
        {
            foreach (ItemSlot items in _partyManager.Storage.Items[i])
            {
                StorageItems.Add(new ItemModel(items.ItemMaster._ID, items.Stack));
            }
        }
        #endregion

        #region Unlocked Blueprints
        // Appends the party's blueprint objects themselves, not copies.
        for (int i = 0; i < _partyManager.UnlockedBlueprints.Count; i++)
        {
            UnlockedBlueprints.Add(_partyManager.UnlockedBlueprints[i]);
        }
        #endregion

        #region Tutorial
        // Only finished tutorials are stored. The Contains check keeps each name in the list once.
        foreach (var item in _partyManager.TutorialProgress)
        {
            if (item.Value)
            {
                if (!TutorialCompleted.Contains(item.Key))
                {
                    TutorialCompleted.Add(item.Key);
                }
            }
        }
        #endregion
        #region BackerRewards #SimpleRewards
        foreach (var reward in _partyManager.UnlockedBackerReward)
        {
            ObtainedBackerRewards.Add(reward);
        }
        #endregion

        // Replaces the list wholesale instead of appending.
        MiniGameData = _partyManager.MiniGameLeaderboard.SerializeData();

        // Copy writes into the existing AchievementData object, so SaveModel must hold a non-null
        // one after Clear. The same applies to StoryProgressions and WorldInfo below.
        AchievementData.Copy(_partyManager.AchievementData);

        TotalEXP = _partyManager.TotalEXP;
        StoryProgressions.Copy(_partyManager.StoryProgression);

        // Builds a fresh WorldState. The next line then overwrites its gold with the inventory's
        // gold, so the inventory value is the one saved.
        State = new WorldState(_partyManager.State.gameArea, _partyManager.State.gameSubArea, _partyManager.State.gamePortal, _partyManager.State.currChapter, _partyManager.State.currPhase, _partyManager.State.currGold);
        State.currGold = _partyManager.Inventory.Gold;
        // Requires a current player in AreaController. Position and the four quaternion components
        // are stored as separate floats.
        Vector3 playerPos = AreaController.Instance.CurrPlayer.transform.position;
        Quaternion playerRot = AreaController.Instance.CurrPlayer.transform.rotation;
        State.PosX = playerPos.x; State.PosY = playerPos.y; State.PosZ = playerPos.z;
        State.RotX = playerRot.x; State.RotY = playerRot.y; State.RotZ = playerRot.z; State.RotW = playerRot.w;
        // Saved play time is the loaded time plus the real time since the scene started. For
        // example, 3600 loaded, scene start at 20 and now 320 gives 3900.
        State.TimeElapsed = _InitialTime + Time.realtimeSinceStartup - _WorldSceneStartTime;
        List<SavedQuest> questSave;
        List<SavedTask> taskSave;
        // QuestManager supplies fresh lists, which replace the saved quest and task lists rather
        // than adding to them.
        QuestManager.Instance.GetUpdatedDataQuest(out questSave, out taskSave);
        QuestProgression = questSave;
        TaskProgression = taskSave;

        WorldInfo.Copy(_partyManager.WorldInfo);
    }

    /// <summary>
    /// Deletes the whole save folder recursively, including any other files in it. Only IOException
    /// is turned into false, so other exceptions reach the caller.
    /// </summary>
    public bool DeleteFile(string saveName)
    {
        try
        {
            Directory.Delete(SavePath + "/" + saveName, true);
            return true;
        }
        catch (IOException)
        {
            return false;
        }
    }
}
