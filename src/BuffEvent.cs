/// <summary>
/// The moment of a battler's turn at which a buff runs: the battler's current moment is kept in
/// Battler.ItemEvent and a buff fires when its EventType matches it. ON_ATTACK is the default of a
/// new Buff.
/// </summary>
public enum BuffEvent
{
    ON_ATTACK,
    ON_HITTED,
    ON_INIT,
    ON_TURN_START,
    ON_BATTLE_START
}
