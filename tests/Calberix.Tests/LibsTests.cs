using Calberix.UI;
using DialoguerCore;
using Flux;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using WellFired;
using Xunit;

// Cutscenes and videos (job 31) run through the game's own Flux and uSequencer events and video scripts;
// achievements and stats (job 33) take the game's Steam-not-running path.
public class LibsTests : GameTest
{
    static T AddEvent<T>(GameObject sequence, float start, float length) where T : FEvent
    {
        var e = new GameObject(typeof(T).Name).AddComponent<T>();
        e.transform.SetParent(sequence.transform);
        e.StartTime = start;
        e.Length = length;
        return e;
    }

    [Fact]
    public void FluxCutsceneRotatesItsOwnerWhenTheEventTimeComes()
    {
        var sequence = new GameObject("Cutscene").AddComponent<FSequence>();
        var actor = new GameObject("Actor");
        var turn = AddEvent<SetTransformRotation>(sequence.gameObject, 1f, 0f);
        turn.Owner = actor.transform;
        turn.Rotation = new Vector3(0f, 90f, 0f);

        sequence.Play();
        Engine.RunSeconds(0.5f);
        Assert.Equal(0f, actor.transform.eulerAngles.y, 3);
        Engine.RunSeconds(0.6f);
        Assert.Equal(90f, actor.transform.eulerAngles.y, 3);
        Assert.True(sequence.IsFinished);
    }

    [Fact]
    public void FluxRendererEventHidesMeshesWhileItLastsAndShowsThemAgainAtItsEnd()
    {
        var sequence = new GameObject("Cutscene").AddComponent<FSequence>();
        var actor = new GameObject("Actor");
        var body = new GameObject("Body").AddComponent<MeshRenderer>();
        body.transform.SetParent(actor.transform);
        var hide = AddEvent<FChildMeshRendererDisable>(sequence.gameObject, 0.5f, 1f);
        hide.Owner = actor.transform;
        hide.Active = false;
        hide.SetOppositeOnFinish = true;

        sequence.Play();
        Engine.RunSeconds(0.4f);
        Assert.True(body.enabled);
        Engine.RunSeconds(0.5f);
        Assert.False(body.enabled);
        Engine.RunSeconds(0.7f);
        Assert.True(body.enabled);
    }

