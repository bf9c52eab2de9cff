/*
 * Shows the selection panel on entry and lets the player either confirm, which moves the war to
 * its start state, or cancel back to preparation. Each choice ends this state, plays its UI sound,
 * and hands the state change to WarState's WaitEndOfFrameToEnd instead of calling it directly.
 */
namespace Calberix.War {
    #region Using


    using UnityEngine;
    using UnityEngine.Networking.NetworkSystem;
    using UnityEngine.UI;
    #endregion

    public class ConfirmPreparationState : WarState {
        public SelectionPanel panel;

        #region Public Methods

        public override void StartState() {
            panel.Activate();
            base.StartState();
        }

        public override void EndState() {
            // If the panel is inactive, Diactivate is skipped and its CanvasGroup is made
            // transparent and non-interactable instead, so the panel ends up hidden either way.
            if (panel.isActiveAndEnabled) panel.Diactivate();
            else {
                panel.GetComponent<CanvasGroup>().interactable = false;
                panel.GetComponent<CanvasGroup>().alpha = 0;
            }

            base.EndState();
        }

        public void MoveToWarStart() {
            EndState();
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
            WaitEndOfFrameToEnd(StartWar);
        }

        private void StartWar() {
            WarInfo.StateController.ChangeState(WarStateEnum.WarStart, true);
        }

        public void MoveToPreparation() {
            EndState();

            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cancel);
            WaitEndOfFrameToEnd(BackToPreparation);
        }

        private void BackToPreparation() {
            WarInfo.StateController.ChangeState(WarStateEnum.Preparation, true);
        }

        #endregion Public Methods
    }
}
