/*
 * Tip trigger for three cases: a controllable next character ready for an arcana, a controllable
 * move that passed a special grid, or a passive skill taking effect. Init picks the trigger point
 * from the case and skill, and IsTriggered reads turn and state-machine state for that case.
 */
using UnityEngine;
using Calberix.core;

namespace Calberix.War {
	public class WarScenarioTrigger_PassiveSkill : WarScenarioTrigger {
		public enum OtherWarTipTrigger {PassiveSkills, ArcanaReady, SpecialGrid}
		public OtherWarTipTrigger TipTrigger;
		public PassiveSkillType TriggeredSkill;

		#region implemented abstract members of WarScenarioTrigger
		public override void Init (WarScenario parentScenario)
		{
			if(TipTrigger == OtherWarTipTrigger.ArcanaReady) {
				TriggerType = ScenarioTriggerType.EndGameTurn;
			}

			if(TipTrigger == OtherWarTipTrigger.SpecialGrid) {
				TriggerType = ScenarioTriggerType.PostMove;
			}

			if(TipTrigger == OtherWarTipTrigger.PassiveSkills) {
				// These four skills are checked at the end of the game turn; any other passive is
				// checked after deaths, through the battle handler.
				if(TriggeredSkill == PassiveSkillType.DefendPlus || TriggeredSkill == PassiveSkillType.SpearBarricade
					|| TriggeredSkill == PassiveSkillType.Wayfarer || TriggeredSkill == PassiveSkillType.FocusedShot) {
					TriggerType = ScenarioTriggerType.EndGameTurn;
				} else TriggerType = ScenarioTriggerType.PostDead;
			}
			base.Init (parentScenario);
		}

		public override bool IsTriggered ()
		{
			if(TipTrigger == OtherWarTipTrigger.ArcanaReady) {
				if(WarInfo.TurnController.GetNextTurnCharacter().Controllable) {
					// Ready means full AP and AC that, after this turn's regen, reaches 3; e.g. AC
					// 2 with regen 1 gives 3 and fires.
					return (WarInfo.TurnController.GetNextTurnCharacter().AP == WarInfo.TurnController.GetNextTurnCharacter().MaxAP) &&
					(WarInfo.TurnController.GetNextTurnCharacter().AC + (int)WarInfo.TurnController.GetNextTurnCharacter().Attributes[WarAttribute.ACRegen] >= 3);
				} else return false;
			}

			if(TipTrigger == OtherWarTipTrigger.SpecialGrid) {
				if(WarInfo.TurnController.GetNextTurnCharacter().Controllable) {
					// Reads the flag left by the move animation state.
					CommandMoveAnimationState move = System.Array.Find(WarInfo.StateController.WarStates, x => x.StateEnum == WarStateEnum.CommandMoveAnimation).State as CommandMoveAnimationState;
					return move.PassedSpecialGrid;
				} else return false;
			}
			if(TipTrigger == OtherWarTipTrigger.PassiveSkills) {
				if (TriggeredSkill == PassiveSkillType.DefendPlus || TriggeredSkill == PassiveSkillType.SpearBarricade)
				{
					// Defend-type skills look at the defending character held by the defend state;
					// no one defending means no tip.
					DefendState x = System.Array.Find(WarInfo.StateController.WarStates, y => y.StateEnum == WarStateEnum.Defend).State as DefendState;
					if (x.defendingCharacter == null) return false;
					return x.defendingCharacter.Controllable && x.defendingCharacter.HasPassiveOfType(TriggeredSkill);
				}
				else if (TriggeredSkill == PassiveSkillType.Wayfarer || TriggeredSkill == PassiveSkillType.FocusedShot)
				{
					if (WarInfo.TurnController.GetNextTurnCharacter().Controllable && WarInfo.TurnController.GetNextTurnCharacter().HasPassiveOfType(TriggeredSkill))
					{
						// Strictly above 3 here, unlike the arcana check: AC 2 with regen 1 gives
						// 3 and does not fire.
						return WarInfo.TurnController.GetNextTurnCharacter().AC + (int)WarInfo.TurnController.GetNextTurnCharacter().Attributes[WarAttribute.ACRegen] > 3;
					}
				}
				else
				{
					BattleState x = System.Array.Find(WarInfo.StateController.WarStates, y => y.StateEnum == WarStateEnum.Battle).State as BattleState;
					return x.battleHandler.CheckTriggeredSkill(TriggeredSkill);
				}
			}

			return false;
		}
		#endregion
	}
}
