/// <summary>
/// What a buff does to the battler that carries it.
/// </summary>
public enum BuffType
{
    BASIC,
    BASIC_PRIMARY,
    BASIC_SECONDARY,
    OVER_TIME,
    HEAL,
    INSTANT_DAMAGE,
    DAMAGE_TARGET_MAXHP_PRECENTAGE,
    VAMPIRE,
    REFLECT,
    REFLECT_HEAL,
    INVINCIBLE,
    DEATH,
    ACTION,
    ACTION_SKIP,
    ACTION_POINT,
    CHANGE_AP,
    RANDOM_TARGET,
    GUARD_STEAL,
    GUARD_PROVOKE,
}

/// <summary>
/// When in a battle a buff takes effect.
/// </summary>
public enum BuffEvent
{
    ON_INIT,
    ON_BATTLE_START,
    ON_TURN_START,
    ON_ATTACK,
    ON_HITTED,
}
