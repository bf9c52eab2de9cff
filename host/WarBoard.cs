// The war (grid tactical battles) as the game loads it: the war board in the "wararena" bundle (the igniter with the
// war's data, the states, the interface, the turn cards, the generals' shared prefabs) that the world's battle pool
// keeps, and a war table per war in the same bundle ("War Table " + the war's ID: the grids and roads, the generals
// and their troops, the scenario that ends the war, the AI), which the igniter puts on the board; the generals'
// models are in the "wargeneral" bundle. The world scene calls Register. Two tables: the skirmish's, which draws its
// enemy at random (SkirmishSetter) on the east end of a row of grids joined by roads, the ally's cavalry standing next
// to it; and the war a cutscene starts at Ostia, with its enemy placed there. The war is reached from play: the arena
// room (its builder calls Arena) holds the skirmish board and a soldier whose dialogue plays the Ostia war's cutscene,
// one of the cutscene assets Register adds.
// Art is blank: references a script holds that are not other parts of the game are plain objects (BattleArena.Fill).
using System;
using System.Collections.Generic;
using System.Linq;
using Calberix.War;
using UnityEngine;
using UnityEngine.UI;
using Grid = Calberix.War.Grid;

public static class WarBoard
{
    /// <summary>The war a cutscene starts at Ostia (StartWarFlux, WarLocation.WarLocationName.Ostia).</summary>
    public static readonly string MainWar = WarLocation.ReturnLocationName(WarLocation.WarLocationName.Ostia);
    /// <summary>The Ostia war's cutscene (under Resources "Cinematics/"), and the soldier at Ostia whose dialogue plays it.</summary>
    public const string OstiaCutscene = "War/Ostia War", OstiaSoldier = "Ostia Soldier";
    public const int OstiaSoldierTalk = 130;

    public static void Register()
    {
        Resources.Register("wararena/WarBoard", Engine.MakePrefab(Board()));
        Resources.Register("wararena/War Table " + GameData.TestSkirmish, Engine.MakePrefab(Table(GameData.TestSkirmish, 3, true)));
        Resources.Register("wararena/War Table " + MainWar, Engine.MakePrefab(Table(MainWar, 3, false)));
        foreach (var model in new[] { "Knight", "Soldier" })
            Resources.Register("wargeneral/War Player " + model, General("War Player " + model));
        var gridBody = new GameObject("Grid Body");
        gridBody.AddComponent<SpriteRenderer>();
        Resources.Register("wararena/Grid Body", Engine.MakePrefab(gridBody));
        // The hit every class's attack shows (WarClassDataModel.HitParticleName), an arcana's casting and the ally's arcana, from the particle bundle.
        foreach (var particle in new[] { "WarHitParticle", "ArcanaCastParticle", GameData.WarArcanaParticle })
            Resources.Register("particle/" + particle, Engine.MakePrefab(new GameObject(particle)));
        Resources.Register(WorldSceneManager.PathToScene + OstiaCutscene, WarCutscene());
        GameData.AddWarDialogues();
        if (WarDemo.Play != null)
            new GameObject("WarDemo").AddComponent<WarDemo>();
    }

    // ---- the war reached from play ----

    /// <summary>
    /// The Ostia war's cutscene: a Flux sequence whose StartWarFlux (fired by a send-message event, as the timeline
    /// does) takes the party into the war at Ostia; after it the party is back in the arena.
    /// </summary>
    static GameObject WarCutscene()
    {
        var sequence = new GameObject("Ostia War Sequence");
        sequence.SetActive(false);
        sequence.AddComponent<Flux.FSequence>();
        var start = Cutscenes.Event<Flux.FSendMessageEvent>(sequence, "Start War", Cutscenes.BlankLength);
        start.MethodName = "FireEvent";
        var war = start.gameObject.AddComponent<StartWarFlux>();
        war.Area = WarLocation.WarLocationName.Ostia;
        war.TransData = new TransitionData { AfterFinishedGoTo = GameplayType.World, WorldDestination = GameData.ArenaRoom + "," + GameData.ArenaPortal };
        var cutscene = new GameObject("Ostia War");
        cutscene.SetActive(false);
        var player = cutscene.AddComponent<SequencePlayerFlux>();
        player.Sequencer = Game.Prefab(sequence);
        player.DestroySequenceOnDestroy = true;
        return Game.Prefab(cutscene);
    }

