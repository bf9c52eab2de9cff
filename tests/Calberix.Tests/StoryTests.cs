/*
 * Plays the story of a new game through the world's NPCs, gate, chest, sign, well, story trigger,
 * cutscenes and videos, as a player would, with presses and frame steps. The helpers find objects
 * in the current room and read the dialogue window; Shown is null whenever the window is hidden.
 * Checks cover facts, quests, inventory, player state and music after each interaction, and what
 * survives saving and loading a game.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The story jobs in the world a new game reaches: NPCs and dialogue, quests, tasks and facts, treasure
/// chests, tutorials, cutscenes, videos, subtitles and skipping, music requests.
/// </summary>
public class StoryTests : GameTest
{
    public StoryTests()
    {
        // xUnit builds a new instance for every test, so each one starts from a fresh new game.
        NewGame();
    }

    static PlayerController Player => AreaController.Instance.CurrPlayer.GetComponent<PlayerController>();

    static GameObject InRoom(string name) => AreaController.Instance.CurrRoom.transform.Find(name).gameObject;

    static CalberixDialogueGUI DialogueWindow => UnityEngine.Object.FindObjectOfType<CalberixDialogueGUI>();

    /// <summary>
    /// The dialogue text counts as shown only while the window is active in the hierarchy, so a
    /// closed dialogue reads as null even if its text is left over.
    /// </summary>
    static string Shown => DialogueWindow.DialogueWindow.activeInHierarchy ? DialogueWindow.DialogueText.text : null;

    static void Confirm()
    {
        // Two frames after the press let the dialogue react before the checks.
        Game.PressAction("Confirm");
        Engine.Step(2);
    }

    // ---- 7 NPCs and dialogue ----

    [Fact]
    public void TalkingToFinnShowsHisWordsAndGivesControlBackWhenTheyEnd()
    {
        var finn = InRoom(Story.FinnName);
        var questIcon = finn.transform.Find("QuestMark/Icon").gameObject;
        Assert.True(questIcon.activeSelf);

        // In his reach the talk mark shows over the leader; the talk hides it and his quest mark.
        StepUpTo(finn.transform);
        var mark = UnityEngine.Object.FindObjectOfType<DialogueMarkPopUp>();
        Assert.True(mark.BalloonTalk.activeSelf);
        TalkTo(Story.FinnName);
        Assert.False(mark.gameObject.activeSelf);
        Assert.False(questIcon.activeSelf);
        Assert.Equal("Welcome to Tel Harran.", Shown);
        Assert.Equal(GameData.Finn, DialogueWindow.NameText.text);
        Assert.Equal(PlayerController.PlayerControllerState.Sequence, Player.ControllerState);
        Assert.Equal(NPC.NPCState.Talking, finn.GetComponent<NormalNPC>().State);

        // Closing the greeting sets the MetFinn fact to 1. Finn goes back to Idle only after about
        // a second more, and his quest icon stays hidden.
        Confirm();
        Assert.Null(Shown);
        Assert.Equal(1d, PartyManager.Instance.WorldInfo.GetFact(GameData.MetFinn).Value);
        Assert.True(Engine.RunUntil(Free, 100));
        Engine.RunSeconds(1.1f);
        Assert.Equal(NPC.NPCState.Idle, finn.GetComponent<NormalNPC>().State);
        Assert.False(questIcon.activeSelf);
    }

    [Fact]
    public void FinnsQuestionFollowsHisRule_AndAgreeingFinishesTheFirstQuestWithItsRewards()
    {
        var quest = QuestManager.Instance.GetQuestByKey(GameData.FirstQuest);
        // The second task stays Invisible until the first one's dialogue begins. Starting the
        // greeting makes it the quest's active task.
        Assert.Equal(QuestEnums.Status.Invisible, QuestManager.Instance.GetTaskByKey(GameData.SecondTask).Status);

        // Starting the greeting is the first task's dialogue.
        TalkTo(Story.FinnName);
        Assert.Equal(GameData.SecondTask, quest.GetActiveTask().TaskID);
        Confirm();
        Engine.RunSeconds(1.1f);

        // Now that he has met the player, the rule picks his question.
        TalkTo(Story.FinnName);
        Assert.Equal("Will you help me?", Shown);
        var choices = DialogueWindow.ChoiceParent.GetComponentsInChildren<Button>();
        Assert.Equal(new[] { "Yes", "No" }, choices.Select(c => c.GetComponentInChildren<Text>().text));
        Assert.Same(choices[0].gameObject, EventSystem.current.currentSelectedGameObject);

        // Submitting Yes finishes the first quest. The gold becomes the new-game cash plus the
        // reward, and the start item stack grows by one.
        EventSystem.current.Submit();
        Engine.Step(2);
        Assert.Null(Shown);
        Assert.Empty(QuestManager.Instance.GetActiveQuest());
        Assert.Same(quest, Assert.Single(QuestManager.Instance.GetFinishQuest()));
        Assert.Equal(GameData.NewGameCash + GameData.QuestRewardGold, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(GameData.StartItemStack + 1, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
        Assert.True(Engine.RunUntil(Free, 100));
        // The quest table's own quest is left as written.
        var table = QuestManager.Instance.QuestData;
        // GetQuestByKey returns a different object from the table's quest. The table's copy still
        // has its first task Invisible, so progress never changes the data as written.
        Quest written = Enumerable.Range(0, table.Count).Select(table.Get).First(q => q.QuestID == GameData.FirstQuest);
        Assert.NotSame(written, quest);
        Assert.Equal(QuestEnums.Status.Invisible, written.ListTasks[0].Status);
    }

    [Fact]
    public void TheGateWarnsOnlyAfterFinnWasMet_AndItsFactChangesTheRoomsMusic()
    {
        // Rooms ask for their music outside the new game's phase (PREP), so in a game loaded from its autosave.
        LoadFromTitle(0);
        var wwise = WwiseManager.Instance;
        Assert.Equal(wwise.SearchBGM(WwiseManager.BGM.Tel_Harran), wwise.CurrentBGM);
        var gate = InRoom(Story.GateName);

        // Before Finn is met, the gate shows nothing and leaves the player free.
        StepUpTo(gate.transform);
        Assert.Null(Shown);
        Assert.True(Free());

        TalkTo(Story.FinnName);
        Confirm();
        Assert.True(Engine.RunUntil(Free, 100));
        // After the talk, the gate warns and sets the GateTalked fact to 1.
        StepUpTo(gate.transform);
        Assert.Equal("The gate is closed for now.", Shown);
        Assert.False(Free());
        Assert.Equal(1d, PartyManager.Instance.WorldInfo.GetFact(GameData.GateTalked).Value);
        Confirm();
        Assert.True(Engine.RunUntil(Free, 100));

        // The room asks for its music again when the world comes back from a cutscene.
        CalberixSharedEvents.PlayCutscene(GameData.FinnArrivesCutscene);
        Assert.True(Engine.RunUntil(() => Shown != null, 600));
        Confirm();
        Assert.True(Engine.RunUntil(Free, 600));
        Assert.Equal(wwise.SearchBGM(GameData.GateMusic), wwise.CurrentBGM);
    }

    // ---- 18 treasure chests ----

    [Fact]
    public void AChestOpensOnConfirmAndShowsWhatWasFoundUntilConfirmedAgain()
    {
        var chest = InRoom(Story.ChestName);

        StepUpTo(chest.transform);
        Assert.Equal(GameData.StartItemStack, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
        // A single frame after Confirm, the chest's items are in the inventory, its collider is
        // off and it is listed as taken. Its window holds one row naming the item and the amount,
        // and the player stays held until the window closes.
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
        Assert.False(Free());

        Confirm();
        Assert.False(window.activeInHierarchy);
        Assert.True(Free());
    }

    [Fact]
    public void ItemsGivenInADialogueWaitForTheChestWindowToClose()
    {
        CalberixUtility.StartDialogue(GameData.Gift);
        Engine.Step(1);
        Confirm();
        // The gift adds 2 to the stack, but the dialogue waits: the global boolean stays false
        // while the chest window is open and turns true only once it is closed.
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
        TalkTo(Story.SignName);
        // Opening the sign's tutorial stops time (timeScale 0), sets the halt state and marks the
        // tutorial seen straight away.
        var popUp = UnityEngine.Object.FindObjectOfType<TutorialPopUp>();
        Assert.NotNull(popUp);
        Assert.Equal("1/2", popUp.TutorialCurrentPage.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GlobalGameStatus.Instance.StateStatus[GameState.HaltState]);
        Assert.True(PartyManager.Instance.TutorialProgress[GameData.TalkingTutorial]);
        Assert.False(Dialoguer.GetGlobalBoolean(5));

        // Confirm turns to page 2, whose right button reads Finish. Cancel goes back to page 1,
        // where the left button is hidden. The pauses let each page turn finish before the next
        // press.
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

        // Confirm on the last page closes the pop-up, puts time back to 1 and lets the dialogue go
        // on.
        Game.PressAction("Confirm");
        Engine.RunSeconds(0.3f);
        Assert.False(popUp.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Dialoguer.GetGlobalBoolean(5));
        Assert.True(Engine.RunUntil(Free, 100));

        // Seen once, the sign's tutorial stays closed; the tutorial list opens it again.
        TalkTo(Story.SignName);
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
        // The new game's own world holds no active story event; its autosave, loaded, starts the story's first one.
        Assert.Empty(PartyManager.Instance.StoryProgression.ActiveEventID);
        LoadFromTitle(0);
        Assert.Equal(new[] { GameData.FinnArrivesEvent }, PartyManager.Instance.StoryProgression.ActiveEventID);

        // Reaching the trigger finishes the event at once, moving it from active to finished
        // before the video starts. The player is hidden during the video, and the English subtitle
        // file is used.
        StepUpTo(InRoom(Story.StoryTriggerName).transform);
        Assert.Contains(GameData.FinnArrivesEvent, PartyManager.Instance.StoryProgression.FinishedEventID);
        Assert.Empty(PartyManager.Instance.StoryProgression.ActiveEventID);
        Assert.True(Engine.RunUntil(() => Video != null && Video.Control.IsPlaying(), 300));
        Assert.False(AreaController.Instance.CurrPlayer.activeInHierarchy);
        Assert.True(Video.SubtitlesEnabled);
        Assert.Equal("Subtitles/Opening_en.srt", Video.SubtitlePath);

        // After the video's length, the video object is gone and the sequence waits, paused, on
        // its dialogue.
        Engine.RunSeconds(Story.VideoLength);
        Assert.True(Engine.RunUntil(() => Shown != null, 300));
        Assert.Null(Video);
        Assert.Equal("There you are!", Shown);
        var sequence = UnityEngine.Object.FindObjectOfType<Flux.FSequence>();
        Assert.True(sequence.IsPaused);

        // Closing that dialogue ends the sequence, removes its objects and shows the area's prefab
        // again.
        Confirm();
        Assert.True(Engine.RunUntil(Free, 600));
        Assert.True(AreaController.Instance.CurrPrefab.activeInHierarchy);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Flux.FSequence>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<SequencePlayerFlux>());

        // Played, it opens the next one (its SceneActiveAfterTrigger) in the game saved and loaded after it.
        Assert.True(CalberixBackend.Instance.SaveGame("Save 01"));
        LoadFromTitle(1);
        Assert.Equal(new[] { GameData.GateClosesEvent }, PartyManager.Instance.StoryProgression.ActiveEventID);
        Assert.Equal(new[] { GameData.FinnArrivesEvent }, PartyManager.Instance.StoryProgression.FinishedEventID);
    }

    [Fact]
    public void TheVideoSkipsOnASecondConfirm_CancelKeepsItPlaying_AndALanguageWithoutSubtitlesShowsNone()
    {
        // German has no subtitle file here, so the video plays with subtitles off.
        GameSetting.Language = Language.GERMANY;

        CalberixSharedEvents.PlayCutscene(GameData.OpeningVideo);
        Assert.True(Engine.RunUntil(() => Video != null && Video.Control.IsPlaying(), 300));
        Assert.False(Video.SubtitlesEnabled);
        float started = Time.time;
        var prompt = Video.GetComponent<SkipHandler>().Canvas;

        // The first Confirm only shows the skip prompt at full alpha. Cancel hides it again and
        // the video keeps playing.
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

        // Two Confirms in a row, the first showing the prompt and the second taking it, skip the
        // video. It ends early: less time has passed than its length.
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
        // Meeting Finn, opening the chest and closing its window come before the save, so the load
        // in slot 1 must bring back MetFinn, the quest at its second task with Finn's icon hidden,
        // the chest object inactive and the items kept.
        TalkTo(Story.FinnName);
        Confirm();
        StepUpTo(InRoom(Story.ChestName).transform);
        Game.PressAction("Confirm");
        Confirm();
        Assert.True(Engine.RunUntil(Free, 100));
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
        var well = InRoom(Story.WellName);
        // A missing fact counts as 0, so the count starts from zero before the first wish.
        Func<double> wishes = () => PartyManager.Instance.WorldInfo.GetFact(GameData.WishFact)?.Value ?? 0;

        // Each wish, from 1 up to GameData.Wishes, raises the fact by one on Confirm. The response
        // runs only while the well's rule still matches, so once the count reaches Wishes a
        // further Confirm leaves it there.
        for (int wish = 1; wish <= GameData.Wishes; wish++)
        {
            StepUpTo(well.transform);
            Assert.Equal(wish - 1, wishes());
            Game.PressAction("Confirm");
            Assert.Equal(wish, wishes());
        }

        StepUpTo(well.transform);
        Game.PressAction("Confirm");
        Assert.Equal(GameData.Wishes, wishes());
    }

    [Fact]
    public void DialogueMessagesAddIncreaseAndRemoveFacts()
    {
        var world = PartyManager.Instance.WorldInfo;

        // Fields are split on "|": the fact name, its value, then a field the test does not check,
        // then the comma-separated active objects and inactive objects.
        CalberixSharedEvents.AddFact("Visits|2|Finn|Gate,Sign|Chest");
        Fact visits = world.GetFact("Visits");
        Assert.Equal(2d, visits.Value);
        Assert.Equal(new[] { "Gate", "Sign" }, visits.ActiveGameObjects);
        Assert.Equal(new[] { "Chest" }, visits.InactiveGameObjects);

        // Increasing adds to the stored value: 2 + 3 gives 5. A fact that does not exist yet,
        // Gifts, is created with the amount given.
        CalberixSharedEvents.IncreaseFact("Visits|3");
        CalberixSharedEvents.IncreaseFact("Gifts|1");
        Assert.Equal(5d, world.GetFact("Visits").Value);
        Assert.Equal(1d, world.GetFact("Gifts").Value);

        // RemoveFact takes a comma-separated list. Both facts go, and the unknown name is passed
        // over without error.
        CalberixSharedEvents.RemoveFact("Visits,Gifts,Unknown");
        Assert.Null(world.GetFact("Visits"));
        Assert.Null(world.GetFact("Gifts"));
    }

    [Fact]
    public void ACutsceneThatEndsWithADialogueGivesControlBackOnlyWhenItCloses()
    {
        // A cutscene ending on a dialogue leaves the player in the world but in Sequence, with the
        // Transition state on until the dialogue is closed.
        CalberixSharedEvents.PlayCutscene(GameData.GateCloses);
        Assert.True(Engine.RunUntil(() => Shown != null, 600));
        Assert.Equal("The gate is closed for now.", Shown);
        Assert.True(AreaController.Instance.CurrPlayer.activeInHierarchy);
        Assert.Equal(PlayerController.PlayerControllerState.Sequence, Player.ControllerState);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.AreaState.Transition]);

        Confirm();
        Assert.True(Free());
    }
}
