using System;
using System.IO;
using System.Linq;
using Calberix.database;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What every test shares: it starts on a reset engine (and a sound engine that has heard nothing) with HOME, and the
/// saves under it, in a temporary folder; it ends with no script error left over, the engine reset and the folder gone.
/// Below, the ways the player brings the game to a job, for the tests that go through Game.Boot.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string home = Path.Combine(Path.GetTempPath(), "calberix-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        CalberixBackend.SavePath = Path.Combine(home, "Documents", "save");
        Engine.Reset();
        AkSoundEngine.Forget();
    }

    public void Dispose()
    {
        var exceptions = Engine.Exceptions.ToArray();
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
        Assert.Empty(exceptions);
    }

    /// <summary>
    /// A start of the program, at the splash: the engine forgets everything but the files under HOME (a script error
    /// left from before fails the test first).
    /// </summary>
    protected static void StartProgram(Action<Database> data = null)
    {
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        Game.Boot(data);
        Game.LoadScene(SplashScene.Name);
    }

    /// <summary>A start of the program with a language saved: the splash goes straight to the title.</summary>
    protected static void StartAtTitle(Action<Database> data = null)
    {
        StartProgram(data);
        Assert.True(Game.RunUntilScene(TitleScene.Name));
    }

    /// <summary>
    /// A start of the program with English saved, then New Game on the title, until the opening has played and the
    /// leader is the player's in the start room.
    /// </summary>
    protected static void NewGame(Action<Database> data = null)
    {
        PlayerPrefs.SetInt("Language", (int)Language.ENGLISH);
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        Game.Boot(data);
        Assert.True(Game.NewGameFromTitle());
    }

    /// <summary>
    /// A start of the program (or the title the game quit to, with restart false), then Load Game on the title and the
    /// slot (0: the autosave), until the world is the player's.
    /// </summary>
    protected static void LoadFromTitle(int slot, bool restart = true)
    {
        if (restart)
            StartAtTitle();
        Game.Click(TitleSceneController.Instance.LoadGameButton);
        Engine.Step(2);
        Game.Click(TitleScene.Slot(slot).GetComponent<Button>());
        Assert.True(Game.RunUntilScene(WorldScene.Name));
        Assert.True(Engine.RunUntil(Free, 3000));
    }

    /// <summary>The leader is the player's and nothing (a window, a dialogue, a pop-up) holds the world.</summary>
    protected static bool Free()
    {
        return Game.InControl() && GlobalGameStatus.Instance.IsStateNormal();
    }

    /// <summary>
    /// Steps the leader out of every reach and then just before the thing (his reach, a unit box around him, and his
    /// body meet its trigger): the engine's physics step sends the exits and the enter, as his walk there would.
    /// </summary>
    protected static void StepUpTo(Transform thing)
    {
        var leader = AreaController.Instance.CurrPlayer.transform;
        leader.position = thing.position + 100f * Vector3.down;
        Engine.Step(1);
        leader.position = thing.position - 0.7f * Vector3.forward;
        Engine.Step(2);
    }

    /// <summary>Steps up to the one named in the room (StepUpTo) and presses Confirm there.</summary>
    protected static void TalkTo(string name)
    {
        StepUpTo(AreaController.Instance.CurrRoom.transform.Find(name));
        Game.PressAction("Confirm");
        Engine.RunSeconds(0.6f);
    }

    /// <summary>The pop-up on screen (notification or choice) with the text, or null.</summary>
    protected static PopUpObject ShownPopUp(string text)
    {
        return UnityEngine.Object.FindObjectsOfType<PopUpObject>()
            .FirstOrDefault(p => p.gameObject.activeInHierarchy && p.GetComponentInChildren<Text>().text == text);
    }

    /// <summary>Waits for the pop-up with the text and answers it with its first button (OK, Yes) or its second (No).</summary>
    protected static void AnswerPopUp(string text, bool yes = true)
    {
        PopUpObject popUp = null;
        Assert.True(Engine.RunUntil(() => (popUp = ShownPopUp(text)) != null, 1200), "no pop-up " + text);
        var buttons = popUp.GetComponentsInChildren<Button>(true);
        Assert.True(Engine.RunUntil(() => buttons[0].gameObject.activeInHierarchy, 120));
        Game.Click(buttons[yes ? 0 : 1]);
        Engine.Step(1);
    }

    /// <summary>Holds the stick (a Rewired axis action) at the value for the frames, then lets go for a frame.</summary>
    protected static void Push(string axis, float value, int frames = 1)
    {
        Rewired.ReInput.SetActionAxis(axis, value);
        Engine.Step(frames);
        Rewired.ReInput.SetActionAxis(axis, 0f);
        Engine.Step(1);
    }
}