    /// <summary>
    /// The arena's objects for the war (the arena room's builder calls this): the skirmish board, which opens the
    /// skirmish menu when the leader interacts with it, and a soldier whose talk plays the Ostia war's cutscene.
    /// </summary>
    public static void Arena(GameObject room)
    {
        var board = BattleArena.Child(room, "SkirmishBoard");
        board.transform.localPosition = new Vector3(3f, 0f, 0f);
        board.AddComponent<BoxCollider>().isTrigger = true;
        board.AddComponent<SkirmishBoard>();
        var soldier = BattleArena.Child(room, OstiaSoldier);
        soldier.transform.localPosition = new Vector3(-3f, 0f, 0f);
        soldier.AddComponent<NormalNPC>().DialogueIdNames.Add(OstiaSoldierTalk.ToString());
        var talk = BattleArena.Child(soldier, "TalkTrigger");
        talk.AddComponent<BoxCollider>().isTrigger = true;
        talk.AddComponent<NPCDialogTriggerEvent>();
    }

    // ---- the board ----

    /// <summary>The board, built inactive: its copy wakes when the world takes it out of the pool for a war.</summary>
    static GameObject Board()
    {
        var root = new GameObject("WarBoard");
        root.SetActive(false);
        root.AddComponent<WarIgniter>().WarID = string.Empty;
        BattleArena.Fill(root.AddComponent<WarDynamicGeneralSetter>());
        Data(root);

        // The states.
        var statesObject = BattleArena.Child(root, "States");
        var states = statesObject.AddComponent<StateController>();
        Game.Set(states, "FirstState", WarStateEnum.WarStart);
        states.LegendController = Add<WarLegends>(statesObject, "Legends");
        states.LegendController.Pairs = new List<WarLegends.LegendAndStatePair>();
        var handler = BattleArena.Child(statesObject, "BattleHandler").AddComponent<WarBattleHandler>();
        var list = new List<WarStateEnumPair>();
        T State<T>(WarStateEnum e) where T : WarState
        {
            var state = Add<T>(statesObject, e.ToString());
            list.Add(new WarStateEnumPair { StateEnum = e, State = state });
            return state;
        }
        State<WarStartState>(WarStateEnum.WarStart);
        var command = State<CommandState>(WarStateEnum.Command);
        Game.Set(State<ChooseAttackState>(WarStateEnum.ChooseAttack), "BattleHandler", handler);
        State<BattleState>(WarStateEnum.Battle);
        State<CheckDeadState>(WarStateEnum.CheckChracterDead);
        State<WarSpecialEventState>(WarStateEnum.WarSpecialEvent).OutpostIdx = new List<int>();
        EndAnimation(State<EndWarState>(WarStateEnum.WarEnd));

        // The interface.
        var ui = BattleArena.Child(root, "UI");
        var uiController = Add<WarUIController>(ui, "WarUI");
        uiController.MainUI = Group(ui, "MainUI");
        uiController.TopPanel = Group(ui, "TopPanel");
        uiController.CardPanel = Group(ui, "CardPanel");
        var morale = Add<Morales>(uiController.TopPanel.gameObject, "Morale");
        foreach (var bar in new[] { "LeftFactionBar", "RightFactionBar", "MidLeftFactionBar", "MidRightFactionBar" })
            Game.Set(morale, bar, BattleArena.Child(morale.gameObject, bar).AddComponent<Image>().rectTransform);
        var panels = Add<CharacterPanelController>(ui, "CharacterPanels");
        Game.Set(panels, "AllyPanels", Enumerable.Range(0, 3).Select(i => Panel(panels.gameObject, "Ally" + i, 300f)).ToArray());
        Game.Set(panels, "EnemyPanels", Enumerable.Range(0, 3).Select(i => Panel(panels.gameObject, "Enemy" + i, -300f)).ToArray());
        var triggers = BattleArena.Child(ui, "Triggers");
        triggers.AddComponent<Animator>();
        triggers.AddComponent<CanvasGroup>();
        BattleArena.Fill(triggers.AddComponent<WarBattleTriggersHandler>());

        // The command menu: Move, Attack, Arcana, Defend and End Turn side by side.
        var commands = Add<WarCommandController>(ui, "Commands");
        commands.CommandButton = new WarCommandButton[5];
        for (int i = 0; i < 5; i++)
        {
            var button = BattleArena.Child(commands.gameObject, ((WarCommand)i).ToString()).AddComponent<RectTransform>();
            button.anchoredPosition = new Vector2(100 * i, 0);
            var b = button.gameObject.AddComponent<Button>();
            PersistentCall.On(b, commands, "ChooseCommand", i);
            commands.CommandButton[i] = new WarCommandButton
            {
                CommandType = (WarCommand)i, CommandButton = b, Icon = BattleArena.Child(button.gameObject, "Icon").AddComponent<Image>(),
                CommandName = "WC-" + i, Description = "WD-" + i,
            };
        }
        var selection = Add<SelectionPanel>(ui, "Selection");
        selection.Panel = Group(selection.gameObject, "Panel");
        selection.LastActive = commands.CommandButton[0].CommandButton.gameObject;
        commands.gameObject.SetActive(false);
        command.WarCommandController = commands;
        command.selectionPanel = selection;
        command.objectivePanel = Ui<ObjectivePanel>(ui, "Objectives");

        // The states the war's code changes to beside these: moving (the path's choice and its walk), turning,
        // defending (its buffs by ID in the war database), the arcana's aim and its cast, looking round the board,
        // the turn order, a general's details, and the preparation before a war (opening, deployment).
        var fieldInfo = Ui<WarFieldInfo>(root, "FieldInfo");
        var move = State<MoveState>(WarStateEnum.ChooseMove);
        Game.Set(move, "FieldInfo", fieldInfo);
        State<CommandMoveAnimationState>(WarStateEnum.CommandMoveAnimation);
        State<RotationState>(WarStateEnum.Rotation);
        var defend = State<DefendState>(WarStateEnum.Defend);
        defend.defendBuffID = GameData.WarDefendBuff;
        defend.mercenaryDefendBuffID = GameData.WarDefendBuff;
        defend.pikemanSTRBuffID = GameData.WarPikemanStrBuff;
        defend.pikemanCounterBuffID = GameData.WarPikemanCounterBuff;
        var arcana = State<ChooseArcanaState>(WarStateEnum.ChooseArcana);
        Game.Set(arcana, "AllyInfoPanel", Ui<ArcanaInfoPanel>(ui, "AllyArcana"));
        Game.Set(arcana, "EnemyInfoPanel", Ui<ArcanaInfoPanel>(ui, "EnemyArcana"));
        State<ExecuteArcanaState>(WarStateEnum.ArcanaExecute);
        var roaming = State<RoamingState>(WarStateEnum.Roaming);
        roaming.fieldInfo = fieldInfo;
        var pointer = Add<RoamingPointer>(statesObject, "RoamingPointer");
        pointer.RoamingState = roaming;
        Game.Set(roaming, "roamingPointer", pointer);
        Game.Set(roaming, "objectivePanel", command.objectivePanel);
        State<CheckTurnState>(WarStateEnum.CheckTurn).Pointer = Card(ui, "TurnPointer");
        State<CheckDetailState>(WarStateEnum.CheckDetail).panel = new[] { Ui<GeneralDetailPanel>(ui, "AllyDetail"), Ui<GeneralDetailPanel>(ui, "EnemyDetail") };
        State<OpeningState>(WarStateEnum.Opening);
        State<PreparationState>(WarStateEnum.Preparation);
        State<DeploymentState>(WarStateEnum.Deployment);
        State<ConfirmPreparationState>(WarStateEnum.ConfirmPreparation).panel = selection;
        states.WarStates = list.ToArray();

        // The turn cards.
        var turns = Add<WarTurnController>(root, "Turns");
        var cards = turns.CardController = Add<CardsController>(ui, "Cards");
        cards.CardParents = Enumerable.Range(0, 8).Select(i => BattleArena.Child(cards.gameObject, "Slot" + i).AddComponent<RectTransform>().transform).ToArray();
        cards.InactiveCards = Enumerable.Range(0, 8).Select(i => Card(cards.gameObject, "Card" + i)).ToList();
        cards.ActiveCards = new List<Card>();
        cards.CurrentTurnCard = Card(cards.gameObject, "CurrentTurn");

        Add<WarStrengthWeakness>(root, "StrengthWeakness");
        var colors = Add<WarColorReference>(root, "Colors");
        colors.Red = Color.red;

        // The generals' shared prefabs: their small health bars and the grid cursor (the world's battle pool takes them
        // from the particle bundle).
        var prefabs = Add<WarPrefabs>(root, "Prefabs");
        var healthBar = new GameObject("War Health Bar");
        healthBar.SetActive(false);
        BattleArena.Fill(healthBar.AddComponent<SmallHealthBar>());
        prefabs.HealthBarItem = new BattlePoolingSystem.PoolingItems(Game.Prefab(healthBar), 2);
        Resources.Register("particle/" + healthBar.name, healthBar);
        uiController.WorldSpaceCanvas = BattleArena.Child(ui, "WorldSpaceCanvas");
        var cursor = new GameObject("WarCursor");
        cursor.AddComponent<SpriteRenderer>();
        prefabs.WarCursorItem = new BattlePoolingSystem.PoolingItems(Engine.MakePrefab(cursor), 4);
        Resources.Register("particle/" + cursor.name, cursor);
        // The small panels a grid shows over its generals (on the interface's scaled canvas), and the buffs' pop-ups.
        var smallPanels = BattleArena.Child(ui, "SmallPanels");
        smallPanels.AddComponent<CanvasScaler>();
        var smallPanel = new GameObject("War Small Panel");
        smallPanel.SetActive(false);
        smallPanel.AddComponent<RectTransform>();
        BattleArena.Fill(smallPanel.AddComponent<SmallCharacterPanel>(), true);
        prefabs.SmallPanelItem = new BattlePoolingSystem.PoolingItems(Game.Prefab(smallPanel), 2) { parent = smallPanels };
        var popup = new GameObject("War Buff Popup");
        popup.SetActive(false);
        popup.AddComponent<RectTransform>();
        popup.AddComponent<TMPro.TextMeshProUGUI>();
        popup.AddComponent<BuffTextPopup>();
        prefabs.BuffPopupItem = new BattlePoolingSystem.PoolingItems(Game.Prefab(popup), 2) { parent = uiController.WorldSpaceCanvas };
        foreach (var item in new[] { prefabs.SmallPanelItem, prefabs.BuffPopupItem })
            Resources.Register("particle/" + item.prefabname, item.prefab);
        return root;
    }

