/// <summary>
/// How a spline walker travels the spline: once, in a loop, or ping-pong.
/// </summary>
public enum SplineWalkerMode
{
    Once,
    Loop,
    PingPong
}
