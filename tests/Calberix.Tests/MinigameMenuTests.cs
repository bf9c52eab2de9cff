using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shopping game (job 27), duels, tournament and a lost skirmish up to the battle or war hand-over and back (28), and
/// the minigame menu with its rewards and leaderboard (30), in the world of a new game started from the title.
/// </summary>
public class MinigameMenuTests : GameTest
{
    public MinigameMenuTests()
    {
        NewGame();
    }

    static PlayerController Player
    {
        get { return AreaController.Instance.CurrPlayer.GetComponent<PlayerController>(); }
    }

    static double Fact(string name)
    {
        var fact = PartyManager.Instance.WorldInfo.GetFact(name);
        return fact == null ? 0 : fact.Value;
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
        Minigames.Tap(Directions[slot]);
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
        // Round 1 showed its two sub-rounds half a second shorter each: 1.5 s, then the shortest, 1 s.
        Assert.Equal(MiniGames.ShoppingMinShowTime, Game.Get<float>(MiniGames.Shopping, "SubRoundTime"));

        // Then the player stops answering: each timeout costs a life, the last ends the game.
        AnswerPopUp("L_ShoppingTimeout");
        var result = Game.Get<MiniGameResult>(MiniGames.Menu, "Result");
        Assert.True(Engine.RunUntil(() => result.gameObject.activeInHierarchy, 600));
        Assert.Equal("600", Game.Get<Text>(result, "ScoreText").text);
        Assert.Equal("6", Game.Get<Text>(result, "TrainingPointText").text);
        Assert.Equal(6, Fact("TrainingPoint"));
        Assert.False(MiniGames.Shopping.gameObject.activeInHierarchy);
        Assert.True(AreaController.Instance.CurrPlayer.activeSelf);

        // To the high scores: the player's 600 between the rivals' 1000 and 500; then back to the world.
        Game.Click(Game.Get<Button>(result, "ToHighscoreButton"));
        Assert.True(Engine.RunUntil(() => Info.activeInHierarchy, 300));
        Assert.False(result.gameObject.activeInHierarchy);
        Assert.Equal(new[] { "1 Rival1 2000", "2 Rival2 1500", "3 Rival3 1000", "4 CA-00 600", "5 Rival4 500", "6 Rival5 200" }, Board());
        Game.Click(Game.Get<Button>(Info.GetComponent<MiniGameEnd>(), "EndButton"));
        AnswerPopUp("L_MiniGamePlayAgain", false);
        Assert.True(Engine.RunUntil(() => Game.InControl(), 300));
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.IN_GAME_MENU]);
    }

    static GameObject Info
    {
        get { return Game.Get<MiniGameInfo>(MiniGames.Menu, "Info").gameObject; }
    }

    /// <summary>The high-score rows on screen, top to bottom: rank, name, score.</summary>
    static string[] Board()
    {
        var rows = Info.transform.Find("Rows");
        var lines = new List<string>();
        for (int i = 0; i < rows.childCount; i++)
        {
            var row = rows.GetChild(i).GetComponent<MiniGameLeaderboardItem>();
            if (row.gameObject.activeSelf)
                lines.Add(string.Join(" ", new[] { "Rank", "Name", "Score" }.Select(f => Game.Get<Text>(row, f).text)));
        }
        return lines.ToArray();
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
        AnswerPopUp("L_ShoppingBauBau");
        var result = Game.Get<MiniGameResult>(MiniGames.Menu, "Result");
        Assert.True(Engine.RunUntil(() => result.gameObject.activeInHierarchy, 600));
        Assert.Equal("0", Game.Get<Text>(result, "ScoreText").text);
        Assert.Equal(0, Fact("TrainingPoint"));

        // Nothing scored stays last; asked to play again, the player says yes and the game starts over.
        Game.Click(Game.Get<Button>(result, "ToHighscoreButton"));
        Assert.True(Engine.RunUntil(() => Info.activeInHierarchy, 300));
        Assert.Equal("6 CA-00 0", Board().Last());
        Game.Click(Game.Get<Button>(Info.GetComponent<MiniGameEnd>(), "EndButton"));
        AnswerPopUp("L_MiniGamePlayAgain");
        Assert.True(Engine.RunUntil(() => MiniGames.Shopping.gameObject.activeInHierarchy, 600));
        Assert.Equal(MiniGames.ShoppingLives, Lives);
        Assert.Equal(0f, Score);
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
        AnswerPopUp("L_ShoppingLose");
        var result = Game.Get<MiniGameResult>(MiniGames.Menu, "Result");
        Assert.True(Engine.RunUntil(() => result.gameObject.activeInHierarchy, 600));
        // 150 makes one trade point (a hundred each), added to the three the party had.
        Assert.Equal("1", Game.Get<Text>(result, "TrainingPointText").text);
        Assert.Equal(4, Fact("TrainingPoint"));
    }

    [Fact]
    public void TheLeaderboardOpenedFromADialogueRanksThePlayersSavedBestBehindAnEqualRival()
    {
        // Two games scored earlier: only the better one counts, and it is saved with the game.
        int rank;
        PartyManager.Instance.MiniGameLeaderboard.SetNewData(1000, MiniGameType.BuyThing, out rank);
        Assert.Equal(4, rank);
        PartyManager.Instance.MiniGameLeaderboard.SetNewData(700, MiniGameType.BuyThing, out rank);
        Assert.Equal(-1, rank);
        Assert.True(CalberixBackend.Instance.SaveGame("Save 01"));

        // The program starts again and loads that save from the title.
        LoadFromTitle(1);

        CalberixSharedEvents.OpenMiniGameLeaderboard(((int)MiniGameType.BuyThing).ToString());
        var menu = Game.Get<GameObject>(MiniGames.Menu, "Menu");
        Assert.True(menu.activeInHierarchy);
        Assert.Equal("buything", Game.Get<Text[]>(MiniGames.Menu, "Title")[0].text);
        Assert.True(Engine.RunUntil(() => Info.activeInHierarchy, 10));
        Assert.Equal(new[] { "1 Rival1 2000", "2 Rival2 1500", "3 Rival3 1000", "4 CA-00 1000", "5 Rival4 500", "6 Rival5 200" }, Board());
        Assert.Equal("L_ShoppingGameInfo", Game.Get<Text>(Info.GetComponent<MiniGameInfo>(), "Description").text);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.IN_GAME_MENU]);

        CalberixSharedEvents.CloseMiniGameLeaderboard(string.Empty);
        Assert.False(menu.activeInHierarchy);
        Assert.False(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.IN_GAME_MENU]);
    }

    [Fact]
    public void TradePointsBuyRewardsUpToTheLastPointAndAKeyItemOnlyOnce()
    {
        PartyManager.Instance.WorldInfo.NewFact("TrainingPoint", 7);
        CalberixSharedEvents.OpenMiniGameTradePoint(string.Empty);
        var shop = Game.Get<GameObject>(MiniGames.Menu, "TradeRewardMenu");
        Assert.True(shop.activeInHierarchy);
        var points = Game.Get<Text>(shop.GetComponent<MiniGameRewardMenu>(), "TradePointText");
        Assert.Equal("7", points.text);
        var rows = shop.transform.Find("List");
        Engine.Step(2);
        Assert.Equal(2, rows.childCount);
        Button tonic = rows.GetChild(0).GetComponent<Button>(), badge = rows.GetChild(1).GetComponent<Button>();
        Assert.Equal(GameData.RewardKeyPrice.ToString(), Game.Get<Text>(badge.GetComponent<MiniGameRewardItem>(), "Price").text);

        Game.Click(badge);
        AnswerPopUp("L_TradePointQuestion");
        Assert.Equal("2", points.text);
        Assert.Equal(2, Fact("TrainingPoint"));
        Assert.True(PartyManager.Instance.Inventory.Contains(CalberixBackend.Instance.ItemData[GameData.RewardKey]));
        // The key item, now owned, is sold out: choosing it again asks nothing.
        Assert.True(badge.transform.Find("SoldOut").gameObject.activeSelf);
        Game.Click(badge);
        Engine.Step(30);
        Assert.Null(ShownPopUp("L_TradePointQuestion"));

        // The tonic's price equals the points left: bought, down to zero; a second one is refused.
        Game.Click(tonic);
        AnswerPopUp("L_TradePointQuestion");
        Assert.Equal("0", points.text);
        Game.Click(tonic);
        AnswerPopUp("L_TradePointFail");
        Assert.Equal(0, Fact("TrainingPoint"));
        Assert.Equal(1, PartyManager.Instance.Inventory.GetStackItem(GameData.RewardPotion));

        // Closing lets the dialogue go on; its closing message hides the shop.
        Game.Click(shop.transform.Find("Close").GetComponent<Button>());
        Assert.True(Dialoguer.GetGlobalBoolean(0));
        CalberixSharedEvents.CloseMiniGameTradePoint(string.Empty);
        Assert.False(shop.activeInHierarchy);
    }

    // ---- tournament and skirmish: up to the hand-over to the battle or the war, and back ----

    /// <summary>
    /// The battle or war that a hand-over asks for is another job's: the test takes the request off the world
    /// manager as that scene would (it records the request and acts on it the next frame), and returns.
    /// </summary>
    static TransitionData TakeHandOver(out string resource, out string party)
    {
        var manager = WorldSceneManager._Instance;
        resource = Game.Get<string>(manager, "_NextResourceToLoad");
        party = Game.Get<string>(manager, "PartyId");
        Game.Set(manager, "_NextResourceToLoad", null);
        Game.Set(manager, "PartyId", string.Empty);
        Game.Set(manager, "WarTransition", false);
        // What a battle leaves behind that the world reads: its camera stays the main one (BattleCameraController).
        if (party != string.Empty && GlobalGameStatus.Instance.MainCamera == null)
            GlobalGameStatus.Instance.MainCamera = new GameObject("BattleCamera").AddComponent<Camera>();
        return manager.TransData;
    }

    /// <summary>The end of the battle or war: its end message on the transition data, then the return to the world.</summary>
    static void Return(TransitionData data, string message, bool fromBattle = true)
    {
        data.Message = message;
        WorldSceneManager.TransToWorld(data, fromBattle);
    }

    /// <summary>Confirms the "are you sure" pop-up without letting a frame pass, so the hand-over is still pending.</summary>
    static void Sure()
    {
        PopUpObject popUp = null;
        Assert.True(Engine.RunUntil(() => (popUp = ShownPopUp("L_SurePrompt")) != null && popUp.GetComponentInChildren<Button>() != null, 300));
        Game.Click(popUp.GetComponentInChildren<Button>());
    }

    static Transform Rows(AbsObjectListGenerator list)
    {
        return list.ButtonParent;
    }

    [Fact]
    public void ATournamentWonInTheArenaPaysItsRewardAndIsMarkedComplete()
    {
        int gold = PartyManager.Instance.Inventory.Gold;
        var tournament = MiniGames.Tournament;
        EventManager.Instance.TriggerEvent(new TournamentUIEvent(true));
        Assert.True(tournament.TournamentUIHolder.activeInHierarchy);
        Assert.Equal(PlayerController.PlayerControllerState.Sequence, Player.ControllerState);
        Engine.Step(2);

        // Only the open tournament is listed; selecting it shows its details and its last opponent.
        var rows = Rows(tournament.TournamentGenerator);
        Assert.Equal(1, rows.childCount);
        var row = rows.GetChild(0).GetComponent<TournamentData>();
        Assert.Equal(GameData.TestCup, row.NameText.text);
        Assert.False(row.IsComplete.gameObject.activeSelf);
        var inspect = tournament.TournamentUIHolder.GetComponentInChildren<InspectTournament>();
        Assert.Equal(GameData.TestCup.ToLower(), inspect.NameText.text);
        Assert.Equal("1", inspect.RoundAmountText.text);
        Assert.Equal(GameData.TestCupMoney.ToString(), inspect.MoneyRewardText.text);
        Assert.Equal(GameData.TestBear, tournament.PosTargetEncounter.GetChild(0).name);

        // Entering it hands the first round to the battle, which brings the player back to the arena.
        Game.Click(row.GetComponent<Button>());
        Sure();
        string arena, party;
        var data = TakeHandOver(out arena, out party);
        Assert.Equal("Arena Ostia", arena);
        Assert.Equal(GameData.TestWolfPack, party);
        Assert.Equal("Tournament", data.Message);
        Assert.True(data.mustLose);
        Assert.Equal(GameData.ArenaRoom + "," + GameData.ArenaPortal, data.WorldDestination);
        Assert.False(tournament.TournamentUIHolder.activeInHierarchy);

        Return(data, "EndWin");
        Assert.True(Engine.RunUntil(() => tournament.RewardUIHolder.activeInHierarchy, 1200));
        Assert.Equal(GameData.ArenaRoom, AreaController.Instance.CurrSubAreaData.prefabName);
        Assert.Equal(gold + GameData.TestCupMoney, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(2, PartyManager.Instance.Inventory.GetStackItem(GameData.RewardPotion));
        Assert.Equal(1, Fact("TournamentComplete " + GameData.TestCup));

        // Confirm closes the reward; the player walks again and the list marks the tournament done.
        Minigames.Tap(KeyCode.Return);
        Assert.True(Engine.RunUntil(() => Game.InControl(), 300));
        Assert.False(tournament.RewardUIHolder.activeInHierarchy);
        EventManager.Instance.TriggerEvent(new TournamentUIEvent(true));
        Engine.Step(2);
        Assert.True(rows.GetChild(0).GetComponent<TournamentData>().IsComplete.gameObject.activeSelf);
    }

    [Fact]
    public void AnUnlockedTournamentLostGivesNothingAndFreesThePlayer()
    {
        int gold = PartyManager.Instance.Inventory.Gold;
        var tournament = MiniGames.Tournament;
        PartyManager.Instance.WorldInfo.NewFact(GameData.TestCupFact, 1);
        EventManager.Instance.TriggerEvent(new TournamentUIEvent(true));
        Engine.Step(2);
        var rows = Rows(tournament.TournamentGenerator);
        Assert.Equal(2, rows.childCount);
        var masters = rows.GetChild(1).GetComponent<TournamentData>();
        Assert.Equal(GameData.TestCupLocked, masters.NameText.text);

        Game.Click(masters.GetComponent<Button>());
        Sure();
        string arena, party;
        var data = TakeHandOver(out arena, out party);
        Assert.Equal(GameData.TestWolfPack, party);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.LOCK_MOVEMENT]);

        Return(data, "EndLose");
        Assert.True(Engine.RunUntil(() => Game.InControl() && !GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.LOCK_MOVEMENT], 1200));
        Engine.Step(30);
        Assert.False(tournament.RewardUIHolder.activeInHierarchy);
        Assert.Equal(gold, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(0, Fact("Tournament " + GameData.TestCupLocked));
        Assert.Equal(PlayerController.PlayerControllerState.Normal, Player.ControllerState);
    }

    [Fact]
    public void ASkirmishLostInTheWarGivesNothing()
    {
        int gold = PartyManager.Instance.Inventory.Gold;
        EventManager.Instance.TriggerEvent(new SkirmishUIEvent(true));
        Engine.Step(2);
        Game.Click(Rows(MiniGames.Skirmish.ListGenerator).GetChild(0).GetComponent<Button>());
        Sure();
        string war, party;
        var data = TakeHandOver(out war, out party);

        Return(data, "EndLose", false);
        Assert.True(Engine.RunUntil(() => Game.InControl() && !GlobalGameStatus.Instance.StateStatus[(int)GameState.State.OnlyMovement], 1200));
        Engine.Step(30);
        Assert.False(MiniGames.Skirmish.RewardUI.activeInHierarchy);
        Assert.Equal(gold, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(0, Fact("Skirmish " + GameData.TestSkirmish));
    }

    // ---- the NPC duel in the arena ----

    /// <summary>Walks the player into the arena room (through the game's teleport) and returns its duel.</summary>
    static DuelController ArenaDuel()
    {
        CalberixSharedEvents.Teleport(GameData.ArenaRoom + "," + GameData.ArenaPortal);
        DuelController duel = null;
        Assert.True(Engine.RunUntil(() => AreaController.Instance.CurrPrefab != null &&
            (duel = AreaController.Instance.CurrPrefab.GetComponentInChildren<DuelController>()) != null && Game.InControl(), 1200));
        return duel;
    }

    /// <summary>The fighter's animation event, as its clip would send it.</summary>
    static void Event(GameObject fighter, string message)
    {
        fighter.GetComponentInChildren<NPCDuelerStatus>().SendMessage(message);
    }

    /// <summary>
    /// One turn with the moves given (the duel's test command): waits for the moves, ends the clash animations,
    /// sends the winner's hit, ends the last animations and readies both. Returns the fighter hit (0 on a draw).
    /// </summary>
    static int Turn(DuelController duel, int move1, int move2)
    {
        duel.TestCommand = true;
        duel.CommandF1 = move1;
        duel.CommandF2 = move2;
        Animator a1 = duel.Fighter1.GetComponentInChildren<Animator>(), a2 = duel.Fighter2.GetComponentInChildren<Animator>();
        Assert.True(Engine.RunUntil(() => a1.GetInteger("State") == move1 + 1 && a2.GetInteger("State") == move2 + 1, 600));
        Assert.False(duel.Fighter1.GetComponentInChildren<NPCDuelerStatus>().IsReadyNextTurn);
        a1.ResetTrigger("Continue");
        a2.ResetTrigger("Continue");
        Event(duel.Fighter1, "FinishAnimationState");
        Event(duel.Fighter2, "FinishAnimationState");
        Engine.Step(2);

        int hit = a1.GetInteger("State") == 5 ? 1 : a2.GetInteger("State") == 5 ? 2 : 0;
        if (hit == 0)
        {
            Assert.Equal(4, a1.GetInteger("State"));
            Assert.Equal(4, a2.GetInteger("State"));
            Assert.True(a1.GetBool("Continue") && a2.GetBool("Continue"));
        }
        else
        {
            // The winner strikes on; the one hit waits for the strike's hit event.
            Animator winner = hit == 1 ? a2 : a1, loser = hit == 1 ? a1 : a2;
            Assert.True(winner.GetBool("Continue"));
            Assert.False(loser.GetBool("Continue"));
            Event(hit == 1 ? duel.Fighter2 : duel.Fighter1, "SendHitEvent");
            Assert.True(loser.GetBool("Continue"));
        }
        Event(duel.Fighter1, "FinishAnimationState");
        Event(duel.Fighter2, "FinishAnimationState");
        Engine.Step(2);
        Assert.Equal(0, a1.GetInteger("State"));
        Assert.Equal(0, a2.GetInteger("State"));
        Event(duel.Fighter1, "ReadyNextTurn");
        Event(duel.Fighter2, "ReadyNextTurn");
        Engine.Step(2);
        return hit;
    }

    [Fact]
    public void TwoNpcsDuelInTheArenaTurnAfterTurn_EachMoveBeatsTheNextAndTheLastBeatsTheFirst()
    {
        var duel = ArenaDuel();
        Assert.NotNull(duel.Fighter1.GetComponentInChildren<NPCDuelerStatus>());
        Assert.Equal(0, duel.Fighter1.GetComponentInChildren<Animator>().GetInteger("State"));
        Assert.Equal(2, Turn(duel, 0, 1));
        Assert.Equal(1, Turn(duel, 0, 2));
        Assert.Equal(1, Turn(duel, 2, 1));
        Assert.Equal(0, Turn(duel, 1, 1));
    }

    [Fact]
    public void BetweenRoundsTheArenaMasterCallsTheNextRoundAndTheLastWinEndsTheTournament()
    {
        int gold = PartyManager.Instance.Inventory.Gold;
        var tournament = MiniGames.Tournament;
        PartyManager.Instance.WorldInfo.NewFact(GameData.TestCupFact, 1);
        EventManager.Instance.TriggerEvent(new TournamentUIEvent(true));
        Engine.Step(2);
        Game.Click(Rows(tournament.TournamentGenerator).GetChild(1).GetComponent<Button>());
        Sure();
        string arena, party;
        Return(TakeHandOver(out arena, out party), "EndWin");

        // Back in the arena the Munerator announces round 2 and waits for Confirm.
        DialoguePopUp balloon = null;
        Assert.True(Engine.RunUntil(() => (balloon = UnityEngine.Object.FindObjectOfType<DialoguePopUp>()) != null, 1200));
        Assert.Equal("Round 2 awaits", balloon.DialogueText.text);
        Assert.Same(GlobalGameStatus.Instance.RegisteredObject["Munerator"], balloon.TalkingObj1);
        Engine.Step(30);
        Assert.Null(Game.Get<string>(WorldSceneManager._Instance, "_NextResourceToLoad"));
        // Confirm asks for the next battle; the test takes it before the world manager acts on it.
        UnityEngine.Input.Press(KeyCode.Return);
        Engine.Step(1);
        UnityEngine.Input.Release(KeyCode.Return);
        var data = TakeHandOver(out arena, out party);
        Assert.Equal(GameData.TestBearPack, party);
        Assert.False(tournament.RewardUIHolder.activeInHierarchy);

        Return(data, "EndWin");
        Assert.True(Engine.RunUntil(() => tournament.RewardUIHolder.activeInHierarchy, 1200));
        Assert.Equal(gold, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(1, Fact("TournamentComplete " + GameData.TestCupLocked));
    }
}
