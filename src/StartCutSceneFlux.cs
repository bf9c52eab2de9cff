using UnityEngine;
using Calberix;


/// <summary>
/// Inspector version of StartCutScene; the same folder rule applies.
/// </summary>
public class StartCutSceneFlux : InspectorCutsceneEvent
{
    /* Please use the SwitchScene if the location of the scene is not at 'Scene/CutScene' */

    public string SceneName;

    public override void FireEvent()
    {
        WorldSceneManager.TransNonWorldToSequence(SceneName);
    }
}
