using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestRuns
{
    /// <summary>
    /// Every Engine.Reset also seeds the game's own random generator (CalberixUtility's, seeded from the clock in
    /// the game), so that a test plays the same way each run.
    /// </summary>
    [ModuleInitializer]
    internal static void SeedGameRandomOnReset()
    {
        var field = typeof(CalberixUtility).GetField("rnd", BindingFlags.NonPublic | BindingFlags.Static);
        Engine.AfterReset += () => field.SetValue(null, new System.Random(0));
    }
}
