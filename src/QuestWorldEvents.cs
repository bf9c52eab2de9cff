using System;

/// <summary>
/// A story scene: the world trigger(s) that start it (comma separated names) and the event or
/// cutscene it plays.
/// </summary>
[Serializable]
public class QuestWorldEvents
{
    public string WorldTriggerID;
    public string WorldEvent;

    public QuestWorldEvents()
    {
        WorldTriggerID = string.Empty;
        WorldEvent = string.Empty;
    }

    public QuestWorldEvents(string worldTriggerID, string worldEvent)
    {
        WorldTriggerID = worldTriggerID;
        WorldEvent = worldEvent;
    }
}
