using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The minigames through their own code: archery, fishing, fencing and the monster arena, in
/// the world of a new game started from the title. Each is started as an NPC's offer starts it (through the minigame
/// menu), played with the keys and ended by the game's own rules, back to the world.
/// </summary>
public class MinigameTests : GameTest
{
    readonly List<CloseMiniGameScoreEvent> scores = new List<CloseMiniGameScoreEvent>();

    public MinigameTests()
    {
        NewGame();
        EventManager.Instance.AddListener<CloseMiniGameScoreEvent>(e => scores.Add(e));
    }

    /// <summary>The menu closes the minigame (two fades): the world is back and the score is paid in training points.</summary>
    static void BackInTheWorld(GameObject minigame, int score)
    {
        Engine.RunSeconds(2.1f);
        Assert.False(minigame.activeSelf);
        Assert.True(AreaController.Instance.CurrPrefab.activeSelf);
        Assert.True(AreaController.Instance.CurrPlayer.activeSelf);
        Assert.Equal(score / GameData.TrainingPointScore, PartyManager.Instance.WorldInfo.GetFact("TrainingPoint").Value);
    }

    // ---- archery ----

    static List<ArcheryTargetStatus> Field(ArcheryGame game)
    {
        return Game.Get<List<ArcheryTargetStatus>>(game, "TargetOnField");
    }

    static ArcheryPlayer Thrower(ArcheryGame game)
    {
        return Game.Get<ArcheryPlayer>(game, "Player");
    }

    static int Spot(ArcheryGame game, bool foe)
    {
        return Field(game).FindIndex(t => (t.Dis >= 0) == foe);
    }

    /// <summary>Bystanders hit one after another, each with the time for the next turn: 20 HP each.</summary>
    static void HitBystanders(ArcheryGame game, int times)
    {
        for (int i = 0; i < times; i++)
        {
            Minigames.Tap(Minigames.ArcheryKeys[Spot(game, false)]);
            Engine.RunSeconds(1.3f);
        }
    }

    /// <summary>Starts a round and waits out its opening (4.5 s of intro, 2 s of the start board).</summary>
    static ArcheryGame StartArchery()
    {
        Minigames.Play(MiniGameType.KniveThrowing);
        var game = Minigames.Archery;
        Assert.True(game.gameObject.activeInHierarchy);
        Assert.False(AreaController.Instance.CurrPlayer.activeSelf);
        Assert.True(Engine.RunUntil(() => game.gamePhases == PhasesArchery.ONNORMAL, 600));
        return game;
    }

    /// <summary>Throws at the foe until it breaks (a throw for each HP) and waits for the next turn; the points it gave.</summary>
    static int HitFoe(ArcheryGame game)
    {
        int before = Thrower(game).Point;
        var key = Minigames.ArcheryKeys[Spot(game, true)];
        Minigames.Tap(key);
        while (game.gamePhases == PhasesArchery.ONATTACK)
        {
            Engine.RunSeconds(0.5f);
            Minigames.Tap(key);
        }
        Assert.Equal(PhasesArchery.ONTURN, game.gamePhases);
        int points = Thrower(game).Point - before;
        Engine.RunSeconds(1.3f);
        Assert.Equal(PhasesArchery.ONNORMAL, game.gamePhases);
        return points;
    }

