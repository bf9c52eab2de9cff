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

/// <summary>
/// The companions joining and the ending, two of the host's cutscene assets (blank art, the events that the game's
/// code runs). The game plays them as it plays any cutscene: a dialogue's PlayCutscene message (their people in the
/// start room, Story), a story trigger of an active story event, the console's `cutscene` command.
/// </summary>
public static class StoryCutscenes
{
    public const string CompanionsJoin = "Story/Companions Join";
    public const string Ending = "Story/Ending";

    public static void Register()
    {
        Resources.Register(WorldSceneManager.PathToScene + CompanionsJoin, CompanionsJoinCutscene());
        Resources.Register(WorldSceneManager.PathToScene + Ending, EndingCutscene());
    }

    /// <summary>The two companions join the party (AddParty, a uSequencer event), then the world comes back.</summary>
    static GameObject CompanionsJoinCutscene()
    {
        var sequence = new GameObject("Companions Join Sequence");
        sequence.SetActive(false);
        sequence.AddComponent<WellFired.USSequencer>();
        var join = Game.Add<AddParty>(sequence, "Add Member");
        join.FireTime = 0.5f;
        join.NewMemberIds = new System.Collections.Generic.List<string> { GameData.Companion, GameData.Reserve };
        var end = Game.Add<EndCinematics>(sequence, "TransToWorld");
        end.FireTime = Cutscenes.BlankLength;
        end.TransData = new TransitionData();

        var cutscene = new GameObject("Companions Join");
        cutscene.SetActive(false);
        cutscene.AddComponent<SequencePlayer>().Sequencer = Game.Prefab(sequence);
        return Game.Prefab(cutscene);
    }

    /// <summary>The ending: at its end its Flux sequence loads the credits (SwitchScene, through a send-message event).</summary>
    static GameObject EndingCutscene()
    {
        var sequenceRoot = new GameObject("Ending Sequence");
        sequenceRoot.SetActive(false);
        sequenceRoot.AddComponent<FSequence>();
        var credits = Cutscenes.Event<FSendMessageEvent>(sequenceRoot, "Credits", Cutscenes.BlankLength);
        credits.MethodName = "FireEvent";
        credits.gameObject.AddComponent<SwitchScene>().SceneName = CreditScene.Name;
        Game.Prefab(sequenceRoot);

        var cutscene = new GameObject("Ending");
        cutscene.SetActive(false);
        var player = cutscene.AddComponent<SequencePlayerFlux>();
        player.Sequencer = sequenceRoot;
        player.DestroySequenceOnDestroy = true;
        return Game.Prefab(cutscene);
    }
}
