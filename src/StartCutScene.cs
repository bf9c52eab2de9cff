using WellFired;
using Calberix;
using System.Collections;
using UnityEngine;

/// <summary>
/// uSequencer event that moves to a scene under Scene/CutScene.
/// </summary>
[USequencerEvent("CalberixCinematic/Transition/Trans To CutScene"), USequencerFriendlyName("TransToCutscene")]
public class StartCutScene : USEventBase
{
    /* Please use the SwitchScene if the location of the scene is not at 'Scene/CutScene' */

    public string SceneName;
    public override void FireEvent()
    {
        WorldSceneManager.TransNonWorldToSequence(SceneName);
    }

    /// <summary>
    /// Nothing to do per frame.
    /// </summary>
    public override void ProcessEvent(float deltaTime)
    {
       
    }

    /// <summary>
    /// Waits 1.5 s, then stops the parent sequence and destroys its object.
    /// </summary>
    IEnumerator StopSequence()
    {
        yield return new WaitForSeconds(1.5f);

        USSequencer CurrentSequence = GetComponentInParent<USSequencer>();

        // If we add a subsequence, it will move to that subsequence. We need to reset it... Or how about just stop it?
        CurrentSequence.Stop();
        Destroy(CurrentSequence.gameObject);
    }
}
