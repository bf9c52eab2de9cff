/// <summary>
/// Fade modes: in, out or both, plus variants that apply after a collision.
/// </summary>
public enum FadeInOutStatus
{
    In,
    Out,
    InOut,
    In_OutAfterCollision,
    InAfterCollision,
    OutAfterCollision,
    InOutAfterCollision
}
