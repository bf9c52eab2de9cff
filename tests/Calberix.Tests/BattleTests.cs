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
            for (int turn = 0; turn < 10 && !over(); turn++)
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

        /// <summary>
        /// Plays command phases until the battle is over or the turns run out: on each the party
        /// member chooses the command keys (panel, slot and target presses).
        /// </summary>
        static void PlayTurns(BattleScene scene, int turns, params KeyCode[] keys)
        {
            BattleController controller = scene.Battle.Controller;
            for (int turn = 0; turn < turns; turn++)
            {
                if (!Engine.RunUntil(() => controller.phase == BattlePhase.Command || scene.Over(), 5000) || scene.Over())
                {
                    return;
                }
                Engine.RunSeconds(0.5f);
                foreach (KeyCode key in keys)
                {
                    BattleScene.Press(key);
                }
                Engine.RunUntil(() => controller.phase != BattlePhase.Command, 600);
            }
        }

        /// <summary>
        /// Job 8, magic: an enemy's spell is only readied in the magic slot (2); it moves to the
        /// later slot of its shape (a single target goes to 4), so the party's attack (slot 3) comes
        /// first, and then the spell goes off and lands.
        /// </summary>
        [Fact]
        public void AnEnemySpellIsReadiedFirstAndGoesOffAfterThePartysAttack()
        {
            var scene = BattleScene.Build(s =>
            {
                s.SlimeForm.HealthMonster = 1000;
                s.SlimeData.EnemyType = EnemyType.Magic;
                s.SlimeData.EncounterMagics.Add(s.Bolt(Element.None));
            });
            scene.Pool("Casting", 2);
            scene.Pool<BattleParticle>("Bolt Melee", 2);
            scene.Start("P-TEST");
            BattleController controller = scene.Battle.Controller;
            Battler hero = scene.Battle.charList[0];
            Battler slime = scene.Battle.encounterList[0];
            Assert.True(Engine.RunUntil(() => controller.phase == BattlePhase.Command, 5000));
            float health = hero.Health.Value;

            Engine.RunSeconds(0.5f);
            BattleScene.Press(KeyCode.RightArrow);
            BattleScene.Press(KeyCode.Return);
            BattleScene.Press(KeyCode.Return);
            Assert.True(Engine.RunUntil(() => controller.phase == BattlePhase.Battle, 600), "the command was not taken");
            BattleCommand spell = controller.CommandList.Find(c => c.attacker == slime);
            Assert.Equal(2, spell.commandData.CommandType);
            Assert.Equal(2, spell.commandTurn);

            // Readied: the spell waits in slot 4 with its casting effect, nothing has landed yet.
            Assert.True(Engine.RunUntil(() => spell.isCasting, 600), "the spell was not readied");
            Assert.Equal(4, spell.commandTurn);
            Assert.Equal(BattlerState.Casting, slime.BattlerState);
            Assert.Equal(health, hero.Health.Value);

            // The party's attack goes first, then the spell.
            Assert.True(Engine.RunUntil(() => hero.Health.Value < health, 2000), "the spell did not land");
            Assert.DoesNotContain(controller.CommandList, c => c.attacker == hero);
            Assert.Equal(health - 30, hero.Health.Value);
            Assert.True(Engine.RunUntil(() => controller.phase == BattlePhase.Command, 2000), "the turn did not end");
            Report();
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// A spell of the element a member is weak to does half again its damage, one of the element
        /// it is strong against half; a spell of no element does the plain damage (the spell's power
        /// here, as the attack and defence terms are small).
        /// </summary>
        [Fact]
        public void SpellDamageFollowsTheElementCircle()
        {
            var scene = BattleScene.Build(s =>
            {
                s.Db.ElementCircleData.AddValue(new ElementCircle { CurrentElement = Element.Fire, StrongerTo = Element.Air, WeakerTo = Element.Water });
                s.SlimeData.EncounterMagics.Add(s.Bolt(Element.None, 7));
                s.SlimeData.EncounterMagics.Add(s.Bolt(Element.Water, 8));
                s.SlimeData.EncounterMagics.Add(s.Bolt(Element.Air, 9));
            });
            scene.Start("P-TEST");
            Assert.True(Engine.RunUntil(() => scene.Battle.Controller.phase == BattlePhase.Command, 5000));
            Battler hero = scene.Battle.charList[0];
            Battler slime = scene.Battle.encounterList[0];
            var targets = new List<Battler> { hero };

            foreach (var (magic, damage) in new[] { (7, 30f), (8, 45f), (9, 15f) })
            {
                hero.Health.Increase(1000);
                float before = hero.Health.Value;
                slime.MagicAttack(magic, targets);
                Assert.Equal(before - damage, hero.Health.Value);
            }
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FleeOddsFollowTheLevelGapBetweenTheParties()
        {
            // Party level 5 against 12: more than five levels below gives 20.
            var scene = BattleScene.Build(s => s.SlimeData.baseLevel = 12);
            scene.Start("P-TEST");
            Assert.True(scene.Battle.battlerList.All(b => b.FleeChance == 20));

            // Exactly five levels below is still the even 50.
            Engine.Reset();
            scene = BattleScene.Build(s => s.SlimeData.baseLevel = 10);
            scene.Start("P-TEST");
            Assert.True(scene.Battle.battlerList.All(b => b.FleeChance == 50));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AMeleeEnemyCannotReachPastALivingFrontRowMemberAndPicksTheWeakestItCanReach()
        {
            var scene = BattleScene.Build(s => s.AddMember("1", new Vector2(1, 0)));
            scene.Start("P-TEST");
            Assert.True(Engine.RunUntil(() => scene.Battle.Controller.phase == BattlePhase.Command, 5000));
            Battler front = scene.Battle.charList.Find(b => b.BattlePosition.y == 1);
            Battler back = scene.Battle.charList.Find(b => b.BattlePosition.y == 0);
            Battler slime = scene.Battle.encounterList[0];
            BattleAICommand ai = scene.Battle.battleAICommand;

            Assert.True(ai.TController.canAttack(slime, front));
            Assert.False(ai.TController.canAttack(slime, back));

            // The back member is the weakest, but out of reach: the front one is chosen.
            back.Health.Decrease(40);
            ((Encounter)slime.Character).attackTarget = AttackTarget.LOWEST_CURRENT_HEALTH;
            ai.SelectedTargets = new List<Battler>();
            ai.AiBehaviour.FilteringTarget(slime, scene.Battle.charList);
            Assert.Equal(new[] { front }, ai.SelectedTargets);

            // With the front member down the back one is open.
            front.BattlerState = BattlerState.Dead;
            Assert.True(ai.TController.canAttack(slime, back));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PhysicalDamageIsRolledAroundTheAttackMinusDefenceButNeverBelowATenth()
        {
            for (int i = 0; i < 20; i++)
            {
                float hit = Formula.GetPhyDmg(100f, 20f);
                Assert.InRange(hit, 71f, 93f);
            }
            Assert.Equal(40f, Formula.GetPhyDmg(400f, 1000f));
        }

        [Fact]
        public void AGuardingMemberTakesHalfTheDamage()
        {
            var scene = BattleScene.Build();
            scene.Start("P-TEST");
            Assert.True(Engine.RunUntil(() => scene.Battle.Controller.phase == BattlePhase.Command, 5000));
            Battler hero = scene.Battle.charList[0];
            Battler slime = scene.Battle.encounterList[0];
            float before = hero.Health.Value;

            hero.BattlerState = BattlerState.Guard;
            hero.ReceiveDamage(new Damage(false, 20), slime, false);
            Assert.Equal(before - 10, hero.Health.Value);

            hero.BattlerState = BattlerState.Idle;
            hero.ReceiveDamage(new Damage(false, 20), slime, false);
            Assert.Equal(before - 30, hero.Health.Value);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void WhenThePartyFallsTheGameIsOverAndConfirmGoesBackToTheTitle()
        {
            bool title = false;
            Engine.RegisterScene("TitleScene", () => title = true);
            // The hero starts with one health point.
            var scene = BattleScene.Build(s =>
            {
                s.HeroData.Health = 1;
                s.SlimeForm.HealthMonster = 1000;
            });
            scene.Start("P-TEST");
            PlayTurns(scene, 10, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return);
            Assert.True(Engine.RunUntil(() => scene.Battle.Controller.phase == BattlePhase.EndLose, 3000), "phase " + scene.Battle.Controller.phase);
            Assert.Equal(BattlerState.Dead, scene.Battle.charList[0].BattlerState);

            Engine.RunSeconds(1);
            BattleScene.Press(KeyCode.Return);
            Assert.True(Engine.RunUntil(() => title, 2000));
            Report();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ThePartyRunsFromTheBattleWithTheFleeCommand()
        {
            // Fifteen levels above the slime: the flee odds are 80.
            var scene = BattleScene.Build(s =>
            {
                s.HeroData.Level = 20;
                s.HeroData.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Down, SlotPos = CommandPos.Right, CommandType = CommandTypes.Flee });
            });
            bool ended = false;
            EventManager.Instance.AddListener<BattleEndEvent>(e => ended = true);
            scene.Start("P-TEST");

            // The down panel, then its right slot.
            PlayTurns(scene, 5, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
            Assert.True(Engine.RunUntil(() => ended, 3000), "phase " + scene.Battle.Controller.phase);
            Assert.True(scene.Party.CharacterParty[0].GetComponent<Battler>() == null || scene.Party.CharacterParty[0].GetComponent<Battler>().isFlee);
            Assert.Equal(0.0, scene.Party.WorldInfo.GetMonsterKillCount("M-SLIME"));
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
        public PartyDataModelTest HeroData;
        public EncounterDataModel SlimeData;
        public EncounterFormationTest SlimeForm;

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

        public static object Get(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f.GetValue(target);
                }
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

        /// <summary>
        /// configure may change the data (the hero, the slime and its slot, more party members)
        /// before the party and the battle are made from it.
        /// </summary>
        public static BattleScene Build(Action<BattleScene> configure = null)
        {
            var scene = new BattleScene();
            scene.Db = EmptyDatabase();
            scene.AddData();
            if (configure != null)
            {
                configure(scene);
            }

            scene.Party = Core(scene.Db, out BattlePoolingSystem pool);

            for (int i = 0; i < scene.Db.PartyData.Count; i++)
            {
                string id = scene.Db.PartyData.Get(i).ID;
                Resources.Register("character/Char" + id, Hero("Char" + id));
                scene.Party.AddNewCharacter(id);
            }

            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Monster("Slime"), 2));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Plain("CharacterCursor"), 1));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Plain("LightUp"), 2));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Plain("SlashHit"), 2));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Prefab<CursorCharacter>("Cursor"), 4));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Prefab<BattleTextPopUpPro>("DamagePopUp"), 4));
            pool.poolingItems.Add(new BattlePoolingSystem.PoolingItems(Prefab<EncounterHealthBar>("HealthPopUp"), 2));
            pool.Init();

            RegisterUi();
            scene.Battle = BattlePrefab();
            return scene;
        }

        /// <summary>
        /// The game's core objects (events, status, database, party, sound, pool) and the pad's
        /// player with the keys the tests press.
        /// </summary>
        public static PartyManager Core(Database db, out BattlePoolingSystem pool)
        {
            var core = new GameObject("Core");
            core.SetActive(false);
            core.AddComponent<EventManager>();
            core.AddComponent<GlobalGameStatus>();
            var backend = core.AddComponent<CalberixBackend>();
            backend.CalberixDatabase = db;
            var party = core.AddComponent<PartyManager>();
            party.AchievementData = new CalberixAchivementClient(false);
            // The rules that pick tutorials and battle dialogues; none match here.
            core.AddComponent<RuleDatabase>().Rules = new List<Rule>();
            core.AddComponent<ResponseDatabase>();
            core.AddComponent<StoredContent>();
            core.AddComponent<DynamicSystemController>();
            core.AddComponent<WwiseManager>();
            pool = core.AddComponent<BattlePoolingSystem>();
            pool.LoadBundle = false;
            pool.poolingItems = new List<BattlePoolingSystem.PoolingItems>();
            core.SetActive(true);
            party.Initialize();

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
            return party;
        }

        /// <summary>
        /// A hierarchy built while inactive becomes an active prefab, so its scripts wake only in
        /// the copies the game makes.
        /// </summary>
        public static GameObject Asset(GameObject root)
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

        public static GameObject Plain(string name)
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
            panel.FleeUI = Child(status, "FleeUI");
            Child(panel.FleeUI, "Failed").AddComponent<UnityEngine.UI.Image>();
            Child(panel.FleeUI, "Message").AddComponent<UnityEngine.UI.Text>();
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

        /// <summary>
        /// Another party member, like the hero, at the given place.
        /// </summary>
        public PartyDataModelTest AddMember(string id, Vector2 place)
        {
            var member = Serialized(new PartyDataModelTest());
            member.ID = id;
            member.Name = "Member" + id;
            member.Level = HeroData.Level;
            member.Formation = place;
            member.NewGameCharacterElements.Add(new Calberix.database.ElementModelTest { Element = Element.Water });
            member.NewGameCommands.AddRange(HeroData.NewGameCommands);
            Db.PartyData.AddValue(member);
            return member;
        }

        void AddData()
        {
            // The battle's tuning constants (percentages).
            var constants = new Dictionary<string, float>
            {
                { "GoodDamage", 100 }, { "BadDamage", 50 }, { "PerfectDamage", 150 }, { "CriticalDamage", 150 },
                { "GoodHitRate", 100 }, { "BadHitRate", 80 }, { "ElementStrong", 150 }, { "ElementWeak", 50 }, { "WeaponStrong", 150 }, { "WeaponWeak", 50 },
                { "TimedDefPerfectDamage", 0 }, { "TimedDefGoodDamage", 50 }, { "TimedDefMissDamage", 100 },
                { "MinimalAgro", 1 }, { "AgroBaseFront", 10 }, { "AgroBaseBack", 5 }, { "AgroBaseReserve", 1 },
                { "MinBattleExpPercentage", 50 },
            };
            foreach (var c in constants)
            {
                Db.constantValueFormula.AddValue(new Calberix.database.ConstantPercentageValueDataModel { Name = c.Key, Value = c.Value });
            }

            var hero = HeroData = Serialized(new PartyDataModelTest());
            hero.ID = "0";
            hero.Name = "Hero";
            hero.Level = 5;
            hero.Formation = new Vector2(1, 1);
            hero.NewGameCharacterElements.Add(new Calberix.database.ElementModelTest { Element = Element.Fire });
            hero.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Right, SlotPos = CommandPos.Right, CommandType = CommandTypes.Attack, CommandValue = 1 });
            hero.NewGameCommands.Add(new CommandDataTest { PanelPos = CommandPos.Down, SlotPos = CommandPos.Up, CommandType = CommandTypes.Guard });
            Db.PartyData.AddValue(hero);

            var slime = SlimeData = Serialized(new EncounterDataModel());
            slime.ID = "M-SLIME";
            slime.Name = "Slime";
            slime.PrefabName = "Slime";
            slime.baseLevel = 3;
            Db.EncounterData.AddValue(slime);

            var party = Serialized(new EncounterPartyDataModelTest());
            party._ID = "P-TEST";
            party.ExperiencePoint = 10;
            var form = SlimeForm = Serialized(new EncounterFormationTest());
            form.Monster = slime;
            form.Position = new Vector2(1, 1);
            form.ReplaceHealth = true;
            form.HealthMonster = 12;
            party.Formations.Add(form);
            Db.EncounterPartyData.AddValue(party);
        }

        /// <summary>
        /// A single-target spell of the given element and ID in the database: power 30, always
        /// hits, never critical, cast with the pooled "Casting" effect and landing with "Bolt Melee".
        /// </summary>
        public Magic Bolt(Element element, int id = 7)
        {
            var bolt = new Magic
            {
                ID = id, Name = "Bolt" + id, Element = element, MagicTargetType = TargetType.Single,
                MagicDamageModifier = 30, HitPercentage = 100, CritPercentage = -1,
                CastingMagicEffect = "Casting", AttackMagicEffect = "Bolt",
            };
            Db.MagicData.AddValue(bolt);
            return bolt;
        }

        /// <summary>
        /// Puts an effect prefab (with the script T when given) into the battle's pool.
        /// </summary>
        public void Pool(string name, int amount)
        {
            BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(Plain(name), amount));
        }

        public void Pool<T>(string name, int amount) where T : Component
        {
            BattlePoolingSystem.Instance.Add(new BattlePoolingSystem.PoolingItems(Prefab<T>(name), amount));
        }

        public bool Over()
        {
            BattlePhase p = Battle.Controller.phase;
            return p == BattlePhase.EndWin || p == BattlePhase.EndLose || p == BattlePhase.ForceEnd || p == BattlePhase.CalculateResult || p == BattlePhase.ResultScreen;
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
