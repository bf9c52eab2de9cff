/*
 * Drives the turn decisions of computer-controlled characters in a grid war. InitBrain runs first:
 * it takes the four objective lists from a child AITarget and builds a distance map for each
 * objective. At the start of each turn, NewTurnBrain binds the acting character, its faction and
 * the constants set for its AI type. SetBasicDecision then scores arcana targets, attack targets
 * and reachable grids, and returns one command; the caller reads movePath, AttackDecision,
 * ArcanaDecision or RotationDecision to carry it out. The scoring methods share InTurnCharacter,
 * AIFaction, Constants and ParalyzeGrids, so none of them may run before NewTurnBrain.
 */
using Pathfinding.Serialization.JsonFx;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Calberix.War
{
    /// <summary>
    /// Registers itself as WarInfo.AIBrain while enabled. The objective lists and ParalyzeGrids are
    /// created in InitBrain, so InitBrain must run before the first NewTurnBrain.
    /// </summary>
    public class AIBrain : MonoBehaviour
    {
        /// <summary>
        /// Set by NewTurnBrain from the turn controller's played character. Every scoring method
        /// measures from this character's current grid.
        /// </summary>
        public WarCharacter InTurnCharacter;
        /// <summary>
        /// Copied from the character's faction. Decides which objective lists count as targets: a
        /// non-Ally AI weighs characters from the Ally lists as objectives to attack.
        /// </summary>
        public WarFaction AIFaction;
        /// <summary>
        /// Filled only when SetBasicDecision returns Move, and replaced by an empty list on each
        /// new turn. The list excludes the starting grid and ends at the destination.
        /// </summary>
        [HideInInspector]
        public List<Grid> movePath;

        #region on-play variables
        int[][] ConnectionMapMatrix;
        List<WarCharacter>[] AllCharacterPosition;
        /// <summary>
        /// Allows one Move command per turn. A chosen attack clears it, so the character may move
        /// again after attacking.
        /// </summary>
        private bool doneMovement = false;
        AITarget AI_Target;
        /// <summary>
        /// Grids reported through RegisterParalyzeGrid. A Special grid in this list is neither an
        /// end point nor a step in movement paths. InitBrain clears it; new turns do not.
        /// </summary>
        List<Grid> ParalyzeGrids;
        [HideInInspector]
        public List<ObjectiveAndProximities> AllyGridsToProtectProximities;
        [HideInInspector]
        public List<ObjectiveAndProximities> EnemyGridsToProtectProximities;

        // Character-based Objectives
        [HideInInspector]
        public List<ObjectiveAndProximities> AllyCharactersToProtectProximities;
        [HideInInspector]
        public List<ObjectiveAndProximities> EnemyCharactersToProtectProximities;

        private Dictionary<int, int[]> ProximitiesToTargetGrid;
        private Dictionary<double, int[]> ProximitiesToTargetCharacter = new Dictionary<double, int[]>();
        #endregion

        /// <summary>
        /// Looked up again each turn in NewTurnBrain by the acting character's AIType. All weights
        /// and ranges below come from it.
        /// </summary>
        private AIConstants Constants;
        [SerializeField] private List<AIConstantsPair> ConstantsPairs;

        /// <summary>
        /// Shown when a turn starts, and hidden when the decision is EndTurn or Defend, or when the
        /// component is disabled.
        /// </summary>
        [SerializeField] private GameObject WaitingText;

        private PathfindingSet gridWeight;

        private void OnEnable()
        {
            WarInfo.AIBrain = this;
        }

        private void OnDisable()
        {
            WarInfo.AIBrain = null;
            ResetBrain();
        }

        /// <summary>
        /// Must run before NewTurnBrain. GetComponentInChildren searches this GameObject and then
        /// its children.
        /// </summary>
        public void InitBrain()
        {
            AI_Target = GetComponentInChildren<AITarget>();

            AllyGridsToProtectProximities = AI_Target._AllyGridsToProtect;
            EnemyGridsToProtectProximities = AI_Target._EnemyGridsToProtect;
            AllyCharactersToProtectProximities = AI_Target._AllyCharactersToProtect;
            EnemyCharactersToProtectProximities = AI_Target._EnemyCharactersToProtect;
            
            ParalyzeGrids = new List<Grid>();

            // Runs after the list references are assigned, because it writes each entry's
            // Proximities in place.
            CreateProximityMaps();
        }

        void ResetBrain()
        {
            WaitingText.SetActive(false);
        }

        public void NewTurnBrain()
        {
            doneMovement = false;
            InTurnCharacter = WarInfo.TurnController.PlayedCharacter;
            AIFaction = InTurnCharacter.FactionType;
            movePath = new List<Grid>();
            // Selects the constants pair whose AIType matches the acting character. The whole turn
            // then uses those weights.
            Constants = ConstantsPairs.Find(x => x.AIType == InTurnCharacter.AIType).Constants;

            WaitingText.SetActive(true);
        }

        /// <summary>
        /// Computes all three candidate decisions up front. MovementDecision rolls a random choice,
        /// so every call can pick a different path. Priority order: Arcana when AP is full, at
        /// least 3 AC remain and an area with enemies exists; then Attack; then EndTurn at 0 AC;
        /// then a single Move; otherwise Defend. The caller calls again after each command until
        /// EndTurn or Defend.
        /// </summary>
        public WarCommand SetBasicDecision(WarCharacter warChar)
        {
            List<Grid> ownMovePath = MovementDecision();
            Grid ownArcana = ArcanaDecision();
            GridWeightPair ownAttackDecision = SelectAttackTarget();
            // Arcana is used only at full AP. For example, a character with 3 AC and full AP casts
            // even if an attack target also exists.
            if (InTurnCharacter.AP == InTurnCharacter.MaxAP && (InTurnCharacter.AC >= 3) && !(ownArcana == null))
                return WarCommand.Arcana;

            // An attack needs enough AC for the rising attack cost. It wins over moving when its
            // score reaches ATTACK_PRIORITY_WEIGHT, or when the chosen move is the empty path of
            // staying in place.
            if (InTurnCharacter.AC >= AttackCost() && ownAttackDecision != null)
            {
                if (ownAttackDecision.weight >= Constants.ATTACK_PRIORITY_WEIGHT ||
                    ownMovePath.Count == 0) //if attack is assured, OR if movement cannot be done, prioritize attack
                {
                    doneMovement = false;
                    return WarCommand.Attack;
                }
            }
            // Checked after arcana and attack, so 0 AC ends the turn only when neither of them
            // applied.
            if (InTurnCharacter.AC == 0)
            {
                WaitingText.SetActive(false);
                return WarCommand.EndTurn;
            }
            // The movement path is already computed, so a Move is offered once per turn until an
            // attack resets doneMovement.
            if (ownMovePath.Count > 0 && !doneMovement)
            {
                movePath = ownMovePath;
                doneMovement = true;
                return WarCommand.Move;
            }
            WaitingText.SetActive(false);
            return WarCommand.Defend;
        }

        /// <summary>
        /// Sorts the reachable grids by weight and picks among the top one to three. The cut-off is
        /// MOVE_MINIMUM_WEIGHT minus 3 per active objective. For example, a minimum of 10 with 2
        /// objectives gives 4; sorted weights 9, 6, 3 pass for two entries, so the choice is random
        /// between the first two. The start grid's entry is never removed, so index 0 always
        /// exists.
        /// </summary>
        private List<Grid> MovementDecision()
        {
            List<PathfindingSet> pathWeights = CountAllApproachableGridWeights();
            pathWeights = pathWeights.OrderByDescending(x => x.weight).ToList();
            int NumberOfWeigh = 0;
            int NumberOfAIObjectives = numberOfObjectives();

            // Numeric Calculation to find weigh group.
            if (pathWeights.Count > 2 && pathWeights[2].weight > Constants.MOVE_MINIMUM_WEIGHT - 3 * NumberOfAIObjectives)
                NumberOfWeigh = 3;
            else if (pathWeights.Count > 1 && pathWeights[1].weight > Constants.MOVE_MINIMUM_WEIGHT - 3 * NumberOfAIObjectives)
                NumberOfWeigh = 2;
            else if (pathWeights.Count == 1 && pathWeights[0].weight > Constants.MOVE_MINIMUM_WEIGHT - 3 * NumberOfAIObjectives)
                NumberOfWeigh = 1;
            else
                NumberOfWeigh = 0;

            // With 0 or 1 qualifying entries the best path is taken directly. Otherwise the choice
            // is a roulette over the qualifying weights: for weights 6 and 4, the sum is 10, a
            // roll below 6 picks the first (about 60%), and any other roll picks the second.
            if (NumberOfWeigh > 1)
            { //if not max weight, process random-based calculation using available weight content.
                float WeighSum = 0;
                for (int i = 0; i < NumberOfWeigh; i++)
                    WeighSum += pathWeights[i].weight;

                // Unity's float Random.Range can return WeighSum itself; that value falls to the
                // last candidate.
                float randomFloat = Random.Range(0, WeighSum);

                if (NumberOfWeigh == 2)
                {
                    if (randomFloat >= 0 && randomFloat < pathWeights[0].weight)
                        return pathWeights[0].path;
                    else
                        return pathWeights[1].path;
                }
                else
                {
                    if (randomFloat >= 0 && randomFloat < pathWeights[0].weight)
                        return pathWeights[0].path;
                    else if (randomFloat >= pathWeights[0].weight && randomFloat < (pathWeights[0].weight + pathWeights[1].weight))
                        return pathWeights[1].path;
                    else
                        return pathWeights[2].path;
                }
            }
            else
            {
                return pathWeights[0].path;
            }
        }

        /// <summary>
        /// Returns the facing chosen by scanning the visible neighbor directions for enemies; see
        /// WeighDirections.
        /// </summary>
        public WarDirection RotationDecision()
        {
            return WeighDirections();
        }

        /// <summary>
        /// Meant to follow an Attack command. With no enemy in reach, SelectAttackTarget returns
        /// null and reading grid throws.
        /// </summary>
        public Grid AttackDecision()
        {
            return SelectAttackTarget().grid;
        }

        /// <summary>
        /// Returns the best-scoring arcana centre grid, or null when no area around any candidate
        /// grid holds an enemy.
        /// </summary>
        public Grid ArcanaDecision()
        {
            return SelectArcanaTarget();
        }

        /// <summary>
        /// Counts enemies within the character's attack range from its current grid, including
        /// hidden ones only when the character can attack hidden.
        /// </summary>
        int NumberOfEnemyInRange()
        {
            List<WarCharacter> enemies = InTurnCharacter.CurrentGrid.ParentGrid.GetAllEnemiesWithinRange(InTurnCharacter.GetAttackRange(), InTurnCharacter.CanAttackHidden(), AIFaction);
            return enemies.Count;
        }

        /// <summary>
        /// Each grid within TargetRange is tried as a centre. Straight-line arcana uses a line area
        /// running from the caster's grid; other arcana use a radius area. Each area grid holding
        /// enemies adds ADDITIONALTARGETGRID, plus STACKINGTARGETCHAR once if it holds more than
        /// one enemy. Example: an area where two grids hold 1 enemy and one grid holds 2 scores
        /// 3×ADDITIONALTARGETGRID + STACKINGTARGETCHAR.
        /// </summary>
        Grid SelectArcanaTarget()
        {
            List<Grid> myGrids = InTurnCharacter.CurrentGrid.ParentGrid.GetAllGridsWithinRange(InTurnCharacter.Arcana.TargetRange,
                !InTurnCharacter.Arcana.StraightRangeOnly,
                InTurnCharacter.CanAttackHidden());

            List<Grid> grids;
            List<GridWeightPair> chosenGrids = new List<GridWeightPair>();

            float curWeight = 0;

            foreach (Grid milGrid in myGrids)
            {
                curWeight = 0;
                if (InTurnCharacter.Arcana.StraightRangeOnly)
                    grids = milGrid.GetLineArea(InTurnCharacter.CurrentGrid.ParentGrid, InTurnCharacter.Arcana.AreaRange);
                else
                    grids = milGrid.GetAllGridsWithinRange(InTurnCharacter.Arcana.AreaRange, true, true);

                foreach (Grid g in grids)
                {
                    if (g.GetEnemyInsideGrid(InTurnCharacter.FactionType).Count > 0)
                    {
                        curWeight += Constants.ADDITIONALTARGETGRID;
                        if (g.GetEnemyInsideGrid(InTurnCharacter.FactionType).Count > 1)
                            curWeight += Constants.STACKINGTARGETCHAR;
                    }
                }

                // Only centres with a positive score become candidates. On a tie, the stable sort
                // keeps the earliest grid in myGrids.
                if (curWeight > 0)
                    chosenGrids.Add(new GridWeightPair(milGrid, curWeight));
            }

            if (chosenGrids.Count > 0)
            {
                chosenGrids = chosenGrids.OrderByDescending(x => x.weight).ToList();
                return chosenGrids[0].grid;
            }
            return null;
        }

        /// <summary>
        /// Scores each attackable grid that contains enemies and returns the highest. Each grid
        /// starts at SINGLE_UNIT. Every enemy after the first adds MULTIPLE_UNITS. Protected ally
        /// characters add OBJECTIVE_CHARACTER when the AI is not Ally. A class modifier above or
        /// below 1 adds WINNING_CLASS or LOSING_CLASS. Returns null when no attackable grid holds
        /// an enemy.
        /// </summary>
        GridWeightPair SelectAttackTarget()
        {
            List<Grid> AttackableGrids = InTurnCharacter.CurrentGrid.ParentGrid.GetAttackableGrids(InTurnCharacter, false);
            AttackableGrids.RemoveAll(x => x.GetEnemyInsideGrid(InTurnCharacter.FactionType).Count == 0);

            List<GridWeightPair> chosenGrids = new List<GridWeightPair>();
            float curGW = 0;

            for (int i = 0; i < AttackableGrids.Count; i++)
            {
                curGW = 0;
                curGW += Constants.SINGLE_UNIT;

                List<WarCharacter> enemyHere = AttackableGrids[i].GetEnemyInsideGrid(InTurnCharacter.FactionType);
                for (int j = 0; j < enemyHere.Count; j++)
                {
                    if (j > 0)
                        curGW += Constants.MULTIPLE_UNITS;
                    if (AIFaction != WarFaction.Ally && AllyCharactersToProtectProximities.Find(x => x.WarChar == enemyHere[j]) != null)
                        curGW += Constants.OBJECTIVE_CHARACTER;

                    if (WarInfo.WarStrengthWeakness.GetModifier(InTurnCharacter.WarClass, enemyHere[j].WarClass) > 1)
                        curGW += Constants.WINNING_CLASS;
                    else if (WarInfo.WarStrengthWeakness.GetModifier(InTurnCharacter.WarClass, enemyHere[j].WarClass) < 1)
                        curGW += Constants.LOSING_CLASS;
                }

                // Archers never get the flank bonus. Bandits get it twice: a flanking Bandit adds
                // 2×FLANKING.
                if (InTurnCharacter.WarClass != WarClass.Archer)
                    if (AttackableGrids[i].CheckFlank(InTurnCharacter.CurrentGrid.ParentGrid))
                    {
                        curGW += Constants.FLANKING;
                        if (InTurnCharacter.WarClass == WarClass.Bandit)
                            curGW += Constants.FLANKING;
                    }

                // Adds IN_MAX_RANGE when the attacked grid is one of the current grid's direct
                // neighbors.
                if (InTurnCharacter.CurrentGrid.ParentGrid.Neighbors.Find(x => x.NeighborGrid.ID == AttackableGrids[i].ID).NeighborGrid != null)
                    curGW += Constants.IN_MAX_RANGE;

                chosenGrids.Add(new GridWeightPair(AttackableGrids[i], curGW));
            }
            if (chosenGrids.Count > 0)
            {
                chosenGrids = chosenGrids.OrderByDescending(x => x.weight).ToList();
                return chosenGrids[0];
            }
            return null;
        }

        /// <summary>
        /// A connection can be crossed only if its line is active, and it may enter a spawn point
        /// only if that spawn point belongs to the mover's faction. Air roads (FlyingAndRangeOnly)
        /// need a character that can move hidden; normal roads need nothing.
        /// </summary>
        bool checkValidPath(GridNeighbor gn)
        {
            return (gn.Line.isActiveAndEnabled &&
                (!gn.NeighborGrid.IsSpawnPoint || (gn.NeighborGrid.IsSpawnPoint && gn.NeighborGrid.SpawnPointOf == InTurnCharacter.FactionType)) &&
                (gn.Line.RoadStatus == ConnectionStatus.Default
                    || (gn.Line.RoadStatus == ConnectionStatus.FlyingAndRangeOnly && InTurnCharacter.CanMoveHidden())));
        }

        /// <summary>
        /// Expands breadth-first from the character's grid and keeps one PathfindingSet per
        /// reachable grid, holding the path, its AC cost and a weight. A neighbor is reached only
        /// if the accumulated cost stays within the remaining AC. The start entry is scored by
        /// CountStartGridWeight, with cost 0 and an empty path. All other entries are scored when
        /// they leave the queue.
        /// </summary>
        List<PathfindingSet> CountAllApproachableGridWeights()
        {
            List<PathfindingSet> allApproachableGrids = new List<PathfindingSet>();
            List<Grid> gridToProcess = new List<Grid>();
            List<Grid> gridsNext = new List<Grid>();

            allApproachableGrids.Add(new PathfindingSet(InTurnCharacter.CurrentGrid.ParentGrid, gridsNext, 0, CountStartGridWeight(InTurnCharacter.CurrentGrid.ParentGrid)));

            // The first ring uses each neighbor's plain move cost; the passive skills only change
            // costs further out.
            foreach (GridNeighbor n in InTurnCharacter.CurrentGrid.ParentGrid.Neighbors)
            {
                if (checkValidPath(n) && n.NeighborGrid.GetMoveCost() <= InTurnCharacter.AC)
                {
                    gridToProcess.Add(n.NeighborGrid);
                    List<Grid> childPath = new List<Grid>() { n.NeighborGrid };
                    int childCost = n.NeighborGrid.GetMoveCost();
                    allApproachableGrids.Add(new PathfindingSet(n.NeighborGrid, childPath, childCost));
                }
            }
            int loopGuard = 0;
            while (gridToProcess.Count > 0)
            {
                // The queue is first-in, first-out, so grids are visited in order of hop count,
                // not cost. Each grid has at most one entry, because a new entry is created only
                // when Find finds none.
                Grid curGrid = gridToProcess[0];
                PathfindingSet gridPath = allApproachableGrids.Find(x => x.grid.ID == curGrid.ID);
                int curCost = gridPath.moveACCost;
                List<Grid> prevGrids = gridPath.path;
                float curGW = 0;
                bool canMove = true;

                gridToProcess.Remove(curGrid);
                // Grids past MAX_DISTANCE are neither scored nor expanded; their entries stay in
                // the result with the unweighted value of -99.
                if (curCost > Constants.MAX_DISTANCE)
                {
                    continue;
                }

                List<WarCharacter> temp = curGrid.GetCharacterInsideGrid();

                // The first occupant decides the grid's side. Grids holding enemies are dropped
                // and not expanded, so paths never go through enemies. One ally adds ALLY_IN_GRID
                // and two allies add 1.5 times that. Three or more allies make the grid an invalid
                // end point.
                if (temp.Count > 0 && temp[0] != null)
                {
                    if (temp[0].FactionType != AIFaction)
                    {
                        allApproachableGrids.Remove(gridPath);
                        continue;
                    }
                    else if (temp.Count <= 2)
                    {
                        if (temp.Count >= 1)
                            curGW += Constants.ALLY_IN_GRID;
                        if (temp.Count == 2)
                            curGW += Constants.ALLY_IN_GRID * 0.5f;
                    }
                    else
                        canMove = false;
                }

                // A Special grid listed in ParalyzeGrids is dropped before it is expanded, so
                // paths also cannot go through it.
                if (curGrid.Type == GridTypeEnum.Special && ParalyzeGrids.Exists(x => x.ID == curGrid.ID))
                {
                    allApproachableGrids.Remove(gridPath);
                    continue;
                }
                else
                {
                    // Weight terms: AC spent × GRID_AC_DISTANCE, the grid's stat modifier, the
                    // characters nearby, and attackable enemies (only if the AC left after moving
                    // still covers an attack). Then objective distance, contested outposts, own
                    // outposts or bases (more when HP is at or below half), and a reducer if the
                    // path touches a Special grid.
                    if (canMove)
                    {
                        curGW += curCost * Constants.GRID_AC_DISTANCE;
                        curGW += curGrid.GetModifier(InTurnCharacter) * Constants.GRID_STAT_MODIFIER;

                        curGW += weighCharactersAroundGrid(curGrid);

                        if (curCost + AttackCost() <= InTurnCharacter.AC)
                            curGW += weighAttackableEnemy(curGrid, true);
                        curGW += weighGridToObjective(curGrid);


                        if (curGrid.Type == GridTypeEnum.Outpost)
                            if (curGrid.OutpostOwner != InTurnCharacter.FactionType)
                                curGW += Constants.OUTPOST_TO_CONTEST;

                        if (curGrid.Type == GridTypeEnum.Outpost || curGrid.Type == GridTypeEnum.Base)
                            if (curGrid.OutpostOwner == InTurnCharacter.FactionType)
                            {
                                curGW += Constants.BASE_GRID;
                                if (InTurnCharacter.Health.Value <= (InTurnCharacter.Health.MaxValue * 0.5f))
                                    curGW += Constants.RETREATING_TO_HEAL;
                            }

                        if (curGrid.Type == GridTypeEnum.Special || prevGrids.Find(x => x.Type == GridTypeEnum.Special) != null)
                            curGW += Constants.SPECIAL_GRID_PASSED_REDUCER;

                        gridPath.weight = curGW;
                        gridPath.weighted = true;
                    }
                    else
                        allApproachableGrids.Remove(gridPath);

                    foreach (GridNeighbor gn in curGrid.Neighbors)
                    {
                        if (checkValidPath(gn))
                        {
                            int gridMoveCost;
                            // Wayfarer lowers a neighbor's cost by 1 when more than 2 AC remain
                            // and the cost is above 1. For example, a cost of 3 becomes 2 with 4
                            // AC left. AirSupremacy makes every step cost 1.
                            if (InTurnCharacter.HasPassiveOfType(PassiveSkillType.Wayfarer) && InTurnCharacter.AC - curCost > 2 && gn.NeighborGrid.GetMoveCost() > 1)
                                gridMoveCost = gn.NeighborGrid.GetMoveCost() - 1;
                            else if (InTurnCharacter.HasPassiveOfType(PassiveSkillType.AirSupremacy))
                                gridMoveCost = 1;
                            else
                                gridMoveCost = gn.NeighborGrid.GetMoveCost();

                            if ((gridMoveCost + curCost <= InTurnCharacter.AC))
                            {
                                List<Grid> childPath = new List<Grid>();
                                childPath.AddRange(prevGrids);

                                PathfindingSet childGrid = allApproachableGrids.Find(x => x.grid.ID == gn.NeighborGrid.ID);

                                if (childGrid != null)
                                {
                                    // A cheaper route to a known tile swaps in the shorter cost.
                                    // The stored path becomes the parent path with the tile
                                    // appended, and the tile is not re-queued, so its weight and
                                    // its onward paths keep the old cost.
                                    if (childGrid.moveACCost > (gridMoveCost + curCost))
                                    {
                                        childPath.Add(gn.NeighborGrid);
                                        childGrid.path = childPath;
                                        childGrid.moveACCost = gridMoveCost + curCost;
                                    }
                                    continue;
                                }
                                else
                                {
                                    childPath.Add(gn.NeighborGrid);
                                    // Newly found grids are queued for scoring and expansion.
                                    // Existing entries take the cheaper-route branch above
                                    // instead.
                                    gridToProcess.Add(gn.NeighborGrid);
                                    allApproachableGrids.Add(new PathfindingSet(gn.NeighborGrid, childPath, curCost + gn.NeighborGrid.GetMoveCost()));
                                }
                            }
                        }
                    }
                    loopGuard++;
                }
            }
            return allApproachableGrids;
        }

        /// <summary>
        /// Adds a grid once per ID, so repeated reports of the same grid are ignored.
        /// </summary>
        public void RegisterParalyzeGrid(Grid g)
        {
            if (!ParalyzeGrids.Exists(x => x.ID == g.ID))
                ParalyzeGrids.Add(g);
        }

        /// <summary>
        /// Scores staying in place with the same terms as a moved-to grid, minus the AC-distance
        /// term and the Special-grid reducer. The ally term is occupant count × ALLY_IN_GRID, so
        /// two occupants give 2×, where a moved-to grid with two allies gets 1.5×. The first
        /// occupant is read without a count check, so the grid must contain at least one character.
        /// </summary>
        float CountStartGridWeight(Grid g)
        {
            float weight = 0;
            if (g.GetCharacterInsideGrid()[0] != null &&
                g.GetCharacterInsideGrid()[0].FactionType == AIFaction)
                if (g.GetCharacterInsideGrid().Count <= 2)
                    weight += g.GetCharacterInsideGrid().Count * Constants.ALLY_IN_GRID;

            weight += weighGridToObjective(g);
            weight += g.GetModifier(InTurnCharacter) * Constants.GRID_STAT_MODIFIER;
            weight += weighCharactersAroundGrid(g);

            if (AttackCost() <= InTurnCharacter.AC)
                weight += weighAttackableEnemy(g, true);

            if (g.Type == GridTypeEnum.Outpost)
                if (g.OutpostOwner != InTurnCharacter.FactionType)
                    weight += Constants.OUTPOST_TO_CONTEST;

            if (g.Type == GridTypeEnum.Outpost || g.Type == GridTypeEnum.Base)
                if (g.OutpostOwner == InTurnCharacter.FactionType)
                {
                    weight += Constants.BASE_GRID;
                    if (InTurnCharacter.Health.Value <= (InTurnCharacter.Health.MaxValue * 0.5f))
                        weight += Constants.RETREATING_TO_HEAL;
                }

            return weight;
        }

        /// <summary>
        /// Counts the objectives that lower the movement cut-off. Enemy1-offensive and
        /// Ally-defensive use the Ally lists; the reverse pairings use the Enemy lists. Any other
        /// faction or category returns 0.
        /// </summary>
        private int numberOfObjectives()
        {
            if ((AIFaction == WarFaction.Enemy1 && Constants.AI_CATEGORY == AIConstants.AICategory.Offensive)
                || (AIFaction == WarFaction.Ally && Constants.AI_CATEGORY == AIConstants.AICategory.Defensive))
                return AllyGridsToProtectProximities.Count +
                        AllyCharactersToProtectProximities.Count;
            else if ((AIFaction == WarFaction.Enemy1 && Constants.AI_CATEGORY == AIConstants.AICategory.Defensive)
                || (AIFaction == WarFaction.Ally && Constants.AI_CATEGORY == AIConstants.AICategory.Offensive))
                return EnemyGridsToProtectProximities.Count +
                        EnemyCharactersToProtectProximities.Count;
            return 0;
        }

        /// <summary>
        /// Adds DISTANCE_TO_OBJECTIVE × the grid's entry in each chosen objective's proximity map.
        /// For example, a grid 5 cost units from an objective, with a constant of -2, gains -10.
        /// The objective grid itself also gains that objective's SpecificGridBonus; character
        /// objectives have no such bonus. Grids the map never reached read -1.
        /// </summary>
        float weighGridToObjective(Grid g)
        {
            float curGW = 0;

            // Any faction other than Ally takes this branch: offensive targets the Ally lists,
            // defensive guards the Enemy lists.
            if (AIFaction != WarFaction.Ally)
            {
                if (Constants.AI_CATEGORY == AIConstants.AICategory.Offensive)
                {
                    for (int i = 0; i < AllyGridsToProtectProximities.Count; i++)
                    {
                        curGW += Constants.DISTANCE_TO_OBJECTIVE * AllyGridsToProtectProximities[i].Proximities[g.ID];
                        // For the target grid.
                        if (g.ID == AllyGridsToProtectProximities[i].TargetGrid.ID)
                            curGW += AllyGridsToProtectProximities[i].SpecificGridBonus;
                    }

                    for (int i = 0; i < AllyCharactersToProtectProximities.Count; i++)
                        curGW += Constants.DISTANCE_TO_OBJECTIVE * AllyCharactersToProtectProximities[i].Proximities[g.ID];
                }
                else if (Constants.AI_CATEGORY == AIConstants.AICategory.Defensive)
                {
                    for (int i = 0; i < EnemyGridsToProtectProximities.Count; i++)
                    {
                        curGW += Constants.DISTANCE_TO_OBJECTIVE * EnemyGridsToProtectProximities[i].Proximities[g.ID];

                        // For the target grid.
                        if (g.ID == EnemyGridsToProtectProximities[i].TargetGrid.ID)
                            curGW += EnemyGridsToProtectProximities[i].SpecificGridBonus;
                    }

                    for (int i = 0; i < EnemyCharactersToProtectProximities.Count; i++)
                        curGW += Constants.DISTANCE_TO_OBJECTIVE * EnemyCharactersToProtectProximities[i].Proximities[g.ID];
                }
            }

            else if (AIFaction == WarFaction.Ally)
            {
                if (Constants.AI_CATEGORY == AIConstants.AICategory.Offensive)
                {
                    for (int i = 0; i < EnemyGridsToProtectProximities.Count; i++)
                    {
                        curGW += Constants.DISTANCE_TO_OBJECTIVE * EnemyGridsToProtectProximities[i].Proximities[g.ID];
                        if (g.ID == EnemyGridsToProtectProximities[i].TargetGrid.ID)
                            curGW += EnemyGridsToProtectProximities[i].SpecificGridBonus;
                    }

                    for (int i = 0; i < EnemyCharactersToProtectProximities.Count; i++)
                        curGW += Constants.DISTANCE_TO_OBJECTIVE * EnemyCharactersToProtectProximities[i].Proximities[g.ID];
                }
                else if (Constants.AI_CATEGORY == AIConstants.AICategory.Defensive)
                {
                    for (int i = 0; i < AllyGridsToProtectProximities.Count; i++)
                    {
                        curGW += Constants.DISTANCE_TO_OBJECTIVE * AllyGridsToProtectProximities[i].Proximities[g.ID];
                        // For the target grid.
                        if (g.ID == AllyGridsToProtectProximities[i].TargetGrid.ID)
                            curGW += AllyGridsToProtectProximities[i].SpecificGridBonus;
                    }

                    for (int i = 0; i < AllyCharactersToProtectProximities.Count; i++)
                        curGW += Constants.DISTANCE_TO_OBJECTIVE * AllyCharactersToProtectProximities[i].Proximities[g.ID];
                }
            }

            return curGW;
        }

        /// <summary>
        /// Looks at the rings around g, out to SENSE_RANGE - 1 steps; for example, SENSE_RANGE 4
        /// scans three rings. Air-road neighbors enter the scan only for characters that can move
        /// hidden. Otherwise an air road adds AIR_ROAD_SNIPE for hidden attackers, or adds a
        /// penalty for each enemy behind the road who can attack hidden.
        /// </summary>
        float weighCharactersAroundGrid(Grid g)
        {
            List<Grid> alreadyProcessed = new List<Grid>();
            List<Grid> gridsToProcess = new List<Grid>();
            List<Grid> gridsToProgress = new List<Grid>();
            float curGW = 0;
            int numberOfEnemies = 0;
            foreach (GridNeighbor gn in g.Neighbors)
            {
                if (gn.Line.RoadStatus == ConnectionStatus.Default)
                    gridsToProgress.Add(gn.NeighborGrid);
                else if (gn.Line.RoadStatus == ConnectionStatus.FlyingAndRangeOnly)
                {
                    if (InTurnCharacter.CanMoveHidden())
                        gridsToProgress.Add(gn.NeighborGrid);
                    else
                    {
                        if (InTurnCharacter.CanAttackHidden())
                        {
                            curGW += Constants.AIR_ROAD_SNIPE;
                        }
                        else
                            foreach (WarCharacter wc in gn.NeighborGrid.GetEnemyInsideGrid(InTurnCharacter.FactionType))
                            {
                                if (wc.CanAttackHidden())
                                {
                                    curGW += Constants.ATTACK_ENABLE_ENEMIES;
                                    if (WarInfo.WarStrengthWeakness.GetModifier(InTurnCharacter.WarClass, wc.WarClass) < 1)
                                        curGW += Constants.ATTACK_ENABLE_STRONG;
                                }
                            }
                    }
                }
            }
            // At ring 1, every enemy grid after the first adds FLANKING_ENEMIES; for example,
            // three adjacent enemy grids add it twice. Each enemy grid at any ring is scored by
            // weighNearbyEnemy. Allied grids within two rings add ALLY_AROUND per occupant.
            for (int i = 1; i < Constants.SENSE_RANGE; i++)
            {
                foreach (Grid pWg in gridsToProgress)
                {
                    List<WarCharacter> alWgcar = pWg.GetCharacterInsideGrid();

                    if (alWgcar.Count > 0)
                    {
                        if (alWgcar[0].FactionType != InTurnCharacter.FactionType)
                        {
                            if (i == 1)
                            {
                                numberOfEnemies += 1;
                                if (numberOfEnemies >= 2)
                                    curGW += Constants.FLANKING_ENEMIES;
                            }
                            curGW += weighNearbyEnemy(alWgcar, i, g);
                        }
                        else if (i <= 2)
                            curGW += Constants.ALLY_AROUND * alWgcar.Count;
                    }

                    // The next ring is built from unvisited neighbors reached through crossable
                    // connections. Enemy grids are expanded too, so the scan sees past them.
                    foreach (GridNeighbor gn in pWg.Neighbors)
                    {
                        if (!alreadyProcessed.Exists(x => x.ID == gn.NeighborGrid.ID) &&
                            !gridsToProcess.Exists(x => x.ID == gn.NeighborGrid.ID) &&
                            checkValidPath(gn))
                            gridsToProcess.Add(gn.NeighborGrid);
                    }
                }
                alreadyProcessed.AddRange(gridsToProgress);
                gridsToProgress = gridsToProcess;
                gridsToProcess = new List<Grid>();
            }
            return curGW;
        }

        /// <summary>
        /// Each enemy adds NEARBY_ENEMY_BASE + NEARBY_ENEMY_REDUCER × ring; for example, at ring 2
        /// that is BASE + 2×REDUCER. An enemy whose attackable grids include curGrid adds
        /// ATTACK_ENABLE_ENEMIES, and more if its class beats this character's. Class advantage or
        /// disadvantage adds a bonus scaled down by ring distance.
        /// </summary>
        float weighNearbyEnemy(List<WarCharacter> enemies, int rangeFromGrid, Grid curGrid)
        {
            float curGW = 0;
            foreach (WarCharacter wc in enemies)
            {
                curGW += Constants.NEARBY_ENEMY_BASE + (Constants.NEARBY_ENEMY_REDUCER * rangeFromGrid);
                if (wc.CurrentGrid.ParentGrid.GetAttackableGrids(wc, false).Find(x => x.ID == curGrid.ID) != null)
                {
                    curGW += Constants.ATTACK_ENABLE_ENEMIES;
                    if (WarInfo.WarStrengthWeakness.GetModifier(InTurnCharacter.WarClass, wc.WarClass) < 1)
                        curGW += Constants.ATTACK_ENABLE_STRONG;
                }
                if (WarInfo.WarStrengthWeakness.GetModifier(InTurnCharacter.WarClass, wc.WarClass) < 1)
                    curGW += Constants.NEARBY_STRONG_ENEMY_BONUS - (Constants.NEARBY_STRONG_ENEMY_BONUS * (rangeFromGrid / (Constants.SENSE_RANGE + 1)));
                if (WarInfo.WarStrengthWeakness.GetModifier(InTurnCharacter.WarClass, wc.WarClass) > 1)
                    curGW += Constants.NEARBY_WEAK_ENEMY_BONUS - (Constants.NEARBY_WEAK_ENEMY_BONUS * (rangeFromGrid / (Constants.SENSE_RANGE + 1)));
            }
            return curGW;
        }

        /// <summary>
        /// Adds a score for each attackable grid from curGrid that holds enemies. Melee characters
        /// get ENEMY_IN_ATTACKABLE_GRID. Ranged characters get double that in two cases: across an
        /// air road, or beyond an adjacent grid when no enemy stands in a connecting neighbor. In
        /// the second case an ally between them adds BEHIND_FRONTLINE.
        /// </summary>
        float weighAttackableEnemy(Grid curGrid, bool haveAttackAC)
        {
            float curGW = 0;
            List<Grid> attackableGrids = curGrid.GetAttackableGrids(InTurnCharacter, false);
            for (int i = 0; i < attackableGrids.Count; i++)
            {

                List<WarCharacter> enemies = attackableGrids[i].GetEnemyInsideGrid(InTurnCharacter.FactionType);

                if (enemies.Count == 0)
                    continue;
                GridNeighbor ng = curGrid.GetGridNeighborToGrid(attackableGrids[i]);
                if (InTurnCharacter.GetAttackRange() > 1)
                {
                    // A null NeighborGrid means the target grid is not adjacent. The loop then
                    // looks for neighbors of curGrid that link onward to the target and stops at
                    // the first one holding enemies.
                    if (ng.NeighborGrid == null)
                    {
                        bool hasEnemies = false, hasAllies = false;
                        for (int j = 0; j < curGrid.Neighbors.Count && !hasEnemies; j++)
                        {
                            GridNeighbor gnPrev = curGrid.Neighbors[j];
                            GridNeighbor gnNext = gnPrev.NeighborGrid.GetGridNeighborToGrid(attackableGrids[i]);
                            if (gnNext.NeighborGrid != null)
                            {
                                GridNeighbor gn = curGrid.Neighbors[j];
                                List<WarCharacter> alWarChar = gn.NeighborGrid.GetCharacterInsideGrid();
                                if (alWarChar.Count > 0)
                                {
                                    if (alWarChar[0].FactionType != InTurnCharacter.FactionType)
                                        hasEnemies = true;
                                    else
                                        hasAllies = true;
                                }
                            }
                        }
                        if (!hasEnemies)
                        {
                            curGW += Constants.ENEMY_IN_ATTACKABLE_GRID * 2;
                            if (hasAllies)
                                curGW += Constants.BEHIND_FRONTLINE;
                        }
                    }
                    else if (ng.Line.RoadStatus == ConnectionStatus.FlyingAndRangeOnly)
                        curGW += Constants.ENEMY_IN_ATTACKABLE_GRID * 2;
                }
                else
                    curGW += Constants.ENEMY_IN_ATTACKABLE_GRID;

                if (enemies.Count > 1)
                    curGW += Constants.MULTIPLE_ENEMY_IN_ATTACKABLE_GRID * (enemies.Count - 1);
                bool doesNotExposeArcher = true;

                // Each enemy can add the objective, class and low-HP (below 40%) bonuses. If a
                // non-Archer finds an enemy facing its current grid, the loop stops, so later
                // enemies in that grid score nothing and ENEMY_TO_FLANK is withheld.
                foreach (WarCharacter enemy in enemies)
                {
                    if (AIFaction != WarFaction.Ally && AllyCharactersToProtectProximities.Find(x => x.WarChar.HashUniqueID == enemy.HashUniqueID) != null)
                        curGW += Constants.OBJECTIVE_CHARACTER;
                    if (WarInfo.WarStrengthWeakness.GetModifier(InTurnCharacter.WarClass, enemy.WarClass) > 1)
                        curGW += Constants.WEAK_ENEMY_IN_ATTACKABLE_GRID;
                    else if (WarInfo.WarStrengthWeakness.GetModifier(InTurnCharacter.WarClass, enemy.WarClass) < 1)
                        curGW += Constants.STRONG_ENEMY_IN_ATTACKABLE_GRID;

                    if (enemy.Health.Value < (enemy.Health.MaxValue * 0.4f))
                        curGW += Constants.LOW_HP_IN_ATTACKABLE_GRID;

                    if (attackableGrids[i].GetGridFromDirection(enemy.SeeDirection, null).NeighborGrid == InTurnCharacter.CurrentGrid.ParentGrid)
                        if (InTurnCharacter.WarClass != WarClass.Archer)
                        {
                            doesNotExposeArcher = false;
                            break;
                        }
                }

                if (doesNotExposeArcher)
                    curGW += Constants.ENEMY_TO_FLANK;
            }
            return curGW;
        }

        /// <summary>
        /// Builds one proximity map per objective from its grid, or from the grid its character
        /// currently stands on. All maps here are built in grid mode, so character objectives do
        /// not get the extra 3 that the updating overloads add.
        /// </summary>
        public void CreateProximityMaps()
        {
            for (int i = 0; i < AllyGridsToProtectProximities.Count; i++)
            {
                AllyGridsToProtectProximities[i].InitObjective(false);
                AllyGridsToProtectProximities[i].Proximities =
                    CreateProximityMap(AllyGridsToProtectProximities[i].TargetGrid, true);
            }

            for (int i = 0; i < EnemyGridsToProtectProximities.Count; i++)
            {
                EnemyGridsToProtectProximities[i].InitObjective(false);
                EnemyGridsToProtectProximities[i].Proximities =
                    CreateProximityMap(EnemyGridsToProtectProximities[i].TargetGrid, true);
            }

            // Character
            for (int i = 0; i < AllyCharactersToProtectProximities.Count; i++)
            {
                AllyCharactersToProtectProximities[i].InitObjective(true);
                AllyCharactersToProtectProximities[i].Proximities =
                    CreateProximityMap(AllyCharactersToProtectProximities[i].WarChar.CurrentGrid.ParentGrid, true);
            }

            for (int i = 0; i < EnemyCharactersToProtectProximities.Count; i++)
            {
                EnemyCharactersToProtectProximities[i].InitObjective(true);
                EnemyCharactersToProtectProximities[i].Proximities =
                    CreateProximityMap(EnemyCharactersToProtectProximities[i].WarChar.CurrentGrid.ParentGrid, true);
            }
        }

        /// <summary>
        /// Relies on ProximitiesToTargetCharacter, which is never filled in this class.
        /// </summary>
        public void UpdateCharacterProximityMap(WarCharacter targetChar)
        {
            if (ProximitiesToTargetCharacter.ContainsKey(targetChar.HashUniqueID))
                ProximitiesToTargetCharacter[targetChar.HashUniqueID] = CreateProximityMap(targetChar.CurrentGrid.ParentGrid, false);
        }

        /// <summary>
        /// Rebuilds the map of the first matching objective character, found by HashUniqueID, after
        /// that character moves. Any faction other than Ally searches the Enemy list. The rebuild
        /// uses character mode, so the target grid gets +3.
        /// </summary>
        public void UpdateCharacterProximityMap(WarCharacter targetChar, WarFaction faction)
        {
            bool hasUpdated = false;
            if (faction == WarFaction.Ally)
            {
                for (int i = 0; i < AllyCharactersToProtectProximities.Count && !hasUpdated; i++)
                    if (AllyCharactersToProtectProximities[i].WarChar.HashUniqueID == targetChar.HashUniqueID)
                    {
                        hasUpdated = true;
                        AllyCharactersToProtectProximities[i].Proximities = CreateProximityMap(targetChar.CurrentGrid.ParentGrid, false);
                    }
            }
            else
            {
                for (int i = 0; i < EnemyCharactersToProtectProximities.Count && !hasUpdated; i++)
                    if (EnemyCharactersToProtectProximities[i].WarChar.HashUniqueID == targetChar.HashUniqueID)
                    {
                        hasUpdated = true;
                        EnemyCharactersToProtectProximities[i].Proximities = CreateProximityMap(targetChar.CurrentGrid.ParentGrid, false);
                    }
            }
        }

        /// <summary>
        /// The array is sized by the largest grid ID + 1 and filled with -1 for grids not yet
        /// reached. The breadth-first search starts at the target. When a grid leaves the queue,
        /// its own move cost is added to its value, and newly found neighbors copy the result.
        /// Example: target cost 1, neighbor A cost 2, A's neighbor B cost 1 gives 1, 3 and 4. The
        /// order is set by hop count, not the cheapest route. Inactive lines block the search.
        /// </summary>
        int[] CreateProximityMap(Grid targetGrid, bool targetIsGrid)
        {
            int maximumID = WarInfo.GridController.GetGrids().OrderByDescending(x => x.ID).ToList()[0].ID + 1;
            int[] proximities = new int[maximumID];
            // Creating proximity weights
            for (int j = 0; j < proximities.Length; j++)
                proximities[j] = -1;

            List<Grid> gridsProcessed = new List<Grid>();
            gridsProcessed.Add(targetGrid);
            proximities[targetGrid.ID] = 0;

            // BFS algorithm to assign proximity weight.
            while (gridsProcessed.Count > 0)
            {
                Grid current = gridsProcessed[0];
                proximities[current.ID] += current.GetMoveCost();

                for (int i = 0; i < current.Neighbors.Count; i++)
                {
                    if (!current.Neighbors[i].Line.isActiveAndEnabled)
                        continue;
                    if (proximities[current.Neighbors[i].NeighborGrid.ID] < 0)
                    {
                        proximities[current.Neighbors[i].NeighborGrid.ID] = proximities[current.ID];
                        gridsProcessed.Add(current.Neighbors[i].NeighborGrid);
                    }
                }
                gridsProcessed.Remove(current);
            }
            
            // Check if target is tile or character, if character, count range.
            if (!targetIsGrid)
                proximities[targetGrid.ID] += 3;

            return proximities;
        }

        int CountDistanceToCharacter(WarCharacter targetCharacter)
        {
            return CountDistanceToGrid(targetCharacter.CurrentGrid.ParentGrid);
        }

        int CountDistanceToGrid(Grid targetGrid)
        {
            return 0;
        }

        int CountDistanceToOffenseObjective()
        {
            return 0;
        }

        /// <summary>
        /// Each attack already made this turn raises the cost by 1: the first attack costs 2, the
        /// second 3.
        /// </summary>
        int AttackCost()
        {
            return 2 + WarInfo.TurnController.CurrentTurnState.nAttackDone;
        }

        /// <summary>
        /// One candidate end point. weight -99 together with weighted false marks an entry that has
        /// not been scored.
        /// </summary>
        class PathfindingSet
        {
            public Grid grid;
            public List<Grid> path;
            public int moveACCost;
            public float weight = -99;
            public bool weighted = false;

            public PathfindingSet(Grid _grid, List<Grid> _path, int cost, float _weight)
            {
                grid = _grid;
                path = _path;
                moveACCost = cost;
                weight = _weight;
                weighted = true;
            }

            public PathfindingSet(Grid _grid, List<Grid> _path, int cost)
            {
                grid = _grid;
                path = _path;
                moveACCost = cost;
                weight = -99;
                weighted = false;
            }
        }

        /// <summary>
        /// Pairs a facing direction with its enemy-sighting score for sorting in WeighDirections.
        /// </summary>
        class DirectionSelection
        {
            public WarDirection direction;
            public float weight;

            public DirectionSelection(WarDirection _dir, float _weight)
            {
                direction = _dir;
                weight = _weight;
            }
        }

        /// <summary>
        /// Pairs a target grid with its score. Arcana and attack selection sort these and take the
        /// first.
        /// </summary>
        class GridWeightPair
        {
            public Grid grid;
            public float weight;

            public GridWeightPair(Grid _grid, float _weight)
            {
                grid = _grid;
                weight = _weight;
            }
        }

        /// <summary>
        /// Scores each neighbor direction the character can see along. An enemy found at ring i
        /// sets the score to 4 - i (ring 1 gives 3, ring 3 gives 1), and the search stops at the
        /// first ring with a positive score. Directions are sorted by score. The result is the
        /// first of the top two that no other character on the same grid already faces; failing
        /// that, the third, or else the top one. At least one visible neighbor is required.
        /// </summary>
        WarDirection WeighDirections()
        {
            List<Grid> visibleGrids = new List<Grid>();
            List<Grid> currentGrid = new List<Grid>();
            List<Grid> nextGrid = new List<Grid>();
            float foundPoint = 0;
            List<DirectionSelection> directionDecision = new List<DirectionSelection>();
            WarDirection usedDirection = WarDirection.None;

            visibleGrids.Add(InTurnCharacter.CurrentGrid.ParentGrid);
            foreach (GridNeighbor gn_Group in InTurnCharacter.CurrentGrid.ParentGrid.Neighbors)
            {
                if (!gn_Group.Line.IsVisibleToCharacter(InTurnCharacter))
                    continue;

                usedDirection = gn_Group.Direction;
                foundPoint = 0;
                currentGrid.Add(gn_Group.NeighborGrid);
                for (int i = 1; i < Constants.SENSE_RANGE; i++)
                {
                    foreach (Grid g in currentGrid)
                    {
                        if (g.GetCharacterInsideGrid().Count > 0)
                        {
                            if (g.GetCharacterInsideGrid()[0].FactionType != InTurnCharacter.FactionType)
                                foundPoint = 4 - i;
                            else
                            {
                                if (foundPoint < -1 * (3 - i))
                                    foundPoint = -1 * (3 - i);
                            }
                        }
                        visibleGrids.Add(g);

                        if (foundPoint <= 0 && i + 1 < Constants.SENSE_RANGE)
                        {
                            foreach (GridNeighbor gnOuter in gn_Group.NeighborGrid.Neighbors)
                            {
                                if (!gnOuter.Line.isActiveAndEnabled)
                                    continue;

                                if (!currentGrid.Exists(x => x.ID == gnOuter.NeighborGrid.ID) &&
                                    !nextGrid.Exists(x => x.ID == gnOuter.NeighborGrid.ID) &&
                                    !visibleGrids.Exists(x => x.ID == gnOuter.NeighborGrid.ID))
                                    nextGrid.Add(gnOuter.NeighborGrid);
                            }
                        }
                    }
                    if (foundPoint > 0)
                        break;
                    currentGrid = nextGrid;
                    nextGrid = new List<Grid>();
                }

                currentGrid.Clear();
                nextGrid.Clear();

                directionDecision.Add(new DirectionSelection(usedDirection, foundPoint));
            }

            directionDecision = directionDecision.OrderByDescending(x => x.weight).ToList();

            List<WarCharacter> decidedGrids = InTurnCharacter.CurrentGrid.ParentGrid.GetCharacterInsideGrid();
            decidedGrids.Remove(InTurnCharacter);

            if (directionDecision.Count > 1)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (decidedGrids.Find(x => x.SeeDirection == directionDecision[i].direction) == null)
                        return directionDecision[i].direction;
                }
            }
            if (directionDecision.Count > 2)
                return directionDecision[2].direction;
            return directionDecision[0].direction;
        }

        /// <summary>
        /// Resolves an objective by its ID: the war character with that unique ID, or the grid
        /// whose ID is the parsed number. int.Parse throws on a non-numeric ID. The map is built in
        /// character mode (+3 on the target grid) and copied into a new array.
        /// </summary>
        void InitObjectiveProximity(ObjectiveAndProximities obj, bool isCharacter)
        {
            if (isCharacter)
            {
                obj.WarChar = WarInfo.WarParticipant.getWarCharacterFromUniqueID(obj.ID);
                int[] p = CreateProximityMap(obj.WarChar.CurrentGrid.ParentGrid, false);
                obj.Proximities = new int[p.Length];
                for (int i = 0; i < p.Length; i++)
                    obj.Proximities[i] = p[i];
            }
            else
            {
                obj.TargetGrid = WarInfo.GridController.GetGrid(int.Parse(obj.ID));
                int[] p = CreateProximityMap(obj.TargetGrid, false);
                obj.Proximities = new int[p.Length];
                for (int i = 0; i < p.Length; i++)
                    obj.Proximities[i] = p[i];
            }
        }
    }
}
