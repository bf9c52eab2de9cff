/*
 * uSequencer event that stops all Wwise audio, plays the battle transition wind, and moves to the
 * battle scene for Area with PartyId and TransData. ProcessEvent is empty, so all the work happens
 * when the event fires.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("CalberixCinematic/Transition/Trans To Battle"), USequencerFriendlyName("TransToBattle")]
public class StartBattle : USEventBase
{
    public string PartyId;
    public BattleAreaData.DungeonArea Area;
    public TransitionData TransData;

    public override void FireEvent()
    {
        WwiseManager.Instance.StopAll();

        // Battle sound effect
        WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_wind);

        WorldSceneManager.TransNonWorldToBattle(BattleAreaData.GetBattleAreaName(Area), PartyId, TransData);
    }

    public override void ProcessEvent(float deltaTime)
    {
        
    }
    
}
