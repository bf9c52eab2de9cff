using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The start and what rests on it, through Game.Boot and the game's own scenes: boot (job 1), new game (2),
/// save and load (3), language and fonts (5), pause menu and credits (35). Files go under a temporary HOME.
/// </summary>
public class BootTests : IDisposable
{
    readonly string home;

    public BootTests()
    {
        home = Path.Combine(Path.GetTempPath(), "calberix-boot-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        CalberixBackend.SavePath = Path.Combine(home, "Documents", "save");
        Start();
    }

    public void Dispose()
    {
        var exceptions = Engine.Exceptions.ToArray();
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
        Assert.Empty(exceptions);
    }

    /// <summary>A fresh start of the program: the engine forgets everything but the files under HOME.</summary>
    static void Start()
    {
        Engine.Reset();
        Game.Boot();
        Game.LoadScene(SplashScene.Name);
    }

    [Fact]
    public void FirstStartGoesFromTheSplashThroughTheLanguageChoiceToTheTitle()
    {
        Engine.Step(1);
        Assert.Equal(SplashScene.Name, Game.SceneName);

        Assert.True(Game.RunUntilScene(SetLanguageScene.Name));
        var choice = SetLanguageScene.Controller;
        Assert.Equal(Game.Languages.Count, choice.LanguageOptionDropdown.options.Count);

        Game.Click(choice.LanguageButton);
        Assert.True(Game.RunUntilScene(TitleScene.Name));
        Assert.NotNull(TitleSceneController.Instance);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void WithASavedLanguageTheSplashGoesStraightToTheTitle()
    {
        PlayerPrefs.SetInt("Language", (int)Language.ENGLISH);
        PlayerPrefs.Save();
        Start();

        Assert.True(Game.RunUntilScene(TitleScene.Name));
        Assert.Null(SetLanguageScene.Controller);
    }
}