    [Fact]
    public void ArcheryRoundScoresTheFoesHitAndEndsWithItsScoreWhenTheClockRunsOut()
    {
        // The opening set the leader's outfit through his ModelChanger; archery shows the thrower in it.
        Assert.Equal(Cutscenes.LeaderModelSet, PartyManager.Instance.CharacterParty[0].GetComponent<ModelChanger>().CurrentModelSet);
        var game = StartArchery();
        Assert.True(game.transform.Find("PlayerModel" + Cutscenes.LeaderModelSet).gameObject.activeSelf);
        Assert.Equal(4, Field(game).Count);
        Assert.Single(Field(game).FindAll(t => t.Dis >= 0));
        // The noble stands on the gold pillar.
        var ui = game.GetComponent<ArcheryUIController>();
        var mats = Game.Get<List<Material>>(ui, "PillarMats");
        var pillars = Game.Get<List<MeshRenderer>>(ui, "PillarMeshRenderers");
        for (int i = 0; i < 4; i++)
            Assert.Same(mats[Field(game)[i].type == ArcheryTargetType.Prostege ? 1 : 0], pillars[i].material);

        int points = HitFoe(game);
        Assert.Contains(points, new[] { 10, 2 * 20, 3 * 30 });
        Engine.RunSeconds(2f);
        var label = game.transform.Find("Canvas/Points").GetComponent<UnityEngine.UI.Text>();
        Assert.Equal(points.ToString(), label.text);

        // Throwing at every foe till the clock runs out (a bar left to run out would cost HP).
        Assert.True(Engine.RunUntil(() =>
        {
            if (game.gamePhases == PhasesArchery.ONNORMAL)
                Minigames.Tap(Minigames.ArcheryKeys[Spot(game, true)]);
            return game.isGameover;
        }, 60 * (GameData.ArcheryRoundSeconds + 20)));
        Assert.Equal(0, Game.Get<int>(game, "gameTime"));
        // One turn in the round (the tenth to the thirteenth) brought a power-up, and its note rose and went.
        var note = game.transform.Find("Canvas/PowerUp").GetComponent<UnityEngine.UI.Text>();
        Assert.StartsWith("Archery_", note.text);
        Assert.False(note.gameObject.activeSelf);
        Assert.Empty(scores);
        Engine.RunSeconds(8.5f);
        var end = Assert.Single(scores);
        Assert.Equal(MiniGameType.KniveThrowing, end.type);
        Assert.Equal(Thrower(game).Point, end.score);
        Assert.True(end.score >= points);
        BackInTheWorld(game.gameObject, end.score);
    }

    [Fact]
    public void ArcheryCombosRaiseTheMultiplierTillAByStanderIsHitOrTheBarRunsOut()
    {
        var game = StartArchery();
        for (int i = 0; i < 5; i++)
            HitFoe(game);
        Assert.Equal(5, Game.Get<int>(game, "comboCount"));
        Assert.Equal(100, Thrower(game).HP);
        // Each throw at a foe scores.
        var foe = Field(game)[Spot(game, true)];
        Assert.Equal(foe.HP * Mathf.RoundToInt(foe.point * 1.25f), HitFoe(game));

        // A by-stander hit costs 20 HP and the combo (the turn it ends still counts as one made in time).
        Minigames.Tap(Minigames.ArcheryKeys[Spot(game, false)]);
        Assert.Equal(80, Thrower(game).HP);
        Assert.Equal(1, Game.Get<int>(game, "comboCount"));
        Assert.Equal(1f, Game.Get<float>(game, "comboMultiplier"));
        Engine.RunSeconds(1.3f);

        // A bar left to run out costs 10 HP and the combo, and deals a new turn (the eighth: no power-up comes before
        // the tenth).
        Engine.RunSeconds(ArcheryGround.ComboBarSeconds + 0.2f);
        Assert.Equal(70, Thrower(game).HP);
        Assert.Equal(0, Game.Get<int>(game, "comboCount"));
        Assert.Equal(PhasesArchery.ONTURN, game.gamePhases);
        Engine.RunSeconds(1.3f);
        Assert.Equal(PhasesArchery.ONNORMAL, game.gamePhases);
    }

    [Fact]
    public void ArcheryChargedThrowBreaksAnyFoeForFiveTimesItsPoints()
    {
        var game = StartArchery();
        var foe = Field(game)[Spot(game, true)];
        Minigames.Hold(Minigames.ArcheryKeys[Spot(game, true)], 1.9f);
        Assert.Equal(PhasesArchery.ONTURN, game.gamePhases);
        Assert.Equal(foe.point * 5, Thrower(game).Point);
    }

    [Fact]
    public void ArcheryRoundEndsWhenByStanderHitsLeaveNoHP()
    {
        var game = StartArchery();
        HitBystanders(game, 5);
        Assert.Equal(0, Thrower(game).HP);
        Assert.True(game.isGameover);
        Engine.RunSeconds(8.5f);
        Assert.Equal(0, Assert.Single(scores).score);
    }

