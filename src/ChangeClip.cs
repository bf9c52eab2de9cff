/*
 * Sequencer event that raises a NextClipEvent when fired, and whatever listens for that event
 * moves playback on.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("CalberixCinematic/Sequence/Next Clip")]
[USequencerFriendlyName("Next Clip")]
public class ChangeClip : USEventBase 
{

	public ChangeClip()
	{

	}

	public override void FireEvent()
	{
        EventManager.Instance.TriggerEvent(new NextClipEvent());
	}

	public override void ProcessEvent(float deltaTime)
	{
	}
	
}
