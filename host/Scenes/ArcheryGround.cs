// The knife-throwing ground (MiniGameType.KniveThrowing) as its prefab holds it: ArcheryGame with its
// ArcheryUIController on one root, the player's models, four target spots with their hit marks and pillars, the
// dagger, two cameras, and the canvas with the health bar, score, combo, clock and the timed combo bar. The root is
// built inactive: the minigame menu shows it (SetActive) to start a round, and ArcheryGame ends the round with
// CloseMiniGameScoreEvent. Art is blank; the targets are plain data (one foe a turn among three by-standers).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ArcheryGround
{
    /// <summary>How long the combo bar runs before it ends the turn (its clip's length).</summary>
    public const float ComboBarSeconds = 3f;

    /// <summary>The target templates: three foes (the noble on a gold pillar) and three by-standers that cost HP when hit.</summary>
    public static List<ArcheryTargetStatus> Targets()
    {
        return new List<ArcheryTargetStatus>
        {
            Target("Bandit", ArcheryTargetType.Easy, 1, 10, 0),
            Target("Mercenary", ArcheryTargetType.Medium, 2, 20, 0),
            Target("Noble", ArcheryTargetType.Prostege, 3, 30, 0),
            Target("Villager", ArcheryTargetType.NPC, 1, 0, -20),
            Target("Merchant", ArcheryTargetType.NPC, 1, 0, -20),
            Target("Companion", ArcheryTargetType.Player, 1, 0, -20),
        };
    }

    public static ArcheryTargetStatus Target(string name, ArcheryTargetType type, int hp, int point, int dis)
    {
        // The class has only a copy constructor; the template is filled as the serializer fills it.
        var t = (ArcheryTargetStatus)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ArcheryTargetStatus));
        t.name = name; t.type = type; t.HP = hp; t.point = point; t.Dis = dis;
        return t;
    }

    /// <summary>A power-up that a turn may roll (a roll of 0..249 within [min, max) applies it).</summary>
    public static PowerUpStatus PowerUp(string title, int hp, int point, int time, int min, int max)
    {
        var p = (PowerUpStatus)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(PowerUpStatus));
        p.Title = title; p.HP = hp; p.Point = point; p.Time = time; p.MinChance = min; p.MaxChance = max;
        return p;
    }

    public static GameObject Build(Transform parent)
    {
        var root = new GameObject("ArcheryGame");
        root.SetActive(false);
        root.transform.SetParent(parent, false);
        var game = root.AddComponent<ArcheryGame>();
        var ui = root.AddComponent<ArcheryUIController>();

        // The player's model for each model set of the leader (0 to 3).
        var models = new List<Animator>();
        for (int i = 0; i < 4; i++)
            models.Add(Game.Add<Animator>(root, "PlayerModel" + i));
        Game.Set(game, "CharacterAnimations", models);

        // The target row: four spots (left, down, right, up) on the ground, their anchors and hit marks.
        var target = Game.Add<Animator>(root, "Target");
        game.targetAnim = target;
        var areas = new List<GameObject>();
        var anchors = new List<GameObject>();
        var marks = new List<GameObject>();
        var sprites = new List<SpriteRenderer>();
        var pillars = new List<MeshRenderer>();
        var plains = new List<Transform>();
        for (int i = 0; i < 4; i++)
        {
            var anchor = new GameObject("Anchor" + i);
            anchor.transform.SetParent(target.transform, false);
            anchor.transform.localPosition = new Vector3(-6 + 4 * i, 0, 10);
            anchors.Add(anchor);
            var area = new GameObject("Area" + i);
            area.transform.SetParent(target.transform, false);
            area.transform.localPosition = anchor.transform.localPosition;
            areas.Add(area);
            plains.Add(area.transform);
            var mark = new GameObject("HitMark" + i);
            mark.transform.SetParent(area.transform, false);
            mark.SetActive(false);
            marks.Add(mark);
            sprites.Add(Game.Add<SpriteRenderer>(area, "Face"));
            pillars.Add(Game.Add<MeshRenderer>(area, "Pillar"));
        }
        Game.Set(game, "Areas", areas);
        Game.Set(game, "AreaRandom", anchors);
        Game.Set(game, "HitMarks", marks);
        Game.Set(game, "Targets", Targets());
        Game.Set(game, "MaxTargetOnField", 4);
        Game.Set(game, "APowerup", new List<PowerUpStatus>
        {
            PowerUp("HP", 20, 0, 0, 0, 100), PowerUp("Points", 0, 50, 0, 100, 200), PowerUp("Time", 0, 0, 10, 200, 250),
        });

        var breaker = Game.Add<Break>(root, "Break");
        Game.Set(breaker, "targetPlain", plains);
        Game.Set(breaker, "brokenStone", Engine.MakePrefab(new GameObject("BrokenStone")));
        Game.Set(game, "breakscript", breaker);

        // The dagger flies from the hand to the spot hit; the one in the hand shows while none flies.
        var hand = new GameObject("Hand");
        hand.transform.SetParent(root.transform, false);
        var dagger = Game.Add<DaggerController>(root, "Dagger");
        dagger.gameObject.SetActive(false);
        Game.Set(dagger, "currPosition", hand.transform);
        Game.Set(dagger, "speed", 60f);
        Game.Set(game, "dagger", dagger.gameObject);
        Game.Set(game, "_testdagger", dagger);
        var inHand = new GameObject("DaggerInHand");
        inHand.transform.SetParent(hand.transform, false);
        Game.Set(game, "daggerFin", inHand);

        var slash = Game.Add<ArcheryKillSelf>(root, "SlashParticle");
        Game.Set(slash, "TimeKilled", 0.5f);
        slash.gameObject.SetActive(false);
        Game.Set(game, "SlashParticle", slash.gameObject);
        Game.Set(game, "chargeParticle", Game.Add<ParticleSystem>(hand, "Charge"));
        Game.Set(game, "chargeParticle2", Game.Add<ParticleSystem>(hand, "ChargeFull"));
        var popup = new GameObject("PopupPoint");
        popup.transform.SetParent(root.transform, false);
        popup.SetActive(false);
        Game.Set(game, "PopupPoint", popup);
        Game.Set(game, "PopupPointText", popup.AddComponent<TextMesh>());

        // The game camera (shaken on hits) and the one that shows the end.
        var gameCamera = Game.Add<Camera>(root, "GameCamera");
        gameCamera.gameObject.AddComponent<Animator>();
        var endCamera = Game.Add<Camera>(root, "EndCamera");
        endCamera.gameObject.SetActive(false);
        Game.Set(game, "cameras", new List<Camera> { gameCamera, endCamera });
        Game.Set(game, "cameraAnim", gameCamera.GetComponent<Animator>());

        // The HP pop-up over the player.
        var hpPopup = Game.Add<TextMesh>(root, "HPPopup");
        Game.Set(hpPopup.gameObject.AddComponent<ArcheryKillSelf>(), "TimeKilled", 1f);
        hpPopup.gameObject.SetActive(false);

        // The canvas, shown once the round starts.
        var canvas = Game.UI("Canvas", root.transform);
        canvas.AddComponent<Canvas>();
        canvas.SetActive(false);
        Game.Set(game, "Canvases", new List<GameObject> { canvas });
        game.CharacterImage = Game.UI("Portrait", canvas.transform).AddComponent<Image>();
        var startBoard = Game.UI("Start", canvas.transform);
        startBoard.SetActive(false);
        Game.Set(game, "startgame", startBoard);
        var endBoard = Game.UI("GameOver", root.transform);
        endBoard.SetActive(false);
        Game.Set(game, "gameover", endBoard);

        var bar = Game.UI("ComboBar", canvas.transform);
        bar.AddComponent<Image>();
        var barAnim = bar.AddComponent<Animator>();
        bar.AddComponent<ArcheryOnTimeEnd>();
        bar.AddComponent<StateClips>()
            .Add("ComboBar", ComboBarSeconds, null, "ComboBarEnd")
            .Add("ComboBarEnd", 0.1f, "OnTimeEndArcheryBar");
        Game.Set(game, "BarAnim", barAnim);
        var charge = Game.UI("ChargeBar", canvas.transform);
        charge.AddComponent<Image>();
        charge.SetActive(false);
        Game.Set(game, "ChargeBar", charge);

        var health = Game.UI("Health", canvas.transform).AddComponent<Image>();
        health.fillAmount = 1f;
        var combo = Game.UI("Combo", canvas.transform);
        combo.SetActive(false);
        var power = Game.Label("PowerUp", canvas.transform);
        var rise = power.gameObject.AddComponent<ArcheryTweenAnim>();
        Game.Set(rise, "obj", power.gameObject);
        Game.Set(rise, "IdNum", 2);
        power.gameObject.SetActive(false);
        Game.Set(ui, "Targets", sprites);
        Game.Set(ui, "p_HealthBar", health);
        var points = Game.Label("Points", canvas.transform, "0");
        var counter = points.gameObject.AddComponent<ScoreCounterUI>();
        var added = Game.UI("Added", points.transform);
        Game.Label("Text", added.transform);
        Game.Set(counter, "AddScoreRoot", added);
        Game.Set(counter, "scoreText", points);
        Game.Set(ui, "p_PointText", points);
        Game.Set(ui, "p_ComboCountText", Game.Label("ComboCount", combo.transform));
        Game.Set(ui, "comboCountText", Game.Label("ComboCountShadow", combo.transform));
        Game.Set(ui, "minutesText", Game.Label("Minutes", canvas.transform));
        Game.Set(ui, "secondsText", Game.Label("Seconds", canvas.transform));
        Game.Set(ui, "combo", combo);
        Game.Set(ui, "comboText", Game.Label("ComboLabel", combo.transform));
        Game.Set(ui, "comboBar", bar.GetComponent<Image>());
        Game.Set(ui, "comboMultiplier", Game.Label("Multiplier", combo.transform));
        Game.Set(ui, "hpPopuptext", hpPopup);
        Game.Set(ui, "hpPopup", hpPopup.gameObject);
        Game.Set(ui, "playerTarget", models[0].gameObject);
        Game.Set(ui, "powerupPopup", power);
        Game.Set(ui, "PillarMeshRenderers", pillars);
        Game.Set(ui, "PillarMats", new List<Material> { new Material((Shader)null) { name = "Pillar" }, new Material((Shader)null) { name = "PillarGold" } });
        Game.Set(ui, "BarAnim", barAnim);
        game.SoundOn = true;
        return root;
    }
}
