// The Database entries that the minigames read (archery, fishing, fencing, the monster arena): the archery round's
// length, the fencing timings (the values FencingController's own fields carry), the fencers, and each minigame's five
// rivals on the leaderboard, and the dialogue by which each game's host offers it. The game's data asset
// is not here; these are the few entries their code paths need, named plainly.
using System.Collections.Generic;
using Calberix.database;
using DialoguerCore;

public static partial class GameData
{
    /// <summary>The archery round in seconds (the default of ArcheryGame's own field).</summary>
    public const int ArcheryRoundSeconds = 120;
    /// <summary>The fencers: the player and the one opponent of the duel trigger and of every endless tier.</summary>
    public const string FencingPlayer = "Player", Fencer = "Fencer";
    /// <summary>The fencing moves by input index: Forward, Right, Backward. Each beats the next one and loses to the one before.</summary>
    public static readonly string[] FencingMoves = { "Fencing_Slash", "Fencing_Pierce", "Fencing_Parry" };

    /// <summary>The five rivals of each of these minigames' leaderboards, best first.</summary>
    public static readonly int[] MinigameRivalScores = { 1000, 800, 600, 400, 200 };

    /// <summary>
    /// The dialogue of each minigame's host, by number MinigameOffer + the game's MiniGameType: his offer, and on Yes
    /// the PlayMiniGame message with the game's number. The hosts by MiniGameType (the challenger offers fencing).
    /// </summary>
    public const int MinigameOffer = 70;
    public static readonly string[] MinigameHosts = { Fencer, "Thrower", "Angler", "Arena Keeper", "Shopper" };

    public static void AddMinigames(Database db)
    {
        foreach (MiniGameType type in System.Enum.GetValues(typeof(MiniGameType)))
            Dialogue(MinigameOffer + (int)type,
                new TextPhase { name = MinigameHosts[(int)type], text = "A game of " + type + "?", choices = new[] { "Yes", "No" }, choiceNext = new[] { 1, 2 } },
                new SendMessagePhase { message = "PlayMiniGame", metadata = ((int)type).ToString(), next = 2 },
                new EndPhase());

        foreach (var type in new[] { MiniGameType.KniveThrowing, MiniGameType.Fishing, MiniGameType.Fencing, MiniGameType.BattleArena })
            for (int i = 0; i < MinigameRivalScores.Length; i++)
                db.MiniGameLeaderboard.AddValue(new MiniGameData("Rival" + (i + 1), "Rival" + (i + 1), MinigameRivalScores[i], i + 1, type));

        AddConstant(db, "KniveThrowingGametime", ArcheryRoundSeconds);

        AddMiniGameScore(db, "Fencing_InitialTime", 1.5f);
        AddMiniGameScore(db, "Fencing_RoundDecreaseTime", 0.1f);
        AddMiniGameScore(db, "Fencing_TurnDecreaseTime", 0.1f);
        AddMiniGameScore(db, "Fencing_MinimumTime", 0.75f);

        AddFencer(db, FencingPlayer, 100, 0, "Player");
        AddFencer(db, Fencer, 60, 50, Fencer);
    }

    public static void AddMiniGameScore(Database db, string id, float value)
    {
        db.MiniGameScoreDatabase.AddValue(new MiniGameScoreModel { ScoreID = id, ScoreValue = value });
    }

    /// <summary>A fencer with the three moves (equal chances) and 20 damage a hit; a super move needs 100 AP.</summary>
    public static FencingParticipantStatusData AddFencer(Database db, string id, int hp, int gold, string model)
    {
        var fencer = new FencingParticipantStatusData
        {
            ID = id, Hp = hp, Ap = 0, GoldDrop = gold, NormalDamage = 20, GainActionAP = 20,
            UltimateSkillName = "Fencing_Ultimate", UltimateSkillDamage = 50, Model = model,
        };
        for (int i = 0; i < FencingMoves.Length; i++)
        {
            var move = new FencingAttribute.FencingSkillAttribute { skillID = i, skillName = FencingMoves[i], skillAltName = FencingMoves[i], skillChance = 1 };
            move.skillStrengthID.Add((i + 1) % 3);
            move.skillWeaknessID.Add((i + 2) % 3);
            move.DialogueClues.Add(FencingMoves[i] + "_Clue");
            fencer.SkillAttribute.Add(move);
        }
        db.FencingParticipantDatabase.AddValue(fencer);
        return fencer;
    }
}
