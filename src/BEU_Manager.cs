/*
 * Runs an arena brawler minigame: a manager spawns one player, fills the field with pooled
 * enemies, traps and power-ups in escalating waves, and turns kills into a combo-scaled score that
 * it reports once the player has been dead long enough. The player component reads input each
 * frame and turns it into camera-relative movement, dashes, tap attacks and held charge attacks,
 * all paid for with a regenerating AP resource. Unity calls OnEnable, and so StartGame and
 * CreatePlayer, before Start. Update then calls FirstPool every frame until the pools exist, and
 * nothing spawns until Pooled is true. Spawned objects get this manager as TheManager or Caller
 * and report back through RemoveEnemy, RemovePowerUp and the Create methods.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Pathfinding;
using Calberix.core;

	/// <summary>
	/// One scene instance owns the lists of live traps, enemies and power-ups and is handed to
	/// every object it spawns, so those objects can report back to it.
	/// </summary>
	public class BEU_Manager : MonoBehaviour
	{
		/// <summary>
		/// Prefab names double as pool keys. The enemy index is the size class (0, 1, 2) chosen in
		/// WaveGenerator, and index 3 is the opening enemy of every fifth wave.
		/// </summary>
		public List<GameObject> Enemies;
		public List<GameObject> PowerUp;
		/// <summary>
		/// A trap's type is its index in this list, both when it is created and when a trap's Type
		/// is cast back to int.
		/// </summary>
		public List<GameObject> Traps;
		public List<GameObject> StatusEffect;
		/// <summary>
		/// Each spawn point is given the player's transform and the current table row, and its
		/// ReadyToSpawn flag decides whether an enemy spawn attempt succeeds.
		/// </summary>
		public List<BEU_SpawnLocation> SpawnLocation;
		public Transform PowerUpHierarchy;
		public Transform EnemySpawnHierarchy;
		
		public List<BEU_Player> PlayerList;
		/// <summary>
		/// Index into PlayerList. A negative value makes CreatePlayer derive it from story
		/// progression and keep the result for later restarts.
		/// </summary>
		public int PlayerUsed;
		public CameraController BEU_Cam;
		protected BEU_Player _player;
		
		//UI Texts
		public Text ScoreNumber, ComboMultipler, ComboCounter, WaveCounter;
		public Text ScoreAddition;
		
		//UI Bars
		public Image HealthBar, APBar;
		
		//Tick Var
		public float ComboMultiplerTimer;
		
		[HideInInspector]
		public List<BEU_Trap> _TrapOnField;
		
		[HideInInspector]
		public List<BEU_Enemy> _EnemyOnField;
		List<BEU_PowerUp> _PowerOnField;
		int _Combo;

		/// <summary>
		/// The multiplier starts at 1 and rises by 0.25 on every fifth consecutive scored kill.
		/// </summary>
		float _ComboTimer, _ComboMultiplier;
		/// <summary>
		/// Set to 120 by StartGame, counted down each frame, and extended by IncreaseTimer.
		/// </summary>
		float _Timer;
		/// <summary>
		/// Points is the score on screen. Scored kills go first into PointsAddition and drain into
		/// Points over time.
		/// </summary>
		int Points, HighScore, PointsCounter;
		/// <summary>
		/// Seconds of grace, on top of the player's 3 seconds dead, before the game ends. The
		/// default is 1.5, which gives about 4.5 seconds after death.
		/// </summary>
		float HighScoreViewCounter, PointsAdditionTimer;
		int PointsAddition;
		
		float RespawnTimer, PowerUpTimer, TrapTimer, WaveTrapTimer;
		
		/// <summary>
		/// Spawn weights out of 10 for each table row, used as cumulative thresholds. Row 5 is
		/// rerolled every time a wave ends.
		/// </summary>
		public List<int> ChanceSmall, ChanceMedium, ChanceLarge;
		/// <summary>
		/// Indexed by the row GetUsedWave returns, from 0 to 5, so each list needs six entries:
		/// total enemies per wave, enemies alive at once, and the trap cap.
		/// </summary>
		public List<int> EnemyNumber, EnemyInField, TrapsNumber;
		/// <summary>
		/// Any value other than -1 locks WaveGenerator into spawning only that enemy index, one at
		/// a time, and stops waves from advancing.
		/// </summary>
		public int Force = -1;
        /// <summary>
        /// The flocking weights below are copied onto every enemy as it spawns.
        /// </summary>
        public float AlignControl = 1.0f;
        public float CohesionControl = 1.0f;
        public float SepertControl = 1.0f;
        public float NeighControl = 4.0f;
        public float DesiredSeper = 3.0f;
		/// <summary>
		/// StandardTrapGen is the trap interval at wave 0, and MinTrapTimeGen is the floor it can
		/// never shrink below.
		/// </summary>
		public float StandardTrapGen, MinTrapTimeGen;
		/// <summary>
		/// Per-wave multiplier on the trap interval. For example, 10 s × 0.8 gives 8 s, then 6.4 s,
		/// then 5.12 s, until the floor is reached.
		/// </summary>
		[Range(0.2f, 1)]
		public float TrapTimerReducement;
		
		/// <summary>
		/// Zero-based, so the HUD shows Wave + 1.
		/// </summary>
		public int Wave = 0;
		/// <summary>
		/// Enemies successfully spawned in the current wave. It resets when the wave advances or
		/// the game ends.
		/// </summary>
		int CreatedEnemies;
		
		Color _APBarOriginalColor;
		
		Transform PooledLocation;
		bool _playerExist;
		Animator _ComboMultiplierAnim, _ScoreAdditionAnim;
		
		/// <summary>
		/// Set once the pooling system holds entries for this manager's prefabs. Every spawn path
		/// does nothing while it is false.
		/// </summary>
		bool Pooled;
		
		bool GameEnd;
		
		/// <summary>
		/// A snapshot of the traps that were originally in the scene, taken by FirstPool and
		/// rebuilt on every later StartGame.
		/// </summary>
		Vector3[] oldTrapLocations;
		int[] oldTrapTypes;
		
		// Use this for initialization
		void Start()
		{
			
			_PowerOnField = new List<BEU_PowerUp>();
			_EnemyOnField = new List<BEU_Enemy>();
			// Kept so the AP bar can return to its usual colour when infinite AP ends.
			_APBarOriginalColor = APBar.color;
			// CreatePlayer has normally run from OnEnable by now, so this clears the flag only
			// when no player was created.
			if (!_player)
			{
				_playerExist = false;
			}
			
			_ComboMultiplierAnim = ComboMultipler.GetComponent<Animator>();
			_ScoreAdditionAnim = ScoreAddition.GetComponent<Animator> ();
			
			// Looks up the first enemy prefab in the pool by case-insensitive name. If the pool
			// already has it, FirstPool skips registration and spawning can start at once.
			BattlePoolingSystem.PoolingItems TestPoolItem = BattlePoolingSystem.Instance.poolingItems.Find(x => CalberixUtility.CompareString(x.prefabname.ToLower(), Enemies[0].name.ToLower()));
			if (TestPoolItem == null)
			{
				Pooled = false;
			}
			else
			{
				Pooled = true;
			}
		}
		
		/// <summary>
		/// Runs before Start on the first enable and again on every re-enable, so each enable
		/// restarts the game from scratch.
		/// </summary>
		void OnEnable()
		{
		    StartGame();
		}
		
		/// <summary>
		/// Resets score, timers and wave state and builds a fresh player. It does not clear objects
		/// still on the field; the game-over path in Update does that.
		/// </summary>
		public void StartGame()
		{
			CreatePlayer();
			Wave = 0;
			_Timer = 120;
			_ComboMultiplier = 1;
			
			HighScoreViewCounter = 1.5f;
			
			Points = 0;
			
			// The first random power-up appears 30 seconds in, and Update repeats this every 30
			// seconds.
			PowerUpTimer = 30;
			PointsCounter = 0;
			
			// Both trap timers go back to the standard interval, so the per-wave shrinking starts
			// over.
			TrapTimer = StandardTrapGen;
			WaveTrapTimer = StandardTrapGen;
            
			// On the very first enable Pooled is still false, so the scene traps are rebuilt by
			// FirstPool rather than here.
			if (Pooled)
			{
				// The snapshot stays null until FirstPool has run, and then no traps are
				// recreated.
				int _taps = oldTrapLocations != null ? oldTrapLocations.Length : 0;
				for (int i = 0; i < _taps; i++)
				{
					CreateTrap(oldTrapLocations[i], oldTrapTypes[i]);
				}
                
				for (int i = 0; i < SpawnLocation.Count; i++)
				{
					// Wave was just set to 0, so every spawn point receives row 0.
					SpawnLocation[i].usedWave = GetUsedWave(Wave);
				}
			}
            
			GameEnd = false;
			WwiseManager.Instance.PlayBG(WwiseManager.BGM.MonsterBuster_bgm);
		}
		
		/// <summary>
		/// Registers pools for every enemy, power-up, trap and status-effect prefab, with sizes of
		/// 15, 7, 15 and 5. It then swaps the scene traps for pooled copies. Update calls it every
		/// frame, but it does work only once: the first time the pooling system has items and
		/// Pooled is false.
		/// </summary>
		void FirstPool()
		{
			int i = 0;
			if (BattlePoolingSystem.Instance.pooledItem != null && !Pooled)
			{
				//Enemies Pool
				for (i = 0; i < Enemies.Count; i++)
				{
					BattlePoolingSystem.PoolingItems _item = new BattlePoolingSystem.PoolingItems(Enemies[i], 15);
					BattlePoolingSystem.Instance.Add(_item);
				}
				
				//PowerUps Pool
				for (i = 0; i < PowerUp.Count; i++)
				{
					BattlePoolingSystem.PoolingItems _item = new BattlePoolingSystem.PoolingItems(PowerUp[i], 7);
					BattlePoolingSystem.Instance.Add(_item);
				}
				
				//Traps Pool
				for (i = 0; i < Traps.Count; i++)
				{
					BattlePoolingSystem.PoolingItems _item = new BattlePoolingSystem.PoolingItems(Traps[i], 15);
					BattlePoolingSystem.Instance.Add(_item);
				}

				//Status Effects Pool
				for (i = 0; i < StatusEffect.Count; i++)
				{
					BattlePoolingSystem.PoolingItems _item = new BattlePoolingSystem.PoolingItems(StatusEffect[i], 5);
					BattlePoolingSystem.Instance.Add(_item);
				}
				
				// The traps are copied out first, because CreateTrap adds to _TrapOnField and the
				// list is cleared before the replacements are made.
				BEU_Trap[] TempTraps = new BEU_Trap[_TrapOnField.Count];
				oldTrapLocations = new Vector3[_TrapOnField.Count];
				oldTrapTypes = new int[_TrapOnField.Count];

				_TrapOnField.CopyTo(TempTraps);
				
				// Must be set before CreateTrap is called, because CreateTrap does nothing while
				// Pooled is false.
				Pooled = true;
				
				int TempTrapsNumer = _TrapOnField.Count;
				
				_TrapOnField.Clear();
				
				for (i = 0; i < TempTrapsNumer; i++)
				{
					oldTrapLocations[i] = TempTraps[i].transform.position;
					oldTrapTypes[i] = (int)TempTraps[i].Type;
					
					CreateTrap(TempTraps[i].transform.position, (int)TempTraps[i].Type);
				}
				
				// The originals are destroyed only after their pooled replacements exist.
				foreach (var _temper in TempTraps)
				{
					Destroy(_temper.gameObject);
				}
			}
		}

		// Update is called once per frame
		void Update () 
		{
			// Called before the player check, so pooling can finish even while no player exists.
			FirstPool();
			if (!_playerExist)
			{
				return;
			}
			
			// Game over: once the player has been dead for more than 3 seconds, the grace counter
			// runs down. GameEnd makes the cleanup and the score event happen exactly once.
			if (_player.TimeDead > 3)
			{
				HighScoreViewCounter -= Time.deltaTime;
				if (HighScoreViewCounter < 0 && !GameEnd)
				{
					GameEnd = true;
					RemoveAllTrapsEnemiesPowerUps();
                    CreatedEnemies = 0;
					EventManager.Instance.TriggerEvent(
						new CloseMiniGameScoreEvent(Points, MiniGameType.BattleArena)
					);
				}
				// Returning here also freezes the HUD and all spawning while the player is dead.
				return;
			}
			
			//Let the Time Flow
			_Timer -= Time.deltaTime;
			_ComboTimer -= Time.deltaTime;
			RespawnTimer -= Time.deltaTime;
			PowerUpTimer -=Time.deltaTime;
			TrapTimer -= Time.deltaTime;
			
			if (PowerUpTimer < 0)
			{
				RandomCreatePowerUp();
				
				PowerUpTimer = 30;
			}
			// Reloads from WaveTrapTimer, so the shorter interval of a later wave applies from the
			// next trap onwards.
			if (TrapTimer < 0)
			{
				RandomCreateTraps();
				TrapTimer = WaveTrapTimer;
			}
			if (Pooled)
			{
				WaveGenerator();
			}
			
			// With no scored kill inside the combo window, the count and the multiplier both
			// reset.
			if (_ComboTimer < 0)
			{
				_Combo = 0;
				_ComboMultiplier = 1;
			}
			
			// Pending points drain into the score 1.5 s after the last award, then every frame,
			// moving half plus one each time. For example, 25 pending becomes 12, then 5, then 2,
			// then 0, while Points gains 13, 7, 3 and 2.
			if (PointsAddition > 0)
			{
				if(PointsAdditionTimer <= 0)
				{
					int _Temp = (PointsAddition/2)+1;
					PointsAddition -= _Temp;
					Points += _Temp;
				}
				ScoreAddition.text = "+" + PointsAddition.ToString();
				PointsAdditionTimer -= Time.deltaTime;
			}
			else
			{
				ScoreAddition.text = string.Empty;
			}
			
			ScoreNumber.text = Points.ToString();
			ComboMultipler.text = _ComboMultiplier.ToString() + "x";
			ComboCounter.text = _Combo.ToString();
			WaveCounter.text = (Wave+1).ToString();
			
			// Casting both values to float keeps the fill fractional even when they are whole
			// numbers.
			HealthBar.fillAmount = (float)_player.Health/(float)_player.MaxHealth;
			APBar.fillAmount = _player.AP/_player.MaxAP;
			
			// The bar turns blue while infinite AP is active.
			if (_player.InfAPTimer > 0)
			{
				APBar.color = Color.blue;
			}
			else
			{
				APBar.color = _APBarOriginalColor;
			}
		}
		/// <summary>
		/// Clears the field at game over. It iterates over array copies so the loops stay valid if
		/// these calls report back through RemoveEnemy or RemovePowerUp, which remove entries from
		/// the lists.
		/// </summary>
		void RemoveAllTrapsEnemiesPowerUps()
		{
			BEU_Trap[] TempTraps = _TrapOnField.ToArray();
			BEU_Enemy[] TempEnemy = _EnemyOnField.ToArray();
			BEU_PowerUp[] TempPower = _PowerOnField.ToArray();
			
			foreach (var _Trap in TempTraps)
			{
				_Trap.RemoveTrap();
			}
			foreach (var _Enemy in TempEnemy)
			{
				// NoGetPoints makes RemoveEnemy skip the score, the combo and the power-up drop
				// for these forced kills.
				_Enemy.NoGetPoints = true;
				_Enemy.Damage(_Enemy.MaxHealth, true);
			}
			foreach (var _Power in TempPower)
			{
				_Power.RemovePowerUp();
			}
			
			_TrapOnField.Clear();
			_EnemyOnField.Clear();
			_PowerOnField.Clear();
		}
		
		/// <summary>
		/// Replaces any existing player with a new instance parented to the manager. It points the
		/// camera and every spawn point at the new player and marks a player as present.
		/// </summary>
		public void CreatePlayer()
		{
			if (_player)
			{
				Destroy (_player.gameObject);
			}
            
			// The derived index is the latest model set minus 2, clamped to 0..1. For example, 3
			// gives 1, 2 gives 0, and 5 gives 3, which is clamped to 1.
			if (PlayerUsed < 0)
			{
				PlayerUsed = PartyManager.Instance.StoryProgression.GetLatestModelSet("0");
				
				PlayerUsed -= 2;
				
				if (PlayerUsed < 0)
				{
					PlayerUsed = 0;
				}
				
				if (PlayerUsed > 1)
				{
					PlayerUsed = 1;
				}
			}
			
			GameObject _GO = Instantiate(PlayerList[PlayerUsed].gameObject, transform.position, transform.rotation) as GameObject;
			_player = _GO.GetComponent<BEU_Player>();
			
			_player.TheManager = this;
			_GO.transform.parent = transform;
			
			
			BEU_Cam.target = _GO.transform;
			for (int i = 0; i < SpawnLocation.Count; i++)
			{
				SpawnLocation[i].PlayerLocation = _player.transform;
			}
			_playerExist = true;
		}
		
		/// <summary>
		/// The multiplier is applied when points are awarded and the result truncated, so 100
		/// points at 1.25x adds 125 to the pending pool. Each award restarts the 1.5 s delay before
		/// draining begins.
		/// </summary>
		public void AddScore(int addedScore)
		{
			_ScoreAdditionAnim.Play("ScoreAdditionIncrease");
			int temp = (int)(addedScore * _ComboMultiplier);
			PointsAddition += temp;
			PointsAdditionTimer = 1.5f;
		}
		public void IncreaseTimer (float addedtime)
		{
			_Timer += addedtime;
		}
		
		/// <summary>
		/// Picks a random horizontal direction, normalises it and scales it by a random 0–40,
		/// giving a point within 40 units of the world origin, raised to y = 1.
		/// </summary>
		void RandomCreatePowerUp()
		{
			float xloc = CalberixUtility.Random(-1.0f, 1.0f);
			float zloc = CalberixUtility.Random(-1.0f, 1.0f);
			
			Vector3 _Location = new Vector3(xloc, 0, zloc);
			_Location.Normalize();
			_Location *= CalberixUtility.Random(0.0f, 40.0f);
			_Location.y = 1;
			
			RandomCreatePowerUp(_Location);
		}
		
		/// <summary>
		/// Power-ups spawn only once pooling is ready. Each one is parented, told its caller and
		/// tracked so game-over cleanup can remove it.
		/// </summary>
		void RandomCreatePowerUp (Vector3 location)
		{
			int _RandomPower = CalberixUtility.Random(0,PowerUp.Count);
			if (Pooled)
			{
				GameObject _GO = BattlePoolingSystem.Instance.InstantiateAPS(PowerUp[_RandomPower].name);
				_GO.transform.position = location;
				_GO.transform.parent = PowerUpHierarchy;
				
				BEU_PowerUp _BEU_PowerUp = _GO.GetComponent<BEU_PowerUp>();
				_BEU_PowerUp.Caller = this;
				
				_PowerOnField.Add(_BEU_PowerUp);
			}
		}
		
		/// <summary>
		/// Maps a wave to a table row. Every fifth wave (Wave 4, 9, 14 …) uses row 4, and the
		/// others use the wave number capped at 5. For example, Wave 2 gives row 2, Wave 7 gives
		/// row 5, and Wave 9 gives row 4. The fifth-wave test reads the Wave field, not the
		/// argument.
		/// </summary>
		int GetUsedWave (int parse)
		{
			int _UsedWave = parse;
			if ((Wave + 1) % 5 == 0)
			{
				_UsedWave = 4;	
			}
			else if (_UsedWave > 5)
			{
				_UsedWave = 5;	
			}
			
			return _UsedWave;
		}
		
		/// <summary>
		/// Makes at most one spawn attempt per frame while the wave's total quota and the limit on
		/// enemies alive at once are both unmet. The wave advances once the quota is spawned and
		/// the field is empty.
		/// </summary>
		void WaveGenerator()
		{
			int _UsedWave = GetUsedWave(Wave);
			
			if (Force != -1)
			{
				if (_EnemyOnField.Count < 1)
				{
					RandomCreateEnemy(Force, _UsedWave);
				}
				return;
			}
			
			if (CreatedEnemies < EnemyNumber[_UsedWave] && _EnemyOnField.Count < EnemyInField[_UsedWave])
			{
				// On fifth waves the first spawn is enemy index 3, and the rest are drawn from
				// CalberixUtility.Random(0,3).
				if ((Wave + 1) % 5 == 0)
				{
					if (CreatedEnemies < 1)
					{
						RandomCreateEnemy(3, _UsedWave);
					}
					else if (CreatedEnemies < EnemyNumber[_UsedWave])
					{
						int chance = CalberixUtility.Random(0,3);
						
						RandomCreateEnemy(chance, _UsedWave);					
					}
				}
				else if (_UsedWave > 4)
				{
					float chance = CalberixUtility.Random(0, 3);
					
					int CreatedVar = CalberixUtility.Random(0,10);
					
					if (CreatedVar < ChanceSmall[5])
					{
						RandomCreateEnemy(0, _UsedWave);
					}
					else if (CreatedVar < (ChanceSmall[_UsedWave] + ChanceMedium[_UsedWave]))
					{
						RandomCreateEnemy(1, _UsedWave);
					}
					else
					{
						RandomCreateEnemy(2, _UsedWave);
					}
				}
				else
				{
					int CreatedVar = CalberixUtility.Random(0,10);
					if (CreatedVar < ChanceSmall[_UsedWave])
					{
						RandomCreateEnemy(0, _UsedWave);
					}
					else if (CreatedVar < (ChanceSmall[_UsedWave] + ChanceMedium[_UsedWave]))
					{
						RandomCreateEnemy(1, _UsedWave);
					}
					else
					{
						RandomCreateEnemy(2, _UsedWave);
					}
				}
			}
			
			// Requiring an empty field means the last enemies of a wave must die before the next
			// wave starts.
			if (CreatedEnemies >= EnemyNumber[_UsedWave] && _EnemyOnField.Count <= 0)
			{
				CreatedEnemies = 0;
				Wave++;
				
				// Repeats the GetUsedWave mapping for the new wave number, so the spawn points
				// receive the new row.
				_UsedWave = Wave;
				
				if ((Wave + 1) % 5 == 0)
				{
					_UsedWave = 4;	
				}
				else if (_UsedWave > 5)
				{
					_UsedWave = 5;	
				}
				
				for (int i = 0; i < SpawnLocation.Count; i++)
				{
					SpawnLocation[i].usedWave = _UsedWave;
				}
				// Shrinks the trap interval for the new wave, clamped at MinTrapTimeGen.
				WaveTrapTimer = WaveTrapTimer * TrapTimerReducement;
				if (WaveTrapTimer < MinTrapTimeGen)
				{
					WaveTrapTimer = MinTrapTimeGen;
				}
				// Rerolls row 5 so that one of small, medium or large gets weight 4 and the other
				// two get 3, always totalling 10.
				int _EndTempChance = CalberixUtility.Random(0,3);
				if (_EndTempChance == 0)
				{
					ChanceSmall[5] = 4;
					ChanceMedium[5] = 3;
					ChanceLarge[5] = 3;
				}
				else if (_EndTempChance == 1)
				{
					ChanceSmall[5] = 3;
					ChanceMedium[5] = 4;
					ChanceLarge[5] = 3;
				}
				else if (_EndTempChance == 2)
				{
					ChanceSmall[5] = 3;
					ChanceMedium[5] = 3;
					ChanceLarge[5] = 4;
				}
			}
		}
		
		/// <summary>
		/// Tries one randomly chosen spawn point. If it isn't ready, nothing spawns and
		/// CreatedEnemies stays the same, so WaveGenerator simply tries again next frame.
		/// </summary>
		void RandomCreateEnemy(int createdEnemy, int usedWave)
		{
			int _randomEnemy = CalberixUtility.Random(0,SpawnLocation.Count);
			if (SpawnLocation[_randomEnemy].ReadyToSpawn)
			{
				CreatedEnemies++;
				
				GameObject _Enemy = BattlePoolingSystem.Instance.InstantiateAPS(Enemies[createdEnemy].name);
				_Enemy.transform.position = SpawnLocation[_randomEnemy].transform.position;
				_Enemy.transform.rotation = SpawnLocation[_randomEnemy].transform.rotation;
				_Enemy.transform.parent = EnemySpawnHierarchy;
		
				BEU_Enemy _BEU_Enemy = _Enemy.GetComponent<BEU_Enemy>();
				// The manager and player references are assigned before StartObject, so the enemy
				// has them when it initialises.
				_BEU_Enemy.TheManager = this;
				_BEU_Enemy.ThePlayer = _player;
				_BEU_Enemy.StartObject();
				_EnemyOnField.Add(_BEU_Enemy);
				_BEU_Enemy.CohesionWeight = CohesionControl;
                _BEU_Enemy.SeperationWeight = SepertControl;
                _BEU_Enemy.AlignmentWeight = AlignControl;
                _BEU_Enemy.NeighDistance = NeighControl;
				_BEU_Enemy.DesiredSeper = DesiredSeper;
				
				SpawnLocation[_randomEnemy].LastSpawnTime = 1.0f;
			}
		}
		
		/// <summary>
		/// Called when an enemy leaves the field. Unless points are suppressed, it awards points,
		/// extends the combo window, and may drop a power-up slightly above the body.
		/// </summary>
		public void RemoveEnemy(BEU_Enemy removalEnemy)
		{
			_EnemyOnField.Remove(removalEnemy);
			if (!removalEnemy.NoGetPoints)
			{
				AddScore(removalEnemy.Points);
				
				_ComboTimer = ComboMultiplerTimer;
				_Combo++;
				// Every fifth consecutive kill adds 0.25, so 10 kills inside the window give 1.5x.
				if (_Combo % 5 == 0)
				{
					_ComboMultiplier += 0.25f;
					
					_ComboMultiplierAnim.SetTrigger("Increase");
				}
				
				// A roll below 2 out of 10 drops a power-up at the kill site.
				float _PowerUp = CalberixUtility.Random(0.0f, 10.0f);
				if (_PowerUp < 2)
				{
					RandomCreatePowerUp(removalEnemy.transform.position + transform.up);
				}
			}
		}
		
		public void RemovePowerUp(BEU_PowerUp removalPowerUp)
		{
			_PowerOnField.Remove(removalPowerUp);
		}
		
		/// <summary>
		/// Adds one trap only while the field is below the cap for the current row, placed like a
		/// power-up but at y = 0.
		/// </summary>
		void RandomCreateTraps()
		{
			if (_TrapOnField.Count < TrapsNumber[GetUsedWave(Wave)])
			{
				
				Vector3 _Location = new Vector3(0, 0, 0);
				_Location.x = CalberixUtility.Random(-1.0f, 1.0f);
				_Location.z = CalberixUtility.Random(-1.0f, 1.0f);
				_Location.Normalize();
				_Location *= CalberixUtility.Random(0.0f, 40.0f);
				
				int RandomType = CalberixUtility.Random(0, Traps.Count);
				
				CreateTrap(_Location, RandomType);
			}
			
		}
		
		/// <summary>
		/// Public so that FirstPool and StartGame can rebuild saved traps. It does nothing until
		/// pooling is ready.
		/// </summary>
		public void CreateTrap(Vector3 location, int type)
		{
			if (Pooled)
			{
				GameObject _GO = BattlePoolingSystem.Instance.InstantiateAPS(Traps[type].name);
				_GO.transform.position = location;
				
				BEU_Trap _BEU_Trap = _GO.GetComponent<BEU_Trap>();
				_BEU_Trap.Caller = this;
				_BEU_Trap.StartObject();
				
				_TrapOnField.Add(_BEU_Trap);
			}
		}
		
		public void CreateSlashParticle(Vector3 location)
		{
			GameObject _GO = BattlePoolingSystem.Instance.InstantiateAPS("SlashHit");
			_GO.transform.position = location;
		}
		
		public void CreateImpactParticle(Vector3 location)
		{
			GameObject _GO = BattlePoolingSystem.Instance.InstantiateAPS("ImpactHit");
			_GO.transform.position = location;
		}
		
		/// <summary>
		/// Attaches a pooled status effect one unit above theObject and parents it there, then
		/// registers it with the owning character, looked up first on theObject's parent and then
		/// on theObject itself.
		/// </summary>
		public void CreateStatusEffect(Transform theObject, int num, float length)
		{
			
			GameObject _GO = BattlePoolingSystem.Instance.InstantiateAPS(StatusEffect[num].name);
			
			BEU_RemoveStatusEffect _BEU_Status = _GO.GetComponent<BEU_RemoveStatusEffect>();
			_BEU_Status.lenght = length;
			
			_GO.transform.position = (theObject.transform.position + theObject.transform.up);
			_GO.transform.parent = theObject;
			
			BEU_Character _TheOwner = theObject.parent.GetComponent<BEU_Character>();
			
			if (!_TheOwner)
			{
				_TheOwner = theObject.GetComponent<BEU_Character>();
			}
			
			_TheOwner.StatusEffectList.Add(_BEU_Status);
		}
	}
	
		public class BEU_Player : BEU_Character 
		{
			//Attack Vars
			public int MeleeDamage;
			public int ChargeDamage;
			/// <summary>
			/// AP refills at MaxAP/3 per second, so an empty bar refills in about 3 seconds.
			/// </summary>
			public float MaxAP;
			public float DashDistance;
			public ColliderDamager MeleeCollider;
			
			float _AP;
			float _InfAPTimer;
			
			//Charge Vars
			float _ChargeTimer;
			bool _Charging;
			/// <summary>
			/// _Dashing is the remaining dash time in seconds, while Dashing records whether the
			/// dash effects and layer change are currently applied.
			/// </summary>
			float _Dashing;
			/// <summary>
			/// Action drives the weight of animator layer 1. Attacking blocks a new tap attack
			/// until EndMeleeAnims clears it.
			/// </summary>
			bool Action;
			bool Attacking;
			
			bool Dashing;
			
			//Visual Effects
			public ParticleSystem BEU_Channel, BEU_Dash;
	
			XftWeapon.XWeaponTrail theTrail;
			
			[HideInInspector]
			public Vector3 CamLookForward;
			
			[HideInInspector]
			public float TimeDead;
			Collider _SetCollider;
			
			/// <summary>
			/// Remaining seconds of the movement freeze set by ClashAnims.
			/// </summary>
			float _Clashed;

			float _HitWeight, soundPlayTime;
			
			/// <summary>
			/// _ButtonAttackPressed follows the held state of the Attack button. _NewButton flags a
			/// press or release for one pass of BaseMovement, which then clears it.
			/// </summary>
			bool _ButtonAttackPressed;
			bool _NewButton;
			
			
			public float AP
			{
				get { return _AP; }
				set { _AP = value; }
			}
			
			public float InfAPTimer
			{
				get { return _InfAPTimer;}
			}
			
			// Use this for initialization
			void Start () 
			{
				base.Start();
				MeleeCollider.Damager = this;
				MeleeCollider.Damage = MeleeDamage;
				theTrail = MeleeCollider.GetComponentInChildren<XftWeapon.XWeaponTrail>();
				
				_SetCollider = GetComponent<Collider>();
				StartObject();
				_ButtonAttackPressed = false;
				soundPlayTime = 0;
			}
			
			/// <summary>
			/// Resets to a fresh spawn: full AP, no dash, charge or infinite AP, and physics and
			/// collider enabled. Zeroing the local position puts the player at the manager's
			/// origin, because CreatePlayer parents it there.
			/// </summary>
			public void StartObject()
			{
				base.StartObject();
				_AP = MaxAP;
				
				if (_AnimatorController)
				{
					_AnimatorController.Play("BATTLESTANCE");
				}
				
				Attacking = false;

				_InfAPTimer = 0;
				_Dashing = 0;
			
				
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
				
				if (_SetCollider)
				{
					_SetCollider.enabled = true;
				}
				if (_TheRigidBody)
				{
					_TheRigidBody.isKinematic = false;
				}
				if (theTrail)
				{
					theTrail.StopSmoothly(0.3f);
				}
				if (BEU_Channel)
				{
					BEU_Channel.Stop();
				}
				TimeDead = 0;
				
				_Clashed = 0;
				_NewButton = false;
				
				soundPlayTime = 0;
			}
			
			// Update is called once per frame
			void Update () 
			{
				// Keeps counting down past zero once expired. The checks elsewhere compare it with
				// 0.
				_InfAPTimer -=Time.deltaTime;
				
				// While dead, this only accumulates TimeDead and drops layer 1's weight, skipping
				// input and movement.
				if (Dead)
				{
					TimeDead += Time.deltaTime;
					_AnimatorController.SetLayerWeight(1, 0);
					return;
				}
				
				if (_Health < 25)
				{
					_AnimatorController.SetBool("LowHealth", true);
				}
				else
				{
					_AnimatorController.SetBool("LowHealth", false);
				}
				
				// While GlobalGameStatus.Instance.StateStatus[2] is set, input is ignored and the
				// last button state is kept.
				if (!GlobalGameStatus.Instance.StateStatus[2])
				{
					// A fresh press starts measuring the charge from zero.
					if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButton("Attack"))
					{
						if (!_ButtonAttackPressed)
						{
							_ButtonAttackPressed = true;
							_NewButton = true;
							_ChargeTimer = 0;
							_Charging = true;
						}
					}
					else
					{
						// Releasing stops charging. BaseMovement then decides between a tap attack
						// and a charge attack.
						if (_ButtonAttackPressed)
						{
							_ButtonAttackPressed = false;
							_NewButton = true;
							_Charging = false;
						}
					}
				}
				
				// A clash freezes movement for its duration but leaves input and AP handling
				// running.
				if (_Clashed > 0)
				{
					_AnimatorController.SetBool("RunLoop", false);
					_AnimatorController.SetBool("IdleLoop", true);
					_AnimatorController.SetFloat("IsRunning", 0);
					
					_movement *= 0;
					
					_Clashed -= Time.deltaTime;
				}
				else if (Stunned > 3)
				{
					_AnimatorController.SetBool("RunLoop", false);
					_AnimatorController.SetBool("IdleLoop", true);
					_AnimatorController.SetFloat("IsRunning", 0);
					
					_movement *= 0;
					
					_Charging = false;
					_ChargeTimer = 0;

                    Action = false;
					Attacking = false;
					
					BEU_Channel.Stop();
					
					WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.BEU_ChargeAttack);
					
					_AnimatorController.Play("BATTLESTANCE", 1);
				}
				else 
				{
					BaseMovement();
				}
				
				// While APRemove is positive, AP is forced to zero every frame.
				if(APRemove > 0)
				{
					_AP = 0;
				}
				
				WeightControls();
				base.Update();
			}
			
			/// <summary>
			/// Turns input into movement, attacks and dash, and handles charging and AP
			/// regeneration. Press and release are handled on the frame _NewButton is set.
			/// </summary>
			void BaseMovement()
			{
				
				float _x = 0;
				float _z = 0;
				
				if (!GlobalGameStatus.Instance.StateStatus[2])
				{
					_z = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetAxis("Vertical");
					_x = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetAxis("Horizontal");
				}
				
				if (_ButtonAttackPressed && _NewButton)
				{
					if (!Attacking)
					{
						MeleeCollider.ReadyToDamage = false;
					}
					_NewButton = false;
				}
				
				// On release, a hold of more than 0.5 s fires a charge attack. Otherwise a tap
				// attack fires only when AP is above 1 (or infinite AP is active) and no attack is
				// in progress. For example, a 0.3 s tap with 0.8 AP does nothing.
				if (!_ButtonAttackPressed && _NewButton)
				{
					_NewButton = false;
					if (AP > 1 || _InfAPTimer > 0)
					{
						if (_ChargeTimer > 0.5f)
						{
							ChargeAttack();
						}
						else
						{
							if (!Attacking)
							{
								NormalAttack();
							}
						}
					}
					else
					{
						if (_ChargeTimer > 0.5f)
						{
							ChargeAttack();
						}
					}
				}
				
				// A dash needs more than 1 AP and no dash in progress. It lasts 0.25 s, cancels
				// melee, and costs 1 AP unless infinite AP is active.
				if (!GlobalGameStatus.Instance.StateStatus[2] && Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Dash") && _Dashing <= 0 && AP > 1)
				{
					WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_DashMove);
					_AnimatorController.Play("Dash");
					
					EndMelee();
					EndMeleeAnims();
					_Dashing = 0.25f;
					if (_InfAPTimer <= 0)
					{
						_AP --;
					}
				}
				
				// During a dash, forward motion at DashDistance replaces player input. The layer
				// switches to 15 once at the start and back to 0 afterwards.
				if (_Dashing >= 0)
				{
					
					_Dashing -= Time.deltaTime;
					_movement.x = 0;
					_movement.z = 0;
					
					_movement = (transform.forward*DashDistance);
					
					if (!Dashing)
					{
						gameObject.layer = 15;
						BEU_Dash.Play();
						Dashing = true;
					}
				}
				else
				{
					
					if (Dashing)
					{
						Dashing = false;
						BEU_Dash.Stop();
						gameObject.layer = 0;
					}
					
					// Input is rotated by the camera's look direction, so pushing forward moves
					// along CamLookForward.
					Quaternion _Rotation = Quaternion.LookRotation(CamLookForward, transform.up);
					
					Vector3 _Movement = new Vector3();
					
					_Movement.x = _x;
					_Movement.z = _z;
					
					_movement = _Rotation * _Movement;
					
					if (_movement.magnitude > 0)
					{
						_AnimatorController.SetBool("RunLoop", true);
						_AnimatorController.SetBool("IdleLoop", false);
						_AnimatorController.SetFloat("IsRunning", 1);
					}
					else
					{
						_AnimatorController.SetBool("RunLoop", false);
						_AnimatorController.SetBool("IdleLoop", true);
						_AnimatorController.SetFloat("IsRunning", 0);
					}
				}
				
				// The charge time grows only while AP remains or infinite AP is active. After 0.5
				// s the channel animation and effect play, the sound repeats every second, and AP
				// drains at 2 per second. The charge is capped at 5 s.
				if(_Charging)
				{
					if (AP > 0 || _InfAPTimer > 0)
					{
						if (_ChargeTimer < 5)
						{
							if(_ChargeTimer > 0.5f)
							{
								_AnimatorController.Play("CHANNELING_START");
								Action = true;

								soundPlayTime -= Time.deltaTime;
								if (soundPlayTime < 0)
								{
									WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_ChargeAttack);
									soundPlayTime = 1.0f;
								}
								if (!BEU_Channel.isPlaying)
								{
									BEU_Channel.Play();
								}
							}
							
							_ChargeTimer += Time.deltaTime;
							if (_InfAPTimer < 0)
							{
								_AP -= (Time.deltaTime * 2);
								
								if (AP < 0)
								{
									AP = 0;
								}
							}
							
							if (_ChargeTimer > 5)
							{
								_ChargeTimer = 5;
							}
						}
					}
				}
				
				// AP regenerates when the player is idle and below maximum, or at any time during
				// infinite AP, clamped to MaxAP. For example, MaxAP 6 regenerates 2 AP per second.
				if ((!_Charging && !Attacking && !(_Dashing > 0) && AP < MaxAP) || _InfAPTimer > 0)
				{
					_AP += (MaxAP/3) * Time.deltaTime;
					if (_AP > MaxAP)
					{
						_AP = MaxAP;
					}
				}
			}
			
			
			/// <summary>
			/// Costs 1 AP only while _InfAPTimer is below zero, then arms the collider with normal
			/// melee damage.
			/// </summary>
			void NormalAttack()
			{
				if (_InfAPTimer < 0)
				{
					_AP --;
				}
				_AnimatorController.SetTrigger("Attack");
				MeleeCollider.Damage = MeleeDamage;
				MeleeCollider.ReadyToDamage = true;
				MeleeCollider.DamageType = false;
				Action = true;
				Attacking = true;
				WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_Slash);
			}
			
			void ChargeAttack()
			{
				WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.BEU_ChargeAttack);
				
				_AnimatorController.Play("MAGIC", 0);
				_AnimatorController.Play("BATTLESTANCE", 1);
				// Damage scales with the hold time. With ChargeDamage 100, a 2.5 s hold deals 50
				// and the full 5 s deals 100, truncated to an int.
				MeleeCollider.Damage = (int)(ChargeDamage * (_ChargeTimer/5));
				MeleeCollider.DamageType = true;
				// Clearing Action lets layer 1's weight fall back toward 0.
				Action = false;
				Attacking = true;
				
				BEU_Channel.Stop();
			}
			
			public void ClashAnims()
			{
				// Freezes movement for 0.5 s; see the _Clashed branch in Update.
				_Clashed = 0.5f;
				_AnimatorController.Play("Clash");
				WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Clash);
			}
			
			/// <summary>
			/// Adds hit feedback to the base damage handling. On death it disables the collider and
			/// physics and stops all charge, dash and melee state, so no effects linger.
			/// </summary>
			public override void Damage (int dmg, bool damagetype)
			{
				base.Damage (dmg, damagetype);
				
				_AnimatorController.Play("HIT", 2);
				
				if (_Dead)
				{
					_AnimatorController.Play("DEATH");
					GetComponent<Collider>().enabled = false;
					_TheRigidBody.isKinematic = true;
					WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.BEU_ChargeAttack);

					BEU_Channel.Stop();
					BEU_Dash.Stop();
					_Charging = false;
					_Dashing = 0;
					Dashing = false;
					
					EndMelee();
					EndMeleeAnims();
				}
				
				TheManager.CreateSlashParticle(transform.position + transform.up);
			}
			
			/// <summary>
			/// Adds AP, clamped only at the top.
			/// </summary>
			public void AddAP (int value)
			{
				_AP += value;
				if (_AP > MaxAP)
				{
					_AP = MaxAP;
				}
			}
			
			/// <summary>
			/// Replaces any remaining infinite-AP time rather than adding to it.
			/// </summary>
			public void InfiniteAP(float newtime)
			{
				_InfAPTimer = newtime;
			}
			
			/// <summary>
			/// Turns the collider's damage window and the weapon trail on together; EndMelee turns
			/// both off.
			/// </summary>
			public void StartMelee()
			{
				MeleeCollider.ReadyToDamage = true;
				theTrail.Activate();
			}
			
			public void EndMelee()
			{
				MeleeCollider.ReadyToDamage = false;
				theTrail.StopSmoothly(0.3f);
			}
			
			public void EndMeleeAnims()
			{
				Action = false;
				Attacking = false;
			}
			
			/// <summary>
			/// Moves layer 1's weight halfway to its target each frame. With Action set, it goes
			/// from 0 to 0.5, 0.75, 0.875 and on.
			/// </summary>
			void WeightControls()
			{
				float _CurWeight = _AnimatorController.GetLayerWeight(1);
				
				float _DestWeight = 0;
				
				if (Action)
				{
					_DestWeight = 1f;
				}
				
				
				_AnimatorController.SetLayerWeight(1, (_CurWeight+_DestWeight)/2);
			}
			
			/// <summary>
			/// Maps sound cue names to minigame sound effects. Unmatched names play nothing.
			/// </summary>
			public void PlayBattleSFX (string meta)
			{
				if (meta == "Finn_death")
				{
					WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_Die);
				}
				else if (meta == "Finn_jump")
				{
					WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_Jump);
				}
				else if (meta == "Finn_Special_Attack")
				{
					WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_SpecialAttack);
				}
				else if (meta == "Finn_Normal_Attack")
				{
					WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_SwordAttack);
				}
			}
		}
