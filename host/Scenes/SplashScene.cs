// SplashScene: the logos, whose animation ends with the SplashFinished event; the controller then opens the language
// choice, or the title when a language is already saved.
using UnityEngine;

public static class SplashScene
{
    public const string Name = "SplashScene";
    /// <summary>Seconds until the splash animation's end event.</summary>
    public const float Length = 3f;

    public static void Build()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var splash = new GameObject("Splash");
        splash.AddComponent<Animator>();
        splash.AddComponent<SplashSceneController>();
        splash.AddComponent<ClipPlayer>().Clip = ClipPlayer.ClipEndingWith("Splash", Length, "SplashFinished");
    }
}
