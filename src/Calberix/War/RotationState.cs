/*
 * Lets a character choose which neighbouring grid direction it faces, through player input or, for
 * a character that is not controllable, through the AI. StartState gathers the directions whose
 * neighbour line is visible to the character, places the arrow over it and records its starting
 * facing. Each choice is snapped to the closest allowed direction and turns both the arrow and the
 * character at once. Confirm or the AI ends the state and marks the turn as rotated, while Cancel
 * runs OnCancelEvent, restores the starting facing and ends without that mark.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using Calberix.GameSettings;

namespace Calberix.War {
    public class RotationState : WarState {
        [SerializeField] private Transform Arrow;
        /// <summary>
        /// Must be set before StartState; both end paths clear it.
        /// </summary>
        public WarCharacter FocusedCharacter;
        public OnCancel OnCancelEvent;
        /// <summary>
        /// Facing when the state started; Cancel restores it.
        /// </summary>
        public WarDirection StartDirection;
        private Grid _CharacterGrid;
        private List<WarDirection> directionCandidates;
        private WarDirection _SelectedDirection;
        /// <summary>
        /// Last direction acted on; input that repeats it, or no input, is ignored. It is not reset
        /// on release, so pushing the same way again after letting go does nothing.
        /// </summary>
        private WarDirection lastInputDirection = WarDirection.None;

        private bool _AcceptInput = false;

        private float inputDelay;
        private float inputDelayMax = 0.25f;

        public override void StartState() {
            _AcceptInput = true;
            EventManager.Instance.TriggerEvent(new SetPointerActive(false));
            _CharacterGrid = FocusedCharacter.CurrentGrid.ParentGrid;
            _SelectedDirection = FocusedCharacter.SeeDirection;
            directionCandidates = new List<WarDirection>();
            if (FocusedCharacter.isVisible())
                EventManager.Instance.TriggerEvent(new ChangeCameraFocus(FocusedCharacter.transform));
            // Only neighbours whose line the character can see become candidates, and TryRotate
            // chooses from this list.
            for (int i = 0; i < _CharacterGrid.Neighbors.Count; i++) {
                if (_CharacterGrid.Neighbors[i].Line.IsVisibleToCharacter(FocusedCharacter))
                    directionCandidates.Add(_CharacterGrid.Neighbors[i].Direction);
            }

            lastInputDirection = WarDirection.None;

            Arrow.gameObject.SetActive(true);
            // The arrow sits at the character's x and z but keeps its own height.
            Arrow.position = new Vector3(FocusedCharacter.transform.position.x, Arrow.position.y,
                FocusedCharacter.transform.position.z);
            StartDirection = FocusedCharacter.SeeDirection;
            WarInfo.MovementController.RotateObjectToSeeGridNeighbour(Arrow, _CharacterGrid, _SelectedDirection);


            //Update character's rotation to Selected direction
            WarInfo.MovementController.RotateCharacter(FocusedCharacter);
            // A character that is not controllable is turned by the AI coroutine, and UpdateState
            // ignores input for it.
            if (!FocusedCharacter.Controllable)
                StartCoroutine(WaitAISetRotation());
            base.StartState();
        }


        public override void UpdateState() {
            // The base update runs before the early returns, so it runs every frame even while
            // input is ignored.
            base.UpdateState();


            if (!StateStarted) return;
            if (!FocusedCharacter.Controllable) return;


            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm")) {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);

                FocusedCharacter.SeeDirection = _SelectedDirection;
                WarInfo.MovementController.RotateCharacter(FocusedCharacter);
                WaitEndOfFrameToEnd(EndState);
            }
            else if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel")) {
                // With no cancel callback, Cancel is ignored entirely, with no sound.
                if (OnCancelEvent == null) // No action
                    return;

                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);

                WaitEndOfFrameToEnd(Cancel);
            }
            else {
                float movingAxisX = 0;

                float movingAxisY = 0;


                movingAxisX = CalberixUtility.GetAxisRawHorizontal();
                movingAxisY = CalberixUtility.GetAxisRawVertical();

                WarDirection inputDirection = WarDirection.None;
                if (movingAxisX != 0f && movingAxisY != 0f) {
                    if (movingAxisX > 0 && movingAxisY > 0) {
                        inputDirection = WarDirection.NorthEast;
                    }

                    if (movingAxisX < 0 && movingAxisY > 0) {
                        inputDirection = WarDirection.NorthWest;
                    }

                    if (movingAxisX > 0 && movingAxisY < 0) {
                        inputDirection = WarDirection.SouthEast;
                    }

                    if (movingAxisX < 0 && movingAxisY < 0) {
                        inputDirection = WarDirection.SouthWest;
                    }
                }
                else if (movingAxisX != 0f) {
                    if (movingAxisX > 0)
                        inputDirection = WarDirection.East;
                    else
                        inputDirection = WarDirection.West;
                }
                else if (movingAxisY != 0f) {
                    if (movingAxisY > 0)
                        inputDirection = WarDirection.North;
                    else
                        inputDirection = WarDirection.South;
                }


                // The shoulder buttons step from the last direction, -1 for ChangeTabL and +1 for
                // ChangeTabR, and override stick input this frame; the arrow turns before
                // TryRotate snaps it to an allowed direction.
                if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL")) {
                    inputDirection = WarInfo.MovementController.TryRotate(lastInputDirection, _CharacterGrid, -1);
                    WarInfo.MovementController.RotateObjectToSeeGridNeighbour(Arrow, _CharacterGrid, inputDirection);
                }

                if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR")) {
                    inputDirection = WarInfo.MovementController.TryRotate(lastInputDirection, _CharacterGrid, 1);
                    WarInfo.MovementController.RotateObjectToSeeGridNeighbour(Arrow, _CharacterGrid, inputDirection);
                }


                if (lastInputDirection == inputDirection || inputDirection == WarDirection.None) return;


                lastInputDirection = inputDirection;
                TryRotate(inputDirection);
            }
        }

        public override void EndState() {
            WarInfo.TurnController.CurrentTurnState.rotated = true;

            FocusedCharacter = null;
            Arrow.gameObject.SetActive(false);

            base.EndState();
        }

        private void TryRotate(WarDirection direction) {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);

            // The raw input is mapped to the nearest candidate direction, and the character's
            // facing changes at once, not only on Confirm.
            _SelectedDirection =
                DirectionUtility.ClosestDirection(direction, directionCandidates.ToArray(), 0,
                    null);
            WarInfo.MovementController.RotateObjectToSeeGridNeighbour(Arrow, _CharacterGrid, _SelectedDirection);
            FocusedCharacter.SeeDirection = _SelectedDirection;
            WarInfo.MovementController.RotateCharacter(FocusedCharacter);
        }

        private IEnumerator WaitAISetRotation() {
            // With isFasten set, waits 0.25 seconds before asking the AI; otherwise the decision
            // is made in the coroutine's first step.
            if (WarInfo.StateController.isFasten)
                yield return new WaitForSeconds(0.25f);
            _SelectedDirection =
                WarInfo.AIBrain.RotationDecision();
            WarInfo.MovementController.RotateObjectToSeeGridNeighbour(Arrow, _CharacterGrid, _SelectedDirection);

            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);

            FocusedCharacter.SeeDirection = _SelectedDirection;
            WarInfo.MovementController.RotateCharacter(FocusedCharacter);
            WaitEndOfFrameToEnd(EndState);
        }

        private void Cancel() {
            if (OnCancelEvent != null)
                OnCancelEvent();
            // Facing is restored only if the character still stands on a grid.
            if (FocusedCharacter.CurrentGrid != null) {
                FocusedCharacter.SeeDirection = StartDirection;
                WarInfo.MovementController.RotateCharacter(FocusedCharacter);
            }

            FocusedCharacter = null;
            Arrow.gameObject.SetActive(false);
            // StateEnd is cleared and only base.EndState runs, so this path does not set the
            // turn's rotated flag.
            StateEnd = null;
            base.EndState();
        }

        public delegate void OnCancel();
    }
}
