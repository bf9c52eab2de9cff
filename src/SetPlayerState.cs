/*
 * Sequencer event that, when fired, switches the PlayerController on the sequencer's affected
 * object to NewState.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("CalberixCinematic/Party Leader/Set Party Leader State")]
[USequencerFriendlyName("Set Leader State")]
public class SetPlayerState : USEventBase 
{
    public PlayerController.PlayerControllerState NewState;

	public override void FireEvent()
	{
		AffectedObject.GetComponent<PlayerController>().ControllerState = NewState;
	}

	public override void ProcessEvent(float deltaTime)
	{
	}
}
