using System.Collections.Generic;

/// <summary>
/// Registers objects that dialogues can address by name.
/// </summary>
public class AssignObjectsDialogueEvent : GameEvent
{
    public List<TalkingObject> Objects;

    public AssignObjectsDialogueEvent(List<TalkingObject> objects)
    {
        Objects = objects;
    }
}

public class RemoveObjectsDialogueEvent : GameEvent
{
    public List<TalkingObject> Objects;

    public RemoveObjectsDialogueEvent(List<TalkingObject> objects)
    {
        Objects = objects;
    }
}
