/// <summary>
/// A phase of WorldState.currPhase beside the new game (0) and the game resumed from a save (1): the test phase, in
/// which a room plays no music of its own. Nothing in a played game enters it.
/// </summary>
public static class GamePhase
{
    public static class Phase
    {
        public const int GT_Test = -2;
    }
}