    /// <summary>
    /// The war's data (WarDB): the generals, the classes and what each command costs.
    /// </summary>
    static void Data(GameObject root)
    {
        var db = root.AddComponent<WarDB>();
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
        foreach (var c in GameData.WarClasses())
            db.WarClassDB.AddValue(c);
        foreach (var g in GameData.WarGenerals())
            db.WarCharacterDB.AddValue(g);
        foreach (var b in GameData.WarBuffs())
            db.WarbuffDB.AddValue(b);
    }

    /// <summary>
    /// The end of the war: an animator that plays the victory or the defeat, whose clip's last event (WarEndListener,
    /// played by BattleClips) hands the war on; a fader and the end image.
    /// </summary>
    static void EndAnimation(EndWarState end)
    {
        var animator = BattleArena.Child(end.gameObject, "WarEnd");
        animator.AddComponent<Animator>();
        animator.AddComponent<WarEndListener>();
        animator.AddComponent<BattleClips>();
        Game.Set(end, "WarEndAnimator", animator.GetComponent<Animator>());
    }

    // ---- a war's table ----

    /// <summary>
    /// A war's table: a row of grids joined by normal roads (West to East), the generals (the ally's cavalry on grid
    /// 1; for a skirmish the enemy drawn by the SkirmishSetter on the last grid, else a pikeman there), the scenario
    /// that wins the war once every enemy has fallen and loses it once every ally has, and the AI. Built inactive.
    /// </summary>
    public static GameObject Table(string warId, int gridCount, bool skirmish)
    {
        var root = new GameObject("War Table " + warId);
        root.SetActive(false);

        var field = BattleArena.Child(root, "Field");
        var gridController = Add<GridController>(field, "Grids");
        gridController.GridTypes = new[] { GridTypeEnum.Plain, GridTypeEnum.Forest, GridTypeEnum.Base }
            .Select(t => new GridType { Type = t, TypeName = t.ToString(), MoveCost = 1, BodyPrefabName = "Grid Body", GridIcon = Resources.Load<Sprite>("Art/" + t) })
            .ToArray();
        gridController.EffectTypes = new[] { SpecialGridEffect.Burn };
        var drawer = Add<GridInitialDrawer>(gridController.gameObject, "Drawer");
        Game.Set(drawer, "MapIsVisible", true);
        drawer.deltaCoord = 4;
        drawer.DrawnGrids = new List<Grid>();
        drawer.DrawnConnections = new List<GridConnection>();
        var outposts = Add<WarOutpostController>(gridController.gameObject, "Outposts");
        outposts.Outposts = new List<Outpost>();
        for (int i = 0; i < gridCount; i++)
        {
            var go = BattleArena.Child(drawer.gameObject, "Grid" + i);
            go.transform.position = new Vector3(4 * i, 0, 0);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider>();
            go.AddComponent<HideableByFog>();
            var grid = go.AddComponent<Grid>();
            grid.ID = i;
            grid.Type = GridTypeEnum.Plain;
            grid.Neighbors = new List<GridNeighbor>();
            grid.ActiveSmallPanels = new List<GameObject>();
            drawer.DrawnGrids.Add(grid);
        }
        for (int i = 0; i + 1 < gridCount; i++)
            Road(drawer.DrawnGrids[i], drawer.DrawnGrids[i + 1], WarDirection.East, ConnectionStatus.Normal);
        Add<MovementController>(field, "Movement");
        var vision = Add<WarVisionController>(field, "Vision");
        Game.Set(vision, "FogOfWarMesh", BattleArena.Child(vision.gameObject, "Fog").AddComponent<MeshRenderer>());
        BattleArena.Fill(BattleArena.Child(vision.gameObject, "InitialVision").AddComponent<WarCharacterVisionHandler>());

        var brain = Add<AIBrain>(root, "AI");
        Add<AITarget>(brain.gameObject, "Targets");
        var constants = Add<AIConstants>(brain.gameObject, "Constants");
        Game.Set(brain, "ConstantsPairs", Enum.GetValues(typeof(WarAIType)).Cast<WarAIType>()
            .Select(t => new AIConstantsPair { AIType = t, Constants = constants }).ToList());

        // The generals and their troops.
        var participant = Add<WarParticipant>(root, "Participants");
        participant.PlayerTroopSetting = WarParticipant.PlayerTroopSettingType.fixedNumber;
        participant.TroopStarter = new WarTroopStarter
        {
            AllyColor = Color.blue, Enemy1Color = Color.red, AllyStartingTroop = 100, Enemy1StartingTroop = 100,
            AllyStartingMorale = 50, Enemy1StartingMorale = 50, Enemy2StartingMorale = -1, Enemy3StartingMorale = -1,
        };
        participant.AllyParticipants = new[] { General(GameData.WarAllyUnit, GameData.WarAlly, WarFaction.Ally, 1, WarDirection.East) };
        participant.Enemy2Participants = new WarParticipantModel[0];
        participant.Enemy3Participants = new WarParticipantModel[0];
        var last = drawer.DrawnGrids[gridCount - 1];
        if (skirmish)
        {
            // One enemy, drawn on the last grid (every other grid within reach of it is left out).
            participant.EnemyParticipants = new WarParticipantModel[0];
            var setter = participant.Skirmish = participant.gameObject.AddComponent<SkirmishSetter>();
            setter.Enemy1RandomConfiguration = new SkirmishFactionData
            {
                Faction = WarFaction.Enemy1, TotalUnitCount = 1,
                Units = new List<RawParticipantModel> { new RawParticipantModel { ID = GameData.WarEnemy, BaseUniqueID = GameData.WarEnemyUnit, AIType = WarAIType.Frontliner } },
                Groups = new List<RandomGeneralGroup> { new RandomGeneralGroup { SpawnableCenterGrid = new List<Grid> { last },
                    ExceptionGrid = drawer.DrawnGrids.Take(gridCount - 1).ToList(), FaceDirection = WarDirection.West, min = 1, max = 1 } },
            };
        }
        else
        {
            participant.EnemyParticipants = new[] { General(GameData.WarEnemyUnit, GameData.WarEnemy, WarFaction.Enemy1, last.ID, WarDirection.West) };
        }

        // The scenarios: every enemy fallen wins the war, every ally fallen loses it.
        var scenarios = Add<WarScenarioController>(root, "Scenarios");
        scenarios.InitialScenariosPrefabs = new List<GameObject> { Scenario(scenarios, "WIN", true), Scenario(scenarios, "LOSE", false) };
        scenarios.ReservedScenariosPrefabs = new List<GameObject>();
        // A war (not a skirmish, whose reward is the menu's) gives its treasure.
        scenarios.WarReward = skirmish ? new List<VectorStringInteger>() : new List<VectorStringInteger> { new VectorStringInteger { x = GameData.StartItem, y = 1 } };
        return root;
    }

