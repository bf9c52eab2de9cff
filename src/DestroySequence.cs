/*
 * Sequencer event that can stop the USSequencer enclosing it and then destroys that sequencer's
 * GameObject.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("CalberixCinematic/Sequence/DestroySequence")]
[USequencerFriendlyName("DestroySequence")]
public class DestroySequence : USEventBase 
{
    public bool Stop = true;

	public DestroySequence()
	{
	}

	public override void FireEvent()
    {
        // Searches this object and its parents, so the event must sit under a sequencer.
        USSequencer CurrentSequence = GetComponentInParent<USSequencer>();

        if(Stop)
            CurrentSequence.Stop();

        Destroy(CurrentSequence.gameObject);
    }

	public override void ProcessEvent(float deltaTime)
	{
    }
}
