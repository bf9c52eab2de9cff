/*
 * Models one map tile of the war mode, with up to three character slots and directed links to
 * neighbouring tiles, and answers the movement, range, targeting and fog questions that other war
 * code asks about it. Awake builds the slots around the tile's position, and SetNode then reads
 * the tile's type from WarInfo.GridController to set its name, move cost, sprite, body object and
 * banner colour. Entry goes through SearchFillable, which refuses a tile holding another faction
 * and otherwise hands out the first empty slot. Range queries walk Neighbors layer by layer:
 * Normal roads pass, and FlyingAndRangeOnly roads pass only when a flag or the character allows
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace Calberix.War
{
    public class Grid : MonoBehaviour, ISelectable
    {
        /// <summary>
        /// Identity used for every tile comparison in the neighbour and range searches below, so
        /// two tiles must not share an ID.
        /// </summary>
        public int ID;
        public string GridTypeName;
        public bool isHidden;
        public bool IsSpawnPoint;
        public WarFaction SpawnPointOf;
        public WarFaction TriggerScenarioFor;
        /// <summary>
        /// Each entry pairs a neighbouring tile with the connecting Line (road status, visibility,
        /// layer) and the Direction from this tile towards it.
        /// </summary>
        public List<GridNeighbor> Neighbors;
        /// <summary>
        /// Replaced in Awake with exactly _MaxTroop slots, whatever was assigned before.
        /// </summary>
        public GridLocalPosition[] LocalGrid;
        /// <summary>
        /// Pooled cursor object that exists only while the tile is marked; MarkForAttack creates it
        /// and OnDisable or unmarking returns it to the pool.
        /// </summary>
        public GameObject GridTarget;
        public GridTypeEnum Type;
        public GameObject GridBody;
        /// <summary>
        /// Chooses the colour and banner in SetNode, but only for Base and Outpost tiles.
        /// </summary>
        public WarFaction OutpostOwner;
        public SpecialGridEffect SpecialEffect;
        /// <summary>
        /// The grid's facing: arcanas striking it start from it (ExecuteArcanaState).
        /// </summary>
        public WarDirection Direction;
        private Sprite _GridImage;
        /// <summary>
        /// Zero until SetNode copies it from the tile's GridType.
        /// </summary>
        private int moveCost;
        /// <summary>
        /// Created by SetNode, so ShowSmallPanels and ClearSmallPanels need SetNode to have run
        /// first.
        /// </summary>
        public List<GameObject> ActiveSmallPanels;
        /// <summary>
        /// Slot count used when LocalGrid is built; OnDisable and Awake address indices 0 to 2
        /// directly, so changing this means changing them too.
        /// </summary>
        private int _MaxTroop = 3; 
        WaitForSeconds wait; 

        /// <summary>
        /// Returns the cursor to the pool and empties every slot, so a disabled tile keeps no stale
        /// marker and no references to characters.
        /// </summary>
        private void OnDisable()
        {
            if(GridTarget != null)
            {
                BattlePoolingSystem.DestroyAPS(GridTarget, true);
                GridTarget = null;
            }
            LocalGrid[0].CharacterInside = null;
            LocalGrid[1].CharacterInside = null;
            LocalGrid[2].CharacterInside = null;
        }

        /// <summary>
        /// Caches the starting sprite and hides reserved tiles by disabling both renderer and
        /// collider, so physics queries also skip them. The three slots form a triangle around the
        /// centre; a tile at (10,0,5) gets slots at (10.8,0,5.8), (10,0,4.2) and (9.2,0,5.8).
        /// </summary>
        void Awake()
        {
            _GridImage = GetComponent<SpriteRenderer>().sprite; 
            if (isHidden)
            {
                GetComponent<SpriteRenderer>().enabled = false;
                GetComponent<Collider>().enabled = false;
            }
            LocalGrid = new GridLocalPosition[_MaxTroop];
            LocalGrid[0] = new GridLocalPosition(transform.position + new Vector3(0.8f, 0f, 0.8f),this);
            LocalGrid[1] = new GridLocalPosition(transform.position + new Vector3(0f, 0f, -0.8f), this);
            LocalGrid[2] = new GridLocalPosition(transform.position + new Vector3(-0.8f, 0f, 0.8f), this);

            // GridTarget is still null here, so this only makes sure no cursor is shown at
            // startup.
            MarkForAttack(false);
        }

        void Start()
        {
      
        }

        #region Info
        public List<GridNeighbor> GetNeighbors() { return Neighbors; }

        /// <summary>
        /// Uses the stored GridTypeName as a key for localised text, so SetNode must have filled it
        /// in.
        /// </summary>
        public string GetGridTypeName()
        {
            return CalberixBackend.Instance.GetLanguageData(GridTypeName, true);
        }
        #endregion

        #region Functionality
        /// <summary>
        /// Applies the GridType settings for Type and attaches the body object. A body is taken
        /// from the pool when none exists, or reactivated when it is inactive. The parent, layer
        /// and local transform are then reset every time, so the body sits at the tile centre on
        /// the tile's layer whatever state the pool left it in.
        /// </summary>
        public void SetNode()
        {
            GridType gridtype = WarInfo.GridController.getGridType(Type);
            GridTypeName = gridtype.GetTypeName();
            moveCost = gridtype.MoveCost;
            ActiveSmallPanels = new List<GameObject>();
            GetComponent<SpriteRenderer>().sprite = gridtype.GridIcon;
            TriggerScenarioFor = WarFaction.None;
            if (GridBody == null)
            {
                GridBody = BattlePoolingSystem.Instance.InstantiateAPS(gridtype.BodyPrefabName);
            }
            else if (!GridBody.activeInHierarchy)
            {
                GridBody.SetActive(true);
                GridBody.transform.SetParent(transform);
            }
            GridBody.transform.SetParent(transform);
            CalberixUtility.SetLayer(GridBody, gameObject.layer);
            GridBody.transform.localRotation = Quaternion.Euler(Vector3.zero);
            GridBody.transform.localPosition = Vector3.zero;
            GridBody.transform.localScale = Vector3.one;
            // GetComponentInChildren finds the tile's own SpriteRenderer first, since Awake shows
            // the tile carries one, so the tile itself is tinted and the body's first sprite
            // becomes the banner. Other tile types keep their existing banner.
            if(Type == GridTypeEnum.Base || Type == GridTypeEnum.Outpost)
            {
                if (OutpostOwner == WarFaction.Ally)
                {
                    GetComponentInChildren<SpriteRenderer>().color = WarInfo.WarParticipant.TroopStarter.AllyColor;
                    GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.WarParticipant.TroopStarter.AllyBanner;
                }
                else if (OutpostOwner == WarFaction.Enemy1)
                {
                    GetComponentInChildren<SpriteRenderer>().color = WarInfo.WarParticipant.TroopStarter.Enemy1Color;
                    GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.WarParticipant.TroopStarter.Enemy1Banner;
                }
                else if (OutpostOwner == WarFaction.Enemy2)
                {
                    GetComponentInChildren<SpriteRenderer>().color = WarInfo.WarParticipant.TroopStarter.Enemy2Color;
                    GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.WarParticipant.TroopStarter.Enemy2Banner;
                }
                else if (OutpostOwner == WarFaction.Enemy3)
                {
                    GetComponentInChildren<SpriteRenderer>().color = WarInfo.WarParticipant.TroopStarter.Enemy3Color;
                    GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.WarParticipant.TroopStarter.Enemy3Banner;
                }
                else
                {
                    GetComponentInChildren<SpriteRenderer>().color = Color.white;
                    GridBody.GetComponentInChildren<SpriteRenderer>().sprite = WarInfo.GridController.NeutralBanner;
                }
            }
        }

        /// <summary>
        /// Selection info for a tile carries the tile and no character.
        /// </summary>
        public RetrieveableInfo RetrieveInfo()
        {
            var info = new RetrieveableInfo();
            info.Character = null;
            info.Grid = this;
            return info;
        }

        /// <summary>
        /// Returns null when any other-faction character is inside or all slots are taken;
        /// otherwise returns the lowest-index empty slot. For example, with slot 0 taken and slot 1
        /// empty, slot 1 is returned.
        /// </summary>
        public GridLocalPosition SearchFillable(WarCharacter character)
        {
            GridLocalPosition l = null;
            if (IsBlockedByEnemy(character)) { return l; }

            for (int i = 0; i < LocalGrid.Length; i++)
            {
                if (LocalGrid[i].CharacterInside == null)
                {
                    l = LocalGrid[i];
                    return l; 
                }
            }
            return null;
        }

        public bool IsBlockedByEnemy(WarCharacter character)
        {
            // Depends on GetEnemyInsideGrid, whose scan stops at the first occupant of the
            // character's own faction.
            return (GetEnemyInsideGrid(character.FactionType).Count > 0 ? true : false);
        }

        /// <summary>
        /// Returns this tile if it can be entered. Otherwise it searches outward breadth-first from
        /// the range-1 ring, which uses Normal roads only, and later steps may also cross
        /// FlyingAndRangeOnly roads when the character CanMoveHidden. Visited and queued tiles are
        /// tracked by ID. At least one reachable enterable tile must exist: if the queue empties,
        /// indexing gridsToRun[0] throws ArgumentOutOfRangeException.
        /// </summary>
        public Grid ClosestValidGrid(WarCharacter character)
        {
            if (SearchFillable(character) != null) { return this; }

            List<Grid> gridsPassed = new List<Grid>();
            List<Grid> gridsToRun = new List<Grid>();
            gridsToRun = GetAllGridsWithinRange(1);
            gridsPassed.Add(this);
            Grid currentCheckedGrid = gridsToRun[0];
            // Breadth-first search that keeps expanding until a tile with a free slot is found;
            // that tile is returned.
            while (currentCheckedGrid.SearchFillable(character) == null)
            {
                foreach(var gn in currentCheckedGrid.Neighbors)
                {
                    if(gn.Line.RoadStatus == ConnectionStatus.Normal || (gn.Line.RoadStatus == ConnectionStatus.FlyingAndRangeOnly && character.CanMoveHidden()))
                    {
                        if (!gridsPassed.Exists(x => x.ID == gn.NeighborGrid.ID) && !gridsToRun.Exists(x => x.ID == gn.NeighborGrid.ID))
                        {
                            gridsToRun.Add(gn.NeighborGrid);
                        }
                    }
                }
                gridsPassed.Add(currentCheckedGrid);
                gridsToRun.Remove(currentCheckedGrid);
                currentCheckedGrid = gridsToRun[0];
            }
            return currentCheckedGrid;
        }

        public bool MoveCharacterToThis(WarCharacter character,WarDirection direction)
        {
            // Returns false without changes when the character already stands on this tile.
            if (character.CurrentGrid != null && character.CurrentGrid.ParentGrid == this ) { return false; }
            // The slot is found before the character leaves its old tile, so a failed move leaves
            // the character where it was.
            GridLocalPosition currentPosition = SearchFillable(character);
            if(currentPosition == null ) { return false; }
            if (character.CurrentGrid != null)
            {
                character.CurrentGrid.RemoveCharacter(character);
            }
            currentPosition.FillCharacter(character);
            // Stats are recomputed for the new tile only after the slot holds the character.
            WarInfo.GridController.ModifyStat(character);
            // The facing snaps to the nearest direction that has a visible road to a shown tile.
            character.SeeDirection = SearchNearbyDirection(direction);
            return true;
        }

        /// <summary>
        /// Random picks from all neighbours, hidden ones included. Any other direction is matched
        /// only against neighbours whose Line has an enabled Renderer and whose tile is not hidden,
        /// and DirectionUtility.ClosestDirection chooses among them using clockwise and
        /// ignoredDirection.
        /// </summary>
        public WarDirection SearchNearbyDirection(WarDirection currentDirection,int clockwise = 0,WarDirection[] ignoredDirection = null)
        {
            if (currentDirection == WarDirection.Random) { return Neighbors[CalberixUtility.Random(0, Neighbors.Count)].Direction; }
            List<WarDirection> Dirs = new List<WarDirection>();
            for(int i = 0; i < Neighbors.Count;i++)
            {
                Renderer visible = Neighbors[i].Line.GetComponent<Renderer>();
                if (visible == null || !visible.enabled ||Neighbors[i].NeighborGrid.isHidden) { continue; }
                Dirs.Add(Neighbors[i].Direction);
            }
            return DirectionUtility.ClosestDirection(currentDirection, Dirs.ToArray(), clockwise,ignoredDirection);
        }


        public int GetMoveCost()
        {
            return moveCost;
        }

        /// <summary>
        /// maskedDirection works as an allow-list: a neighbour counts only if its line is active,
        /// its direction is in the mask, the character IsVisibleToMove along the line, and the tile
        /// is not hidden. With a null mask no neighbour qualifies. A None result returns an empty
        /// GridNeighbor, so callers should check its fields.
        /// </summary>
        public GridNeighbor GetCharacterMovementNeighbour(WarCharacter movedCharacter, WarDirection inputDirection, WarDirection[] maskedDirection = null)
        {
      
            List<WarDirection> directions = new List<WarDirection>();
            for(int i = 0; i < Neighbors.Count; i++)
            {
                if(Neighbors[i].Line.isActiveAndEnabled)
                if (maskedDirection != null && Array.Exists<WarDirection>(maskedDirection,x=>x==Neighbors[i].Direction))
                {
                        if(movedCharacter.IsVisibleToMove(Neighbors[i].Line))
                        {
                            if (!Neighbors[i].NeighborGrid.isHidden)
                                directions.Add(Neighbors[i].Direction);
                        }
                }
            }
            WarDirection newWD = DirectionUtility.ClosestDirection(inputDirection, directions.ToArray());
            if (newWD == WarDirection.None) { return new GridNeighbor(); }
            return Neighbors.Find(x => x.Direction == newWD);
        }

        /// <summary>
        /// Same allow-list rule as GetCharacterMovementNeighbour, but it uses IsVisibleToAttack and
        /// also allows hidden tiles.
        /// </summary>
        public GridNeighbor GetCharacterAttackNeighbour(WarCharacter movedCharacter, WarDirection inputDirection, WarDirection[] maskedDirection = null)
        {
            List<WarDirection> directions = new List<WarDirection>();
            for (int i = 0; i < Neighbors.Count; i++)
            {
                if (Neighbors[i].Line.isActiveAndEnabled)
                    if (maskedDirection != null && Array.Exists<WarDirection>(maskedDirection, x => x == Neighbors[i].Direction))
                    {
                        if (movedCharacter.IsVisibleToAttack(Neighbors[i].Line))
                        { 
                                directions.Add(Neighbors[i].Direction);
                        }
                    }
            }
            WarDirection newWD = DirectionUtility.ClosestDirection(inputDirection, directions.ToArray());
            if (newWD == WarDirection.None) { return new GridNeighbor(); }
            return Neighbors.Find(x => x.Direction == newWD);
        }

        /// <summary>
        /// A direction with no linked tile is first snapped to the closest direction that has a
        /// neighbour. The visible link in that direction is preferred, and failing that the first
        /// visible link is used. At least one neighbour must have a visible Line, or
        /// gn.NeighborGrid is null when read.
        /// </summary>
        public Vector3 GetDirectionPosition(WarDirection currentDirection)
        {
            if (Neighbors.Find(x => x.Direction == currentDirection).NeighborGrid == null)
            {
                WarDirection[] directionArray = new WarDirection[Neighbors.Count];
                for(int i = 0; i < Neighbors.Count;i++)
                {
                    directionArray[i] = Neighbors[i].Direction;
                }
                currentDirection = DirectionUtility.ClosestDirection(currentDirection,directionArray);
            }

            GridNeighbor gn = Neighbors.Find(x => x.Line.IsVisible && x.Direction == currentDirection);
            if(gn.Line == null)
            {
                gn = Neighbors.Find(x => x.Line.IsVisible);
            }
            return gn.NeighborGrid.transform.position;
        }

        /// <summary>
        /// Matches by ID; a tile that isn't adjacent gives an empty GridNeighbor whose NeighborGrid
        /// is null.
        /// </summary>
        public GridNeighbor GetGridNeighborToGrid(Grid g)
        {
            foreach(GridNeighbor gridNeighbor in Neighbors)
            {
                if(gridNeighbor.NeighborGrid.ID == g.ID)
                {
                    return gridNeighbor;
                }
            }
            return new GridNeighbor();
        }

        /// <summary>
        /// Returns None when g is not a direct neighbour.
        /// </summary>
        public WarDirection GetDirectionToAnotherGrid(Grid g)
        {
            foreach (GridNeighbor gridNeighbor in Neighbors)
            {
                if (gridNeighbor.NeighborGrid.ID == g.ID)
                {
                    return gridNeighbor.Direction;
                }
            }
            return WarDirection.None;
        }
     
        /// <summary>
        /// Exact direction match only, with no snapping; returns an empty GridNeighbor when nothing
        /// matches.
        /// </summary>
        public GridNeighbor GetGridFromDirection(WarDirection currentDirection, WarDirection[] maskedDirection = null)
        {   
            List<WarDirection> directions = new List<WarDirection>();
            for (int i = 0; i < Neighbors.Count; i++)
            {
                if(currentDirection == Neighbors[i].Direction)
                {
                    return Neighbors[i];
                }
            }

            return new GridNeighbor();
        }

        /// <summary>
        /// Ring 1 is Normal neighbours, plus FlyingAndRangeOnly neighbours when the attacker
        /// CanAttackHidden. With an attack range of exactly 2, ring 2 adds Normal-road neighbours
        /// of Normal ring-1 tiles; any other range gives ring 1 only. Example: A links B by Normal
        /// and C by Flying, and B links D by Normal. A range-2 attacker that can attack hidden gets
        /// [B, C, D].
        /// </summary>
        public List<Grid> GetAttackableGrids(WarCharacter attacker, bool includeMid = false)
        {
            List<Grid> AttackableGrids = new List<Grid>();
            List<Grid> AttackableHiddenGrids = new List<Grid>();
            for (int i = 0; i < Neighbors.Count; i++)
            {
                if(Neighbors[i].Line.RoadStatus == ConnectionStatus.Normal)
                {
                    AttackableGrids.Add(Neighbors[i].NeighborGrid);
                }
                if(Neighbors[i].Line.RoadStatus ==ConnectionStatus.FlyingAndRangeOnly && attacker.CanAttackHidden())
                {
                    AttackableHiddenGrids.Add(Neighbors[i].NeighborGrid);
                }
            }
            //Second Layer
            if (attacker.GetAttackRange() == 2)
            {
                for (int i = 0; i < AttackableGrids.Count; i++)
                {
                    for (int j = 0; j < AttackableGrids[i].Neighbors.Count; j++)
                    {
                        if(AttackableGrids[i].Neighbors[j].Line.RoadStatus == ConnectionStatus.Normal)
                        { 
                                 // This tile itself is excluded from the second ring; includeMid
                                 // adds it once at the end.
                                 if (AttackableGrids[i].Neighbors[j].NeighborGrid.ID != ID &&
                                     AttackableGrids.Find(x => x.ID == AttackableGrids[i].Neighbors[j].NeighborGrid.ID) == null &&
                        AttackableHiddenGrids.Find(x => x.ID == AttackableGrids[i].Neighbors[j].NeighborGrid.ID) == null)
                        {
                            AttackableHiddenGrids.Add(AttackableGrids[i].Neighbors[j].NeighborGrid);
                        }
                        }
                    }
                }
            }
            // The order is Normal ring-1 tiles first, then flying and ring-2 tiles, then this tile
            // when includeMid is set.
            AttackableGrids.AddRange(AttackableHiddenGrids);

            if (includeMid)
            {
                AttackableGrids.Add(this);
            }
            return AttackableGrids;
        }
        
        /// <summary>
        /// Unlike GetAttackableGrids, this takes range as a number: FlyingAndRangeOnly neighbours
        /// and the second ring both need range &gt;= 2, and no range larger than 2 walks further
        /// than two rings. Duplicates are checked by reference, not by ID.
        /// </summary>
        public List<Grid> GetArcanaTargetableGrids(int range,bool includeMid = false)
        {
            List<Grid> AttackableGrids = new List<Grid>();
            List<Grid> AttackableHiddenGrids = new List<Grid>();
            for (int i = 0; i < Neighbors.Count; i++)
            {
                if (Neighbors[i].Line.RoadStatus == ConnectionStatus.Normal)
                {
                    AttackableGrids.Add(Neighbors[i].NeighborGrid);
                }
                if (Neighbors[i].Line.RoadStatus == ConnectionStatus.FlyingAndRangeOnly  && range >= 2)
                {
                    AttackableHiddenGrids.Add(Neighbors[i].NeighborGrid);
                }
            }
            //Second Layer
            if (range >= 2)
            {
                for (int i = 0; i < AttackableGrids.Count; i++)
                {
                    for (int j = 0; j < AttackableGrids[i].Neighbors.Count; j++)
                    {
                        if (AttackableGrids[i].Neighbors[j].Line.RoadStatus == ConnectionStatus.Normal)
                        {
                            if (!AttackableGrids.Contains(AttackableGrids[i].Neighbors[j].NeighborGrid))
                            {
                                if (!AttackableHiddenGrids.Contains(AttackableGrids[i].Neighbors[j].NeighborGrid))
                                {
                                    AttackableHiddenGrids.Add(AttackableGrids[i].Neighbors[j].NeighborGrid);
                                }
                            }
                        }
                    }
                }
            }
            AttackableGrids.AddRange(AttackableHiddenGrids);

            if (includeMid)
            {
                AttackableGrids.Add(this);
            }
            return AttackableGrids;
        }

   
        /// <summary>
        /// Breadth-first by layers: each pass expands only the previous layer and skips tiles
        /// already collected, by ID. Example: range 2 returns this tile, its neighbours, then
        /// theirs, and the centre is dropped unless includeCenter is set. Range 0 returns only the
        /// centre, or an empty list without it.
        /// </summary>
        public List<Grid> GetAllGridsWithinRange(int range,bool includeCenter = false,bool canSeeHidden = false)
        {
            List<Grid> allGrids = new List<Grid>();
            List<Grid> gridRangeAdder = new List<Grid>();
            List<Grid> gridToRun = new List<Grid>();

            gridToRun.Add(this);
            allGrids.Add(this);

            for(int j = 0; j < range;j++)
            {
                foreach(Grid gg in gridToRun)
                {
                    foreach(GridNeighbor gn in gg.Neighbors)
                    {
                        if (gn.Line.RoadStatus == ConnectionStatus.Normal || (gn.Line.RoadStatus == ConnectionStatus.FlyingAndRangeOnly && canSeeHidden))
                        {
                            if (!allGrids.Exists(x => x.ID == gn.NeighborGrid.ID) &&!gridRangeAdder.Exists(x => x.ID == gn.NeighborGrid.ID))
                            {
                                gridRangeAdder.Add(gn.NeighborGrid);
                            }
                        }
                    }
                }
                allGrids.AddRange(gridRangeAdder);
                gridToRun = gridRangeAdder;
                gridRangeAdder = new List<Grid>();
            }

            if (!includeCenter)
            {
                allGrids.Remove(this); 
            }
            return allGrids;
        }

        /// <summary>
        /// HeadGrid is the caster's tile and must be adjacent to this one; the direction from it to
        /// this tile fixes the line. The line starts at this tile and steps the same way until
        /// range tiles are collected or a link is missing. Range 3 gives this tile and the next two
        /// ahead, and range 0 gives an empty list. Road status and visibility are not checked.
        /// </summary>
        public List<Grid> GetLineArea(Grid HeadGrid,int range)
        {
            List<Grid> affectedGrid = new List<Grid>();
            if (HeadGrid == this) { return affectedGrid; }
            WarDirection casterFace = HeadGrid.GetDirectionToAnotherGrid(this);

            #region Input
            int count = 0;
            bool isEnd = false;
            HeadGrid = this;
            while (!isEnd && count < range)
            {
                affectedGrid.Add(HeadGrid);
                Grid g = HeadGrid.Neighbors.Find(x => x.Direction == casterFace).NeighborGrid;
                if (g == null) { isEnd = true; continue; }
                HeadGrid = g;
                count++;
            }
            #endregion

            return affectedGrid; 
        }

        public GridNeighbor FindNeighborToWalk(Grid g,bool canFly)
        {
            // && binds tighter than ||, so the link is accepted when it is Normal, or when it is
            // FlyingAndRangeOnly and canFly is set.
            return Neighbors.Find(x => x.NeighborGrid.ID == g.ID && (x.Line.RoadStatus == ConnectionStatus.Normal || x.Line.RoadStatus == ConnectionStatus.FlyingAndRangeOnly && canFly ));
        }

        /// <summary>
        /// Stops at the first slot that reports removing the character; returns false when no slot
        /// held it.
        /// </summary>
        public bool RemoveCharacter(WarCharacter character)
        {
            for(int i = 0; i < LocalGrid.Length; i++)
            {
                if(LocalGrid[i].RemoveCharacter(character))
                {
                    return true;
                }
            }
            return false;
        }

        public float GetModifier(WarCharacter wc)
        {
            return WarInfo.GridController.GetStatModifier(wc,this);
        }

        /// <summary>
        /// Marking creates the pooled cursor only once and reuses it on later calls. Each call
        /// recolours its sprites red for area of effect or white otherwise, keeping each renderer's
        /// alpha. Unmarking returns the cursor to the pool.
        /// </summary>
        public void MarkForAttack(bool isMarked, bool isInAOE = false)
        {
            if (isMarked)
            {

                if (GridTarget == null)
                {
                    GridTarget = BattlePoolingSystem.Instance.InstantiateAPS("WarCursor", transform.position, Quaternion.identity);
                    GridTarget.transform.SetParent(transform);
                    GridTarget.transform.rotation = transform.rotation;
                    // Parenting to the tile first lets the small local z offset keep the cursor
                    // just off the tile surface in the tile's own frame.
                    GridTarget.transform.localPosition = new Vector3(0, 0, -0.01f);
                    CalberixUtility.SetLayer(GridTarget, gameObject.layer);
                }

                SpriteRenderer[] renderers = GridTarget.GetComponentsInChildren<SpriteRenderer>();
                Color col = WarColorReference.Instance.Red;
                if (isInAOE)
                {
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        renderers[i].color = new Color(col.r, col.g, col.b, renderers[i].color.a);
                    }
                }
                else
                {
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        renderers[i].color = new Color(Color.white.r, Color.white.g, Color.white.b, renderers[i].color.a);
                    }
                }
            }
            else if (!isMarked && GridTarget != null)
            {
                BattlePoolingSystem.DestroyAPS(GridTarget, true);
                GridTarget = null;
            }
        }

        /// <summary>
        /// Only the tiles returned by GetAttackableGrids are touched, so clearing marks needs the
        /// same attacker and includeCenter as when they were set.
        /// </summary>
        public List<Grid> MarkGridsWithinRangeForAttack(WarCharacter attacker,bool isMarked, bool includeCenter = false,bool redColor = false)
        { 
            List<Grid> affectedGrids = GetAttackableGrids(attacker, includeCenter);            
            foreach(Grid g in affectedGrids)
            {
                g.MarkForAttack(isMarked,redColor);
            }
            return affectedGrids;
        }

        /// <summary>
        /// Uses plain range reach and always colours white; as with the other overload, unmarking
        /// must repeat the same range and flags.
        /// </summary>
        public List<Grid> MarkGridsWithinRangeForAttack(bool isMarked, int range, bool includeCenter, bool canSeeHidden)
        {
            List<Grid> affectedGrids = GetAllGridsWithinRange(range, includeCenter, canSeeHidden);
            foreach (Grid g in affectedGrids)
            {
                g.MarkForAttack(isMarked);
            }
            return affectedGrids;
        }

        public bool TryToAttack(WarCharacter attackingCharacter)
        {
            // Only checks whether any slot holds a character of another faction; nothing is
            // changed.
            return Array.Exists<GridLocalPosition>(LocalGrid, x => x.CharacterInside != null && x.CharacterInside.FactionType != attackingCharacter.FactionType);
        }
      
        /// <summary>
        /// Includes dead characters.
        /// </summary>
        public List<WarCharacter> GetCharacterInsideGrid()
        {
            List<WarCharacter> wcs = new List<WarCharacter>();
            for (int i = 0; i < LocalGrid.Length; i++)
            {
                if (LocalGrid[i].IsEmpty()) { continue; }  
                    wcs.Add(LocalGrid[i].CharacterInside);
            }
            return wcs;
        }

        /// <summary>
        /// Collects occupants not of the given faction, scanning slots in order and stopping at the
        /// first occupant of that faction. With slots [enemy, empty, ally], the result is [enemy].
        /// </summary>
        public List<WarCharacter> GetEnemyInsideGrid(WarFaction enemyof)
        {
            List<WarCharacter> wcs = new List<WarCharacter>();
            for (int i = 0; i < LocalGrid.Length; i++)
            {
                if (LocalGrid[i].IsEmpty()) { continue; }
                if (LocalGrid[i].CharacterInside.FactionType != enemyof)
                {
                    wcs.Add(LocalGrid[i].CharacterInside);
                }
                else
                {
                    break;
                }
            }
            return wcs;
        }

        public List<WarCharacter> GetAllAliveCharactersInside()
        {
            List<WarCharacter> wcs = new List<WarCharacter>();
            for (int i = 0; i < LocalGrid.Length; i++)
            {
                if (LocalGrid[i].IsEmpty()) { continue; }
                if (LocalGrid[i].CharacterInside.Health.Value > 0)
                {
                    wcs.Add(LocalGrid[i].CharacterInside);
                }
            }
            return wcs;
        }

        /// <summary>
        /// Keeps living occupants first and then removes the given faction; unlike
        /// GetEnemyInsideGrid there is no early stop.
        /// </summary>
        public List<WarCharacter> GetAllAliveEnemyInside(WarFaction enemyof)
        {
            List<WarCharacter> wcs = new List<WarCharacter>();
            for (int i = 0; i < LocalGrid.Length; i++)
            {
                if (LocalGrid[i].IsEmpty()) { continue; }
                if (LocalGrid[i].CharacterInside.Health.Value > 0)
                {
                    wcs.Add(LocalGrid[i].CharacterInside);
                }
            }
            wcs.RemoveAll(x => x.FactionType == enemyof);
            return wcs;
        }

        /// <summary>
        /// An empty tile counts as all dead and returns true.
        /// </summary>
        public bool IsAllCharacterInsideDead()
        {
            for (int i = 0; i < LocalGrid.Length; i++)
            {
                if (LocalGrid[i].IsEmpty()) { continue; }
                if (LocalGrid[i].CharacterInside.Health.Value > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Searches the surrounding tiles but not this one, and includes characters with no health
        /// left.
        /// </summary>
        public List<WarCharacter> GetAllEnemiesWithinRange(int range,bool canSeeHidden,WarFaction currentFaction)
        {
            List<Grid> gridWithinRange = GetAllGridsWithinRange(range,false,canSeeHidden);
            List<WarCharacter> wcs = new List<WarCharacter>();
            foreach (Grid g in gridWithinRange)
            {
                wcs.AddRange(g.GetCharacterInsideGrid());
            }
            wcs.RemoveAll(x => x.FactionType == currentFaction);
            return wcs;
        }

        /// <summary>
        /// Undoes the hiding done in Awake; SetNode is not called here.
        /// </summary>
        public void ActivateFromReserved()
        {
                isHidden = false;
                GetComponent<SpriteRenderer>().enabled = true;
                GetComponent<Collider>().enabled = true;
        }

        /// <summary>
        /// The tile is flanked from attackerGrid when no living occupant faces that tile. An empty
        /// tile counts as flanked.
        /// </summary>
        public bool CheckFlank(Grid attackerGrid)
        {
            List<WarCharacter> wcList = GetAllAliveCharactersInside();
            bool result = true;
            for (int i = 0; i < wcList.Count; i++)
            {
                if (wcList[i].IsCharacterFacingGrid(attackerGrid))
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds one pooled panel per living occupant. The index passed is the position in the
        /// living list, not the slot number. Calling it again without ClearSmallPanels adds
        /// duplicates.
        /// </summary>
        public void ShowSmallPanels()
        {
            GameObject cg;
            List<WarCharacter> wcs = GetAllAliveCharactersInside();
            for (int i = 0; i < wcs.Count; i++)
            {
                cg = WarPrefabs.Instance.InstantiateAndPutInParent(WarPrefabs.Instance.SmallPanelItem);
                ActiveSmallPanels.Add(cg);
                cg.transform.localScale = Vector3.one;
                cg.GetComponent<SmallCharacterPanel>().SetPanel(this, i, wcs[i]); 
            }
        }

        public void ClearSmallPanels()
        {
            for (int i = 0; i < ActiveSmallPanels.Count;i++)
            {
                BattlePoolingSystem.DestroyAPS(ActiveSmallPanels[i], true);
            }
            ActiveSmallPanels.Clear();
        }

        /// <summary>
        /// Fog is expressed through layers: a line on InvisibleWarObject is moved to
        /// OtherWarObject.
        /// </summary>
        public void UnfogConnections()
        {
            for(int i = 0; i < Neighbors.Count; i++)
            {

                if (Neighbors[i].Line.gameObject.layer == LayerMask.NameToLayer("InvisibleWarObject"))
                {
                    Neighbors[i].Line.gameObject.layer = LayerMask.NameToLayer("OtherWarObject");
                }
            }
        }

        /// <summary>
        /// Every link except the one just used returns to the invisible layer when its
        /// HideableByFog has no viewers in seeThis; links without that component stay visible.
        /// </summary>
        public void RefogConnections(GridNeighbor passed)
        {
            for (int i = 0; i < Neighbors.Count; i++)
            {
                if (Neighbors[i].Line == passed.Line) { continue; }
                HideableByFog hbf = Neighbors[i].Line.GetComponent<HideableByFog>();

                if (hbf != null && hbf.seeThis.Count == 0)
                {
                    if (Neighbors[i].Line.gameObject.layer == LayerMask.NameToLayer("OtherWarObject"))
                    {
                        Neighbors[i].Line.gameObject.layer = LayerMask.NameToLayer("InvisibleWarObject");
                    }
                }
            }
        }

        /// <summary>
        /// GridInitialDrawer is looked up on this object and its parents for each neighbour.
        /// </summary>
        public void DrawNeighbors()
        {
            foreach(GridNeighbor gridNeighbor in Neighbors)
            {
                GetComponentInParent<GridInitialDrawer>().DrawNeighborFromGrid(this,gridNeighbor);
            }
        }

        /// <summary>
        /// The new entry has no tile or Line yet, and the range and direction methods read Line for
        /// every neighbour, so it must be filled in before they run.
        /// </summary>
        public void AddNeighborSlot()
        {
            Neighbors.Add(new GridNeighbor());
        }

        public void RedrawConnections()
        {
            GetComponentInParent<GridInitialDrawer>().FlexibleNeighborRedraw(this);
        }

        /// <summary>
        /// The same rule as RefogConnections: fogged means a HideableByFog is present with an empty
        /// seeThis. A tile without the component is never fogged.
        /// </summary>
        public bool IsFogged()
        {
            HideableByFog hbf = GetComponent<HideableByFog>();
            return (hbf != null && hbf.seeThis.Count == 0);
        }
        #endregion
    }
}