    [Fact]
    public void ArcheryRoundEndsWhenABarRunningOutLeavesNoHP()
    {
        var game = StartArchery();
        HitBystanders(game, 4);
        Assert.Equal(20, Thrower(game).HP);
        // Two bars left to run out take the last 20 HP: the round ends there, long before the clock.
        Assert.True(Engine.RunUntil(() => Thrower(game).HP <= 0, 60 * 2 * (int)(ArcheryGround.ComboBarSeconds + 2)));
        Assert.Equal(0, Thrower(game).HP);
        Assert.True(game.isGameover);
        Engine.RunSeconds(8.5f);
        Assert.Equal(0, Assert.Single(scores).score);
    }

    // ---- fishing ----

    /// <summary>Waits for the mash meter, presses up the times given while it runs (3 s), and waits for the bar.</summary>
    static void Cast(FishingGame game, int presses)
    {
        var mash = game.transform.Find("Canvas/MashingBar").gameObject;
        Assert.True(Engine.RunUntil(() => mash.activeSelf, 600));
        for (int i = 0; i < presses; i++)
            Minigames.Tap(KeyCode.UpArrow);
        Assert.True(Engine.RunUntil(() => game.gamePhases == PhasesFishing.ONTURN, 300));
        Assert.False(mash.activeSelf);
        Engine.RunSeconds(2.1f);
        Assert.True(game.transform.Find("Canvas/TurnBar/Marker").gameObject.activeSelf);
    }

    /// <summary>
    /// The marker swept into the zone on its way to the middle (not yet into the narrower one within it: the game keeps
    /// the zone last entered, as the bar's contacts tell it) and the button pressed then: the prompted one or another.
    /// </summary>
    static void Pull(FishingGame game, string zone, bool right = true)
    {
        Transform marker = game.transform.Find("Canvas/TurnBar/Marker"), zones = game.transform.Find("Canvas/TurnBar/Zones");
        Func<string, bool> inside = z => Mathf.Abs(marker.position.x - zones.Find(z).position.x) <= ((RectTransform)zones.Find(z)).sizeDelta.x / 2f;
        int narrower = Array.IndexOf(FishingPier.Zones, zone) + 1;
        float last = float.MaxValue;
        Assert.True(Engine.RunUntil(() =>
        {
            float from = last;
            last = Mathf.Abs(marker.localPosition.x);
            return last < from && inside(zone) && (narrower == FishingPier.Zones.Length || !inside(FishingPier.Zones[narrower]));
        }, 600));
        int button = right ? game.RandomButtonId : (game.RandomButtonId + 1) % 4;
        Minigames.Tap(Minigames.FishingKeys[button]);
    }

    [Fact]
    public void FishingCatchesTheFishHookedAndEndsWithItsScoreWhenABarRunsOut()
    {
        Minigames.Play(MiniGameType.Fishing);
        var game = Minigames.Fishing;
        Cast(game, 0);
        Assert.Equal(FishType.Small, game.fish.TypeFish);
        Assert.Equal(4, game.LimitCount);

        // A perfect pull doubles its points (the combo's second step) and lands the small fish; its own points follow.
        Pull(game, "Perfect");
        Assert.Equal(0, game.fish.HP);
        Assert.Equal(PhasesFishing.ONNORMAL, game.gamePhases);
        Assert.Equal(60, game.Player.Point);
        Engine.RunSeconds(3.1f);
        Assert.Equal(110, game.Player.Point);

        // The next bar is left to run out: a miss ends the game.
        Cast(game, 0);
        Engine.RunSeconds(FishingPier.BarSeconds + 0.2f);
        Assert.True(game.isGameOver);
        Engine.RunSeconds(4.6f);
        var end = Assert.Single(scores);
        Assert.Equal(MiniGameType.Fishing, end.type);
        Assert.Equal(110, end.score);
        Assert.Equal("110", game.transform.Find("Canvas/Points").GetComponent<UnityEngine.UI.Text>().text);
        BackInTheWorld(game.gameObject, end.score);
    }

