// The minigames' entries of the game's data as the host makes it (the real asset is not here): the score table that
// the minigame menu and the shopping game read, the trade-point rewards, the leaderboard's rivals for the shopping
// game, a few plain consumables for the shopping game to pick from, a one-round tournament and a locked two-round one
// (the Munerator's words after a win open it), a skirmish, with their rewards, the tournament's bear and its pack,
// and the few texts whose wording the code fills in. Named plainly; the numbers are the host's, not the game's.
using System.Collections.Generic;
using Calberix.database;
using DialoguerCore;
using UnityEngine;

public static partial class GameData
{
    /// <summary>Score table ids and values (MiniGameScoreModel): points per trade point, the shopping game's scores.</summary>
    public const int ShoppingWinScore = 100, ShoppingBauBauScore = -150, ShoppingComboMultiplier = 1, TrainingPointScore = 100;

    /// <summary>The consumables the shopping game shows (the start item stays at index 0, which it never picks).</summary>
    public static readonly string[] ShoppingItems = { "Apple", "Bread", "Cheese", "Milk" };

    /// <summary>Trade-point rewards: a plain consumable and a key item, with their prices.</summary>
    public const string RewardPotion = "ArenaTonic", RewardKey = "ArenaBadge";
    public const int RewardPotionPrice = 2, RewardKeyPrice = 5;

    /// <summary>The rivals of the shopping game's leaderboard, best first.</summary>
    public static readonly int[] ShoppingRivalScores = { 2000, 1500, 1000, 500, 200 };

    public const string TestCup = "TestCup", TestCupLocked = "MastersCup", TestCupFact = "ArenaOpened";
    public const string TestWolfPack = "TestWolfPack", TestBearPack = "TestBearPack", TestBear = "TestBear";
    public const int TestCupMoney = 500;
    /// <summary>The Munerator's words after a tournament won (TournamentController.EndWinDialogue): the masters' cup opens.</summary>
    public const int MuneratorWin = 60;
    public const string TestSkirmish = "TestSkirmish";
    public const int TestSkirmishMoney = 300;

    /// <summary>The arena room that tournament battles and skirmishes return to (TournamentController's default).</summary>
    public const string ArenaArea = "Ostia", ArenaRoom = "Ostia_Maerckall_Back", ArenaPortal = "Portal_trainer";

    /// <summary>
    /// The scorekeeper's dialogue: the trade-point reward shop (open till the player leaves it, the game's global
    /// boolean 0, then closed) or the leaderboard of a minigame chosen by MiniGameType (its end button closes it).
    /// </summary>
    public const int ScorekeeperTalk = 75;
    public const string Scorekeeper = "Scorekeeper";

