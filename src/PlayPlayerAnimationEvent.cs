/*
 * Sequencer event that plays a named animation on the timeline's affected object through its
 * PlayerAnimation component.
 */
using UnityEngine;
using WellFired;

[USequencerFriendlyName("Play Animation")]
[USequencerEvent("CalberixCinematic/PlayAnimation")]
public class PlayPlayerAnimationEvent : USEventBase
{
    private PlayerAnimation PlayerAnimation;
    public string Animation;
    public bool Crossfade;
    
    public override void FireEvent()
    {
        // GameObject.Find sees only active objects, and when nothing matches the path the event
        // returns without playing.
        GameObject GO = GameObject.Find(TimelineContainer.AffectedObjectPath);
        if (GO == null)
            return;
        PlayerAnimation = GO.GetComponent<PlayerAnimation>();
        PlayerAnimation.PlayAnimation(Animation,Crossfade,false);
    }

    public override void ProcessEvent(float deltaTime)
    {
    }
}
