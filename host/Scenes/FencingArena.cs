// Fencing as the world holds it: the fencing area (FencingSetupArea with its round controller for the endless
// mode) that makes the duel from its prefab (FencingController with the player's three models, the opponent's model,
// both fencers' bars, move buttons and names, the time bar, the round banner, the score, the clock, the game-over
// text and the duel's own screen fader), and a fencer in the world who challenges the party leader when bumped
// into (FencingTrigger, a roaming NPC) and who offers the endless mode when talked to, standing in the arena room at
// Ostia (RoomPerson: the host's rooms all lie at the origin, so a person of the scene is shown only in his room). The
// minigame menu starts the endless mode through its fencing event, in front of the NPC registered as "fencingnpc".
// Each model carries FencerClips, the engine's part of its animator.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class FencingArena
{
    /// <summary>The endless mode's clock (it shows the time; the run ends only when the player falls).</summary>
    public const int EndlessSeconds = 180;
    /// <summary>Where the challenger stands in the world (the arena room at Ostia).</summary>
    public static readonly Vector3 FencerPosition = new Vector3(0f, 0f, 6f);

    public static FencingSetupArea Build(Transform parent, out GameObject fencer)
    {
        var area = new GameObject("FencingArea");
        area.SetActive(false);
        area.transform.SetParent(parent, false);
        var setup = area.AddComponent<FencingSetupArea>();
        var round = area.AddComponent<FencingRoundController>();
        Game.Set(round, "TiersEnemies", new[]
        {
            new TierFencing { MinRound = 1, HitScoreMultiplier = 1f, EnemyParticipants = new[] { GameData.Fencer } },
            new TierFencing { MinRound = 3, HitScoreMultiplier = 2f, EnemyParticipants = new[] { GameData.Fencer } },
        });
        Game.Set(setup, "FencingRound", round);
        Game.Set(setup, "MinigamePrefab", Duel());

        fencer = Challenger();
        fencer.transform.SetParent(parent, false);
        fencer.transform.localPosition = FencerPosition;
        var here = area.AddComponent<RoomPerson>();
        here.Person = fencer;
        here.Room = GameData.ArenaRoom;
        setup.ListDisabledNPC = new List<GameObject> { fencer };
        area.SetActive(true);
        return setup;
    }

    /// <summary>The NPC who challenges the leader to a duel (not the endless mode) when they touch, and offers the endless mode when talked to.</summary>
    static GameObject Challenger()
    {
        var npc = new GameObject("Fencer");
        npc.SetActive(false);
        npc.AddComponent<Animator>();
        npc.AddComponent<Rigidbody>();
        npc.AddComponent<CapsuleCollider>();
        npc.AddComponent<NPCMovementController>();
        npc.AddComponent<RoamingNPC>();
        var trigger = npc.AddComponent<FencingTrigger>();
        trigger.npcID = GameData.Fencer;
        npc.AddComponent<FencingEnemyController>().enabled = false;
        // He talks too: his dialogue offers the endless mode (PlayMiniGame), his talk reach wider than his body.
        Story.Talks(npc, GameData.MinigameOffer + (int)MiniGameType.Fencing).size = 3f * Vector3.one;
        npc.SetActive(true);
        return npc;
    }

    /// <summary>The duel's prefab: FencingController and all it shows.</summary>
    static GameObject Duel()
    {
        var root = new GameObject("FencingMinigame");
        root.SetActive(false);
        var controller = root.AddComponent<FencingController>();
        var battler = new GameObject("Battler");
        battler.transform.SetParent(root.transform, false);
        Game.Set(controller, "_Battler", battler);

        var canvas = Game.UI("Canvas", root.transform);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);

        var player = Fencer("Player", battler.transform, canvas.transform, controller, new Vector3(-1.5f, 0, 0));
        var models = new GameObject[3];
        for (int i = 0; i < models.Length; i++)
            models[i] = Model("PlayerModel" + i, player.transform);
        Game.Set(controller, "_Player", player.gameObject);
        Game.Set(controller, "PlayerModels", models);
        Game.Set(controller, "PlayerPortrait", Game.UI("PlayerPortrait", canvas.transform).AddComponent<Image>());

        var enemy = Fencer("Enemy", battler.transform, canvas.transform, controller, new Vector3(1.5f, 0, 0));
        Game.Set(controller, "_Enemy", enemy.gameObject);
        Game.Set(controller, "EnemyModels", new[]
        {
            new EnemyModel { Name = GameData.Fencer, Model = Model(GameData.Fencer, enemy.transform) },
        });
        Game.Set(controller, "EnemyPortrait", Game.UI("EnemyPortrait", canvas.transform).AddComponent<Image>());
        var helper = new GameObject("DialogueHelper");
        helper.transform.SetParent(enemy.transform, false);
        Game.Set(controller, "EnemyDialogueHelper", helper);

        var timeBar = Game.UI("TimeBar", canvas.transform);
        timeBar.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 20);
        timeBar.AddComponent<Image>();
        Game.Set(controller, "TimeBar", timeBar);
        var roundRoot = Game.UI("Round", canvas.transform);
        Game.Set(controller, "RoundRoot", roundRoot.GetComponent<RectTransform>());
        Game.Set(controller, "RoundText", Game.Label("RoundNumber", roundRoot.transform));

        var score = Game.UI("Score", canvas.transform);
        var points = Game.Label("Points", score.transform, "0");
        var counter = points.gameObject.AddComponent<ScoreCounterUI>();
        var added = Game.UI("Added", points.transform);
        Game.Label("Text", added.transform);
        Game.Set(counter, "AddScoreRoot", added);
        Game.Set(counter, "scoreText", points);
        Game.Set(controller, "ScoreRoot", score);

        var timer = Game.UI("Clock", canvas.transform).AddComponent<CounterTime>();
        timer.TimeLimit = EndlessSeconds;
        Game.Set(timer, "MinuteText", Game.Label("Minutes", timer.transform));
        Game.Set(timer, "SecondText", Game.Label("Seconds", timer.transform));
        Game.Set(controller, "_Timer", timer);

        var gameOver = Game.UI("GameOver", canvas.transform).AddComponent<GameOverBar>();
        gameOver.GameOverText = Game.UI("GameOverText", gameOver.transform).AddComponent<Image>();
        Game.Set(controller, "GameOverBar", gameOver);
        var light = Game.Add<Light>(root, "UltimateLight");
        light.enabled = false;
        Game.Set(controller, "UltimateLight", light);
        Game.Set(controller, "UltimateDarkCover", Game.UI("UltimateDarkCover", canvas.transform));
        var faderImage = Game.UI("FencingScreenFader", canvas.transform).AddComponent<Image>();
        faderImage.color = Color.clear;
        controller.FencingScreenFader = faderImage.gameObject.AddComponent<ScreenFader>();
        return Engine.MakePrefab(root);
    }

    /// <summary>A fencer: its status with HP and AP bars, the three move buttons (and their highlights) and names.</summary>
    static FencingParticipantStatus Fencer(string name, Transform parent, Transform canvas, FencingController controller, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        var status = go.AddComponent<FencingParticipantStatus>();
        status.Controller = controller;
        var panel = Game.UI(name + "Panel", canvas);
        status.HpBar = Bar("HP", panel.transform);
        status.ApBar = Bar("AP", panel.transform);
        status.ListHighlightButton = new List<GameObject>();
        status.ListSkillText = new Text[GameData.FencingMoves.Length];
        for (int i = 0; i < GameData.FencingMoves.Length; i++)
        {
            var move = Game.UI("Move" + i, panel.transform);
            status.ListSkillText[i] = Game.Label("Name", move.transform);
            var highlight = Game.UI("Highlight", move.transform);
            highlight.SetActive(false);
            status.ListHighlightButton.Add(highlight);
        }
        return status;
    }

    static GameObject Bar(string name, Transform parent)
    {
        var bar = Game.UI(name, parent);
        bar.AddComponent<Image>();
        bar.AddComponent<BarScript>();
        return bar;
    }

    static GameObject Model(string name, Transform parent)
    {
        var model = new GameObject(name);
        model.transform.SetParent(parent, false);
        model.AddComponent<Animator>();
        model.AddComponent<FencingAnimEventConnector>();
        model.AddComponent<FencerClips>();
        return model;
    }
}

/// <summary>Shows a person of the world scene as the party enters his room, and keeps him hidden elsewhere.</summary>
public class RoomPerson : MonoBehaviour
{
    public GameObject Person;
    public string Room;
    private string _Shown;

    void LateUpdate()
    {
        var room = AreaController.Instance != null && AreaController.Instance.CurrPrefab != null ? AreaController.Instance.CurrPrefab.name : null;
        if (room != Room && Person.activeSelf)
            Person.SetActive(false);
        if (room != _Shown && room == Room)
            Person.SetActive(true);
        _Shown = room;
    }
}
