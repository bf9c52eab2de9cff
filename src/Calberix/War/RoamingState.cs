/*
 * Moves a map cursor over the battlefield grids and shows who stands on the chosen grid. Each
 * frame UpdateState reads the axes: the first input after the cursor has settled on a grid flicks
 * it one step in the pushed direction, further held input slides it freely inside the border box,
 * and once input stops SelectGrid snaps it to the nearest grid and makes that grid current.
 * Confirm opens CheckDetail for a grid holding characters and comes back through BackToRoaming,
 * ChangeTabR toggles the objective panel, and Cancel ends the state. The current grid is kept
 * across restarts.
 */
using Rewired;
using UnityEngine;
using Calberix.GameSettings;

namespace Calberix.War {
    public class RoamingState : WarState {
        /// <summary>
        /// World units per second for free cursor movement, scaled by Time.deltaTime.
        /// </summary>
        private const float CursorMoveSpeed = 10f;
        /// <summary>
        /// Grid under the cursor; other states set it before StartState, and StartState falls back
        /// to the first ally base grid when it is null.
        /// </summary>
        public Grid _currentGrid;
        private GameObject _FocusedTarget;
        [SerializeField] private RoamingPointer roamingPointer;
        [SerializeField] private ObjectivePanel objectivePanel;

        [SerializeField] private GameObject moveStateUI;

        [SerializeField] private GameObject moveAC;


        /// <summary>
        /// Bounds for free movement: x is checked against world x and y against world z, with
        /// SouthWest the minimum and NorthEast the maximum.
        /// </summary>
        [SerializeField] private Vector2 SouthWestBorder;
        [SerializeField] private Vector2 NorthEastBorder;
        public WarFieldInfo fieldInfo;
        /// <summary>
        /// True once the cursor has snapped to a grid; the next axis input then flicks instead of
        /// sliding, and Flick clears it.
        /// </summary>
        private bool flickReady = false;
        private ObjectFinder _ObjectFinder;
        /// <summary>
        /// Flick base distance, set in StartState to 0.85 of the grid drawer's deltaCoord.
        /// </summary>
        private float deltaCoord;

        private bool objectiveShowing;

        public override void StartState() {
            _ObjectFinder = new ObjectFinder();

            EventManager.Instance.TriggerEvent(new SetPointerActive(true, false));
            EventManager.Instance.TriggerEvent(new SetInfoActive(false));

            EventManager.Instance.TriggerEvent(new SetPointerMode(true));

            // Example: a drawer deltaCoord of 2 gives 1.7 here, and Flick then offsets by 1.7 +
            // 0.17 = 1.87 along each axis it moves on.
            deltaCoord = WarInfo.GridController.GridDrawer.deltaCoord * 0.85f;

            if (_currentGrid == null)
                _currentGrid = WarInfo.WarParticipant.TroopStarter.AllyBaseGrids[0];

            ShowCharacterPanel();
            moveStateUI.SetActive(true);
            moveAC.SetActive(false);
            fieldInfo.GetComponent<CanvasGroup>().alpha = 1;
            fieldInfo.ClearStats();
            // The cursor starts centred on the current grid, and the camera follows the cursor's
            // transform.
            roamingPointer.transform.position = _currentGrid.transform.position;
            roamingPointer.IsRoaming = true;
            CameraToGridFocus(roamingPointer.transform);
            WarInfo.WarUIController.ActivateTopPanel();
            base.StartState();
        }

        public override void EndState() {
            roamingPointer.IsRoaming = false;


            moveStateUI.SetActive(false);
            objectivePanel.Close();
            objectiveShowing = false;


            EventManager.Instance.TriggerEvent(new SetPointerMode(false));

            base.EndState();
        }

        public override void UpdateState() {
            // Input is ignored until the base state reports it has started.
            if (!StateStarted) return;

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel")) {
                WarInfo.CharacterPanelController.HideAllyPanel();
                WarInfo.CharacterPanelController.HideEnemyPanel();

                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);

                // The panels are hidden now; EndState itself goes through WaitEndOfFrameToEnd.
                WaitEndOfFrameToEnd(EndState);
            }

