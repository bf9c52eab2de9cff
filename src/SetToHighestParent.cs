/*
 * uSequencer event that reparents the affected object under the nearest SequencePlayer on itself
 * or its ancestors, so such a SequencePlayer must exist.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("CalberixCinematic/Utility/Set To Highest Parent"), USequencerFriendlyName("Change Parent")]
public class SetToHighestParent : USEventBase
{
    public override void FireEvent()
    {
        base.AffectedObject.transform.parent = base.AffectedObject.GetComponentInParent<SequencePlayer>().transform;
    }

    public override void ProcessEvent(float deltaTime)
    {

    }
}
