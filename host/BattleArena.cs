// The turn-based battle's assets as the game loads them: the arena prefab in the "battlearena" bundle (party and enemy
// planes, the BattleController with the AI, the timed-hit listener and the item controller, the camera rig, the
// input), the battle UI prefabs under Resources "Battle/BattleUI" (status panel with the health bars and timed hits,
// the command panel, the result screen with its level-up screen) and "Battle/Player Camera Position", the battle's
// pooled effects in the "particle" bundle, and the monsters' models in the "encounter" bundle. The world scene calls
// Register; the party's character models get their battle parts from Dress. The art is not here: every reference a
// prefab's script would hold that is not another part of the game is a plain object of its type (Fill).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Calberix.battle;
using Calberix.core;
using UnityEngine;
using UnityEngine.UI;

public static class BattleArena
{
    /// <summary>The battle's pooled effects (the particle bundle): markers, pop-ups and the test spells' effects.</summary>
    static readonly string[] Effects = { "CharacterCursor", "LightUp", "Casting", "FinnGuard" };

    /// <summary>
    /// The world scene's part: the arena of each battle area, the UI prefabs, the effects and the monsters' models where
    /// the game loads them, and the encounter handler that turns a monster's touch into a battle.
    /// </summary>
    public static void Register()
    {
        foreach (string arena in GameData.Arenas)
            Resources.Register("battlearena/" + arena, Game.Prefab(Arena(arena)));
        RegisterUi();
        foreach (string effect in Effects)
            Resources.Register("particle/" + effect, Engine.MakePrefab(new GameObject(effect)));
        Resources.Register("particle/Cursor", Pooled<CursorCharacter>("Cursor"));
        Resources.Register("particle/DamagePopUp", Pooled<BattleTextPopUpPro>("DamagePopUp"));
        Resources.Register("particle/HealthPopUp", Pooled<EncounterHealthBar>("HealthPopUp"));
        Resources.Register("particle/Bolt Melee", Pooled<BattleParticle>("Bolt Melee"));
        foreach (string stay in new[] { GameData.HealEffect, GameData.SkillEffect })
        {
            var effect = Pooled<BattleParticleStay>(stay);
            effect.GetComponent<BattleParticleStay>().TimeToDone = 0.5f;
            Resources.Register("particle/" + stay, effect);
        }
        foreach (string model in GameData.MonsterModels)
            Resources.Register("encounter/" + model, Monster(model));
        new GameObject("PlayerEncounterController").AddComponent<PlayerEncounterController>();
        WarBoard.Register();
        if (BattleDemo.PlayAtStart)
            new GameObject("BattleDemo").AddComponent<BattleDemo>();
    }

    // ---- the arena ----

    /// <summary>
    /// The arena prefab: party and enemy planes (x 0-2, y 0-1; row 1 the front), the controller with the AI, the
    /// timed-hit listener and the item controller, the camera rig and the input. Built inactive.
    /// </summary>
    static GameObject Arena(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        var battle = root.AddComponent<Battle>();

        var players = Child(root, "PlayerPlanes");
        var enemies = Child(root, "EnemyPlanes");
        for (int x = 0; x < 3; x++)
        {
            for (int y = 0; y < 2; y++)
            {
                var pp = Child(players, "P" + x + y).AddComponent<BattlePlane>();
                pp.planePos = new Vector2(x, y);
                pp.transform.position = new Vector3(x * 2 - 2, 0, -2 - (1 - y) * 2);
                var ep = Child(enemies, "E" + x + y).AddComponent<BattlePlane>();
                ep.planePos = new Vector2(x, y);
                ep.playerType = BattlePlane.PlayerType.Enemy;
                ep.transform.position = new Vector3(x * 2 - 2, 0, 2 + (1 - y) * 2);
            }
        }
        Game.Set(battle, "PlayerPlaneGroup", players);
        Game.Set(battle, "EnemyPlaneGroup", enemies);
        Game.Set(battle, "screenFader", Fader(root));

        var rig = Child(root, "CameraRig");
        rig.AddComponent<Animator>();
        rig.AddComponent<BattleClips>();
        var camObj = Child(rig, "BattleCamera");
        camObj.AddComponent<Camera>();
        camObj.AddComponent<CameraShaker>();
        camObj.AddComponent<CC_HueSaturationValue>();
        var second = Child(rig, "SecondCamera");
        second.AddComponent<Camera>();
        var fader = Fill(second.AddComponent<CameraSecondFader>());
        var secondController = Fill(second.AddComponent<BattleSecondCameraController>());
        var cam = camObj.AddComponent<BattleCameraController>();
        fader.PrimaryCamera = cam;
        fader.SecondaryCamera = secondController;
        Fill(camObj.AddComponent<ImageTargetTexture>()).Camera = camObj.GetComponent<Camera>();
        Fill(second.AddComponent<ImageTargetTexture>()).Camera = second.GetComponent<Camera>();
        cam._SecondCamera = second;
        cam.SkillCamera = Child(rig, "SkillCamera").transform;
        cam.SkillCamera.gameObject.AddComponent<CC_HueSaturationValue>();
        cam.MassiveCenter = Child(root, "MassiveCenter").transform;
        cam.NormalCenter = Child(root, "NormalCenter").transform;
        cam.NormalViews = new[] { Child(rig, "View0").transform, Child(rig, "View1").transform };
        cam.MassiveViews = cam.NormalViews;
        cam.Views = cam.NormalViews;
        cam._UICamera = Child(rig, "UICamera").AddComponent<Camera>();
        cam.LockedTimeHitPos = Child(rig, "TimedHitView").transform;
        rig.AddComponent<CameraEventListener>().batCam = cam;
        battle.BattleCameraController = cam;

        battle.BattleInputController = Child(root, "Input").AddComponent<BattleInput>();

        var control = Child(root, "Controller");
        control.AddComponent<BattleController>();
        control.AddComponent<BattleAICommand>();
        control.AddComponent<TimedHitListener>().battleCam = cam;
        control.AddComponent<ItemController>();
        return root;
    }

