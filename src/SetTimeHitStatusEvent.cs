using Calberix.battle;

/// <summary>
/// A timed hit starts (IsTimeHit true) or ends between the attacker and the defenders.
/// </summary>
public class SetTimeHitStatusEvent : GameEvent
{
    public Battler Attacker;
    public Battler[] Defenders;
    public bool IsTimeHit;

    public SetTimeHitStatusEvent(Battler attacker, Battler[] defenders, bool isTimeHit)
    {
        Attacker = attacker;
        Defenders = defenders;
        IsTimeHit = isTimeHit;
    }
}
