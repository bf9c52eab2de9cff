/*
 * Loads and switches the game world's areas and sub-areas, coordinating screen fades, asset bundle
 * loading, object pooling and player placement. StartWorld reads the saved area, sub-area and
 * portal and registers event handlers. Once PoolingSystem exists, it pools every sub-area of the
 * current area, draws the current one and places the player either at a portal or at the saved
 * position. MoveToSubArea swaps the drawn sub-area inside the loaded area, while ChangeArea
 * rebuilds the pools of sub-areas, battle arenas and monsters for a new area; when active is true,
 * both wait for the fader's fade-out callback before doing that work. The private _curr fields are
 * the state these routines share, and the event handlers edit unlocked map points and room
 * versions or teleport the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scene component reached through the static Instance; OnSubAreaLoaded and OnSubAreaUnloaded fire
/// as the current sub-area object is drawn from or returned to the pool.
/// </summary>
public class AreaController : MonoBehaviour
{
	/// <summary>
	/// Cached by Instance after the first successful scene search.
	/// </summary>
	private static AreaController _instance;
	public GameObject WorldSceneMark;

	public delegate void AreaDelegate();
	/// <summary>
	/// Invoked by DrawSubAreaFromPool after the new object has been taken from the pool, so
	/// CurrPrefab already refers to it.
	/// </summary>
	public static event AreaDelegate OnSubAreaLoaded;
	/// <summary>
	/// Invoked by ReturnSubAreaToPool before the object is released, while CurrPrefab still refers
	/// to the outgoing sub-area.
	/// </summary>
	public static event AreaDelegate OnSubAreaUnloaded;

	public static AreaController Instance
	{
		get
		{
			if (_instance == null)
			{
				// A null result is not cached, so each call searches the scene again until an
				// instance exists.
				_instance = FindObjectOfType<AreaController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Prefixes joined by GenerateResourcePath as prefix + AreaId + "/" + prefabName.
	/// </summary>
	public static readonly string CITY_RESOURCE_PATH = "Worlds/Area/Cities/";
	public static readonly string DUNGEON_RESOURCE_PATH = "Worlds/Area/Dungeons/";
	public static readonly string WORLDMAP_RESOURCES_PATH = "Worlds/Area/World Map/";
	public static readonly string MONSTER_RESOURCES_PATH = "Characters/Encounters/";

	/// <summary>
	/// Replaced from mapData in Awake, so inspector values do not survive; GetAreaData and
	/// GetAreaDataBySubArea search it in array order.
	/// </summary>
	public Area[] areaData;
	public ScreenFader ScreenFader;

	/// <summary>
	/// _LastAreaData holds only the id, description and type of the area whose bundle MapPooling
	/// last loaded; MapPooling and OnDestroy use it to find that bundle again and unload it.
	/// </summary>
	private Area _currAreaData, _LastAreaData;
	private SubArea _currSubAreaData, _prevSubAreaData;
	private string _currPortal;
	private string[] _unlockPoint;
	/// <summary>
	/// Sound effect stored by MoveToSubArea and played once the new room has been drawn.
	/// </summary>
	private WwiseManager.WorldFX _currSFX;
	private GameObject _areaContainer, _monsterContainer;
	private GameObject _currPlayer, _currPrefab;
	private RoomController _currRoom;
	/// <summary>
	/// Minigame battle object taken from a FencingSetupArea on the drawn room and used by
	/// AssignMinigameId.
	/// </summary>
	private GameObject _fencingMinigameObject;
	private CitymapController _currCitymap;
	/// <summary>
	/// Filled in Awake from mapData and keyed by area id; GetFastTravelDestination indexes it
	/// directly, while UnlockCurrentAreaFastTravel checks the key first.
	/// </summary>
	private Dictionary<string, string> FastTravelData;

	/// <summary>
	/// When false, transitions run without fades, and pooled objects, the drawn sub-area and the
	/// player are deactivated instead of shown.
	/// </summary>
	public bool active = true;
	public bool UnlockAllPoint, DisableBattle, DisableBGM, DisableZoomOut, UnlockFastTravelArea;
	/// <summary>
	/// Cutscene name started by SpawnPlayerAtPortal and then reset to empty; EnablePlayers compares
	/// it with string.Empty to pick the controller state.
	/// </summary>
	public string PlayingCutscene;
	/// <summary>
	/// Last value received through TogglePortalIndicatorEvent.
	/// </summary>
	public bool PortalIndicatorActive = true;
	public bool insideHealPoint;
	public string CurrentRegion;

	public Area CurrAreaData { get { return _currAreaData; } }
	public SubArea CurrSubAreaData { get { return _currSubAreaData; } }
	public string CurrPortal { get { return _currPortal; } }
	public GameObject CurrPlayer { get { return _currPlayer; } }
	public GameObject CurrPrefab { get { return _currPrefab; } }
	public RoomController CurrRoom { get { return _currRoom; } }
	public CitymapController CurrCitymap { get { return _currCitymap; } }
	public MapDataConverter mapData;

	#region Setup

	/// <summary>
	/// Loads the area and fast-travel tables, takes the object tagged PartyLeader as the initial
	/// player, and creates the Areas and Monsters child containers; MapPooling parents pooled
	/// sub-areas under Areas.
	/// </summary>
	void Awake()
	{
		areaData = mapData.GetData();
		FastTravelData = mapData.GetFastTravelData();

		_currPlayer = GameObject.FindGameObjectWithTag("PartyLeader");

		_areaContainer = new GameObject("Areas");
		_areaContainer.transform.parent = transform;

		_monsterContainer = new GameObject("Monsters");
		_monsterContainer.transform.parent = transform;
	}

	/// <summary>
	/// Unloads all bundles through the manager, then fetches the last loaded area's bundle by type
	/// and unloads it with true, which also destroys objects loaded from it.
	/// </summary>
	void OnDestroy()
	{
		AssetBundleManager.UnloadAllBundle ();

		if (_LastAreaData != null) 
		{
			AssetBundle bundle = null;
			if (_LastAreaData.areaType == Area.AreaTypes.City) 
			{
				// Bundle names are the first word of the area id in lower case, so an id of "Stone
				// Keep" gives "stone".
				bundle = AssetBundleManager.GetBundle (AssetBundleManager.AssetBundleType.Cities, _LastAreaData.AreaId.Split(' ').First ().ToLower());
			}
			else if (_LastAreaData.areaType == Area.AreaTypes.Dungeon) 
			{	
				bundle = AssetBundleManager.GetBundle (AssetBundleManager.AssetBundleType.Dungeon, _LastAreaData.AreaId.Split(' ').First ().ToLower());
			}
			else 
			{
				bundle = AssetBundleManager.GetBundle (AssetBundleManager.AssetBundleType.World);
			}
			bundle.Unload (true);
		}
	}
	#endregion

	/// <summary>
	/// Throws KeyNotFoundException for an area with no entry.
	/// </summary>
	public string GetFastTravelDestination(string areaName)
	{
		return FastTravelData[areaName];
	}

	/// <summary>
	/// Exact, case-sensitive match on AreaId; returns the first match or null.
	/// </summary>
	Area GetAreaData(string pAreaName)
	{
		foreach (Area data in areaData)
		{
			if (data.AreaId == pAreaName)
			{
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// Finds the area owning a sub area. The name comparison is CalberixUtility.CompareString, not
	/// plain equality as in IsSameArea.
	/// </summary>
	public Area GetAreaDataBySubArea(string pSubAreaName)
	{
		// Returns the first area, in array order, that has any sub-area matching the name, or null
		// if there is none.
		for (int i = 0; i < areaData.Length; i++)
		{
			for (int j = 0; j < areaData[i].subArea.Length; j++)
			{
				if (CalberixUtility.CompareString(areaData[i].subArea[j].prefabName, pSubAreaName))
				{
					return areaData[i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// The saved ids come from the party state; a saved area id missing from areaData leaves
	/// _currAreaData null, and the next line then throws.
	/// </summary>
	public void StartWorld()
	{
		// Get saved data from backend
		_currAreaData = GetAreaData(PartyManager.Instance.State.gameArea);
		_currSubAreaData = _currAreaData.GetSubAreasByName(PartyManager.Instance.State.gameSubArea);
		_currPortal = PartyManager.Instance.State.gamePortal;

		// Handlers are registered before loading starts, and the rule database receives the area
		// as set from the save.
		EnableListener();
		StartCoroutine(StartWorldRoutine());
	}

	private void EnableListener()
	{
		EventManager.Instance.AddListener<TogglePortalIndicatorEvent>(TogglePortalIndicators);
		EventManager.Instance.AddListener<UnlockCityPointsEvent>(UnlockCityPoints);
		EventManager.Instance.AddListener<UnlockWorldMapPointEvent>(UnlockWorldMapPoints);
		EventManager.Instance.AddListener<LockCityPointsEvent>(LockCityPoints);
		EventManager.Instance.AddListener<LockWorldMapPointEvent>(LockWorldMapPoints);
		EventManager.Instance.AddListener<ModRoomVersionEvent>(ModRoomVersion);
		EventManager.Instance.AddListener<TeleportPlayerEvent>(TeleportPlayer);
		EventManager.Instance.AddListener<MinigameNpcEvent>(AssignMinigameId);

		DynamicSystemController._Instance.RuleDB.AddChangeAreaListener(CurrAreaData);
	}

	/// <summary>
	/// Yields one frame at a time until PoolingSystem exists, because every load step reads or
	/// writes its arrays. Phase 1 takes the saved-game path: the screen goes black and the player
	/// is placed from saved coordinates; any other phase places the player at _currPortal.
	/// </summary>
	IEnumerator StartWorldRoutine()
	{
		while (PoolingSystem.Instance == null)
		{
			yield return null;
		}

		if (PartyManager.Instance.State.currPhase == 1)
		{
			ScreenFader.TransToBlack();
			StartCoroutine(LoadSavedGameSubAreasRoutine());
		}
		else
		{
			StartCoroutine(LoadAllSubAreasRoutine());
		}
	}

	/// <summary>
	/// Called directly or as a one-shot OnFadeOut handler from ChangeArea; it unsubscribes itself
	/// first, so later fade-outs do not reload the area again.
	/// </summary>
	void LoadAllSubAreas()
	{
		if (ScreenFader.OnFadeOut != null) { ScreenFader.OnFadeOut -= LoadAllSubAreas; }

		// Notify the current Party Leader entering room
		EventManager.Instance.TriggerEvent(new LoadAreaEvent(_currAreaData));

		StartCoroutine(LoadAllSubAreasRoutine());
	}

	/// <summary>
	/// Old pooled objects are destroyed before the pool is refilled, and the draw waits for
	/// InstantiateSubAreas because the sub-area must already be pooled under its prefab name.
	/// </summary>
	IEnumerator LoadAllSubAreasRoutine()
	{
		DestroyOldSubAreas();
		yield return StartCoroutine(InstantiateSubAreas());
		DrawSubAreaFromPool();

		// If room is actually a puzzle room and not a actual room
		if (_currSubAreaData.subAreaType == SubArea.Types.Room)
		{
			SpawnPlayerAtPortal();
		}
		else
		{
			// City maps have no portal to spawn at, so only the fade-in starts here.
			ScreenFader.StartScene();
		}

		// Runs after placement so gravity matches the sub-area type: off for city maps and on for
		// everything else.
		StartCoroutine(ChangePlayerController());
	}

	/// <summary>
	/// Uses the same load steps, but SpawnPlayerAtSavePortal reads _currRoom, which
	/// DrawSubAreaFromPool sets only when the saved sub-area is a Room.
	/// </summary>
	IEnumerator LoadSavedGameSubAreasRoutine()
	{
		DestroyOldSubAreas();
		yield return StartCoroutine(InstantiateSubAreas());
		DrawSubAreaFromPool();
		SpawnPlayerAtSavePortal();

		StartCoroutine(ChangePlayerController());
	}

	#region Area Activation

	// When Screen is already faded, start the transition
	void ActivateNewSubArea()
	{
		// One-shot fade-out handler added by MoveToSubArea and removed on entry so it runs once
		// per transition; sub-area types other than CityMap and Room do nothing.
		if (ScreenFader.OnFadeOut != null) { ScreenFader.OnFadeOut -= ActivateNewSubArea; }

		if (_currSubAreaData.subAreaType == SubArea.Types.CityMap)
		{
			StartCoroutine(ActivateCityMapRoutine());
		}
		else if (_currSubAreaData.subAreaType == SubArea.Types.Room)
		{
			StartCoroutine(ActivateNewRoomRoutine());
		}

	}

	/// <summary>
	/// Gravity is turned off and player stats are reset before the drawn object is swapped.
	/// </summary>
	IEnumerator ActivateCityMapRoutine()
	{
		EnablePlayerGravity(false);
		_currPlayer.GetComponent<PlayerController>().ResetStat();

		ReturnSubAreaToPool();
		yield return null;						//Extend to less lag during Battle
		DrawSubAreaFromPool();

		// City maps start the fade-in here; rooms start it at the end of SpawnPlayerAtPortal.
		ScreenFader.StartScene();
	}

	/// <summary>
	/// Draws the new room, plays the stored sound effect and restores gravity; SpawnPlayerAtPortal
	/// then places the player and starts the fade-in.
	/// </summary>
	IEnumerator ActivateNewRoomRoutine()
	{
		ReturnSubAreaToPool();
		yield return null;                      //Extend to less lag during Battle
		DrawSubAreaFromPool();

		WwiseManager.Instance.PlaySFX(_currSFX);

		// Enable player gravity power
		EnablePlayerGravity(true);

		SpawnPlayerAtPortal();
	}

	#endregion

	#region Room Setup

	/// <summary>
	/// Destroys object 0 of each pooled slot, then nulls every entry of both pool arrays while
	/// keeping their lengths; it does nothing when pooledItems is null or empty.
	/// </summary>
	void DestroyOldSubAreas()
	{
		if (PoolingSystem.Instance.pooledItems != null && PoolingSystem.Instance.pooledItems.Length != 0)
		{
			for (int i = 0; i < PoolingSystem.Instance.pooledItems.Length; i++)
			{
				Destroy(PoolingSystem.Instance.pooledItems[i][0].gameObject);
			}

			Array.Clear(PoolingSystem.Instance.poolingItems, 0, PoolingSystem.Instance.poolingItems.Length);
			Array.Clear(PoolingSystem.Instance.pooledItems, 0, PoolingSystem.Instance.pooledItems.Length);
		}
	}

	/// <summary>
	/// Waits one second, shows the loading screen and starts the four pooling coroutines in
	/// parallel. It then polls areaLoader.count each frame until it reaches zero, frees unused
	/// assets, forces a garbage collection and initializes the pool.
	/// </summary>
	IEnumerator InstantiateSubAreas()
	{
		yield return new WaitForSeconds(1.0f);

		LoadingManager.StartLoading ();

		RunInfo areaLoader = ParallelCoroutineExt.ParallelCoroutine(MapPooling(), "default");

		areaLoader = ParallelCoroutineExt.ParallelCoroutine(BattleArenaPooling(), "default");
		areaLoader = ParallelCoroutineExt.ParallelCoroutine(WarArenaPooling(), "default");
		areaLoader = ParallelCoroutineExt.ParallelCoroutine(MonstersPooling(), "default");

		// wait until the coroutine is done.
		while (areaLoader.count > 0)
		{
			yield return null;
		}

		yield return Resources.UnloadUnusedAssets ();
		System.GC.Collect();

		PoolingSystem.Instance.Init ();

		// Assumes pooledItems[i] pairs with subArea[i], which is the order MapPooling filled
		// poolingItems in; each object is renamed to its sub-area prefab name before a controller
		// is added.
		for (int i = 0; i < _currAreaData.subArea.Length; i++)
		{
			SubArea tempSubAreaData = _currAreaData.subArea[i];
			GameObject tempSubAreaObject = PoolingSystem.Instance.pooledItems[i][0];

			PoolingSystem.Instance.pooledItems [i][0].name = tempSubAreaData.prefabName;

			// We have to do this awake function, so we create new Component then checking the Database
			InitializeSubAreasObject(tempSubAreaData, tempSubAreaObject);
		}

		LoadingManager.StopLoading ();
	}

	/// <summary>
	/// Sizes poolingItems to the area's sub-area count, unloads the previous area's bundle, opens
	/// the current one and loads one prefab per sub-area with amount 1. With IsTesting set, no
	/// bundle is touched and every entry stays null.
	/// </summary>
	IEnumerator MapPooling()
	{
		PoolingSystem.Instance.poolingItems = new PoolingSystem.PoolingItems[_currAreaData.subArea.Length];

		AssetBundle mapBundle = null;	 

		if (!GlobalGameStatus.Instance.IsTesting) {
			AssetBundleCreateRequest assetbundleRequest = null;

			if (_LastAreaData != null) 
			{
				if (_LastAreaData.areaType == Area.AreaTypes.City) 
				{
					assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.Cities, _LastAreaData.AreaId.Split(' ').First ().ToLower());
				}
				else if (_LastAreaData.areaType == Area.AreaTypes.Dungeon) 
				{	
					assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.Dungeon, _LastAreaData.AreaId.Split(' ').First ().ToLower());
				}
				else 
				{
					assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.World);
				}

				// The previous area's bundle is fetched only so it can be unloaded with true,
				// which destroys objects loaded from it before the new bundle is requested.
				yield return assetbundleRequest;

				mapBundle = assetbundleRequest.assetBundle;
				mapBundle.Unload (true);
			}
			   
			mapBundle = null;
			assetbundleRequest = null;

			string areaName = _currAreaData.AreaId;

			if (_currAreaData.areaType == Area.AreaTypes.City) 
			{
				assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.Cities, areaName.Split(' ').First ().ToLower());
			}
			else if (_currAreaData.areaType == Area.AreaTypes.Dungeon) 
			{
				assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.Dungeon, areaName.Split(' ').First ().ToLower());
			}
			else 
			{
				assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.World);
			}
			yield return assetbundleRequest;

			mapBundle = assetbundleRequest.assetBundle;

			for (int i = 0; i < _currAreaData.subArea.Length; i++)
			{
				// Load game object into pooling system
				PoolingSystem.Instance.poolingItems[i] = new PoolingSystem.PoolingItems ();
				// The asset name comes from the index's resource path, for example the dungeon
				// prefix + AreaId + "/" + prefabName, passed through GetAssetFromPath.
				AssetBundleRequest assetRequest = mapBundle.LoadAssetAsync<GameObject> (AssetBundleManager.GetAssetFromPath(GenerateResourcePath(i)));

				yield return assetRequest;

				PoolingSystem.Instance.poolingItems[i].prefab = (GameObject)assetRequest.asset;
				PoolingSystem.Instance.poolingItems[i].parent = _areaContainer;
				PoolingSystem.Instance.poolingItems[i].amount = 1;
			}
		}


		// Unload all Map Bundle from memory
		if (mapBundle != null) {
			// Unload(false) releases the bundle but keeps the prefabs already handed to the pool.
			mapBundle.Unload (false);
		}

		// Remember the current Area
		_LastAreaData = new Area (_currAreaData.AreaId, _currAreaData.areaDescription, _currAreaData.areaType, null, null, null, null);
	}

	/// <summary>
	/// Removes from the battle pool every arena the manager recorded earlier and unloads the
	/// BattleArena bundle. It then reopens the bundle lazily, on the first non-testing iteration,
	/// and pools one instance of each area arena that is not already present.
	/// </summary>
	IEnumerator BattleArenaPooling()
	{
		List<string> arenaBundled = AssetBundleManager._Instance.GetPooledBundle (AssetBundleManager.AssetBundleType.BattleArena);

		foreach (var bundledString in arenaBundled) {
			BattlePoolingSystem.Instance.Remove (bundledString);
		}

		AssetBundleCreateRequest assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.BattleArena);
		yield return assetbundleRequest;

		AssetBundle battleArenaBundle = assetbundleRequest.assetBundle;
		battleArenaBundle.Unload (true);

		assetbundleRequest = null;
		battleArenaBundle = null;

		for (int i = 0; i < _currAreaData.battleAreas.Length; i++)
		{
			if (!GlobalGameStatus.Instance.IsTesting) {

				if (battleArenaBundle == null) {
					assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.BattleArena);
					yield return assetbundleRequest;

					battleArenaBundle = assetbundleRequest.assetBundle;
				}
				// Arena name is the file name without its extension; a name ending in
				// "Arena01.prefab" gives "Arena01".
				string arenaName = System.IO.Path.GetFileNameWithoutExtension(BattleAreaData.GetBattleAreaName( _currAreaData.battleAreas [i]));

				if (!BattlePoolingSystem.Instance.IsExist (arenaName)) {
					AssetBundleRequest assetRequest = battleArenaBundle.LoadAssetAsync<GameObject> (arenaName);

					yield return assetRequest;

					// Load game object into Battle Pooling System
					AssetBundleManager._Instance.AddPooledBundle (AssetBundleManager.AssetBundleType.BattleArena, assetRequest.asset.name);
					// Recording the asset name lets the next area change remove it from the battle
					// pool at the start of this method.
					yield return StartCoroutine (BattlePoolingSystem.Instance.AddAsync (new BattlePoolingSystem.PoolingItems ((GameObject)assetRequest.asset, 1)));
				}
			} 
		}

		if (battleArenaBundle != null) {
			battleArenaBundle.Unload (false);
		}
	}

	/// <summary>
	/// The war board is loaded only when absent from the battle pool, so later calls skip the
	/// bundle. It is not recorded with AddPooledBundle, so the removal steps in the other pooling
	/// methods leave it in place.
	/// </summary>
	IEnumerator WarArenaPooling()
	{
		AssetBundle warArenaBundle = null;

		if (!BattlePoolingSystem.Instance.IsExist ("WarBoard")) {
			if (!GlobalGameStatus.Instance.IsTesting) {
				AssetBundleCreateRequest assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.WarArena);
				yield return assetbundleRequest;

				warArenaBundle = assetbundleRequest.assetBundle;
				AssetBundleRequest assetRequest = warArenaBundle.LoadAssetAsync<GameObject> ("WarBoard");

				yield return assetRequest;

				// Load game object into Battle Pooling System
				yield return StartCoroutine (BattlePoolingSystem.Instance.AddAsync (new BattlePoolingSystem.PoolingItems ((GameObject)assetRequest.asset, 1)));
			} 
		}

		if (warArenaBundle != null) {
			warArenaBundle.Unload (false);
		}
	}

	/// <summary>
	/// Clears previously recorded encounters from the battle pool, then adds three instances of
	/// each database encounter listed in areaMonsters, opening the Encounter bundle at the first
	/// match.
	/// </summary>
	IEnumerator MonstersPooling()
	{
		List<string> monsterBundled = AssetBundleManager._Instance.GetPooledBundle (AssetBundleManager.AssetBundleType.Encounter);

		foreach (var bundledString in monsterBundled) {
			BattlePoolingSystem.Instance.Remove (bundledString);
		}

		// This opens and unloads the Encounter bundle to clear any copy still loaded. The Encounter
		// bundle is opened lazily inside the loop.
		AssetBundleCreateRequest assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.Encounter);
		yield return assetbundleRequest;

		AssetBundle monsterBundle = assetbundleRequest.assetBundle;
		monsterBundle.Unload (true);

		assetbundleRequest = null;
		monsterBundle = null;

		for (int i = 0; i < CalberixBackend.Instance.CalberixDatabase.EncounterData.Count; i++)
		{
			var monster = CalberixBackend.Instance.CalberixDatabase.EncounterData.Get(i);
			bool found = false;
			// Lower-casing both sides makes "Wolf" match "wolf"; the !found condition ends the
			// scan at the first match.
			for (int j = 0; j < _currAreaData.areaMonsters.Length && !found; j++)
			{
				if (monster.ID.ToLower() == _currAreaData.areaMonsters[j].ToLower()) {
					found = true;
				}
			}

			if (found)
			{
				if (monsterBundle == null) {
					assetbundleRequest = AssetBundleManager.GetBundleAsync (AssetBundleManager.AssetBundleType.Encounter);
					yield return assetbundleRequest;

					monsterBundle = assetbundleRequest.assetBundle;
				}

				string name = string.Empty;

				// Falls back to the ID when PrefabName is null or empty.
				if (string.IsNullOrEmpty(monster.PrefabName))
				{
					name = monster.ID;
				}
				else
				{
					name = monster.PrefabName;
				}

				// Skips names already pooled, so a prefab shared by two encounters is loaded only
				// once.
				if (!BattlePoolingSystem.Instance.IsExist (name)) {
					AssetBundleRequest assetRequest = monsterBundle.LoadAssetAsync<GameObject> (name);

					yield return assetRequest;

					// Load game object into Battle Pooling System
					AssetBundleManager._Instance.AddPooledBundle (AssetBundleManager.AssetBundleType.Encounter, assetRequest.asset.name);
					yield return StartCoroutine (BattlePoolingSystem.Instance.AddAsync (new BattlePoolingSystem.PoolingItems ((GameObject)assetRequest.asset, 3)));
				}
			}
		}

		if (monsterBundle != null) {
			monsterBundle.Unload (false);
		}
	}

	/// <summary>
	/// CityMap sub-areas get a CitymapController and every other type gets a RoomController, which
	/// then receives the SubArea data.
	/// </summary>
	void InitializeSubAreasObject(SubArea clData, GameObject clObject)
	{
		SubAreaController theData;

		if (clData.subAreaType == SubArea.Types.CityMap)
		{
			theData = clObject.AddComponent<CitymapController>();
		}
		else
		{
			theData = clObject.AddComponent<RoomController>();
		}

		theData.subArea = clData;

		if (!active) clObject.SetActive(false);
	}

	/// <summary>
	/// Takes the current sub-area from the pool by prefab name and caches the controller for its
	/// type; the controller of the other type keeps its previous value.
	/// </summary>
	void DrawSubAreaFromPool()
	{
		_currPrefab = PoolingSystem.Instance.InstantiateAPS(_currSubAreaData.prefabName);

		if (OnSubAreaLoaded != null) { OnSubAreaLoaded.Invoke(); }

		if (_currSubAreaData.subAreaType == SubArea.Types.Room) 
		{
			if (_currPrefab.gameObject.GetComponent<FencingSetupArea>() != null)
			{
				// Cached here; AssignMinigameId looks it up again if it is still null.
				_fencingMinigameObject = _currPrefab.gameObject.GetComponent<FencingSetupArea>().MinigameBattle;
			}
			_currRoom = _currPrefab.GetComponent<RoomController>();
		}
		else if (_currSubAreaData.subAreaType == SubArea.Types.CityMap) _currCitymap = _currPrefab.GetComponent<CitymapController>();
		if (!active) _currPrefab.SetActive(false);
	}

	// return the current sub area to pooling system
	void ReturnSubAreaToPool()
	{
		// Listeners run before the object is released.
		if (OnSubAreaUnloaded != null) { OnSubAreaUnloaded.Invoke(); }

		if (_currPrefab != null) { PoolingSystem.DestroyAPS(_currPrefab); }

		// Cleared so a second call before the next draw leaves the pool untouched.
		_currPrefab = null;
	}

	// Spawn player at the portal when entering a new room
	void SpawnPlayerAtPortal()
	{
		// Both trigger kinds are looked up by the same portal name; if both exist, the
		// PortalTrigger position and rotation are applied last and win.
		PortalTrigger portal = _currRoom.GetPortalTrigger(_currPortal);
		WorldMapPortalTrigger portal2;

		portal2 = _currRoom.GetWorldMapPortalTrigger(_currPortal);
		if (portal2 != null) 
		{
			_currPlayer.transform.position = portal2.transform.position  + portal2.arriveOffset;
			_currPlayer.transform.rotation = portal2.transform.rotation;

			CameraWorldMap cam = CurrPrefab.GetComponentInChildren<CameraWorldMap> ();

			if(cam!=null){
				cam.SetStartPosition ();
			}
		}

		if (portal != null)
		{
			_currPlayer.transform.position = portal.transform.position + portal.arriveOffset;
			_currPlayer.transform.rotation = portal.transform.rotation;
		}

		// Casts down the player's local up axis against the Ground layer and snaps the height to
		// the hit point unless the ground is tagged Moving Ground; a spawn at y 2.5 over ground at
		// y 0 ends at y 0.
		Ray ray = new Ray(_currPlayer.transform.position, -_currPlayer.transform.up);
		RaycastHit hitInfo;

		if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, LayerMask.GetMask("Ground")))
		{
			if (hitInfo.collider.gameObject.tag != "Moving Ground")
			{
				_currPlayer.transform.position = new Vector3(_currPlayer.transform.position.x, hitInfo.point.y, _currPlayer.transform.position.z);
			}
		}

		_currPlayer.GetComponent<PlayerController>().InitPhysicParam();	// Initialize the press ability hotkey

		// Publishes the placed position and Euler rotation.
		EventManager.Instance.TriggerEvent(new LastPositionCheckEvent(_currPlayer.transform.position, _currPlayer.transform.eulerAngles));

		if (active) _currRoom.SetTriggersActive(true); // Enable all portal trigger
		else 
		{
			// In inactive mode the player is hidden and the room is marked initialized instead of
			// its triggers being enabled.
			_currPlayer.SetActive(false);
			_currRoom.Initialized = true; 
		}

		EventManager.Instance.TriggerEvent(new PlayerMoveAreaEvent(_currAreaData, _currSubAreaData, _currPortal));

		// ScreenFaderClear is added as a one-shot handler on the WorldSceneManager fader, so the
		// screen clears after the sequence's fade-out.
		if (PlayingCutscene != string.Empty)
		{
			WorldSceneManager._Instance.ScreenFader.OnFadeOut += ScreenFaderClear;

			WorldSceneManager.TransWorldToSequence(CurrPrefab, _currPlayer, PlayingCutscene);
			
            // Cleared right after the hand-off, so EnablePlayers later finds it empty and gives
            // normal control.
            PlayingCutscene = string.Empty;
		}

		if (active)
		{
			// EnablePlayers runs on the next fade-in and then unsubscribes itself.
			ScreenFader.OnFadeIn += EnablePlayers;
			ScreenFader.StartScene();
		}

		if (UnlockFastTravelArea) UnlockCurrentAreaFastTravel();
	}

	// Spawn player at the latest location
	void SpawnPlayerAtSavePortal()
	{
		// Position and rotation come straight from backend state; rotation is rebuilt from raw
		// quaternion components in x, y, z, w order.
		_currPlayer.transform.position = new Vector3(CalberixBackend.Instance.State.PosX, CalberixBackend.Instance.State.PosY, CalberixBackend.Instance.State.PosZ);
		_currPlayer.transform.rotation = new Quaternion(CalberixBackend.Instance.State.RotX, CalberixBackend.Instance.State.RotY, CalberixBackend.Instance.State.RotZ, CalberixBackend.Instance.State.RotW);
		_currPlayer.GetComponent<PlayerController>().InitPhysicParam();	// Initialize the press ability hotkey

		if (active) _currRoom.SetTriggersActive(true); // Enable all portal trigger
		else
		{
			_currPlayer.SetActive(false);
			_currRoom.Initialized = true;
		}

		EventManager.Instance.TriggerEvent(new PlayerMoveAreaEvent(_currAreaData, _currSubAreaData, _currPortal));

		if (active)
		{
			ScreenFader.OnFadeIn += EnablePlayers;
			ScreenFader.StartScene();
		}

		if (UnlockFastTravelArea) UnlockCurrentAreaFastTravel();
	}

	/// <summary>
	/// With no cutscene pending, it gives normal control and requests an autosave when IsRoomSafe
	/// returns true; otherwise it sets cutscene control and clears the name.
	/// </summary>
	void EnablePlayers()
	{
		ScreenFader.OnFadeIn -= EnablePlayers;

		if (PlayingCutscene == string.Empty)
		{
			_currPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Normal;

			if (_currRoom.IsRoomSafe())
			{
				AutoSaveController.Instance.CheckAutoSave(false);
			}
		}
		else
		{
			_currPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Cutscene;
			PlayingCutscene = string.Empty;
		}
	}

	#endregion


	/// <summary>
	/// An area type other than City, Dungeon or WorldMap leaves the prefix empty, giving just
	/// AreaId + "/" + prefabName.
	/// </summary>
	string GenerateResourcePath(int index)
	{
		string assetPath = string.Empty;

		if (_currAreaData.areaType == Area.AreaTypes.City) assetPath = CITY_RESOURCE_PATH;
		else if (_currAreaData.areaType == Area.AreaTypes.Dungeon) assetPath = DUNGEON_RESOURCE_PATH;
		else if (_currAreaData.areaType == Area.AreaTypes.WorldMap) assetPath = WORLDMAP_RESOURCES_PATH;

		return assetPath + _currAreaData.AreaId + "/" + _currAreaData.subArea[index].prefabName;
	}

	/// <summary>
	/// Stays within the loaded area: it records the visit, keeps the previous sub-area, stores the
	/// player, destination, portal and sound, and then swaps the drawn object through
	/// ActivateNewSubArea.
	/// </summary>
	public void MoveToSubArea(GameObject pPlayer, string pSubAreaDestination, string pPortalDestination, string[] pUnlockPoint = null, WwiseManager.WorldFX sfx = WwiseManager.WorldFX.NONE)
	{
		PartyManager.Instance.AchievementData.AddVisitedPlace (pSubAreaDestination, true);

		// Cache the player controller for use at transition
		_prevSubAreaData = _currSubAreaData;
		_currPlayer = pPlayer;
		_currSubAreaData = _currAreaData.GetSubAreasByName(pSubAreaDestination);
		_currPortal = pPortalDestination;
		_currSFX = sfx;

		// Change the area
		if (active)
		{
			ScreenFader.EndScene();
			ScreenFader.OnFadeOut += ActivateNewSubArea;
		}
		else
		{
			// Without fades, the swap happens inside this call.
			ActivateNewSubArea();
		}
	}

	/// <summary>
	/// Exact, case-sensitive match on the current area's prefab names; TeleportPlayer uses it to
	/// choose between MoveToSubArea and ChangeArea.
	/// </summary>
	public bool IsSameArea(string destination)
	{
		SubArea[] subArea = _currAreaData.subArea;

		foreach (SubArea data in subArea)
		{
			if (data.prefabName == destination)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Switches to the area that owns the destination and rebuilds all pools; an unknown
	/// destination makes the area lookup return null, and the following line then throws.
	/// </summary>
	public void ChangeArea(GameObject pPlayer, string pSubAreaDestination, string pPortalDestination)
	{
		PartyManager.Instance.AchievementData.AddVisitedPlace (pSubAreaDestination, true);

		// Cache the player controller for use at transition
		_currPlayer = pPlayer;
		_currAreaData = GetAreaDataBySubArea(pSubAreaDestination);
		_currSubAreaData = _currAreaData.GetSubAreasByName(pSubAreaDestination);
		_currPortal = pPortalDestination;

		// Change the area
		if (active)
		{
			ScreenFader.EndScene();
			ScreenFader.OnFadeOut += LoadAllSubAreas;
		}
		else
		{
			LoadAllSubAreas();
		}

		// Runs within this call, before LoadAllSubAreas when a fade is pending; it reads only
		// _currAreaData, which is already updated.
		if (UnlockFastTravelArea) UnlockCurrentAreaFastTravel();
	}

	/// <summary>
	/// Returns true only when it unlocks now: the area has a fast-travel entry, its backend record
	/// has AddOnEnter set, and no unlocked point shares its name. Every other case returns false.
	/// </summary>
	public bool UnlockCurrentAreaFastTravel()
	{
		if (_currAreaData == null)
			return false;

		if (FastTravelData.ContainsKey(_currAreaData.AreaId))
		{
			if (!CalberixBackend.Instance.GetFastTravel(_currAreaData.AreaId).AddOnEnter)
				return false;

			if (PartyManager.Instance.WorldInfo.UnlockedFastTravelPoints.Find(x => x.Name.Equals(_currAreaData.AreaId)) == null)
			{
				PartyManager.Instance.UnlockFastTravel(_currAreaData.AreaId,_currAreaData.areaType);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// A null player or a missing Rigidbody leaves gravity unchanged.
	/// </summary>
	private void EnablePlayerGravity(bool value)
	{
		if (_currPlayer != null)
		{
			// The -1 and 0 arguments are passed as they stand to
			// CalberixUtility.GetComponentInChildren.
			Rigidbody playerRigidbody = CalberixUtility.GetComponentInChildren<Rigidbody>(_currPlayer, -1, 0);
			if (playerRigidbody != null) playerRigidbody.useGravity = value;
		}
	}

	/// <summary>
	/// Re-enables the player controller after a load; city maps also reset stats.
	/// </summary>
	IEnumerator ChangePlayerController()
	{
		PlayerController player = _currPlayer.GetComponent<PlayerController>();
		player.enabled = true;

		if (_currSubAreaData.subAreaType == SubArea.Types.CityMap)
		{
			player.ResetStat();
			EnablePlayerGravity(false);
		}
		else
		{
			EnablePlayerGravity(true);
		}

		yield return null;
	}

	#region City Point Event
	/// <summary>
	/// Adds each non-empty name that is not yet unlocked; because the list is checked again for
	/// every name, a name repeated in the event is added only once.
	/// </summary>
	void UnlockCityPoints(UnlockCityPointsEvent e)
	{
		List<CityPointInfo> cityPointList = PartyManager.Instance.WorldInfo.UnlockedCityPoints;
		if (e.pointsToUnlock.Length > 0)
		{
			foreach (string pointName in e.pointsToUnlock)
			{
				if (pointName.Length > 0 && cityPointList.Find(item => item.name == pointName) == null) 
					cityPointList.Add(new CityPointInfo(pointName));
			}
		}
	}

	/// <summary>
	/// Removes only the first entry with a matching name and ignores names that are not found.
	/// </summary>
	void RemoveCityPoint(List<CityPointInfo> cityPointList, string name)
	{
		int id = -1;
		for (int i = 0; i < cityPointList.Count; i++) 
		{
			if (cityPointList[i].name == name) 
			{
				id = i;
				break;
			}
		}
		if (id != -1)
			cityPointList.RemoveAt(id);
	}

	/// <summary>
	/// Each name in the event removes at most one list entry.
	/// </summary>
	void LockCityPoints(LockCityPointsEvent e)
	{
		List<CityPointInfo> cityPointList = PartyManager.Instance.WorldInfo.UnlockedCityPoints;
		if (e.pointsToLock.Length > 0)
		{
			foreach (string pointName in e.pointsToLock)
			{
				RemoveCityPoint(cityPointList, pointName);
			}
		}
	}

	/// <summary>
	/// Same rule as UnlockCityPoints, applied to world map points.
	/// </summary>
	void UnlockWorldMapPoints(UnlockWorldMapPointEvent e)

	{
		List<WorldMapPointInfo> worldMapPointList = PartyManager.Instance.WorldInfo.UnlockedWorldMapPoint;
		if (e.pointsToUnlock.Length > 0)
		{
			foreach (string pointName in e.pointsToUnlock)
			{
				if (pointName.Length > 0 && worldMapPointList.Find(item => item.name == pointName) == null)
					worldMapPointList.Add(new WorldMapPointInfo(pointName));
			}
		}
	}

	/// <summary>
	/// Removes only the first matching entry; missing names are ignored.
	/// </summary>
	void RemoveWorldMapPoint(List<WorldMapPointInfo> worldMapPointList, string name)
	{
		int id = -1;
		for (int i = 0; i < worldMapPointList.Count; i++) 
		{
			if (worldMapPointList[i].name == name) 
			{
				id = i;
				break;
			}
		}
		if (id != -1)
			worldMapPointList.RemoveAt(id);
	}

	/// <summary>
	/// Each name in the event removes at most one world map entry.
	/// </summary>
	void LockWorldMapPoints(LockWorldMapPointEvent e)
	{
		List<WorldMapPointInfo> worldMapPointList = PartyManager.Instance.WorldInfo.UnlockedWorldMapPoint;
		if (e.pointsToLock.Length > 0)
		{
			foreach (string pointName in e.pointsToLock)
			{
				RemoveWorldMapPoint(worldMapPointList, pointName);
			}
		}
	}
	#endregion

	/// <summary>
	/// One-shot handler that unsubscribes from the WorldSceneManager fader, then clears this
	/// controller's own fader.
	/// </summary>
	void ScreenFaderClear()
	{
		WorldSceneManager._Instance.ScreenFader.OnFadeOut -= ScreenFaderClear;

		ScreenFader.TransToClear();
	}

	/// <summary>
	/// Uses _currRoom, which is set only once a Room sub-area has been drawn.
	/// </summary>
	private void TogglePortalIndicators(TogglePortalIndicatorEvent e)
	{
		PortalIndicatorActive = e.isRendered;
		_currRoom.RenderPortalIndicators(e.isRendered);
	}

	/// <summary>
	/// Updates the version of the dynamic sub-area whose name matches under CompareString, or
	/// appends the event's info when none matches; an empty name skips the list. With
	/// modCurrentRoom set, it teleports to the current sub-area with a null portal.
	/// </summary>
	private void ModRoomVersion(ModRoomVersionEvent e)
	{
		List<SubAreaInfo> DynamicRoomList = PartyManager.Instance.WorldInfo.DynamicSubArea;
		if (e.modInfo.name.Length>0) 
		{
			SubAreaInfo subInfo = DynamicRoomList.Find(item => CalberixUtility.CompareString(item.name, e.modInfo.name));
			if (subInfo != null) 
			{
				subInfo.version = e.modInfo.version;
			} 
			else 
			{
				DynamicRoomList.Add(e.modInfo);
			}
		}

		if (e.modCurrentRoom) 
		{
			EventManager.Instance.TriggerEvent(new TeleportPlayerEvent(CurrSubAreaData.prefabName, null));
		}
	}

	/// <summary>
	/// A destination in the loaded area swaps the drawn sub-area; any other destination reloads
	/// through ChangeArea.
	/// </summary>
	private void TeleportPlayer(TeleportPlayerEvent e)
	{
		if (IsSameArea(e.targetPlace)) 
		{
			MoveToSubArea (CurrPlayer, e.targetPlace, e.targetPortal);
		} 
		else 
		{
			ChangeArea (CurrPlayer, e.targetPlace, e.targetPortal);
		}
	}

	/// <summary>
	/// Looks the fencing object up lazily if it was not cached at draw time, then initializes the
	/// enemy participant with the event's NPC id; with no such object, nothing happens.
	/// </summary>
	void AssignMinigameId(MinigameNpcEvent e)
	{
		if (_fencingMinigameObject == null)
		{
			if (_currPrefab.gameObject.GetComponent<FencingSetupArea>() != null)
			{
				_fencingMinigameObject = _currPrefab.gameObject.GetComponent<FencingSetupArea>().MinigameBattle;
			}
		}

		if (_fencingMinigameObject != null)
		{
			FencingController fencingController = _fencingMinigameObject.GetComponent<FencingController>();
			fencingController.Enemy.GetComponent<FencingParticipantStatus>().InitData(e.npcID);
		}
	}
}
