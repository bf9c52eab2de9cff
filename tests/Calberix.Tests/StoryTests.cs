using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The story jobs in the world a new game reaches: NPCs and dialogue (7), quests, tasks and facts (17), treasure
/// chests (18), tutorials (21), cutscenes, videos, subtitles and skipping (31), music requests (32).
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
        Assert.True(Game.NewGameFromTitle());
    }

    /// <summary>A restart of the program, then Load Game on the title and the slot (0: the autosave the opening ended with).</summary>
    static void LoadFromTitle(int slot)
    {
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        Game.Boot();
        Game.LoadScene(SplashScene.Name);
        Assert.True(Game.RunUntilScene(TitleScene.Name));
        Game.Click(TitleSceneController.Instance.LoadGameButton);
        Engine.Step(2);
        Game.Click(TitleScene.Slot(slot).GetComponent<Button>());
        Assert.True(Game.RunUntilScene(WorldScene.Name));
        Assert.True(Engine.RunUntil(InControl, 3000));
    }

    static PlayerController Player => AreaController.Instance.CurrPlayer.GetComponent<PlayerController>();

    /// <summary>The leader is the player's and nothing (a window, a dialogue, a pop-up) holds the world.</summary>
    static bool InControl()
    {
        return Game.InControl() && GlobalGameStatus.Instance.IsStateNormal();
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
        var questIcon = finn.transform.Find("QuestMark/Icon").gameObject;
        Assert.True(questIcon.activeSelf);

        // In his reach the talk mark shows over the leader; the talk hides it and his quest mark.
        var talk = finn.transform.Find("TalkTrigger").gameObject;
        talk.SendMessage("OnTriggerEnter", Reach);
        var mark = UnityEngine.Object.FindObjectOfType<DialogueMarkPopUp>();
        Assert.True(mark.BalloonTalk.activeSelf);
        TalkTo(talk);
        Assert.False(mark.gameObject.activeSelf);
        Assert.False(questIcon.activeSelf);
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
        Assert.False(questIcon.activeSelf);
    }

    [Fact]
    public void FinnsQuestionFollowsHisRule_AndAgreeingFinishesTheFirstQuestWithItsRewards()
    {
        IntoTheWorld();
        var talk = InRoom(Story.FinnName).transform.Find("TalkTrigger").gameObject;
        var quest = QuestManager.Instance.GetQuestByKey(GameData.FirstQuest);

        // Starting the greeting is the first task's dialogue.
        TalkTo(talk);
        Assert.Equal(GameData.SecondTask, quest.GetActiveTask().TaskID);
        Confirm();
        Engine.RunSeconds(1.1f);

        // Now that he has met the player, the rule picks his question.
        TalkTo(talk);
        Assert.Equal("Will you help me?", Shown);
        var choices = DialogueWindow.ChoiceParent.GetComponentsInChildren<Button>();
        Assert.Equal(new[] { "Yes", "No" }, choices.Select(c => c.GetComponentInChildren<Text>().text));
        Assert.Same(choices[0].gameObject, EventSystem.current.currentSelectedGameObject);

        EventSystem.current.Submit();
        Engine.Step(2);
        Assert.Null(Shown);
        Assert.Empty(QuestManager.Instance.GetActiveQuest());
        Assert.Same(quest, Assert.Single(QuestManager.Instance.GetFinishQuest()));
        Assert.Equal(GameData.NewGameCash + GameData.QuestRewardGold, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(GameData.StartItemStack + 1, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
        Assert.True(Engine.RunUntil(InControl, 100));
    }

    [Fact]
    public void TheGateWarnsOnlyAfterFinnWasMet_AndItsFactChangesTheRoomsMusic()
    {
        IntoTheWorld();
        // Rooms ask for their music outside the new game's phase (PREP), so in a game loaded from its autosave.
        LoadFromTitle(0);
        var wwise = WwiseManager.Instance;
        Assert.Equal(wwise.SearchBGM(WwiseManager.BGM.Tel_Harran), wwise.CurrentBGM);
        var gate = InRoom(Story.GateName);

        gate.SendMessage("OnTriggerEnter", LeaderBody);
        Engine.Step(2);
        Assert.Null(Shown);
        Assert.True(InControl());

        TalkTo(InRoom(Story.FinnName).transform.Find("TalkTrigger").gameObject);
        Confirm();
        Assert.True(Engine.RunUntil(InControl, 100));
        gate.SendMessage("OnTriggerEnter", LeaderBody);
        Engine.Step(2);
        Assert.Equal("The gate is closed for now.", Shown);
        Assert.False(InControl());
        Assert.Equal(1d, PartyManager.Instance.WorldInfo.GetFact(GameData.GateTalked).Value);
        Confirm();
        Assert.True(Engine.RunUntil(InControl, 100));

        // The room asks for its music again when the world comes back from a cutscene.
        CalberixSharedEvents.PlayCutscene(GameData.FinnArrivesCutscene);
        Assert.True(Engine.RunUntil(() => Shown != null, 600));
        Confirm();
        Assert.True(Engine.RunUntil(InControl, 600));
        Assert.Equal(wwise.SearchBGM(GameData.GateMusic), wwise.CurrentBGM);
    }

    // ---- 18 treasure chests ----

    [Fact]
    public void AChestOpensOnConfirmAndShowsWhatWasFoundUntilConfirmedAgain()
    {
        IntoTheWorld();
        var chest = InRoom(Story.ChestName);

        chest.SendMessage("OnTriggerEnter", LeaderBody);
        Engine.Step(1);
        Assert.Equal(GameData.StartItemStack, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
        Game.PressAction("Confirm");
        Engine.Step(1);
        Assert.Equal(GameData.StartItemStack + GameData.ArenaChestStack, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
        Assert.False(chest.GetComponent<Collider>().enabled);
        Assert.Contains(GameData.ArenaChest, PartyManager.Instance.WorldInfo.TakenTreasures);
        var window = UnityEngine.Object.FindObjectOfType<TreasureChestUIController>().Root;
        Assert.True(window.activeInHierarchy);
        var row = Assert.Single(window.GetComponentsInChildren<TreasureItemData>());
        Assert.Equal(GameData.StartItem, row.TreasureName.text);
        Assert.Equal(GameData.ArenaChestStack.ToString(), row.TreasureAmount.text);
        Assert.False(InControl());

        Confirm();
        Assert.False(window.activeInHierarchy);
        Assert.True(InControl());
    }

    [Fact]
    public void ItemsGivenInADialogueWaitForTheChestWindowToClose()
    {
        IntoTheWorld();

        CalberixUtility.StartDialogue(GameData.Gift);
        Engine.Step(1);
        Confirm();
        Assert.Equal(GameData.StartItemStack + 2, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
        Assert.False(Dialoguer.GetGlobalBoolean(5));
        Assert.True(UnityEngine.Object.FindObjectOfType<TreasureChestUIController>().Root.activeInHierarchy);

        Confirm();
        Assert.True(Dialoguer.GetGlobalBoolean(5));
        Assert.False(UnityEngine.Object.FindObjectOfType<TreasureChestUIController>().Root.activeInHierarchy);
    }

    // ---- 21 tutorials ----

    [Fact]
    public void TheSignsTutorialTurnsItsPagesWhileTheGameStandsStill_AndOpensOnlyOnceUnlessAskedFor()
    {
        IntoTheWorld();
        var sign = InRoom(Story.SignName);

        TalkTo(sign);
        var popUp = UnityEngine.Object.FindObjectOfType<TutorialPopUp>();
        Assert.NotNull(popUp);
        Assert.Equal("1/2", popUp.TutorialCurrentPage.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GlobalGameStatus.Instance.StateStatus[GameState.HaltState]);
        Assert.True(PartyManager.Instance.TutorialProgress[GameData.TalkingTutorial]);
        Assert.False(Dialoguer.GetGlobalBoolean(5));

        Game.PressAction("Confirm");
        Engine.RunSeconds(0.6f);
        Assert.Equal("2/2", popUp.TutorialCurrentPage.text);
        Assert.Equal("Finish", popUp.RightButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Game.PressAction("Cancel");
        Engine.RunSeconds(0.6f);
        Assert.Equal("1/2", popUp.TutorialCurrentPage.text);
        Assert.False(popUp.LeftButton.gameObject.activeSelf);
        Game.PressAction("Confirm");
        Engine.RunSeconds(0.6f);

        Game.PressAction("Confirm");
        Engine.RunSeconds(0.3f);
        Assert.False(popUp.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Dialoguer.GetGlobalBoolean(5));
        Assert.True(Engine.RunUntil(InControl, 100));

        // Seen once, the sign's tutorial stays closed; the tutorial list opens it again.
        TalkTo(sign);
        Assert.False(popUp.gameObject.activeSelf);
        var entry = new GameObject("TutorialEntry").AddComponent<TutorialData>();
        entry.SetData(GameData.TalkingTutorial);
        entry.ShowTutorial();
        Assert.True(popUp.gameObject.activeSelf);
        Assert.Equal("1/2", popUp.TutorialCurrentPage.text);
    }

    // ---- 31 cutscenes, videos, subtitles, skipping ----

    static RenderHeads.Media.AVProVideo.MediaPlayer Video => UnityEngine.Object.FindObjectOfType<RenderHeads.Media.AVProVideo.MediaPlayer>();

    [Fact]
    public void AnActiveStoryEventsTriggerPlaysTheVideoThenTheSequence_AndTheWorldComesBack()
    {
        IntoTheWorld();
        // The story's progress comes with a saved game.
        PartyManager.Instance.StoryProgression.ActiveEventID.Add(GameData.FinnArrivesEvent);
        Assert.True(CalberixBackend.Instance.SaveGame("Save 01"));
        LoadFromTitle(1);

        InRoom(Story.StoryTriggerName).SendMessage("OnTriggerEnter", LeaderBody);
        Assert.Contains(GameData.FinnArrivesEvent, PartyManager.Instance.StoryProgression.FinishedEventID);
        Assert.Empty(PartyManager.Instance.StoryProgression.ActiveEventID);
        Assert.True(Engine.RunUntil(() => Video != null && Video.Control.IsPlaying(), 300));
        Assert.False(AreaController.Instance.CurrPlayer.activeInHierarchy);
        Assert.True(Video.SubtitlesEnabled);
        Assert.Equal("Subtitles/Opening_en.srt", Video.SubtitlePath);

        Engine.RunSeconds(Story.VideoLength);
        Assert.True(Engine.RunUntil(() => Shown != null, 300));
        Assert.Null(Video);
        Assert.Equal("There you are!", Shown);
        var sequence = UnityEngine.Object.FindObjectOfType<Flux.FSequence>();
        Assert.True(sequence.IsPaused);

        Confirm();
        Assert.True(Engine.RunUntil(InControl, 600));
        Assert.True(AreaController.Instance.CurrPrefab.activeInHierarchy);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Flux.FSequence>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<SequencePlayerFlux>());
    }

    [Fact]
    public void TheVideoSkipsOnASecondConfirm_CancelKeepsItPlaying_AndALanguageWithoutSubtitlesShowsNone()
    {
        IntoTheWorld();
        GameSetting.Language = Language.GERMANY;

        CalberixSharedEvents.PlayCutscene(GameData.OpeningVideo);
        Assert.True(Engine.RunUntil(() => Video != null && Video.Control.IsPlaying(), 300));
        Assert.False(Video.SubtitlesEnabled);
        float started = Time.time;
        var prompt = Video.GetComponent<SkipHandler>().Canvas;

        Game.PressAction("Confirm");
        Engine.RunSeconds(0.6f);
        Assert.Equal(1f, prompt.alpha);
        Game.PressAction("Cancel");
        Engine.RunSeconds(0.6f);
        Assert.Equal(0f, prompt.alpha);
        Assert.True(Video.Control.IsPlaying());

        // Once the fade in has ended, the pause menu stops the video with the game, and resuming plays it on.
        Assert.True(Engine.RunUntil(() => AreaController.Instance.ScreenFader.IsNormalCondition(), 300));
        Game.PressAction("Pause");
        Assert.False(Video.Control.IsPlaying());
        Game.PressAction("Pause");
        Engine.Step(2);
        Assert.True(Video.Control.IsPlaying());

        Game.PressAction("Confirm");
        Game.PressAction("Confirm");
        Engine.Step(2);
        Assert.True(Video.Control.IsFinished());
        Assert.True(Engine.RunUntil(() => Shown != null, 300));
        Assert.Equal("There you are!", Shown);
        Assert.True(Time.time - started < Story.VideoLength);
    }

    // ---- what the story remembers ----

    [Fact]
    public void FactsTasksAndTakenChestsComeBackWithASavedGame()
    {
        IntoTheWorld();
        TalkTo(InRoom(Story.FinnName).transform.Find("TalkTrigger").gameObject);
        Confirm();
        InRoom(Story.ChestName).SendMessage("OnTriggerEnter", LeaderBody);
        Game.PressAction("Confirm");
        Confirm();
        Assert.True(Engine.RunUntil(InControl, 100));
        Assert.True(CalberixBackend.Instance.SaveGame("Save 01"));

        LoadFromTitle(1);
        Assert.Equal(1d, PartyManager.Instance.WorldInfo.GetFact(GameData.MetFinn).Value);
        var quest = QuestManager.Instance.GetQuestByKey(GameData.FirstQuest);
        Assert.Equal(QuestEnums.Status.Done, quest.ListTasks[0].Status);
        Assert.Equal(GameData.SecondTask, quest.GetActiveTask().TaskID);
        Assert.False(InRoom(Story.FinnName).transform.Find("QuestMark/Icon").gameObject.activeSelf);
        Assert.False(InRoom(Story.ChestName).activeSelf);
        Assert.Equal(GameData.StartItemStack + GameData.ArenaChestStack, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
    }

    [Fact]
    public void TheWellsResponseRunsOnConfirm_OnlyWhileItsRuleStillMatches()
    {
        IntoTheWorld();
        var well = InRoom(Story.WellName);
        Func<double> wishes = () => PartyManager.Instance.WorldInfo.GetFact(GameData.WishFact)?.Value ?? 0;

        for (int wish = 1; wish <= GameData.Wishes; wish++)
        {
            well.SendMessage("OnTriggerEnter", LeaderBody);
            Assert.Equal(wish - 1, wishes());
            Game.PressAction("Confirm");
            Assert.Equal(wish, wishes());
            well.SendMessage("OnTriggerExit", LeaderBody);
        }

        well.SendMessage("OnTriggerEnter", LeaderBody);
        Game.PressAction("Confirm");
        Assert.Equal(GameData.Wishes, wishes());
    }

    [Fact]
    public void DialogueMessagesAddIncreaseAndRemoveFacts()
    {
        IntoTheWorld();
        var world = PartyManager.Instance.WorldInfo;

        CalberixSharedEvents.AddFact("Visits|2|Finn|Gate,Sign|Chest");
        Fact visits = world.GetFact("Visits");
        Assert.Equal(2d, visits.Value);
        Assert.Equal(new[] { "Gate", "Sign" }, visits.ActiveGameObjects);
        Assert.Equal(new[] { "Chest" }, visits.InactiveGameObjects);

        CalberixSharedEvents.IncreaseFact("Visits|3");
        CalberixSharedEvents.IncreaseFact("Gifts|1");
        Assert.Equal(5d, world.GetFact("Visits").Value);
        Assert.Equal(1d, world.GetFact("Gifts").Value);

        CalberixSharedEvents.RemoveFact("Visits,Gifts,Unknown");
        Assert.Null(world.GetFact("Visits"));
        Assert.Null(world.GetFact("Gifts"));
    }

    [Fact]
    public void ACutsceneThatEndsWithADialogueGivesControlBackOnlyWhenItCloses()
    {
        IntoTheWorld();

        CalberixSharedEvents.PlayCutscene(GameData.GateCloses);
        Assert.True(Engine.RunUntil(() => Shown != null, 600));
        Assert.Equal("The gate is closed for now.", Shown);
        Assert.True(AreaController.Instance.CurrPlayer.activeInHierarchy);
        Assert.Equal(PlayerController.PlayerControllerState.Sequence, Player.ControllerState);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.AreaState.Transition]);

        Confirm();
        Assert.True(InControl());
    }
}
