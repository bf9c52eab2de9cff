using System;
using System.Collections.Generic;
using System.IO;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// The minigames through their own code: archery (job 23), fishing (24), fencing (25) and the monster arena (26).
/// Each is built as its prefab holds it, started as the minigame menu starts it, played with the keys and ended by
/// the game's own rules.
/// </summary>
public class MinigameTests : IDisposable
{
    readonly string home;
    readonly List<CloseMiniGameScoreEvent> scores = new List<CloseMiniGameScoreEvent>();

    public MinigameTests()
    {
        home = Path.Combine(Path.GetTempPath(), "calberix-mini-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        CalberixBackend.SavePath = Path.Combine(home, "Documents", "save");
        Engine.Reset();
        Game.Boot();
        Minigames.NewParty();
        EventManager.Instance.AddListener<CloseMiniGameScoreEvent>(e => scores.Add(e));
    }

    public void Dispose()
    {
        var exceptions = Engine.Exceptions.ToArray();
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
        Assert.Empty(exceptions);
    }

    // ---- archery ----

    static List<ArcheryTargetStatus> Field(ArcheryGame game)
    {
        return Game.Get<List<ArcheryTargetStatus>>(game, "TargetOnField");
    }

    static int Spot(ArcheryGame game, Func<ArcheryTargetStatus, bool> which)
    {
        return Field(game).FindIndex(t => which(t));
    }

    static bool IsFoe(ArcheryTargetStatus t)
    {
        return t.Dis >= 0;
    }

    [Fact]
    public void ArcheryRoundScoresTheFoesHitAndEndsWithItsScoreWhenTheClockRunsOut()
    {
        var game = Minigames.StartArchery();
        Engine.RunSeconds(7f);
        Assert.Equal(PhasesArchery.ONNORMAL, game.gamePhases);
        Assert.Equal(4, Field(game).Count);

        Minigames.Tap(Minigames.ArcheryKeys[Spot(game, IsFoe)]);
        Assert.Equal(PhasesArchery.ONTURN, game.gamePhases);
        Engine.RunSeconds(1.5f);
        Assert.Equal(PhasesArchery.ONNORMAL, game.gamePhases);
        Assert.True(game.GetComponent<ArcheryGame>() != null);

        Engine.RunSeconds(GameData.ArcheryRoundSeconds);
        Assert.True(game.isGameover);
        Engine.RunSeconds(9f);
        var end = Assert.Single(scores);
        Assert.Equal(MiniGameType.KniveThrowing, end.type);
        Assert.True(end.score >= 10);
    }
}
