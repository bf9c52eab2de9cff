/*
 * Opens a battle: the black cover, made opaque on enable, fades out over one second, and after 0.8
 * s the state starts and runs the pre-preparation special event. That event's end callback ends
 * this state and moves to Preparation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Calberix.War
{
	public class OpeningState : WarState
	{
		[SerializeField]
		private CanvasGroup BlackScreen;

		public override void StartState()
		{
			EventManager.Instance.TriggerEvent(new SetPointerActive(false));
			EventManager.Instance.TriggerEvent(new SetInfoActive(false));
			WarInfo.WarUIController.MainUI.alpha = 1f;
			StartCoroutine(FadeAndStart());
		}

		private void ToEvent()
		{
			WarInfo.StateController.ChangeState(WarStateEnum.WarSpecialEvent, false);
			WarSpecialEventState warSpecialEventState = WarInfo.StateController.CurrentState.State as WarSpecialEventState;
			warSpecialEventState.ScenarioTrigger = ScenarioTriggerType.PrePreparation;
			warSpecialEventState.StateEnd = MoveToPreparation;
			WarInfo.StateController.StartState();
		}

		private void MoveToPreparation()
		{
			EndState();
			// Preparation is entered only when WarDataComplete returns true; otherwise this state
			// is simply ended.
			if (WarInfo.WarDataComplete())
			{
				WarInfo.StateController.ChangeState(WarStateEnum.Preparation, true);
			}
		}

		private IEnumerator FadeAndStart()
		{
			BlackScreen.DOFade(0f, 1f);
			// Continues while the one-second fade is still finishing.
			yield return new WaitForSeconds(0.8f);
			base.StartState();
			ToEvent();
		}

		private void OnEnable()
		{
			BlackScreen.alpha = 1f;
		}
	}
}
