/*
 * Runs scene transitions between the world, cinematic sequences, battles and war boards as a
 * frame-by-frame state machine: Update calls the delegate for _SceneState, and each handler moves
 * on to the next state. The static Trans methods only record a request in the single instance,
 * mainly _NextResourceToLoad plus PartyId, WarTransition or TransData. Run notices the request and
 * starts a depop or fade, then the cycle passes through Reset, Preload, Unload, Load, Postload and
 * Ready back to Run. Load picks battle when PartyId is set, war when WarTransition is set, the
 * world when the name is empty, and a Resources prefab otherwise.
 */
using System.Collections.Generic;
using System.IO;
using Calberix;
using UnityEngine;
using Calberix.core;
using Calberix.battle;
using Pathfinding.Util;

public class WorldSceneManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; every static entry point does nothing while it is
	/// null.
	/// </summary>
	[HideInInspector] public static WorldSceneManager _Instance;

	public static readonly string PathToScene = "Cinematics/";

	public ScreenFader ScreenFader;
	public Depop Depop;

	private ResourceRequest ResourceLoadTask;

	/// <summary>
	/// Declared in cycle order; Count is not a state and only sizes the delegate table.
	/// </summary>
	private enum SceneState {
		Reset = 0,
		Preload,
		Unload,
		Load,
		Postload,
		Ready,
		Run,

		Count
	};

	private SceneState _SceneState;

	private delegate void UpdateDelegate();

	private UpdateDelegate[] _UpdateDelegates;

	/// <summary>
	/// null means idle, string.Empty means return to the world, and any other value names the
	/// battle arena, war ID or sequence to load; UpdateSceneRun starts a transition as soon as it
	/// is non-null.
	/// </summary>
	private string _NextResourceToLoad;
	private TransitionData _TransData;

	public TransitionData TransData {
		get { return _TransData; }
	}

	private GameObject _SequenceObject;
	private GameObject _LoadedResource;
	/// <summary>
	/// Decides in UpdateSceneUnload whether the old sequence object goes back to
	/// BattlePoolingSystem or is destroyed.
	/// </summary>
	private bool _SequenceBackToPool;

	private GameObject EncounteredMonster;
	private int AmbushStats;
	/// <summary>
	/// A non-empty PartyId marks the pending transition as a battle until UpdateScenePostload
	/// clears it.
	/// </summary>
	private string PartyId = string.Empty;
	private bool WarTransition = false;

	private Vector3 _LastPosition;
	private Vector3 _LastRotation;

	public static void LoadResource(string ResourceToLoad) {
		if (_Instance != null) {
			if (_Instance._NextResourceToLoad != ResourceToLoad) {
				_Instance._NextResourceToLoad = ResourceToLoad;
			}
		}
	}

	public static void TransWorldToSequence(GameObject ClusterObject, GameObject Player, string ResourceToLoad) {
		if (_Instance != null) {
			EventManager.Instance.TriggerEvent(new SetSaveAreaIconEvent(false));
			EventManager.Instance.TriggerEvent(new CutsceneStartedEvent());
			// Removing and then prepending the prefix gives a single leading prefix either way:
			// Intro and Cinematics/Intro both become Cinematics/Intro.
			ResourceToLoad = ResourceToLoad.Replace(PathToScene, string.Empty);
			ResourceToLoad = PathToScene + ResourceToLoad;

			AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState =
				PlayerController.PlayerControllerState.Sequence;
			AreaController.Instance.active = false;
			if (_Instance._NextResourceToLoad != ResourceToLoad) {
				_Instance._NextResourceToLoad = ResourceToLoad;
			}
		}
	}

	public static void TransWorldToBattle(GameObject monster, string ResourceToLoad, string PartyId,
		TransitionData TransData, MonsterEncounterEvent.AmbushStat stats = MonsterEncounterEvent.AmbushStat.Neutral) {
		if (_Instance != null) {
			EventManager.Instance.TriggerEvent(new SetSaveAreaIconEvent(false));
			AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState =
				PlayerController.PlayerControllerState.Sequence;
			_Instance.PartyId = PartyId;
			_Instance._TransData = TransData;
			AreaController.Instance.active = false;
			_Instance.EncounteredMonster = monster;
			_Instance.AmbushStats = (int)stats;
			// Only the bare name is kept because pooled arenas and bundle assets are looked up by
			// it; for example, Arenas/Forest.prefab becomes Forest.
			ResourceToLoad = Path.GetFileNameWithoutExtension(ResourceToLoad);
			if (_Instance._NextResourceToLoad != ResourceToLoad) {
				_Instance._NextResourceToLoad = ResourceToLoad;
			}
		}
	}

	public static void TransNonWorldToBattle(string ResourceToLoad, string PartyId, TransitionData TransData) {
		if (_Instance != null) {
			_Instance.PartyId = PartyId;
			_Instance._TransData = TransData;
			_Instance.AmbushStats = 0;
			ResourceToLoad = Path.GetFileNameWithoutExtension(ResourceToLoad);
			if (_Instance._NextResourceToLoad != ResourceToLoad) {
				_Instance._NextResourceToLoad = ResourceToLoad;
			}
		}
	}

	// WORLD TO WAR
	public static void TransWorldToWar(string ResourceToLoad, TransitionData TransData) {
		if (_Instance != null) {
			EventManager.Instance.TriggerEvent(new SetSaveAreaIconEvent(false));
			AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState =
				PlayerController.PlayerControllerState.Sequence;
			_Instance.WarTransition = true;
			_Instance._TransData = TransData;
			AreaController.Instance.active = false;
			if (_Instance._NextResourceToLoad != ResourceToLoad) {
				_Instance._NextResourceToLoad = ResourceToLoad;
			}
		}
	}

	// NON WORLD TO WAR
	public static void TransNonWorldToWar(string ResourceToLoad, TransitionData TransData) {
		if (_Instance != null) {
			_Instance.WarTransition = true;
			_Instance._TransData = TransData;
			if (_Instance._NextResourceToLoad != ResourceToLoad) {
				_Instance._NextResourceToLoad = ResourceToLoad;
			}
		}
	}

	// NON WORLD TO WAR with option to back to pool or not
	public static void TransNonWorldToWar(string ResourceToLoad, TransitionData TransData, bool backToPool) {
		if (_Instance != null) {
			_Instance.WarTransition = true;
			_Instance._TransData = TransData;
			_Instance._SequenceBackToPool = backToPool;
			if (_Instance._NextResourceToLoad != ResourceToLoad) {
				_Instance._NextResourceToLoad = ResourceToLoad;
			}
		}
	}

	public static void TransNonWorldToSequence(string ResourceToLoad, bool backToPool = false) {
		if (_Instance != null) {
			_Instance._SequenceBackToPool = backToPool;
			ResourceToLoad = ResourceToLoad.Replace(PathToScene, string.Empty);
			ResourceToLoad = PathToScene + ResourceToLoad;
			if (_Instance._NextResourceToLoad != ResourceToLoad) {
				_Instance._NextResourceToLoad = ResourceToLoad;
			}
		}
	}

	//NON WORLD TO WORLD
	public static void TransToWorld(TransitionData transData, bool backToPool = false) {
		// The empty resource name is what sends UpdateSceneLoad into its world branch; the
		// teleport runs only for a non-blank destination.
		if (_Instance != null) {
			_Instance._TransData = transData;
			AreaController.Instance.active = true;
			_Instance._NextResourceToLoad = string.Empty;
			_Instance._SequenceBackToPool = backToPool;
			if (transData != null && transData.WorldDestination != null && !transData.WorldDestination.Trim().Equals(string.Empty)) {
				CalberixSharedEvents.Teleport(transData.WorldDestination);
			}
		}
	}

	protected void Awake() {
		_Instance = this;

		// Indexing by the enum value lets Update dispatch without a switch.
		_UpdateDelegates = new UpdateDelegate[(int)SceneState.Count];
		_UpdateDelegates[(int)SceneState.Reset] = UpdateSceneReset;
		_UpdateDelegates[(int)SceneState.Preload] = UpdateScenePreload;
		_UpdateDelegates[(int)SceneState.Unload] = UpdateSceneUnload;
		_UpdateDelegates[(int)SceneState.Load] = UpdateSceneLoad;
		_UpdateDelegates[(int)SceneState.Postload] = UpdateScenePostload;
		_UpdateDelegates[(int)SceneState.Ready] = UpdateSceneReady;
		_UpdateDelegates[(int)SceneState.Run] = UpdateSceneRun;

		_NextResourceToLoad = null;
		// Starting in Run keeps the manager idle until a request sets _NextResourceToLoad.
		_SceneState = SceneState.Run;
		// Integer division: a 1080-pixel screen gives 540, so the camera shows one world unit per
		// screen pixel vertically, and an odd height such as 1081 also gives 540.
		GetComponent<Camera>().orthographicSize = Screen.height / 2;

		EventManager.Instance.AddListener<LastPositionCheckEvent>(LastPositionCheck);
	}

	/// <summary>
	/// Keeps only the parts flagged as changed; the stored pose is put back on the player when
	/// UpdateSceneLoad returns to the world.
	/// </summary>
	public void LastPositionCheck(LastPositionCheckEvent e) {
		if (e.IsPositionChange) {
			this._LastPosition = e.LastPosition;
		}

		if (e.IsRotationChange) {
			this._LastRotation = e.LastRotation;
		}
	}

	protected void OnDestroy() {
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<LastPositionCheckEvent>(LastPositionCheck);
		}

		if (_UpdateDelegates != null) {
			for (int i = 0; i < (int)SceneState.Count; ++i) {
				_UpdateDelegates[i] = null;
			}

			_UpdateDelegates = null;
		}

		if (_Instance != null) {
			_Instance = null;
		}
	}

	protected void Update() {
		if (_UpdateDelegates[(int)_SceneState] != null) {
			_UpdateDelegates[(int)_SceneState]();
		}
	}

	private void UpdateSceneReset() {
		// Forces a full garbage collection once between scenes, then moves on in the next frame.
		System.GC.Collect();

		_SceneState = SceneState.Preload;
	}

	private void UpdateScenePreload() {
		// Stays in Preload until both the fade and the depop have finished.
		if (this.ScreenFader.IsInTransition || this.Depop.processing) {
			return;
		}

		// The async load starts only for sequences; battles and wars instantiate from the pool in
		// UpdateSceneLoad, and the world needs no load.
		if (_NextResourceToLoad != string.Empty && PartyId == string.Empty&&!WarTransition) {
			ResourceLoadTask = Resources.LoadAsync<GameObject>(this._NextResourceToLoad);
		}

		_SceneState = SceneState.Unload;
	}

	private void UpdateSceneLoad() {
		if (_NextResourceToLoad != string.Empty) {
			if (PartyId != string.Empty) // battle
			{
				// The arena prefab is loaded from the asset bundle and pooled once, only when it
				// is missing and not in testing; Unload(false) frees the bundle but keeps the
				// loaded prefab alive.
				if (PartyId != string.Empty &&
					!BattlePoolingSystem.Instance.IsExist(_NextResourceToLoad) &&
					!GlobalGameStatus.Instance.IsTesting) {
					AssetBundle arenaBundle =
						AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.BattleArena);
					BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(
						arenaBundle.LoadAsset<GameObject>(_NextResourceToLoad)
						, 1));
					arenaBundle.Unload(false);
				}
				GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.AreaState.Transition] = true;
				this.ScreenFader.StartScene();
				_SequenceObject = BattlePoolingSystem.Instance.InstantiateAPS(_NextResourceToLoad);
				_SequenceObject.transform.SetParent(null);
				_SceneState = SceneState.Postload;
			}
			else if(WarTransition)
			{
				GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.AreaState.Transition] = true;
				this.ScreenFader.StartScene();
				// The war board always comes from the pooled WarBoard object, while
				// _NextResourceToLoad still holds the war ID for UpdateScenePostload.
				_SequenceObject = BattlePoolingSystem.Instance.InstantiateAPS("WarBoard");
				_SequenceObject.transform.SetParent(null);
				_SceneState = SceneState.Postload;
				
			}
			else if (ResourceLoadTask.isDone) {
				GlobalGameStatus.Instance.StateStatus
					[(int)GlobalGameStatus.AreaState.Transition] = true;
				GameObject tmpItem = (GameObject)ResourceLoadTask.asset;

				_SequenceObject = Instantiate(tmpItem);
				_SequenceObject.name = tmpItem.name;

				this.ScreenFader.StartScene();
				_SceneState = SceneState.Postload;
				ResourceLoadTask = null;
			}
		}
		else {
			// World branch: reactivates the area and player hidden in UpdateSceneUnload and
			// restores the pose recorded by LastPositionCheck.
			if (AreaController.Instance.CurrPrefab != null) {
				AreaController.Instance.CurrPrefab.SetActive(true);
				AreaController.Instance.CurrRoom.UpdateMonsterTrigger();
			}

			if (AreaController.Instance.CurrPlayer != null) {
				AreaController.Instance.CurrPlayer.transform.position =_LastPosition;
				AreaController.Instance.CurrPlayer.transform.eulerAngles =_LastRotation;
				AreaController.Instance.CurrPlayer.SetActive(true);

				// play cutscene if have
				if (_TransData != null && _TransData.WorldCutscene != null) {
					AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState =
						PlayerController.PlayerControllerState.Cutscene;
					GameObject tmpItem =
						(GameObject)Instantiate(_TransData.WorldCutscene);
					tmpItem.name = _TransData.WorldCutscene.name;
				}
				else {
					// Without a world cutscene, WorldSceneTransitionFinished hands control back
					// once the fade-in completes.
					this.ScreenFader.OnFadeIn += WorldSceneTransitionFinished;
				}
			}


			this.ScreenFader.StartScene();
			_SceneState = SceneState.Postload;
		}
	}

	private void UpdateSceneUnload() {
		// Hides the world and removes the previous sequence object before Load builds the next
		// scene.
		if (AreaController.Instance != null) {
			if (AreaController.Instance.CurrPlayer != null) {
				AreaController.Instance.CurrPlayer.SetActive(false);
			}

			if (AreaController.Instance.CurrPrefab != null) {
				AreaController.Instance.CurrPrefab.SetActive(false);
			}
		}

		if (_SequenceObject != null) {
			if (!_SequenceBackToPool) {
				_SequenceObject.SetActive(false);
				Destroy(_SequenceObject);
			}
			else {
				BattlePoolingSystem.DestroyAPS(_SequenceObject);
				_SequenceObject = null;
				_SequenceBackToPool = false;
			}
		}


		_SceneState = SceneState.Load;
	}

	private void UpdateScenePostload() {
		if (!this.PartyId.Equals(string.Empty)) {
			// BattlePrepared is subscribed before StartBattle so the event is caught even if
			// raised during that call, and PartyId is cleared afterwards so the next Run cycle is
			// not treated as another battle.
			Battle _Battle = this._SequenceObject.GetComponent<Battle>();
			EventManager.Instance.AddListener<BattleDonePrepared>(BattlePrepared);
			_Battle.StartBattle(PartyId, _TransData,AmbushStats);
			PartyId = string.Empty;
			GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.AreaState.InBattle] = true;
		}
		else if(this.WarTransition)
		{
			Calberix.War.WarIgniter _WarI = this._SequenceObject.GetComponent<Calberix.War.WarIgniter>();
			// WarID comes from _NextResourceToLoad, which is set to null just below.
			_WarI.WarID = _NextResourceToLoad;
			_WarI.InitiateWar(_TransData);
			WarTransition = false;
			GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.AreaState.InBattle] = true;
		}
		
		// Setting null returns the manager to idle once Ready hands over to Run.
		_NextResourceToLoad = null;
		_SceneState = SceneState.Ready;
	}

	private void UpdateSceneReady() {
		_SceneState = SceneState.Run;
	}

	private void UpdateSceneRun() {
		if (_NextResourceToLoad != null) {
			// Only battle requests use Depop; sequences, wars and world returns fade out through
			// EndScene.
			if (_NextResourceToLoad != string.Empty && !PartyId.Equals(string.Empty)) {
				// Unity's == treats a destroyed object as null, so after Unload destroyed a
				// sequence, this branch fades out the world: the area prefab and the encountered
				// monster, if any.
				if (_SequenceObject == null) {
					List<GameObject> EnabledObject = new List<GameObject>();
					EnabledObject.Add(AreaController.Instance.CurrPrefab);
					if (EncounteredMonster) EnabledObject.Add(EncounteredMonster);
					this.Depop.StartTransition(EnabledObject.ToArray());
				}
				else {
					this.Depop.StartTransition(_SequenceObject);
				}
			}
			else {
				this.ScreenFader.EndScene();
			}
			_SceneState = SceneState.Reset;
		}
	}

	/// <summary>
	/// Unsubscribes itself first so it runs once per world return.
	/// </summary>
	private void WorldSceneTransitionFinished() {
		this.ScreenFader.OnFadeIn -= WorldSceneTransitionFinished;
		GlobalGameStatus.Instance.StateStatus
			[(int)GlobalGameStatus.AreaState.InBattle] = false;

		if (_TransData != null && _TransData.WorldDialogName != string.Empty) {
			EventManager.Instance.AddListener<DialogWindowClosed>(DialogueEnd);
			CalberixUtility.StartDialogue(CalberixUtility.GetDialogueID(_TransData.WorldDialogName));
		}
		else {
			EventManager.Instance.TriggerEvent(new SetSaveAreaIconEvent(true));

			GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.AreaState.Transition] = false;


			// In a city map inside the world map, the player stays in the Sequence state;
			// elsewhere, normal control returns.
			if ((AreaController.Instance.CurrAreaData.areaType == Area.AreaTypes.WorldMap &&
			     AreaController.Instance.CurrSubAreaData.subAreaType == SubArea.Types.CityMap)) {
				AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState =
					PlayerController.PlayerControllerState.Sequence;
			}
			else {
				AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState =
					PlayerController.PlayerControllerState.Normal;
			}
		}
	}

	private void CutsceneReady() {
		this.ScreenFader.OnFadeOut -= CutsceneReady;
		_Instance._SequenceObject = Instantiate(_LoadedResource);
		_Instance._SequenceObject.name = _LoadedResource.name;
		this.ScreenFader.StartScene();
		_Instance._SceneState = SceneState.Postload;
	}

	/// <summary>
	/// One-shot handler for the dialogue after returning to the world: clears the transition flag,
	/// re-enables the save icon and removes itself.
	/// </summary>
	private void DialogueEnd(DialogWindowClosed d) {
		EventManager.Instance.TriggerEvent(new SetSaveAreaIconEvent(true));
		GlobalGameStatus.Instance.StateStatus
			[(int)GlobalGameStatus.AreaState.Transition] = false;
		EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(true));

		EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogueEnd);
	}

	/// <summary>
	/// One-shot: removes itself, then starts the depop with the stored ambush value and opens the
	/// battle.
	/// </summary>
	private void BattlePrepared(BattleDonePrepared e) {
		EventManager.Instance.RemoveListener<BattleDonePrepared>(BattlePrepared);
		WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_fire);
		this.Depop.StartDepop(AmbushStats);
		EventManager.Instance.TriggerEvent(new OpenBattleEvent());
	}
}
