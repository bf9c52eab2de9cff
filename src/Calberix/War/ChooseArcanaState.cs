/*
 * Lets the acting character choose where its arcana lands on the battle grid, by stick input or by
 * an AI decision. StartState gathers and marks the grids within the arcana's target range, builds
 * the first area of effect around the caster's own grid and shows the ally or enemy info panel.
 * For a non-controllable character it starts a coroutine that asks the AI for a grid instead of
 * reading input. UpdateState turns stick flicks into one of eight directions and moves the
 * selected centre; each successful move rebuilds GridsInAOE and GridsWithEnemy through
 * ReMarkAllGridInArea. Confirm, or the AI path, spends the arcana command cost, turns the caster
 * and hands caster, centre, targets and area to ExecuteArcanaState, while Cancel unmarks
 * everything and returns to the command state.
 */
using Calberix.GameSettings;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War
{
    public class ChooseArcanaState : WarState
    {

        /// <summary>
        /// Only one of the two panels is shown, picked by the caster's faction in StartState;
        /// EndState hides both, so the state never has to remember which one is open.
        /// </summary>
        [SerializeField] ArcanaInfoPanel AllyInfoPanel;
        [SerializeField] ArcanaInfoPanel EnemyInfoPanel;

        /// <summary>
        /// Latch for the stick: an accepted flick clears it, and it is set again only after both
        /// axes read zero, so a held direction moves the selection one grid rather than once per
        /// frame; while it is cleared, Cancel and Confirm are ignored too.
        /// </summary>
        private bool _AcceptInput;

        private WarCharacter _currentCharacter;
        /// <summary>
        /// Starts as the parent of the caster's grid and afterwards holds the selected centre of
        /// the area; it becomes CenterAOE in the execute state.
        /// </summary>
        private Grid _currentGrid;
        private WarArcana ArcanaInUse;


        /// <summary>
        /// Filled once in StartState and fixed for the rest of the state; the selection can only
        /// rest on grids in this list, and it decides whether a grid leaving the area returns to
        /// the range highlight or to plain.
        /// </summary>
        private List<Grid> TargetableGrids;
        /// <summary>
        /// Rebuilt on every selection change; on confirm the execute state receives this same list
        /// object.
        /// </summary>
        private List<Grid> GridsInAOE;
        /// <summary>
        /// Grids of the current area that hold at least one character opposing the caster's
        /// faction; Confirm is refused while it is empty unless the arcana targets friendlies.
        /// </summary>
        private List<Grid> GridsWithEnemy;
        /// <summary>
        /// Probe moved by FlickAndSearch one step past the current grid, so that the grid nearest
        /// to it becomes the candidate.
        /// </summary>
        [SerializeField] private Transform roamingPointer;
        private ObjectFinder _ObjectFinder;
        /// <summary>
        /// Probe step derived from the grid drawer's spacing times 0.85; FlickAndSearch adds
        /// another 10%, so spacing 2 gives 1.7 here and a probe offset of 1.87.
        /// </summary>
        private float deltaCoord;

        public override void StartState()
        {
            EventManager.Instance.TriggerEvent(new SetPointerActive(true, false, true));
            EventManager.Instance.TriggerEvent(new SetInfoActive(false));

            WarInfo.WarUIController.ActivateTopPanel();

            // Fresh finder and lists on every start, so nothing from an earlier cast carries over.
            _ObjectFinder = new ObjectFinder();
            GridsInAOE = new List<Grid>();
            GridsWithEnemy = new List<Grid>();

            _currentCharacter = WarInfo.TurnController.PlayedCharacter;
            ArcanaInUse = WarInfo.TurnController.PlayedCharacter.Arcana;
            _currentGrid = _currentCharacter.CurrentGrid.ParentGrid;
            deltaCoord = WarInfo.GridController.GridDrawer.deltaCoord * 0.85f;

            roamingPointer.position = _currentGrid.transform.position;

            CameraToGridFocus(_currentCharacter.transform);


            // Grids the centre may be placed on, taken from the arcana's TargetRange around the
            // caster.
            TargetableGrids = _currentGrid.GetArcanaTargetableGrids(ArcanaInUse.TargetRange, true);


            // Targetable grids must be marked before ReMarkAllGridInArea runs, because that method
            // restores grids leaving the area by looking them up in TargetableGrids.
            for (int i = 0; i < TargetableGrids.Count; i++)
                TargetableGrids[i].MarkForAttack(true, false);

            // Only this first marking makes the centre's inclusion depend on AreaRange being 0;
            // every later call passes true.
            var includeCenter = ArcanaInUse.AreaRange == 0;
            ReMarkAllGridInArea(_currentGrid, includeCenter);

            if(_currentCharacter.FactionType == WarFaction.Ally)
                AllyInfoPanel.Show(ArcanaInUse);
            else
                EnemyInfoPanel.Show(ArcanaInUse);

            // AI-driven casters never read input, since UpdateState returns early for them; the
            // coroutine makes the choice instead.
            if (!_currentCharacter.Controllable)
                StartCoroutine(WaitAISetArcanaTarget());

            base.StartState();
        }

        public override void UpdateState()
        {
            base.UpdateState();

            if (!_currentCharacter.Controllable || !StateStarted) return;

            float inputX = CalberixUtility.GetAxisRawHorizontal();
            float inputY = CalberixUtility.GetAxisRawVertical();

            // Re-arm the latch once the stick is centred; until then the method returns below and
            // even buttons are skipped.
            if (!_AcceptInput && inputX == 0 && inputY == 0)
                _AcceptInput = true;

            if (!_AcceptInput) return;

            // Cancel is checked before Confirm, so if both are pressed in the same frame the cast
            // is cancelled.
            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
                ChangeToCommand();
                return;
            }

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
            {
                // An arcana flagged TargetFriendly can be confirmed on any selected centre, even
                // one with no opposing character in its area.
                if (GridsWithEnemy.Count > 0 || ArcanaInUse.TargetFriendly)
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
                    // The cost is spent and the caster turned before the switch to execution is
                    // handed to WaitEndOfFrameToEnd.
                    ApplyArcanaAC();
                    RotateToEnemy();
                    WaitEndOfFrameToEnd(ChangeToExecute);
                }
                else
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
                }
                return;
            }

            // Movement is handled only after both buttons, and each button branch returns, so a
            // button press and a flick never act in the same frame.
            if (inputX == 0 && inputY == 0) return;

            WarDirection FlickDirection = WarDirection.None;

            // Both axes non-zero means a diagonal, and the sign pair picks the quadrant; for
            // example x = 1 and y = -1 gives SouthEast.
            if (inputX != 0 && inputY != 0)
            {
                if (inputX > 0 && inputY > 0)
                    FlickDirection = WarDirection.NorthEast;

                if (inputX < 0 && inputY > 0)
                    FlickDirection = WarDirection.NorthWest;

                if (inputX > 0 && inputY < 0)
                    FlickDirection = WarDirection.SouthEast;

                if (inputX < 0 && inputY < 0)
                    FlickDirection = WarDirection.SouthWest;

                _AcceptInput = false;
            }
            else if (inputX != 0)
            {
                if (inputX > 0)
                    FlickDirection = WarDirection.East;
                else
                    FlickDirection = WarDirection.West;

                _AcceptInput = false;
            }
            else if (inputY != 0)
            {
                if (inputY > 0)
                    FlickDirection = WarDirection.North;
                else
                    FlickDirection = WarDirection.South;

                _AcceptInput = false;
            }

            if (FlickDirection != WarDirection.None)
                SelectGrid(_currentGrid, FlickDirection);

        }

        /// <summary>
        /// Clears only the area marks; the range highlight and the small panels are cleared by
        /// ReturnAllGridToUnmarked, which both exits call after EndState.
        /// </summary>
        public override void EndState()
        {
            AllyInfoPanel.Hide();
            EnemyInfoPanel.Hide();
            base.EndState();

            UnMarkAllAttackableGrids();
        }

        /// <summary>
        /// AI path: wait 0.6 s, take the centre from the AI's arcana decision, turn the caster,
        /// mark the area with the centre included, focus the camera and spend the cost, then wait
        /// 0.4 s before switching.
        /// </summary>
        IEnumerator WaitAISetArcanaTarget()
        {
            yield return new WaitForSeconds(0.6f);
            // The AI's grid replaces the selection directly and does not go through IsTargetable.
            _currentGrid = WarInfo.AIBrain.ArcanaDecision();

            RotateToEnemy();

            ReMarkAllGridInArea(_currentGrid, true);
            CameraToGridFocus(_currentGrid.transform);

            ApplyArcanaAC();
            yield return new WaitForSeconds(0.4f);
            //wait for 'Rotate to enemy' action end
            WaitEndOfFrameToEnd(ChangeToExecute);
        }

        /// <summary>
        /// Moves the selection and the camera without repositioning roamingPointer and without a
        /// targetability check, unlike the directional overload.
        /// </summary>
        private void SelectGrid(Grid grid)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);
            _currentGrid = grid;
            CameraToGridFocus(_currentGrid.transform);
            ReMarkAllGridInArea(_currentGrid, true);
        }

        /// <summary>
        /// Picks the next centre in three tries: the direct neighbour in the flicked direction if
        /// targetable, else the grid nearest a probe placed one step away in world space, else the
        /// first targetable grid in an adjacent direction; if all fail, nothing changes and no
        /// sound plays.
        /// </summary>
        private void SelectGrid(Grid grid, WarDirection inputDirection)
        {
            var selectedGrid = grid.GetGridFromDirection(inputDirection).NeighborGrid;

            if (selectedGrid != null && !IsTargetable(selectedGrid))
                selectedGrid = null;

            if (selectedGrid == null)
            {
                selectedGrid = FlickAndSearch(grid.transform.position, inputDirection);
                // A probe that lands back on the starting grid counts as a miss, so the side
                // directions still get their chance.
                if (selectedGrid == null || selectedGrid.ID == grid.ID)
                    selectedGrid = GetTargetableInDirectionNeighbor(grid, inputDirection);
            }

            if (selectedGrid != null)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);

                _currentGrid = selectedGrid;
                CameraToGridFocus(_currentGrid.transform);
                roamingPointer.position = _currentGrid.transform.position;
                ReMarkAllGridInArea(_currentGrid, true);
            }

        }

        /// <summary>
        /// First restores each grid of the old area to the range highlight if it is targetable or
        /// to unmarked otherwise, then builds the new area: a straight line when StraightRangeOnly
        /// is set, else every grid within AreaRange of targetGrid.
        /// </summary>
        private void ReMarkAllGridInArea(Grid targetGrid, bool includeCenter = true)
        {
            if (GridsInAOE.Count > 0)
            {
                foreach (var grid in GridsInAOE)
                {
                    if (TargetableGrids.Contains(grid))
                        grid.MarkForAttack(true, false);
                    else
                        grid.MarkForAttack(false, false);
                }
            }

            GridsInAOE = new List<Grid>();
            if (ArcanaInUse.StraightRangeOnly)
            {
                GridsInAOE = GetLineArea(targetGrid);
            }
            else
            {
                GridsInAOE = targetGrid.GetAllGridsWithinRange(ArcanaInUse.AreaRange, includeCenter, _currentCharacter.CanAttackHidden() );
            }

            // The selected centre is left unmarked here, and MarkAOEAndUpdateEnemyGrids skips it,
            // so the centre is drawn differently from the rest of the area.
            _currentGrid.MarkForAttack(false, false);
            MarkAOEAndUpdateEnemyGrids();
        }

        /// <summary>
        /// Builds a line of at most AreaRange grids starting at HeadGrid and running away from the
        /// caster in the caster-to-head direction, stopping early where no further neighbour
        /// exists. Selecting the caster's own grid, or an AreaRange of 0, gives an empty line.
        /// Example: AreaRange 3 with the head east of the caster adds the head and then the next
        /// two grids east, three in all.
        /// </summary>
        private List<Grid> GetLineArea(Grid HeadGrid)
        {
            var newGrids = new List<Grid>();
            if (HeadGrid.ID == _currentCharacter.CurrentGrid.ParentGrid.ID)
                return newGrids;

            WarDirection casterFace = _currentCharacter.CurrentGrid.ParentGrid.GetDirectionToAnotherGrid(HeadGrid);

            var nRange = 0;
            var stop = false;
            while (!stop && nRange < ArcanaInUse.AreaRange)
            {
                newGrids.Add(HeadGrid);
                var nextGridNeighbor = HeadGrid.Neighbors.Find(x => x.Direction == casterFace).NeighborGrid;
                if (nextGridNeighbor == null)
                    stop = true;
                else
                {
                    HeadGrid = nextGridNeighbor;
                    nRange++;
                }
            }

            return newGrids;
        }

        /// <summary>
        /// Removes only the area marks; targetable grids outside the area keep their range
        /// highlight.
        /// </summary>
        private void UnMarkAllAttackableGrids()
        {
            if (GridsInAOE.Count > 0)
            {
                foreach (var grid in GridsInAOE)
                    grid.MarkForAttack(false, false);
            }
        }

        /// <summary>
        /// TargetRange 1 faces the centre directly and TargetRange 0 keeps the current facing.
        /// Larger ranges face the adjacent grid that either is the centre or borders it; only a
        /// direct hit stops the search, so when several neighbours border the centre, the last one
        /// found sets the facing.
        /// </summary>
        private void RotateToEnemy()
        {
            if (ArcanaInUse.TargetRange == 1)
            {
                _currentCharacter.SeeDirection = _currentCharacter.CurrentGrid.ParentGrid.GetDirectionToAnotherGrid(_currentGrid);
                WarInfo.MovementController.RotateCharacter(_currentCharacter);
            }
            else 
            if (ArcanaInUse.TargetRange == 0)
            {
                //no need to rotate, full 8 grid attack
            }
            else
            {
                Grid CharacterGrid = _currentCharacter.CurrentGrid.ParentGrid;
                for (int i = 0; i < CharacterGrid.Neighbors.Count; i++)
                {
                    if (CharacterGrid.Neighbors[i].NeighborGrid.ID == _currentGrid.ID)
                    {
                        _currentCharacter.SeeDirection = _currentCharacter.CurrentGrid.ParentGrid.GetDirectionToAnotherGrid(CharacterGrid.Neighbors[i].NeighborGrid);
                        WarInfo.MovementController.RotateCharacter(_currentCharacter);
                        break;
                    }

                    if (CharacterGrid.Neighbors[i].NeighborGrid.Neighbors.Exists(x => x.NeighborGrid.ID == _currentGrid.ID))
                    {
                        _currentCharacter.SeeDirection = _currentCharacter.CurrentGrid.ParentGrid.GetDirectionToAnotherGrid(CharacterGrid.Neighbors[i].NeighborGrid);
                        WarInfo.MovementController.RotateCharacter(_currentCharacter);
                    }
                }
            }
        }

        List<Grid> GetValidTargetGrids()
        {
           return new List<Grid>();
        }

        /// <summary>
        /// The small panels of the previous enemy grids are cleared before the list is rebuilt, so
        /// no panel stays on a grid that has left the area. Each area grid except the centre then
        /// gets the area mark, and every grid holding an opposing character is recorded and shows
        /// its small panels.
        /// </summary>
        private void MarkAOEAndUpdateEnemyGrids()
        {
            if (GridsWithEnemy.Count > 0)
            {
                for (int i = 0; i < GridsWithEnemy.Count; i++)
                {
                    GridsWithEnemy[i].ClearSmallPanels();
                }
                GridsWithEnemy.Clear();
            }

            if (GridsInAOE.Count > 0)
            {
                for (int i = 0; i < GridsInAOE.Count; i++)
                {
                    if (GridsInAOE[i].ID != _currentGrid.ID)
                        GridsInAOE[i].MarkForAttack(true, true);

                    if (GridsInAOE[i].GetCharacterInsideGrid().Count > 0 && GridsInAOE[i].GetEnemyInsideGrid(_currentCharacter.FactionType).Count > 0)
                    {
                        GridsWithEnemy.Add(GridsInAOE[i]);
                        GridsInAOE[i].ShowSmallPanels();
                    }
                }
            }
        }

        /// <summary>
        /// EndState runs first so the area marks go before the range highlight and small panels are
        /// cleared.
        /// </summary>
        private void ChangeToCommand()
        {
            EndState();

            ReturnAllGridToUnmarked();

            WarInfo.StateController.ChangeState(WarStateEnum.Command,true);

        }

        /// <summary>
        /// The execute state is fetched after the switch and filled before its StartState is called
        /// at the end. It receives the GridsWithEnemy and GridsInAOE list objects themselves, not
        /// copies; the next StartState here allocates new ones, so the handed-over lists are not
        /// touched again.
        /// </summary>
        private void ChangeToExecute()
        {
            EndState();
            WarInfo.StateController.ChangeState(WarStateEnum.ArcanaExecute,false);
            var ArcanaExecuteState = WarInfo.StateController.CurrentState.State as ExecuteArcanaState;
            ArcanaExecuteState.ArcanaCaster = _currentCharacter;
            ArcanaExecuteState.ArcanaInUse =  _currentCharacter.Arcana;
            ArcanaExecuteState.CenterAOE = _currentGrid;
            ArcanaExecuteState.ArcanaTargets = GridsWithEnemy;
            ArcanaExecuteState.GridsInAOE = GridsInAOE;

            ReturnAllGridToUnmarked();
            ArcanaExecuteState.StartState();
        }

        /// <summary>
        /// Spends the cost listed for the Arcana command in WarDB's command cost models.
        /// </summary>
        private void ApplyArcanaAC()
        {
            WarInfo.TurnController.CurrentCharacterSpendAC(WarDB._Instance.WarCommandCostModels.Find(x => x.CommandType == WarCommand.Arcana).Cost);
        }


        /// <summary>
        /// Clears both layers: the range highlight on every targetable grid and the area mark plus
        /// small panels on the current area.
        /// </summary>
        private void ReturnAllGridToUnmarked()
        {
            for (int i = 0; i < TargetableGrids.Count; i++)
                TargetableGrids[i].MarkForAttack(false, false);

            foreach (var gridInAOE in GridsInAOE)
            {
                gridInAOE.MarkForAttack(false, false);
                gridInAOE.ClearSmallPanels();
            }
        }

        #region PointerMoving

        /// <summary>
        /// Offsets the probe from the centre by the step for the direction, on x for east and west,
        /// on z for north and south and on both for diagonals, then asks ObjectFinder for the
        /// nearest "Grid" object and returns its Grid only if it is targetable. A None direction
        /// leaves the probe on the centre.
        /// </summary>
        private Grid FlickAndSearch(Vector3 center, WarDirection inputDirection)
        {
            var MoveDistance = new Vector3(0, 0, 0);

            switch (inputDirection)
            {
                case WarDirection.East:
                    {
                        MoveDistance.x = deltaCoord + deltaCoord * 0.1f;
                        break;
                    }

                case WarDirection.SouthEast:
                    {
                        MoveDistance.x = deltaCoord + deltaCoord * 0.1f;
                        MoveDistance.z = -1 * (deltaCoord + deltaCoord * 0.1f);
                        break;
                    }

                case WarDirection.South:
                    {
                        MoveDistance.z = -1 * (deltaCoord + deltaCoord * 0.1f);
                        break;
                    }

                case WarDirection.SouthWest:
                    {
                        MoveDistance.x = -1 * (deltaCoord + deltaCoord * 0.1f);
                        MoveDistance.z = -1 * (deltaCoord + deltaCoord * 0.1f);
                        break;
                    }

                case WarDirection.West:
                    {
                        MoveDistance.x = -1 * (deltaCoord + deltaCoord * 0.1f);
                        break;
                    }

                case WarDirection.NorthWest:
                    {
                        MoveDistance.x = -1 * (deltaCoord + deltaCoord * 0.1f);
                        MoveDistance.z = deltaCoord + deltaCoord * 0.1f;
                        break;
                    }

                case WarDirection.North:
                    {
                        MoveDistance.z = deltaCoord + deltaCoord * 0.1f;
                        break;
                    }

                case WarDirection.NorthEast:
                    {
                        MoveDistance.x = deltaCoord + deltaCoord * 0.1f;
                        MoveDistance.z = deltaCoord + deltaCoord * 0.1f;
                        break;
                    }
                default: break;
            }

            roamingPointer.position = center + MoveDistance;
            Transform nearestObj = _ObjectFinder.FindNearestObject(roamingPointer,"Grid");

            Grid selectedGrid = null;
            if (nearestObj != null)
                selectedGrid = nearestObj.GetComponent<Grid>();

            bool isTargetable = IsTargetable(selectedGrid);

            return isTargetable ? selectedGrid : null ;
        }

        /// <summary>
        /// Tries the directions DirectionUtility lists as neighbours of the flicked one, skipping
        /// the flicked direction itself, and returns the first targetable grid; if none qualifies
        /// it returns null even when a grid was looked at.
        /// </summary>
        private Grid GetTargetableInDirectionNeighbor(Grid center, WarDirection direction)
        {
            WarDirection[] neighbour = DirectionUtility.GetDirectionNeighbour(direction);
            bool isTargetable = false;
            Grid selectedGrid = null;

            for (int i = 0; i < neighbour.Length && !isTargetable; i++)
            {
                if (neighbour[i] == direction) continue;

                selectedGrid = center.GetGridFromDirection(neighbour[i]).NeighborGrid;

                if (selectedGrid != null )
                    isTargetable = IsTargetable(selectedGrid);
            }

            return isTargetable ? selectedGrid : null ;
        }

        /// <summary>
        /// Matches by grid ID rather than by reference and stops at the first match; null is never
        /// targetable.
        /// </summary>
        bool IsTargetable(Grid selectedGrid)
        {
            if (selectedGrid == null)
                return false;

            bool isTargetable = false;

            for (int i = 0; i < TargetableGrids.Count && !isTargetable; i++)
            {
                if (TargetableGrids[i].ID == selectedGrid.ID)
                {
                    isTargetable = true;
                }
            }

            return isTargetable;

        }

        private void CameraToGridFocus(Transform grid)
        {
            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(grid));
        }

        #endregion

    }
}
