using System;

/// <summary>
/// The state of one quest in a saved game.
/// </summary>
[Serializable]
public class SavedQuest
{
    public string QuestID;
    public QuestEnums.Status Status;

    public SavedQuest(string questID)
    {
        QuestID = questID;
        Status = QuestEnums.Status.OnGoing;
    }
}

/// <summary>
/// The state of one quest task in a saved game.
/// </summary>
[Serializable]
public class SavedTask
{
    public string TaskID;
    public QuestEnums.Status Status;

    public SavedTask(string taskID, QuestEnums.Status status)
    {
        TaskID = taskID;
        Status = status;
    }
}
