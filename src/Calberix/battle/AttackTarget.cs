namespace Calberix.battle
{
    /// <summary>
    /// The rule an encounter uses to choose whom its next command hits (read by AIBehaviour).
    /// RANDOM_TARGET is 0, so an encounter with no rule set picks at random.
    /// </summary>
    public enum AttackTarget
    {
        RANDOM_TARGET,
        SELF_TARGET,
        LOWEST_CURRENT_HEALTH,
        HIGHEST_CURRENT_HEALTH,
        COLOUMN_TARGET,
        ROW_TARGET,
        ALL_TARGET,
        UNDER_50,
        OVER_50,
        HEALER,
        DEBUFFED_TARGET,
        NON_DEBUFFED_TARGET,
        NON_BUFFED_TARGET,
        NON_BUFFED_ALLY
    }
}
