using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Achievements and stats (job 33), the backer reward code (34) and the developer console (36), through Game.Boot and
/// the objects the first scene keeps, driven as the player does. Files go under a temporary HOME.
/// </summary>
public class MiscTests : IDisposable
{
    readonly string home;

    public MiscTests()
    {
        home = Path.Combine(Path.GetTempPath(), "calberix-misc-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        CalberixBackend.SavePath = Path.Combine(home, "Documents", "save");
        Engine.Reset();
        PlayerPrefs.SetInt("Language", (int)Language.ENGLISH);
        Game.Boot();
        Game.LoadScene(SplashScene.Name);
        Assert.True(Game.RunUntilScene(TitleScene.Name));
    }

    public void Dispose()
    {
        var exceptions = Engine.Exceptions.ToArray();
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
        Assert.Empty(exceptions);
    }

    static void Key(KeyCode key)
    {
        Input.Press(key);
        Engine.Step(1);
        Input.Release(key);
        Engine.Step(1);
    }

    /// <summary>Types into the focused field.</summary>
    static void Type(string text)
    {
        Input.Type(text);
        Engine.Step(1);
    }

    /// <summary>Types a line into the open console and presses Return.</summary>
    static void Command(string line)
    {
        Type(line);
        Key(KeyCode.Return);
    }

    static string LastLogLine()
    {
        string[] lines = Misc.Console.LogText.text.TrimEnd('\n').Split('\n');
        return lines[lines.Length - 1];
    }

    [Fact]
    public void ConsoleOpensRunsCommandsFromItsTableRefusesUnknownOnesAndBrowsesHistory()
    {
        var before = EventSystem.current.currentSelectedGameObject;
        Key(KeyCode.BackQuote);
        Assert.True(Misc.Console.Container.activeInHierarchy);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.CONSOLE]);
        Assert.Same(Misc.Console.Input.gameObject, EventSystem.current.currentSelectedGameObject);

        Command("Perfectionist true");
        Assert.True(CalberixCheat.Instance.AlwaysPerfect);
        Assert.Equal("command Perfectionist success", LastLogLine());
        Assert.Equal(string.Empty, Misc.Console.Input.text);

        Command("fly away");
        Assert.Equal("Command fly Not Found", LastLogLine());
        Command("unstopable");
        Assert.Equal("Command Parameter Has Wrong Length", LastLogLine());
        Assert.False(CalberixCheat.Instance.AlwaysInterrupt);
        Command("unstopable maybe");
        Assert.Equal("command unstopable maybe failed", LastLogLine());

        Key(KeyCode.UpArrow);
        Assert.Equal("unstopable maybe", Misc.Console.Input.text);
        Key(KeyCode.UpArrow);
        Key(KeyCode.UpArrow);
        Key(KeyCode.UpArrow);
        Assert.Equal("Perfectionist true", Misc.Console.Input.text);
        Key(KeyCode.UpArrow);
        Assert.Equal("Perfectionist true", Misc.Console.Input.text);
        Key(KeyCode.DownArrow);
        Assert.Equal("fly away", Misc.Console.Input.text);
        Key(KeyCode.DownArrow);
        Key(KeyCode.DownArrow);
        Key(KeyCode.DownArrow);
        Assert.Equal(string.Empty, Misc.Console.Input.text);

        Key(KeyCode.BackQuote);
        Assert.False(Misc.Console.Container.activeInHierarchy);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.CONSOLE]);
        Assert.Same(before, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void ABackerCodeThePlayerTypesIsRefusedAndUnlocksNothing()
    {
        Game.Click(TitleSceneController.Instance.SettingGameButton);
        Engine.Step(2);
        Game.Click(Misc.BackerButton);
        Engine.Step(1);
        var window = Misc.Backer.gameObject;
        Assert.True(window.activeInHierarchy);

        Type("backer");
        Misc.Backer.PasswordInputField.Select();
        Type("a1B2c3D");
        Assert.Equal("backer", Misc.Backer.UsernameInputField.text);
        Game.Click(window.transform.Find("Submit").GetComponent<Button>());

        Assert.True(Misc.Backer.PopupPanel.activeInHierarchy);
        Assert.Equal(CalberixBackend.Instance.GetLanguageData("L_KSInvalid", true), Misc.Backer.PopupMessage.text);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("KickstarterReward"));

        Game.Click(window.transform.Find("Close").GetComponent<Button>());
        Assert.False(window.activeInHierarchy);
    }
}
