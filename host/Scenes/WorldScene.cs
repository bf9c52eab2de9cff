// WorldScene: the world (areas, rooms, the party leader), built in the next step.
using UnityEngine;

public static class WorldScene
{
    public const string Name = "WorldScene";

    public static void Build()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
    }
}
