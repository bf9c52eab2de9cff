/*
 * Prepares the battle map's grid cells and answers terrain, lookup and spawn queries about them.
 * InitializeGrids sets the order: it takes the outpost controller and drawer from child
 * components, adopts the drawer's DrawnGrids list, initializes outposts, pools one body prefab per
 * grid type, calls SetNode on every grid, gives Special grids random effects and looks up three
 * buffs, then starts map visibility. While enabled the controller is published in
 * WarInfo.GridController, which other code such as road activation relies on. Stat modifiers come
 * from a terrain-by-class matrix of levels from -2 to 2, mapped to fractions, except on Base and
 * Outpost grids.
 */
namespace Calberix.War
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class GridController : MonoBehaviour
	{
		#region Variables
		/// <summary>
		/// Matrix levels map to these fractions: 2 gives 0.2, 1 gives 0.1, 0 gives 0, -1 gives -0.1
		/// and -2 gives -0.2.
		/// </summary>
		private const float HIGH_ADVANTAGE = 0.2f;
		private const float LOW_ADVANTAGE = 0.1f;
		private const float NO_ADVANTAGE = 0f;
		private const float LOW_DISADVANTAGE = -0.1f;
		private const float HIGH_DISADVANTAGE = -0.2f;

		// Stat Effect Matrix
		public int[][] GridStatMatrix;
		/// <summary>
		/// Each row has seven columns indexed by (int)WarClass, so only class values 0 to 6 can be
		/// looked up without going out of range.
		/// </summary>
		private int[] PlainStatEffect = new int[7] { 1, -1, 2, 2, 0, 0, 0 };
		private int[] ForestStatEffect = new int[7] { 1, 1, 0, 1, 1, 0, 0 };
		private int[] MountainStatEffect = new int[7] { 0, 1, 1, 0, 1, 2, 0 };
		private int[] WaterStatEffect = new int[7] { 0, 0, -1, -1, 0, 0, 0 };
		private int[] MudStatEffect = new int[7] { -1, 0, -1, -1, 0, 0, 0 };
		private int[] SpecialStatEffect = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
		private int[] SnowStatEffect = new int[7] { 0, -1, 0, -1, 0, 0, 0 };
		private int[] DesertStatEffect = new int[7] { 0, -1, 0, -1, 0, 0, 0 };
		private int[] PortalStatEffect = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
		private int[] HealStatEffect = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
		private int[] AlleysStatEffect = new int[7] { 0, 1, 0, -1, -1, 0, 0 };
		private int[] TowersStatEffect = new int[7] { -1, 0, 0, 0, 1, 0, 0 };
		private int[] EntryPointStatEffect = new int[7] { 0, 0, 0, 0, 0, 0, 0 };

		// Prefab Lists
		private List<GridTypeEnum> GridTypesInMap;

		// Instantiated Grid
		private List<Grid> Grids;

		public GridType[] GridTypes;
		public SpecialGridEffect[] EffectTypes;
		public UnityEngine.Sprite NeutralBanner;

		public string PoisonBuffID;
		public string ParalyzeBuffID;
		public string BurnBuffID;

		private WarBuff PoisonSpecialBuff;
		private WarBuff ParalyzeSpecialBuff;
		private WarBuff BurnSpecialBuff;

		private AssetBundle _GridBundle;

		#region References
		public GridInitialDrawer GridDrawer;
		public WarOutpostController OutpostController;
		#endregion
		#endregion

		#region GridController_Functions
		private void Awake()
		{
			// The row index is (int)grid.Type, so the order of these thirteen rows has to follow
			// the GridTypeEnum values; Base and Outpost never index the matrix in the first
			// GetStatModifier overload.
			GridStatMatrix = new int[13][]
			{
				PlainStatEffect,
				ForestStatEffect,
				MountainStatEffect,
				WaterStatEffect,
				MudStatEffect,
				SpecialStatEffect,
				SnowStatEffect,
				DesertStatEffect,
				PortalStatEffect,
				HealStatEffect,
				AlleysStatEffect,
				TowersStatEffect,
				EntryPointStatEffect
			};
		}

		/// <summary>
		/// Returns the drawer's list itself, not a copy, and is null until InitializeGrids or
		/// FillGrid has run.
		/// </summary>
		public List<Grid> GetGrids()
		{
			return Grids;
		}

		/// <summary>
		/// Example: a class with index 2 on a Plain grid reads level 2 from PlainStatEffect and
		/// gets 0.2. On a Base grid the owning faction gets 0.2 and any other faction -0.2,
		/// whatever the class; Outpost bonuses come from the outpost controller.
		/// </summary>
		public float GetStatModifier(WarCharacter wc, Grid grid)
		{
			// Check if Base or Outpost grid
			if (grid.Type == GridTypeEnum.Base)
			{
				return (grid.OutpostOwner == wc.FactionType ? HIGH_ADVANTAGE : HIGH_DISADVANTAGE);
			}
			else if (grid.Type == GridTypeEnum.Outpost)
			{
				return OutpostController.getStatBonus(wc.FactionType, grid);
			}

			switch (GridStatMatrix[(int)grid.Type][(int)wc.WarClass])
			{
				case 2: //HIGHADVANTAGE = 2,
					return HIGH_ADVANTAGE;

				case 1: //LOWADVANTAGE = 1,
					return LOW_ADVANTAGE;

				case 0: //NOEFFECT = 0,
					return NO_ADVANTAGE;

				case -1: //LOWDISADVANTAGE = -1,
					return LOW_DISADVANTAGE;

				case -2: //HIGHDISADVANTAGE = -2
					return HIGH_DISADVANTAGE;

				// Levels outside -2 to 2 count as no effect.
				default:
					return NO_ADVANTAGE;
			}
		}

		/// <summary>
		/// Returns the raw matrix level, not the mapped fraction, so a class with index 2 on Plain
		/// gives 2 rather than 0.2, and Base or Outpost types are not special-cased.
		/// </summary>
		public float GetStatModifier(WarClass wclass, GridTypeEnum type)
		{
			return GridStatMatrix[(int)type][(int)wclass];
		}

		public void ModifyStat(WarCharacter wc)
		{
			// The modifier is taken from the parent of the character's current grid.
			wc.RegisterFieldStatChange(GetStatModifier(wc, wc.CurrentGrid.ParentGrid));
		}

		public GridType getGridType(GridTypeEnum gridType)
		{
			// Returns the first entry whose Type matches, or the default value when none does.
			GridType selectedType = System.Array.Find(
					GridTypes, delegate (GridType x)
					{
						return (x.Type == gridType);
					});

			return selectedType;
		}

		/// <summary>
		/// Each ID string is turned into a symbol and looked up in WarDB, so WarDB._Instance must
		/// exist before this runs.
		/// </summary>
		private void RegisterBuffs()
		{
			double buffSymbol = CalberixUtility.GetUniqueSymbol(PoisonBuffID);
			PoisonSpecialBuff = WarDB._Instance.GetBuff(buffSymbol);

			buffSymbol = CalberixUtility.GetUniqueSymbol(ParalyzeBuffID);
			ParalyzeSpecialBuff = WarDB._Instance.GetBuff(buffSymbol);

			buffSymbol = CalberixUtility.GetUniqueSymbol(BurnBuffID);
			BurnSpecialBuff = WarDB._Instance.GetBuff(buffSymbol);
		}

		private void InitializeSpecialGrids()
		{
			for (int i = 0; i < Grids.Count; i++)
			{
				if (Grids[i].Type == GridTypeEnum.Special)
				{
					// Each Special grid draws its own random effect, so two Special grids can
					// differ and the result changes from load to load.
					Grids[i].SpecialEffect = getSpecialGridEffect();
				}
			}

			RegisterBuffs();
		}

		/*
		 * This is for performance, since instantiating it every time will take a bit of time, when we can just activate all the time
		 * Obviously, this will add a bit bigger load time, but performance-wise it is better
		 */

		private void InitializeGridIcons()
		{
			// In testing mode prefab references are pooled directly and null ones skipped;
			// otherwise prefabs are loaded by name from the WarArena bundle, which is opened only
			// if some prefab is not pooled yet. The IsExist checks keep a prefab from being added
			// to the pool twice.
			if (GlobalGameStatus.Instance.IsTesting)
			{
				for (int j = 0; j < GridTypes.Length; ++j)
				{
					if (GridTypes[j].GridBodyPrefab != null)
						if (!BattlePoolingSystem.Instance.IsExist(GridTypes[j].GridBodyPrefab.name))
							BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(GridTypes[j].GridBodyPrefab, 1));
				}
			}
			else
			{
				for (int j = 0; j < GridTypes.Length; ++j)
				{
					if (!BattlePoolingSystem.Instance.IsExist(GridTypes[j].BodyPrefabName))
					{
						if (_GridBundle == null)
							_GridBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.WarArena);
						GameObject bodyObject = _GridBundle.LoadAsset<GameObject>(GridTypes[j].BodyPrefabName);
						BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(bodyObject, 1));
					}
				}

				// Unload(false) releases the bundle while keeping the assets already loaded from
				// it.
				if (_GridBundle != null)
					_GridBundle.Unload(false);
			}

			for (int i = 0; i < Grids.Count; i++)
			{
				Grids[i].SetNode();
			}
		}

		/// <summary>
		/// The drawer must be fetched before Grids is read from it, and the grid list must be set
		/// before pooling, special effects and visibility run.
		/// </summary>
		public void InitializeGrids()
		{
			OutpostController = GetComponentInChildren<WarOutpostController>();
			GridDrawer = GetComponentInChildren<GridInitialDrawer>();

			Grids = GridDrawer.DrawnGrids;

			OutpostController.Initialize();
			InitializeGridIcons();
			InitializeSpecialGrids();
			InitiateMapVisibility();
		}

		private void OnEnable()
		{
			WarInfo.GridController = this;
		}

		private void OnDisable()
		{
			// Clearing the shared reference on disable keeps other code from reaching a controller
			// that is no longer active.
			WarInfo.GridController = null;
		}

		public Grid GetGrid(int gridID)
		{
			// Linear search by ID; returns null when no grid has that ID.
			return Grids.Find(delegate (Grid x)
				{
					return (x.ID == gridID);
				});
		}

		private void InitiateMapVisibility()
		{
			GridDrawer.InitiateMapVisibility();
		}

		public bool SpawnCharacterAt(WarCharacter spawnedCharacter, int gridID, WarDirection direction = WarDirection.Random)
		{
			Grid spawnedGrid = Grids.Find(delegate (Grid x)
			{
				return (x.ID == gridID);
			});

			if (spawnedGrid == null)
				return false;

			// The character is moved to the closest valid grid found from the requested one, which
			// may not be the requested grid; false is returned only when the ID is unknown or the
			// move fails.
			spawnedGrid = spawnedGrid.ClosestValidGrid(spawnedCharacter);
			return spawnedGrid.MoveCharacterToThis(spawnedCharacter, direction);
		}

		public bool RemoveCharacterAt(WarCharacter spawnedCharacter, int gridID)
		{
			Grid spawnedGrid = Grids.Find(delegate (Grid x)
				{
					return (x.ID == gridID);
				});

			if (spawnedGrid == null)
				return false;

			return spawnedGrid.RemoveCharacter(spawnedCharacter);
		}

		public SpecialGridEffect getSpecialGridEffect()
		{
			// The int overload of Random.Range excludes its upper bound, so any index from 0 to
			// Length - 1 can be chosen; an empty EffectTypes array makes the indexing throw.
			int index = UnityEngine.Random.Range(0, EffectTypes.Length);
			return EffectTypes[index];
		}

		public WarBuff getSpecialGridBuff(SpecialGridEffect specialType)
		{
			switch (specialType)
			{
				case SpecialGridEffect.Burn:
					return BurnSpecialBuff;

				case SpecialGridEffect.Poison:
					return PoisonSpecialBuff;

				case SpecialGridEffect.StopAndParalyze:
					return ParalyzeSpecialBuff;
			}
			// Effects without a matching buff get a new WarBuff instead of null; the three stored
			// buffs stay null until RegisterBuffs has run.
			return new WarBuff();
		}
		#endregion

		#region Editor Functions

		// NOTE: This only will be called when you are fixing arena
		// Unity will not report this fact, so you have to report this
		// after you're done editing :)
		public void FillGrid()
		{
			// Unlike InitializeGrids, this only rebinds references and runs none of the
			// initialization steps.
			Grids = new List<Grid>();
			GridDrawer = GetComponentInChildren<GridInitialDrawer>();
			OutpostController = GetComponentInChildren<WarOutpostController>();

			Grids = GridDrawer.DrawnGrids;

		}

		public void ToggleAirRoadVisibility(bool cansee)
		{
			GridDrawer.ToggleAirRoadVisibility(cansee);
		}

		public void ClearGrid(int gridID)
		{
			Grid grid = GetGrid(gridID);

			if (grid != null)
			{
				// The alive characters are copied first, so the loop does not depend on any
				// changes DisableUnit makes to the grid's own collection.
				List<WarCharacter> characters = new List<WarCharacter>(grid.GetAllAliveCharactersInside());

				for (int i = 0; i < characters.Count; ++i)
				{
					WarInfo.WarParticipant.DisableUnit(characters[i]);
				}
			}
		}
		#endregion
	}
}
