/*
 * Lets the player place one ally, the deployment candidate, on an ally base grid. The cursor
 * starts on a remembered grid, the first base grid or the unit's current grid. It moves one
 * neighbour per stick push, but only onto base grids, and previews stat changes and moves the
 * camera on each step. Confirming deploys the unit and hands it to the rotation state; cancelling
 * returns to preparation. If rotation is cancelled, CancelDeployment undoes the placement and
 * restarts a fresh deployment state with the same grid and unit.
 */
namespace Calberix.War {
    #region Using

    using System;
    using System.Linq;

    using UnityEngine;
    using UnityEngine.Networking.NetworkSystem;

    using Calberix.GameSettings;
    #endregion

    public class DeploymentState : WarState {

        #region Public Methods

        /// <summary>
        /// Latch for directional input: cleared after each accepted move and set again only when
        /// both axes read zero, so holding the stick moves the cursor one grid per push.
        /// </summary>
        private bool _AcceptInput;

		private Transform LastFocusedGrid;

        public Grid _currentGrid;

        private GridWithNavigation LastFocusedGridNavigation;

        public WarCharacter _DeploymentCandidate;

        public override void StartState() {
            _AcceptInput = true;

            // A unit not standing on a grid that has a parent is first placed at the first ally
            // base grid.
            if (_DeploymentCandidate.CurrentGrid == null || _DeploymentCandidate.CurrentGrid.ParentGrid == null) {
                _DeploymentCandidate.transform.position = WarInfo.WarParticipant.TroopStarter.AllyBaseGrids[0].transform.position;
            }
            EventManager.Instance.TriggerEvent(new SetPointerActive(true, false, _DeploymentCandidate.gameObject));
            EventManager.Instance.TriggerEvent(new SetInfoActive(false));
            ShowPanel();
            WarInfo.GridController.ToggleAirRoadVisibility(_DeploymentCandidate.CanAttackHidden() || _DeploymentCandidate.CanMoveHidden());
            // A grid already set, as CancelDeployment does, takes priority; otherwise an
            // undeployed unit starts at the first base grid and a deployed one at its current
            // grid's parent.
            if (_currentGrid == null) {
                if (!_DeploymentCandidate.IsDeployed) {
                    ChangeGridFocus(WarInfo.WarParticipant.TroopStarter.AllyBaseGrids[0]);
                } else {
                    ChangeGridFocus(_DeploymentCandidate.CurrentGrid.ParentGrid);
                }
            } else {
                ChangeGridFocus(_currentGrid);
            }
            base.StartState();
        }

        public override void UpdateState() {
            base.UpdateState();
			// Deployment is refused while the focused grid already holds three or more characters.
			if(GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") && _currentGrid.GetCharacterInsideGrid().Count < 3) {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
				WarInfo.WarParticipant.DeployAllyTroop(_DeploymentCandidate,_currentGrid.ID);
				WarInfo.CharacterPanelController.CharacterStatUpdated(_DeploymentCandidate);
				if (!_DeploymentCandidate.IsDeployed) {
					_DeploymentCandidate.IsDeployed = true;
				}

				WaitEndOfFrameToEnd(ChangeToRotation);
			}
			if(GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel")) {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
				WaitEndOfFrameToEnd(ChangeToPreparation);
			}
			var HorizontalRawAxis = CalberixUtility.GetAxisRawHorizontal();
			var VerticalRawAxis = CalberixUtility.GetAxisRawVertical();
			if(!_AcceptInput && (HorizontalRawAxis == 0 && VerticalRawAxis == 0)) {
				_AcceptInput = true;
			}
			if(!_AcceptInput) return;
			if((HorizontalRawAxis == 0 && VerticalRawAxis == 0)) return;
			var WarInputResult = WarDirection.None;
			// Diagonals are checked first from the signs of both raw axes; for example, horizontal
			// 1 and vertical -1 gives SouthEast, while horizontal 0 and vertical 1 gives North.
			if(HorizontalRawAxis != 0 && VerticalRawAxis != 0) {
				if(HorizontalRawAxis > 0f && VerticalRawAxis > 0f) WarInputResult = WarDirection.NorthEast;
				if(HorizontalRawAxis < 0f && VerticalRawAxis > 0f) WarInputResult = WarDirection.NorthWest;
				if(HorizontalRawAxis > 0f && VerticalRawAxis < 0f) WarInputResult = WarDirection.SouthEast;
				if(HorizontalRawAxis < 0f && VerticalRawAxis < 0f) WarInputResult = WarDirection.SouthWest;
				_AcceptInput = false;
			} else if(HorizontalRawAxis != 0) {
				if(HorizontalRawAxis > 0f) WarInputResult = WarDirection.East;
				else WarInputResult = WarDirection.West;
				_AcceptInput = false;
			} else if(VerticalRawAxis != 0) {
				if(VerticalRawAxis > 0f) WarInputResult = WarDirection.North;
				else WarInputResult = WarDirection.South;
				_AcceptInput = false;
			}
			if(WarInputResult != WarDirection.None) ChangeGridFocus(WarInputResult);
        }

