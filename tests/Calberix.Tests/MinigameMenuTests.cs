using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shopping game (job 27), duels, tournament and skirmish up to the battle or war hand-over and back (28), and
/// the minigame menu with its rewards and leaderboard (30), in the world of a new game started from the title.
/// </summary>
public class MinigameMenuTests : IDisposable
{
    readonly string home;

    public MinigameMenuTests()
    {
        home = Path.Combine(Path.GetTempPath(), "calberix-mini2-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        CalberixBackend.SavePath = Path.Combine(home, "Documents", "save");
        NewGame();
    }

    public void Dispose()
    {
        var exceptions = Engine.Exceptions.ToArray();
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
        Assert.Empty(exceptions);
    }

    /// <summary>A new game from the title (language already chosen), until the player can walk in the start room.</summary>
    static void NewGame()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("Language", (int)Language.ENGLISH);
        PlayerPrefs.Save();
        Game.Boot();
        Game.LoadScene(SplashScene.Name);
        Assert.True(Game.RunUntilScene(TitleScene.Name));
        Assert.True(Engine.RunUntil(() => Game.Fader.IsNormalCondition(), 600));
        Game.Click(TitleSceneController.Instance.MainCanvas.transform.Find("NewGameButton").GetComponent<Button>());
        Assert.True(Game.RunUntilScene(WorldScene.Name));
        Assert.True(Engine.RunUntil(() => PlayerFree, 1200));
        // The editor's input data: the arrow keys move the directions that the battle row reads.
        ReInput.MapKey("Vertical", KeyCode.UpArrow);
        ReInput.MapKey("Vertical", KeyCode.DownArrow, Pole.Negative);
        ReInput.MapKey("Horizontal", KeyCode.RightArrow);
        ReInput.MapKey("Horizontal", KeyCode.LeftArrow, Pole.Negative);
        ReInput.MapKey("Confirm", KeyCode.Return);
    }

    static PlayerController Player
    {
        get { return AreaController.Instance.CurrPlayer.GetComponent<PlayerController>(); }
    }

    static bool PlayerFree
    {
        get
        {
            return PartyManager.Instance != null && PartyManager.Instance._ReadyToPlay && AreaController.Instance != null &&
                AreaController.Instance.CurrPlayer != null && AreaController.Instance.CurrPlayer.activeInHierarchy &&
                Player.ControllerState == PlayerController.PlayerControllerState.Normal;
        }
    }

    static double Fact(string name)
    {
        var fact = PartyManager.Instance.WorldInfo.GetFact(name);
        return fact == null ? 0 : fact.Value;
    }

    static void Press(KeyCode key)
    {
        UnityEngine.Input.Press(key);
        Engine.Step(1);
        UnityEngine.Input.Release(key);
        Engine.Step(1);
    }

    /// <summary>The pop-up on screen (notification or choice) with the text, or null.</summary>
    static GameObject PopUp(string text)
    {
        return UnityEngine.Object.FindObjectsOfType<PopUpObject>()
            .Select(p => p.gameObject)
            .FirstOrDefault(p => p.activeInHierarchy && p.GetComponentInChildren<Text>().text == text);
    }

    /// <summary>Waits for the pop-up with the text and answers it with its first (OK, Yes) or second (No) button.</summary>
    static void Answer(string text, bool yes = true)
    {
        GameObject popUp = null;
        Assert.True(Engine.RunUntil(() => (popUp = PopUp(text)) != null, 1200), "no pop-up " + text);
        var buttons = popUp.GetComponentsInChildren<Button>(true);
        Assert.True(Engine.RunUntil(() => buttons[0].gameObject.activeInHierarchy, 120));
        Game.Click(buttons[yes ? 0 : 1]);
        Engine.Step(1);
    }

    // ---- the shopping game, played as a player who remembers what each character held ----

    static readonly KeyCode[] Directions = { KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.RightArrow };

    static GameObject AnswerPanel
    {
        get { return Game.Get<GameObject>(Game.Get<ShoppingGameInputPanel>(MiniGames.Shopping, "InputPanel"), "InputPanel"); }
    }

    /// <summary>
    /// Waits for the answer panel and picks the item that the character in the wanted state held in the sub-round
    /// being answered: the remembered item is found among the panel's four pictures, and its direction pressed.
    /// </summary>
    static void Pick(ShoppingGame.GridState wanted)
    {
        var game = MiniGames.Shopping;
        Assert.True(Engine.RunUntil(() => AnswerPanel.activeInHierarchy, 1200), "no answer panel");
        var rounds = Game.Get<List<ShoppingGame.Round>>(game, "Rounds");
        var shown = rounds[Game.Get<int>(game, "CurrRound")].Rounds[Game.Get<int>(game, "inputIndex")];
        Sprite remembered = shown.Grids.First(g => g.State == wanted).ItemIcon;
        int slot = Array.FindIndex(Game.Get<Image[]>(game, "InputImages"), image => image.sprite == remembered);
        Assert.True(slot >= 0);
        Press(Directions[slot]);
    }

