/// <summary>
/// States of a phase; Inactive is 0 and so the default.
/// </summary>
public enum PhaseState
{
    Inactive,
    Start,
    Action,
    Complete
}
