/*
 * Lets the acting character choose a grid to attack, by stick and buttons or by an AI decision,
 * while a pre-battle preview shows the expected outcome. On a fresh start StartState marks the
 * grids in attack range, collects those holding opposing characters into AttackableGrids and puts
 * the pointer on the one the character faces; when _currentGrid is still set, as after the detail
 * view, it only redraws the preview. Stick flicks and the ChangeTabL and ChangeTabR buttons move
 * the pointer through MovePointer, which reruns BattleHandler.CalculatePreBattle and the panels.
 * Confirm hands attacker and defenders to BattleState, Menu opens CheckDetailState, and Cancel
 * returns to the command state; the Confirm and Cancel exits clear _currentGrid so the next start
 * rebuilds everything.
 */
using Calberix.GameSettings;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War
{
    public class ChooseAttackState : WarState
    {
        /// <summary>
        /// CalculatePreBattle fills its PrebattleAttackerData and PrebattleDefenderData for the
        /// preview panels, and the same instance is handed to BattleState.
        /// </summary>
        [SerializeField] WarBattleHandler BattleHandler;
        /// <summary>
        /// Latch for the stick: a flick clears it and it is set again only once both axes read
        /// zero, so a held direction moves one grid; while cleared, every button is ignored as
        /// well.
        /// </summary>
        private bool _AcceptInput;

        /// <summary>
        /// Kept across starts; when a different character is being played, lastFocusedGridIdx is
        /// reset to 0.
        /// </summary>
        private WarCharacter _currentCharacter;
        /// <summary>
        /// Null marks a fresh entry; non-null means the state is being resumed and its range marks
        /// and lists are still in place.
        /// </summary>
        private Grid _currentGrid;
        /// <summary>
        /// Grids returned by the range-marking call in StartState; pointer moves only land on grids
        /// in this list.
        /// </summary>
        private List<Grid> GridsInRange;
        /// <summary>
        /// Grids in range holding at least one character opposing the attacker's faction; the tab
        /// buttons cycle through them.
        /// </summary>
        private List<Grid> AttackableGrids;
        /// <summary>
        /// Index into AttackableGrids that survives a trip to the detail view and wraps at both
        /// ends.
        /// </summary>
        private int lastFocusedGridIdx;
        private bool IsLimit;
        private bool isFlank;

        public override void StartState()
        {
            EventManager.Instance.TriggerEvent(new SetPointerActive(true, false, true));
            EventManager.Instance.TriggerEvent(new SetInfoActive(false));

            WarInfo.WarUIController.ActivateTopPanel();

            if (_currentCharacter == null || _currentCharacter != WarInfo.TurnController.PlayedCharacter)
            {
                _currentCharacter = WarInfo.TurnController.PlayedCharacter;
                lastFocusedGridIdx = 0;
            }

            if (_currentGrid == null)
            {
                _currentGrid = _currentCharacter.CurrentGrid.ParentGrid;

                GridsInRange = _currentGrid.MarkGridsWithinRangeForAttack(_currentCharacter, true, true);
                AttackableGrids = new List<Grid>();

                for (int i = 0; i < GridsInRange.Count; i++)
                {
                    if (GridsInRange[i].GetEnemyInsideGrid(_currentCharacter.FactionType).Count > 0)
                        AttackableGrids.Add(GridsInRange[i]);
                }

                // Preselect the attackable grid directly in front of the character; for example,
                // three targets with the faced one at index 2 gives 2. Without a match the earlier
                // index is kept and reset to 0 below if it no longer fits the list.
                bool stop = false;
                for (int i = 0; i < AttackableGrids.Count && !stop; i++)
                {
                    Grid facedGrid = _currentCharacter.CurrentGrid.ParentGrid.GetGridFromDirection(_currentCharacter.SeeDirection).NeighborGrid;
                    if (facedGrid != null && facedGrid.ID == AttackableGrids[i].ID)
                    {
                        lastFocusedGridIdx = i;
                        stop = true;
                    }
                }
                isFlank = false;

                // The attacker's own grid is unmarked so it does not read as a target.
                _currentGrid.MarkForAttack(false, false);

                // Only a controllable character gets the pointer moved here; with no attackable
                // grids the pointer stays on the attacker's grid and no preview is drawn.
                if (AttackableGrids.Count > 0 && _currentCharacter.Controllable)
                {
                    if (lastFocusedGridIdx >= AttackableGrids.Count)
                        lastFocusedGridIdx = 0;
                    MovePointer(AttackableGrids[lastFocusedGridIdx]);
                }

                IsLimit = false;
            }
            else
            {
                // Resumed entry: selection and marks are kept and only the preview panels are
                // redrawn.
                ShowPreBattlePanel();
            }


            // AI-driven characters skip input, since UpdateState returns early for them; the
            // coroutine picks the target.
            if (!_currentCharacter.Controllable)
                StartCoroutine(WaitAISetAttackTarget());

            base.StartState();
        }

        public override void UpdateState()
        {
            base.UpdateState();

            if (!_currentCharacter.Controllable || !StateStarted) return;

            float inputX = CalberixUtility.GetAxisRawHorizontal();
            float inputY = CalberixUtility.GetAxisRawVertical();

            if (!_AcceptInput && inputX == 0 && inputY == 0)
                _AcceptInput = true;

            if (!_AcceptInput) return;

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
                ChangeToCommand();
                return;
            }

            // Menu opens the detail view only when the first character in the pointed grid is not
            // an ally; unlike Cancel and Confirm it does not return, so a Confirm in the same
            // frame is still handled.
            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Menu"))
            {
                if (_currentGrid.GetCharacterInsideGrid().Count > 0)
                {
                    if (_currentGrid.GetCharacterInsideGrid()[0].FactionType != WarFaction.Ally)
                    {
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
                        WaitEndOfFrameToEnd(MoveToCheckDetail);
                    }
                }
            }

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
            {

                // Confirm needs a grid other than the attacker's own that TryToAttack accepts;
                // otherwise only the cancel sound plays.
                if (_currentGrid.ID != _currentCharacter.CurrentGrid.ParentGrid.ID && _currentGrid.TryToAttack(_currentCharacter))
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
                    RotateToEnemy();
                    ChangeToBattle();
                }
                else
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
                }

                return;
            }

            // Tabs cycle through AttackableGrids with wrap-around: with three entries, L from 0
            // gives 2 and R from 2 gives 0. If both are pressed in one frame, the index ends where
            // it started, but the pointer is still refreshed.
            if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL") || Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR"))
            {
                if (AttackableGrids.Count == 0)
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
                    return;
                }

                if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL"))
                {
                    lastFocusedGridIdx--;
                    if (lastFocusedGridIdx < 0)
                        lastFocusedGridIdx = AttackableGrids.Count - 1;
                }

                if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR"))
                {
                    lastFocusedGridIdx++;
                    if (lastFocusedGridIdx > AttackableGrids.Count - 1)
                        lastFocusedGridIdx = 0;
                }
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);
                MovePointer(AttackableGrids[lastFocusedGridIdx]);
                return;
            }

            if (inputX == 0 && inputY == 0) return;

            WarDirection FlickDirection = WarDirection.None;

            // Both axes non-zero means a diagonal, and the sign pair picks the quadrant; for
            // example x = -1 and y = 1 gives NorthWest.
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
        /// Repeats the range-marking call with its first flag false where StartState passed true,
        /// and stores that result in GridsInRange.
        /// </summary>
        public override void EndState()
        {
            GridsInRange = _currentCharacter.CurrentGrid.ParentGrid.MarkGridsWithinRangeForAttack(_currentCharacter, false, true);

            base.EndState();
        }

        /// <summary>
        /// AI path: wait 0.3 s when the state controller's isFasten is set, else 0.5 s, take the
        /// target from the AI's attack decision, compute and show the preview, wait the same time
        /// again, then turn and start the battle.
        /// </summary>
        IEnumerator WaitAISetAttackTarget()
        {
            if (WarInfo.StateController.isFasten)
                yield return new WaitForSeconds(0.3f);
            else
                yield return new WaitForSeconds(0.5f);

            _currentGrid = WarInfo.AIBrain.AttackDecision();

            // The camera follows the target only when its first occupant is visible.
            if (_currentGrid.GetCharacterInsideGrid()[0] != null)
            {
                if (_currentGrid.GetCharacterInsideGrid()[0].isVisible())
                    CameraToGridFocus(_currentGrid.transform);

            }

            BattleHandler.CalculatePreBattle(_currentCharacter, _currentGrid.GetCharacterInsideGrid().ToArray());

            _currentGrid.MarkForAttack(false, false);

            ShowPreBattlePanel();


            if (WarInfo.StateController.isFasten)
                yield return new WaitForSeconds(0.3f);
            else
                yield return new WaitForSeconds(0.5f);
            RotateToEnemy();
            ChangeToBattle();

        }
        

        #region PointerMoving

        /// <summary>
        /// First asks for the neighbour in the flicked direction, with the adjacent directions
        /// passed as alternatives; if it is in range the pointer goes there. Otherwise each
        /// adjacent direction is tried through GetCharacterAttackNeighbour and the first in-range
        /// result wins; if none qualifies, the pointer stays put.
        /// </summary>
        private void SelectGrid(Grid grid, WarDirection inputDirection)
        {

            GridNeighbor attackableGridNeighbour = grid.GetGridFromDirection(inputDirection,DirectionUtility.GetDirectionNeighbour(inputDirection));
            
            if (attackableGridNeighbour.NeighborGrid != null && GridsInRange.Contains(attackableGridNeighbour.NeighborGrid))
            {
                MovePointer(attackableGridNeighbour);
                return;
            }

            WarDirection[] neighbour = DirectionUtility.GetDirectionNeighbour(inputDirection);

            for (int i = 0; i < neighbour.Length; i++)
            {

                attackableGridNeighbour = grid.GetCharacterAttackNeighbour(_currentCharacter, neighbour[i], DirectionUtility.GetDirectionNeighbour(neighbour[i]));

                if (attackableGridNeighbour.NeighborGrid != null && GridsInRange.Contains(attackableGridNeighbour.NeighborGrid))
                {
                    MovePointer(attackableGridNeighbour);
                    break;
                }

            }
        }

        /// <summary>
        /// Puts the range mark back on the old pointed grid and unmarks the new one, skipping the
        /// attacker's own grid both times, so only the pointed grid stands out from the range. The
        /// preview is recomputed for whatever characters stand in the new grid, which may be none.
        /// </summary>
        private void MovePointer(Grid grid)
        {
            if (_currentGrid.ID != _currentCharacter.CurrentGrid.ParentGrid.ID)
                _currentGrid.MarkForAttack(true, false);

            _currentGrid = grid;

            if (_currentCharacter.isVisible())
                CameraToGridFocus(_currentGrid.transform);

            BattleHandler.CalculatePreBattle(_currentCharacter, _currentGrid.GetCharacterInsideGrid().ToArray());

            if (_currentGrid.ID != _currentCharacter.CurrentGrid.ParentGrid.ID)
                _currentGrid.MarkForAttack(false, false);

            ShowPreBattlePanel();
        }

        /// <summary>
        /// Flick moves come through here for the cursor sound; tab cycling plays the sound itself
        /// and calls the Grid overload.
        /// </summary>
        private void MovePointer(GridNeighbor neighbourGrid)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);
            MovePointer(neighbourGrid.NeighborGrid);
        }

        /// <summary>
        /// The opposing side's panel is hidden and cleared, then refilled with each opposing
        /// character in the pointed grid. The panel shown and the bool passed to
        /// ShowDefenderPreview depend on whether the attacker is an ally; a grid without opponents
        /// hides the attacker preview instead.
        /// </summary>
        private void ShowPreBattlePanel()
        {
            if (_currentCharacter.FactionType == WarFaction.Ally)
            {
                WarInfo.CharacterPanelController.HideEnemyPanel();
                WarInfo.CharacterPanelController.ClearEnemyPanel();
            }
            else
            {
                WarInfo.CharacterPanelController.HideAllyPanel();
                WarInfo.CharacterPanelController.ClearAllyPanel();
            }

            foreach (WarCharacter item in _currentGrid.GetEnemyInsideGrid(_currentCharacter.FactionType))
            {
                if (_currentCharacter.FactionType == WarFaction.Ally)
                    WarInfo.CharacterPanelController.UpdateEnemyPanel(item);
                else
                    WarInfo.CharacterPanelController.UpdateAllyPanel(item);
            }

            if (_currentGrid.GetEnemyInsideGrid(_currentCharacter.FactionType).Count > 0)
            {
                if (_currentCharacter.FactionType == WarFaction.Ally)
                {
                    WarInfo.CharacterPanelController.ShowPanel(WarFaction.Enemy1);
                    WarInfo.CharacterPanelController.ShowAttackerPreview(WarFaction.Ally, BattleHandler.PrebattleAttackerData);
                    WarInfo.CharacterPanelController.ShowDefenderPreview(false, BattleHandler.PrebattleDefenderData, _currentCharacter.WarClass);
                }
                else
                {
                    WarInfo.CharacterPanelController.ShowPanel(WarFaction.Ally);
                    WarInfo.CharacterPanelController.ShowAttackerPreview(WarFaction.Enemy1, BattleHandler.PrebattleAttackerData);
                    WarInfo.CharacterPanelController.ShowDefenderPreview(true, BattleHandler.PrebattleDefenderData, _currentCharacter.WarClass);
                }
            }
            else
            {
                WarInfo.CharacterPanelController.HideAttackerPreview(_currentCharacter.FactionType, true);
            }

        }

        /// <summary>
        /// _currentGrid is left set, so a later StartState of this state takes the resumed branch
        /// and keeps the same target.
        /// </summary>
        public void MoveToCheckDetail()
        {
            WarInfo.StateController.ChangeState(WarStateEnum.CheckDetail, false);
            CheckDetailState CheckState = (CheckDetailState)WarInfo.StateController.CurrentState.State;
            CheckState.GridInCheck = _currentGrid;
            CheckState.StateEnd = new WarStateTrigger(BackToChooseAttack);
            WarInfo.StateController.StartState();
        }

        public void BackToChooseAttack()
        {
            WarInfo.StateController.BackToPrevState(WarStateEnum.ChooseAttack, true);
        }

        #endregion

        #region State Changing
        /// <summary>
        /// Clearing _currentGrid makes the next StartState rebuild range and targets from scratch.
        /// </summary>
        private void ChangeToCommand()
        {
            EndState();
            WarInfo.CharacterPanelController.HideAttackerPreview(_currentCharacter.FactionType, true);
            _currentGrid = null;
            WarInfo.StateController.ChangeState(WarStateEnum.Command,true);
        }

        private void ChangeToBattle()
        {
            // The defender faction and list are read from _currentGrid before it is cleared below.
            EndState();

            WarInfo.CharacterPanelController.HideAttackerPreview(_currentCharacter.FactionType, false);

            WarFaction defenderFaction = _currentGrid.GetCharacterInsideGrid()[0].FactionType;

            // The flag reduces to defender-is-ally or attacker-is-not-ally, so it is false only
            // when an ally attacks a non-ally.
            WarInfo.CharacterPanelController.HideDefenderPreview(defenderFaction == WarFaction.Ally || defenderFaction != WarFaction.Ally && _currentCharacter.FactionType != WarFaction.Ally);

            List<WarCharacter> attacker = new List<WarCharacter>();
            attacker.Add(_currentCharacter);
            List<WarCharacter> defenders = _currentGrid.GetCharacterInsideGrid();

            _currentGrid = null;

            // The battle state is fetched after the switch, filled, and only then started through
            // the state controller.
            WarInfo.StateController.ChangeState(WarStateEnum.Battle, false);
            BattleState BattleActual = WarInfo.StateController.CurrentState.State as BattleState;
            BattleActual.battleHandler = BattleHandler;

            BattleActual.AttackingCharacter = attacker;
            BattleActual.AttackedCharacter = defenders;

            WarInfo.StateController.StartState();

        }
        #endregion

        /// <summary>
        /// Attack range 1 faces the target directly. Otherwise the character faces the adjacent
        /// grid that either is the target or borders it; only a direct hit stops the search, so
        /// among several bordering neighbours the last one found sets the facing.
        /// </summary>
        private void RotateToEnemy()
        {
            if (_currentCharacter.GetAttackRange() == 1)
            {
                _currentCharacter.SeeDirection = _currentCharacter.CurrentGrid.ParentGrid.GetDirectionToAnotherGrid(_currentGrid);
                WarInfo.MovementController.RotateCharacter(_currentCharacter);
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

        /// <summary>
        /// The cost is the Attack command's base cost plus the attacks already made this turn; with
        /// a base of 2 after one attack, 3 is spent.
        /// </summary>
        private void ApplyAttackAC()
        {
            WarInfo.TurnController.CurrentCharacterSpendAC(WarDB._Instance.WarCommandCostModels.Find(x => x.CommandType == WarCommand.Attack).Cost + WarInfo.TurnController.CurrentTurnState.nAttackDone);
        }

        private void CameraToGridFocus(Transform grid)
        {
            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(grid));
        }
    }
}