    // ---- the battle UI prefabs ----

    static void RegisterUi()
    {
        var status = new GameObject("StatusPanel");
        status.SetActive(false);
        var panel = status.AddComponent<StatusPanel>();
        panel.StatusBarGroup = Child(status, "StatusBarGroup");
        panel.ReserveBarGroup = Child(status, "ReserveBarGroup");
        panel.TimeHitGroup = Child(status, "TimeHitGroup");
        for (int i = 0; i < 4; i++)
        {
            Fill(Child(panel.StatusBarGroup, "Bar" + i).AddComponent<StatusBar>(), true);
            Fill(Child(panel.ReserveBarGroup, "Reserve" + i).AddComponent<StatusBar>(), true);
            var timedHit = Child(panel.TimeHitGroup, "TimedHit" + i);
            timedHit.AddComponent<Animator>();
            Fill(timedHit.AddComponent<TimedHitController>(), true);
        }
        panel.EncounterBar = Fill(Child(status, "EncounterBar").AddComponent<InfoBar>(), true);
        panel.FleeUI = Child(status, "FleeUI");
        Child(panel.FleeUI, "Failed").AddComponent<Image>();
        Child(panel.FleeUI, "Message").AddComponent<Text>();
        Fill(panel, true);
        Resources.Register("Battle/BattleUI/StatusPanel", Game.Prefab(status));

        // The command panel: the main panel and the up, right, down and left panels (its first five children, in the
        // order the game reads them), four slots each. Panel 1's commands (the ultimate, the attack, the enemy info) are
        // confirmed after the game switches the main panel off and are never opened as a panel: they sit on the command
        // panel itself, beside the five. The main panel holds its four directions and the ultimate's and info's corners.
        var command = new GameObject("CommandPanel");
        command.SetActive(false);
        command.AddComponent<CanvasGroup>();
        command.AddComponent<Animator>();
        var overlay = command.AddComponent<ButtonOverlay>();
        var panelObjects = new[] { "Main", "Up", "Right", "Down", "Left" }.Select(n => Child(command, n)).ToArray();
        for (int p = 0; p < 4; p++)
        {
            for (int slot = 0; slot < 4; slot++)
            {
                var b = Child(p == 1 ? command : panelObjects[p + 1], "Button" + p + slot);
                var cb = b.AddComponent<CommandButton>();
                cb.commandButtonData = new CommandData(p * 4 + slot, "0", (CommandPos)p, (CommandPos)slot);
                cb.image = Child(b, "Icon").AddComponent<Image>();
                Child(cb.image.gameObject, "AOE").AddComponent<Text>();
                cb.ButtonText = Child(b, "Label").AddComponent<Text>();
                b.AddComponent<Button>();
                Fill(cb);
            }
        }
        overlay.MainPanelButton = new MainPanelComponent[4];
        for (int i = 0; i < 4; i++)
        {
            var mb = Child(panelObjects[0], "Main" + i);
            overlay.MainPanelButton[i] = new MainPanelComponent { button = mb.AddComponent<Button>(), text = Child(mb, "Text").AddComponent<Text>() };
            Fill(mb.AddComponent<MainPanelDesc>()).Index = i;
        }
        foreach (int corner in new[] { 7, 8 })
        {
            var desc = Fill(Child(panelObjects[0], "Corner" + corner).AddComponent<TopCornerPanelDesc>());
            desc.Index = corner;
            desc.Description = corner == 8 ? "L_BInfoI" : null;
        }
        Fill(overlay);
        Resources.Register("Battle/BattleUI/CommandPanel", Game.Prefab(command));

        // Where the camera looks from when a party member chooses, per row and column.
        var seats = new GameObject("Player Camera Position");
        seats.AddComponent<BattleCameraPosition>().Rows = Enumerable.Range(0, 2).Select(y => new BattleCameraPosition.Row
        {
            ColoumnNormal = Enumerable.Range(0, 3).Select(x => new BattleCameraPosition.CameraPosition { Position = new Vector3(0, 2, -3), IsPositionLocal = true }).ToArray(),
            ColoumnMassive = Enumerable.Range(0, 3).Select(x => new BattleCameraPosition.CameraPosition { Position = new Vector3(0, 3, -5), IsPositionLocal = true }).ToArray()
        }).ToArray();
        Resources.Register("Battle/Player Camera Position", Engine.MakePrefab(seats));

        Resources.Register("Battle/BattleUI/ResultScreenNewUI", Game.Prefab(ResultScreen()));
    }