    static GameObject Scenario(WarScenarioController scenarios, string id, bool victory)
    {
        var scenario = BattleArena.Child(scenarios.gameObject, id).AddComponent<WarScenario>();
        scenario.ScenarioID = id;
        var trigger = scenario.gameObject.AddComponent<WarScenarioTrigger_FactionUnits>();
        if (victory)
            trigger.isAllEnemyDead = true;
        else
        {
            trigger.nCharacterDeadFaction = WarFaction.Ally;
            trigger.nCharacterDead = -1;
        }
        scenario.ScenarioTriggers.Add(trigger);
        var end = scenario.gameObject.AddComponent<WarScenarioAction_GameUtility>();
        end.UtilityType = WarScenarioAction_GameUtility.WarUtilityType.WarEnd;
        end.IsVictory = victory;
        scenario.ScenarioActions.Add(end);
        return scenario.gameObject;
    }

    public static WarParticipantModel General(string uniqueID, string id, WarFaction faction, int grid, WarDirection facing)
    {
        return new WarParticipantModel
        {
            UniqueID = uniqueID, ID = id, Faction = faction, GridID = grid, startDirection = facing,
            Controllable = faction == WarFaction.Ally, AIType = WarAIType.Frontliner,
        };
    }

    /// <summary>Joins two grids of a table with a road, which the table draws; from the first the second lies the given way.</summary>
    public static GridConnection Road(Grid from, Grid to, WarDirection direction, ConnectionStatus status)
    {
        var go = BattleArena.Child(from.transform.parent.gameObject, "Road" + from.ID + "-" + to.ID);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<HideableByFog>();
        var road = go.AddComponent<GridConnection>();
        road.FirstGrid = from;
        road.SecondGrid = to;
        road.RoadStatus = status;
        road.IsVisible = true;
        from.Neighbors.Add(new GridNeighbor(to, road, direction));
        to.Neighbors.Add(new GridNeighbor(from, road, (WarDirection)(((int)direction + 4) % 8)));
        from.transform.parent.GetComponent<GridInitialDrawer>().DrawnConnections.Add(road);
        return road;
    }