    [Fact]
    public void PausedFluxCutsceneWaitsUntilFluxResumeFires()
    {
        var sequence = new GameObject("Cutscene").AddComponent<FSequence>();
        var actor = new GameObject("Actor");
        var turn = AddEvent<SetTransformRotation>(sequence.gameObject, 1f, 0f);
        turn.Owner = actor.transform;
        turn.Rotation = new Vector3(0f, 45f, 0f);
        var resume = new GameObject("Resume").AddComponent<FluxResume>();
        resume.CurrentSequence = sequence;

        sequence.Play();
        Engine.RunSeconds(0.5f);
        sequence.Pause();
        Engine.RunSeconds(2f);
        Assert.Equal(0f, actor.transform.eulerAngles.y, 3);

        resume.FireEvent();
        Engine.RunSeconds(0.6f);
        Assert.Equal(45f, actor.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void USequencerCutsceneReparentsItsActorThenDestroysItself()
    {
        new GameObject("Stage");
        var sequencer = new GameObject("Sequence").AddComponent<USSequencer>();
        var actor = new GameObject("Actor");
        var timeline = new GameObject("Timeline").AddComponent<USTimelineContainer>();
        timeline.transform.SetParent(sequencer.transform);
        timeline.AffectedObject = actor.transform;
        var setParent = new GameObject("SetParent").AddComponent<SetParent>();
        setParent.transform.SetParent(timeline.transform);
        setParent.FireTime = 0.5f;
        setParent.ParentPath = "Stage";
        var end = new GameObject("End").AddComponent<DestroySequence>();
        end.transform.SetParent(timeline.transform);
        end.FireTime = 1f;

        sequencer.Play();
        Engine.RunSeconds(0.6f);
        Assert.Equal("Stage", actor.transform.parent.name);
        Assert.True(sequencer);
        Engine.RunSeconds(0.5f);
        Assert.False(sequencer);
    }

    [Fact]
    public void VideoLooperRewindsBeforeTheEndSoTheVideoNeverFinishes()
    {
        var go = new GameObject("Video");
        var player = go.AddComponent<MediaPlayer>();
        player.DurationMs = 1000f;
        int finished = 0;
        player.Events.AddListener((mp, type, error) => { if (type == MediaPlayerEvent.EventType.FinishedPlaying) finished++; });
        go.AddComponent<VideoLooper>()._media = player;

        Engine.RunSeconds(3f);
        Assert.True(player.Control.IsPlaying());
        Assert.Equal(0, finished);
        Assert.True(player.Control.GetCurrentTimeMs() < 1000f);
    }

    [Fact]
    public void CloseVideoClosesThePlayerAndHidesTheScreen()
    {
        var player = new GameObject("Video").AddComponent<MediaPlayer>();
        player.DurationMs = 5000f;
        var screen = new GameObject("Screen").AddComponent<DisplayUGUI>();
        var close = new GameObject("Close").AddComponent<CloseVideo>();
        close.mp = player;
        close.uGUIVideo = screen;
        Engine.RunSeconds(1f);
        Assert.True(player.Control.IsPlaying());

        close.FireEvent();
        Assert.False(player.Control.IsPlaying());
        Assert.False(screen.gameObject.activeSelf);
    }

    [Fact]
    public void WithoutSteamTheStatsAreKeptLocallyAndNothingIsStored()
    {
        var stats = new GameObject("Steam").AddComponent<SteamStatsAndAchievements>();
        var client = new CalberixAchivementClient(true);

        client.AddSideQuestCompleted("Q-1");
        client.AddSideQuestCompleted("Q-1");
        client.AddSideQuestCompleted("Q-2");
        stats.UnlockAchievement(SteamStatsAndAchievements.Achievement.SideQuest_Complete);
        Engine.Step(2);

        Assert.Equal(2f, stats.Stat.GetValue(SteamStat.SteamStatType.Side_Quest_Completed));
        Assert.False(stats.Stat.StoreStat());
    }

    [Fact]
    public void AnInactiveAchievementClientRecordsNoStat()
    {
        var stats = new GameObject("Steam").AddComponent<SteamStatsAndAchievements>();
        var client = new CalberixAchivementClient(false);

        client.AddSideQuestCompleted("Q-1");

        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => stats.Stat.GetValue(SteamStat.SteamStatType.Side_Quest_Completed));
    }

    [Fact]
    public void CutscenePausesForItsDialogue_TheChosenAnswerRuns_AndTheCutsceneGoesOnWhenTheWindowCloses()
    {
        Dialoguer.Initialize();
        var answer = new SetVariablePhase { type = DialoguerVariableType.Boolean, variable = 3, value = "true", next = -1 };
        var question = new TextPhase { name = "Finn", text = "Coming?", choices = new[] { "Yes", "No" }, choiceNext = new[] { 1, 2 } };
        var dialogue = new DialoguerDialogue();
        dialogue.phases.AddRange(new DialoguePhase[] { question, answer, new EndPhase() });
        DialoguerDataManager.AddDialogue(7, dialogue);

        new GameObject("EventManager").AddComponent<EventManager>();
        var choicePrefab = new GameObject("Choice");
        choicePrefab.AddComponent<Button>();
        choicePrefab.AddComponent<DialogueChoice>();
        Engine.MakePrefab(choicePrefab);
        var gui = new GameObject("DialogueGUI").AddComponent<CalberixDialogueGUI>();
        gui.ChoiceButtonPrefab = choicePrefab.GetComponent<DialogueChoice>();

        var cutscene = new GameObject("Cutscene");
        var sequence = cutscene.AddComponent<FSequence>();
        var talk = cutscene.AddComponent<StartDialogue>();
        talk.StartTime = 0.5f;
        talk.DialogueName = "7";
        var actor = new GameObject("Actor");
        var turn = AddEvent<SetTransformRotation>(cutscene, 1f, 0f);
        turn.Owner = actor.transform;
        turn.Rotation = new Vector3(0f, 30f, 0f);

        sequence.Play();
        Engine.RunSeconds(2f);
        Assert.True(sequence.IsPaused);
        Assert.True(Dialoguer.IsRunning);
        var choices = gui.GetComponentsInChildren<DialogueChoice>();
        Assert.Equal(2, choices.Length);

        choices[0].GetComponent<Button>().onClick.Invoke();
        Engine.Step(2);
        Assert.False(Dialoguer.IsRunning);
        Assert.True(Dialoguer.GetGlobalBoolean(3));
        Assert.Empty(gui.GetComponentsInChildren<DialogueChoice>());
        Engine.RunSeconds(0.6f);
        Assert.Equal(30f, actor.transform.eulerAngles.y, 3);
    }
}
