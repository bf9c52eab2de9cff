// The cutscene assets (Flux sequences under Resources "Cinematics/...") are not here. A blank one stands in for each
// cutscene the start reaches: its Flux sequence shows nothing for its length, sets the party leader's model set as the
// cutscene does (its ModelChanger and the story progress), and then ends the way the game's cutscenes end, with
// EndCinematicsFlux (autosave in a safe room, back to the world).
using Flux;
using UnityEngine;

public static class Cutscenes
{
    /// <summary>The opening sequence that a new game starts (WorldSceneController).</summary>
    public const string Opening = "Chapter 1/2_FMV Part 1/FMV Part 1";
    public const float BlankLength = 1f;
    /// <summary>The leader's model set after the opening (WorldSceneController sets -1 for its length).</summary>
    public const int LeaderModelSet = 1;

    public static void Register(string path)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        var sequenceRoot = new GameObject(name + " Sequence");
        sequenceRoot.SetActive(false);
        sequenceRoot.AddComponent<FSequence>();
        var model = Event<FSetModel>(sequenceRoot, "Set Character Model", 0f);
        model.Sets = new[] { new FSetModel.ModelSet { ModelID = GameData.Leader, NewModelType = LeaderModelSet } };
        Resources.Register(WorldSceneManager.PathToScene + path, Player(name, sequenceRoot, BlankLength));
    }

    /// <summary>
    /// The cutscene's prefab: its Flux sequence ends the cutscene at endTime the way the game's cutscenes end
    /// (EndCinematicsFlux through a send-message event), and a SequencePlayerFlux plays it.
    /// </summary>
    internal static GameObject Player(string name, GameObject sequenceRoot, float endTime)
    {
        var end = Event<FSendMessageEvent>(sequenceRoot, "End", endTime);
        end.MethodName = "FireEvent";
        end.gameObject.AddComponent<EndCinematicsFlux>();
        Game.Prefab(sequenceRoot);

        var cutscene = new GameObject(name);
        cutscene.SetActive(false);
        var player = cutscene.AddComponent<SequencePlayerFlux>();
        player.Sequencer = sequenceRoot;
        player.DestroySequenceOnDestroy = true;
        return Game.Prefab(cutscene);
    }

    internal static T Event<T>(GameObject sequence, string name, float start) where T : FEvent
    {
        var go = new GameObject(name);
        go.transform.SetParent(sequence.transform, false);
        var e = go.AddComponent<T>();
        e.StartTime = start;
        return e;
    }
}
