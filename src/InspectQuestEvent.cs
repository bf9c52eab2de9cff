/// <summary>
/// Event that carries a quest and whether it is shown.
/// </summary>
public class InspectQuestEvent : GameEvent
{
    public Quest Quest;
    public bool IsShown;

    public InspectQuestEvent(Quest quest, bool isShown)
    {
        Quest = quest;
        IsShown = isShown;
    }
}
