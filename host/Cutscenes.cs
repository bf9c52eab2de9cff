// The cutscene assets (Flux sequences under Resources "Cinematics/...") are not here. A blank one stands in for each
// cutscene the start reaches: it shows nothing for its length and then ends the way the game's cutscenes end, with
// EndCinematicsFlux (autosave in a safe room, back to the world).
using UnityEngine;

public static class Cutscenes
{
    /// <summary>The opening sequence that a new game starts (WorldSceneController).</summary>
    public const string Opening = "Chapter 1/2_FMV Part 1/FMV Part 1";
    public const float BlankLength = 1f;

    public static void Register(string path)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        var cutscene = new GameObject(name);
        cutscene.SetActive(false);
        cutscene.AddComponent<EndCinematicsFlux>();
        cutscene.AddComponent<ClipPlayer>().Clip = ClipPlayer.ClipEndingWith(name, BlankLength, "FireEvent");
        Resources.Register(WorldSceneManager.PathToScene + path, Game.Prefab(cutscene));
    }
}
