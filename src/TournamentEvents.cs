/// <summary>
/// The list entries keep one instance and set Tournament before each trigger.
/// </summary>
public class InspectTournamentEvent : GameEvent
{
    public Tournament Tournament;

    public InspectTournamentEvent(Tournament tournament)
    {
        Tournament = tournament;
    }
}

public class StartTournamentEvent : GameEvent
{
    public Tournament Tournament;

    public StartTournamentEvent(Tournament tournament)
    {
        Tournament = tournament;
    }
}
