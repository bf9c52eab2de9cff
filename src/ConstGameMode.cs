/// <summary>
/// The game's phases as WorldState.currPhase keeps them: PREP is the new game, before its opening sequence has
/// played (phase 1 is a game resumed from a save).
/// </summary>
public static class ConstGameMode
{
    public static class GamePhase
    {
        public const int PREP = 0;
    }
}
