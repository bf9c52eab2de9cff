/// <summary>
/// How an encounter's AI picks the target of its command.
/// </summary>
public enum AttackTarget
{
    RANDOM_TARGET,
    SELF_TARGET,
    ALL_TARGET,
    ROW_TARGET,
    COLOUMN_TARGET,
    HIGHEST_CURRENT_HEALTH,
    LOWEST_CURRENT_HEALTH,
    UNDER_50,
    OVER_50,
    DEBUFFED_TARGET,
    NON_DEBUFFED_TARGET,
    NON_BUFFED_TARGET,
    NON_BUFFED_ALLY,
    HEALER,
}
