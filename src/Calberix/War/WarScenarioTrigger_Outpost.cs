/*
 * Outpost trigger checked at the end of each game turn. Depending on OutpostTriggerType it fires
 * when an outpost is owned by TriggeringOwner (index -1, every outpost, applies to this case
 * only), when one is being captured by that owner, when one has no owner, or when that owner's
 * capture countdown is at or below CooldownRemaining. Init can also place one objective marker
 * centred over the outpost's grids.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Calberix.War {
	public class WarScenarioTrigger_Outpost : WarScenarioTrigger {
		public enum OutpostTrigger {OnFinishedCapture, OnLost, OnStartCapture, OnCaptureProgress}

		public int OutpostIdx;

		public bool MarkerOn;

		public WarFaction TriggeringOwner;

		public OutpostTrigger OutpostTriggerType;
// === System Variables === //
		List<Outpost> AllOutposts;
		int CooldownRemaining;

		#region implemented abstract members of WarScenarioTrigger
		public override void Init (WarScenario parentScenario)
		{
			TriggerType = ScenarioTriggerType.EndGameTurn;

			if(MarkerOn) {
				GameObject Marker = BattlePoolingSystem.Instance.InstantiateAPS("ObjectiveMarker");
				WarCharacterVisionHandler markerVision = Marker.GetComponent<WarCharacterVisionHandler>();
				parentScenario.ActiveMarkers.Add(this, markerVision);
				SetPositionAndRadius(markerVision);
				WarInfo.WarVisionController.RegisterAndInitObjectiveMarker(markerVision);
			}

			AllOutposts = WarInfo.GridController.OutpostController.Outposts;
			base.Init (parentScenario);
		}

		void SetPositionAndRadius(WarCharacterVisionHandler markerVision) {
			// Index -1 pools the grids of all outposts, so the marker covers the whole set.
			List<Grid> grids = OutpostIdx == -1 ? WarInfo.GridController.OutpostController.Outposts.SelectMany(o => o.Grids).ToList() : WarInfo.GridController.OutpostController.Outposts[OutpostIdx].Grids;

			// Bounds start at opposite extremes so the first grid replaces both; y is ignored and
			// the marker sits at height 0.
			Vector3 GridMin = new Vector3(999, 0, 999);
			Vector3 GridMax = new Vector3(-999, 0, -999);

			for(int i = 0; i < grids.Count; i ++) {
				if(grids[i].transform.position.x < GridMin.x) {
					GridMin.x = grids[i].transform.position.x;
				}
				if(grids[i].transform.position.z < GridMin.z) {
					GridMin.z = grids[i].transform.position.z;
				}
				if(grids[i].transform.position.x > GridMax.x) {
					GridMax.x = grids[i].transform.position.x;
				}
				if(grids[i].transform.position.z > GridMax.z) {
					GridMax.z = grids[i].transform.position.z;
				}
			}

			float posX = (GridMin.x + GridMax.x) / 2f;
			float posZ = (GridMin.z + GridMax.z) / 2f;

			markerVision.SetPosition(new Vector3(posX, 0, posZ));

			// Radius is the longer side of the bounding box divided by 1.6, e.g. grids spanning 8
			// by 4 units give 5; the particle shape radius is set to match.
			float Radius = Mathf.Max(GridMax.z - GridMin.z, GridMax.x - GridMin.x) / 1.6f;
			markerVision.SetRadius(Radius);
			ParticleSystem markerEffect = markerVision.GetComponentInChildren<ParticleSystem>();
			if(markerEffect != null) {
				ParticleSystem.ShapeModule sma = markerEffect.shape;
				sma.radius = Radius;
			}
		}

		public override bool IsTriggered ()
		{ 
			if(OutpostTriggerType == OutpostTrigger.OnFinishedCapture) {
				if(OutpostIdx == -1) {
					bool TriggerCheck = true;
					// Stops at the first outpost with another owner; an empty outpost list counts
					// as all owned.
					for(int i = 0; i < AllOutposts.Count && TriggerCheck; i ++) {
						if(AllOutposts[i].CurrentOwner != TriggeringOwner) {
							TriggerCheck = false;
						}
					}
					return TriggerCheck;
				} else {
					return AllOutposts[OutpostIdx].CurrentOwner == TriggeringOwner;
				}
			} else if (OutpostTriggerType == OutpostTrigger.OnStartCapture) {
				return AllOutposts[OutpostIdx].IsBeingConvertedBy == TriggeringOwner;
			} else if (OutpostTriggerType == OutpostTrigger.OnLost) {
				// Lost means no owner at all, regardless of who held it before.
				return AllOutposts[OutpostIdx].CurrentOwner == WarFaction.None;
			} else if (OutpostTriggerType == OutpostTrigger.OnCaptureProgress) {
				return AllOutposts[OutpostIdx].IsBeingConvertedBy == TriggeringOwner && (WarInfo.GridController.OutpostController.Outposts[OutpostIdx].CountdownToSwitch <= CooldownRemaining);
			}
			return false; 
		}
		#endregion
	}
}
