using UnityEngine;

/// <summary>
/// The battle scene has finished building its battlers and is ready to be opened.
/// </summary>
public class BattleDonePrepared : GameEvent
{
    public BattleDonePrepared() { }
}

/// <summary>
/// Opens the prepared battle.
/// </summary>
public class OpenBattleEvent : GameEvent
{
    public OpenBattleEvent() { }
}

/// <summary>
/// The transition into battle has finished.
/// </summary>
public class BattleTransitionDone : GameEvent
{
    public BattleTransitionDone() { }
}

public class BattleEndEvent : GameEvent
{
    public BattleEndEvent() { }
}

public class ChangeGameStateEvent : GameEvent
{
    public ChangeGameStateEvent() { }
}

/// <summary>
/// The party flees the battle.
/// </summary>
public class FleeEvent : GameEvent
{
    public FleeEvent() { }
}

/// <summary>
/// A death effect has been applied; AttackerId is the battle id of the battler that caused it.
/// </summary>
public class DeathEvent : GameEvent
{
    public int AttackerId;

    public DeathEvent(int attackerId)
    {
        AttackerId = attackerId;
    }
}

/// <summary>
/// Moves every battler by Distance (cutscenes).
/// </summary>
public class MoveBattlerEvent : GameEvent
{
    public Vector3 Distance;

    public MoveBattlerEvent(Vector3 distance)
    {
        Distance = distance;
    }
}
