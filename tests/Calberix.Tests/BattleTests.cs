using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Calberix.battle;
using Calberix.core;
using Calberix.database;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Calberix.Tests
{
    /// <summary>
    /// The turn-based battle, played through the game's own classes on a battle scene built the
    /// way the battle prefab holds it.
    /// </summary>
    public class BattleTests
    {
        private readonly ITestOutputHelper _Out;

        public BattleTests(ITestOutputHelper output)
        {
            _Out = output;
            Engine.Reset();
        }

        void Report()
        {
            foreach (var e in Engine.Exceptions.Select(x => x.ToString().Split('\n')).Select(l => l[0] + " | " + (l.Length > 1 ? l[1] : "")).Distinct())
            {
                _Out.WriteLine(e);
            }
        }

        /// <summary>
        /// Job 8: an encounter starts a battle; the party member attacks through the command
        /// panel and the target cursor, the encounter fights back on its own, and once it falls the
        /// results give the experience and the battle ends.
        /// </summary>
        [Fact]
        public void APartyMemberAttacksUntilTheEncounterFallsAndTheResultsGiveExperience()
        {
            var scene = BattleScene.Build();
            bool ended = false;
            EventManager.Instance.AddListener<BattleEndEvent>(e => ended = true);
            MainCharacter hero = scene.Party.CharacterParty[0];
            int heroExp = hero.CurrentEXP;

            scene.Start("P-TEST");
            BattleController controller = scene.Battle.Controller;
            Battler slime = null;
            Func<bool> over = () => controller.phase == BattlePhase.EndWin || controller.phase == BattlePhase.CalculateResult || controller.phase == BattlePhase.ResultScreen;
            for (int turn = 0; turn < 6 && !over(); turn++)
            {
                Assert.True(Engine.RunUntil(() => controller.phase == BattlePhase.Command || over(), 5000), "no command phase");
                if (controller.phase != BattlePhase.Command)
                {
                    break;
                }
                slime = scene.Battle.encounterList[0];
                Engine.RunSeconds(0.5f);
                BattleScene.Press(KeyCode.RightArrow);   // the attack slot of the command panel
                BattleScene.Press(KeyCode.Return);       // choose it
                BattleScene.Press(KeyCode.Return);       // on the encounter the cursor points at
                Assert.True(Engine.RunUntil(() => controller.phase != BattlePhase.Command, 600), "the command was not taken");
            }
            Report();

            Assert.True(Engine.RunUntil(() => controller.phase == BattlePhase.ResultScreen, 5000), "no results; phase " + controller.phase);
            Assert.Equal(BattlerState.Dead, slime.BattlerState);
            Assert.True(Engine.RunUntil(() => scene.Battle.ResultScreen.GetComponentInChildren<ResultScreenController>().IsAnimationFinished(), 5000));
            Assert.True(hero.CurrentEXP > heroExp || hero.Level > 5, "no experience was given");
            Assert.Equal(1.0, scene.Party.WorldInfo.GetMonsterKillCount("M-SLIME"));

            Engine.RunSeconds(0.5f);
            BattleScene.Press(KeyCode.Return);
            Assert.True(Engine.RunUntil(() => ended, 2000), "the battle did not end; phase " + controller.phase);
            Report();
            Assert.Empty(Engine.Exceptions);
        }
    }

    /// <summary>
    /// Builds what the game's scenes hold for a battle: the back end with its data, the party, the
    /// battle prefab (planes, controller, camera rig, input) and the UI prefabs the battle loads.
    /// The art is not here: every reference a prefab would hold is a plain object of its type.
    /// </summary>
    internal class BattleScene
    {
        public Battle Battle;
        public Database Db;
        public PartyManager Party;

        public static T Set<T>(T target, string field, object value)
        {
            Type t = target.GetType();
            while (t != null)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return target;
                }
                t = t.BaseType;
            }
            throw new ArgumentException(field);
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// Gives every empty reference of a prefab's script (a component, an object, an array) a
        /// plain one of its type under the script's object, as the prefab's art would.
        /// </summary>
        public static T Fill<T>(T component, bool scripts = false) where T : Component
        {
            FillObject(component, component.gameObject, scripts);
            return component;
        }

        static void FillObject(object target, GameObject host, bool scripts)
        {
            Type t = target.GetType();
            var fields = new List<FieldInfo>();
            while (t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t.Assembly != typeof(GameObject).Assembly)
            {
                fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));
                t = t.BaseType;
            }
            foreach (FieldInfo f in fields)
            {
                object value = f.GetValue(target);
                Type ft = f.FieldType;
                bool empty = value is UnityEngine.Object uo ? uo == null
                    : value == null || value is Array a && a.Length == 0 || value is System.Collections.IList l && l.Count == 0;
                if (!empty)
                {
                    // A plain serialized part of the script (a group of images, say) gets its
                    // references too.
                    if (value != null && !(value is UnityEngine.Object) && ft.IsClass && ft != typeof(string)
                        && !(value is System.Collections.IEnumerable) && ft.Assembly != typeof(GameObject).Assembly && !typeof(Delegate).IsAssignableFrom(ft))
                    {
                        FillObject(value, host, false);
                    }
                    continue;
                }
                if (ft == typeof(GameObject))
                {
                    f.SetValue(target, Child(host, f.Name));
                }
                else if (ft == typeof(Transform))
                {
                    f.SetValue(target, Child(host, f.Name).transform);
                }
                else if (ft == typeof(RectTransform))
                {
                    f.SetValue(target, Child(host, f.Name).AddComponent<RectTransform>());
                }
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && (scripts || ft.Assembly != typeof(BattleScene).Assembly && ft.Assembly != typeof(Battle).Assembly))
                {
                    // The game's own scripts are left to the scene unless asked for: they are
                    // other parts of the scene, not art.
                    GameObject go = Child(host, f.Name);
                    if (ft == typeof(BuffBar))
                    {
                        go.AddComponent<CanvasGroup>();
                    }
                    Component c = go.AddComponent(ft);
                    f.SetValue(target, c);
                    if (c is MonoBehaviour)
                    {
                        FillObject(c, go, false);
                    }
                }
                else if (ft == typeof(Sprite))
                {
                    f.SetValue(target, Resources.Load<Sprite>("Art/" + f.Name));
                }
                else if (ft.IsArray && ft.GetElementType() == typeof(Sprite))
                {
                    f.SetValue(target, new[] { Resources.Load<Sprite>("Art/a"), Resources.Load<Sprite>("Art/b") });
                }
                else if (ft.IsArray && ft.GetElementType() == typeof(Color))
                {
                    f.SetValue(target, Enumerable.Repeat(Color.white, 8).ToArray());
                }
                else if (ft == typeof(List<Color>))
                {
                    f.SetValue(target, Enumerable.Repeat(Color.white, 8).ToList());
                }
                else if (ft.IsArray && value == null)
                {
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                }
            }
        }

        /// <summary>
        /// Gives a data entry's empty lists and strings their empty values, as the serializer
        /// leaves them in the data asset.
        /// </summary>
        public static T Serialized<T>(T entry)
        {
            foreach (FieldInfo f in entry.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(entry) != null)
                {
                    continue;
                }
                if (f.FieldType == typeof(string))
                {
                    f.SetValue(entry, string.Empty);
                }
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(entry, Activator.CreateInstance(f.FieldType));
                }
            }
            return entry;
        }

        public static Database EmptyDatabase()
        {
            var db = ScriptableObject.CreateInstance<Database>();
            foreach (FieldInfo f in typeof(Database).GetFields())
            {
                if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(db, ScriptableObject.CreateInstance(f.FieldType));
                }
            }
            return db;
        }

        public static BattleScene Build()
        {
            var scene = new BattleScene();
            scene.Db = EmptyDatabase();
            scene.AddData();

            var core = new GameObject("Core");
            core.SetActive(false);
            core.AddComponent<EventManager>();
            core.AddComponent<GlobalGameStatus>();
            var backend = core.AddComponent<CalberixBackend>();
            backend.CalberixDatabase = scene.Db;
            scene.Party = core.AddComponent<PartyManager>();
            scene.Party.AchievementData = new CalberixAchivementClient(false);
            // The rules that pick tutorials and battle dialogues; none match here.
            core.AddComponent<RuleDatabase>().Rules = new List<Rule>();
            core.AddComponent<ResponseDatabase>();
            core.AddComponent<StoredContent>();
            core.AddComponent<DynamicSystemController>();
            core.AddComponent<WwiseManager>();
            var pool = core.AddComponent<BattlePoolingSystem>();
            pool.LoadBundle = false;
            pool.poolingItems = new List<BattlePoolingSystem.PoolingItems>();
            core.SetActive(true);
            scene.Party.Initialize();

            // The settings screen is not opened; its handler only lends the pad's player.
            var settings = new GameObject("Settings");
            settings.SetActive(false);
            var handler = settings.AddComponent<Calberix.GameSettings.GameSettingHandler>();
            Calberix.GameSettings.GameSettingHandler.Instance = handler;
            handler.ControlPlayer = Rewired.ReInput.players.GetPlayer(0);
            var inputObject = new GameObject("GameplayInput");
            inputObject.SetActive(false);
            var bindings = inputObject.AddComponent<Calberix.GameSettings.LoadController>();
            // The binding presets of the three players, with no saved keys.
            var presets = (Array)typeof(Calberix.GameSettings.LoadController).GetField("PresetData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bindings);
            for (int i = 0; i < presets.Length; i++)
            {
                object preset = Activator.CreateInstance(presets.GetType().GetElementType(), true);
                foreach (FieldInfo f in preset.GetType().GetFields())
                {
                    f.SetValue(preset, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
                presets.SetValue(preset, i);
            }
            var gameplayInput = inputObject.AddComponent<Calberix.GameSettings.GameplayInputManager>();
            Set(gameplayInput, "loadController", bindings);
            inputObject.SetActive(true);
            Set(handler, "GameplayInputManager", gameplayInput);
            GameSetting.DefaultController();
            Rewired.ReInput.MapKey("Confirm", KeyCode.Return);
            Rewired.ReInput.MapKey("Cancel", KeyCode.Escape);
            Rewired.ReInput.MapKey("Horizontal", KeyCode.RightArrow);
            Rewired.ReInput.MapKey("Horizontal", KeyCode.LeftArrow, Rewired.Pole.Negative);
            Rewired.ReInput.MapKey("Vertical", KeyCode.UpArrow);
            Rewired.ReInput.MapKey("Vertical", KeyCode.DownArrow, Rewired.Pole.Negative);

            Resources.Register("character/Char0", Hero("Char0"));
            scene.Party.AddNewCharacter("0");

            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Monster("Slime"), 2));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Plain("CharacterCursor"), 1));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Plain("LightUp"), 2));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Prefab<CursorCharacter>("Cursor"), 4));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Prefab<BattleTextPopUpPro>("DamagePopUp"), 4));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Prefab<EncounterHealthBar>("HealthPopUp"), 2));
            pool.Init();

            RegisterUi();
            scene.Battle = BattlePrefab();
            return scene;
        }

        /// <summary>
        /// A hierarchy built while inactive becomes an active prefab, so its scripts wake only in
        /// the copies the game makes.
        /// </summary>
        static GameObject Asset(GameObject root)
        {
            Engine.MakePrefab(root);
            root.SetActive(true);
            return root;
        }

        /// <summary>
        /// A full-screen image that fades the view in and out.
        /// </summary>
        static ScreenFader Fader(GameObject parent)
        {
            var go = Child(parent, "Fader");
            go.AddComponent<UnityEngine.UI.Image>();
            return Fill(go.AddComponent<ScreenFader>());
        }

        static GameObject Plain(string name)
        {
            return Engine.MakePrefab(new GameObject(name));
        }

        static GameObject Prefab<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            Fill(go.AddComponent<T>());
            return Asset(go);
        }

        /// <summary>
        /// A character model as the character bundle holds it: the anchors the battle places and
        /// aims with, and an Animator.
        /// </summary>
        static GameObject Hero(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<Animator>();
            go.AddComponent<ClipEvents>();
            go.AddComponent<MainCharacter>();
            Child(go, "Body").AddComponent<SkinnedMeshRenderer>();
            AddAnchors(go);
            go.AddComponent<BattleHelper>();
            return Engine.MakePrefab(go);
        }

        static GameObject Monster(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<Animator>();
            go.AddComponent<ClipEvents>();
            go.AddComponent<Encounter>();
            AddAnchors(go);
            go.AddComponent<BattleHelper>();
            return Engine.MakePrefab(go);
        }

        static void AddAnchors(GameObject go)
        {
            foreach (string anchor in new[] { "HLP_Hit_Area", "HLP_Hit_Range", "HLP_Focus_Camera", "HLP_Info" })
            {
                Child(go, anchor).transform.localPosition = new Vector3(0, 1, 0);
            }
        }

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
            Fill(panel, true);
            Resources.Register("Battle/BattleUI/StatusPanel", Asset(status));

            var command = new GameObject("CommandPanel");
            command.SetActive(false);
            command.AddComponent<CanvasGroup>();
            command.AddComponent<Animator>();
            var overlay = command.AddComponent<ButtonOverlay>();
            string[] panels = { "Main", "Up", "Right", "Down", "Left" };
            var panelObjects = panels.Select(n => Child(command, n)).ToArray();
            for (int p = 0; p < 4; p++)
            {
                for (int slot = 0; slot < 4; slot++)
                {
                    // The right panel's commands (the ultimate, the attack, the enemy info) sit on
                    // the main panel itself: they open no sub-panel.
                    var b = Child(panelObjects[p == 1 ? 0 : p + 1], "Button" + p + slot);
                    var cb = b.AddComponent<CommandButton>();
                    cb.commandButtonData = new CommandData(p * 4 + slot, "0", (CommandPos)p, (CommandPos)slot);
                    cb.image = Child(b, "Icon").AddComponent<UnityEngine.UI.Image>();
                    Child(cb.image.gameObject, "AOE").AddComponent<UnityEngine.UI.Text>();
                    cb.ButtonText = Child(b, "Label").AddComponent<UnityEngine.UI.Text>();
                    b.AddComponent<UnityEngine.UI.Button>();
                    Fill(cb);
                }
            }
            overlay.MainPanelButton = new MainPanelComponent[4];
            for (int i = 0; i < 4; i++)
            {
                var mb = Child(panelObjects[0], "Main" + i);
                overlay.MainPanelButton[i] = new MainPanelComponent
                {
                    button = mb.AddComponent<UnityEngine.UI.Button>(),
                    text = Child(mb, "Text").AddComponent<UnityEngine.UI.Text>()
                };
                Fill(mb.AddComponent<MainPanelDesc>());
            }
            Fill(overlay);
            Resources.Register("Battle/BattleUI/CommandPanel", Asset(command));

            // Where the camera looks from when a party member chooses, per row and column.
            var seats = new GameObject("Player Camera Position");
            var positions = seats.AddComponent<BattleCameraPosition>();
            positions.Rows = Enumerable.Range(0, 2).Select(y => new BattleCameraPosition.Row
            {
                ColoumnNormal = Enumerable.Range(0, 3).Select(x => new BattleCameraPosition.CameraPosition { Position = new Vector3(0, 2, -3), IsPositionLocal = true }).ToArray(),
                ColoumnMassive = Enumerable.Range(0, 3).Select(x => new BattleCameraPosition.CameraPosition { Position = new Vector3(0, 3, -5), IsPositionLocal = true }).ToArray()
            }).ToArray();
            Resources.Register("Battle/Player Camera Position", Engine.MakePrefab(seats));

            var result = new GameObject("ResultScreenNewUI");
            result.SetActive(false);
            var controller = Child(result, "Result").AddComponent<ResultScreenController>();
            controller.ScreenFade = Fader(result);
            controller.ResultPanel = Child(result, "Panel");
            controller.BattlerExps = Enumerable.Range(0, 4).Select(i => Fill(Child(controller.ResultPanel, "Member" + i).AddComponent<ResultBattlerExp>())).ToArray();
            Resources.Register("Battle/BattleUI/ResultScreenNewUI", Asset(result));
        }

        /// <summary>
        /// The battle prefab: party and enemy planes (x 0-2, y 0-1), the controller with the AI
        /// and the timed-hit listener, the camera rig and the input.
        /// </summary>
        static Battle BattlePrefab()
        {
            var root = new GameObject("Battle");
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
            Set(battle, "PlayerPlaneGroup", players);
            Set(battle, "EnemyPlaneGroup", enemies);
            Set(battle, "screenFader", Fader(root));

            var rig = Child(root, "CameraRig");
            rig.AddComponent<Animator>();
            rig.AddComponent<ClipEvents>();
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

            root.SetActive(true);
            return battle;
        }

        void AddData()
        {
            // The battle's tuning constants (percentages).
            var constants = new Dictionary<string, float>
            {
                { "GoodDamage", 100 }, { "BadDamage", 50 }, { "PerfectDamage", 150 }, { "CriticalDamage", 150 },
                { "GoodHitRate", 100 }, { "BadHitRate", 80 },
                { "TimedDefPerfectDamage", 0 }, { "TimedDefGoodDamage", 50 }, { "TimedDefMissDamage", 100 },
                { "MinimalAgro", 1 }, { "AgroBaseFront", 10 }, { "AgroBaseBack", 5 }, { "AgroBaseReserve", 1 },
                { "MinBattleExpPercentage", 50 },
            };
            foreach (var c in constants)
            {
                Db.constantValueFormula.AddValue(new Calberix.database.ConstantPercentageValueDataModel { Name = c.Key, Value = c.Value });
            }

            var hero = Serialized(new PartyDataModelTest());
            hero.ID = "0";
            hero.Name = "Hero";
            hero.Level = 5;
            hero.Formation = new Vector2(1, 1);
            hero.NewGameCharacterElements.Add(new Calberix.database.ElementModelTest { Element = Element.Fire });
            hero.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Right, SlotPos = CommandPos.Right, CommandType = CommandTypes.Attack, CommandValue = 1 });
            hero.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Down, SlotPos = CommandPos.Up, CommandType = CommandTypes.Guard });
            Db.PartyData.AddValue(hero);

            var slime = Serialized(new EncounterDataModel());
            slime.ID = "M-SLIME";
            slime.Name = "Slime";
            slime.PrefabName = "Slime";
            slime.baseLevel = 3;
            Db.EncounterData.AddValue(slime);

            var party = Serialized(new EncounterPartyDataModelTest());
            party._ID = "P-TEST";
            party.ExperiencePoint = 10;
            var form = Serialized(new EncounterFormationTest());
            form.Monster = slime;
            form.Position = new Vector2(1, 1);
            form.ReplaceHealth = true;
            form.HealthMonster = 12;
            party.Formations.Add(form);
            Db.EncounterPartyData.AddValue(party);
        }

        /// <summary>
        /// One press of a key, held for a couple of frames.
        /// </summary>
        public static void Press(KeyCode key)
        {
            Input.Press(key);
            Engine.Step(2);
            Input.Release(key);
            Engine.Step(2);
        }

        /// <summary>
        /// Starts the battle as the world does when an encounter touches the party, and opens it
        /// once it is prepared, as the world's transition does when its fade ends.
        /// </summary>
        public void Start(string partyID)
        {
            EventManager.Instance.AddListenerOnce<BattleDonePrepared>(e => EventManager.Instance.TriggerEvent(new OpenBattleEvent()));
            Battle.StartBattle(partyID, new TransitionData(), 0);
        }
    }

    /// <summary>
    /// Plays the part of the animation clips' events, which the engine stand-in does not play:
    /// when the Animator beside it enters one of the game's clips, the clip's events are sent to
    /// the object a short while later, in the order the clip holds them.
    /// </summary>
    internal class ClipEvents : MonoBehaviour
    {
        static readonly Dictionary<string, (float time, string method, object arg)[]> Clips = new Dictionary<string, (float, string, object)[]>
        {
            { "CameraStart", new[] { (0.5f, "OnDoneCameraEvent", (object)null) } },
            { "ATTACK", new[] { (0.2f, "OnStartAttackEvent", (object)null), (0.4f, "OnLastAttackEvent", (object)""), (0.6f, "DoneAttackEvent", (object)null) } },
            { "COMBO", new[] { (0.2f, "OnStartAttackEvent", (object)null), (0.3f, "OnAttackEvent", (object)""), (0.5f, "OnLastAttackEvent", (object)""), (0.7f, "DoneAttackEvent", (object)null) } },
            { "MAGIC", new[] { (0.3f, "OnAttackEvent", (object)""), (0.5f, "OnLastAttackEvent", (object)""), (0.7f, "DoneAttackEvent", (object)null) } },
        };

        private Animator _Anim;
        private string _Clip;
        private float _Since;
        private int _Next;

        void Update()
        {
            if (_Anim == null)
            {
                _Anim = GetComponent<Animator>();
            }
            AnimatorStateInfo state = _Anim.GetCurrentAnimatorStateInfo(0);
            string clip = Clips.Keys.FirstOrDefault(k => state.IsName(k));
            if (clip != _Clip)
            {
                _Clip = clip;
                _Since = 0;
                _Next = 0;
            }
            if (_Clip == null)
            {
                return;
            }
            _Since += Time.deltaTime;
            var events = Clips[_Clip];
            while (_Next < events.Length && _Since >= events[_Next].time)
            {
                var e = events[_Next++];
                gameObject.SendMessage(e.method, e.arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