    [Fact]
    public void FishingPerfectStreaksRaiseTheMultiplierAndTheFifthCatchEndsTheGame()
    {
        Minigames.Play(MiniGameType.Fishing);
        var game = Minigames.Fishing;
        for (int cast = 0; cast < 5; cast++)
        {
            Cast(game, 0);
            Pull(game, "Perfect");
            Assert.Equal(PhasesFishing.ONNORMAL, game.gamePhases);
        }
        Assert.Equal(0, game.LimitCount);
        Engine.RunSeconds(4.2f);
        Assert.True(game.isGameOver);
        Engine.RunSeconds(4.6f);
        // Perfect pulls at x2, x2, x3, x3, x4 of 30, and five small fish of 50.
        Assert.Equal(60 + 60 + 90 + 90 + 120 + 5 * 50, Assert.Single(scores).score);
    }

    [Fact]
    public void FishingHardMashingHooksTheLegendaryFishAndPoorPullsUseUpItsChances()
    {
        Minigames.Play(MiniGameType.Fishing);
        var game = Minigames.Fishing;
        Cast(game, 20);
        Assert.Equal(FishType.Legendary, game.fish.TypeFish);

        // A great pull deals 2 and scores 20 without a combo.
        Pull(game, "Great");
        Assert.Equal(10, game.fish.HP);
        Assert.Equal(20, game.Player.Point);
        Assert.Equal(PhasesFishing.ONATTACK, game.gamePhases);

        // A wrong button is a poor pull whatever the zone: a chance lost; the third loses the fish and the game.
        for (int i = 0; i < 3; i++)
        {
            Engine.RunSeconds(0.4f);
            Pull(game, "Perfect", right: false);
            Assert.Equal(10, game.fish.HP);
            Assert.Equal(2 - i, game.fish.PoorChances);
        }
        Assert.True(game.isGameOver);
        Engine.RunSeconds(4.6f);
        Assert.Equal(20, Assert.Single(scores).score);
    }

    // ---- fencing ----

    /// <summary>The keys of the three moves (Forward, Right, Backward); each move beats the next one.</summary>
    static readonly KeyCode[] FencingKeys = { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow };

    static string Phase(FencingController duel)
    {
        return Game.Get<object>(duel, "currState").ToString();
    }

    static FencingParticipantStatus Fencer(FencingController duel, bool player)
    {
        return (player ? duel.Player : duel.Enemy).GetComponent<FencingParticipantStatus>();
    }

    /// <summary>Waits for the next turn and answers the opponent's move (it shows in his stance) with the move that beats it or the one it beats.</summary>
    static void Answer(FencingController duel, bool win)
    {
        Assert.True(Engine.RunUntil(() => Phase(duel) == "Preparation", 600));
        int foe = Game.Get<int>(duel, "enemyAttack");
        Minigames.Tap(FencingKeys[win ? (foe + 2) % 3 : (foe + 1) % 3]);
        Assert.Equal("Battle", Phase(duel));
        Assert.True(Engine.RunUntil(() => Phase(duel) != "Battle", 600));
    }

    /// <summary>Whether a speech balloon shows the text.</summary>
    static bool Shouted(string text)
    {
        return Array.Exists(UnityEngine.Object.FindObjectsOfType<DialoguePopUp>(), b => b.gameObject.activeInHierarchy && b.DialogueText.text == text);
    }

    /// <summary>The win's note answered (OK), as the duel waits for it.</summary>
    static void ConfirmPopUp()
    {
        Engine.RunSeconds(0.3f);
        UnityEngine.EventSystems.EventSystem.current.Submit();
        Engine.Step(1);
    }

