/// <summary>
/// The value a yes/no fact holds when it is true.
/// </summary>
public static class ConstAnswer
{
    public const double TRUE = 1;
}
