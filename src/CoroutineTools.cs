/*
 * Starts coroutines on the ParallelSupport object and counts, per group name, how many are still
 * running; the count rises on start and falls when each finishes, so zero means the group is idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunInfo
{
    public int count;

    public static Dictionary<string, RunInfo> runners = new Dictionary<string, RunInfo>();
}
public class ParallelSupport : MonoBehaviour
{
    public static ParallelSupport instance;

    void Awake()
    {
        instance = this;
    }
}
public static class ParallelCoroutineExt
{
    public static RunInfo ParallelCoroutine(this IEnumerator coroutine, string group = "default")
    {
        // All calls with the same group name share one RunInfo.
        if (!RunInfo.runners.ContainsKey(group)) { RunInfo.runners[group] = new RunInfo(); }
        RunInfo ri = RunInfo.runners[group];
        ri.count += 1;
        // ParallelSupport.instance must already be set by Awake before this runs.
        ParallelSupport.instance.StartCoroutine(DoParallel(coroutine, ri));
        return ri;
    }

    private static IEnumerator DoParallel(IEnumerator coroutine, RunInfo ri)
    {
        yield return ParallelSupport.instance.StartCoroutine(coroutine);
        ri.count -= 1;
    }
}
