using System;
using System.Collections.Generic;
using System.Linq;
using Calberix.War;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Calberix.Tests
{
    /// <summary>
    /// The war grid: how a unit turns between the eight facings (DirectionUtility).
    /// </summary>
    public class WarTests
    {
        private readonly ITestOutputHelper _Out;

        public WarTests(ITestOutputHelper output)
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
        /// Job 22: the war starts; on the ally general's turn the command menu opens, Attack is
        /// chosen and the enemy next to it confirmed; the enemy general falls, and with no enemy
        /// left the scenario ends the war in victory.
        /// </summary>
        [Fact]
        public void TheAllyGeneralAttacksTheLastEnemyAndTheWarIsWon()
        {
            var table = WarTable.Build(t => t.EnemyData.HP = 1);
            Assert.True(table.Start(), "no command menu; state " + table.States.CurrentState.StateEnum);
            WarCharacter ally = table.Unit("ALLY-1");
            WarCharacter enemy = table.Unit("ENEMY-1");
            Assert.Same(ally, WarInfo.TurnController.PlayedCharacter);
            int enemyTroops = enemy.Troops;

            // The menu opens on Move; Attack is next to it.
            Engine.RunSeconds(0.5f);
            BattleScene.Press(KeyCode.RightArrow);
            BattleScene.Press(KeyCode.Return);
            Assert.True(Engine.RunUntil(() => table.States.CurrentState.StateEnum == WarStateEnum.ChooseAttack, 100), "attack not chosen; state " + table.States.CurrentState.StateEnum);

            // The pointer is on the enemy the general faces.
            Engine.RunSeconds(0.5f);
            BattleScene.Press(KeyCode.Return);
            Assert.True(Engine.RunUntil(() => table.States.CurrentState.StateEnum == WarStateEnum.Battle, 100), "no battle; state " + table.States.CurrentState.StateEnum);

            bool over = Engine.RunUntil(() => table.States.CurrentState.StateEnum == WarStateEnum.WarEnd, 3000);
            Report();
            Assert.True(over, "the war did not end; state " + table.States.CurrentState.StateEnum);
            Assert.True(enemy.Troops < enemyTroops);
            Assert.Equal(0f, enemy.Health.Value);
            Assert.False(enemy.gameObject.activeSelf);
            Assert.True(table.States.WarFinished);
            Assert.True(table.State<EndWarState>().isVictory);
            Assert.True(WarInfo.WarParticipant.ParticipantCondition.IsAllEnemyKilled());
            Assert.Empty(Engine.Exceptions);
        }


        /// <summary>
        /// Job 22, the enemy's side: on the enemy general's turn the AI attacks the ally next to it
        /// and, with no action points left, ends its turn; then the ally's command menu opens.
        /// </summary>
        [Fact]
        public void TheEnemyGeneralsTurnIsPlayedByTheAI()
        {
            var table = WarTable.Build(t =>
            {
                t.EnemyData.AGI = 20;
                // Its turn gives it the points for one attack and no more.
                t.EnemyData.ACRegen = 2;
            });
            Assert.True(table.Start(), "no turn; state " + table.States.CurrentState.StateEnum);
            WarCharacter ally = table.Unit("ALLY-1");
            WarCharacter enemy = table.Unit("ENEMY-1");
            Assert.Same(enemy, WarInfo.TurnController.PlayedCharacter);
            int troops = ally.Troops;

            bool back = Engine.RunUntil(() => WarInfo.TurnController.PlayedCharacter == ally && table.Commands.gameObject.activeSelf, 3000);
            Report();
            Assert.True(back, "the ally's turn did not come; state " + table.States.CurrentState.StateEnum + ", playing " + WarInfo.TurnController.PlayedCharacter.UniqueID);
            Assert.True(ally.Troops < troops, "the enemy did not attack");
            Assert.Equal(0, enemy.AC);
            Assert.True(enemy.EndTurnMarker.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// The fastest general acts first, an ally before an enemy of the same speed; a general
        /// that has acted waits for the next round, where the ones whose actions cost least go
        /// first whatever their speed.
        /// </summary>
        [Fact]
        public void TurnsGoByAgilityThenByWhatTheLastActionsCost()
        {
            var table = WarTable.Build(t =>
            {
                var fast = new WarCharacterDataModel { ID = "W-FAST", Name = "Fast", Class = WarClass.Pikeman, ModelPrefabID = "Soldier", AGI = 12, MaxAP = 50 };
                t.Db.WarCharacterDB.AddValue(fast);
                t.General("ENEMY-2", fast, WarFaction.Enemy1, 2, WarDirection.West);
            });
            Assert.True(table.Start());
            WarTurnController turns = WarInfo.TurnController;
            Assert.Equal(new[] { "ALLY-1", "ENEMY-2", "ENEMY-1" }, turns.ThisTurnDatas.Select(d => d.Character.UniqueID));
            Assert.Equal(1, turns.currentTurn);

            turns.EndCharacterTurn("ALLY-1", 5);
            turns.EndCharacterTurn("ENEMY-2", 1);
            Assert.Equal(new[] { "ENEMY-1" }, turns.ThisTurnDatas.Select(d => d.Character.UniqueID));
            turns.EndCharacterTurn("ENEMY-1", 3);

            Assert.Equal(2, turns.currentTurn);
            Assert.Equal(new[] { "ENEMY-2", "ENEMY-1", "ALLY-1" }, turns.ThisTurnDatas.Select(d => d.Character.UniqueID));
            Assert.Empty(turns.NextTurnDatas);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// A general reaches the grids one normal road away; an archer reaches two roads away and
        /// over a flying road too, which the cavalry cannot cross.
        /// </summary>
        [Fact]
        public void ArchersReachTwoRoadsAndOverFlyingRoadsWhereCavalryReachesOne()
        {
            var table = WarTable.Build(t =>
            {
                t.Road(t.Grids[1], t.Grids[4], WarDirection.North, ConnectionStatus.FlyingAndRangeOnly);
                var archer = new WarCharacterDataModel { ID = "W-ARCHER", Name = "Archer", Class = WarClass.Archer, ModelPrefabID = "Soldier", MaxAP = 50 };
                t.Db.WarCharacterDB.AddValue(archer);
                t.General("ALLY-2", archer, WarFaction.Ally, 1, WarDirection.East);
                t.Enemy.GridID = 3;
            }, 5);
            Assert.True(table.Start());
            WarCharacter cavalry = table.Unit("ALLY-1");
            WarCharacter archer = table.Unit("ALLY-2");
            Grid from = cavalry.CurrentGrid.ParentGrid;
            Assert.Same(from, archer.CurrentGrid.ParentGrid);

            var reach = from.GetAttackableGrids(cavalry).Select(g => g.ID).ToList();
            Assert.Equal(new[] { 0, 2 }, reach.OrderBy(i => i));

            reach = from.GetAttackableGrids(archer).Select(g => g.ID).ToList();
            Assert.Contains(3, reach);
            Assert.Contains(4, reach);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// The ground changes a general's STR, DEF and AGI by its class (cavalry gains a fifth on
        /// open plain, a tenth in forest); a base gives its owner a fifth more and anyone else a
        /// fifth less. Moving replaces the bonus of the grid left behind.
        /// </summary>
        [Fact]
        public void TheGroundAGeneralStandsOnChangesItsStatsByClassAndOwner()
        {
            var table = WarTable.Build(t =>
            {
                t.Grids[0].Type = GridTypeEnum.Forest;
                t.Grids[3].Type = GridTypeEnum.Base;
                t.Grids[3].OutpostOwner = WarFaction.Ally;
                t.Enemy.GridID = 3;
            }, 4);
            Assert.True(table.Start());
            WarCharacter cavalry = table.Unit("ALLY-1");
            WarCharacter enemy = table.Unit("ENEMY-1");

            // Cavalry (STR 30, DEF 10, AGI 12) on plain: +6, +2, +2.
            Assert.Equal(6, cavalry.GetAttributeChange(Calberix.core.WarAttribute.STR));
            Assert.Equal(2, cavalry.GetAttributeChange(Calberix.core.WarAttribute.DEF));

            Assert.Equal(0.2f, WarInfo.GridController.GetStatModifier(cavalry, table.Grids[3]));
            Assert.Equal(-0.2f, enemy.FieldStatModifier);

            Assert.True(table.Grids[0].MoveCharacterToThis(cavalry, WarDirection.East));
            Assert.Equal(0.1f, cavalry.FieldStatModifier);
            Assert.Equal(3, cavalry.GetAttributeChange(Calberix.core.WarAttribute.STR));
            Assert.Equal(1, cavalry.GetAttributeChange(Calberix.core.WarAttribute.DEF));
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// The same attack does more damage to a class it is strong against and less to one it is
        /// weak against than to its own class (a pikeman: strong against cavalry, weak against
        /// archers), as the preview before the attack shows.
        /// </summary>
        [Fact]
        public void AClassHitsTheClassItIsStrongAgainstHarderThanItsOwnAndTheOneItIsWeakAgainst()
        {
            WarCharacterDataModel Same(WarTable t, string id, WarClass warClass)
            {
                var data = new WarCharacterDataModel { ID = id, Name = id, Class = warClass, ModelPrefabID = "Soldier", STR = 20, DEF = 10, AGI = 10, HIT = 100, HP = 100, MaxAP = 50 };
                t.Db.WarCharacterDB.AddValue(data);
                return data;
            }
            var table = WarTable.Build(t =>
            {
                t.AllyData.Class = WarClass.Pikeman;
                t.AllyData.AGI = 20;
                t.Enemies.Clear();
                t.General("CAVALRY", Same(t, "W-CAV", WarClass.Cavalry), WarFaction.Enemy1, 2, WarDirection.West);
                t.General("PIKEMAN", Same(t, "W-PIKE", WarClass.Pikeman), WarFaction.Enemy1, 2, WarDirection.West);
                t.General("ARCHER", Same(t, "W-ARC", WarClass.Archer), WarFaction.Enemy1, 2, WarDirection.West);
            });
            Assert.True(table.Start());
            WarCharacter pikeman = table.Unit("ALLY-1");
            var preview = table.State<ChooseAttackState>();
            var handler = (WarBattleHandler)BattleScene.Get(preview, "BattleHandler");

            int Damage(string target)
            {
                handler.CalculatePreBattle(pikeman, new[] { table.Unit(target) });
                return handler.PrebattleDefenderData[0].GeneralDamage;
            }
            int strong = Damage("CAVALRY"), even = Damage("PIKEMAN"), weak = Damage("ARCHER");
            Assert.True(strong > even && even > weak, strong + " " + even + " " + weak);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TurningClockwiseTakesTheFirstFacingReachedThatWay()
        {
            WarDirection[] roads = { WarDirection.West, WarDirection.East };

            Assert.Equal(WarDirection.East, DirectionUtility.ClosestDirection(WarDirection.North, roads, 1));
            Assert.Equal(WarDirection.West, DirectionUtility.ClosestDirection(WarDirection.North, roads, -1));
        }

        [Fact]
        public void TurningEitherWayTakesTheNearestFacingAndSkipsIgnoredOnes()
        {
            // From North: SouthEast is 3 steps clockwise, West 2 steps anticlockwise.
            WarDirection[] roads = { WarDirection.SouthEast, WarDirection.West };
            Assert.Equal(WarDirection.West, DirectionUtility.ClosestDirection(WarDirection.North, roads, 0));

            WarDirection[] ignored = { WarDirection.West };
            Assert.Equal(WarDirection.SouthEast, DirectionUtility.ClosestDirection(WarDirection.North, roads, 0, ignored));

            // Equally near either way: the earlier road in the list wins.
            WarDirection[] tie = { WarDirection.East, WarDirection.West };
            Assert.Equal(WarDirection.East, DirectionUtility.ClosestDirection(WarDirection.North, tie, 0));
        }

        [Fact]
        public void WithNoRoadAUnitKeepsItsFacingButAGridAsksForNone()
        {
            WarDirection[] none = new WarDirection[0];

            Assert.Equal(WarDirection.South, DirectionUtility.ClosestDirection(WarDirection.South, none, 0));
            Assert.Equal(WarDirection.None, DirectionUtility.ClosestDirection(WarDirection.South, none));
        }

        [Fact]
        public void AFacingSeesItselfAndItsTwoNeighbours()
        {
            Assert.Equal(new[] { WarDirection.NorthEast, WarDirection.East, WarDirection.SouthEast },
                DirectionUtility.GetDirectionNeighbour(WarDirection.East));
            // North wraps round to NorthWest.
            Assert.Equal(new[] { WarDirection.North, WarDirection.NorthEast, WarDirection.NorthWest },
                DirectionUtility.GetDirectionNeighbour(WarDirection.North));
        }
    }
    /// <summary>
    /// A war table as a war scene holds it, built in code: the managers the war registers in
    /// WarInfo, the states, the panels and a row of grids joined by normal roads (West to East).
    /// The generals come from the war database and the pool; the table starts its war with the
    /// start of fighting (WarStart), and the scenario ends it in victory once every enemy has fallen.
    /// </summary>
    internal class WarTable
    {
        public WarDB Db;
        public WarIgniter Igniter;
        public StateController States;
        public WarParticipant Participant;
        public List<Grid> Grids = new List<Grid>();
        public List<GridConnection> Roads = new List<GridConnection>();
        public WarCharacterDataModel AllyData;
        public WarCharacterDataModel EnemyData;
        public WarParticipantModel Ally;
        public WarParticipantModel Enemy;
        public List<WarParticipantModel> Allies = new List<WarParticipantModel>();
        public List<WarParticipantModel> Enemies = new List<WarParticipantModel>();
        public WarCommandController Commands;

        static T Add<T>(GameObject parent, string name) where T : Component
        {
            return BattleScene.Fill(BattleScene.Child(parent, name).AddComponent<T>());
        }

        /// <summary>
        /// A part of the interface: laid out by its RectTransform, faded by its CanvasGroup.
        /// </summary>
        static T Ui<T>(GameObject parent, string name) where T : Component
        {
            var go = BattleScene.Child(parent, name);
            go.AddComponent<RectTransform>();
            go.AddComponent<CanvasGroup>();
            return BattleScene.Fill(go.AddComponent<T>());
        }

        static CanvasGroup Group(GameObject parent, string name)
        {
            return BattleScene.Child(parent, name).AddComponent<CanvasGroup>();
        }

        public static WarClassDataModel Class(WarClass warClass, int str, int def, int agi, int hit)
        {
            var data = new WarClassDataModel
            {
                Class = warClass, HP = 100, STR = str, DEF = def, AGI = agi, HIT = hit, Troops = 100,
                ACRegen = 3, MaxAC = 6, AttackRange = warClass == WarClass.Archer ? 2 : 1,
                CanAttackHidden = warClass == WarClass.Archer || warClass == WarClass.Gryphon,
                CanMoveHidden = warClass == WarClass.Gryphon,
            };
            // Every class has its passive; here it never fires.
            data.PassiveSkill.Add(new PassiveTypeAndChance { Name = "P", Type = PassiveSkillType.Counter, Chance = 0 });
            return data;
        }

        public WarParticipantModel General(string uniqueID, WarCharacterDataModel data, WarFaction faction, int grid, WarDirection facing)
        {
            var model = new WarParticipantModel
            {
                UniqueID = uniqueID, ID = data.ID, Faction = faction, GridID = grid, startDirection = facing,
                Controllable = faction == WarFaction.Ally, AIType = WarAIType.Frontliner,
            };
            (faction == WarFaction.Ally ? Allies : Enemies).Add(model);
            return model;
        }

        public static WarTable Build(Action<WarTable> configure = null, int grids = 3)
        {
            var table = new WarTable();
            BattleScene.Core(BattleScene.EmptyDatabase(), out BattlePoolingSystem pool);
            pool.Init();
            Rewired.ReInput.MapKey("Menu", KeyCode.Tab);

            var dbObject = new GameObject("WarDB");
            dbObject.SetActive(false);
            var db = table.Db = dbObject.AddComponent<WarDB>();
            db.WarCharacterDB = ScriptableObject.CreateInstance<WarCharacterDataModelDatabase>();
            db.WarbuffDB = ScriptableObject.CreateInstance<WarBuffDatabase>();
            db.WarClassDB = ScriptableObject.CreateInstance<WarClassDatabase>();
            db.WarSkillDB = ScriptableObject.CreateInstance<WarSkillDatabase>();
            db.WarTipsDB = ScriptableObject.CreateInstance<WarTipsDatabase>();
            db.WarCharacterDataModels = new List<WarCharacterDataModel>();
            db.WarClassDataModels = new List<WarClassDataModel>();
            db.Warbuffs = new List<WarBuff>();
            db.WarPassiveSkills = new List<PassiveTypeAndChance>();
            db.WarTips = new List<WarTipDataModel>();
            db.WarCommandCostModels = new List<WarCommandCost>
            {
                new WarCommandCost { CommandType = WarCommand.Move, Cost = 1 },
                new WarCommandCost { CommandType = WarCommand.Attack, Cost = 2 },
                new WarCommandCost { CommandType = WarCommand.Arcana, Cost = 3 },
                new WarCommandCost { CommandType = WarCommand.Defend, Cost = 1 },
                new WarCommandCost { CommandType = WarCommand.EndTurn, Cost = 0 },
            };
            db.WarClassDB.AddValue(Class(WarClass.Cavalry, 30, 10, 12, 120));
            db.WarClassDB.AddValue(Class(WarClass.Pikeman, 20, 15, 8, 90));
            db.WarClassDB.AddValue(Class(WarClass.Archer, 20, 8, 10, 100));
            table.AllyData = new WarCharacterDataModel { ID = "W-ALLY", Name = "Ally", Class = WarClass.Cavalry, ModelPrefabID = "Knight", MaxAP = 50 };
            table.EnemyData = new WarCharacterDataModel { ID = "W-ENEMY", Name = "Enemy", Class = WarClass.Pikeman, ModelPrefabID = "Soldier", MaxAP = 50 };
            db.WarCharacterDB.AddValue(table.AllyData);
            db.WarCharacterDB.AddValue(table.EnemyData);
            table.Ally = table.General("ALLY-1", table.AllyData, WarFaction.Ally, 1, WarDirection.East);
            table.Enemy = table.General("ENEMY-1", table.EnemyData, WarFaction.Enemy1, 2, WarDirection.West);

            var root = new GameObject("War");
            root.SetActive(false);
            table.Igniter = root.AddComponent<WarIgniter>();
            table.Igniter.WarID = string.Empty;
            BattleScene.Fill(root.AddComponent<WarDynamicGeneralSetter>());

            // The states.
            var statesObject = BattleScene.Child(root, "States");
            var states = table.States = statesObject.AddComponent<StateController>();
            BattleScene.Set(states, "FirstState", WarStateEnum.WarStart);
            states.LegendController = Add<WarLegends>(statesObject, "Legends");
            states.LegendController.Pairs = new List<WarLegends.LegendAndStatePair>();
            var handler = BattleScene.Child(statesObject, "BattleHandler").AddComponent<WarBattleHandler>();
            var list = new List<WarStateEnumPair>();
            void State<T>(WarStateEnum e) where T : WarState
            {
                var state = Add<T>(statesObject, e.ToString());
                list.Add(new WarStateEnumPair { StateEnum = e, State = state });
            }
            State<WarStartState>(WarStateEnum.WarStart);
            State<CommandState>(WarStateEnum.Command);
            State<ChooseAttackState>(WarStateEnum.ChooseAttack);
            State<BattleState>(WarStateEnum.Battle);
            State<CheckDeadState>(WarStateEnum.CheckChracterDead);
            State<WarSpecialEventState>(WarStateEnum.WarSpecialEvent);
            State<EndWarState>(WarStateEnum.WarEnd);
            states.WarStates = list.ToArray();
            BattleScene.Set(list.Find(s => s.StateEnum == WarStateEnum.ChooseAttack).State, "BattleHandler", handler);
            ((WarSpecialEventState)list.Find(s => s.StateEnum == WarStateEnum.WarSpecialEvent).State).OutpostIdx = new List<int>();

            // The interface.
            var ui = BattleScene.Child(root, "UI");
            var uiController = Add<WarUIController>(ui, "WarUI");
            uiController.MainUI = Group(ui, "MainUI");
            uiController.TopPanel = Group(ui, "TopPanel");
            uiController.CardPanel = Group(ui, "CardPanel");
            var morale = Add<Morales>(uiController.TopPanel.gameObject, "Morale");
            foreach (var bar in new[] { "LeftFactionBar", "RightFactionBar", "MidLeftFactionBar", "MidRightFactionBar" })
            {
                BattleScene.Set(morale, bar, BattleScene.Child(morale.gameObject, bar).AddComponent<UnityEngine.UI.Image>().rectTransform);
            }
            var panels = Add<CharacterPanelController>(ui, "CharacterPanels");
            BattleScene.Set(panels, "AllyPanels", Enumerable.Range(0, 3).Select(i => Panel(panels.gameObject, "Ally" + i)).ToArray());
            BattleScene.Set(panels, "EnemyPanels", Enumerable.Range(0, 3).Select(i => Panel(panels.gameObject, "Enemy" + i)).ToArray());
            var triggers = BattleScene.Child(ui, "Triggers");
            triggers.AddComponent<Animator>();
            triggers.AddComponent<CanvasGroup>();
            BattleScene.Fill(triggers.AddComponent<WarBattleTriggersHandler>());

            // The command menu: Move, Attack, Arcana, Defend and End Turn side by side.
            var commands = table.Commands = Add<WarCommandController>(ui, "Commands");
            commands.CommandButton = new WarCommandButton[5];
            for (int i = 0; i < 5; i++)
            {
                var button = BattleScene.Child(commands.gameObject, ((WarCommand)i).ToString()).AddComponent<RectTransform>();
                button.anchoredPosition = new Vector2(100 * i, 0);
                int index = i;
                var b = button.gameObject.AddComponent<UnityEngine.UI.Button>();
                b.onClick.AddListener(() => commands.ChooseCommand(index));
                commands.CommandButton[i] = new WarCommandButton
                {
                    CommandType = (WarCommand)i, CommandButton = b, Icon = BattleScene.Child(button.gameObject, "Icon").AddComponent<UnityEngine.UI.Image>(),
                    CommandName = "WC-" + i, Description = "WD-" + i,
                };
            }
            var selection = Add<SelectionPanel>(ui, "Selection");
            selection.Panel = Group(selection.gameObject, "Panel");
            selection.LastActive = commands.CommandButton[0].CommandButton.gameObject;
            commands.gameObject.SetActive(false);
            var command = table.State<CommandState>();
            command.WarCommandController = commands;
            command.selectionPanel = selection;
            command.objectivePanel = Ui<ObjectivePanel>(ui, "Objectives");

            // The turn cards.
            var turns = Add<WarTurnController>(root, "Turns");
            var cards = turns.CardController = Add<CardsController>(ui, "Cards");
            cards.CardParents = Enumerable.Range(0, 8).Select(i => BattleScene.Child(cards.gameObject, "Slot" + i).AddComponent<RectTransform>().transform).ToArray();
            cards.InactiveCards = Enumerable.Range(0, 8).Select(i => Card(cards.gameObject, "Card" + i)).ToList();
            cards.ActiveCards = new List<Card>();
            cards.CurrentTurnCard = Card(cards.gameObject, "CurrentTurn");

            // The field.
            var field = BattleScene.Child(root, "Field");
            var gridController = Add<GridController>(field, "Grids");
            gridController.GridTypes = new[] { GridTypeEnum.Plain, GridTypeEnum.Forest, GridTypeEnum.Base }
                .Select(t => new GridType { Type = t, TypeName = t.ToString(), MoveCost = 1, BodyPrefabName = "Grid Body", GridIcon = Resources.Load<Sprite>("Art/" + t) })
                .ToArray();
            gridController.EffectTypes = new[] { SpecialGridEffect.Burn };
            var gridBody = new GameObject("Grid Body");
            gridBody.AddComponent<SpriteRenderer>();
            pool.Add(new BattlePoolingSystem.PoolingItems(BattleScene.Asset(gridBody), grids));
            var drawer = Add<GridInitialDrawer>(gridController.gameObject, "Drawer");
            BattleScene.Set(drawer, "MapIsVisible", true);
            drawer.deltaCoord = 4;
            drawer.DrawnGrids = table.Grids;
            drawer.DrawnConnections = table.Roads;
            var outposts = Add<WarOutpostController>(gridController.gameObject, "Outposts");
            outposts.Outposts = new List<Outpost>();
            for (int i = 0; i < grids; i++)
            {
                var go = BattleScene.Child(drawer.gameObject, "Grid" + i);
                go.transform.position = new Vector3(4 * i, 0, 0);
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<BoxCollider>();
                go.AddComponent<HideableByFog>();
                var grid = go.AddComponent<Grid>();
                grid.ID = i;
                grid.Type = GridTypeEnum.Plain;
                grid.Neighbors = new List<GridNeighbor>();
                grid.ActiveSmallPanels = new List<GameObject>();
                table.Grids.Add(grid);
            }
            for (int i = 0; i + 1 < grids; i++)
            {
                table.Road(table.Grids[i], table.Grids[i + 1], WarDirection.East, ConnectionStatus.Normal);
            }
            Add<MovementController>(field, "Movement");
            var vision = Add<WarVisionController>(field, "Vision");
            BattleScene.Set(vision, "FogOfWarMesh", BattleScene.Child(vision.gameObject, "Fog").AddComponent<MeshRenderer>());
            var initial = BattleScene.Child(vision.gameObject, "InitialVision");
            BattleScene.Fill(initial.AddComponent<WarCharacterVisionHandler>());
            Add<WarStrengthWeakness>(root, "StrengthWeakness");
            var brain = Add<AIBrain>(root, "AI");
            Add<AITarget>(brain.gameObject, "Targets");
            var constants = Add<AIConstants>(brain.gameObject, "Frontliner");
            BattleScene.Set(brain, "ConstantsPairs", new List<AIConstantsPair> { new AIConstantsPair { AIType = WarAIType.Frontliner, Constants = constants } });

            // The shared war prefabs: the generals' small health bars and the grid cursor.
            var prefabs = Add<WarPrefabs>(root, "Prefabs");
            var healthBar = new GameObject("War Health Bar");
            healthBar.SetActive(false);
            BattleScene.Fill(healthBar.AddComponent<SmallHealthBar>());
            prefabs.HealthBarItem = new BattlePoolingSystem.PoolingItems(BattleScene.Asset(healthBar), 2);
            pool.Add(prefabs.HealthBarItem);
            uiController.WorldSpaceCanvas = BattleScene.Child(ui, "WorldSpaceCanvas");
            var cursor = new GameObject("WarCursor");
            cursor.AddComponent<SpriteRenderer>();
            prefabs.WarCursorItem = new BattlePoolingSystem.PoolingItems(BattleScene.Asset(cursor), grids);
            pool.Add(prefabs.WarCursorItem);
            var colors = Add<WarColorReference>(root, "Colors");
            colors.Red = Color.red;

            // The generals and their troops.
            var participant = table.Participant = Add<WarParticipant>(root, "Participants");
            participant.PlayerTroopSetting = WarParticipant.PlayerTroopSettingType.fixedNumber;
            participant.TroopStarter = new WarTroopStarter
            {
                AllyColor = Color.blue, Enemy1Color = Color.red, AllyStartingTroop = 100, Enemy1StartingTroop = 100,
                AllyStartingMorale = 50, Enemy1StartingMorale = 50, Enemy2StartingMorale = -1, Enemy3StartingMorale = -1,
            };
            foreach (var prefab in new[] { "Knight", "Soldier" })
            {
                pool.Add(new BattlePoolingSystem.PoolingItems(General("War Player " + prefab), 2));
            }

            // The scenario: once every enemy has fallen the war is won.
            var scenarios = Add<WarScenarioController>(root, "Scenarios");
            var scenario = BattleScene.Child(scenarios.gameObject, "Victory").AddComponent<WarScenario>();
            scenario.ScenarioID = "WIN";
            var trigger = scenario.gameObject.AddComponent<WarScenarioTrigger_FactionUnits>();
            trigger.isAllEnemyDead = true;
            scenario.ScenarioTriggers.Add(trigger);
            var win = scenario.gameObject.AddComponent<WarScenarioAction_GameUtility>();
            win.UtilityType = WarScenarioAction_GameUtility.WarUtilityType.WarEnd;
            win.IsVictory = true;
            scenario.ScenarioActions.Add(win);
            scenarios.InitialScenariosPrefabs = new List<GameObject> { scenario.gameObject };
            scenarios.ReservedScenariosPrefabs = new List<GameObject>();
            scenarios.WarReward = new List<VectorStringInteger>();

            var events = BattleScene.Child(root, "EventSystem");
            events.AddComponent<UnityEngine.EventSystems.EventSystem>();
            events.AddComponent<Rewired.Integration.UnityUI.RewiredStandaloneInputModule>();

            if (configure != null)
            {
                configure(table);
            }
            participant.AllyParticipants = table.Allies.ToArray();
            participant.EnemyParticipants = table.Enemies.ToArray();
            participant.Enemy2Participants = new WarParticipantModel[0];
            participant.Enemy3Participants = new WarParticipantModel[0];

            dbObject.SetActive(true);
            root.SetActive(true);
            return table;
        }

        /// <summary>
        /// Joins two grids with a road; from the first the second lies the given way.
        /// </summary>
        public GridConnection Road(Grid from, Grid to, WarDirection direction, ConnectionStatus status)
        {
            var go = BattleScene.Child(from.transform.parent.gameObject, "Road" + from.ID + "-" + to.ID);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<HideableByFog>();
            var road = go.AddComponent<GridConnection>();
            road.FirstGrid = from;
            road.SecondGrid = to;
            road.RoadStatus = status;
            road.IsVisible = true;
            from.Neighbors.Add(new GridNeighbor(to, road, direction));
            to.Neighbors.Add(new GridNeighbor(from, road, (WarDirection)(((int)direction + 4) % 8)));
            Roads.Add(road);
            return road;
        }

        /// <summary>
        /// A general's panel; the icon of the enemy's class sits in its own group, which the
        /// panel shows and hides.
        /// </summary>
        static CharacterPanel Panel(GameObject parent, string name)
        {
            var panel = Ui<CharacterPanel>(parent, name);
            panel.EnemyClassIcon.transform.SetParent(BattleScene.Child(panel.gameObject, "EnemyClass").transform, false);
            return panel;
        }

        static Card Card(GameObject parent, string name)
        {
            var go = BattleScene.Child(parent, name);
            go.AddComponent<RectTransform>();
            go.AddComponent<CanvasGroup>();
            return BattleScene.Fill(go.AddComponent<Card>());
        }

        /// <summary>
        /// A general's model: its health, buffs, sight, small health bar, the marker shown once it
        /// has acted, and a body that dissolves when it falls.
        /// </summary>
        static GameObject General(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var body = BattleScene.Child(go, "Body");
            body.AddComponent<MeshRenderer>();
            body.AddComponent<Rigidbody>();
            var character = go.AddComponent<WarCharacter>();
            character.Health = go.AddComponent<Health>();
            character.BuffHandler = go.AddComponent<WarCharacterBuffHandler>();
            character.BuffHandler._BuffedCharacter = character;
            character.BuffHandler.ActiveBuffs = new List<WarBuff>();
            character.VisionHandler = BattleScene.Fill(go.AddComponent<WarCharacterVisionHandler>());
            character.EndTurnMarker = BattleScene.Child(go, "EndTurnMarker");
            character.ParticleSpot = BattleScene.Child(go, "ParticleSpot").transform;
            character.Passive = new List<PassiveTypeAndChance>();
            return BattleScene.Asset(go);
        }

        /// <summary>
        /// Starts the war as the scene's igniter does and runs until the first general's turn has
        /// begun (for an ally, its command menu is up).
        /// </summary>
        public bool Start()
        {
            Igniter.InitiateWar();
            var command = State<CommandState>();
            return Engine.RunUntil(() => States.CurrentState.State == command && WarInfo.TurnController.PlayedCharacter.turnStarted
                && (!WarInfo.TurnController.PlayedCharacter.Controllable || Commands.gameObject.activeSelf), 1000);
        }

        public T State<T>() where T : WarState
        {
            return (T)States.WarStates.First(s => s.State is T).State;
        }

        public WarCharacter Unit(string uniqueID)
        {
            return Participant.Participants.Values.SelectMany(m => m).First(m => m.UniqueID == uniqueID).ParticipantObject.GetComponent<WarCharacter>();
        }
    }
}
