/// <summary>
/// The key codes that BattleInput raises through onReqInput, in their numeric order.
/// </summary>
public enum BattleInputKey
{
    Up,
    Right,
    Down,
    Left,
    Confirm,
    Cancel,
    Pause,
    TabRight,
    TabLeft
}