            // The detail view only opens when a grid is set and holds at least one character;
            // otherwise Confirm does nothing.
            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm")
                && _currentGrid != null
                && _currentGrid.GetCharacterInsideGrid().Count > 0) {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);

                WaitEndOfFrameToEnd(MoveToCheckDetail);
            }

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR")) {
                ToggleShowObjective();
            }

            var movingAxisX
                = CalberixUtility.GetAxisRawHorizontal();
            var movingAxisY
                = CalberixUtility
                    .GetAxisRawVertical();


            // With input, a settled cursor flicks once; after that, held input moves the cursor
            // freely until it is released.
            if (movingAxisX != 0f || movingAxisY != 0f) {
                if (flickReady && _currentGrid != null) {
                    var targetDirection = WarDirection.None;
                    // The signs of the raw axes pick one of eight directions: both non-zero gives
                    // a diagonal, one non-zero a straight direction. Example: x = 1 and y = -1
                    // gives SouthEast.
                    if (movingAxisX != 0f && movingAxisY != 0f) {
                        if (movingAxisX > 0 && movingAxisY > 0) {
                            targetDirection = WarDirection.NorthEast;
                        }

                        if (movingAxisX < 0 && movingAxisY > 0) {
                            targetDirection = WarDirection.NorthWest;
                        }

                        if (movingAxisX > 0 && movingAxisY < 0) {
                            targetDirection = WarDirection.SouthEast;
                        }

                        if (movingAxisX < 0 && movingAxisY < 0) {
                            targetDirection = WarDirection.SouthWest;
                        }
                    }
                    else if (movingAxisX != 0f) {
                        if (movingAxisX > 0)
                            targetDirection = WarDirection.East;
                        else
                            targetDirection = WarDirection.West;
                    }
                    else if (movingAxisY != 0f) {
                        if (movingAxisY > 0)
                            targetDirection = WarDirection.North;
                        else
                            targetDirection = WarDirection.South;
                    }


                    Flick(targetDirection);
                }
                else if (!flickReady) {
                    // Example: at 60 frames per second with a full axis, the cursor moves 10 ×
                    // 1/60 ≈ 0.167 units this frame.
                    var movement = new Vector3(movingAxisX * Time.deltaTime * CursorMoveSpeed, 0,
                        movingAxisY * Time.deltaTime * CursorMoveSpeed);
                    // Each axis is checked alone, so at a border the blocked component is zeroed
                    // while the other still moves.
                    if (roamingPointer.transform.position.x + movement.x > NorthEastBorder.x ||
                        roamingPointer.transform.position.x + movement.x < SouthWestBorder.x)
                        movement.x = 0;

                    if (roamingPointer.transform.position.z + movement.z > NorthEastBorder.y ||
                        roamingPointer.transform.position.z + movement.z < SouthWestBorder.y)
                        movement.z = 0;

                    roamingPointer.transform.position += movement;
                }
            }

            // Snapping runs on every frame with no axis input.
            if (movingAxisX == 0f && movingAxisY == 0f) {
                SelectGrid(_currentGrid);
            }

            base.UpdateState();
        }


        private void Flick(WarDirection inputDirection) {
            // The offset is 1.1 × deltaCoord on each axis the direction uses, signed by it, so
            // diagonals move on both axes; WarDirection.None leaves the vector zero and puts the
            // cursor on the grid centre.
            Vector3 flickVector = new Vector3();
            switch (inputDirection) {
                case WarDirection.East:
                    flickVector.x = deltaCoord + (deltaCoord * 0.1f);
                    break;
                case WarDirection.SouthEast:
                    flickVector.x = deltaCoord + (deltaCoord * 0.1f);
                    flickVector.z = -1 * (deltaCoord + (deltaCoord * 0.1f));
                    break;
                case WarDirection.South:
                    flickVector.z = -1 * (deltaCoord + (deltaCoord * 0.1f));
                    break;
                case WarDirection.SouthWest:
                    flickVector.x = -1 * (deltaCoord + (deltaCoord * 0.1f));
                    flickVector.z = -1 * (deltaCoord + (deltaCoord * 0.1f));
                    break;
                case WarDirection.West:
                    flickVector.x = -1 * (deltaCoord + (deltaCoord * 0.1f));
                    break;
                case WarDirection.NorthWest:
                    flickVector.x = -1 * (deltaCoord + (deltaCoord * 0.1f));
                    flickVector.z = deltaCoord + (deltaCoord * 0.1f);
                    break;
                case WarDirection.North:
                    flickVector.z = deltaCoord + (deltaCoord * 0.1f);
                    break;
                case WarDirection.NorthEast:
                    flickVector.x = deltaCoord + (deltaCoord * 0.1f);
                    flickVector.z = deltaCoord + (deltaCoord * 0.1f);
                    break;
                default:
                    break;
            }

            // Measured from the current grid's centre, not from the cursor's present position.
            roamingPointer.transform.position = _currentGrid.transform.position + flickVector;
            flickReady = false;
        }

        private void SelectGrid(Grid grid) {
            SearchNearbyFocuseable(roamingPointer.transform);
            // Only a found object with a Grid component counts: the cursor may then flick again,
            // moves to that grid's centre and makes it current. If nothing is found, flickReady
            // and the current grid stay as they were.
            if (_FocusedTarget != null && _FocusedTarget.GetComponent<Grid>() != null) {
                flickReady = true;
                // Nothing happens when the pointer is already at the centre of the current grid,
                // which keeps the pointer from being set again every idle frame.
                if (_currentGrid != null && _FocusedTarget.GetComponent<Grid>().ID == _currentGrid.ID
                    && roamingPointer.transform.position == _FocusedTarget.transform.position) {
                    return;
                }

                roamingPointer.transform.position = _FocusedTarget.transform.position;
                _currentGrid = _FocusedTarget.GetComponent<Grid>();
            }
        }

        private void CameraToGridFocus(Transform grid) {
            EventManager.Instance.TriggerEvent(new ChangeCameraFocus(grid));
        }

        //Search Nearby grid that pointer can focus on and set it as focused.
        private void SearchNearbyFocuseable(Transform target) {
            var foundFocuseable = _ObjectFinder.FindNearestObject(target, "Grid");
            // A failed search clears the target, so SelectGrid leaves the cursor where it is.
            if (foundFocuseable != null) {
                _FocusedTarget = foundFocuseable.gameObject;
            }
            else {
                _FocusedTarget = null;
            }
        }

        public void ShowCharacterPanel() {
            // Panels are cleared only when the grid holds characters, so an empty grid leaves the
            // previous contents; any non-Ally faction goes to the enemy panel.
            var characters = _currentGrid.GetCharacterInsideGrid();

            if (characters.Count > 0) {
                WarInfo.CharacterPanelController.ClearEnemyPanel();
                WarInfo.CharacterPanelController.ClearAllyPanel();
            }

            foreach (var character in characters) {
                if (character.FactionType == WarFaction.Ally) {
                    WarInfo.CharacterPanelController.UpdateAllyPanel(character);
                }
                else {
                    WarInfo.CharacterPanelController.UpdateEnemyPanel(character);
                }
            }

            if (characters.Count > 0) {
                // The enemy panel stays hidden while the objective panel is open.
                WarInfo.TurnController.HighlightCards(characters, false);
                WarInfo.CharacterPanelController.ShowPanel(WarFaction.Ally);
                if (!objectiveShowing)
                    WarInfo.CharacterPanelController.ShowPanel(WarFaction.Enemy1);
            }
        }

        private void ToggleShowObjective() {
            // Closing the objective refills the character panels for the current grid; opening it
            // hides the enemy panel first.
            if (objectiveShowing) {
                objectivePanel.Close();
                objectiveShowing = false;
                if (_currentGrid != null)
                    ShowCharacterPanel();
            }
            else {
                WarInfo.CharacterPanelController.HideEnemyPanel();
                objectivePanel.Open();
                objectiveShowing = true;
            }
        }

        private void MoveToCheckDetail() {
            // Switched without starting so GridInCheck and the return callback are in place before
            // StartState.
            WarInfo.StateController.ChangeState(WarStateEnum.CheckDetail, false);
            CheckDetailState state = (CheckDetailState) WarInfo.StateController.CurrentState.State;
            state.GridInCheck = _currentGrid;
            state.StateEnd = BackToRoaming;
            WarInfo.StateController.StartState();
        }

        private void BackToRoaming() {
            // BackToPrevState does not call CleanTrigger, and StartState runs again with
            // _currentGrid unchanged, so the cursor returns to the same grid.
            WarInfo.StateController.BackToPrevState(WarStateEnum.Roaming);
        }
    }
}