    // ---- parts ----

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return BattleArena.Fill(BattleArena.Child(parent, name).AddComponent<T>());
    }

    /// <summary>A part of the interface: laid out by its RectTransform, faded by its CanvasGroup.</summary>
    static T Ui<T>(GameObject parent, string name) where T : Component
    {
        var go = BattleArena.Child(parent, name);
        go.AddComponent<RectTransform>();
        go.AddComponent<CanvasGroup>();
        return BattleArena.Fill(go.AddComponent<T>());
    }

    static CanvasGroup Group(GameObject parent, string name)
    {
        return BattleArena.Child(parent, name).AddComponent<CanvasGroup>();
    }

    /// <summary>
    /// A general's panel; the icon of the enemy's class and the damage and trigger texts sit each in its own group,
    /// which the panel shows (they start hidden); the panel slides in from off the screen's side to its place.
    /// </summary>
    static CharacterPanel Panel(GameObject parent, string name, float x)
    {
        var panel = Ui<CharacterPanel>(parent, name);
        panel.ShowXPosition = x;
        panel.HideXPosition = -x;
        foreach (Component part in new Component[] { panel.EnemyClassIcon, panel.DamageText, panel.TroopDamageText, panel.TriggerInfoText })
        {
            part.transform.SetParent(BattleArena.Child(panel.gameObject, part.name + "Group").transform, false);
            part.transform.parent.gameObject.SetActive(false);
        }
        return panel;
    }

    static Card Card(GameObject parent, string name)
    {
        var go = BattleArena.Child(parent, name);
        go.AddComponent<RectTransform>();
        go.AddComponent<CanvasGroup>();
        return BattleArena.Fill(go.AddComponent<Card>());
    }

    /// <summary>
    /// A general's model (the war general bundle): its health, buffs, sight, the marker shown once it has acted, and
    /// a body that dissolves when it falls.
    /// </summary>
    static GameObject General(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var body = BattleArena.Child(go, "Body");
        body.AddComponent<MeshRenderer>();
        body.AddComponent<Rigidbody>();
        var character = go.AddComponent<WarCharacter>();
        character.Health = go.AddComponent<Health>();
        character.BuffHandler = go.AddComponent<WarCharacterBuffHandler>();
        character.BuffHandler._BuffedCharacter = character;
        character.BuffHandler.ActiveBuffs = new List<WarBuff>();
        character.VisionHandler = BattleArena.Fill(go.AddComponent<WarCharacterVisionHandler>());
        character.EndTurnMarker = BattleArena.Child(go, "EndTurnMarker");
        character.ParticleSpot = BattleArena.Child(go, "ParticleSpot").transform;
        character.Passive = new List<PassiveTypeAndChance>();
        return Game.Prefab(go);
    }
}