        private void ChangeToRotation() {
            EndState();
            // Rotation is entered without starting it, so its focused unit, cancel callback and
            // StateEnd can be set first. Finishing rotation goes to preparation, while cancelling
            // runs CancelDeployment on this instance.
            WarInfo.StateController.ChangeState(WarStateEnum.Rotation, false);
            var rotationState = WarInfo.StateController.CurrentState.State as RotationState;
            rotationState.FocusedCharacter = _DeploymentCandidate;
            rotationState.OnCancelEvent = CancelDeployment;
            WarInfo.StateController.CurrentState.State.StateEnd = ChangeToPreparation;
            WarInfo.StateController.StartState();

        }

        /// <summary>
        /// Runs while rotation is current: marks the unit undeployed, removes it from the grid it
        /// was placed on, and builds a new deployment state seeded with the same grid and unit
        /// before starting it.
        /// </summary>
        private void CancelDeployment() {
            var rotationState = WarInfo.StateController.CurrentState.State as RotationState;
            _DeploymentCandidate.IsDeployed = false;
            WarInfo.WarParticipant.SetNonActiveUnit(WarFaction.Ally, _DeploymentCandidate.UniqueID, _currentGrid.ID);
            WarInfo.StateController.ChangeState(WarStateEnum.Deployment, false);
            var deploymentState = WarInfo.StateController.CurrentState.State as DeploymentState;
            deploymentState._currentGrid = _currentGrid;
            deploymentState._DeploymentCandidate = _DeploymentCandidate;
            WarInfo.StateController.StartState();
        }

        private void ChangeToPreparation() {
            WarInfo.CharacterPanelController.HideAllyPanel();
            EndState();
            WarInfo.StateController.ChangeState(WarStateEnum.Preparation, true);
        }

        private void ChangeGridFocus(Grid grid) {
            LastFocusedGrid = grid.transform;
            _currentGrid = grid;
            WarInfo.CharacterPanelController.ShowPlayerStatChanges(_DeploymentCandidate, _currentGrid);
            CameraToGridFocus();
        }

        private void ChangeGridFocus(WarDirection direction) {
            var gridNeighbour = _currentGrid.GetCharacterMovementNeighbour(_DeploymentCandidate, direction, DirectionUtility.GetDirectionNeighbour(direction));
            // A missing neighbour, or one not found among the ally base grids by ID, leaves the
            // cursor where it is with no sound.
            if(gridNeighbour.NeighborGrid != null) {
                var chosenGrid = gridNeighbour.NeighborGrid;
                // Check Grid is In PlayerDeploymentGrid
                if(Array.Find<Grid>(WarInfo.WarParticipant.TroopStarter.AllyBaseGrids, (Grid x) => { return chosenGrid.ID == x.ID; }) != null) {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);
                    _currentGrid = chosenGrid;
                    WarInfo.CharacterPanelController.ShowPlayerStatChanges(_DeploymentCandidate, chosenGrid);
                    CameraToGridFocus();
                }
            }
        }

        private void ShowPanel() {
            // Deployment always uses ally panel slot 0.
            WarInfo.CharacterPanelController.UpdateAllyPanel(0, _DeploymentCandidate);
            WarInfo.CharacterPanelController.ShowPanel(WarFaction.Ally, 0);
        }

        private void CameraToGridFocus() {
            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(_currentGrid.transform));
        }

        #endregion Public Methods
    }
}
