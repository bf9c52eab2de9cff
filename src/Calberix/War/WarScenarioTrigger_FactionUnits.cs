/*
 * Death-count trigger checked at the PostDead point: it fires when every enemy is dead, when a
 * faction has no troops left, or when a faction's kill count reaches a threshold, optionally
 * counted from the moment Init ran.
 */
using UnityEngine;

namespace Calberix.War {
	public class WarScenarioTrigger_FactionUnits : WarScenarioTrigger {
		public bool isAllEnemyDead;
		public WarFaction nCharacterDeadFaction;
		public bool RelativeNDead;
		public int nCharacterDead;

		int startN;

		public WarScenarioTrigger_FactionUnits() {
			isAllEnemyDead = false;
			nCharacterDeadFaction = WarFaction.Enemy1;
			RelativeNDead = false;
			nCharacterDead = 0;

			TriggerType = ScenarioTriggerType.PostDead;

			startN = 0;
		}
		#region implemented abstract members of WarScenarioTrigger
		public override void Init (WarScenario parentScenario)
		{
			// Snapshots the faction's kill count so a relative threshold counts only kills after
			// activation.
			if(RelativeNDead) {
				startN = WarInfo.WarParticipant.ParticipantCondition.UnitsCondition[nCharacterDeadFaction].KilledUnits.Count;
			}
			base.Init (parentScenario);
		}

		public override bool IsTriggered ()
		{
			if(isAllEnemyDead) {
				return WarInfo.WarParticipant.ParticipantCondition.IsAllEnemyKilled();
			} else if(nCharacterDead != 0) {
				// -1 means the whole faction; 0 with isAllEnemyDead false never fires.
				if(nCharacterDead == -1) {
					return WarInfo.WarParticipant.ParticipantCondition.IsAllTroopOfFactionKilled(nCharacterDeadFaction);
				} else if(nCharacterDead > 0) {
					if(!RelativeNDead) {
						return WarInfo.WarParticipant.ParticipantCondition.UnitsCondition[nCharacterDeadFaction].KilledUnits.Count >= nCharacterDead;
					} else {
						// E.g. 5 kills at Init and nCharacterDead 3: fires once the count reaches
						// 8.
						return WarInfo.WarParticipant.ParticipantCondition.UnitsCondition[nCharacterDeadFaction].KilledUnits.Count - startN >= nCharacterDead;
					}
				}
			}
			return false;
		}
		#endregion
	}
}
