/*
 * Runs the pre-battle deployment menu. It loads the ally candidates sorted by ID, works out how
 * many generals may be placed, and lets the player pick, remove or inspect them through a
 * selection controller. Picking a general hands that candidate to the Deployment state, Menu opens
 * Roaming with a return callback, and Cancel moves on to ConfirmPreparation. EndState is called
 * before each of these switches, and Deployment and Roaming are switched without starting so their
 * fields can be filled first. The placed count is deployedUnits plus preDeployedGeneral, checked
 * against generalNumFinish.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Calberix.GameSettings;
using Calberix.core;

namespace Calberix.War {
    public class PreparationState : WarState {
        /// <summary>
        /// Default cap on placed generals; StartState replaces it with playerMaxGeneral when that
        /// value is positive.
        /// </summary>
        private int maxDeployedGeneral = 6;

        [SerializeField] private SelectionPanel selectionPanel;
        [SerializeField] private ObjectivePanel objectivePanel;

        [SerializeField] private GeneralSelectionController selectionController;
        /// <summary>
        /// Candidates sorted by ascending ID; the buttons are built from this list, and button
        /// indexes (highlightedIdx, the idx given to DeployCharacter) are used to index it.
        /// </summary>
        private List<WarCharacter> _DeploymentCandidates;

        private int indexSelectedCharacer = 0;

        [SerializeField] private DeploymentPanel deploymentPanel;

        /// <summary>
        /// When true, StartState jumps straight to confirmation once every slot is filled; it is
        /// cleared after one jump and set again by OnEnable and MoveToDeployment, so each return
        /// from Deployment can skip again.
        /// </summary>
        bool skipToConfirmation = true;
        /// <summary>
        /// Number of generals that counts as a full deployment: candidates plus pre-deployed units,
        /// capped at maxDeployedGeneral.
        /// </summary>
        int generalNumFinish = 0;
        int deployedUnits = 0;
        /// <summary>
        /// Ally units already active when no candidate was deployed at start; it is only reassigned
        /// in that case, so otherwise it keeps its last value.
        /// </summary>
        int preDeployedGeneral;

        /// <summary>
        /// Switches UpdateState between the main menu input and the detail view, where only Cancel
        /// is read.
        /// </summary>
        private bool isCheckingDetail = false;

        private void OnEnable() {
            indexSelectedCharacer = 0;
            skipToConfirmation = true;
        }

        public override void InitState() {
            // Runs only on the first start after StartController marks the state first-time; it
            // focuses the first general button and enables as many buttons as there are
            // candidates.
            if (isFirstTime) {
                selectionPanel.LastActive = selectionController.GeneralButtons[0].gameObject;
                selectionController.InitActiveGeneralButtons(_DeploymentCandidates.Count);
                isFirstTime = false;
            }
        }

        public override void StartState() {
            EventManager.Instance.TriggerEvent(new SetPointerActive(false, false));
            EventManager.Instance.TriggerEvent(new SetInfoActive(false));

            _DeploymentCandidates = new List<WarCharacter>();
            _DeploymentCandidates = WarInfo.WarParticipant
                .getDeploymentCandidates();
            _DeploymentCandidates.Sort((a, b) =>
                a.ID.CompareTo(b.ID));

            // InitState reads _DeploymentCandidates.Count, so it must run after the list is
            // loaded.
            InitState();
            selectionController.gameObject.SetActive(true);

            // The controller builds the candidate buttons and returns a count that is kept as
            // deployedUnits.
            deployedUnits = selectionController.InitCandidatesButtons(_DeploymentCandidates);

            // 시작 카메라 포커스 위치를 시작 타일로?
            if (deployedUnits == 0) {
                EventManager.Instance.TriggerEvent(
                    new ChangeCameraFocus(WarInfo.WarParticipant.TroopStarter.AllyBaseGrids[0].transform));
            }

            if (deployedUnits == 0) {
                preDeployedGeneral = WarInfo.WarParticipant.ParticipantCondition.AllyCondition.ActiveUnits.Count;
            }

            // Example for the cap below: with max 6, four candidates and three pre-deployed units,
            // 4 + 3 = 7 exceeds 6, so generalNumFinish is 6; with two candidates and one
            // pre-deployed unit it is 3.
            if (WarInfo.WarParticipant.playerMaxGeneral > 0) maxDeployedGeneral = WarInfo.WarParticipant.playerMaxGeneral;

            // Max General을 넘어가면 max로 설정, 아니면 후보수로
            generalNumFinish = (_DeploymentCandidates.Count + preDeployedGeneral > maxDeployedGeneral)
                ? maxDeployedGeneral
                : _DeploymentCandidates.Count + preDeployedGeneral;

            deploymentPanel.InitDeployableCount(generalNumFinish);
            // The shown count includes pre-deployed units, so the panel can start partly filled.
            deploymentPanel.UpdateCount(deployedUnits + preDeployedGeneral);

            // No comrade
            if (_DeploymentCandidates.Count == 0) {
                MoveToWarStart();
                return;
            }

            // Already Full
            if (deployedUnits == generalNumFinish && skipToConfirmation) {
                // Only deployedUnits is compared here, not its sum with preDeployedGeneral; the
                // flag is cleared first so the next StartState does not skip again unless OnEnable
                // or MoveToDeployment sets it.
                skipToConfirmation = false;
                MoveToConfirmation();
                return;
            }

            isCheckingDetail = false;
            WarInfo.WarUIController.ActivateTopPanel();
            selectionPanel.Activate();
            objectivePanel.Open();

            // Button confirmation from the selection controller is routed to DeployCharacter.
            selectionController.ConfirmSelection = DeployCharacter;
            base.StartState();
        }

        public override void UpdateState() {
            if (!isCheckingDetail) {
                if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel")) {
                    // Confirmation needs at least one unit on the field, pre-deployed ones
                    // included; with none, the count panel blinks red instead.
                    if (deployedUnits + preDeployedGeneral > 0) {
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);

                        MoveToConfirmation();
                    }
                    else {
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);

                        deploymentPanel.Redblink();
                    }
                }

                if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Delete")) {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);

                    // Does nothing if the highlighted general is not deployed, though the cancel
                    // sound still plays.
                    UndeployHighlightedCharacter();
                }

                if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Menu")) {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);

                    // Roaming is reached through WaitEndOfFrameToEnd rather than called directly.
                    WaitEndOfFrameToEnd(ChangeToRoaming);
                }

                if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR")) {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);

                    // The flag is set as the detail view opens, so later frames only listen for
                    // Cancel.
                    isCheckingDetail = true;
                    selectionController.CheckPassiveAndArcana();
                }
            }
            else {
                if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel")) {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);

                    isCheckingDetail = false;
                    selectionController.EndCheckDetail();
                }
            }


            base.UpdateState();
        }

        public override void EndState() {
            selectionController.gameObject.SetActive(false);
            objectivePanel.Close();

            // The panel can be inactive here, for example when StartState went to war start or
            // confirmation before Activate was called.
            if (selectionPanel.isActiveAndEnabled) {
                selectionPanel.Diactivate();
            }

            base.EndState();
        }

        private void InitializeState() {
        }

        private void MoveToWarStart() {
            EndState();

            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
            // EndState runs now; the switch to WarStart goes through WaitEndOfFrameToEnd.
            WaitEndOfFrameToEnd(StartWar);
        }

        private void StartWar() {
            WarInfo.StateController.ChangeState(WarStateEnum.WarStart);
        }

        private void UndeployHighlightedCharacter() {
            var candidate = _DeploymentCandidates[selectionController.highlightedIdx];
            // Only a deployed general is removed: its unit is deactivated on the grid it stands
            // on, its button goes back to white with black text, and the counter drops by one.
            if (candidate.IsDeployed) {
                candidate.IsDeployed = false;
                WarInfo.WarParticipant.SetNonActiveUnit(WarFaction.Ally, candidate.UniqueID,
                    candidate.CurrentGrid.ParentGrid.ID);

                selectionController.GeneralButtons[selectionController.highlightedIdx].GetComponent<Image>()
                    .color = new Color(1, 1, 1, 1);


                selectionController.GeneralButtons[selectionController.highlightedIdx].GetComponentInChildren<Text>()
                    .color = Color.black;

                deployedUnits--; // 여기서 이 카운트 사용하니까 때어내면 뺴면됨

                deploymentPanel.UpdateCount(deployedUnits + preDeployedGeneral);
            }
        }

        private void DeployCharacter(int idx) {
            // Allowed while a slot is free, or for a general already deployed even when all slots
            // are taken. Example: with generalNumFinish 6, four deployed and two pre-deployed, 6 <
            // 6 fails, so only an already deployed general can be picked.
            if (deployedUnits + preDeployedGeneral < generalNumFinish || _DeploymentCandidates[idx].IsDeployed) {
                indexSelectedCharacer = idx;
                // Remembers the picked button as the panel's last active object.
                selectionPanel.LastActive = selectionController.GeneralButtons[idx].gameObject;
                WaitEndOfFrameToEnd(MoveToDeployment);

                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
            }
            else {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);

                deploymentPanel.Redblink();
            }
        }

        private void ChangeToRoaming() {
            WarInfo.CharacterPanelController.HideAllyPanel();

            EndState();
            // Switched without starting so the grid and the end callback can be set before
            // StartState runs.
            WarInfo.StateController.ChangeState(WarStateEnum.Roaming, false);

            var state = WarInfo.StateController.CurrentState.State as RoamingState;
            // If the highlighted general is deployed, roaming starts on its grid; otherwise
            // RoamingState keeps its previous grid, or uses the first ally base grid when it has
            // none.
            if (_DeploymentCandidates[selectionController.highlightedIdx].IsDeployed) {
                state._currentGrid = _DeploymentCandidates[selectionController.highlightedIdx].CurrentGrid.ParentGrid;
            }

            // Leaving roaming calls MoveToPreparation, which restarts this state.
            WarInfo.StateController.CurrentState.State.StateEnd = MoveToPreparation;
            WarInfo.StateController.StartState();
        }

        public void MoveToDeployment() {
            EndState();
            // Re-armed so that, back from deployment, StartState skips to confirmation once all
            // slots are filled.
            skipToConfirmation = true;
            WarInfo.StateController.ChangeState(WarStateEnum.Deployment, false);
            DeploymentState deploymentState = (DeploymentState) WarInfo.StateController.CurrentState.State;
            deploymentState._DeploymentCandidate = _DeploymentCandidates[indexSelectedCharacer];
            // The picked candidate and an empty grid are set before StartState, since ChangeState
            // was told not to start.
            deploymentState._currentGrid = null;
            WarInfo.StateController.StartState();
        }

        void StartDeploymentState() {
            WarInfo.StateController.ChangeState(WarStateEnum.Deployment);
        }

        public void MoveToConfirmation() {
            EndState();

            WaitEndOfFrameToEnd(ToConfirmation);
        }

        private void ToConfirmation() {
            WarInfo.StateController.ChangeState(WarStateEnum.ConfirmPreparation);
        }

        /// <summary>
        /// Used as the roaming end callback; ChangeState starts this state immediately.
        /// </summary>
        public void MoveToPreparation() {
            WarInfo.StateController.ChangeState(WarStateEnum.Preparation);
        }
    }
}