    [Fact]
    public void FencingEndlessRunScoresHitsAndWinsRoundAfterRoundTillThePlayerFalls()
    {
        Minigames.Play(MiniGameType.Fencing);
        var duel = Minigames.Fencing;
        Assert.True(duel.gameObject.activeSelf);
        Assert.False(AreaController.Instance.CurrPlayer.activeSelf);
        Assert.False(Minigames.Fencer.activeSelf);
        var round = Minigames.FencingArea.GetComponent<FencingRoundController>();
        var player = Fencer(duel, true);
        var foe = Fencer(duel, false);

        // Round 1: three quick hits (10 x 1.5 each) fell the opponent, and the win adds 100.
        for (int i = 0; i < 3; i++)
            Answer(duel, true);
        Assert.Equal(0, foe.Hp);
        Assert.Equal("Finish", Phase(duel));
        Assert.Equal(3 * 15 + 100, round.Scores);
        Assert.Equal(60, player.Ap);

        // Round 2 after the note and a fade: two hits fill the player's AP, and the super move then wins whatever is pressed.
        ConfirmPopUp();
        Assert.True(Engine.RunUntil(() => round.Round == 2 && Phase(duel) == "Preparation", 600));
        Assert.Equal(100, player.Hp);
        Answer(duel, true);
        Answer(duel, true);
        Assert.Equal(100, player.Ap);
        Answer(duel, false);
        Assert.True(foe.Hp <= 0);
        Assert.Equal(0, player.Ap);
        Assert.Equal(1f, Time.timeScale);
        int afterTwo = round.Scores;
        Assert.InRange(afterTwo - 145, 3 * 15 + 119, 3 * 15 + 121);

        // Round 3: five lost turns and the run ends with its score, back in the world.
        ConfirmPopUp();
        Assert.True(Engine.RunUntil(() => round.Round == 3 && Phase(duel) == "Preparation", 600));
        for (int i = 0; i < 5; i++)
            Answer(duel, false);
        Assert.Equal(0, player.Hp);
        var end = Assert.Single(scores);
        Assert.Equal(MiniGameType.Fencing, end.type);
        Assert.Equal(afterTwo, end.score);
        BackInTheWorld(duel.gameObject, end.score);
    }

    /// <summary>
    /// In the arena room at Ostia (the game's teleport) the leader walks north (Up held) into the challenger, who is
    /// only there; their collision (the engine's physics step) and the world's fade begin the duel (a single fight).
    /// </summary>
    static FencingController Challenge()
    {
        Assert.False(Minigames.Fencer.activeSelf);
        CalberixSharedEvents.Teleport(GameData.ArenaRoom + "," + GameData.ArenaPortal);
        var area = AreaController.Instance;
        Assert.True(Engine.RunUntil(() => area.CurrPrefab != null && area.CurrPrefab.name == GameData.ArenaRoom && Game.InControl(), 3000));
        var leader = area.CurrPlayer;
        Assert.True(Minigames.Fencer.activeSelf);
        Input.Press(KeyCode.UpArrow);
        Assert.True(Engine.RunUntil(() => !Game.InControl(), 600), "the challenger not met");
        Input.Release(KeyCode.UpArrow);
        Assert.True(Engine.RunUntil(() => Minigames.FencingArea.MinigameBattle.activeSelf, 600));
        var duel = Minigames.Fencing;
        Assert.False(Minigames.Fencer.activeSelf);
        Assert.False(leader.activeSelf);
        Assert.False(duel.transform.Find("Canvas/Score").gameObject.activeSelf);
        return duel;
    }

    [Fact]
    public void FencingChallengerBeatenPaysHisGoldAndStaysDown()
    {
        var duel = Challenge();
        for (int i = 0; i < 3; i++)
            Answer(duel, true);
        Assert.Equal("Finish", Phase(duel));
        Assert.Equal(GameData.NewGameCash, PartyManager.Instance.Inventory.Gold);

        // The gold comes once the note is answered and the world has faded back.
        ConfirmPopUp();
        Assert.True(Engine.RunUntil(Game.InControl, 600));
        Assert.False(duel.gameObject.activeSelf);
        Assert.Equal(GameData.NewGameCash + 50, PartyManager.Instance.Inventory.Gold);
        Assert.True(Minigames.Fencer.activeSelf);
        Assert.Equal(2, Minigames.Fencer.GetComponent<Animator>().GetInteger("State"));
        Assert.False(Minigames.Fencer.GetComponent<FencingTrigger>().ActivateTrigger);
        Assert.Empty(scores);
    }

