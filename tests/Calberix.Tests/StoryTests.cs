using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The story jobs in the world a new game reaches: NPCs and dialogue (7), quests, tasks and facts (17), treasure
/// chests and loot (18), tutorials (21), cutscenes, videos, subtitles and skipping (31), music requests (32).
/// Files go under a temporary HOME.
/// </summary>
public class StoryTests : IDisposable
{
    readonly string home;

    public StoryTests()
    {
        home = Path.Combine(Path.GetTempPath(), "calberix-story-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        CalberixBackend.SavePath = Path.Combine(home, "Documents", "save");
        Engine.Reset();
        AkSoundEngine.Forget();
        PlayerPrefs.SetInt("Language", (int)Language.ENGLISH);
        PlayerPrefs.Save();
        Game.Boot();
        Game.LoadScene(SplashScene.Name);
    }

    public void Dispose()
    {
        var exceptions = Engine.Exceptions.ToArray();
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
        Assert.Empty(exceptions);
    }

    // ---- getting there ----

    /// <summary>New game from the title, until the opening has played and the leader is the player's again.</summary>
    static void IntoTheWorld()
    {
        Assert.True(Game.RunUntilScene(TitleScene.Name));
        Game.Click(TitleScene.NewGameButton);
        Assert.True(Game.RunUntilScene(WorldScene.Name));
        Assert.True(Engine.RunUntil(InControl, 3000));
    }

    static PlayerController Player => AreaController.Instance.CurrPlayer.GetComponent<PlayerController>();

    static bool InControl()
    {
        var player = AreaController.Instance.CurrPlayer;
        return player.activeInHierarchy && Player.ControllerState == PlayerController.PlayerControllerState.Normal
            && Game.Fader.IsNormalCondition() && AreaController.Instance.ScreenFader.IsNormalCondition()
            && GlobalGameStatus.Instance.IsStateNormal();
    }

    static GameObject InRoom(string name) => AreaController.Instance.CurrRoom.transform.Find(name).gameObject;

    static Collider Reach => AreaController.Instance.CurrPlayer.transform.Find("Interaction").GetComponent<Collider>();

    static Collider LeaderBody => AreaController.Instance.CurrPlayer.GetComponent<Collider>();

    static CalberixDialogueGUI DialogueWindow => UnityEngine.Object.FindObjectOfType<CalberixDialogueGUI>();

    static string Shown => DialogueWindow.DialogueWindow.activeInHierarchy ? DialogueWindow.DialogueText.text : null;

    /// <summary>Walks the leader's reach into something (the physics engine's message) and presses Confirm there.</summary>
    static void TalkTo(GameObject target)
    {
        target.SendMessage("OnTriggerEnter", Reach);
        Game.PressAction("Confirm");
        Engine.RunSeconds(0.6f);
    }

    static void Confirm()
    {
        Game.PressAction("Confirm");
        Engine.Step(2);
    }

    // ---- 7 NPCs and dialogue ----

    [Fact]
    public void TalkingToFinnShowsHisWordsAndGivesControlBackWhenTheyEnd()
    {
        IntoTheWorld();
        var finn = InRoom(Story.FinnName);

        TalkTo(finn.transform.Find("TalkTrigger").gameObject);
        Assert.Equal("Welcome to Tel Harran.", Shown);
        Assert.Equal(GameData.Finn, DialogueWindow.NameText.text);
        Assert.Equal(PlayerController.PlayerControllerState.Sequence, Player.ControllerState);
        Assert.Equal(NPC.NPCState.Talking, finn.GetComponent<NormalNPC>().State);

        Confirm();
        Assert.Null(Shown);
        Assert.Equal(1d, PartyManager.Instance.WorldInfo.GetFact(GameData.MetFinn).Value);
        Assert.True(Engine.RunUntil(InControl, 100));
        Engine.RunSeconds(1.1f);
        Assert.Equal(NPC.NPCState.Idle, finn.GetComponent<NormalNPC>().State);
    }
}
