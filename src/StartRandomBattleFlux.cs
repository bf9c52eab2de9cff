/*
 * Cutscene event that stops audio and plays the transition wind, then starts a battle in Area with
 * a party ID picked at random from PartyId.
 */
using UnityEngine;
using System.Collections.Generic;
using Calberix;


public class StartRandomBattleFlux : InspectorCutsceneEvent
{
    public List<string> PartyId;
    public BattleAreaData.DungeonArea Area;
    public TransitionData TransData;

    public override void FireEvent()
    {
        BattleAreaData BattleAreaData = new BattleAreaData();

        WwiseManager.Instance.StopAll();

        WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_wind);

        // PartyId must not be empty, because indexing an empty List throws.
        int IDNumber = CalberixUtility.Random(0, PartyId.Count);
        
        WorldSceneManager.TransNonWorldToBattle(BattleAreaData.GetBattleAreaName(Area), PartyId[IDNumber], TransData);
    }
}
