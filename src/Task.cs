using System;

/// <summary>
/// One objective of a quest. Objective is a language key; FinishDialogue, when set, names the
/// dialogue whose start completes the task.
/// </summary>
[Serializable]
public class Task
{
    public string TaskID;
    public string Objective;
    public string FinishDialogue;
    public QuestEnums.Status Status;

    public Task()
    {
        TaskID = string.Empty;
        Objective = string.Empty;
        FinishDialogue = string.Empty;
        Status = QuestEnums.Status.Invisible;
    }

    public string GetTranslatedObjective()
    {
        return CalberixBackend.Instance.GetLanguageData(Objective, true);
    }
}
