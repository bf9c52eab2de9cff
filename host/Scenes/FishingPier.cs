// The fishing pier (MiniGameType.Fishing) as its prefab holds it: FishingGame with its FishingUIController on one root,
// the player's models with their rods and the line, the four fish, the mash meter, the timed bar with the moving
// marker (MoveBar) over its four zones (Poor, Good, Great, Perfect: 2D trigger colliders named by their zone), the four
// button prompts (their arrows' pictures), and the canvas with the score, combo, chances and the fish's HP. The root is built inactive: the
// minigame menu shows it to start, and FishingGame ends with CloseMiniGameScoreEvent. Art is blank; the fish and the
// zones are plain data.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public static class FishingPier
{
    /// <summary>How long the timed bar runs before it ends as a miss (its clip's length).</summary>
    public const float BarSeconds = 2f;
    public static readonly string[] Zones = { "Poor", "Good", "Great", "Perfect" };
    /// <summary>The zones' widths, each centred on the bar (from -300 to 300): the whole bar, then narrower ones.</summary>
    public static readonly float[] ZoneWidths = { 600f, 300f, 150f, 50f };

    public static Fish Fish(FishType type, int hp, int point, int poorChances)
    {
        var f = (Fish)RuntimeHelpers.GetUninitializedObject(typeof(Fish));
        f.TypeFish = type; f.HP = hp; f.Point = point; f.PoorChances = poorChances; f.FixHP = hp;
        return f;
    }

    public static FishingArea Zone(AreaType type, int damage, int point, int poorDamage)
    {
        var a = (FishingArea)RuntimeHelpers.GetUninitializedObject(typeof(FishingArea));
        a.TypeArea = type; a.Damage = damage; a.Point = point; a.PoorDamage = poorDamage;
        return a;
    }

    public static GameObject Build(Transform parent)
    {
        var root = new GameObject("FishingGame");
        root.SetActive(false);
        root.transform.SetParent(parent, false);
        var game = root.AddComponent<FishingGame>();
        var ui = root.AddComponent<FishingUIController>();
        game.SoundOn = true;
        game.Fishes = new List<Fish>
        {
            Fish(FishType.Small, 3, 50, 3), Fish(FishType.Medium, 5, 100, 3),
            Fish(FishType.Large, 8, 200, 3), Fish(FishType.Legendary, 12, 500, 3),
        };

        // The player's model for each model set of the leader (0 to 3), each with its rod's tip for the line.
        var rods = new List<Transform>();
        game.CharacterAnimations = new List<Animator>();
        for (int i = 0; i < 4; i++)
        {
            var model = Game.Add<Animator>(root, "PlayerModel" + i);
            game.CharacterAnimations.Add(model);
            var tip = new GameObject("RodTip");
            tip.transform.SetParent(model.transform, false);
            rods.Add(tip.transform);
        }

        // The fish in the water (one shows when hooked), each with the spot the line ends at.
        var water = new GameObject("Water");
        water.transform.SetParent(root.transform, false);
        var fishMove = water.AddComponent<Fishing_FishMove>();
        Game.Set(fishMove, "EndposX", new List<float> { -1f, 1f });
        var mouths = new List<Transform>();
        game.FishAnims = new List<Animator>();
        foreach (FishType type in new[] { FishType.Small, FishType.Medium, FishType.Large, FishType.Legendary })
        {
            var fish = Game.Add<Animator>(water, type + "Fish");
            fish.gameObject.SetActive(false);
            game.FishAnims.Add(fish);
            var mouth = new GameObject("Mouth");
            mouth.transform.SetParent(fish.transform, false);
            mouths.Add(mouth.transform);
        }

        var line = Game.Add<LineFishing>(root, "Line");
        line.gameObject.SetActive(false);
        Game.Set(line, "Line", line.gameObject.AddComponent<LineRenderer>());
        Game.Set(line, "RodEdges", rods);
        Game.Set(line, "LastEdges", mouths);
        var hook = new GameObject("Hook");
        hook.transform.SetParent(line.transform, false);
        Game.Set(line, "To", hook.transform);
        Game.Set(game, "Line", line.gameObject);

        var cameraObject = Game.Add<Camera>(root, "FishingCamera");
        game.MainCameraFishing = cameraObject.gameObject.AddComponent<Animator>();

        // The canvas.
        var canvas = Game.UI("Canvas", root.transform);
        canvas.AddComponent<Canvas>();
        game.CanvasAnims = canvas.AddComponent<Animator>();
        var start = Game.UI("StartBoard", canvas.transform);
        start.SetActive(false);
        Game.Set(game, "StartBoard", start);
        var info = Game.UI("FishInfo", canvas.transform);
        game.InfoFishAnim = info.AddComponent<Animator>();

        // The mash meter, shown while casting.
        var mash = Game.UI("MashingBar", canvas.transform);
        mash.SetActive(false);
        var mashButton = mash.AddComponent<FishingMashBtn>();
        Game.Set(mashButton, "MashBar", Game.UI("Fill", mash.transform).AddComponent<Image>());
        Game.Set(mashButton, "TimerImage", Game.UI("Timer", mash.transform).AddComponent<Image>());
        Game.Set(mashButton, "ValueTick", 0.2f);
        Game.Set(game, "MashingBar", mash);

        // The timed bar: its run (FishingBarTimed) ends as a miss; the marker sweeps over the zones.
        var turnBar = Game.UI("TurnBar", canvas.transform);
        turnBar.SetActive(false);
        Game.Set(game, "TurnBar", turnBar);
        game.BarAnim = turnBar.AddComponent<Animator>();
        turnBar.AddComponent<FishingBarEvent>();
        turnBar.AddComponent<StateClips>()
            .Add("FishingBarTimed", BarSeconds, null, "FishingComboBarEnd")
            .Add("FishingComboBarEnd", 0.1f, "OnBarEnd");
        var zones = Game.UI("Zones", turnBar.transform);
        Game.Set(game, "HitBar", zones.GetComponent<RectTransform>());
        for (int i = 0; i < Zones.Length; i++)
        {
            var zone = Game.UI(Zones[i], zones.transform);
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            ((RectTransform)zone.transform).sizeDelta = new Vector2(ZoneWidths[i], 20f);
        }
        var first = Game.UI("First", turnBar.transform);
        first.transform.localPosition = new Vector3(-300, 0, 0);
        var last = Game.UI("Last", turnBar.transform);
        last.transform.localPosition = new Vector3(300, 0, 0);
        Game.Set(game, "first", first.GetComponent<RectTransform>());
        Game.Set(game, "last", last.GetComponent<RectTransform>());
        var marker = Game.UI("Marker", turnBar.transform);
        marker.SetActive(false);
        marker.AddComponent<BoxCollider2D>();
        marker.AddComponent<BarContacts>().Zones = zones.transform;
        var moveBar = marker.AddComponent<MoveBar>();
        Game.Set(moveBar, "xfirst", first);
        Game.Set(moveBar, "xlast", last);
        moveBar.areaResult = new List<FishingArea>
        {
            Zone(AreaType.Poor, 0, 0, 1), Zone(AreaType.Good, 1, 10, 0), Zone(AreaType.Great, 2, 20, 0), Zone(AreaType.Perfect, 3, 30, 0),
        };
        Game.Set(game, "moveBarScript", moveBar);

        // The four button prompts (up, down, left, right) on the timed bar, each its arrow's picture; one shows a turn.
        var buttons = Game.UI("Buttons", turnBar.transform);
        Game.Set(game, "ButtonObjs", buttons);
        game.Buttons = new List<GameObject>();
        foreach (string name in new[] { "Up", "Down", "Left", "Right" })
        {
            var button = Game.UI(name, buttons.transform);
            button.AddComponent<Animator>();
            button.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(1, 1) { name = name + "Arrow" }, new Rect(0, 0, 1, 1), Vector2.zero);
            button.SetActive(false);
            game.Buttons.Add(button);
        }

        // The status.
        var points = Game.Label("Points", canvas.transform, "0");
        var counter = points.gameObject.AddComponent<ScoreCounterUI>();
        var added = Game.UI("Added", points.transform);
        Game.Label("Text", added.transform);
        Game.Set(counter, "AddScoreRoot", added);
        Game.Set(counter, "scoreText", points);
        Game.Set(ui, "p_PointText", points);
        var combo = Game.UI("Combo", canvas.transform);
        Game.Label("Label", combo.transform);
        Game.Label("Count", combo.transform);
        combo.SetActive(false);
        Game.Set(ui, "p_ComboCount", combo);
        Game.Set(ui, "minutesText", Game.Label("Minutes", canvas.transform));
        Game.Set(ui, "secondsText", Game.Label("Seconds", canvas.transform));
        Game.Set(ui, "FishHP", Game.UI("FishHP", canvas.transform).AddComponent<Image>());
        Game.Set(ui, "FishNamePreResultText", Game.Label("FishName", canvas.transform));
        Game.Set(ui, "ChancesText", Game.Label("Chances", canvas.transform));
        var mark = Game.UI("HitMark", canvas.transform).AddComponent<Image>();
        mark.gameObject.SetActive(false);
        Game.Set(ui, "PopupHitMark", mark);
        var markSprites = new List<Sprite>();
        foreach (string zone in new[] { "Perfect", "Great", "Good", "Poor" })
            markSprites.Add(Sprite.Create(new Texture2D(1, 1) { name = zone }, new Rect(0, 0, 1, 1), Vector2.zero));
        Game.Set(ui, "HitMarks", markSprites);
        var infos = new List<GameObject>();
        foreach (FishType type in new[] { FishType.Small, FishType.Medium, FishType.Large, FishType.Legendary })
        {
            var fishInfo = Game.UI(type + "Info", info.transform);
            fishInfo.SetActive(false);
            infos.Add(fishInfo);
        }
        Game.Set(ui, "Info_Fishes", infos);
        return root;
    }
}
