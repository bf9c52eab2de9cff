/*
 * uSequencer event that reparents the affected object under the object found at ParentPath.
 * GameObject.Find only finds active objects.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("CalberixCinematic/Utility/Set Parent"), USequencerFriendlyName("New Parent")]
public class SetParent : USEventBase
{
    public string ParentPath;

    public override void FireEvent()
    {
        base.AffectedObject.transform.parent = GameObject.Find(ParentPath).transform;
    }

    public override void ProcessEvent(float deltaTime)
    {

    }
}
