/*
 * Trigger tied to one character, matched by the hash of its unique ID: it fires when that
 * character has died, is the first attacker in the battle state, is at or below 40% health or
 * dead, or holds the first entry of this turn's data. Init maps each event to a trigger point.
 */
using UnityEngine;

namespace Calberix.War {
	public class WarScenarioTrigger_SpecificUnit : WarScenarioTrigger {
		public CharacterAction EventType;
		public string SpecificCharacterUniqueID;
		double TargetHash;
		public string SecondPersonUniqueID;
		double SecondPersonHash;

		#region implemented abstract members of WarScenarioTrigger
		public override void Init (WarScenario parentScenario)
		{	
			base.Init (parentScenario);
			TargetHash = CalberixUtility.GetUniqueSymbol(SpecificCharacterUniqueID);
			SecondPersonHash = CalberixUtility.GetUniqueSymbol(SecondPersonUniqueID);

			// Events not listed keep whatever TriggerType was set before.
			switch(EventType) {
			case CharacterAction.Attack:
				TriggerType = ScenarioTriggerType.PostDead;
				break;
			case CharacterAction.Die:
				TriggerType = ScenarioTriggerType.PostDead;
				break;
			case CharacterAction.EndTurn:
				TriggerType = ScenarioTriggerType.EndCharacterTurn;
				break;
			case CharacterAction.LowHealth:
				TriggerType = ScenarioTriggerType.PostDead;
				break;
			case CharacterAction.StartTurn:
				TriggerType = ScenarioTriggerType.EndGameTurn;
				break;
			}
		}

		public override bool IsTriggered ()
		{
			if(EventType == CharacterAction.Die) {
				return WarInfo.WarParticipant.ParticipantCondition.GetAllKilledCharacters().Find(x=>x.HashUniqueID == TargetHash) != null;
			} else if(EventType == CharacterAction.Attack) {
				BattleState targetState = System.Array.Find(WarInfo.StateController.WarStates, x => x.StateEnum == WarStateEnum.Battle).State as BattleState;
				// Only the first attacker is compared.
				return targetState.AttackingCharacter[0].HashUniqueID == TargetHash;
			} else if(EventType == CharacterAction.LowHealth) {
				WarCharacter character = WarInfo.WarParticipant.ParticipantCondition.GetAllAliveCharacters().Find(x=>x.HashUniqueID == TargetHash);
				if(character != null) {
					// E.g. max health 200 fires at 80 or less.
					return character.Health.Value <= character.Health.MaxValue * 0.4f;
				}

				// A character no longer alive still counts as low health if it is among the
				// killed.
				return WarInfo.WarParticipant.ParticipantCondition.GetAllKilledCharacters().Find(x=>x.HashUniqueID == TargetHash) != null;
			} else if(EventType == CharacterAction.StartTurn) {
				return WarInfo.TurnController.ThisTurnDatas[0].Character.HashUniqueID == TargetHash;
			}

			return false;
		}
		#endregion
	}
}
