/*
 * Opening state of a war: it starts the turn controller, focuses the camera on the initial vision,
 * and plays the start sound and animation. After two seconds it attaches all health bars, ends
 * itself and hands off to the special-event state with the EndGameTurn trigger. When that special
 * event finishes, ToCommand fades in the card panel and moves to the Command state.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Calberix
{
    namespace War
    {
        public class WarStartState : WarState
        {
            [SerializeField] private Animator WarStartAnimator;
            public override void StartState()
            {
                WarInfo.TurnController.Initiate();
                EventManager.Instance.TriggerEvent(new ChangeCameraFocus(WarInfo.WarVisionController.InitialVision.transform));
                // The coroutine's first step is a two-second wait, so its hand-off runs well after
                // base.StartState has returned.
                StartCoroutine(WaitAnimation());
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Start);
                WarStartAnimator.Play("War Start Play", 0);
                base.StartState();
            }

            private IEnumerator WaitAnimation()
            {
                yield return new WaitForSeconds(2f);
                WarInfo.WarParticipant.AttachAllHealthBar();
                //Waiting animation for start
                EndState();
                WarInfo.StateController.ChangeState(WarStateEnum.WarSpecialEvent, false);
                // The as-cast yields null if the state now current is not a WarSpecialEventState.
                var specialEvent = WarInfo.StateController.CurrentState.State as WarSpecialEventState;
                specialEvent.ScenarioTrigger = ScenarioTriggerType.EndGameTurn;
                // Set after ChangeState and before StartState, so the special event's completion
                // calls ToCommand.
                specialEvent.StateEnd = ToCommand;
                WarInfo.StateController.StartState();
            }

            private void ToCommand()
            {
                WarInfo.WarUIController.CardPanel.DOFade(1, 0.5f);
                WarInfo.StateController.ChangeState(WarStateEnum.Command, true);
            }
        }
    }
}
