/*
 * Carries out a defend command for the character whose turn it is: applies a defend buff, marks
 * the character as defending, ends its turn and shifts morale. A coroutine then waits out the
 * animation, giving pikemen two extra buffs along the way. EndState then hides the panel, closes
 * the character turn and runs the special-event state with an end-of-turn trigger. When that event
 * state finishes, NewTurnCommand begins the next turn in the command state.
 */
namespace Calberix.War {
	#region Using

	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.Networking.NetworkSystem;

	#endregion

	public class DefendState : WarState {

		#region Public Methods

		public string defendBuffID;
		public string mercenaryDefendBuffID;
		public string pikemanSTRBuffID;
		public string pikemanCounterBuffID;
		private WarBuff GenericDefendBuff;
		private WarBuff MercenaryDefendBuff;
		private WarBuff PikemanSTRBuff;
		private WarBuff PikemanCounterBuff;

		/// <summary>
		/// Resolves each configured buff ID to its unique symbol and fetches the WarBuff from WarDB
		/// once, so StartState and the coroutine reuse the same buff objects.
		/// </summary>
		private void Start()
		{
			var DefendUniqueID = CalberixUtility.GetUniqueSymbol(defendBuffID);
			GenericDefendBuff = WarDB._Instance.GetBuff(DefendUniqueID);

			var MercenaryDefendUniqueID = CalberixUtility.GetUniqueSymbol(mercenaryDefendBuffID);
			MercenaryDefendBuff = WarDB._Instance.GetBuff(MercenaryDefendUniqueID);

			var PikemanSTRUniqueID = CalberixUtility.GetUniqueSymbol(pikemanSTRBuffID);
			PikemanSTRBuff = WarDB._Instance.GetBuff(PikemanSTRUniqueID);

			var PikemanCounterUniqueID = CalberixUtility.GetUniqueSymbol(pikemanCounterBuffID);
			PikemanCounterBuff = WarDB._Instance.GetBuff(PikemanCounterUniqueID);
		}
		public WarCharacter defendingCharacter;
		public override void StartState() {
			defendingCharacter = WarInfo.TurnController.PlayedCharacter;
			StartCoroutine(WaitAnimation());
            // Mercenaries get their own defend buff in place of the generic one, never both.
            if (defendingCharacter.WarClass == WarClass.Mercenary) {
                defendingCharacter.ApplyBuff(MercenaryDefendBuff);
            } else {
                defendingCharacter.ApplyBuff(GenericDefendBuff);
            }
			defendingCharacter.Defend();
			WarInfo.TurnController.PlayedCharacter.EndTurn();
			WarInfo.CharacterPanelController.CharacterCharged(defendingCharacter);
			WarInfo.WarParticipant.Morale.BoostAndDrainMoraleEven(defendingCharacter.FactionType, 1);
			base.StartState();
		}

		IEnumerator WaitAnimation()
		{
			// Timing example: a pikeman gets the STR buff at 0.3 s and the counter buff at 0.6 s.
			// The state then ends at 1.1 s when fast mode is on or the defender is not an ally, or
			// at 1.8 s otherwise; other classes end at 0.75 s or 1.2 s.
			if (defendingCharacter.WarClass == WarClass.Pikeman) {
				yield return new WaitForSeconds(0.3f);
				defendingCharacter.ApplyBuff(PikemanSTRBuff);
				yield return new WaitForSeconds(0.3f);
				defendingCharacter.ApplyBuff(PikemanCounterBuff);
				if (WarInfo.StateController.isFasten || defendingCharacter.FactionType != WarFaction.Ally) {
					yield return new WaitForSeconds(0.5f);
				} else {
					yield return new WaitForSeconds(1.2f);
				}
			} else {
				if (WarInfo.StateController.isFasten || defendingCharacter.FactionType != WarFaction.Ally) {
					yield return new WaitForSeconds(0.75f);
				} else {
					yield return new WaitForSeconds(1.2f);
				}
			}
			if (WarInfo.TurnController.PlayedCharacter.FactionType == WarFaction.Ally)
				WarInfo.CharacterPanelController.HideAllyPanel();
			else
				WarInfo.CharacterPanelController.HideEnemyPanel();
			EndState();
		}

		public override void EndState() {
			if (WarInfo.TurnController.PlayedCharacter.FactionType == WarFaction.Ally)
				WarInfo.CharacterPanelController.HideAllyPanel();
			else
				WarInfo.CharacterPanelController.HideEnemyPanel();
			base.EndState();
			WarInfo.TurnController.PlayedCharacter.EndTurn();
			WarInfo.TurnController.EndCharacterTurn();
			// The event state is switched to without starting it, so its trigger and StateEnd
			// callback can be set first; StartState is then called explicitly.
			WarInfo.StateController.ChangeState(WarStateEnum.WarSpecialEvent, false);
			var warSpecialEvent = WarInfo.StateController.CurrentState.State as WarSpecialEventState;
			warSpecialEvent.ScenarioTrigger = ScenarioTriggerType.EndGameTurn;
			warSpecialEvent.StateEnd = NewTurnCommand;
			WarInfo.StateController.StartState();
		}

		void NewTurnCommand() {
			WarInfo.TurnController.StartNewTurn();
			WarInfo.StateController.ChangeState(WarStateEnum.Command, true);
		}

		#endregion Public Methods
	}
}
