// The scenes that the host can build: each creates, from the game's own classes, the objects that the engine's scene
// file would hold.
using UnityEngine;

static class Scenes
{
    public const string Boot = "SplashScene";

    public static void Register()
    {
        Engine.RegisterScene(Boot, () =>
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // The event bus; it keeps itself across scene loads.
            new GameObject("EventManager").AddComponent<EventManager>();
        });
    }
}
