/*
 * Runs one room of an area. Awake gathers the trigger components beneath it, including inactive
 * ones, along with foot-tagged particles, portal-indicator sprites and the named dynamic objects,
 * then places the monsters. OnEnable subscribes to area load and unload and to the idle timer
 * events, may start background music and, once SetTriggersActive has run, re-arms the triggers.
 * The portal, monster, sequence and treasure handlers unsubscribe themselves when they fire, and
 * SetTriggersActive re-adds a handler wherever a trigger's delegate is empty. In dungeons,
 * unloadDungeonCounter counts the unloads a monster trigger spent inactive and reactivates it at
 * two.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;

public class RoomController : SubAreaController
{
	/// <summary>
	/// Objects found under this room whose names appear in subArea.dynamicObjectsName, with no
	/// duplicates. CheckRoomChanges switches them on and off.
	/// </summary>
	private List<GameObject> _dynamicGameObjects = new List<GameObject>();
	private PortalTrigger[] _portalTriggers;
	private WorldMapPortalTrigger[] _worldMapPortalTriggers;
	private MonsterTrigger[] _monsterTriggers;
	private SequenceTrigger[] _sequenceTriggers;
	private TerrainTrigger[] _terrainTriggers;
	private TreasureTrigger[] _treasureTriggers;
	private QueryTrigger[] _queryTriggers;
	private List<SpriteRenderer> _portalIndicators = new List<SpriteRenderer>();
	private WorldCityInfo _worldMapCityInfo;
	/// <summary>
	/// Seconds counted by TimerRoutine. timerStarted stops a second routine from starting and tells
	/// StartZoomIn whether there is one to stop.
	/// </summary>
	private float timer;
	private bool timerStarted;
	/// <summary>
	/// Set by SetTriggersActive. Until it is true, OnEnable leaves the trigger colliders and
	/// handlers as they are.
	/// </summary>
	public bool Initialized;

    //particle properties
    [SerializeField]
	private List<ParticleSystem> footParticles = new List<ParticleSystem>();

	/// <summary>
	/// Per monster trigger object, the number of dungeon unloads it spent inactive. ClearAllMonster
	/// sets it to 1, and ResetMonsterState reactivates the trigger and zeroes the count once it
	/// reaches 2.
	/// </summary>
	private Dictionary<GameObject, int> unloadDungeonCounter = new Dictionary<GameObject, int>();

	protected override void Awake()
	{
		base.Awake();

		// Passing true includes inactive children, so triggers hidden at load time are still
		// tracked and can be re-armed later.
		_portalTriggers = GetComponentsInChildren<PortalTrigger>(true);
		_worldMapPortalTriggers = GetComponentsInChildren<WorldMapPortalTrigger>(true);
		_monsterTriggers = GetComponentsInChildren<MonsterTrigger>(true);
		_sequenceTriggers = GetComponentsInChildren<SequenceTrigger>(true);
		_treasureTriggers = GetComponentsInChildren<TreasureTrigger>(true);
		_queryTriggers = GetComponentsInChildren<QueryTrigger>(true);

		#region ForParticle
		ParticleSystem[] particleSystem = GetComponentsInChildren<ParticleSystem>(true);


		foreach (ParticleSystem p in particleSystem)
		{
			// Only particle systems tagged FootParticle are kept.
			if (p.tag == "FootParticle")
			{
				footParticles.Add(p);
			}
		}
		#endregion

		// A name that Search cannot find under the room is skipped.
		_worldMapCityInfo = CalberixUtility.GetComponentInChildren<WorldCityInfo>(gameObject, -1, 0);

		foreach (string dynamicObjectName in subArea.dynamicObjectsName)
		{
			Transform found = transform.Search(dynamicObjectName);
			GameObject go = found ? found.gameObject : null;
			if (go && !_dynamicGameObjects.Contains(go))
				_dynamicGameObjects.Add(go);
		}

		SpriteRenderer[] portalIndicators = GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer indicator in portalIndicators)
		{
			if (indicator.tag == "PortalIndicator")
			{
				_portalIndicators.Add(indicator);
			}
		}

		// Called at load so every monster trigger gets its encounter handler, a spawn point and a
		// random facing before play.
		ResetMonsterState();
	}

	private void RoomLoaded()
	{
		// One-shot: it removes itself, so it runs only for the next load event after OnEnable
		// subscribed it.
		AreaController.OnSubAreaLoaded -= RoomLoaded;
		SetCameraVerticalFOV();
		RenderPortalIndicators(AreaController.Instance.PortalIndicatorActive);

		// Applies the facts after the camera and indicators are set, so dynamic objects reflect
		// the current world state.
		CheckRoomChanges();
    }

	private void RoomUnloaded()
	{
		AreaController.OnSubAreaUnloaded -= RoomUnloaded;

		// The counting and monster reset happen only in dungeon areas; other areas do nothing on
		// unload.
		if (AreaController.Instance.CurrAreaData.areaType == Area.AreaTypes.Dungeon)
		{
			foreach (MonsterTrigger trigger in _monsterTriggers)
			{
				if (!unloadDungeonCounter.ContainsKey(trigger.gameObject))
				{
					unloadDungeonCounter.Add(trigger.gameObject, 0);
				}

				// A trigger that is inactive at unload gains one count. For example, after
				// ClearAllMonster sets 1, this makes 2, and the ResetMonsterState call below
				// reactivates it straight away.
				if (!trigger.gameObject.activeInHierarchy)
				{
					unloadDungeonCounter[trigger.gameObject]++;
				}
				
			}
			print("unload room");
			ResetMonsterState();
		}
	}

	void OnDestroy()
	{
		AreaController.OnSubAreaLoaded -= RoomLoaded;
		AreaController.OnSubAreaUnloaded -= RoomUnloaded;

		// Handlers are removed only where CheckListener reports one. Treasure and query triggers
		// are also checked for null, which for Unity objects includes ones already destroyed.
		foreach (PortalTrigger trigger in _portalTriggers)
		{
			if (trigger.CheckListener())
				trigger.OnTrigger -= OnPortalTriggered;
		}

		foreach (WorldMapPortalTrigger trigger in _worldMapPortalTriggers)
		{
			if (trigger.CheckListener())
			{
				trigger.OnTrigger -= OnWorldMapPortalTriggered;
				trigger.OffTrigger -= OffWorldMapPortalTriggered;
			}
		}

		foreach (SequenceTrigger trigger in _sequenceTriggers)
		{
			if (trigger.CheckListener())
				trigger.OnTrigger -= OnSequenceTriggered;
		}

		foreach (MonsterTrigger trigger in _monsterTriggers)
		{
			if (trigger.CheckListener())
				trigger.OnTrigger -= OnMonsterEncounterTriggered;
		}
		foreach (TreasureTrigger trigger in _treasureTriggers)
		{
			if (trigger != null && trigger.gameObject != null && trigger.CheckListener())
				trigger.OnTrigger -= OnTreasureTaken;
		}

		foreach (QueryTrigger trigger in _queryTriggers)
		{
			if (trigger != null && trigger.gameObject != null && trigger.CheckListener())
				trigger.OnTrigger -= OnQueryTriggered;
		}
	}

	void OnEnable()
	{
		AreaController.OnSubAreaLoaded += RoomLoaded;
		AreaController.OnSubAreaUnloaded += RoomUnloaded;
		// These listeners are removed again in OnDisable.
		EventManager.Instance.AddListener<StartTimerEvent>(StartZoomOutTimer);
		EventManager.Instance.AddListener<FirstStep>(StartZoomIn);
		// BGM is skipped when disabled, when the track is NONE, during the GT_Test phase, or while
		// the area controller is inactive.
		if (!AreaController.Instance.DisableBGM && subArea.GetBGM() != WwiseManager.BGM.NONE && PartyManager.Instance.State.currPhase != GamePhase.Phase.GT_Test &&
			AreaController.Instance.active)
		{
			WwiseManager.Instance.PlayBG(subArea.GetBGM());
		}
		// On the first enable this is false, so the triggers wait for an explicit
		// SetTriggersActive call.
		if (Initialized)
			SetTriggersActive(true);
		// Room safety is recomputed on every enable. It depends only on whether the room has
		// monster triggers.
		GlobalGameStatus.Instance.SetCurrRoomSafety(IsRoomSafe());
	}

	private void OnDisable()
	{
		AreaController.OnSubAreaLoaded -= RoomLoaded;
		AreaController.OnSubAreaUnloaded -= RoomUnloaded;
		// Listener removal is skipped when no EventManager instance is available.
		if (EventManager.Instance)
		{
			EventManager.Instance.RemoveListener<StartTimerEvent>(StartZoomOutTimer);
			EventManager.Instance.RemoveListener<FirstStep>(StartZoomIn);
		}
		// The camera field of view is reset on disable as well as on load.
		SetCameraVerticalFOV();
	}

	void StartZoomOutTimer(StartTimerEvent e)
	{
		// The coroutine is started by name so that StopCoroutine with the same name can end it. If
		// a timer is already running, the request is ignored.
		if (!timerStarted)
			StartCoroutine("TimerRoutine", e.timer);
	}

	void StartZoomIn(FirstStep e)
	{
		// Acts only while a timer is running. It stops the timer and, if the room has a secondary
		// field of view, zooms the first camera back to the main one.
		if (timerStarted)
		{
			StopCoroutine("TimerRoutine");
			timerStarted = false;
			if (subArea.secondaryHorizontalFOV > 0)
			{
				CameraPanning cp = cameras[0].GetComponent<CameraPanning>();
				if (cp != null)
				{
					cp.ZoomIn(ConvertToVerticalFOV(subArea.mainHorizontalFOV));
				}
			}
		}
	}

	/// <summary>
	/// Counts frame time up to threshold for as long as the player controller stays Normal; any
	/// other state ends the routine without zooming. On the frame the count first reaches
	/// threshold, it shows the idle UI and zooms the first camera out, unless zoom-out is disabled.
	/// For example, threshold 5 with 0.02 s frames fires after 250 frames. timerStarted stays true
	/// afterwards, so no new timer starts until StartZoomIn clears it.
	/// </summary>
	private IEnumerator TimerRoutine(float threshold)
	{
		timer = 0;
		timerStarted = true;

		CameraPanning cp = null;
		if (subArea.secondaryHorizontalFOV > 0)
		{
			cp = cameras[0].GetComponent<CameraPanning>();
		}
		while (timer <= threshold)
		{
			if (AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState != PlayerController.PlayerControllerState.Normal)
			{
				timerStarted = false;
				yield break;
			}
			timer += Time.deltaTime;
			if (timer >= threshold)
			{
				EventManager.Instance.TriggerEvent(new SetVisisibleIdleUIEvent(true, false));
				if (cp != null && subArea.secondaryHorizontalFOV > 0 && !AreaController.Instance.DisableZoomOut)
				{
					cp.ZoomOut(ConvertToVerticalFOV(subArea.secondaryHorizontalFOV));
				}
			}
			yield return null;
		}
	}
	/// <summary>
	/// For each monster trigger: adds the encounter handler if none is attached, and reactivates
	/// the trigger if it is inactive with a count of at least 2. If it names a monsterArea child,
	/// it moves to a random child of that area, is dropped to ground height and restarts its AI.
	/// Every trigger then gets a random yaw.
	/// </summary>
	private void ResetMonsterState()
	{
		List<Transform> MonsterAreas = new List<Transform>();

		foreach (MonsterTrigger trigger in _monsterTriggers)
		{
			if (!trigger.CheckTriggerHasListener())
				trigger.OnTrigger += OnMonsterEncounterTriggered;
			// The list is reused, so it is cleared for each trigger; otherwise spawn points from
			// earlier areas would mix in.
			MonsterAreas.Clear();
			if (!unloadDungeonCounter.ContainsKey(trigger.gameObject))
			{
				unloadDungeonCounter.Add(trigger.gameObject, 0);
			}

			if (!trigger.gameObject.activeSelf && unloadDungeonCounter[trigger.gameObject] >= 2)
			{
				trigger.gameObject.SetActive(true);
				unloadDungeonCounter[trigger.gameObject] = 0;
			}
			if (!string.IsNullOrEmpty(trigger.monsterArea))
			{
				Transform points = transform.FindChild(trigger.monsterArea);
				foreach (Transform t in points)
				{
					MonsterAreas.Add(t);
				}

				if (MonsterAreas.Count > 0)
				{
					trigger.transform.position = MonsterAreas[CalberixUtility.Random(0, MonsterAreas.Count)].transform.position;

					// Casts straight down along the trigger's own down axis, against the Ground
					// layer only. If nothing is hit, the spawn point's own height is kept.
					Ray r = new Ray(trigger.transform.position, -trigger.transform.up);
					RaycastHit hitInfo;
					if (Physics.Raycast(r, out hitInfo, Mathf.Infinity, 1 << LayerMask.NameToLayer("Ground")))
					{
						// Places the trigger 1 unit above the hit point, keeping its x and z.
						trigger.transform.position = new Vector3(trigger.transform.position.x, hitInfo.point.y + 1f, trigger.transform.position.z);
					}
				}

				trigger.RestartAI();
			}

			trigger.transform.rotation = Quaternion.Euler(trigger.transform.rotation.eulerAngles.x, CalberixUtility.Random(0f, 359f),
				trigger.transform.rotation.eulerAngles.z);
		}
	}

	/// <summary>
	/// Hides every monster trigger and sets each count to 1, so a single later dungeon unload
	/// raises it to 2 and brings the monster back.
	/// </summary>
	public void ClearAllMonster()
	{
		foreach (MonsterTrigger trigger in _monsterTriggers)
		{
			if (!unloadDungeonCounter.ContainsKey(trigger.gameObject))
			{
				unloadDungeonCounter.Add(trigger.gameObject, 1);
			}
			else
			{
				unloadDungeonCounter[trigger.gameObject] = 1;
			}
			trigger.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Arms the room's triggers and turns their colliders on or off according to active. Handlers
	/// are added only where the trigger's delegate is empty, so repeated calls do not subscribe
	/// twice. The sequence loop runs first, which lets a freshly armed sequence block the portal or
	/// query on the same object.
	/// </summary>
	public void SetTriggersActive(bool active)
	{
		foreach (SequenceTrigger trigger in _sequenceTriggers)
		{
			bool bIsTrigger = false;
			// A sequence trigger is live only when an active story event's world data names its
			// TriggerID. The first match is copied into EventData and ends the search.
			for (int i = 0; !bIsTrigger && i < PartyManager.Instance.StoryProgression.ActiveEventID.Count; i++)
			{
				QuestWorldEvents wtar;
				if (CalberixBackend.Instance.WorldEventData.TryGetValue(PartyManager.Instance.StoryProgression.ActiveEventID[i], out wtar)
					&& CalberixUtility.CompareString(wtar.WorldTriggerID, trigger.TriggerID))
				{
					trigger.EventData = new StoryData();
					trigger.EventData.ID = PartyManager.Instance.StoryProgression.ActiveEventID[i];
					trigger.EventData.Scene = new QuestWorldEvents(wtar.WorldTriggerID, wtar.WorldEvent);
					bIsTrigger = true;
				}
			}

			// Sequence triggers with no matching event keep their current collider state.
			if (bIsTrigger && trigger.gameObject.GetComponent<Collider>() != null)
			{
				if (trigger.OnTrigger == null)
				{
					trigger.OnTrigger += OnSequenceTriggered;
				}
				trigger.gameObject.GetComponent<Collider>().enabled = active;
			}
		}

		foreach (TreasureTrigger trigger in _treasureTriggers)
		{
			if (trigger == null)
			{
				continue;
			}

			bool bIsTaken = false;
			// Checks the treasure's ID against the taken list; the first match flips bIsTaken to
			// true and ends the loop.
			for (int i = 0; !bIsTaken && i < PartyManager.Instance.WorldInfo.TakenTreasures.Count; i++)
			{
				if (CalberixUtility.CompareString(trigger.ID, PartyManager.Instance.WorldInfo.TakenTreasures[i]))
				{
					bIsTaken = !bIsTaken;
				}
			}
			if (!bIsTaken)
			{
				if (trigger.OnTrigger == null)
				{
					trigger.OnTrigger += OnTreasureTaken;
				}
				trigger.gameObject.GetComponent<Collider>().enabled = active;
			}
			else
			{
				// A treasure that was already taken has its whole object hidden, not just its
				// collider.
				trigger.gameObject.SetActive(false);
			}
		}

		foreach (PortalTrigger trigger in _portalTriggers)
		{
			if (trigger.gameObject.GetComponent<Collider>() != null)
			{
				if (trigger.OnTrigger == null)
				{
					trigger.OnTrigger += OnPortalTriggered;
				}

				// If a sequence on the same object has a handler, the portal handler is removed so
				// the sequence plays instead. A later call re-adds the portal handler once that
				// sequence has fired and unsubscribed.
				if (trigger.gameObject.GetComponent<SequenceTrigger>() != null
					&& trigger.gameObject.GetComponent<SequenceTrigger>().OnTrigger != null)
				{
					trigger.OnTrigger -= OnPortalTriggered;
				}


				trigger.gameObject.GetComponent<Collider>().enabled = active;
			}
		}

		foreach (WorldMapPortalTrigger trigger in _worldMapPortalTriggers)
		{
			if (trigger.gameObject.GetComponent<Collider>() != null)
			{
				// The enter and exit handlers are added together, and only when both delegates are
				// empty.
				if (trigger.OnTrigger == null && trigger.OffTrigger == null)
				{
					trigger.OnTrigger += OnWorldMapPortalTriggered;
					trigger.OffTrigger += OffWorldMapPortalTriggered;
				}

				if (trigger.gameObject.GetComponent<SequenceTrigger>() != null
					&& trigger.gameObject.GetComponent<SequenceTrigger>().OnTrigger != null)
				{
					trigger.OnTrigger -= OnWorldMapPortalTriggered;
					trigger.OffTrigger -= OffWorldMapPortalTriggered;
				}

				trigger.gameObject.GetComponent<Collider>().enabled = active;
			}
		}

		foreach (QueryTrigger trigger in _queryTriggers)
		{
			if (trigger.gameObject.GetComponent<Collider>() != null)
			{
				if (trigger.OnTrigger == null)
				{
					trigger.OnTrigger += OnQueryTriggered;
				}

				if (trigger.gameObject.GetComponent<SequenceTrigger>() != null
					&& trigger.gameObject.GetComponent<SequenceTrigger>().OnTrigger != null)
				{
					trigger.OnTrigger -= OnQueryTriggered;
				}

				trigger.gameObject.GetComponent<Collider>().enabled = active;
			}
		}

		// From now on, OnEnable re-arms the triggers itself.
		Initialized = true;
	}

	/// <summary>
	/// Fires once per arming: the handler unsubscribes and the trigger is disabled. The portal then
	/// marks the first active story event whose comma-separated trigger list names this portal as
	/// the playing cutscene and finishes that scene, optionally starts portal walking, and moves
	/// the player.
	/// </summary>
	void OnPortalTriggered(WorldTrigger trigger, GameObject go)
	{
		trigger.OnTrigger -= OnPortalTriggered;
		trigger.Disable();

		PortalTrigger door = trigger as PortalTrigger;
		List<string> ActiveEventID = PartyManager.Instance.StoryProgression.ActiveEventID;

		bool bIsTrigger = false;
		for (int i = 0; i < ActiveEventID.Count && !bIsTrigger; i++)
		{
			QuestWorldEvents wtar;
			if (CalberixBackend.Instance.WorldEventData.TryGetValue(ActiveEventID[i], out wtar))
			{
				var wtarr = wtar.WorldTriggerID.Split(',');
				if (System.Array.Exists<string>
					(wtarr, x => CalberixUtility.CompareString(x, trigger.TriggerID)))
				{
					bIsTrigger = true;
					AreaController.Instance.PlayingCutscene = wtar.WorldEvent;
					PartyManager.SceneFinished(ActiveEventID[i]);

				}
			}
		}

		if (door.triggeredPortalWalking)
		{
			StartCoroutine(go.GetComponent<PlayerController>().PortalWalking(trigger));
		}

		//Unlock And Change Destination By Trigger
		if (door.UnlockAndChangeDestinationByTrigger)
		{
			// The rule query carries the OnEnterPortal concept, this portal's ID and every latest
			// fact.
			ResponsiveQuery q = new ResponsiveQuery();
			q.Add("Concept",CalberixUtility.GetUniqueSymbol("OnEnterPortal"));
			q.Add("PortalID",CalberixUtility.GetUniqueSymbol(door.TriggerID));
			for (int i = 0; i < PartyManager.Instance.WorldInfo.LatestFacts.Count; i++)
			{
				q.Add(PartyManager.Instance.WorldInfo.LatestFacts[i].Name, PartyManager.Instance.WorldInfo.LatestFacts[i].Value);
			}
			if (q.Match())
			{
				RuleResult r = DynamicSystemController._Instance.RuleDB.GetLatestResult();
				// The response name is read as three '|' sections: world-map points, city points,
				// then a portal pair. For example, "W1,W2|C1|R3,D2" unlocks W1 and W2 and city C1,
				// then passes R3 and D2 to MovePlayer.
				string[] response = r.ResponseName.Split('|');
				string[] worldMapResponse = response[0].Split(',');
				string[] cityResponse = response[1].Split(',');
				string[] portalResponse = response[2].Split(',');
				EventManager.Instance.TriggerEvent(new UnlockWorldMapPointEvent(worldMapResponse));
				EventManager.Instance.TriggerEvent(new UnlockCityPointsEvent(cityResponse));
				// The pair is used only when both parts are non-empty; otherwise MovePlayer gets
				// empty strings, as in the other branches.
				if (!portalResponse[0].Equals(string.Empty) 
					&& !portalResponse[1].Equals(string.Empty))
				{
					MovePlayer(trigger.name, go, door.UnlockAndChangeDestinationByTrigger, portalResponse[0], portalResponse[1]);
				}
				else
				{
					MovePlayer(trigger.name, go, door.UnlockAndChangeDestinationByTrigger, string.Empty, string.Empty);
				}
			}
			else
			{
				MovePlayer(trigger.name, go, door.UnlockAndChangeDestinationByTrigger, string.Empty, string.Empty);
			}
		}
		else
		{
			MovePlayer(trigger.name, go, door.UnlockAndChangeDestinationByTrigger, string.Empty, string.Empty);
		}
	}

	void OnWorldMapPortalTriggered(WorldTrigger trigger, GameObject go)
	{
		// Looks up the connection leaving through this trigger by the trigger's object name, then
		// shows the destination area's id, name and description. OffWorldMapPortalTriggered hides
		// it again.
		string dest = subArea.GetConnectionFrom(trigger.name).destination;
		Area destArea = AreaController.Instance.GetAreaDataBySubArea(dest);
		_worldMapCityInfo.Set(destArea.AreaId, destArea.areaName, destArea.areaDescription);
	}

	void OffWorldMapPortalTriggered(WorldTrigger trigger, GameObject go)
	{
		_worldMapCityInfo.Disable();
	}

	/// <summary>
	/// Returns the first portal trigger whose object name matches exactly, or null if none does.
	/// </summary>
	public PortalTrigger GetPortalTrigger(string name)
	{
		foreach (PortalTrigger t in _portalTriggers)
			if (t.name == name) return t;
		return null;
	}

	public WorldMapPortalTrigger GetWorldMapPortalTrigger(string name)
	{
		foreach (WorldMapPortalTrigger t in _worldMapPortalTriggers)
			if (t.name == name) return t;
		return null;
	}

	public void UpdateMonsterTrigger()
	{
		foreach (MonsterTrigger t in _monsterTriggers)
		{
			if (t == null)
			{
				// Removes destroyed entries from the array. The foreach keeps walking the array it
				// started with, so reassigning the field mid-loop does not disturb it.
				_monsterTriggers = _monsterTriggers.Where(val => val != t).ToArray();
			}
			else
			{
				// Restarts the AI of each remaining monster, which OnMonsterEncounterTriggered
				// stopped.
				t.StartAI();
			}
		}
	}

	/// <summary>
	/// One-shot encounter: the handler unsubscribes, all audio stops and the transition sound
	/// plays. The ambush side is then chosen from flattened positions before the encounter event is
	/// raised.
	/// </summary>
	private void OnMonsterEncounterTriggered(WorldTrigger trigger, GameObject go)
	{
		trigger.OnTrigger -= OnMonsterEncounterTriggered;
		//Ambush (Player is behind  of the monster, monster is behind of the player)
		WwiseManager.Instance.StopAll();
		WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_wind);

		MonsterEncounterEvent.AmbushStat stat = MonsterEncounterEvent.AmbushStat.Neutral;

		Vector3 StartPoint = (trigger as MonsterTrigger).CollisionPoint;
		//SET Y TO 0
		StartPoint = Vector3.Scale(StartPoint, Vector3.one - Vector3.up);

		Vector3 ObstacleCenter = Vector3.Scale(trigger.transform.position,Vector3.one - Vector3.up);

		Vector3 PlayerCenter = Vector3.Scale(go.transform.position, Vector3.one - Vector3.up);

		Vector3 PlayerRoute = PlayerCenter - ObstacleCenter;

		// If the player is more than 90° from the monster's forward, meaning behind it, the player
		// ambushes. Otherwise, if the monster is more than 135° from the player's forward, the
		// enemy does; anything else is Neutral. For example, a player straight behind the monster
		// gives 180°, so Player.
		float angle = Vector3.Angle(PlayerRoute, trigger.transform.forward);

		if (Mathf.Abs(angle) > 90)
		{
			stat = MonsterEncounterEvent.AmbushStat.Player;
		}
        else
        {
			PlayerRoute = ObstacleCenter - PlayerCenter;
			angle = Vector3.Angle(PlayerRoute, go.transform.forward);
			if (Mathf.Abs(angle) > 135)
			{
				stat = MonsterEncounterEvent.AmbushStat.Enemy;
			}
		}
		EventManager.Instance.TriggerEvent(new MonsterEncounterEvent(trigger.gameObject, stat));

		// Every monster trigger in the room stops its AI, not just the one that was met.
		foreach (MonsterTrigger t in _monsterTriggers)
			t.StopAI();
	}

	/// <summary>
	/// One-shot: it unsubscribes, then plays the sequence.
	/// </summary>
	private void OnSequenceTriggered(WorldTrigger trigger, GameObject go)
	{
		SequenceTrigger t = trigger as SequenceTrigger;
		t.OnTrigger -= OnSequenceTriggered;
		t.Play();
	}

	/// <summary>
	/// One-shot: it unsubscribes, then gives all the items.
	/// </summary>
	private void OnTreasureTaken(WorldTrigger trigger, GameObject go)
	{
		trigger.OnTrigger -= OnTreasureTaken;
		TreasureTrigger t = trigger as TreasureTrigger;
		t.TakeAllItems();
	}

	/// <summary>
	/// Unlike the other handlers, this one stays subscribed and can fire repeatedly. Its query
	/// combines the trigger's own memories, every latest fact and, unless the TriggerID is "-1",
	/// the trigger ID.
	/// </summary>
	private void OnQueryTriggered(WorldTrigger trigger, GameObject go)
	{
		QueryTrigger queryTrigger = trigger as QueryTrigger;


		ResponsiveQuery q = new ResponsiveQuery();
		// Get Trigger Querys
		foreach (Memory m in queryTrigger.QueryList)
		{
			q.Add(m.Name, m.Value);
		}
		// Get Latest Facts
		foreach (Fact f in PartyManager.Instance.WorldInfo.LatestFacts)
		{
			q.Add(f.Name, f.Value);
		}
		//Trigger
		if (trigger.TriggerID != "-1")
			q.Add("TriggerID",CalberixUtility.GetUniqueSymbol(trigger.TriggerID));
		// On a match, a trigger that needs activation shows its dialogue mark; otherwise the
		// stored rule response runs. With no match, a trigger that needs activation drops its
		// activate listener.
		if (q.Match())
		{
			if (queryTrigger.NeedActivate)
			{
				///Renew PopUp
				PopUpUI.CallDialogueMarkPopUp(trigger.gameObject, true, false);
			}
			else
			{
				DynamicSystemController._Instance.ResponseDB.ExecuteResponse
					(DynamicSystemController._Instance.RuleDB.Storing());
			}
		}
		else
		{
			if(queryTrigger.NeedActivate)
				(trigger as QueryTrigger).RemoveActivateListener();
		}
	}

	public void RenderPortalIndicators(bool active)
	{
		foreach (SpriteRenderer indicator in _portalIndicators)
		{
			indicator.enabled = active;
		}
	}

	/// <summary>
	/// A room is safe only when it has no monster triggers at all, including inactive ones still in
	/// the array.
	/// </summary>
	public bool IsRoomSafe()
	{
		if (_monsterTriggers.Length > 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Raises a refresh event, then applies the latest facts owned by this room's prefab, in list
	/// order. A dynamic object named in a fact's active list is enabled; otherwise, if it is in the
	/// inactive list, it is disabled. Later facts win: if fact A activates Gate and fact B
	/// deactivates it, Gate ends up inactive.
	/// </summary>
	public void CheckRoomChanges()
	{
		EventManager.Instance.TriggerEvent(new RefreshRoomEvent());

		Fact[] list = PartyManager.Instance.WorldInfo.LatestFacts.FindAll(fact => CalberixUtility.CompareString(fact.Owner, subArea.prefabName)).ToArray();
		//Loop all LatestFact
		foreach (Fact update in list)
		{
			//Loop All Registed go to find go inside latestFact
			//if found, set true or false by Fact Name 
			foreach (GameObject go in _dynamicGameObjects)
			{
				if (update.ActiveGameObjects.Find(item => CalberixUtility.CompareString(item,go.name)) != null)
				{
					go.SetActive(true);
				}
				else if (update.InactiveGameObjects.Find(item => CalberixUtility.CompareString(item,go.name)) != null)
				{
					go.SetActive(false);
				}
			}
		}
	}
}
