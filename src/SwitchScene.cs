/*
 * Cutscene event that switches to SceneName through SceneManager.SwitchScene.
 */
using UnityEngine;
using Calberix;

public class SwitchScene : InspectorCutsceneEvent
{
    public string SceneName;

    public override void FireEvent()
    {
        SceneManager.SwitchScene(SceneName);
        
    }

}
