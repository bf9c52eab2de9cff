/*
 * Holds the war states as enum and state pairs, runs the current one each frame and switches
 * between them. StartController marks every state first-time, initialises only the Command state,
 * then enters FirstState. ChangeState and BackToPrevState look up a pair by enum and can hold back
 * StartState so callers can set up the new state first. While enabled, it registers itself in
 * WarInfo.
 */
using System;
using UnityEngine;
using Calberix.GameSettings;
using Object = System.Object;

namespace Calberix.War {
    public class StateController : MonoBehaviour {
        [SerializeField] private WarStateEnum FirstState;
        public WarStateEnumPair[] WarStates;

        public WarStateEnumPair CurrentState;

        public bool WarFinished;
        public bool isFasten;
        public WarLegends LegendController;

        private void OnEnable() {
            WarInfo.StateController = this;
            WarFinished = false;
            isFasten = false;
        }

        private void OnDisable() {
            // The current state is ended before the reference in WarInfo is cleared.
            ResetAllState();
            WarInfo.StateController = null;
        }

        public void StartController() {
            for (int i = 0; i < WarStates.Length; i++) {
                WarStates[i].State.isFirstTime = true;

                if (WarStates[i].StateEnum == WarStateEnum.Command)
                    WarStates[i].State.InitState();
            }

            ChangeState(FirstState);
        }

        public void StartState() {
            LegendController.SwitchActiveLegend(CurrentState.StateEnum);
            CurrentState.State.StartState();
        }

        public void ResetAllState() {
            if (CurrentState.State != null)
                CurrentState.State.EndState();
        }

        private void Update() {
            // Updates pause while StateStatus[2] is set.
            if (GlobalGameStatus.Instance.StateStatus[2]) return;
            if (CurrentState.State != null)
                CurrentState.State.UpdateState();
        }

        public void ChangeState(WarStateEnum newState, bool StartImmediate = true) {
            // Array.Find returns the first pair with this enum; if its State is null, nothing
            // changes.
            var foundStatePair = Array.Find(WarStates, x => x.StateEnum == newState);
            if (foundStatePair.State != null) {
                CurrentState = foundStatePair;

                // CleanTrigger runs only here; BackToPrevState does not call it.
                CurrentState.State.CleanTrigger();

                if (StartImmediate) {
                    StartState();
                }
            }
        }

        public void BackToPrevState(WarStateEnum newState, bool StartImmediate = true) {
            var foundStatePair = Array.Find(WarStates, x => x.StateEnum == newState);
            if (foundStatePair.State != null) {
                CurrentState = foundStatePair;
                if (StartImmediate) {
                    StartState();
                }
            }
        }
    }
}
