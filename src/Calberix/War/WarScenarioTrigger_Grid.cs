/*
 * Movement trigger on one grid, checked at PostMove. Init flags the grid with the triggering
 * faction and can place an objective marker there. IsTriggered fires when the played character,
 * matched by unique ID hash or else by faction, stands on the grid, or, with no faction set, when
 * any character is inside it; on firing it clears the grid's flag.
 */
using UnityEngine;
using System;

namespace Calberix.War {
	public class WarScenarioTrigger_Grid : WarScenarioTrigger {
		public int GridID;

		public bool MarkerOn;

		public WarFaction TriggeringFaction;
		public string TriggeringCharacterUniqueID;

		double triggeringCharacterHash;

		#region implemented abstract members of WarScenarioTrigger
		public override void Init (WarScenario parentScenario)
		{
			TriggerType = ScenarioTriggerType.PostMove;

			triggeringCharacterHash = CalberixUtility.GetUniqueSymbol(TriggeringCharacterUniqueID);

			Grid GridTrigger = WarInfo.GridController.GetGrid(GridID);
			GridTrigger.TriggerScenarioFor = TriggeringFaction;

			if(MarkerOn) {
				GameObject Marker = BattlePoolingSystem.Instance.InstantiateAPS("ObjectiveMarker", GridTrigger.transform.position, Quaternion.identity);
				WarCharacterVisionHandler markerVision = Marker.GetComponent<WarCharacterVisionHandler>();
				parentScenario.ActiveMarkers.Add(this, markerVision);
				WarInfo.WarVisionController.RegisterAndInitObjectiveMarker(markerVision);
			}

			base.Init (parentScenario);
		}

		public override bool IsTriggered ()
		{
			bool check = CheckTrigger();
			if(check) {
				WarInfo.GridController.GetGrid(GridID).TriggerScenarioFor = WarFaction.None;
			}
			return check;
		}

		public override void TriggerOff ()
		{
			// Clears the grid flag unconditionally when the trigger is switched off.
			WarInfo.GridController.GetGrid(GridID).TriggerScenarioFor = WarFaction.None;
		}
		#endregion

		bool CheckTrigger() {
			if(TriggeringFaction != WarFaction.None) {
				// A non-empty ID takes precedence over the faction; the faction only has to be
				// non-None to enable the played-character check.
				if(!TriggeringCharacterUniqueID.Equals(string.Empty)) {
					return (WarInfo.TurnController.PlayedCharacter.HashUniqueID == triggeringCharacterHash) && (WarInfo.TurnController.PlayedCharacter.CurrentGrid.ParentGrid.ID == GridID);
				} else {
					return (WarInfo.TurnController.PlayedCharacter.FactionType == TriggeringFaction) && (WarInfo.TurnController.PlayedCharacter.CurrentGrid.ParentGrid.ID == GridID);
				}
			} else return (WarInfo.GridController.GetGrid(GridID).GetCharacterInsideGrid().Count > 0);
		}
	}
}