/// <summary>
/// The arena's skirmish board as its scene holds it: while the leader's reach ("Interaction") is on it, its talk mark
/// shows and the leader's interaction opens the skirmish menu (SkirmishUIEvent).
/// </summary>
public class SkirmishBoard : InteractionTrigger
{
    void OnTriggerEnter(Collider c)
    {
        if (c.tag != "Interaction")
            return;
        c.GetComponent<InteractionListener>().AddEvent(this);
        if (!EventManager.Instance.HasListener<Interact>(Open))
            EventManager.Instance.AddListener<Interact>(Open);
        PopUpUI.CallDialogueMarkPopUp(c.GetComponent<DialogueHelperReference>().helper, true, true);
    }

    void OnTriggerExit(Collider c)
    {
        if (c.tag != "Interaction")
            return;
        c.GetComponent<InteractionListener>().RemoveEvent(this);
        RemoveListener();
    }

    void OnDisable()
    {
        RemoveListener();
    }

    public override void RemoveListener()
    {
        if (EventManager.Instance != null)
            EventManager.Instance.RemoveListener<Interact>(Open);
        PopUpUI.CallDialogueMarkPopUp(null, false);
    }

    void Open(Interact e)
    {
        RemoveListener();
        EventManager.Instance.TriggerEvent(new SkirmishUIEvent(true));
    }
}