    [Fact]
    public void FencingChallengerWinsTurnsLeftUnansweredAndTheLostDuelIsGameOver()
    {
        // The camera that speech balloons follow (the kept game status names none in the host).
        GlobalGameStatus.Instance.MainCamera = AreaController.Instance.CurrRoom.cameras[0].GetComponent<Camera>();
        var duel = Challenge();
        var player = Fencer(duel, true);
        for (int turn = 1; turn <= 5; turn++)
        {
            // Halfway through the turn he shouts a clue; at its end the player is given the move that loses.
            Assert.True(Engine.RunUntil(() => Phase(duel) == "Preparation", 600));
            int move = Game.Get<int>(duel, "enemyAttack");
            Assert.True(Engine.RunUntil(() => Shouted(GameData.FencingMoves[move] + "_Clue"), 600));
            Assert.Equal("Preparation", Phase(duel));
            Assert.True(Engine.RunUntil(() => Phase(duel) != "Preparation", 600));
            Assert.Contains(move, player.SkillAttribute[Game.Get<int>(duel, "playerAttack")].skillWeaknessID);
            Assert.True(Engine.RunUntil(() => Phase(duel) != "Battle", 600));
            Assert.Equal(100 - 20 * turn, player.Hp);
        }
        Assert.Equal("Finish", Phase(duel));
        Assert.True(duel.transform.Find("Canvas/GameOver/GameOverText").gameObject.activeSelf);
        Assert.True(Game.RunUntilScene(TitleScene.Name, 900));
        Assert.Empty(scores);
    }

    // ---- the monster arena ----

    static BEU_Player Brawler(BEU_Manager arena)
    {
        return arena.GetComponentInChildren<BEU_Player>();
    }

    static List<BEU_Enemy> Monsters(BEU_Manager arena)
    {
        return arena._EnemyOnField;
    }

    static int Score(BEU_Manager arena)
    {
        return Game.Get<int>(arena, "Points");
    }

    /// <summary>
    /// The brawler turned to the monster with the arrows, as the keyboard player does, and his slash (Attack, the space
    /// bar, pressed and let go): the swing brings the sword's hit box down on the monster.
    /// </summary>
    static void Slash(BEU_Manager arena, BEU_Enemy monster)
    {
        for (var face = MinigamePlayer.Face(Brawler(arena), monster.transform); face.MoveNext(); )
            Engine.Step(1);
        Minigames.Tap(KeyCode.Space);
        Engine.RunSeconds(BrawlerClips.SwingLength);
    }

    /// <summary>Waits for a monster to come within reach of the brawler.</summary>
    static BEU_Enemy Closest(BEU_Manager arena)
    {
        BEU_Enemy near = null;
        Assert.True(Engine.RunUntil(() =>
        {
            near = Monsters(arena).Find(m => (m.transform.position - Brawler(arena).transform.position).magnitude < 2.5f);
            return near != null;
        }, 1200));
        return near;
    }

    /// <summary>Slashes the monster within reach till it falls; the points its kill queued.</summary>
    static int Kill(BEU_Manager arena)
    {
        var monster = Closest(arena);
        int pending = Game.Get<int>(arena, "PointsAddition") + Score(arena);
        while (!monster.Dead)
            Slash(arena, monster);
        return Game.Get<int>(arena, "PointsAddition") + Score(arena) - pending;
    }

