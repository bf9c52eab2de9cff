/*
 * Fires at the end of any game turn once the turn counter reaches TurnTriggered, counted from Init
 * when isRelative; e.g. relative, started at turn 4, TurnTriggered 2 fires from turn 6.
 */
using UnityEngine;

namespace Calberix.War {
	public class WarScenarioTrigger_Turn : WarScenarioTrigger {
		public int TurnTriggered;
		public bool isRelative;
		private int TurnStart;

		#region implemented abstract members of WarScenarioTrigger
		public override void Init (WarScenario parentScenario)
		{
			base.Init (parentScenario);

			TriggerType = ScenarioTriggerType.EndGameTurn;
			if(isRelative) {
				TurnStart = WarInfo.TurnController.currentTurn;
			} else TurnStart = 0;
		}

		public override bool IsTriggered ()
		{
			return WarInfo.TurnController.currentTurn >= TurnTriggered + TurnStart;
		}
		#endregion
	}
}