    static int Lives { get { return Game.Get<int>(MiniGames.Shopping, "Live"); } }
    static float Score { get { return Game.Get<float>(MiniGames.Shopping, "Score"); } }

    /// <summary>The dialogue's PlayMiniGame message, with the shopping game's number, until the game shows.</summary>
    static void StartShopping()
    {
        CalberixSharedEvents.PlayMiniGame(((int)MiniGameType.BuyThing).ToString());
        Assert.True(Engine.RunUntil(() => MiniGames.Shopping.gameObject.activeInHierarchy, 600));
    }

    [Fact]
    public void TheShoppingGameStartedFromTheMenuScoresCombosAndEndsInTheResultAndTradePoints()
    {
        StartShopping();
        Assert.False(AreaController.Instance.CurrPlayer.activeSelf);
        Assert.Equal(PlayerController.PlayerControllerState.Sequence, Player.ControllerState);

        // Round 0 flashes one sub-round, round 1 two: three right picks, scored 100, 200 and 300 by the combo.
        Pick(ShoppingGame.GridState.True);
        Pick(ShoppingGame.GridState.True);
        Pick(ShoppingGame.GridState.True);
        Assert.Equal(600f, Score);
        Assert.Equal(MiniGames.ShoppingLives, Lives);

        // Then the player stops answering: each timeout costs a life, the last ends the game.
        Answer("L_ShoppingTimeout");
        var result = Game.Get<MiniGameResult>(MiniGames.Menu, "Result");
        Assert.True(Engine.RunUntil(() => result.gameObject.activeInHierarchy, 600));
        Assert.Equal("600", Game.Get<Text>(result, "ScoreText").text);
        Assert.Equal("6", Game.Get<Text>(result, "TrainingPointText").text);
        Assert.Equal(6, Fact("TrainingPoint"));
        Assert.False(MiniGames.Shopping.gameObject.activeInHierarchy);
        Assert.True(AreaController.Instance.CurrPlayer.activeSelf);
    }

    [Fact]
    public void AWrongPickCostsALifeAndTheComboAndTheBauBauCostsScoreOrEndsTheGame()
    {
        StartShopping();
        Pick(ShoppingGame.GridState.True);
        Pick(ShoppingGame.GridState.False);
        Assert.Equal(MiniGames.ShoppingLives - 1, Lives);
        Pick(ShoppingGame.GridState.True);
        // The combo started again: 100, then 100 more.
        Assert.Equal(200f, Score);

        // Listening to the BauBau takes 150 and a life while the score stays above zero...
        Pick(ShoppingGame.GridState.BauBau);
        Assert.Equal(50f, Score);
        Assert.Equal(MiniGames.ShoppingLives - 2, Lives);
        // ...and ends the game with nothing when it would not.
        Pick(ShoppingGame.GridState.BauBau);
        Answer("L_ShoppingBauBau");
        var result = Game.Get<MiniGameResult>(MiniGames.Menu, "Result");
        Assert.True(Engine.RunUntil(() => result.gameObject.activeInHierarchy, 600));
        Assert.Equal("0", Game.Get<Text>(result, "ScoreText").text);
        Assert.Equal(0, Fact("TrainingPoint"));
    }

    [Fact]
    public void ATimeoutMovesOnToTheNextRoundAndAWrongPickWithoutLivesLosesTheGame()
    {
        PartyManager.Instance.WorldInfo.NewFact("TrainingPoint", 3);
        StartShopping();
        Pick(ShoppingGame.GridState.True);
        Pick(ShoppingGame.GridState.True);
        Pick(ShoppingGame.GridState.BauBau);
        Assert.Equal(150f, Score);

        // Back at round 0 after the last round; the player lets it time out.
        Assert.Equal(0, Game.Get<int>(MiniGames.Shopping, "CurrRound"));
        Assert.True(Engine.RunUntil(() => Lives == MiniGames.ShoppingLives - 2, 1200));
        Assert.Equal(1, Game.Get<int>(MiniGames.Shopping, "CurrRound"));

        Pick(ShoppingGame.GridState.False);
        Answer("L_ShoppingLose");
        var result = Game.Get<MiniGameResult>(MiniGames.Menu, "Result");
        Assert.True(Engine.RunUntil(() => result.gameObject.activeInHierarchy, 600));
        // 150 makes one trade point (a hundred each), added to the three the party had.
        Assert.Equal("1", Game.Get<Text>(result, "TrainingPointText").text);
        Assert.Equal(4, Fact("TrainingPoint"));
    }
}
