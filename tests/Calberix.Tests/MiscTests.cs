/*
 * Drives the game through its real boot and input path to check the developer console, the ending
 * and credits it can start, chapter stats kept without Steam, and the backer reward window and
 * stored reward value. Each test begins at the title once its fade has ended. Console tests open
 * the console with the back-quote key, type a line, press Return and read the console log's last
 * line. Backer tests reach the window with arrow keys from the settings menu. Start can take a
 * callback that adds database records before the title loads.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Achievements and stats, the backer reward code, the developer console and the ending it plays
/// into the credits, through Game.Boot and the objects the first scene keeps, driven as the player does. Files go
/// under a temporary HOME.
/// </summary>
public class MiscTests : GameTest
{
    public MiscTests()
    {
        // Set before Start so the boot reads English from its first frame, which the popup text
        // comparison relies on.
        PlayerPrefs.SetInt("Language", (int)Language.ENGLISH);
        Start();
    }

    /// <summary>A start of the program, to the title, until its fade has ended.</summary>
    static void Start(Action<Calberix.database.Database> data = null)
    {
        StartAtTitle(data);
        // Fails the test if the fade has not ended within the 600 limit, rather than letting later
        // input land mid-fade.
        Assert.True(Engine.RunUntil(() => Game.Fader.IsNormalCondition(), 600));
    }

    /// <summary>Types into the focused field.</summary>
    static void Type(string text)
    {
        Input.Type(text);
        // One step lets the focused field take in the text before the next key.
        Engine.Step(1);
    }

    /// <summary>Types a line into the open console and presses Return.</summary>
    static void Command(string line)
    {
        Type(line);
        // Assumes the console is open with its input focused, as the back-quote tap leaves it.
        Minigames.Tap(KeyCode.Return);
    }

    static string LastLogLine()
    {
        // The log ends with a newline, so it is trimmed first or the last element would be empty:
        // "a\nb\n" yields ["a","b"] and returns "b".
        string[] lines = Misc.Console.LogText.text.TrimEnd('\n').Split('\n');
        return lines[lines.Length - 1];
    }

    [Fact]
    public void ACommandTypedIntoTheConsoleInTheWorldChangesWhatItNames()
    {
        Assert.True(Game.NewGameFromTitle());
        int gold = PartyManager.Instance.Inventory.Gold;
        Minigames.Tap(KeyCode.BackQuote);
        Command("motherlode");
        // The second back-quote closes the console, which clears the CONSOLE state flag checked
        // below.
        Minigames.Tap(KeyCode.BackQuote);

        Assert.Equal(gold + 50000, PartyManager.Instance.Inventory.Gold);
        Assert.Equal("command motherlode success", LastLogLine());
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.CONSOLE]);
    }

    [Fact]
    public void TheConsolesCutsceneCommandPlaysTheEnding_ItsCreditsRollAndConfirmingReturnsToTheTitle()
    {
        Assert.True(Game.NewGameFromTitle());
        Minigames.Tap(KeyCode.BackQuote);
        Command("cutscene " + StoryCutscenes.Ending);
        Minigames.Tap(KeyCode.BackQuote);
        Assert.Equal("command cutscene success", LastLogLine());
        // The player going inactive shows the cutscene has taken over the world.
        Assert.True(Engine.RunUntil(() => !AreaController.Instance.CurrPlayer.activeInHierarchy, 300));

        Assert.True(Game.RunUntilScene(CreditScene.Name));
        Engine.RunSeconds(1f);
        // A second in, the camera has moved below zero on y, so the credits are moving.
        Assert.True(Camera.main.transform.position.y < 0f);
        Assert.Contains(AkSoundEngine.Playing, post => post.EventId == AK.EVENTS.PLAY_MAIN_MENU);
        Game.PressAction("Confirm");
        Assert.True(Game.RunUntilScene(TitleScene.Name));
    }

    [Fact]
    public void ChapterProgressIsKeptLocallyWithoutSteamSentNowhereAndComesBackWithTheSave()
    {
        Assert.True(Game.NewGameFromTitle());
        var stats = SteamStatsAndAchievements.Instance;
        Assert.False(SteamManager.Initialized);
        Assert.Equal(0f, stats.Stat.GetValue(SteamStat.SteamStatType.Chapter));

        Minigames.Tap(KeyCode.BackQuote);
        Command("setchapter 3");
        Minigames.Tap(KeyCode.BackQuote);

        Assert.Equal(3, PartyManager.Instance.State.currChapter);
        // Chapter 3 is kept as 2 in the stat, while VerseProgress becomes 1. StoreStat returns
        // false without Steam, so the value stays local.
        Assert.Equal(2f, stats.Stat.GetValue(SteamStat.SteamStatType.Chapter));
        Assert.Equal(1, PlayerPrefs.GetInt("VerseProgress"));
        Assert.False(stats.Stat.StoreStat());
        Assert.True(CalberixBackend.Instance.SaveGame("Save 01"));

        // Slot 1 is the one saved as "Save 01". The private _Chapter field still holds 2 after
        // loading.
        LoadFromTitle(1);
        Assert.Equal(3, PartyManager.Instance.State.currChapter);
        Assert.Equal(2, Game.Get<int>(PartyManager.Instance.AchievementData, "_Chapter"));
    }

    [Fact]
    public void ConsoleOpensRunsCommandsFromItsTableRefusesUnknownOnesAndBrowsesHistory()
    {
        // Kept so that closing the console can be shown to restore this selection.
        var before = EventSystem.current.currentSelectedGameObject;
        Minigames.Tap(KeyCode.BackQuote);
        Assert.True(Misc.Console.Container.activeInHierarchy);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.CONSOLE]);
        Assert.Same(Misc.Console.Input.gameObject, EventSystem.current.currentSelectedGameObject);

        Command("Perfectionist true");
        Assert.True(CalberixCheat.Instance.AlwaysPerfect);
        Assert.Equal("command Perfectionist success", LastLogLine());
        Assert.Equal(string.Empty, Misc.Console.Input.text);

        Command("fly away");
        // Only the first word is looked up as the command name, so "fly" is reported missing.
        Assert.Equal("Command fly Not Found", LastLogLine());
        Command("unstopable");
        Assert.Equal("Command Parameter Has Wrong Length", LastLogLine());
        // A refused command leaves the cheat flag unset, and "maybe" is not taken as a value
        // either.
        Assert.False(CalberixCheat.Instance.AlwaysInterrupt);
        Command("unstopable maybe");
        Assert.Equal("command unstopable maybe failed", LastLogLine());

        // Four lines are in the history. One Up gives the newest, three more reach the oldest, and
        // a fifth stays there. Down then walks forward, and one Down past the newest empties the
        // field.
        Minigames.Tap(KeyCode.UpArrow);
        Assert.Equal("unstopable maybe", Misc.Console.Input.text);
        Minigames.Tap(KeyCode.UpArrow);
        Minigames.Tap(KeyCode.UpArrow);
        Minigames.Tap(KeyCode.UpArrow);
        Assert.Equal("Perfectionist true", Misc.Console.Input.text);
        Minigames.Tap(KeyCode.UpArrow);
        Assert.Equal("Perfectionist true", Misc.Console.Input.text);
        Minigames.Tap(KeyCode.DownArrow);
        Assert.Equal("fly away", Misc.Console.Input.text);
        Minigames.Tap(KeyCode.DownArrow);
        Minigames.Tap(KeyCode.DownArrow);
        Minigames.Tap(KeyCode.DownArrow);
        Assert.Equal(string.Empty, Misc.Console.Input.text);

        Minigames.Tap(KeyCode.BackQuote);
        Assert.False(Misc.Console.Container.activeInHierarchy);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.CONSOLE]);
        Assert.Same(before, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void ABackerCodeThePlayerTypesIsRefusedAndUnlocksNothing()
    {
        Game.Click(TitleSceneController.Instance.SettingGameButton);
        Engine.Step(2);
        // The button right of the settings' bottom row: Down to the row, Right past Back, Return; the window's fields,
        // Submit and Close one under another.
        foreach (KeyCode key in new[] { KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return })
            Minigames.Tap(key);
        var window = Misc.Backer.gameObject;
        Assert.True(window.activeInHierarchy);

        // The username field is focused first. Down moves to the code field, so the username keeps
        // "backer".
        Type("backer");
        Minigames.Tap(KeyCode.DownArrow);
        Type("a1B2c3D");
        Assert.Equal("backer", Misc.Backer.UsernameInputField.text);
        Minigames.Tap(KeyCode.DownArrow);
        // A second Down reaches Submit, and Return presses it.
        Minigames.Tap(KeyCode.Return);

        Assert.True(Misc.Backer.PopupPanel.activeInHierarchy);
        Assert.Equal(CalberixBackend.Instance.GetLanguageData("L_KSInvalid", true), Misc.Backer.PopupMessage.text);
        // A refused code stores nothing under KickstarterReward.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("KickstarterReward"));

        Minigames.Tap(KeyCode.DownArrow);
        // Down moves from Submit to Close. Closing returns focus to the button that opened the
        // window.
        Minigames.Tap(KeyCode.Return);
        Assert.False(window.activeInHierarchy);
        Assert.Same(Misc.BackerButton.gameObject, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void ARewardValueSavedByHandMatchesNoTierAndTheWorldStartsWithNoReward()
    {
        // Saved before Start so the boot reads it. The tier added below gives 5 of the start item,
        // but this value matches no tier.
        PlayerPrefs.SetString("KickstarterReward", "123456789");
        PlayerPrefs.Save();
        Start(db =>
        {
            db.KickstarterTierDatabase.AddValue(new KickstarterTier { Name = "TestTier", KSRewardId = { "TestReward" } });
            db.KickstarterRewardDatabase.AddValue(new KickstarterReward
            {
                RewardId = "TestReward",
                Rewards = { new KickstarterRewardItem { AllItemID = GameData.StartItem, Amount = 5 } }
            });
        });
        Assert.True(Game.NewGameFromTitle());

        Assert.Empty(PartyManager.Instance.UnlockedBackerReward);
        // The start item's stack is unchanged, so the tier's 5 items were never granted.
        Assert.Equal(GameData.StartItemStack, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));
    }
}
