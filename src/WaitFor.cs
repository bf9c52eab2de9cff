using System.Collections;
using UnityEngine;

/// <summary>
/// Waits for coroutines: a number of frames, or a time in real seconds that ignores the time
/// scale.
/// </summary>
public static class WaitFor
{
    public static IEnumerator Frames(int frameCount)
    {
        while (frameCount > 0)
        {
            frameCount--;
            yield return null;
        }
    }

    public static IEnumerator RealTime(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }
}
