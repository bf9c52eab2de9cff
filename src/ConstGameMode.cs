/// <summary>
/// A phase of WorldState.currPhase beside the new game (0) and the game resumed from a save (1): the preparation
/// phase, in which a city map plays no music of its own. Nothing in a played game enters it.
/// </summary>
public static class ConstGameMode
{
    public static class GamePhase
    {
        public const int PREP = -1;
    }
}
