/*
 * Cutscene event that resumes CurrentSequence, which SequencePlayerFlux assigns at runtime.
 */
using Flux;
using UnityEngine;

public class FluxResume : InspectorCutsceneEvent
{
    [HideInInspector]
    public FSequence CurrentSequence;


    public override void FireEvent()
    {
        CurrentSequence.Resume();
    }

}
