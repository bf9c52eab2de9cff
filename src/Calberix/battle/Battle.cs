/*
 * Sets up a turn-based battle scene. StartBattle caches the backend singletons, builds the UI
 * panels once from Resources and collects planes, status bars and timed-hit controllers from child
 * objects. initBattle then looks up the encounter party by ID to pick camera views and the flee
 * flag, and loadBattler places the party and the encounters on planes as Battler components.
 * Players are loaded before enemies, so they take the first battleID values and the first slots of
 * _battlerList. A flee chance is derived from average levels, and the BattleController starts one
 * second later; swapCharacter later trades an active member with a reserve one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Calberix.core;
using Calberix.database;

namespace Calberix.battle
{
	public class Battle : MonoBehaviour 
	{
		/// <summary>
		/// Lazily found by Instance. StartBattle overwrites it with this component, and OnDisable
		/// clears it so the next access searches the scene again.
		/// </summary>
		private static Battle _Instance;
		public static Battle Instance 
		{
			get
			{
				if(_Instance == null)
					_Instance = FindObjectOfType<Battle>();
				return _Instance;
			}
		}

		/// <summary>
		/// Running counter handed to each battler placed on a plane. It is reset to 0 per battle.
		/// Because players are numbered first, a player's value also indexes _TimedHits, and
		/// enemies continue from where players stop.
		/// </summary>
		private int battleID;

		/// <summary>
		/// Reset to false for every encounter that LoadEncounter processes and set true only when
		/// the "HB-15-A-1" boss battler is created, so it describes the last encounter handled.
		/// </summary>
		public bool FightUwil;

		private TransitionData _transData;
		/// <summary>
		/// Copied from the encounter party's CanFlee in initBattle and exposed through fleeAble.
		/// </summary>
		private bool _fleeAble;

		//Battler Input
		[SerializeField]public BattleCameraController BattleCameraController;
		public BattleInput BattleInputController;

		private CalberixBackend backend;
		private PartyManager partyManager;
		private Database dB;

		//parent for each battle stuff
		[SerializeField]private GameObject PlayerPlaneGroup;
		[SerializeField]private GameObject EnemyPlaneGroup;
		[SerializeField]private ScreenFader screenFader;
		private GameObject _CommandPanelGroup;
		[HideInInspector]public StatusPanel StatusPanelGroup;
		/// <summary>
		/// These three groups and ActionBar are read from the StatusPanel only when that panel is
		/// first instantiated, and are reused afterwards.
		/// </summary>
		private GameObject TimedHitPanelGroup;
		private GameObject MainStatusGroup;
		private GameObject ReserveStatusGroup;
		[HideInInspector]public ActionPopUp ActionBar;

		//Battlers
		private List<Battler> _battlerList = new List<Battler>();
		/// <summary>
		/// Active party members, in the order set by SortMainCharacter; swapCharacter replaces
		/// entries in place.
		/// </summary>
		private List<Battler> _charList = new List<Battler>();//Character List In Battle 
		/// <summary>
		/// Party members with no BattleFormation entry; they sit off-screen and keep reserve status
		/// bars.
		/// </summary>
		private List<Battler> _reserveList = new List<Battler>();//Character List In Reserve
		private List<Battler> _encounterList = new List<Battler>();

		//Battle Controller
		private BattleController controller;
		private BattleAICommand _BattleAICommand;
		private Transform controllerTrans;
		/// <summary>
		/// Optional per-position level overrides. LoadEncounter applies them once and then sets
		/// this back to null, so later battles use database levels.
		/// </summary>
		private EncounterInfo[] _EncounterEditor;

		//Battle Data
		private string monsPath = "Characters/Encounters/";
		/// <summary>
		/// Matched case-insensitively against the database party IDs in initBattle.
		/// </summary>
		private string _encounterPartyID = string.Empty;

		//Battle Planes
		private List<BattlePlane> _playerPlanes = new List<BattlePlane>();
		private List<BattlePlane> _enemyPlanes = new List<BattlePlane>();

		//Battle Status Bar
		List<StatusBar> mainHealthBar = new List<StatusBar>();
		List<StatusBar> reserveHealthBar = new List<StatusBar>();
		[HideInInspector]public GameOverBar GameOverScreen;

		//Battle Timed Hit
		private List<TimedHitController> _TimedHits = new List<TimedHitController>();

		//Result Screen
		[HideInInspector]public GameObject ResultScreen;

		/// <summary>
		/// ambushStats is cast straight to InitBuff, so it must be a valid value of that enum; the
		/// editor overload passes 0.
		/// </summary>
		public void StartBattle(string partyID, TransitionData transData, int ambushStats)
		{
			#region Save Variable
			// Assigned first so that any code reached from here through Instance gets this
			// component rather than a FindObjectOfType result.
			_Instance = this;
			backend = CalberixBackend.Instance;
			partyManager = PartyManager.Instance;
			dB = backend.CalberixDatabase;
			_encounterPartyID = partyID;
			_transData = transData;
			// New lists for each battle, so battlers from a previous battle are not carried over.
			_battlerList = new List<Battler>();
			_charList = new List<Battler>();
			_reserveList = new List<Battler>();
			_encounterList = new List<Battler>();
			battleID = 0;
			Cursor.visible = false;
			GameSetting.MouseCompeleteDisable = false;
			#endregion

			#region Battle Status Bar Group
			// The panel is instantiated only on the first battle. On later battles it is reused,
			// and only the encounter bar and the description panel are hidden again.
			if(StatusPanelGroup == null)
			{
				GameObject obj = Instantiate(Resources.Load<GameObject>("Battle/BattleUI/StatusPanel")) as GameObject;
				obj.transform.SetParent(transform);
				StatusPanelGroup = obj.GetComponent<StatusPanel>();
				TimedHitPanelGroup = StatusPanelGroup.TimeHitGroup;
				MainStatusGroup = StatusPanelGroup.StatusBarGroup;
				ReserveStatusGroup = StatusPanelGroup.ReserveBarGroup;
				ActionBar = StatusPanelGroup.ActionBar;
				GameOverScreen = StatusPanelGroup.GameOverScreen;
				StatusPanelGroup.EncounterBar.gameObject.SetActive(false);
				StatusPanelGroup.DescriptionPanel.SetActive(false);
			}
			else
			{
				StatusPanelGroup.EncounterBar.gameObject.SetActive(false);
				StatusPanelGroup.DescriptionPanel.SetActive(false);
			}
			#endregion

			#region Others
			#region Main Battle Group
			if(_CommandPanelGroup == null)
			{
				_CommandPanelGroup = Instantiate(Resources.Load<GameObject>("Battle/BattleUI/CommandPanel")) as GameObject;
				_CommandPanelGroup.transform.SetParent(transform);
			}
			#endregion
			#region Enemy and Player Planes
			// Planes are gathered only when the list is null or empty, so the first scan is cached
			// for later battles.
			if(_playerPlanes == null ||(_playerPlanes != null && _playerPlanes.Count == 0))
			{
				_playerPlanes = PlayerPlaneGroup.GetComponentsInChildren<BattlePlane>().ToList();
			}
			if(_enemyPlanes == null ||(_enemyPlanes != null && _enemyPlanes.Count == 0))
			{
				_enemyPlanes = EnemyPlaneGroup.GetComponentsInChildren<BattlePlane>().ToList();
			}
			#endregion
			#region HealthBar
			if(mainHealthBar == null ||(mainHealthBar != null && mainHealthBar.Count == 0))
			{
				// FindAll keeps only direct children of the group, so StatusBars nested deeper are
				// not counted as slots.
				mainHealthBar = MainStatusGroup.GetComponentsInChildren<StatusBar>().ToList().FindAll(x => x.transform.parent.Equals(MainStatusGroup.transform));
			}
			for(int i=0; i<mainHealthBar.Count; i++)
			{
				// Every bar starts hidden; LoadCharacter shows only the ones it assigns to active
				// characters.
				mainHealthBar[i].gameObject.SetActive(false);
			}
			if(reserveHealthBar == null ||(reserveHealthBar != null && reserveHealthBar.Count == 0))
			{
				reserveHealthBar = ReserveStatusGroup.GetComponentsInChildren<StatusBar>().ToList().FindAll(x => x.transform.parent.Equals(ReserveStatusGroup.transform));
			}
			for(int i=0; i<reserveHealthBar.Count; i++)
			{
				reserveHealthBar[i].gameObject.SetActive(false);
			}
			#endregion
			#region Timed Hit
			if(_TimedHits == null ||(_TimedHits != null && _TimedHits.Count == 0))
			{
				_TimedHits = TimedHitPanelGroup.GetComponentsInChildren<TimedHitController>().ToList();
			}
			for(int i=0; i<_TimedHits.Count; i++)
			{
				// Each timed-hit controller gets the shared input controller before being hidden.
				_TimedHits[i].battleInput = BattleInputController;
				_TimedHits[i].gameObject.SetActive(false);
			}
			#endregion
			#region Battle Controller
			if(controller == null)
			{
				controller = GetComponentInChildren<BattleController>();
			}
			// Replaces the first-meet list from a previous battle; LoadEncounter refills it.
			if(controller.EncounterFirstMeet.Count > 0)
			{
				controller.EncounterFirstMeet = new List<Battler>();
			}

			//Init Battle AI Command
			if(_BattleAICommand == null)
			{
				_BattleAICommand = GetComponentInChildren<BattleAICommand>();
			}

			controllerTrans = controller.transform;
			controller.StatusInitBattle = (InitBuff)ambushStats;
			#endregion
			#region Result Screen
			if(ResultScreen == null)
			{
				ResultScreen = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Battle/BattleUI/ResultScreenNewUI"));
				ResultScreen.transform.SetParent(transform);
			}
			#endregion
			#endregion

			// Runs the database lookup and loading synchronously; only the controller start is
			// delayed.
			initBattle();
		}

		/// <summary>
		/// Clearing the cache makes Instance search again after this object is disabled.
		/// </summary>
		void OnDisable()
		{
			_Instance = null;
		}

		/// <summary>
		/// Starts the battle with encounter levels set by the editor.
		/// </summary>
		/// <param name="partyID">Party ID.</param>
		/// <param name="transData">Trans data.</param>
		/// <param name="encounterEdit">Encounter levels per formation position.</param>
		public void StartBattle(string partyID, TransitionData transData, EncounterInfo[] encounterEdit)
		{
			// Stored before the call so that LoadEncounter can apply the overrides. The battle
			// then starts with an ambush value of 0.
			this._EncounterEditor = encounterEdit;
			StartBattle(partyID, transData, 0);
		}

		/// <summary>
		/// Linear search over the encounter party table. i advances only while nothing matches, so
		/// after the loop it is the index of the match, which is passed on to loadBattler.
		/// </summary>
		private void initBattle()
		{
			bool find = false;
			int i = 0;
			while(!find && (i < dB.EncounterPartyData.Count))
			{
				EncounterPartyDataModelTest data = dB.EncounterPartyData.Get(i);
				if(data._ID.Equals(encounterPartyID, StringComparison.OrdinalIgnoreCase))
				{
					controller.BattleSong = data.Music;
					int partyType = (int)data.View;
					// Any View value other than 1 falls through to the normal camera views.
					if(partyType == 1) //massive
					{
						BattleCameraController.Views = BattleCameraController.MassiveViews;
						BattleCameraController.isMassive = true;
					}
					else //normal
					{
						BattleCameraController.Views = BattleCameraController.NormalViews;
						BattleCameraController.isMassive = false;
					}

					_fleeAble = data.CanFlee;
					controller.ExperienceGain = data.ExperiencePoint;
					controller.EnemyPartyType = dB.EncounterPartyData.Get(i).partyType;
					BattleCameraController.PartyType = partyType;
					find = true;
				}
				if(!find)
					i++;
			}

			if(find)
			{
				//Load Character
				//Load Monster
				loadBattler(i);
			}
			else
			{
				// When no party matches, nothing is loaded and initController is never scheduled.
				Debug.LogError("Party "+encounterPartyID+" ID not found");
				return;
			}
		}

		private void loadBattler(int encounterPartyDBIndex)
		{
			#region Load Character
			//Load Char
			LoadCharacter();
			#endregion
			#region Load Monster
			//Load Monster
			LoadEncounter(encounterPartyDBIndex);
			#region Set anchor position
			// Reorders enemies by grid position (back row first, then left to right). _battlerList
			// keeps load order.
			_encounterList = SortByPosition(_encounterList);
			#endregion
			#endregion

			#region FleeChance
			// Example: party average 10 and enemy average 18 give -8, which is below -5, so the
			// chance is 20. A difference of exactly 5 or -5 keeps 50, and 12 against 4 gives 80.
			int avgLvlChar = Formula.GetAveragePartyLevel(_charList);
			int avgLvlEnc = Formula.GetAveragePartyLevel(_encounterList);

			int fleeChance = 50;
			if((avgLvlChar - avgLvlEnc) < -5)
				fleeChance = 20;
			else 
				if((avgLvlChar - avgLvlEnc) > 5)
					fleeChance = 80;

			// Applied to every battler in _battlerList, enemies included. Reserve members are not
			// in that list and get no value here.
			for(int i=0; i<_battlerList.Count; i++)
			{
				//Chance Flee Here
				_battlerList[i].FleeChance = fleeChance;
			}
			#endregion

			// Invoke calls by method name, so renaming initController would stop the controller
			// from starting. The one-second delay runs after all battlers are placed.
			this.Invoke("initController", 1);
		}

		/// <summary>
		/// Adds a Battler component to each party member's own GameObject. A member with a
		/// formation entry goes on a player plane with a main status bar, and any other member
		/// becomes a reserve with a reserve bar.
		/// </summary>
		void LoadCharacter()
		{
			//Load Char
			List<MainCharacter> mainCharArray = new List<MainCharacter>(partyManager.CharacterParty);
			// Sorting by formation means the main status bars fill in grid order.
			mainCharArray = SortMainCharacter(mainCharArray);
			int charOrderInBattle = 0;
			int charOrderInReserve= 0;

			//set all plane as placeAble
			for(int i=0; i<playerPlanes.Count; i++)
			{
				// All planes are reset to free; those taken by characters are marked as not free
				// below.
				playerPlanes[i].placeAble = true;
			}

			for(int i=0; i<mainCharArray.Count; i++)
			{
				MainCharacter mainChar = mainCharArray[i];
				GameObject charObj = mainChar.gameObject;

				//create battler for each character
				Battler battler = charObj.AddComponent<Battler>();
				battler.Character = mainChar;
				battler.BattlerType = BattlerType.Player;
				battler.Anim = CalberixUtility.GetComponentInChildren<Animator>(battler.gameObject, -1, 0);
				// Archer, Ranger and Sharpshooter classes attack at range, and Apprentice, Mage
				// and Sorceress classes are casters. Other classes keep the component's default
				// AttackType.
				if(mainChar._BattleClass.ClassType == Calberix.core.BattleClass.Archer || mainChar._BattleClass.ClassType == Calberix.core.BattleClass.Ranger || mainChar._BattleClass.ClassType == Calberix.core.BattleClass.Sharpshooter)
				{
					battler.AttackType = AttackType.Range;
				}
				else if(mainChar._BattleClass.ClassType == Calberix.core.BattleClass.Apprentice || mainChar._BattleClass.ClassType == Calberix.core.BattleClass.Mage || mainChar._BattleClass.ClassType == Calberix.core.BattleClass.Sorceress)
				{
					battler.AttackType = AttackType.Caster;
				}

				//setting PlayerPosition of the player based on main char position
				BattleFormation form = partyManager.BattleFormations.Formations.Find(p => p.Character.Equals(mainChar));
				if(form != null)
				{
					battler.BattleID = this.battleID;
					// Requires at least as many TimedHitController children as active characters,
					// because battleID indexes _TimedHits directly.
					battler.TimedHit = _TimedHits[this.battleID];
					battler.ActionBar = ActionBar;

					//settingPlane
					BattlePlane plane = _playerPlanes.Find(p => p.planePos.Equals(form.Position));
					plane.placeAble = false;
					Transform planeTrans = plane.transform;

					//settingCharacter
					Transform charTrans = mainChar.transform;

					#region setting active character
					charObj.SetActive(true);
					#endregion

					#region HealthBar ; BuffBar
					// charOrderInBattle picks the next free main bar. Requires enough direct-child
					// bars for all active characters.
					battler.HealthBar = mainHealthBar[charOrderInBattle];
					battler.BuffBar = battler.HealthBar.BuffBar;
					mainHealthBar[charOrderInBattle].gameObject.SetActive(true);
					mainHealthBar[charOrderInBattle].initStatusBar(mainChar, false, battler.BuffBar);
					#endregion

					battler.BattlePosition = form.Position;

					#region placement Primary Char
					charTrans.rotation = planeTrans.rotation;

					//settingAnchor
					battler.BattleHelper = battler.GetComponent<BattleHelper>();
					if(battler.BattleHelper == null)
					{
						Debug.LogError("Battle Helper Not Found!");
					}
					else
					{
						// The helper's search is run only when it has nothing cached yet, so
						// HitArea is available for the offset below.
						if(battler.BattleHelper.IsEmpty())
							battler.BattleHelper.Search();
					}
					// Only the horizontal offset between the plane and the battler's HitArea is
					// applied. Example: plane at (4,0,2) and HitArea at (3,1,1.5) give (1,0,0.5),
					// which moves the character so its hit area sits over the plane at the same
					// height.
					Vector3 dist = planeTrans.position - battler.HitArea.position;
					dist.y = 0f;
					charTrans.position = charTrans.position + dist;

					// Active characters are parented under the controller; reserve members are
					// not.
					charTrans.SetParent(controllerTrans);
					#endregion

					#region activate battler
					battler.initBattler(true);

					_charList.Add(battler);
					_battlerList.Add(battler);

					battler.MyPlane = plane;

					battler.ActivateBattler(true);
					#endregion

					charOrderInBattle++;
					battleID++;
				}
				else
				{
					// Reserve members keep their gauge and are moved to z = -12, away from the
					// planes. Their bar is prepared but left hidden, and they get no battleID.
					battler.inReserve = true;
					battler.HealthBar = reserveHealthBar[charOrderInReserve];
					battler.BuffBar = battler.HealthBar.BuffBar;
					reserveHealthBar[charOrderInReserve].initStatusBar(mainChar, true, null);
					battler.GaugeCharge = mainChar.Gauge;
					battler.transform.position = new Vector3(0, 0, -12f);
					reserveHealthBar[charOrderInReserve].gameObject.SetActive(false);

					_reserveList.Add(battler);

					charOrderInReserve++;
				}

				#region BattlerInfo
				// Done for both active and reserve members.
				battler.BattlerInfo = battler.GetComponent<BattlerInfo>();
				battler.UpdateBattlerInfo();
				#endregion

			}
		}
		/// <summary>
		/// Creates one enemy per formation entry of the party at dbIndex. It applies any editor
		/// level overrides, loads missing prefabs into the pool from the encounter asset bundle,
		/// and picks a Battler subclass by encounter ID. It also records first sightings.
		/// </summary>
		void LoadEncounter(int dbIndex)
		{
			//Load Random Encounter
			EncounterPartyDataModelTest partyData = dB.EncounterPartyData.Get(dbIndex);	

			// For each formation, the first editor entry with the same x and y sets MonsterLvl.
			// Formations with no matching entry keep their stored level.
			if(this._EncounterEditor != null)
			{
				for(int i=0; i<partyData.Formations.Count; i++)
				{
					EncounterFormationTest result = partyData.Formations[i];

					for(int j=0; j<this._EncounterEditor.Length; j++)
					{
						EncounterInfo ei = this._EncounterEditor[j];

						if(result.Position.x == ei.Formation.x && result.Position.y == ei.Formation.y)
						{
							result.MonsterLvl = ei.Level;
							break;
						}
					}
				}

				_EncounterEditor = null;
			}

			// The bundle is fetched at most once, and only if some prefab is not pooled yet. It is
			// unloaded at the end with false, which keeps the assets already loaded.
			AssetBundle ab = null;
			//clone each encounter with each position
			for(int i=0; i<partyData.Formations.Count; i++)
			{
				EncounterFormationTest Eform = partyData.Formations[i];
				string encounterPartyID = partyData._ID;
				#region Encounter Position	
				BattlePlane plane = _enemyPlanes.Find(p => p.planePos.Equals(Eform.Position));
				plane.placeAble = false;
				Transform planeTrans = plane.transform;
				#endregion

				string PrefabName = string.Empty;
				// An empty PrefabName falls back to the monster ID as the asset name.
				if (string.IsNullOrEmpty(Eform.Monster.PrefabName))
				{
					PrefabName = Eform.Monster.ID;
				} else
				{
					PrefabName = Eform.Monster.PrefabName;
				}
				
				if (!BattlePoolingSystem.Instance.IsExist(PrefabName))
				{
					AssetBundleManager._Instance.AddPooledBundle(AssetBundleManager.AssetBundleType.Encounter, PrefabName);
					if (ab == null)
					{
						ab = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.Encounter);
					}
					// Outside testing mode, a new prefab is registered in the pool with a count of
					// 3. In testing mode it is not added here.
					if (!GlobalGameStatus.Instance.IsTesting)
					{
						BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(ab.LoadAsset<GameObject>(PrefabName), 3));
					}
				}

				var encounterObj = BattlePoolingSystem.Instance.InstantiateAPS(PrefabName);
				Encounter enc = encounterObj.GetComponent<Encounter>();
				Transform encTrans = enc.transform;
				GameObject encGameObject = enc.gameObject;
				// The encounter is initialised with the formation's level, which may have been
				// overridden above, before being placed on its plane.
				enc.init(Eform.MonsterLvl, Eform, Eform.Monster.ID, encounterPartyID);
				encTrans.position = planeTrans.position;
				encTrans.rotation = planeTrans.rotation;
				encTrans.SetParent(controller.transform);

				//battler
				Battler battler = null;
				FightUwil = false;
				// Boss-unique encounters get a Battler subclass chosen by exact encounter ID. Any
				// ID not listed gets the plain Battler.
				if(enc.enemyType == EnemyType.BossUnique)
				{
					switch(enc._ID)
					{
						case "CB-01":
							battler = encGameObject.AddComponent<KlahmaranBattler>();
						break;

						case "CB-01-A":
							battler = encGameObject.AddComponent<KlahmaranBattler2>();
						break;

						case "CB-02":
							battler = encGameObject.AddComponent<ArkworaBattler>();
						break;

						case "CB-03":
							battler = encGameObject.AddComponent<NewMamoraBattler>();
						break;

						case "CB-04":
							battler = encGameObject.AddComponent<NewMamoraBattler>();
						break;

						case "CB-05":
							battler = encGameObject.AddComponent<VithraliBattler>();
						break;

						case "CB-06":
							battler = encGameObject.AddComponent<FensrigaBattler>();
						break;


						case "CB-07":
							battler = encGameObject.AddComponent<DumbdiBattler>();
						break;

						case "HB-01":
							battler = encGameObject.AddComponent<GladiatorBattler>();
						break;

						//Rogar 1
						case "HB-04-A-1":
							battler = encGameObject.AddComponent<RogarBattler>();
						break;

						//Callahan1
						case "HB-07-A-1":
							battler = encGameObject.AddComponent<SirCallahanBattler>();
						break;

						//Gumba1
						case "HB-03-A-1":
							battler = encGameObject.AddComponent<GumbaladBattler>();
						break;

						//Gladiatior-Trainer Kael
						case "HB-01-A-2":
							battler = encGameObject.AddComponent<GladiatorBattler2>();
						break;

						//Gladiatior-Trainer Barlog
						case "HB-03-A-2":
							battler = encGameObject.AddComponent<GladiatorBattler2>();
						break;

						//The Protege
						case "HB-08-A-1":
							battler = encGameObject.AddComponent<TheProtegeBattler>();
						break;

						//Lyon
						case "HB-08-A-2":
							battler = encGameObject.AddComponent<LyonBattler>();
						break;

						//Lucia
						case "HB-10-A-1":
							battler = encGameObject.AddComponent<LuciaBattler>();
						break;

						//Nugaria
						case "HB-09-A-1":
							battler = encGameObject.AddComponent<NugariaBattler>();
						break;

						//Cain
						case "HB-11-A-1":
							battler = encGameObject.AddComponent<CainBattler>();
						break;

						//Gunther
						case "HB-12-A-1":
							battler = encGameObject.AddComponent<GuntherBattler>();
						break;

						//Roland
						case "HB-13-A-1":
							battler = encGameObject.AddComponent<RolandBattler>();
						break;

						//Azgaroth
						case "HB-14-A-1":
							battler = encGameObject.AddComponent<AzgarothBattler>();
						break;

						//Kael Golem Azgaroth
						case "HB-14-A-2":
							battler = encGameObject.AddComponent<AzgarothKaelBattler>();
						break;

						//True Azgaroth
						case "HB-14-A-3":
							battler = encGameObject.AddComponent<TrueAzgarothBattler>();
						break;

						//Azgaroth 3 (Final Boss)
						case "HB-14-A-4":
							battler = encGameObject.AddComponent<Azgaroth3Battler>();
						break;

						//Uwil
						case "HB-15-A-1":
							battler = encGameObject.AddComponent<UwilBattler>();								
							FightUwil = true;
						break;

						default:
							battler = encGameObject.AddComponent<Battler>();
						break;
					}

					// Enemies get an ID, plane and action bar, but no status bar or timed hit
					// here.
					battler.BattleID = this.battleID;
					battler.Character = enc;
					battler.BattlerType = BattlerType.Enemy;
					battler.ActionBar = ActionBar;
					battler.MyPlane = plane;

					// An _EncounterClass outside these three cases leaves AttackType at its
					// default.
					switch (enc._EncounterClass) 
					{
						case CharacterAttackType.Range:
							battler.AttackType = AttackType.Range;
							break;
						case CharacterAttackType.Melee:
							battler.AttackType = AttackType.Melee;
							break;
						case CharacterAttackType.Caster:
							battler.AttackType = AttackType.Caster;
							break;
					}


					battler.BattlePosition = Eform.Position;


					//settingAnchor
					battler.BattleHelper = battler.GetComponent<BattleHelper>();
					if(battler.BattleHelper == null)
					{
						Debug.LogError("Battle Helper Not Found!");
					}
					else
					{
						if(battler.BattleHelper.IsEmpty())
							battler.BattleHelper.Search();
					}
					Vector3 dist = planeTrans.position - battler.HitArea.position;
					dist.y = 0f;
					planeTrans.position = planeTrans.position;

					#region activate battler
					battler.initBattler(true);

					_encounterList.Add(battler);
					_battlerList.Add(battler);

					battleID++;
					#endregion

					battler.BattlerInfo = battler.GetComponent<BattlerInfo>();
					battler.UpdateBattlerInfo();

					// A monster with no kill record gets one with count 0, and its battler is
					// added to EncounterFirstMeet, so only the first sighting is listed.
					if(!partyManager.WorldInfo.ExistMonsterKilled(Eform.Monster.ID))
					{
						partyManager.WorldInfo.UpdateMonsterKilled(Eform.Monster.ID, 0);
						controller.EncounterFirstMeet.Add(battler);
					}
				} 	
				else
				{
					//Check for unique encounter
					if(enc.enemyType == EnemyType.NormalUnique)
					{
						// Normal-unique encounters map by exact ID to their own Battler subclass.
						// Unlisted IDs fall back to the plain Battler.
						switch(enc._ID)
						{
							case "HB-05-A-1" :
								battler = encGameObject.AddComponent<KaelBattler>();						
							break;

							case "HB-05-A-2" :
								battler = encGameObject.AddComponent<KaelBattler2>();						
							break;

							case "HB-05-A-3" :
								battler = encGameObject.AddComponent<KaelBattler2>();						
							break;

							case "HB-06-A-1" :
								battler = encGameObject.AddComponent<AzzamBattler>();						
							break;

							case "HB-06-A-2" :
								battler = encGameObject.AddComponent<AzzamBattler2>();						
							break;

							case "HB-06-A-3" :
								battler = encGameObject.AddComponent<AzzamBattler2>();						
							break;

							case "HB-18-A-1" :
								battler = encGameObject.AddComponent<AriaBattler>();						
							break;

							case "HB-18-A-2" :
								battler = encGameObject.AddComponent<AriaBattler>();						
							break;

							case "HB-19-A-1" :
								battler = encGameObject.AddComponent<ScatiaBattler>();						
							break;  
							case "HB-19-A-2" :
								battler = encGameObject.AddComponent<ScatiaBattler>();						
							break;

							case "CB-04" :
								battler = encGameObject.AddComponent<MamoraTentacleBattler>();						
							break;

							case "CR-09-A-1" :
								battler = encGameObject.AddComponent<WajhiBattler>();						
							break;

							case "CR-09-A-2" :
								battler = encGameObject.AddComponent<WajhiBattler>();						
							break;

							case "CR-09-B-1" :
								battler = encGameObject.AddComponent<WajhiBattler>();						
							break;

							case "CRT-09-A-1" :
								battler = encGameObject.AddComponent<WajhiBattler>();						
							break;

							case "CRT-09-A-2" :
								battler = encGameObject.AddComponent<WajhiBattler>();						
							break;

							case "CRT-09-A-3" :
								battler = encGameObject.AddComponent<WajhiBattler>();						
							break;

							case "CRT-09-B-1" :
								battler = encGameObject.AddComponent<WajhiBattler>();						
							break;

							case "CRT-09-B-2" :
								battler = encGameObject.AddComponent<WajhiBattler>();						
							break;


							default:
								battler = encGameObject.AddComponent<Battler>();						
							break;
						}
					}
					else
					{
						// Every other enemy type uses the plain Battler.
						battler = encGameObject.AddComponent<Battler>();						
					}


					#region battler setting
					// Same setup as the boss branch: shared ID counter, plane, attack type and
					// position.
					battler.BattleID = this.battleID;
					battler.Character = enc;
					battler.BattlerType = BattlerType.Enemy;
					battler.ActionBar = ActionBar;
					battler.MyPlane = plane;

					switch (enc._EncounterClass) 
					{
					case CharacterAttackType.Range:
						battler.AttackType = AttackType.Range;
						break;
					case CharacterAttackType.Melee:
						battler.AttackType = AttackType.Melee;
						break;
					case CharacterAttackType.Caster:
						battler.AttackType = AttackType.Caster;
						break;
					}
					battler.BattlePosition = Eform.Position;

					//battler placement and rotation
					battler.BattleHelper = battler.GetComponent<BattleHelper>();
					if(battler.BattleHelper == null)
					{
						Debug.LogError("Battle Helper Not Found!");
					}
					else
					{
						if(battler.BattleHelper.IsEmpty())
							battler.BattleHelper.Search();
					}
					Vector3 dist = planeTrans.position - battler.HitArea.position;
					dist.y = 0f;
					planeTrans.position = planeTrans.position;

					battler.initBattler(true);

					_encounterList.Add(battler);
					_battlerList.Add(battler);

					battleID++;
					#endregion

					battler.BattlerInfo = battler.GetComponent<BattlerInfo>();
					battler.UpdateBattlerInfo();

					// Same first-meet rule as the boss branch.
					if(!partyManager.WorldInfo.ExistMonsterKilled(Eform.Monster.ID))
					{
						partyManager.WorldInfo.UpdateMonsterKilled(Eform.Monster.ID, 0);
						controller.EncounterFirstMeet.Add(battler);
					}
				}
			}

			if(ab != null)
			{
				ab.Unload(false);
			}
		}

		/// <summary>
		/// Called by name from loadBattler through Invoke.
		/// </summary>
		void initController()
		{
			controller.initBattle();
		}

		/// <summary>
		/// Puts reserve into main's slot. mainID must be main's index in both _battlerList and
		/// _charList, which line up because players are loaded first in the same order. reserve is
		/// expected to be _reserveList[resvIndex]. Plane, battle ID, position, timed hit and bars
		/// are handed over.
		/// </summary>
		public void swapCharacter(Battler main, int mainID, Battler reserve, int resvIndex)
		{
			MainCharacter mainCharOutBattle = _reserveList[resvIndex].Character as MainCharacter;
			MainCharacter mainCharInBattle = main.Character as MainCharacter;
			//switch the planePosition
			reserve.MyPlane = main.MyPlane;
			reserve.BattleHelper = reserve.GetComponent<BattleHelper>();
			reserve.BattleID = main.BattleID;
			reserve.BattlePosition = main.BattlePosition;
			reserve.TimedHit = main.TimedHit;
			reserve.ActionBar = ActionBar;
			// The two members trade buff bars: reserve takes main's bar filled with reserve's own
			// buff sprites, and main later takes reserve's old bar.
			BuffBar tempBuff = reserve.BuffBar;
			reserve.BuffBar = main.BuffBar;
			reserve.BuffBar.BuffImageList = reserve.BuffSprite;
			if(reserve.BuffSprite.Count == 0)
			{
				reserve.BuffBar.BuffImageList = new List<BuffImage>();
			}

			//settingAnchor
			if(reserve.BattleHelper == null)
			{
				Debug.LogError("Battle Helper Not Found!");
			}
			else
			{
				if(reserve.BattleHelper.IsEmpty())
					reserve.BattleHelper.Search();
			}
			// Health bars are exchanged. The member coming in gets the main bar set up as active,
			// and the member going out gets the reserve bar set up as reserve.
			StatusBar temp = _reserveList[resvIndex].HealthBar;
			_reserveList[resvIndex].HealthBar = main.HealthBar;
			_reserveList[resvIndex].HealthBar.initStatusBar(mainCharOutBattle, false, main.HealthBar.BuffBar);
			main.HealthBar = temp;
			main.BuffBar = tempBuff;
			main.HealthBar.initStatusBar(mainCharInBattle, true, tempBuff);

			// initBattler(false) is used for a swapped-in member instead of the true used at
			// battle start, and onChangeCommand is set for the incoming member.
			reserve.initBattler(false);
			reserve.onChangeCommand = true;
			_battlerList[mainID] = reserve;
			_charList[mainID] = reserve;

			//switch reserveList and charList
			_reserveList[resvIndex] = main;
		}

		public List<Battler> battlerList
		{
			get{ return _battlerList; }
			set
			{
				// Setting the list rebuilds the player and enemy lists by BattlerType, in the
				// order of the new list. _reserveList is left untouched.
				_battlerList = value;
				_charList = _battlerList.Where(x => x.BattlerType == BattlerType.Player).ToList();
				_encounterList = _battlerList.Where(x => x.BattlerType == BattlerType.Enemy).ToList();
			}
		}

		public List<Battler> charList
		{
			get{ return _charList; }
		}

		public List<Battler> reserveList
		{
			get{ return _reserveList; }
		}

		public List<Battler> encounterList
		{
			get{ return _encounterList; }
		}

		public string encounterPartyID
		{
			get{ return _encounterPartyID; }
			set{ _encounterPartyID = value; }
		}

		public List<BattlePlane> playerPlanes
		{
			get{ return _playerPlanes; }
		}

		public List<BattlePlane> enemyPlanes
		{
			get{ return _enemyPlanes; }
		}

		public TransitionData transData
		{
			get{ return _transData; }
			set{ _transData = value; }
		}

		public bool fleeAble
		{
			get{ return _fleeAble; }
		}

		public ScreenFader ScreenFader
		{
			get{ return screenFader; }
		}

		public GameObject CommandPanelGroup
		{
			get{ return _CommandPanelGroup; }
		}

		public BattleController Controller
		{
			get{ return controller; }
		}
		public BattleAICommand battleAICommand
		{
			get{ return _BattleAICommand; }
		}

		public List<TimedHitController> TimedHits
		{
			get{ return _TimedHits; }
		}

		public void SetStatusActive(bool active)
		{
			MainStatusGroup.SetActive(active);
		}

		/// <summary>
		/// Orders battlers by row y = 1 then y = 0, each from x = 0 to 2. Example: positions (2,0),
		/// (0,1) and (1,1) come out as (0,1), (1,1), (2,0). Battlers outside that 3×2 grid are
		/// dropped.
		/// </summary>
		public List<Battler> SortByPosition(List<Battler> battlerCharacter)
		{
			List<Battler> battlerSortedPos = new List<Battler>();
			for(float j = 1; j>=0f; j--)
			{
				for(float i= 0; i<=2f; i++)
				{
					for(int k=0;k<battlerCharacter.Count; k++)
					{
						if(battlerCharacter[k].BattlePosition.x == i)
						{
							if(battlerCharacter[k].BattlePosition.y == j)
							{
								battlerSortedPos.Add(battlerCharacter[k]);
							}
						}
					}
				}
			}

			return battlerSortedPos;
		}

		/// <summary>
		/// Same grid order, using each character's formation position. Characters without a
		/// formation entry are appended during the first pass, at (0,1), in party order, and the
		/// Contains check stops later passes from adding them again.
		/// </summary>
		public List<MainCharacter> SortMainCharacter(List<MainCharacter> mainChars)
		{
			List<MainCharacter> battlerSortedPos = new List<MainCharacter>();
			for(float j=1; j>=0f; j--)
			{
				for(float i=0f; i<=2f; i++)
				{
					int index = 0;
					while(index < mainChars.Count)
					{
						BattleFormation form = partyManager.BattleFormations.Formations.Find(p => p.Character.Equals(mainChars[index]));
						if(form != null)
						{
							if(form.Position.x == i && form.Position.y == j)
							{
								battlerSortedPos.Add(mainChars[index]);
							}
						}
						else
						{
							if(!battlerSortedPos.Contains(mainChars[index]))
							{
								battlerSortedPos.Add(mainChars[index]);
							}
						}

						index += 1;
					}
				}
			}

			return battlerSortedPos;
		}
	}
}
