/*
 * When the party leader enters while active is set, this trigger records the leader's position and
 * rotation, plays a transition sound and moves from the world into a battle against bossID with a
 * neutral ambush status.
 */
using UnityEngine;

public class BossTrigger : WorldTrigger
{
	public string bossID = string.Empty;
	public bool active = false;
	public TransitionData Data;

	private void OnTriggerEnter(Collider coll) 
	{
		if (coll.tag == "PartyLeader" && active) {
			// The arena defaults to one named after the current area id, and a sub-area flagged
			// useOtherBattleArea overrides it.
			string arenaName = "Battle/Arena " + AreaController.Instance.CurrAreaData.AreaId;
			if (AreaController.Instance.CurrSubAreaData.useOtherBattleArea) {
				arenaName = BattleAreaData.GetBattleAreaName (AreaController.Instance.CurrSubAreaData.otherBattleArea);
			}

			EventManager.Instance.TriggerEvent(new LastPositionCheckEvent(coll.transform.position, coll.transform.eulerAngles));
			WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_wind);
			WorldSceneManager.TransWorldToBattle (gameObject, arenaName, bossID, Data, MonsterEncounterEvent.AmbushStat.Neutral);
		}
	}
}
