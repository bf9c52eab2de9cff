/*
 * Keeps the player's party and saved progress on one object that survives scene loads, and defines
 * the event payload classes that other code raises. A new game goes through NewGameInitiation and
 * a loaded game through DeserializeFromSave. Both destroy old character objects, call Initialize
 * to replace most containers, and then fill the party, inventory, formations, world state and
 * story data from CalberixBackend. Both spread that work over frames and set _ReadyToPlay last.
 * Characters are instantiated from the character asset bundle, parented under this object and kept
 * in an active or a reserve list, with a "char_<id>" world fact recording which. Other code
 * reaches the manager through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Calberix.core;
using Calberix.database;

public class FootStepEvent : GameEvent
{
    public bool IsRun;
    public GameObject Feet;

    public FootStepEvent(bool IsRun, GameObject feet) { this.IsRun = IsRun; Feet = feet; }
}

public class UnlockCityPointsEvent : GameEvent
{
    /// <summary>
    /// Holds the caller's array itself rather than a copy, so later changes to that array show
    /// through the event.
    /// </summary>
    public string[] pointsToUnlock;

    public UnlockCityPointsEvent(string[] name)
    {
        this.pointsToUnlock = name ;
    }
}

public class UnlockWorldMapPointEvent : GameEvent
{
    public string[] pointsToUnlock;

    public UnlockWorldMapPointEvent(string[] name)
    {
        this.pointsToUnlock = name;
    }
}

public class LockCityPointsEvent : GameEvent
{
    public string[] pointsToLock;

    public LockCityPointsEvent(string[] name)
    {
        this.pointsToLock = name;
    }
}

public class LockWorldMapPointEvent : GameEvent
{
    public string[] pointsToLock;

    public LockWorldMapPointEvent(string[] name)
    {
        this.pointsToLock = name;
    }
}

public class TogglePortalIndicatorEvent : GameEvent
{
    public bool isRendered;

    public TogglePortalIndicatorEvent(bool isRendered)
    {
        this.isRendered = isRendered;
    }
}

public class ModRoomVersionEvent : GameEvent
{
    public SubAreaInfo modInfo;
    public bool modCurrentRoom;

    /// <summary>
    /// modCurrentRoom defaults to false when a caller passes only the room info.
    /// </summary>
    public ModRoomVersionEvent(SubAreaInfo modInfo, bool modCurrentRoom = false)
    {
        this.modInfo = modInfo;
        this.modCurrentRoom = modCurrentRoom;
    }
}

public class ChangeModelEvent : GameEvent
{
    public string ModelId;
    public int SetIndex;

    public ChangeModelEvent(string newModelId, int newSetIndex) { ModelId = newModelId; SetIndex = newSetIndex; }
}

public class PoisonEvent : GameEvent
{
    public PoisonEvent()
    {
    }
}

public class FrostBiteResetEvent : GameEvent
{
    public float FadeTime;

    public FrostBiteResetEvent(float fadeTime) { FadeTime = fadeTime; }
}

public class FrostBiteEvent : GameEvent
{
    public bool IsDamage;
    public FrostBite.FrostEffect Effect;

    /// <summary>
    /// damage defaults to false, so an event built from an effect alone has IsDamage false.
    /// </summary>
    public FrostBiteEvent(FrostBite.FrostEffect effect, bool damage = false)
    {
        IsDamage = damage;
        Effect = effect;
    }
}

public class StartFrostBiteEvent : GameEvent
{
    public bool stop;

    /// <summary>
    /// With no argument stop is false.
    /// </summary>
    public StartFrostBiteEvent(bool stop = false)
    {
        this.stop = stop;
    }
}

public class TeleportPlayerEvent : GameEvent
{
    public string targetPlace;
    public string targetPortal;

    /// <summary>
    /// targetPortal is optional and stays null when only a place is given.
    /// </summary>
    public TeleportPlayerEvent(string targetPlace, string targetPortal = null)
    {
        this.targetPlace = targetPlace;
        this.targetPortal = targetPortal;
    }
}

public class LoadAreaEvent : GameEvent
{
    public Area AreaData;

    public LoadAreaEvent(Area area)
    {
        AreaData = area ;
    }
}

public class StartTimerEvent : GameEvent
{	
	public float timer;
	
	public StartTimerEvent(float timer)
	{
		this.timer = timer;
	}
}

public class FirstStep : GameEvent
{
    public FirstStep() { }
}

public class CutsceneStartedEvent : GameEvent
{
    public CutsceneStartedEvent() { }
}
public class SetEncumberedEvent : GameEvent
{
    public bool IsEncumbered;
    public SetEncumberedEvent(bool isEncumbered) { IsEncumbered = isEncumbered; }
}

public class CheckEncumberedEvent : GameEvent
{
    public CheckEncumberedEvent() { }
}

public class ShowNPCIconEvent : GameEvent
{
    public string NameIcon;
    public Transform Target;

    public ShowNPCIconEvent(string nameIcon, Transform target) { NameIcon = nameIcon; Target = target; }
}

public class HideNPCIconEvent : GameEvent
{
    public bool Hide;

    public HideNPCIconEvent(bool hide) { Hide = hide; }
}

public class PlayMiniGameEvent : GameEvent
{
    public MiniGameType type;
    public PlayMiniGameEvent(MiniGameType type)
    {
        this.type = type;
    }
}

public class FencingGameEvent : GameEvent
{
    public string NpcID;
    public bool IsEndless;
    public Transform TeleTransform;
    public Vector3 TeleLocation;

    /// <summary>
    /// TeleLocation is read from the transform once, here, so moving the transform later does not
    /// change it; with no transform it stays at the Vector3 default of zero.
    /// </summary>
    public FencingGameEvent(string npcID, bool isEndless, Transform teleTransform = null)
    {
        NpcID = npcID;
        IsEndless = isEndless;
        TeleTransform = teleTransform;
        if (teleTransform != null)
        {
            TeleLocation = teleTransform.position;
        }
    }

    /// <summary>
    /// Used when only a position is known; TeleTransform stays null.
    /// </summary>
    public FencingGameEvent(string npcID, bool isEndless, Vector3 teleLocation)
    {
        NpcID = npcID;
        IsEndless = isEndless;
        TeleLocation = teleLocation;
    }
}

public class FencingNextRoundEvent : GameEvent
{
    public int LeftHPGauge;
    public int LeftAPGauge;

    public FencingNextRoundEvent(int leftHP, int leftAP)
    {
        LeftHPGauge = leftHP;
        LeftAPGauge = leftAP;
    }
}

public class FencingEndEvent : GameEvent
{
    public bool IsWin;

    public FencingEndEvent(bool isWin)
    {
        IsWin = isWin;
    }
}

public class CloseFencingEvent : GameEvent
{
    public CloseFencingEvent() { }
}

public class FencingAddScoreEvent : GameEvent
{
    public bool IsScoreHit;
    /// <summary>
    /// Starts at 1, so the single-argument constructor leaves Multiplier at 1.
    /// </summary>
    public float Multiplier = 1;

    public FencingAddScoreEvent(bool isScoreHit)
    {
        IsScoreHit = isScoreHit;
    }

    public FencingAddScoreEvent(bool isScoreHit, float multiplier)
    {
        IsScoreHit = isScoreHit;
        Multiplier = multiplier;
    }
}

public class OpenMiniGameLeaderboardEvent : GameEvent
{
    public bool open;
    public MiniGameType type;
    public OpenMiniGameLeaderboardEvent(MiniGameType type)
    {
        this.open = true;
        this.type = type;
    }
    /// <summary>
    /// The parameterless form builds a close request: open is false and type keeps its default
    /// value.
    /// </summary>
    public OpenMiniGameLeaderboardEvent()
    {
        this.open = false;
    }
}

public class CloseMiniGameScoreEvent : GameEvent
{
    public int score;
    public MiniGameType type;

    public CloseMiniGameScoreEvent(int score, MiniGameType type)
    {
        this.score = score;
        this.type = type;
    }
}

public class OpenMiniGameTradePointEvent : GameEvent
{
    public bool open;

    public OpenMiniGameTradePointEvent(bool open)
    {
        this.open = open;
    }
    /// <summary>
    /// Same as passing false.
    /// </summary>
    public OpenMiniGameTradePointEvent()
    {
        this.open = false;
    }
}

public class ScoreCountEvent : GameEvent
{
    public int Score;
    public bool IsForced;
    /// <summary>
    /// IsForced defaults to false.
    /// </summary>
    public ScoreCountEvent(int score, bool isForced = false)
    {
        Score = score;
        IsForced = isForced;
    }
}

public class TradeRewardMiniGameEvent : GameEvent
{
    public int index;

    public TradeRewardMiniGameEvent(int index)
    {
        this.index = index;
    }
}

public class ChangeVideoQualityEvent : GameEvent
{
    public ChangeVideoQualityEvent() { }
}

public class AlterPuzzleResetEvent : GameEvent
{
    public int PuzzleIndex;

    public AlterPuzzleResetEvent(int index) { PuzzleIndex = index; }
}

// Disable Pausing
public class SetEnablePauseEvent : GameEvent
{
    public bool IsAllowed; //true to enable pause, false to disable Pause

    public SetEnablePauseEvent(bool allow) { IsAllowed = allow; }
}
public class BreathEvent : GameEvent
{
	public enum Status{ breath, breathrepeating }
	
    public Status Command;
    public GameObject owner;

    public BreathEvent(Status status, GameObject owner) { this.owner = owner; Command = status; }
}

public class PlayerEnabled : GameEvent
{
    public bool Active;
    public PlayerEnabled(bool active) { Active = active; }
}

public class PartyManager : MonoBehaviour
{
    public enum StoryPhase
    {
        Prolog = 0,
        World,
    }

    /// <summary>
    /// Active members; load-time formation, stat and weapon setup run over this list, and
    /// GetCharacter searches only it.
    /// </summary>
    public List<MainCharacter> CharacterParty;
    /// <summary>
    /// Reserve members; SetCharacterActive and SetCharacterNonActive move members between this list
    /// and CharacterParty.
    /// </summary>
    public List<MainCharacter> NonActiveParty;
    public Inventory Inventory = null;
    /// <summary>
    /// Left out of Unity serialization; Initialize creates it empty and DeserializeFromSave fills
    /// it from the saved storage items.
    /// </summary>
    [System.NonSerialized]
    public Storage Storage = null;
    public List<BluePrint> UnlockedBlueprints = null;
    public List<SavedMagic> LearnedMagics = null;
    public List<SavedSkill> LearnedSkill = null;
    public BattleFormations BattleFormations;
    /// <summary>
    /// Entries of the form "&lt;characterId&gt;_&lt;x&gt;_&lt;y&gt;", written by StoreFormation or
    /// taken from the save and joined by ApplyStoredFormation; null when a save held none.
    /// </summary>
    public string[] StoredBattleFormation = null;
    public WorldState State = null;
    public StoryProgression StoryProgression = null;
    /// <summary>
    /// Maps a tutorial name to its seen flag; a new game adds every known step as false, and a load
    /// overwrites existing names or adds new ones from the saved table.
    /// </summary>
    public Dictionary<string, bool> TutorialProgress = null;
    public List<string> UnlockedBackerReward;

    public MiniGameLeaderboard MiniGameLeaderboard;
    public CalberixAchivementClient AchievementData;
    public WorldInfoModel WorldInfo;

    /// <summary>
    /// Party-wide experience; a character created outside a save load takes its StoredExperience
    /// from this value.
    /// </summary>
    public int TotalEXP;
    /// <summary>
    /// Set true only as the last step of NewGameInitiation or DeserializeFromSave.
    /// </summary>
    public bool _ReadyToPlay;

    /// <summary>
    /// When true inside the editor, CreateCharacter does not instantiate the prefab from the
    /// bundle.
    /// </summary>
    public bool _LoadFromPath;

    /// <summary>
    /// Cache behind Instance; cleared in OnApplicationQuit.
    /// </summary>
    private static PartyManager s_Instance = null;
    /// <summary>
    /// Moves an event ID from the active list to the finished list and adds it there only once; an
    /// ID that is not active is left alone even if it was never finished. E.g. with active [A, B]
    /// and finished [], finishing B leaves active [A] and finished [B].
    /// </summary>
    public static void SceneFinished(string activatedSceneID)
    {
        if (Instance.StoryProgression.ActiveEventID.Exists(x => x == activatedSceneID))
        {
            Instance.StoryProgression.ActiveEventID.Remove(activatedSceneID);
            if (!Instance.StoryProgression.FinishedEventID.Contains(activatedSceneID))
            {
                Instance.StoryProgression.FinishedEventID.Add(activatedSceneID);
            }
        }
    }
    public static PartyManager Instance
    {
        get
        {
            // Searches with FindObjectOfType on each call while the cache is empty, then returns
            // the cached manager; it returns null when no PartyManager exists.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PartyManager)) as PartyManager;
            }
            return s_Instance;
        }
    }

    void Awake()
    {
        // The party object and every character parented under it survive scene loads, so the
        // cached Instance stays valid.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Replaces the party lists, inventory, storage, unlocks, formations, world info, story
    /// progress, tutorial table, leaderboard, achievements and backer rewards with new objects and
    /// zeroes TotalEXP; State, LearnedSkill and StoredBattleFormation are not touched here.
    /// </summary>
    public void Initialize()
    {
        CharacterParty = new List<MainCharacter>();
        NonActiveParty = new List<MainCharacter>();
        Inventory = new Inventory();
        Storage = new Storage();

        UnlockedBlueprints = new List<BluePrint>();

        LearnedMagics = new List<SavedMagic>();
        BattleFormations = new BattleFormations();
        WorldInfo = new WorldInfoModel();
        StoryProgression = new StoryProgression();
        TutorialProgress = new Dictionary<string,bool>();
        MiniGameLeaderboard = new MiniGameLeaderboard();
        // The new achievement client takes the Active setting of the previous one.
        AchievementData = new CalberixAchivementClient(AchievementData.Active);
        UnlockedBackerReward = new List<string>();

        TotalEXP = 0;

        // Bundle setup runs only when an AssetBundleManager instance exists.
        if (AssetBundleManager._Instance != null)
            AssetBundleManager._Instance.Initiate(false);
    }

    /// <summary>
    /// Rebuild listener in case of disable
    /// Because after some destroy and build, party will still persist and new instance of this class will has no listener
    /// </summary>
    public void EnableListener()
    {
        EventManager.Instance.AddListener<PlayerMoveAreaEvent>(PlayerMoveArea);
        EventManager.Instance.AddListener<ChangeModelEvent>(ChangeModel);
    }

    /// <summary>
    /// Builds a fresh game in order: listeners, removal of old characters, new containers, starting
    /// items, tutorials, world state, the first quest and the player character.
    /// </summary>
    public IEnumerator NewGameInitiation()
    {
        EnableListener();

        // Must finish before Initialize, which replaces CharacterParty and NonActiveParty and
        // would drop the references to the objects being destroyed.
        yield return StartCoroutine(DestroyInstantiatedCharacter());
        Initialize();

        // A new game starts at weight level 1.
        Inventory.MaxWeight = (int)CalberixBackend.Instance.GetConstantValueFormula("WeightLevel_1");

        // Each inventory data entry lists starting item IDs with stacks, and a frame passes after
        // each item to spread the work.
        for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.inventoryData.Count; i++)
        {
            foreach (InventoryModel.ItemID itemInv in CalberixBackend.Instance.CalberixDatabase.inventoryData.Get(i).item)
            {
                // The item is looked up by AllItemID, and its own _ID selects the item that is
                // actually added.
                Item itemTemp = CalberixBackend.Instance.ItemData[itemInv.AllItemID];
                Inventory.AddItems(CalberixBackend.Instance.ItemData[itemTemp._ID], itemInv.Stack);
                yield return null;
            }
        }

        // Backend InventoryItems are added after the data entries, one item per frame.
        foreach (ItemModel itemModel in CalberixBackend.Instance.InventoryItems)
        {
            Inventory.AddItems(CalberixBackend.Instance.ItemData[itemModel.ItemId], itemModel.Stack);
            yield return null;
        }

        // Every known tutorial step starts unseen, and a name already present is not added twice.
        foreach (TutorialSteps tut in CalberixBackend.Instance.ListTutorialSteps)
        {
            if (!TutorialProgress.ContainsKey(tut.Name)) 
                TutorialProgress.Add(tut.Name, false);
        }

        StoryProgression = new StoryProgression();

        AchievementData.SetChapter(1, true);

        // Sets the starting area, sub-area and portal, with the cash of the first inventory data
        // entry, which is copied into the inventory next.
        State = new WorldState("Tel Harran", "Tel_Harran_Jubla_Arena", "Portal_west" ,1, 0, CalberixBackend.Instance.CalberixDatabase.inventoryData.Get(0).NewGameCash);
        Inventory.Gold = State.currGold;


        TotalEXP = 0;

        // Only this first quest is handed to QuestManager, with null for the branching data.
        SavedQuest firstQuest = new SavedQuest("MQ-0101");
        QuestManager.Instance.InitDataQuest(new List<SavedQuest>() { firstQuest }, null);

        WorldInfo.Copy(CalberixBackend.Instance.WorldInfo);
        // Player ID "0" is looked up in PartyData and created as an active member, with a
        // formation slot if its data gives one.
        AddNewCharacter("0"); // add Player character

        MiniGameLeaderboard.SetDataDefault();

        _ReadyToPlay = true;
        
        
    }

    /// <summary>
    /// Rebuilds the party from the save loaded into CalberixBackend. The steps depend on each
    /// other: characters come before formations, formations before the player's row check, and the
    /// inventory is rebuilt after the members so their item slots can be remapped; the ready flag
    /// is set last.
    /// </summary>
    public IEnumerator DeserializeFromSave()
    {
    	
    	
        //clean up first before load
        yield return StartCoroutine(DestroyInstantiatedCharacter());
        Initialize();
        EnableListener();
        
        // Built before the characters are created, so the items they equip come from an inventory.
        Inventory = new Inventory(CalberixBackend.Instance.CalberixDatabase.inventoryData.Get(0));

        //GameSetting
        GameSetting.Deserialize();

        //WorldInfo
        WorldInfo.Copy(CalberixBackend.Instance.WorldInfo);
        // The backend defaults are copied first, and the saved attributes are applied over them.
        WorldInfo.Deserialize(CalberixBackend.Instance.CalberixDatabase.worldInfoData.Get(0).Attributes);

        //characters
        List<CharacterModel> charactersData = CalberixBackend.Instance.CalberixDatabase.charStatData.Characters;
        AssetBundle charBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.Character);
        for (int i = 0; i < charactersData.Count; i++)
        {
            MainCharacter c = null;
            // IsActive in the save decides whether the character lands in the active or the
            // reserve list.
            if (charactersData[i].IsActive)
            {
                c = CreateCharacter(charactersData[i], true, charBundle, true);
            }
            else
            {
                c = CreateCharacter(charactersData[i], true, charBundle, false);
            }
        }
        // The bundle is released once, after every character has been created from it.
        AssetBundleManager.DoneUsing(AssetBundleManager.AssetBundleType.Character);
        foreach (QuestModel q in CalberixBackend.Instance.CalberixDatabase.questData.Quests)
        {
            // Each saved quest model supplies its quest list and branching data.
            QuestManager.Instance.InitDataQuest(q.QuestDatas,q.BranchingQC);
        }
        //Translate id to real id
        List<BattleFormationModel> battleFormationData = CalberixBackend.Instance.CalberixDatabase.battleFormationData.BattleFormations;
        // Lines the saved formation list up with the templates by Index. A missing index gets its
        // template inserted at i, and an existing entry is replaced by the template but keeps its
        // saved Index. E.g. with templates 0..2 and saved Index values 0 and 2, index 1 is filled
        // by inserting template 1, giving [t0, t1, t2].
        for (int i = 0; i < CalberixBackend.Instance.FormationTemplates.Count; i++)
        {
            BattleFormationModel temp = CalberixBackend.Instance.FormationTemplates[i];
            BattleFormationModel savedValue = battleFormationData.Find(x => x.Index == i);
            if (savedValue == null)
            {
                battleFormationData.Insert(i, temp);
                continue;
            }
            int index = savedValue.Index;
            savedValue = temp;
            savedValue.Index = index;
            battleFormationData[i] = savedValue;
        }
        // Copied here because the chapter drives the next loop; it is copied again near the end.
        CalberixBackend.Instance.CalberixDatabase.storyProgress.CopyTo(StoryProgression);
        // From the current chapter down to chapter 1, removes at most one saved formation whose
        // name is listed for that chapter, since the break ends only the inner search. E.g.
        // chapter 2 checks Formations[2] and then Formations[1], removing up to two entries;
        // chapter 0 removes none.
        for (int i = (int)StoryProgression.Chapter; i > 0; i--)
        {
            foreach (string dataName in CalberixBackend.Instance.Formations[i])
            {
                BattleFormationModel temp = battleFormationData.Find(x => x.Name == dataName);
                if (temp != null)
                {
                    battleFormationData.Remove(temp);
                    break;
                }
            }
        }
        // Counts the entries with FormationLabel 0.
        int formationCount = 0;
        foreach (BattleFormationModel formation in battleFormationData)
        {
            if (formation.FormationLabel == 0)
            {
                formationCount++;
            }
        }

        int formationIndex = 0;
        // Runs only when some entries are not label 0. For each counted entry it copies the
        // current front entry into the template for the member's class and removes it, so the next
        // pass sees the following entry.
        if (formationCount < battleFormationData.Count)
        {
            for (int i = formationCount; i > 0; i--)
            {
                if ((object)CharacterParty[formationIndex] != null)
                {
                    int targetIndex = CalberixUtility.GetBattleFormationIndex((BattleFormation.FormationClass)CharacterParty[formationIndex].CharacterAttackType);
                    BattleFormationModel target = CalberixBackend.Instance.FormationTemplates[targetIndex];
                    BattleFormation.Copy(ref target, battleFormationData[0]);
                    CalberixBackend.Instance.FormationTemplates[targetIndex] = target;
                    battleFormationData.RemoveAt(0);
                    formationIndex++;
                }
            }
        }
        // Members still without a formation take label-1 entries in list order until every member
        // has one. E.g. in a party of 3 with 2 label-0 entries, members 0 and 1 were served above
        // and member 2 gets the first label-1 entry.
        if (formationIndex < CharacterParty.Count)
        {
            foreach (BattleFormationModel formation in battleFormationData)
            {
                if (formation.FormationLabel == 1)
                {
                    int targetIndex = CalberixUtility.GetBattleFormationIndex((BattleFormation.FormationClass)CharacterParty[formationIndex].CharacterAttackType);
                    BattleFormationModel target = CalberixBackend.Instance.FormationTemplates[targetIndex];
                    BattleFormation.Copy(ref target, formation);
                    CalberixBackend.Instance.FormationTemplates[targetIndex] = target;
                    formationIndex++;
                    if (formationIndex >= CharacterParty.Count)
                    {
                        break;
                    }
                }
            }
        }

        // The party's formations start as a copy of the backend's, and the saved positions are
        // added next.
        BattleFormations.Copy(CalberixBackend.Instance.BattleFormations);

        var castPartyData = CalberixBackend.Instance.CalberixDatabase.PartyData;
        for (int i = 0; i < castPartyData.Count; i++)
        {
            PartyDataModelTest partyData = castPartyData.Get(i);
            // Negative coordinates mean the party data gives no position.
            if (partyData.Formation.x >= 0 && partyData.Formation.y >= 0)
                BattleFormations.AddFormation(GetCharacter(partyData.ID), partyData.Formation); // make sure player are the first member on formation and the leader of its position
        }
        List<BattleFormationModel> storedFormations = CalberixBackend.Instance.CalberixDatabase.battleFormationData.StoredFormations;
        // Stored formations become "<characterId>_<x>_<y>" strings; e.g. character 3 at 1, 0 gives
        // "3_1_0".
        StoredBattleFormation = storedFormations.Count > 0 ? storedFormations.ConvertAll(x => x.CharacterID + "_" + x.X + "_" + x.Y).ToArray() : null;
        // Row flag for the player's formation slot; it keeps its value across members but is read
        // only in the player branch.
        bool playerIsFront = true;
        for (int i = 0; i < CharacterParty.Count; i++)
        {
            CharacterModel charData = CalberixBackend.Instance.CharacterData[CharacterParty[i]._ID];
            CalberixBackend.Instance.CalberixDatabase.charStatData.GetCharacter(charData, CharacterParty[i]._ID);
            // Sometimes player data not in first index (GetCharacter always position Player in index 0 if exist)
            if (CharacterParty[i]._ID == "0") 
            {
                for (int j = 0; j < (int)Attribute.COUNT; j++)
                {
                    Attribute temp = (Attribute)j;
                    int cachedMaxAttr = charData.stats.MaxAttribute[j];
                    // A saved maximum of 10 or less is not used, and the member's base stat
                    // becomes the maximum instead. E.g. a saved 8 gives BaseStats[j] and a saved
                    // 14 gives 14; either way the modifier base value is refreshed.
                    if (cachedMaxAttr <= 10)
                    {
                        CharacterParty[i].SetMaxAttribute(temp, CharacterParty[i].BaseStats[j]);
                        CharacterParty[i].StatModModel.SetAttributeBaseValue(temp, CharacterParty[i].StatModModel.GetBaseValue(temp));
                    }
                    else
                    {
                        CharacterParty[i].SetMaxAttribute(temp, cachedMaxAttr);
                        CharacterParty[i].StatModModel.SetAttributeBaseValue(temp, CharacterParty[i].StatModModel.GetBaseValue(temp));
                    }
                }
                // Level 0 or below means unset, so the player's current level is kept.
                if (charData.Level <= 0)
                {
                    CharacterParty[i].SetLevel(CharacterParty[i].Level);
                }
                else
                {
                    CharacterParty[i].SetLevel(charData.Level);
                }
                CharacterParty[i].SetATPoint(charData.ATP);
                // Flips the row flag for each party member that IsExist finds at column 0 of the
                // current row, stopping at the first one not found; the final flag picks the
                // player's row.
                foreach (MainCharacter player in CharacterParty)
                {
                    if (!BattleFormations.IsExist(player._ID, playerIsFront, 0))
                    {
                        break;
                    }
                    playerIsFront = !playerIsFront;
                }
                // The player is added in the chosen row at its saved Y only when not already
                // there, and the flag flips afterwards.
                if (!BattleFormations.IsExist(CharacterParty[i]._ID, playerIsFront, 0))
                {
                    BattleFormations.AddFormation(CharacterParty[i], new Vector2(playerIsFront ? BattleFormation.FrontRow : BattleFormation.BackRow, charData.PlayerFormationPosY));
                    playerIsFront = !playerIsFront;
                }
                CharacterParty[i].CharacterAttackType = (CharacterAttackType)CharacterParty[i]._ID.ToCharArray()[0];
            }
            // Limiter weapons get their saved limiter vector back.
            if (CharacterParty[i].GetWeapon() is LimiterWeapon)
            {
                ((LimiterWeapon)CharacterParty[i].GetWeapon()).SetPerform(new Vector3(charData.Limiter.x, charData.Limiter.y, charData.Limiter.z));
            }
            // Gauge and discharge time are restored for every active member, player or not.
            CharacterParty[i].SetGauge(charData.gauge);
            CharacterParty[i].SetDischargeTime(charData.DischargeTime);
        }
        //assign formation in saved game to battle formations
        BattleFormations.DestroyAllPlayer();

        //inventory
        Inventory = new Inventory(CalberixBackend.Instance.CalberixDatabase.inventoryData.Get(0));
        // The members' item slots were taken from the inventory built before them: they point into this one now.
        foreach (MainCharacter c in CharacterParty.Concat(NonActiveParty))
            for (int i = 0; i < c.Items.Count; i++)
                if (c.Items[i] != null && c.Items[i].ItemMaster != null) c.Items[i] = Inventory.GetItem(c.Items[i].ItemMaster._ID);
        // The player's class level sets the weight it carries; storage keeps the saved game's items.
        Inventory.MaxWeight = (int)CalberixBackend.Instance.GetConstantValueFormula("WeightLevel_" + GetCharacter("0").ClassLevel);
        // Initialize emptied Storage at the start of the load, so these are its only items.
        foreach (ItemModel itemModel in CalberixBackend.Instance.StorageItems)
            Storage.AddItems(CalberixBackend.Instance.ItemData[itemModel.ItemId], itemModel.Stack);

        //unlockable
        UnlockedBlueprints = new List<BluePrint>();
        // UnlockBlueprint skips duplicate IDs and keeps the list sorted, so the saved IDs may come
        // in any order.
        for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.BluePrints.UnlockedBlueprintID.Count; i++)
        {
            UnlockBlueprint(CalberixBackend.Instance.BluePrintData[CalberixBackend.Instance.CalberixDatabase.BluePrints.UnlockedBlueprintID[i]]);
        }

        //areastate
        State = new WorldState(CalberixBackend.Instance.CalberixDatabase.worldStateData.WorldStates[0].gameArea, CalberixBackend.Instance.CalberixDatabase.worldStateData.WorldStates[0].gameSubArea, CalberixBackend.Instance.CalberixDatabase.worldStateData.WorldStates[0].gamePortal, CalberixBackend.Instance.CalberixDatabase.worldStateData.WorldStates[0].gameEp, CalberixBackend.Instance.CalberixDatabase.worldStateData.WorldStates[0].gameMapNo, CalberixBackend.Instance.CalberixDatabase.worldStateData.WorldStates[0].gold);
        Inventory.Gold = State.currGold;

        //storyprogression
        CalberixBackend.Instance.CalberixDatabase.storyProgress.CopyTo(StoryProgression);

        SceneStatusFilter.FilterScene(quest: false);
        SceneStatusFilter.FilterScene(tutorial: true, progression: false);
        // For each active member the loaded weapon is selected, only the player relearns magic,
        // and every member relearns normal skills.
        for (int i = 0; i < CharacterParty.Count; i++)
        {
            MainCharacter c = CharacterParty[i];
            //Select Weapon
            c.SelectLoadedEquippedWeapon();
            //Get Build Latest
            if (c._ID == "0")
            {
                List<LockedMagic> lock1 = c.LearnMagic(true);
            }

            List<LockedSkill> lock2 = c.LearnNormalSkill(true);
            // A living player is swapped with the member at index 0; that member was already
            // handled at i = 0, so the loop neither skips nor repeats anyone.
            if (c._ID == "0" && !c.IsDead())
            {
                CharacterParty.Swap(CharacterParty.IndexOf(c), 0);
            }
        }

        //game setting
        GameSetting.Deserialize();

        yield return null;
        yield return null;
        // Saved tutorial flags override the defaults, and names missing from the table are added.
        foreach (KeyValuePair<string, bool> val in CalberixBackend.Instance.CalberixDatabase.Tutorial.TutorialSeen)
        {
            if (TutorialProgress.ContainsKey(val.Key))
                TutorialProgress[val.Key] = val.Value;
            else
                TutorialProgress.Add(val.Key, val.Value);
        }
        // Give player some gold automatically (developing purpose only)
        if (CalberixBackend.Instance.Env.type != CalberixEnv.Type.Production && CalberixBackend.Instance.Env.type != CalberixEnv.Type.Dev)
        {
            Inventory.AddCurrency(111111);
        }

        // wait until all weapons are fully initialized and listening to other events that care to their stats
        yield return null;
        
        yield return null;

        // Achievement and leaderboard data are applied only after the frames above have passed.
        AchievementData.SetData(CalberixBackend.Instance.CalberixDatabase.AchievementData);

        MiniGameLeaderboard.SetData(CalberixBackend.Instance.CalberixDatabase.MiniGameLeaderboard);
        // The rivals' table above is the default one; the player's own scores are in the save.
        MiniGameLeaderboard.TranslateSaveData(CalberixBackend.Instance.MiniGameData);
        // A new list, so later unlocks do not change the backend's ObtainedBackerRewards.
        UnlockedBackerReward = new List<string>(CalberixBackend.Instance.ObtainedBackerRewards);
        TotalEXP = CalberixBackend.Instance.TotalEXP;

        _ReadyToPlay = true;
    }

    /// <summary>
    /// When any member exists, fetches the character bundle asynchronously and unloads it with
    /// true, which also unloads the assets loaded from it. Each member's object is then destroyed,
    /// one per frame. The lists themselves are not cleared here.
    /// </summary>
    IEnumerator DestroyInstantiatedCharacter()
    {
        if (CharacterParty.Count > 0 || NonActiveParty.Count > 0)
        {
            AssetBundleCreateRequest request = AssetBundleManager.GetBundleAsync(AssetBundleManager.AssetBundleType.Character);
            yield return request;

            request.assetBundle.Unload(true);
        }
        for (int i = 0; i < CharacterParty.Count; i++)
        {
            // Entries whose objects are already gone are skipped.
            if (CharacterParty[i] != null && CharacterParty[i].gameObject != null)
                Destroy(CharacterParty[i].gameObject);
            yield return null;
        }

        for (int i = 0; i < NonActiveParty.Count; i++)
        {
            if (NonActiveParty[i] != null && NonActiveParty[i].gameObject != null)
                Destroy(NonActiveParty[i].gameObject);
            yield return null;
        }
    }

	//find character
	public MainCharacter GetCharacter (string targetId)
	{
		// Linear search of active members only; returns the first match, or null when there is
		// none.
		for(int i = 0; i < CharacterParty.Count; i++)
		{
			if(CharacterParty[i]._ID == targetId)
			{
				return CharacterParty[i];
			}
		}
		return null;		
	}
    //find character
    public MainCharacter GetReserveCharacter(string targetId)
    {
        // Same search over the reserve list only.
        for (int i = 0; i < NonActiveParty.Count; i++)
        {
            if (NonActiveParty[i]._ID == targetId)
            {
                return NonActiveParty[i];
            }
        }
        return null;
    }
	
	//create character
	public MainCharacter AddNewCharacter(string newCharacterID)
	{
		bool found = false;
		int i = 0;
        MainCharacter newCharacter = null;
        AssetBundle charBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.Character);
        // The loop stops at the first matching entry.
        for (; !found && i < CalberixBackend.Instance.CalberixDatabase.PartyData.Count; i++)
		{
			PartyDataModelTest c = CalberixBackend.Instance.CalberixDatabase.PartyData.Get(i);
			if (newCharacterID.Equals(c.ID))
			{
				CharacterModel model = new CharacterModel();
				model.ArmorType = (int)c.ArmorType;
				model.AttackType = (int)c.AttackType;
				model.gauge = c.Gauge;
				model.health = c.Health;
				model.ID = c.ID;
				model.Name = c.Name;
				model.WeaponType = (int)c.WeaponType;
				newCharacter = CreateCharacter(model, false, charBundle,true);

                // A formation slot is added only when both coordinates are non-negative.
                if (c.Formation.x >= 0 && c.Formation.y >= 0)
                    BattleFormations.AddFormation(newCharacter, c.Formation);

                found = true;
			}
		}

        // Unloaded with false, so the instantiated characters keep the assets already loaded from
        // the bundle.
        charBundle.Unload(false);
        return newCharacter;
	}

	/// <summary>
	/// Removes an active member: drops its world fact and formation slot, calls ReturnItem for
	/// indexes 0 to 3, and destroys its object. Returns false when the ID is not in the active
	/// list; the reserve is not searched.
	/// </summary>
	public bool RemoveCharacter(string RemovedCharacterID)
	{
		bool found = false;
		int i = 0;
		
		WorldInfo.RemoveFact("char_"+RemovedCharacterID);

        MainCharacter charToBeRemoved = null;
		for (; !found && i < CharacterParty.Count; ++i)
		{
			if(RemovedCharacterID == CharacterParty[i]._ID)
			{
                charToBeRemoved = CharacterParty[i];
				found = true;
			}
		}
		
		if (charToBeRemoved != null)
		{
            // The loop's ++i runs once more after the match, so i ends one past it; e.g. a match
            // at 2 leaves i at 3, and --i gives 2.
            --i;
            CharacterParty.RemoveAt(i);		
			
			BattleFormations.RemoveFromFormationById(RemovedCharacterID);
			charToBeRemoved.ReturnItem(0);
			charToBeRemoved.ReturnItem(1);
			charToBeRemoved.ReturnItem(2);
			charToBeRemoved.ReturnItem(3);
            Destroy(charToBeRemoved.gameObject);
			return true;
		}
        return false;
	}

	/// <summary>
	/// Searches the active members first and then the reserve; null when neither has the ID.
	/// </summary>
	public MainCharacter Find(string id)
	{
		MainCharacter c = CharacterParty.Find(x => x._ID == id);
		if (c == null)
		{
			c = NonActiveParty.Find(x => x._ID == id);
		}
		return c;
	}

    /// <summary>
    /// Moves a reserve member to the active list, sets its world fact to 1 and gives it a
    /// class-based formation slot unless the formations are full; false when the ID is not in the
    /// reserve.
    /// </summary>
    public bool SetCharacterActive(string ID)
    {
        MainCharacter c = NonActiveParty.Find(x => x._ID == ID);
        if (c != null)
        {
            WorldInfo.NewFact("char_" + ID, 1);
            NonActiveParty.Remove(c);
            CharacterParty.Add(c);
            if (!BattleFormations.IsMax())
                BattleFormations.AddFormationByClass(c);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The reverse move: the world fact becomes -1 and the formation slot is removed; false when
    /// the ID is not active.
    /// </summary>
    public bool SetCharacterNonActive(string ID)
    {
        MainCharacter c = CharacterParty.Find(x => x._ID == ID);
        if (c != null)
        {
            WorldInfo.NewFact("char_" + ID, -1);
            CharacterParty.Remove(c);
            NonActiveParty.Add(c);
            BattleFormations.RemoveFromFormationById(ID);
            return true;
        }
        return false;
    }

	public void OnApplicationQuit()
	{
		// The next Instance call searches again.
		s_Instance = null;
	}

	//keep track for saving game
	public void PlayerMoveArea(PlayerMoveAreaEvent e)
	{
		// Listener added by EnableListener; copies the area ID, the cluster's prefab name and the
		// portal into State.
		State.gameArea = e.AreaData.AreaId;
		State.gameSubArea = e.ClusterData.prefabName;
		State.gamePortal = e.Portal;
	}

    /// <summary>
    /// Instantiates the prefab named "Char" plus the ID, e.g. "Char0" for the player, and hands it
    /// to the shared overload.
    /// </summary>
    public MainCharacter CreateCharacter(CharacterModel c, bool fromSaveGame, AssetBundle bundle, bool active = true) //Dynamic create character
    {
        MainCharacter newCharacter = null;
        GameObject g = null;
        if (!_LoadFromPath || !Application.isEditor)
            g = Instantiate(bundle.LoadAsset<GameObject>(("Char" + c.ID))) as GameObject;
        newCharacter = g.GetComponent<MainCharacter>();

        return CreateCharacter(newCharacter, c, fromSaveGame, bundle, active);
    }
    IEnumerator CreateCharacterAsync(CharacterModel c, bool fromSaveGame, AssetBundle bundle, bool active = true)
    {
        MainCharacter newCharacter = null;
        GameObject g = null;

        // The asset is loaded asynchronously and awaited when no GlobalGameStatus exists or it is
        // not testing.
        if (GlobalGameStatus.Instance == null || !GlobalGameStatus.Instance.IsTesting)
        {
            AssetBundleRequest assetRequest = bundle.LoadAssetAsync<GameObject>(("Char" + c.ID));
            yield return assetRequest;
            g = Instantiate(assetRequest.asset) as GameObject;
        }
        newCharacter = g.GetComponent<MainCharacter>();

        CreateCharacter(newCharacter, c, fromSaveGame, bundle, active);
    }

    //put the rest of method to be executed
    public MainCharacter CreateCharacter(MainCharacter newCharacter, CharacterModel c, bool fromSaveGame, AssetBundle bundle, bool active = true)
    {
        newCharacter._ID = c.ID;
        newCharacter._Name = c.Name;
        newCharacter.CharacterAttackType = (CharacterAttackType)c.AttackType;
        newCharacter.BaseWeapon = new Weapon((Weapon.DamageType)c.WeaponType);
        newCharacter.BaseArmor = new Armor((Armor.ArmorType)c.ArmorType);

        newCharacter.CurrentEXP = c.Experience;
        newCharacter.Gauge = c.gauge;

        newCharacter.ClassLevel = c.ClassLevel;


        newCharacter.Level = c.Level;
        newCharacter.AttributePoint = c.ATP;

        newCharacter.LoadCharacter(fromSaveGame);

        //CharModel Load Back Value
        newCharacter.ChangeEquipment(c.EquipmentID);

        // A save load keeps the saved experience; any other creation starts from the party's
        // TotalEXP.
        if (fromSaveGame)
        {
            newCharacter.StoredExperience = c.Experience;
        }
        else
        {
            newCharacter.StoredExperience = Instance.TotalEXP;
        }
        // The equipment IDs are applied both to the character and to its Equipment() object.
        newCharacter.Equipment().ChangeEquipment(c.EquipmentID);

        // Health of 0 or less keeps the character's own starting health.
        if (c.health > 0)
        {
            newCharacter.Health.ChangeCurrentValue(c.health);
        }

        newCharacter.name = c.Name;
        // The character stays inactive after creation.
        newCharacter.gameObject.SetActive(false);

        if (active)
        {
            WorldInfo.NewFact("char_" + c.ID, 1);
            CharacterParty.Add(newCharacter);
        }
        else
        {
            WorldInfo.NewFact("char_" + c.ID, -1);
            NonActiveParty.Add(newCharacter);
        }


        // Setting transform.parent keeps the world position, so the local position is cached and
        // restored to keep the prefab's offset under this object; the parenting also carries the
        // character across scene loads.
        Vector3 tempPos = newCharacter.transform.localPosition;

        newCharacter.transform.parent = transform;
        newCharacter.transform.localPosition = tempPos;
        return newCharacter;
    }

    /// <summary>
    /// Applies the model change to every active member that has the model; reserve members are
    /// tried only when no active member had it.
    /// </summary>
    private void ChangeModel(ChangeModelEvent ev)
    {
        bool found = false;

        foreach(MainCharacter c in CharacterParty)
        {
            if (!found)
                found = ChangeModel(c.gameObject, ev.ModelId, ev.SetIndex);
            else
                ChangeModel(c.gameObject, ev.ModelId, ev.SetIndex);
        }

        if (!found)
        {
            foreach (MainCharacter c in NonActiveParty)
                found = ChangeModel(c.gameObject, ev.ModelId, ev.SetIndex);
        }
    }

    /// <summary>
    /// Uses the first ModelChanger among g's children whose ID matches, switches it and records the
    /// choice in StoryProgression; false when none matches.
    /// </summary>
    private bool ChangeModel(GameObject g, string modelID, int index)
    {
        ModelChanger[] models = CalberixUtility.GetComponentsInChildren<ModelChanger>(g);
        ModelChanger model = null;
        if (models != null)
            model = System.Array.Find(models, x => x.ModelID == modelID);

        if (model != null)
        {
            model.ChangeModel(index);

            StoryProgression.ChangeModelData(model.ModelID, index);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebind is put off until the end of the current frame by a coroutine running on this manager.
    /// </summary>
    public void RebindCharacterAnimator(Animator anim)
    {
        StartCoroutine(WaitToRebind(anim));
    }

    IEnumerator WaitToRebind(Animator anim)
    {
        yield return new WaitForEndOfFrame();
        anim.Rebind();
    }

    /// <summary>
    /// Joins the stored entries with commas, e.g. ["0_1_0", "3_0_1"] becomes "0_1_0,3_0_1";
    /// StoredBattleFormation must not be null here.
    /// </summary>
    public void ApplyStoredFormation()
    {
        string result = string.Empty;
        for (int i = 0; i < StoredBattleFormation.Length; ++i)
        {
            if (i > 0)
            {
                result += ",";
            }
            result += StoredBattleFormation[i];
        }
        CalberixSharedEvents.SetFormation(result);
    }

    /// <summary>
    /// Snapshots the current formations in order as "&lt;id&gt;_&lt;x&gt;_&lt;y&gt;" strings,
    /// replacing any earlier snapshot.
    /// </summary>
    public void StoreFormation()
    {
        StoredBattleFormation = new string[BattleFormations.Formations.Count];
        int i = 0;
        foreach(BattleFormation f in BattleFormations.Formations)
        {
            StoredBattleFormation[i] = f.Character._ID + "_" + f.Position.x + "_" + f.Position.y;
            ++i;
        }
    }

    //give attribute and learn magic if possible
    public void AddStatstoCharacters(Calberix.core.Attribute attType, int value)
    {
        foreach (MainCharacter c in CharacterParty)
        {
            c.LevelUp(attType, value);


            //Magic learning
            List<LockedMagic> temp = new List<LockedMagic>();
            List<LockedSkill> temp2 = new List<LockedSkill>();

            temp = c.LearnMagic(true);
            temp2 = c.LearnNormalSkill(true);
        }

        foreach (MainCharacter c in NonActiveParty)
        {
            c.LevelUp(attType, value);
        }
    }

    /// <summary>
    /// Ignores an ID that is already unlocked. Otherwise it adds the blueprint, re-sorts the list
    /// by ID with string.Compare, and records an alchemy or an enhancement collection depending on
    /// the blueprint type.
    /// </summary>
    public void UnlockBlueprint(BluePrint bp)
    {
        for (int i = 0; i < UnlockedBlueprints.Count; ++i)
        {
            if (UnlockedBlueprints[i].ID == bp.ID)
            {
                return;
            }
        }

        if (UnlockedBlueprints == null)
        {
            UnlockedBlueprints = new List<BluePrint>();
        }

        UnlockedBlueprints.Add(bp);
        UnlockedBlueprints.Sort(CompareBluePrintById);

        if (bp.BluePrintType == BluePrint.Type.Alchemy)
        {
            AchievementData.AddAlchemyCollected(bp.ID, true);
        }
        else
        {
            AchievementData.AddEnhancementCollected(bp.ID, true);
        }
    }

    private int CompareBluePrintById(BluePrint BpA, BluePrint BpB)
    {
        return string.Compare(BpA.ID, BpB.ID);
    }

    /// <summary>
    /// Adds a fast travel point only when no unlocked point has the same name.
    /// </summary>
    public void UnlockFastTravel(string areaID)
    {
        for (int i = 0; i < WorldInfo.UnlockedFastTravelPoints.Count; ++i)
        {
            if (WorldInfo.UnlockedFastTravelPoints[i].Name == areaID)
            {
                return;
            }
        }
        WorldInfo.UnlockedFastTravelPoints.Add(new FastTravelAttribute(areaID));
    }
    /// <summary>
    /// Same duplicate check, and this form also stores the area type.
    /// </summary>
    public void UnlockFastTravel(string areaID, Area.AreaTypes type)
    {
        for (int i = 0; i < WorldInfo.UnlockedFastTravelPoints.Count; ++i)
        {
            if (WorldInfo.UnlockedFastTravelPoints[i].Name == areaID)
            {
                return;
            }
        }
        WorldInfo.UnlockedFastTravelPoints.Add(new FastTravelAttribute(areaID, type));
    }
}
