/// <summary>
/// The key codes that BattleInput raises through onReqInput (0 up, 1 right, 2 down, 3 left, 4
/// confirm, 5 cancel), as the target selection reads them.
/// </summary>
public enum BattleInputKey
{
    Up,
    Right,
    Down,
    Left,
    Confirm,
    Cancel
}
