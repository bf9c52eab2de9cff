/*
 * Flux cache and frame-range enums. CacheMode and FTrackCacheType are flags, so values combine
 * with bitwise OR; for example, Editor | RuntimeForward is 3. CacheMode has no zero member.
 */
namespace Flux
{
    [System.Flags]
    public enum CacheMode
    {
        Editor = 1,
        RuntimeForward = 2,
        RuntimeBackwards = 4
    }

    [System.Flags]
    public enum FTrackCacheType
    {
        None = 0,
        Editor = 1,
        Runtime = 2
    }

    /// <summary>
    /// Both misses are negative (-2 and -1), so a value below zero marks a miss on either side.
    /// </summary>
    public enum FrameRangeOverlap
    {
        MissOnLeft = -2,
        MissOnRight = -1,
        IsContained = 0,
        ContainsFull = 1,
        ContainsStart = 2,
        ContainsEnd = 3
    }
}
