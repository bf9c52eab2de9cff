/// <summary>
/// The list entries keep one instance and set Skirmish before each trigger.
/// </summary>
public class InspectSkirmishEvent : GameEvent
{
    public SkirmishDataModel Skirmish;

    public InspectSkirmishEvent(SkirmishDataModel skirmish)
    {
        Skirmish = skirmish;
    }
}

public class StartSkirmishEvent : GameEvent
{
    public SkirmishDataModel Skirmish;

    public StartSkirmishEvent(SkirmishDataModel skirmish)
    {
        Skirmish = skirmish;
    }
}