    public static void AddMiniGames(Database db)
    {
        foreach (string id in ShoppingItems)
            AddHealingItem(db, id, 5);
        AddHealingItem(db, RewardPotion, 50);
        db.KeyData.AddValue(new Key { _ID = RewardKey, Name = RewardKey, ItemType = Item.Type.Key, Weight = 0 });

        AddScore(db, "ShoppingGameScore", ShoppingWinScore);
        AddScore(db, "ShoppingGameBauBau", ShoppingBauBauScore);
        AddScore(db, "ShoppingGameComboScoreMultiplier", ShoppingComboMultiplier);
        foreach (MiniGameType type in System.Enum.GetValues(typeof(MiniGameType)))
            AddScore(db, "TrainingPoint_" + type, TrainingPointScore);

        db.MiniGameRewardDatabase.AddValue(new MiniGameReward { AllItemID = RewardPotion, Price = RewardPotionPrice });
        db.MiniGameRewardDatabase.AddValue(new MiniGameReward { AllItemID = RewardKey, Price = RewardKeyPrice });

        for (int i = 0; i < ShoppingRivalScores.Length; i++)
            db.MiniGameLeaderboard.AddValue(new MiniGameData("Rival" + (i + 1), "Rival" + (i + 1), ShoppingRivalScores[i], i + 1, MiniGameType.BuyThing));

        // The tournaments' rounds take the leader past level 2: the points of the next levels.
        for (int level = 3; level <= 5; level++)
            db.AttributePointData.AddValue(new AttributePoint { Level = level, Point = Level2Points });
        var bear = new EncounterDataModel { ID = TestBear, Name = TestBear, PrefabName = TestBear, baseLevel = 1, BattleGrowth = new List<BattleGrowthDataTest>() };
        db.EncounterData.AddValue(bear);
        var bears = new EncounterPartyDataModelTest { _ID = TestBearPack, Name = TestBearPack, ExperiencePoint = WolfPackExp };
        bears.Formations.Add(new EncounterFormationTest { Monster = bear, Position = new Vector2(1, 1), ReplaceHealth = true, HealthMonster = WolfHealth });
        db.EncounterPartyData.AddValue(bears);
        var cup = new Tournament { _ID = TestCup, Name = TestCup, TargetEncounterID = TestBear };
        cup.EncounterPartyOrder.Add(TestWolfPack);
        cup.Reward.Money = TestCupMoney;
        cup.Reward.Items.Add(new VectorStringInteger(RewardPotion, 2));
        db.TournamentDatabase.AddValue(cup);
        var locked = new Tournament { _ID = TestCupLocked, Name = TestCupLocked, TargetEncounterID = TestBear };
        locked.EncounterPartyOrder.AddRange(new[] { TestWolfPack, TestBearPack });
        locked.UnlockRequirement.Add(new CriterionStatic { Criterion = TestCupFact, Fa = 1, Fb = 1 });
        db.TournamentDatabase.AddValue(locked);

        var skirmish = new SkirmishDataModel { ID = TestSkirmish, SkirmishName = TestSkirmish };
        skirmish.Reward.Money = TestSkirmishMoney;
        skirmish.Reward.Items.Add(new VectorStringInteger(RewardPotion, 1));
        db.SkirmishDatabase.AddValue(skirmish);

        AddText(db, "L_TournamentNextRound", (Language.ENGLISH, "Round </RoundNumber> awaits"));
        Dialogue(MuneratorWin,
            new TextPhase { name = "Munerator", text = "The masters will fight you now.", next = 1 },
            new SendMessagePhase { message = "AddFact", metadata = TestCupFact + "|1", next = 2 },
            new EndPhase());
        var games = (MiniGameType[])System.Enum.GetValues(typeof(MiniGameType));
        var talk = new List<DialoguePhase>
        {
            new TextPhase { name = Scorekeeper, text = "Trade your points, or see the best scores?", choices = new[] { "Rewards", "Scores", "Nothing" }, choiceNext = new[] { 1, 5, -1 } },
            new SendMessagePhase { message = "OpenMiniGameTradePoint", metadata = string.Empty, next = 2 },
            new ConditionalPhase { type = DialoguerVariableType.Boolean, variable = 0, value = "true", next = 4, falseNext = 3 },
            new WaitPhase { type = DialoguerWaitType.Seconds, duration = 0.1f, next = 2 },
            new SendMessagePhase { message = "CloseMiniGameTradePoint", metadata = string.Empty, next = -1 },
            new TextPhase { name = Scorekeeper, text = "Of which game?", choices = System.Array.ConvertAll(games, g => g.ToString()), choiceNext = System.Array.ConvertAll(games, g => 6 + (int)g) },
        };
        foreach (var game in games)
            talk.Add(new SendMessagePhase { message = "OpenMiniGameLeaderboard", metadata = ((int)game).ToString(), next = -1 });
        Dialogue(ScorekeeperTalk, talk.ToArray());
    }

    static void AddScore(Database db, string id, float value)
    {
        db.MiniGameScoreDatabase.AddValue(new MiniGameScoreModel { ScoreID = id, ScoreValue = value });
    }
}
