/*
 * Carries settings across a scene change: where to go afterwards, an optional cutscene, tutorial,
 * dialogue or sequence, battle and war IDs, a free-form message, and tournament loss options.
 */
using UnityEngine;

[System.Serializable]
public class TransitionData
{
    public GameplayType AfterFinishedGoTo;
    public string TutorialToPlay = string.Empty;
    public GameObject WorldCutscene;
    public string SceneName = string.Empty;
    public string SequenceName;
    public string WorldDialogName = string.Empty;
    public string WorldDestination = string.Empty;
    public int BattleId = 0;
    public int WarId = 0;
    public string Message = string.Empty;

    //For Lose on tournament
    public bool mustLose = false;
    public string SequenceNameLose;
}
