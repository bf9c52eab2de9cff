/// <summary>
/// What a Buff does when ItemController applies or runs it. BASIC_PRIMARY is the default of a
/// new Buff.
/// </summary>
public enum BuffType
{
    BASIC_PRIMARY,
    BASIC_SECONDARY,
    BASIC,
    ACTION,
    ACTION_SKIP,
    ACTION_POINT,
    OVER_TIME,
    HEAL,
    DEATH,
    INSTANT_DAMAGE,
    DAMAGE_TARGET_MAXHP_PRECENTAGE,
    REFLECT,
    REFLECT_HEAL,
    VAMPIRE,
    INVINCIBLE,
    RANDOM_TARGET,
    GUARD_PROVOKE,
    GUARD_STEAL,
    CHANGE_AP
}