    [Fact]
    public void MonsterArenaScoresTheKillsAndEndsWhenTheMonstersFellTheBrawler_PlayedAgainItStartsAfresh()
    {
        Minigames.Play(MiniGameType.BattleArena);
        var arena = Minigames.Arena;
        Assert.True(arena.gameObject.activeSelf);
        Assert.False(AreaController.Instance.CurrPlayer.activeSelf);
        Assert.True(Engine.RunUntil(() => Monsters(arena).Count == 3, 300));
        Assert.All(Monsters(arena), m => Assert.Equal("Slime(Clone)", m.name));

        // The monsters close in; one slash fells a slime, and its points count up after a moment.
        var slime = Closest(arena);
        Slash(arena, slime);
        Assert.True(slime.Dead);
        Assert.Equal(2, Monsters(arena).Count);
        Engine.RunSeconds(2f);
        Assert.Equal(10, Score(arena));
        Assert.Equal("10", arena.ScoreNumber.text);

        // Left standing, the brawler falls; the run ends a while later with its score.
        Assert.True(Engine.RunUntil(() => Brawler(arena).Dead, 60 * 60));
        Assert.Empty(scores);
        Engine.RunSeconds(4.6f);
        var end = Assert.Single(scores);
        Assert.Equal(MiniGameType.BattleArena, end.type);
        Assert.Equal(10, end.score);
        BackInTheWorld(arena.gameObject, end.score);

        // Played again, the run starts afresh from the pools.
        Minigames.Play(MiniGameType.BattleArena);
        Assert.True(arena.gameObject.activeSelf);
        var brawler = Brawler(arena);
        Assert.False(brawler.Dead);
        Assert.Equal(MonsterArena.PlayerHealth, brawler.Health);
        Assert.Equal(0, arena.Wave);
        Assert.True(Engine.RunUntil(() => Monsters(arena).Count == 3, 300));
        Assert.All(Monsters(arena), m => Assert.Equal(m.MaxHealth, m.Health));
        Engine.Step(1);
        Assert.Equal("0", arena.ScoreNumber.text);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BEU_Player>());
    }

    [Fact]
    public void MonsterArenaKillStreaksRaiseTheMultiplierTillTheyLapseAndClearedWavesBringBiggerOnes()
    {
        Minigames.Play(MiniGameType.BattleArena);
        var arena = Minigames.Arena;
        Assert.True(Engine.RunUntil(() => Monsters(arena).Count == 3, 300));

        // The first wave's three slimes, then the second wave of four.
        for (int i = 0; i < 3; i++)
            Kill(arena);
        Assert.True(Engine.RunUntil(() => Monsters(arena).Count > 0, 120));
        Assert.Equal(1, arena.Wave);
        Assert.Equal("2", arena.WaveCounter.text);
        Kill(arena);
        Assert.Equal("1x", arena.ComboMultipler.text);
        Kill(arena);
        Engine.Step(1);
        Assert.Equal("5", arena.ComboCounter.text);
        Assert.Equal("1.25x", arena.ComboMultipler.text);

        // The sixth kill in the streak scores a quarter more; a pause longer than the combo's time ends the streak.
        var next = Closest(arena);
        int points = next.Points;
        Assert.Equal((int)(points * 1.25f), Kill(arena));
        Engine.RunSeconds(MonsterArena.ComboSeconds + 0.1f);
        Assert.Equal("1x", arena.ComboMultipler.text);
        Assert.Equal("0", arena.ComboCounter.text);
    }

    [Fact]
    public void MonsterArenaGolemShrugsOffSlashesAndTakesChargedBlowsByTheirHold()
    {
        // The arena's forced spawn: one golem at a time.
        Minigames.Arena.Force = 2;
        Minigames.Play(MiniGameType.BattleArena);
        var arena = Minigames.Arena;
        var golem = Closest(arena);
        Assert.True(golem.ChargeOnly);
        var brawler = Brawler(arena);

        Slash(arena, golem);
        Assert.Equal(golem.MaxHealth, golem.Health);
        Assert.Equal(MonsterArena.MaxAP - 1, brawler.AP, 1);

        // Held 2.5 s (of the 5 that give the full blow), the charge drains 2 AP a second and its swing deals half the damage.
        Engine.RunSeconds(3f);
        Assert.Equal(MonsterArena.MaxAP, brawler.AP);
        Input.Press(KeyCode.Space);
        Engine.RunSeconds(2.5f);
        Assert.InRange(brawler.AP, 4.9f, 5.1f);
        Input.Release(KeyCode.Space);
        Engine.RunSeconds(BrawlerClips.SwingLength);
        Assert.InRange(golem.Health, golem.MaxHealth - MonsterArena.ChargeDamage / 2, golem.MaxHealth - MonsterArena.ChargeDamage / 2 + 1);
    }

    [Fact]
    public void MonsterArenaTrapsHurtStunAndDrainTheBrawlerOnceEach()
    {
        Minigames.Play(MiniGameType.BattleArena);
        var arena = Minigames.Arena;
        Engine.Step(2);
        var brawler = Brawler(arena);

        // Each trap is laid under him: the physics step sends its enter.
        arena.CreateTrap(brawler.transform.position, (int)BEU_Trap.TrapType.DMG);
        Engine.Step(2);
        var spikes = arena._TrapOnField[arena._TrapOnField.Count - 1];
        Assert.Equal(MonsterArena.PlayerHealth - 10, brawler.Health);
        Assert.True(spikes.Trigger.activeSelf);
        Engine.RunSeconds(2.1f);
        Assert.False(spikes.gameObject.activeSelf);
        Assert.DoesNotContain(spikes, arena._TrapOnField);

        // A stun trap holds the brawler for its 2 s, with its effect over him; walking works again after.
        arena.CreateTrap(brawler.transform.position, (int)BEU_Trap.TrapType.Stun);
        Engine.Step(1);
        Assert.NotNull(brawler.GetComponentInChildren<BEU_RemoveStatusEffect>());
        var start = brawler.transform.position;
        Input.Press(KeyCode.UpArrow);
        Engine.RunSeconds(1.5f);
        Assert.Equal(start, brawler.transform.position);
        Engine.RunSeconds(1f);
        Input.Release(KeyCode.UpArrow);
        Assert.NotEqual(start, brawler.transform.position);
        Assert.Null(brawler.GetComponentInChildren<BEU_RemoveStatusEffect>());

        // A dark trap empties his AP for its 3 s.
        arena.CreateTrap(brawler.transform.position, (int)BEU_Trap.TrapType.APRemove);
        Engine.Step(1);
        Engine.RunSeconds(1f);
        Assert.Equal(0f, brawler.AP);
        Engine.RunSeconds(3f);
        Assert.True(brawler.AP > 0f);
    }

    [Fact]
    public void MonsterArenaPowerUpComesEveryThirtySecondsAndWorksOnTouch()
    {
        // One slime at a time, so that the brawler lasts.
        Minigames.Arena.Force = 0;
        Minigames.Play(MiniGameType.BattleArena);
        var arena = Minigames.Arena;
        Engine.RunSeconds(29.5f);
        Assert.Null(arena.PowerUpHierarchy.GetComponentInChildren<BEU_PowerUp>());
        Engine.RunSeconds(1f);
        var power = arena.PowerUpHierarchy.GetComponentInChildren<BEU_PowerUp>();
        Assert.NotNull(power);

        var brawler = Brawler(arena);
        int health = brawler.Health, points = Score(arena) + Game.Get<int>(arena, "PointsAddition");
        brawler.AP = 0;
        brawler.transform.position = power.transform.position;
        Engine.Step(1);
        Assert.False(power.gameObject.activeSelf);
        switch (power.Type)
        {
            case BEU_PowerUp.ItemType.HP: Assert.Equal(Mathf.Min(health + power.Value, MonsterArena.PlayerHealth), brawler.Health); break;
            case BEU_PowerUp.ItemType.AP: Assert.InRange(brawler.AP, power.Value, power.Value + 0.1f); break;
            case BEU_PowerUp.ItemType.UAP: Assert.InRange(brawler.InfAPTimer, power.Value - 0.1f, power.Value); break;
            case BEU_PowerUp.ItemType.Timer: Assert.InRange(Game.Get<float>(arena, "_Timer"), 120f - 31f + power.Value, 120f - 30f + power.Value); break;
            case BEU_PowerUp.ItemType.Score: Assert.Equal(points + power.Value, Score(arena) + Game.Get<int>(arena, "PointsAddition")); break;
        }
    }
}
