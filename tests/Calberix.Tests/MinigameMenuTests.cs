using System;
using System.Collections.Generic;
using System.Linq;
using Calberix.battle;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shopping game, the NPC duel, the tournament fought in battle and a lost skirmish up to the war hand-over and back, and
/// the minigame menu with its rewards and leaderboard, in the world of a new game started from the title.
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

    /// <summary>The game's teleport into the arena room, unless the party is there.</summary>
    static void ToArena()
    {
        if (AreaController.Instance.CurrSubAreaData.prefabName == GameData.ArenaRoom)
            return;
        CalberixSharedEvents.Teleport(GameData.ArenaRoom + "," + GameData.ArenaPortal);
        Assert.True(Engine.RunUntil(() => AreaController.Instance.CurrSubAreaData.prefabName == GameData.ArenaRoom && Free(), 1200));
    }

    static CalberixDialogueGUI Dialogue { get { return UnityEngine.Object.FindObjectOfType<CalberixDialogueGUI>(); } }

    /// <summary>
    /// In the arena room, the leader steps up to the one named till his reach is in the other's talk reach (the physics'
    /// trigger) and presses Return: the dialogue's first line and its choices, the first in focus.
    /// </summary>
    static void StepUpAndTalk(string name)
    {
        ToArena();
        StepUpTo(AreaController.Instance.CurrRoom.transform.Find(name));
        Minigames.Tap(KeyCode.Return);
        Assert.True(Engine.RunUntil(() => EventSystem.current.currentSelectedGameObject != null
            && EventSystem.current.currentSelectedGameObject.GetComponent<Calberix.UI.DialogueChoice>() != null, 120));
    }

    /// <summary>The shopping game from the world: the shopper in the arena room, Return, and Return on Yes: his dialogue starts the game.</summary>
    static void StartShopping()
    {
        StepUpAndTalk(GameData.MinigameHosts[(int)MiniGameType.BuyThing]);
        Assert.Equal("A game of BuyThing?", Dialogue.DialogueText.text);
        Minigames.Tap(KeyCode.Return);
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
    public void TheLeaderboardOpenedByTheScorekeeperRanksThePlayersSavedBestBehindAnEqualRival()
    {
        // Two games scored earlier: only the better one counts, and it is saved with the game.
        int rank;
        PartyManager.Instance.MiniGameLeaderboard.SetNewData(1000, MiniGameType.BuyThing, out rank);
        Assert.Equal(4, rank);
        PartyManager.Instance.MiniGameLeaderboard.SetNewData(700, MiniGameType.BuyThing, out rank);
        Assert.Equal(-1, rank);
        Assert.True(CalberixBackend.Instance.SaveGame("Save 01"));

        // The program starts again and loads that save from the title; the scorekeeper: Down to Scores, Return, Down
        // to the shopping game (the games in MiniGameType's order), Return.
        LoadFromTitle(1);
        StepUpAndTalk(GameData.Scorekeeper);
        Minigames.Tap(KeyCode.DownArrow);
        Minigames.Tap(KeyCode.Return);
        Assert.True(Engine.RunUntil(() => Dialogue.DialogueText.text == "Of which game?" && EventSystem.current.currentSelectedGameObject != null, 60));
        for (int i = 0; i < (int)MiniGameType.BuyThing; i++)
            Minigames.Tap(KeyCode.DownArrow);
        Minigames.Tap(KeyCode.Return);
        var end = Game.Get<Button>(Info.GetComponent<MiniGameEnd>(), "EndButton").gameObject;
        Assert.True(Engine.RunUntil(() => EventSystem.current.currentSelectedGameObject == end, 10));
        Assert.Equal("buything", Game.Get<Text[]>(MiniGames.Menu, "Title")[0].text);
        Assert.Equal(new[] { "1 Rival1 2000", "2 Rival2 1500", "3 Rival3 1000", "4 CA-00 1000", "5 Rival4 500", "6 Rival5 200" }, Board());
        Assert.Equal("L_ShoppingGameInfo", Game.Get<Text>(Info.GetComponent<MiniGameInfo>(), "Description").text);
        Assert.True(GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.IN_GAME_MENU]);

        // Return on its end button hides it and asks to play; No gives the world back.
        Minigames.Tap(KeyCode.Return);
        AnswerPopUp("L_MiniGamePlayAgain", false);
        Assert.False(Info.activeInHierarchy);
        Assert.True(Engine.RunUntil(Free, 300));
    }

    /// <summary>
    /// The scorekeeper's Rewards (Return, Return) open the trade-point shop; rewards are bought with Return and
    /// Yes, one too dear is refused; Cancel on a row leaves the shop and the dialogue's closing message hides it.
    /// </summary>
    [Fact]
    public void TradePointsBuyRewardsUpToTheLastPointAndAKeyItemOnlyOnce()
    {
        PartyManager.Instance.WorldInfo.NewFact("TrainingPoint", 7);
        StepUpAndTalk(GameData.Scorekeeper);
        Minigames.Tap(KeyCode.Return);
        var shop = Game.Get<GameObject>(MiniGames.Menu, "TradeRewardMenu");
        Assert.True(shop.activeInHierarchy);
        var points = Game.Get<Text>(shop.GetComponent<MiniGameRewardMenu>(), "TradePointText");
        Assert.Equal("7", points.text);
        var rows = shop.transform.Find("List");
        Engine.Step(2);
        Assert.Equal(2, rows.childCount);
        Button tonic = rows.GetChild(0).GetComponent<Button>(), badge = rows.GetChild(1).GetComponent<Button>();
        Assert.Equal(GameData.RewardKeyPrice.ToString(), Game.Get<Text>(badge.GetComponent<MiniGameRewardItem>(), "Price").text);

        Minigames.Tap(KeyCode.DownArrow);
        Minigames.Tap(KeyCode.Return);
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

        Assert.True(Engine.RunUntil(() => EventSystem.current.currentSelectedGameObject == tonic.gameObject, 10));
        Minigames.Tap(KeyCode.Backspace);
        Assert.True(Engine.RunUntil(() => !shop.activeInHierarchy && Free(), 300));
    }

    /// <summary>Confirms the "are you sure" pop-up.</summary>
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

    // ---- the tournament, opened at the arena's board and fought through the battle ----

    /// <summary>The game's teleport into the arena room; the leader's reach at the tournament board and Return (or the key given): the menu.</summary>
    static TournamentController OpenTournament(KeyCode confirm = KeyCode.Return)
    {
        if (AreaController.Instance.CurrSubAreaData.prefabName != GameData.ArenaRoom)
        {
            CalberixSharedEvents.Teleport(GameData.ArenaRoom + "," + GameData.ArenaPortal);
            Assert.True(Engine.RunUntil(() => AreaController.Instance.CurrSubAreaData.prefabName == GameData.ArenaRoom && Free(), 1200));
        }
        StepUpTo(AreaController.Instance.CurrRoom.transform.Find(MiniGames.TournamentBoard));
        Minigames.Tap(confirm);
        var tournament = MiniGames.Tournament;
        Assert.True(tournament.TournamentUIHolder.activeInHierarchy);
        Assert.Equal(PlayerController.PlayerControllerState.Sequence, Player.ControllerState);
        Engine.Step(2);
        return tournament;
    }

    static bool Over(BattleController controller)
    {
        var p = controller.phase;
        return p == BattlePhase.EndWin || p == BattlePhase.EndLose || p == BattlePhase.CalculateResult || p == BattlePhase.ResultScreen;
    }

    /// <summary>
    /// The round's battle, from the keyboard: on each turn the attack (right, Return on the command and on the foe the
    /// cursor starts on) until it ends; a win's results are confirmed, and the level-up's points put on strength.
    /// Returns the foe met.
    /// </summary>
    static string Fight()
    {
        Assert.True(Engine.RunUntil(() => Battle.Instance != null && Battle.Instance.Controller != null && Battle.Instance.Controller.phase == BattlePhase.Command, 3000));
        var controller = Battle.Instance.Controller;
        string foe = Battle.Instance.encounterList[0].Character._ID;
        for (int turn = 0; turn < 10 && Engine.RunUntil(() => controller.phase == BattlePhase.Command || Over(controller), 5000) && !Over(controller); turn++)
        {
            Engine.RunSeconds(0.5f);
            Minigames.Tap(KeyCode.RightArrow);
            Minigames.Tap(KeyCode.Return);
            Minigames.Tap(KeyCode.Return);
            Assert.True(Engine.RunUntil(() => controller.phase != BattlePhase.Command, 600), "the command was not taken");
        }
        Assert.True(Engine.RunUntil(() => Over(controller), 5000));
        if (controller.phase == BattlePhase.EndLose)
            return foe;
        var results = Battle.Instance.ResultScreen.GetComponentInChildren<ResultScreenController>();
        Assert.True(Engine.RunUntil(() => controller.phase == BattlePhase.ResultScreen && results.IsAnimationFinished(), 8000));
        Engine.RunSeconds(0.5f);
        Minigames.Tap(KeyCode.Return);
        var hero = PartyManager.Instance.CharacterParty[0];
        if (hero.AttributePoint > 0)
        {
            Assert.True(Engine.RunUntil(() => EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.name == "STR", 300));
            for (int points = hero.AttributePoint; points > 0; points--)
                Minigames.Tap(KeyCode.RightArrow);
            Minigames.Tap(KeyCode.Return);
            Engine.RunSeconds(0.5f);
            Minigames.Tap(KeyCode.Return);
            Engine.Step(2);
            Assert.Equal(0, hero.AttributePoint);
        }
        return foe;
    }

    /// <summary>
    /// At the arena's board the one open tournament is entered; its round is the real battle against the wolf
    /// pack, won; back in the arena the Munerator's words open the masters' cup, the reward is paid and Return closes it,
    /// and the board lists both cups, the first one done.
    /// </summary>
    [Fact]
    public void ATournamentEnteredAtTheArenaBoardIsWonInBattleAndTheMunaratorOpensTheMastersCup()
    {
        int gold = PartyManager.Instance.Inventory.Gold;
        var tournament = OpenTournament();
        var rows = Rows(tournament.TournamentGenerator);
        Assert.Equal(1, rows.childCount);
        var row = rows.GetChild(0).GetComponent<TournamentData>();
        Assert.Equal(GameData.TestCup, row.NameText.text);
        var inspect = tournament.TournamentUIHolder.GetComponentInChildren<InspectTournament>();
        Assert.Equal("1", inspect.RoundAmountText.text);
        Assert.Equal(GameData.TestBear, tournament.PosTargetEncounter.GetChild(0).name);

        Game.Click(row.GetComponent<Button>());
        Sure();
        Assert.Equal(GameData.TestWolf, Fight());
        Assert.True(Engine.RunUntil(() => Game.Get<GameObject>(UnityEngine.Object.FindObjectOfType<CalberixDialogueGUI>(), "DialogueWindow").activeInHierarchy, 3000));
        Assert.Equal(GameData.ArenaRoom, AreaController.Instance.CurrSubAreaData.prefabName);
        Assert.Equal(0, Fact(GameData.TestCupFact));
        Minigames.Tap(KeyCode.Return);
        Assert.True(Engine.RunUntil(() => tournament.RewardUIHolder.activeInHierarchy, 600));
        Assert.Equal(1, Fact(GameData.TestCupFact));
        Assert.Equal(gold + GameData.TestCupMoney, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(2, PartyManager.Instance.Inventory.GetStackItem(GameData.RewardPotion));
        Assert.Equal(1, Fact("TournamentComplete " + GameData.TestCup));

        Minigames.Tap(KeyCode.Return);
        Assert.True(Engine.RunUntil(Free, 300));
        OpenTournament();
        Assert.Equal(2, rows.childCount);
        Assert.True(rows.GetChild(0).GetComponent<TournamentData>().IsComplete.gameObject.activeSelf);
        Assert.Equal(GameData.TestCupLocked, rows.GetChild(1).GetComponent<TournamentData>().NameText.text);
    }

    /// <summary>Backspace on the tournament list closes it as the game's close does, the leader the player's; the board opens it again.</summary>
    [Fact]
    public void BackspaceOnTheTournamentListClosesIt_TheLeaderThePlayersAgain_AndTheBoardOpensItAgain()
    {
        var tournament = OpenTournament();
        Minigames.Tap(KeyCode.Backspace);
        Assert.False(tournament.TournamentUIHolder.activeInHierarchy);
        Assert.True(Engine.RunUntil(Free, 60));
        OpenTournament();
    }

    /// <summary>
    /// The masters' cup, open: its first round won in battle, the Munerator calls round 2 and Return starts it
    /// against the bears; the leader comes to it on his last health point and falls: no reward, the player is free.
    /// The board is opened with a pad's A button (Confirm in the pad's map).
    /// </summary>
    [Fact]
    public void TheMastersCupsSecondRoundAgainstTheBearsLostInBattleGivesNothingAndFreesThePlayer()
    {
        int gold = PartyManager.Instance.Inventory.Gold;
        PartyManager.Instance.WorldInfo.NewFact(GameData.TestCupFact, 1);
        Rewired.ReInput.ConnectJoystick("Xbox Controller");
        var tournament = OpenTournament(KeyCode.JoystickButton0);
        Game.Click(Rows(tournament.TournamentGenerator).GetChild(1).GetComponent<Button>());
        Sure();
        Assert.Equal(GameData.TestWolf, Fight());

        DialoguePopUp balloon = null;
        Assert.True(Engine.RunUntil(() => (balloon = UnityEngine.Object.FindObjectOfType<DialoguePopUp>()) != null, 3000));
        Assert.Equal("Round 2 awaits", balloon.DialogueText.text);
        Assert.Same(GlobalGameStatus.Instance.RegisteredObject["Munerator"], balloon.TalkingObj1);
        var hero = PartyManager.Instance.CharacterParty[0];
        hero.Health.Decrease(hero.Health.Value - 1);
        Engine.Step(30);
        Minigames.Tap(KeyCode.Return);
        Assert.Equal(GameData.TestBear, Fight());

        Assert.True(Engine.RunUntil(() => Free() && AreaController.Instance.CurrSubAreaData.prefabName == GameData.ArenaRoom, 3000));
        Engine.Step(30);
        Assert.False(tournament.RewardUIHolder.activeInHierarchy);
        Assert.Equal(gold, PartyManager.Instance.Inventory.Gold);
        Assert.Equal(0, Fact("TournamentComplete " + GameData.TestCupLocked));
    }

    // ---- the NPC duel in the arena ----

    /// <summary>
    /// Two NPCs duel in the arena room, played by their clips' events: each turn the moves clash, the winner's
    /// strike hits the other (a lower move beats the next, the last beats the first), both go back to rest and duel on.
    /// </summary>
    [Fact]
    public void TwoNpcsDuelInTheArenaTurnAfterTurn_EachMoveBeatsTheNextAndTheLastBeatsTheFirst()
    {
        CalberixSharedEvents.Teleport(GameData.ArenaRoom + "," + GameData.ArenaPortal);
        DuelController duel = null;
        Assert.True(Engine.RunUntil(() => AreaController.Instance.CurrPrefab != null &&
            (duel = AreaController.Instance.CurrPrefab.GetComponentInChildren<DuelController>()) != null && Free(), 1200));
        Animator a1 = duel.Fighter1.GetComponentInChildren<Animator>(), a2 = duel.Fighter2.GetComponentInChildren<Animator>();
        duel.TestCommand = true;
        foreach (var (move1, move2, hit) in new[] { (0, 1, 2), (0, 2, 1), (2, 1, 1), (1, 1, 0) })
        {
            duel.CommandF1 = move1;
            duel.CommandF2 = move2;
            Assert.True(Engine.RunUntil(() => a1.GetInteger("State") == move1 + 1 && a2.GetInteger("State") == move2 + 1, 600));
            // The clash ends; the one hit (state 5) or both on a draw (state 4); then both at rest, ready again.
            Assert.True(Engine.RunUntil(() => a1.GetInteger("State") >= 4 || a2.GetInteger("State") >= 4, 120));
            Assert.Equal(hit, a1.GetInteger("State") == 5 ? 1 : a2.GetInteger("State") == 5 ? 2 : 0);
            Assert.True(Engine.RunUntil(() => a1.GetInteger("State") == 0 && a2.GetInteger("State") == 0, 120));
            Assert.True(Engine.RunUntil(() => duel.Fighter1.GetComponentInChildren<NPCDuelerStatus>().IsReadyNextTurn
                && duel.Fighter2.GetComponentInChildren<NPCDuelerStatus>().IsReadyNextTurn, 120));
        }
    }
}
