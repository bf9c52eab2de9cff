/*
 * Sequencer event that sends the player back to the world by passing TransData to
 * WorldSceneManager.TransToWorld.
 */
using UnityEngine;
using System.Collections;
using WellFired;

[USequencerEvent("CalberixCinematic/Transition/TransToWorld")]
[USequencerFriendlyName("TransToWorld")]
public class EndCinematics : USEventBase 
{
	public TransitionData TransData;

	public EndCinematics()
	{
	}

	public override void FireEvent()
    {
        WorldSceneManager.TransToWorld(TransData);
    }

	public override void ProcessEvent(float deltaTime)
	{
	}

    /// <summary>
    /// Coroutine that waits 1.5 seconds, then stops the enclosing USSequencer and destroys its
    /// GameObject.
    /// </summary>
    IEnumerator StopSequence()
    {
        yield return new WaitForSeconds(1.5f);
        USSequencer CurrentSequence = GetComponentInParent<USSequencer>();
        CurrentSequence.Stop();
        Destroy(CurrentSequence.gameObject);
    }
}