    /// <summary>
    /// The result screen: the gained experience and loot, a panel per party member counting its experience in, and
    /// the level-up screen where a member who gained a level spends its attribute points (a row per attribute,
    /// pushed left or right, confirmed with submit) before Next.
    /// </summary>
    static GameObject ResultScreen()
    {
        var result = new GameObject("ResultScreenNewUI");
        result.SetActive(false);
        var controller = Child(result, "Result").AddComponent<ResultScreenController>();
        controller.ScreenFade = Fader(result);
        controller.ResultPanel = Child(result, "Panel");
        controller.ExpText = Child(controller.ResultPanel, "Exp").AddComponent<Text>();
        controller.LootText = Child(controller.ResultPanel, "Loot").AddComponent<Text>();
        controller.BattlerExps = Enumerable.Range(0, 4).Select(i => Fill(Child(controller.ResultPanel, "Member" + i).AddComponent<ResultBattlerExp>())).ToArray();

        var levelUp = Child(result, "LevelUp");
        levelUp.SetActive(false);
        var screen = levelUp.AddComponent<LevelUpInResultController>();
        Game.Set(screen, "GroupCanvas", levelUp.AddComponent<CanvasGroup>());
        var levelUpPanel = Child(levelUp, "Panel");
        Game.Set(screen, "LevelUpPanel", levelUpPanel);
        Game.Set(screen, "TargetBattler", Fill(Child(levelUpPanel, "Member").AddComponent<ResultBattlerExp>()));
        var rows = new List<DistributeExp>();
        // A row per attribute, one under the other as the prefab lays them out; left and right try points on the row,
        // so the row moves the focus only up and down.
        for (int i = 0; i < WorldMenus.AttributeRows.Length; i++)
        {
            var row = Game.Button(WorldMenus.AttributeRows[i].ToString(), levelUpPanel.transform);
            row.transform.localPosition = new Vector3(0f, 200f - 50f * i, 0f);
            var distribute = row.gameObject.AddComponent<DistributeExp>();
            distribute.DistributeAtt = WorldMenus.AttributeRows[i];
            Game.Set(distribute, "AttribValueText", Game.Label("Value", row.transform));
            Game.Set(distribute, "AttribSimulatedValueText", Game.Label("Simulated", row.transform));
            rows.Add(distribute);
        }
        var simulator = Child(levelUpPanel, "Simulator").AddComponent<SimulateAttribUpController>();
        Game.Set(simulator, "DistributeExpObjs", rows);
        Game.Set(simulator, "RemainingAtpText", Game.Label("Remaining", levelUpPanel.transform));
        Game.Set(screen, "AttributeSimulator", simulator);
        Game.Set(screen, "CharPreviewer", Child(levelUp, "Preview").AddComponent<CharacterPreview>());
        // Next, under the rows: the member is done (the game asks first).
        var buttons = Child(levelUpPanel, "Buttons");
        buttons.transform.localPosition = new Vector3(0f, 200f - 50f * rows.Count, 0f);
        var next = Game.Button("Next", buttons.transform);
        PersistentCall.On(next, screen, "NextBattler");
        Game.Label("Label", next.transform, "Next");
        // The prefab's navigation is explicit: each row's up and down lead to its neighbours, the last row's down to Next,
        // so the arrows stay on the screen (the hidden command panel's buttons keep their places behind it).
        var order = rows.Select(r => r.GetComponent<Button>()).Append(next).ToArray();
        for (int i = 0; i < order.Length; i++)
        {
            order[i].navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = i > 0 ? order[i - 1] : null,
                selectOnDown = i < order.Length - 1 ? order[i + 1] : null
            };
        }
        controller.LevelUpController = screen;
        return result;
    }

    // ---- models ----

    /// <summary>
    /// A party member's model gets what the battle places and aims with: the anchors, a body mesh, an Animator whose
    /// clips' events BattleClips plays, and the BattleHelper.
    /// </summary>
    public static void Dress(GameObject character)
    {
        if (character.GetComponent<Animator>() == null)
            character.AddComponent<Animator>();
        character.AddComponent<BattleClips>();
        Child(character, "Body").AddComponent<SkinnedMeshRenderer>();
        Anchors(character);
        character.AddComponent<BattleHelper>();
    }

    /// <summary>A monster's model as the encounter bundle holds it: the Encounter script, its anchors, the camera's place for its info and animator.</summary>
    internal static GameObject Monster(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<Animator>();
        go.AddComponent<BattleClips>();
        go.AddComponent<Encounter>();
        Anchors(go);
        // Where the camera stands to show the monster's info: before it, turned to it.
        var view = Child(go, "Camera Info").transform;
        view.localPosition = new Vector3(0, 1.5f, 3);
        view.localEulerAngles = new Vector3(10, 180, 0);
        go.AddComponent<BattleHelper>().CameraInfoHelper = view;
        return Game.Prefab(go);
    }

    static void Anchors(GameObject go)
    {
        foreach (string anchor in new[] { "HLP_Hit_Area", "HLP_Hit_Range", "HLP_Focus_Camera", "HLP_Info" })
            Child(go, anchor).transform.localPosition = new Vector3(0, 1, 0);
    }

    static GameObject Pooled<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        Fill(go.AddComponent<T>());
        return Game.Prefab(go);
    }

    /// <summary>A full-screen image that fades the view in and out.</summary>
    static ScreenFader Fader(GameObject parent)
    {
        var go = Child(parent, "Fader");
        go.AddComponent<Image>();
        return Fill(go.AddComponent<ScreenFader>());
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // ---- the art's part ----

    /// <summary>
    /// Gives every empty reference of a prefab's script (a component, an object, an array) a plain one of its type
    /// under the script's object, as the prefab's art would. The game's own scripts are other parts of the prefab and
    /// are left to it, unless scripts is set.
    /// </summary>
    public static T Fill<T>(T component, bool scripts = false) where T : Component
    {
        FillObject(component, component.gameObject, scripts);
        return component;
    }

    static void FillObject(object target, GameObject host, bool scripts)
    {
        var fields = new List<FieldInfo>();
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
        {
            fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));
        }
        foreach (FieldInfo f in fields)
        {
            object value = f.GetValue(target);
            Type ft = f.FieldType;
            bool empty = value is UnityEngine.Object uo ? uo == null
                : value == null || value is Array a && a.Length == 0 || value is System.Collections.IList l && l.Count == 0;
            if (!empty)
            {
                // A plain serialized part of the script (a group of images, say) gets its references too.
                if (value != null && !(value is UnityEngine.Object) && ft.IsClass && ft != typeof(string) && !(value is System.Collections.IEnumerable)
                    && ft.Assembly != typeof(GameObject).Assembly && !typeof(Delegate).IsAssignableFrom(ft))
                {
                    FillObject(value, host, false);
                }
                continue;
            }
            if (ft == typeof(GameObject))
                f.SetValue(target, Child(host, f.Name));
            else if (ft == typeof(Transform))
                f.SetValue(target, Child(host, f.Name).transform);
            else if (ft == typeof(RectTransform))
                f.SetValue(target, Child(host, f.Name).AddComponent<RectTransform>());
            else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && (scripts || ft.Assembly != typeof(Battle).Assembly))
            {
                GameObject go = Child(host, f.Name);
                if (ft == typeof(BuffBar))
                    go.AddComponent<CanvasGroup>();
                Component c = go.AddComponent(ft);
                f.SetValue(target, c);
                if (c is MonoBehaviour)
                    FillObject(c, go, false);
            }
            else if (ft == typeof(Sprite))
                f.SetValue(target, Resources.Load<Sprite>("Art/" + f.Name));
            else if (ft.IsArray && ft.GetElementType() == typeof(Sprite))
                f.SetValue(target, new[] { Resources.Load<Sprite>("Art/a"), Resources.Load<Sprite>("Art/b") });
            else if (ft.IsArray && ft.GetElementType() == typeof(Color))
                f.SetValue(target, Enumerable.Repeat(Color.white, 8).ToArray());
            else if (ft == typeof(List<Color>))
                f.SetValue(target, Enumerable.Repeat(Color.white, 8).ToList());
            else if (ft.IsArray && value == null)
                f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
        }
    }
}
