// The world beyond the start room, as the map tables and the area bundles hold it: the Tel Harran market (fast travel
// point) and its city map, a dungeon of hazards and puzzles (quicksand and a cliff, a frozen pass with its stone
// puzzle and a camp fire, a misty wood of illusion paths, an altar with its stone order puzzle), the harbour town
// (fast travel point, heal point, wishing well) and the world map between the cities. Only what the world's code
// reads is built: trigger colliders, the game's trigger scripts, their children and settings.
// WorldScene calls Build (the world's frost overlay); GameData calls Map and Data.
using System.Collections;
using System.Collections.Generic;
using Calberix.database;
using DialoguerCore;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public static class Explore
{
    public const string Market = "Tel_Harran_Market", CityMap = "Tel_Harran_Citymap";
    public const string Cave = "Hazard Cave", CaveEntrance = "Hazard_Cave_Entrance", CaveIce = "Hazard_Cave_Ice",
        CaveMist = "Hazard_Cave_Mist", CaveAltar = "Hazard_Cave_Altar";
    public const string Harbor = "Harbor Town", Square = "Harbor_Town_Square";
    public const string World = "World Map", WorldRoom = "World_Map";
    public const string FastTravelPortal = "Portal_Fast_Travel", FastTravelScreenName = "FastTravelUI";
    /// <summary>The innkeeper's offer (Yes: the night's cutscene) and the coachman's (the fast travel screen), by number.</summary>
    public const int InnStay = 20, Coachman = 21;
    /// <summary>The altar's keeper: Yes puts the altar's stones back (ResetAlterPuzzle), by number.</summary>
    public const int AltarReset = 25;
    /// <summary>The inn's night: the party sleeps (healed to full) and wakes back in the world.</summary>
    public const string InnNight = "Inn Night";
    /// <summary>The wishing well's one prize, and the fast travel fare between the two cities.</summary>
    public const string WishPrize = "Wish_Charm";
    public const int Fare = 30;

    // ---- the world scene's part ----

    /// <summary>
    /// The frost overlay on the world canvas (what frostbite shows and does to the party) and the fast travel screen
    /// (hidden; the in-game UI holder, UIController, shows it as its FastTravelUI).
    /// </summary>
    public static void Build(GameObject leader, Transform canvas)
    {
        FastTravelScreen(canvas);
        if (Tour)
            new GameObject("Tourist").AddComponent<Tourist>();

        var frost = Game.UI("FrostBite", canvas);
        frost.SetActive(false);
        var effect = frost.AddComponent<FrostBiteEffect>();
        Game.Set(effect, "FirstSprite", Overlay("First", frost.transform));
        Game.Set(effect, "SecondSprite", Overlay("Second", frost.transform));
        Game.Set(effect, "DamageSprite", Overlay("Damage", frost.transform));
        Game.Set(effect, "SecondSpriteMaxA", 120f);
        Game.Set(effect, "DamageSpriteDuration", 0.5f);
        frost.SetActive(true);
    }

    /// <summary>
    /// The coachman's screen: the unlocked fast travel points (one button each, the fare paid on choosing), the focused
    /// point's city, and Back.
    /// </summary>
    static FastTravelController FastTravelScreen(Transform canvas)
    {
        var screen = Game.UI(FastTravelScreenName, canvas);
        screen.SetActive(false);
        var animator = screen.AddComponent<Animator>();
        var info = Game.UI("CityInfo", screen.transform).AddComponent<FastTravelInfo>();
        info.InfoHolder = info.gameObject;
        info.CityNameText = Game.Label("Name", info.transform);
        info.CityDescriptionText = Game.Label("Description", info.transform);

        var list = Game.UI("Points", screen.transform);
        var points = list.AddComponent<GenerateFastTravelPoint>();
        var button = Game.Button("Point", null);
        button.gameObject.SetActive(false);
        Game.Label("Label", button.transform);
        points.ButtonPrefab = Game.Prefab(button.gameObject).GetComponent<Button>();
        var scroller = list.AddComponent<Calberix.UI.ScrollController>();
        scroller.ScrollbarTarget = Game.UI("Scrollbar", screen.transform).AddComponent<Scrollbar>();
        points.ScrollerController = scroller;

        var travel = screen.AddComponent<FastTravelController>();
        points.Controller = travel;
        Game.Set(travel, "CityInfoHandler", info);
        Game.Set(travel, "FastTravelGenerator", points);
        Game.Set(travel, "FTAnimator", animator);
        Game.Button("Back", screen.transform, travel.Close);
        // Cancel on a point, or on the scroll bar when there is none, closes the screen as Back does.
        SavedEntry.On(points.ButtonPrefab.gameObject, SavedEntry.Kind.Cancel, travel, "Close", false);
        SavedEntry.On(scroller.ScrollbarTarget.gameObject, SavedEntry.Kind.Cancel, travel, "Close", false);
        screen.AddComponent<MenuClips>();
        return travel;
    }

    static Image Overlay(string name, Transform parent)
    {
        var image = Game.UI(name, parent).AddComponent<Image>();
        image.color = new Color(1f, 1f, 1f, 0f);
        return image;
    }

    /// <summary>The host's --explore option: once the world has started, the leader walks through a few rooms.</summary>
    public static bool Tour;

    /// <summary>
    /// The --explore walk: west out of the start room through its door into the market, then east through the market's
    /// door into the cave and north over the quicksand into the frozen pass, and back south out of it, the physics sending
    /// its trigger messages meanwhile; each arrival is printed, and the frost's effects in the pass and after it.
    /// </summary>
    class Tourist : MonoBehaviour
    {
        static GameObject Leader { get { return AreaController.Instance.CurrPlayer; } }

        IEnumerator Start()
        {
            int calm = 0;
            yield return new WaitUntil(() => (calm = Game.InControl() && GlobalGameStatus.Instance.IsStateNormal() ? calm + 1 : 0) > 30);
            yield return WalkInto(-1f, 0f, Market);
            yield return WalkInto(1f, 0f, CaveEntrance);
            yield return WalkInto(0f, 1f, CaveIce);
            yield return Wait(8f, "in the frozen pass");
            yield return WalkInto(0f, -1f, CaveEntrance);
            yield return Wait(8f, "out of the pass");
        }

        /// <summary>Stands for the seconds, then prints the leader's run speed and health (what frostbite changes).</summary>
        IEnumerator Wait(float seconds, string where)
        {
            yield return new WaitForSeconds(seconds);
            System.Console.WriteLine("[host] explore: " + where + " after " + seconds + " s: run speed " + Leader.GetComponent<PlayerController>().runSpeed
                + ", health " + PartyManager.Instance.CharacterParty[0].GetHealth().Value);
        }

        IEnumerator Arrive(string room)
        {
            yield return new WaitUntil(() => AreaController.Instance.CurrPrefab != null && AreaController.Instance.CurrPrefab.name == room
                && Game.InControl() && GlobalGameStatus.Instance.IsStateNormal());
            System.Console.WriteLine("[host] explore: " + AreaController.Instance.CurrAreaData.AreaId + " / " + room + " at " + Leader.transform.position);
        }

        IEnumerator WalkInto(float horizontal, float vertical, string room)
        {
            ReInput.SetActionAxis("Horizontal", horizontal);
            ReInput.SetActionAxis("Vertical", vertical);
            yield return new WaitUntil(() => Leader.GetComponent<PlayerController>().ControllerState != PlayerController.PlayerControllerState.Normal);
            ReInput.SetActionAxis("Horizontal", 0f);
            ReInput.SetActionAxis("Vertical", 0f);
            yield return Arrive(room);
        }
    }

    /// <summary>The --keys script's "print world": the party's health, the leader's run speed, the items, what the room holds switched off, what the windows show and the facts.</summary>
    public static void PrintWorld()
    {
        if (AreaController.Instance == null || AreaController.Instance.CurrPlayer == null)
            return;
        var items = new List<string>();
        foreach (var tab in PartyManager.Instance.Inventory.Items)
            foreach (ItemSlot slot in tab)
                if (slot.ItemMaster != null) items.Add(slot.ItemMaster._ID + " x" + slot.Stack);
        var off = new List<string>();
        foreach (Transform t in AreaController.Instance.CurrRoom.GetComponentsInChildren<Transform>(true))
            if (!t.gameObject.activeSelf) off.Add(t.parent.name + "/" + t.name);
        // What the windows show: the treasure window's rows, the world map's city name.
        var shown = new List<string>();
        foreach (TreasureItemData row in Object.FindObjectsOfType<TreasureItemData>())
            shown.Add("the treasure window " + row.TreasureName.text + " x" + row.TreasureAmount.text);
        foreach (WorldCityInfo city in Object.FindObjectsOfType<WorldCityInfo>())
            shown.Add("City_Info " + city.GetComponentInChildren<Text>().text);
        System.Console.WriteLine("[keys] world: health " + string.Join(", ", PartyManager.Instance.CharacterParty.ConvertAll(c => c._ID + " " + c.GetHealth().Value + "/" + c.GetHealth().MaxValue))
            + "; run speed " + AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().runSpeed + "; items " + string.Join(", ", items) + "; switched off in the room: " + string.Join(", ", off) + (shown.Count > 0 ? "; shown: " + string.Join(", ", shown) : "")
            + "; facts " + string.Join(", ", PartyManager.Instance.WorldInfo.LatestFacts.ConvertAll(f => f.Name + "=" + f.Value)));
    }

    /// <summary>Walks the leader with the movement axes straight to a point of the floor (at most 10 s, and only while he
    /// is the player's), the physics sending his contacts on the way.</summary>
    public static IEnumerator WalkTo(Vector3 point)
    {
        var leader = AreaController.Instance.CurrPlayer.transform;
        for (float until = Time.time + 10f; Time.time < until; )
        {
            Vector3 way = point - leader.position;
            way.y = 0f;
            if (way.magnitude < 0.15f || !Game.InControl())
                break;
            ReInput.SetActionAxis("Horizontal", way.normalized.x);
            ReInput.SetActionAxis("Vertical", way.normalized.z);
            yield return null;
        }
        ReInput.SetActionAxis("Horizontal", 0f);
        ReInput.SetActionAxis("Vertical", 0f);
        yield return null;
    }

    /// <summary>Walks the leader a few steps south of someone (out of his reach) and then up to him, so that his reach enters anew.</summary>
    public static IEnumerator WalkUpTo(Transform person)
    {
        yield return WalkTo(person.position + new Vector3(0f, 0f, -2.5f));
        yield return WalkTo(person.position + new Vector3(0f, 0f, -0.7f));
    }

    /// <summary>Walks the leader with the movement axes for some frames, the physics sending its trigger messages.</summary>
    public static void Walk(float horizontal, float vertical, int frames)
    {
        ReInput.SetActionAxis("Horizontal", horizontal);
        ReInput.SetActionAxis("Vertical", vertical);
        Engine.Step(frames);
        ReInput.SetActionAxis("Horizontal", 0f);
        ReInput.SetActionAxis("Vertical", 0f);
    }

    // ---- the data asset's part ----

    public static void Data(Database db)
    {
        db.FastTravelDatabase.AddValue(FastTravel(GameData.StartArea, Harbor));
        db.FastTravelDatabase.AddValue(FastTravel(Harbor, GameData.StartArea));
        GameData.AddHealingItem(db, WishPrize, 50);
        Dialogue(InnStay,
            new TextPhase { name = "Innkeeper", text = "A bed for the night?", choices = new[] { "Yes", "No" }, choiceNext = new[] { 1, 2 } },
            new SendMessagePhase { message = "PlayCutscene", metadata = InnNight, next = 2 },
            new EndPhase());
        Dialogue(AltarReset,
            new TextPhase { name = "Keeper", text = "Shall I set the stones back?", choices = new[] { "Yes", "No" }, choiceNext = new[] { 1, 2 } },
            new SendMessagePhase { message = "ResetAlterPuzzle", metadata = "0", next = 2 },
            new EndPhase());
        // The coachman's last words wait for his screen to close (the world's UIController sets global boolean 5 then).
        Dialogue(Coachman,
            new SendMessagePhase { message = "OpenFastTravel", next = 1 },
            new WaitPhase { type = DialoguerWaitType.Seconds, duration = 0.1f, next = 2 },
            new ConditionalPhase { type = DialoguerVariableType.Boolean, variable = 5, value = "true", next = 3, falseNext = 1 },
            new TextPhase { name = "Coachman", text = "Safe travels.", next = 4 },
            new EndPhase());
    }

    static void Dialogue(int id, params DialoguePhase[] phases)
    {
        var dialogue = new DialoguerDialogue { name = id.ToString() };
        dialogue.phases.AddRange(phases);
        DialoguerDataManager.AddDialogue(id, dialogue);
    }

    static FastTravelDataModel FastTravel(string area, string destination)
    {
        var entry = new FastTravelDataModel { AreaName = area };
        entry.Destinations.Add(new FastTravelPrice { AreaName = destination, Value = Fare });
        return entry;
    }

    // ---- the map tables and the rooms in their bundles ----

    public static void Map(GameData.MapTables map)
    {
        AreaTest tel = null;
        for (int i = 0; i < map.Areas.Count; i++)
            if (map.Areas.Get(i).areaName == GameData.StartArea) tel = map.Areas.Get(i);

        var market = GameData.AddRoom(map, tel, Market);
        market.isFastTravelDestination = true;
        GameData.AddConnection(map, market, "Portal_west", GameData.StartRoom, GameData.StartPortal);
        GameData.AddConnection(map, market, "Portal_east", CaveEntrance, "Portal_south");
        GameData.AddConnection(map, market, "Portal_map", CityMap, "Point_Market").unlockPoint.Add("Point_Arena");
        GameData.AddConnection(map, market, "Portal_world", WorldRoom, "Map_Tel_Harran");
        var cityMap = GameData.AddRoom(map, tel, CityMap, SubAreaTest.Types.CityMap);
        GameData.AddConnection(map, cityMap, "Point_Market", Market, "Portal_map");
        GameData.AddConnection(map, cityMap, "Point_Arena", GameData.StartRoom, GameData.StartPortal);

        var cave = GameData.AddArea(map, Cave, AreaTest.AreaTypes.Dungeon);
        var entrance = GameData.AddRoom(map, cave, CaveEntrance);
        GameData.AddConnection(map, entrance, "Portal_south", Market, "Portal_east");
        GameData.AddConnection(map, entrance, "Portal_north", CaveIce, "Portal_south");
        var ice = GameData.AddRoom(map, cave, CaveIce);
        GameData.AddConnection(map, ice, "Portal_south", CaveEntrance, "Portal_north");
        GameData.AddConnection(map, ice, "Portal_north", CaveMist, "Portal_south");
        var mist = GameData.AddRoom(map, cave, CaveMist);
        GameData.AddConnection(map, mist, "Portal_south", CaveIce, "Portal_north");
        GameData.AddConnection(map, mist, "Portal_north", CaveAltar, "Portal_south");
        var altar = GameData.AddRoom(map, cave, CaveAltar);
        GameData.AddConnection(map, altar, "Portal_south", CaveMist, "Portal_north");
        GameData.AddConnection(map, altar, "Portal_east", Square, "Portal_north");

        var harbor = GameData.AddArea(map, Harbor, AreaTest.AreaTypes.City);
        var square = GameData.AddRoom(map, harbor, Square);
        square.isFastTravelDestination = true;
        GameData.AddConnection(map, square, "Portal_north", CaveAltar, "Portal_east");
        GameData.AddConnection(map, square, "Portal_world", WorldRoom, "Map_Harbor_Town");

        var world = GameData.AddArea(map, World, AreaTest.AreaTypes.WorldMap);
        var worldRoom = GameData.AddRoom(map, world, WorldRoom);
        GameData.AddConnection(map, worldRoom, "Map_Tel_Harran", Market, "Portal_world");
        GameData.AddConnection(map, worldRoom, "Map_Harbor_Town", Square, "Portal_world");

        Rooms.Register(GameData.StartArea, AreaTest.AreaTypes.City, MarketRoom());
        Rooms.Register(GameData.StartArea, AreaTest.AreaTypes.City, CityMapPrefab());
        Rooms.Register(Cave, AreaTest.AreaTypes.Dungeon, EntranceRoom());
        Rooms.Register(Cave, AreaTest.AreaTypes.Dungeon, IceRoom());
        Rooms.Register(Cave, AreaTest.AreaTypes.Dungeon, MistRoom());
        Rooms.Register(Cave, AreaTest.AreaTypes.Dungeon, AltarRoom());
        Rooms.Register(Harbor, AreaTest.AreaTypes.City, SquareRoom());
        Rooms.Register(World, AreaTest.AreaTypes.WorldMap, WorldMapRoom());
        Resources.Register(WorldSceneManager.PathToScene + InnNight, InnNightCutscene());
    }

    /// <summary>The night at the inn: a sequence that heals the party halfway through and ends back in the world.</summary>
    static GameObject InnNightCutscene()
    {
        var sequence = new GameObject(InnNight + " Sequence");
        sequence.SetActive(false);
        sequence.AddComponent<WellFired.USSequencer>();
        var heal = Game.Add<HealParty>(sequence, "Heal");
        heal.FireTime = 0.5f;
        heal.CharacterIDs = new List<string> { GameData.Leader };
        heal.HealPercentage = new List<float> { 100f };
        var end = Game.Add<EndCinematics>(sequence, "TransToWorld");
        end.FireTime = 1f;
        end.TransData = new TransitionData();

        var night = new GameObject(InnNight);
        night.SetActive(false);
        var player = night.AddComponent<SequencePlayer>();
        player.Sequencer = Game.Prefab(sequence);
        player.delay = 0.5f;
        return Game.Prefab(night);
    }

    /// <summary>Someone to talk to: the game's standing NPC with its talk reach, saying the dialogue.</summary>
    static void Npc(GameObject room, string name, Vector3 position, int dialogue) => Story.Talker(room.transform, name, position, dialogue);

    static GameObject NewRoom(string name)
    {
        var room = new GameObject(name);
        room.SetActive(false);
        Game.Add<Camera>(room, "Camera");
        return room;
    }

    /// <summary>A child with a trigger box (or sphere) and the script.</summary>
    static T Spot<T>(GameObject parent, string name, Vector3 position, float size = 1f, bool sphere = false) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        if (sphere)
        {
            var c = go.AddComponent<SphereCollider>();
            c.isTrigger = true;
            c.radius = size / 2f;
        }
        else
        {
            var c = go.AddComponent<BoxCollider>();
            c.isTrigger = true;
            c.size = Vector3.one * size;
        }
        return go.AddComponent<T>();
    }

    /// <summary>A way out: a trigger box; the player arrives beside it (arrive), facing into the room.</summary>
    static PortalTrigger Portal(GameObject room, string name, Vector3 position, Vector3 arrive)
    {
        var portal = Spot<PortalTrigger>(room, name, position);
        portal.arriveOffset = arrive;
        return portal;
    }

    static GameObject MarketRoom()
    {
        var room = NewRoom(Market);
        Portal(room, "Portal_west", new Vector3(-8f, 0f, 0f), new Vector3(2f, 0f, 0f));
        Portal(room, "Portal_east", new Vector3(8f, 0f, 0f), new Vector3(-2f, 0f, 0f));
        Portal(room, "Portal_map", new Vector3(0f, 0f, 8f), new Vector3(0f, 0f, -2f));
        Portal(room, "Portal_world", new Vector3(8f, 0f, 8f), new Vector3(-2f, 0f, -2f));
        Portal(room, FastTravelPortal, new Vector3(0f, 0f, -8f), new Vector3(0f, 0f, 2f));
        Npc(room, "Coachman", new Vector3(-4f, 0f, -6f), Coachman);
        return Engine.MakePrefab(room);
    }

    /// <summary>The city map: a point per place; a locked point (the arena) shows once unlocked.</summary>
    static GameObject CityMapPrefab()
    {
        var map = NewRoom(CityMap);
        var canvas = Game.UI("Canvas", map.transform);
        canvas.AddComponent<Canvas>();
        var cursor = Game.UI("Cursor", canvas.transform).AddComponent<Image>();
        var marketPoint = MapPoint(canvas.transform, "Point_Market", new Vector3(100f, 0f, 0f), cursor);
        var arenaPoint = MapPoint(canvas.transform, "Point_Arena", new Vector3(-100f, 0f, 0f), cursor);
        arenaPoint.gameObject.SetActive(false);
        Navigate(marketPoint, left: arenaPoint);
        Navigate(arenaPoint, right: marketPoint);
        return Engine.MakePrefab(map);
    }

    static Button MapPoint(Transform parent, string name, Vector3 position, Image cursor)
    {
        var button = Game.Button(name, parent);
        button.transform.localPosition = position;
        var point = button.gameObject.AddComponent<MapPointSelection>();
        point.cursor = cursor;
        point.ShowIsVisited = true;
        button.gameObject.AddComponent<CitymapPointNavigator>();
        PersistentCall.On(button, point, "SelectPoint");
        return button;
    }

    static void Navigate(Button point, Button left = null, Button right = null)
    {
        var navigator = point.GetComponent<CitymapPointNavigator>();
        navigator.Up = new Selectable[0];
        navigator.Down = new Selectable[0];
        navigator.Left = left != null ? new Selectable[] { left } : new Selectable[0];
        navigator.Right = right != null ? new Selectable[] { right } : new Selectable[0];
    }

    /// <summary>The cave mouth: a quicksand pit on the way north and a cliff edge to jump down from.</summary>
    static GameObject EntranceRoom()
    {
        var room = NewRoom(CaveEntrance);
        Portal(room, "Portal_south", new Vector3(0f, 0f, -8f), new Vector3(0f, 0f, 2f));
        Portal(room, "Portal_north", new Vector3(0f, 0f, 16f), new Vector3(0f, 0f, -2f));

        Ground(room, "Ground", new Vector3(0f, -0.5f, 4f), new Vector3(12f, 1f, 26f));
        Ground(room, "Ground_Below", new Vector3(6f, -4f, 4f), new Vector3(4f, 1f, 4f));
        var sand = Spot<Quicksand>(room, "Quicksand", new Vector3(0f, -0.5f, 4f), 3f, sphere: true);
        Game.Set(sand, "verticalSpeed", 0.5f);
        Game.Set(sand, "horizontalSpeed", 0.5f);

        var cliff = Spot<FallTrigger>(room, "Cliff", new Vector3(6f, 0f, 0f), 2f);
        Game.Set(cliff, "Speed", 4f);
        var landing = Spot<FallDestination>(cliff.gameObject, "Landing", new Vector3(0f, -4f, 4f));
        return Engine.MakePrefab(room);
    }

    /// <summary>
    /// The frozen pass: frostbite sets in (slower, then walking only, then damage) everywhere but by the camp fire, and
    /// ends at its doors; three stones lit in their order open the bridge, a wrong order puts them out and starts the
    /// frost again.
    /// </summary>
    static GameObject IceRoom()
    {
        var room = NewRoom(CaveIce);
        Portal(room, "Portal_south", new Vector3(0f, 0f, -8f), new Vector3(0f, 0f, 2f));
        Portal(room, "Portal_north", new Vector3(0f, 0f, 16f), new Vector3(0f, 0f, -2f));
        Spot<FrostBiteResetTrigger>(room, "Campfire", new Vector3(-6f, 0f, -6f), 3f, sphere: true);
        // The frost stays in the pass: stepping into either door ends it, as the camp fire does.
        Spot<FrostBiteResetTrigger>(room, "Frost_End_South", new Vector3(0f, 0f, -8f));
        Spot<FrostBiteResetTrigger>(room, "Frost_End_North", new Vector3(0f, 0f, 16f));

        var pass = new GameObject("MountainPass");
        pass.transform.SetParent(room.transform, false);
        var puzzle = pass.AddComponent<MountainPassPuzzle>();
        puzzle.TriggerID = "Mountain_Pass";
        var frost = pass.AddComponent<AddFrostBite>();
        Game.Set(frost, "Delay", 1f);
        Game.Set(frost, "Effects", new[]
        {
            new FrostBite.FrostEffect { Time = 3f, FirstSpriteTime = 1f },
            new FrostBite.FrostEffect { Time = 3f, ForceWalk = true },
            new FrostBite.FrostEffect { Time = 2f, DamageAtEnd = true, DamageValue = 10f },
        });
        var stones = new MountainPassStone[3];
        for (int i = 0; i < 3; i++)
        {
            var stone = Spot<MountainPassStone>(pass, "Stone_" + (i + 1), new Vector3(-4f + 4f * i, 0f, 6f));
            stone.StoneId = "Pass_Stone_" + (i + 1);
            Game.Set(stone, "MountainPassPuzzle", puzzle);
            var lit = new GameObject("Lit");
            lit.transform.SetParent(stone.transform, false);
            lit.AddComponent<ParticleSystem>();
            stones[i] = stone;
        }
        Game.Set(puzzle, "Orders", stones);
        Game.Set(puzzle, "ActiveReward", new[] { Child(room, "Bridge") });
        Game.Set(puzzle, "PassiveReward", new[] { Child(room, "Ice_Wall") });
        return Engine.MakePrefab(room);
    }

    /// <summary>Solid floor on the Ground layer (what the leader stands on; walking off it for long puts him back).</summary>
    static void Ground(GameObject room, string name, Vector3 center, Vector3 size)
    {
        var ground = Child(room, name);
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.transform.localPosition = center;
        ground.AddComponent<BoxCollider>().size = size;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// The misty wood: signs along the paths lead the illusion (the first sign keeps the true path, a sign at a wrong
    /// turn loses it, and the way back shows the wrong-path trap); the clearing shows the path that a story fact names.
    /// </summary>
    static GameObject MistRoom()
    {
        var room = NewRoom(CaveMist);
        Portal(room, "Portal_south", new Vector3(0f, 0f, -8f), new Vector3(0f, 0f, 2f));
        Portal(room, "Portal_north", new Vector3(0f, 0f, 16f), new Vector3(0f, 0f, -2f));

        var wood = Child(room, "Illusion");
        var illusion = wood.AddComponent<IllusionAreaController>();
        Game.Set(illusion, "IllusionAreas", new List<GameObject> { Child(wood, "Path_1"), Child(wood, "Path_2") });
        Game.Set(illusion, "TriggerWrongPath", Child(wood, "Wrong_Path"));
        Game.Set(illusion, "gPuzzleNum", 1);
        Sign(room, "Sign_1", new Vector3(-4f, 0f, 0f), 1, illusion);
        Sign(room, "Sign_2", new Vector3(4f, 0f, 0f), 2, illusion);
        Sign(room, "Sign_Lost", new Vector3(4f, 0f, 6f), 0, illusion);

        var clearing = Child(room, "Clearing").AddComponent<IllusionAreaManager>();
        clearing.AreaName = "Mist";
        clearing.Areas = new List<GameObject> { Child(clearing.gameObject, "Clearing_0"), Child(clearing.gameObject, "Clearing_1") };
        return Engine.MakePrefab(room);
    }

    static void Sign(GameObject room, string name, Vector3 position, int puzzle, IllusionAreaController illusion)
    {
        var sign = Spot<IllusionTrigger>(room, name, position, 2f);
        Game.Set(sign, "PuzzleNum", puzzle);
        Game.Set(sign, "IlluAreaController", illusion);
    }

    /// <summary>
    /// The altar: three stones touched in their order (either way round) solve it, which shows the reward when the room
    /// is next entered; the gates open only where the room has a way out; an eye watches the north-west corner; its
    /// keeper offers to set the stones back.
    /// </summary>
    static GameObject AltarRoom()
    {
        var room = NewRoom(CaveAltar);
        Portal(room, "Portal_south", new Vector3(0f, 0f, -8f), new Vector3(0f, 0f, 2f));
        Gate(room, "Portal_east", new Vector3(8f, 0f, 0f));
        Gate(room, "Portal_west", new Vector3(-8f, 0f, 0f));

        // The puzzle sits on the room itself: the eye's catch sends the leader back to this room by its name.
        var altar = room.AddComponent<AlterPuzzleController>();
        var altarObject = Child(room, "Altar");
        Game.Set(altar, "PuzzleOrders", new[] { new AlterPuzzleController.PuzzleOrder { Orders = new[] { "Altar_A", "Altar_B", "Altar_C" } } });
        Game.Set(altar, "PuzzleRewardObject", Child(altarObject, "Altar_Reward"));
        for (int i = 0; i < 3; i++)
        {
            string id = "Altar_" + (char)('A' + i);
            var stoneObject = Child(altarObject, "Stone_" + (char)('A' + i));
            stoneObject.transform.localPosition = new Vector3(-4f + 4f * i, 0f, 4f);
            var stone = Spot<AlterPuzzleStone>(stoneObject, "Stone", Vector3.zero);
            stone.StoneId = id;
            stone.PuzzleIndex = 0;
            if (i == 0)
                stone.Indicator = Indicator(stoneObject);
        }
        Eye(room, new Vector3(-8f, 0f, 12f));
        Npc(room, "Keeper", new Vector3(4f, 0f, -3f), AltarReset);
        return Engine.MakePrefab(room);
    }

    /// <summary>
    /// The altar's eye, looking east: it opens and closes in turn (its animation's events), and whoever it sees while
    /// open is marked (fact "AltarSeen") and sent back to the altar's entrance.
    /// </summary>
    static void Eye(GameObject room, Vector3 position)
    {
        var eye = Child(room, "Eye");
        eye.transform.localPosition = position;
        eye.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
        eye.AddComponent<EyeStoneA>();
        eye.AddComponent<EyeClips>();
        var view = Child(eye, "View").AddComponent<Calberix.EyeCone.FieldOfView>();
        view.viewRadius = 6f;
        view.targetMask = LayerMask.GetMask("Default");
        view.obstacleMask = LayerMask.GetMask("Wall");
        view.meshResolution = 0.5f;
        view.viewMeshFilter = view.gameObject.AddComponent<MeshFilter>();
        view.NewFact = new[] { new VectorStringDouble { x = "AltarSeen", y = 1 } };
    }

    /// <summary>The eye's animation, which the Animator stand-in does not play: closed, then open, in turn, its events on time.</summary>
    class EyeClips : MonoBehaviour
    {
        public float ClosedLength = 2f, OpenLength = 2f;
        bool _Open;
        float _Time;

        void OnEnable()
        {
            _Open = false;
            _Time = 0f;
        }

        void Update()
        {
            _Time += Time.deltaTime;
            if (_Time < (_Open ? OpenLength : ClosedLength))
                return;
            _Time = 0f;
            _Open = !_Open;
            gameObject.SendMessage(_Open ? "OpenEye" : "CloseEye");
        }
    }

    /// <summary>The stone's marks: the line to the next stone and the three points.</summary>
    static AlterPuzzleIndicator Indicator(GameObject stoneObject)
    {
        var indicatorObject = Child(stoneObject, "Indicator");
        var lines = Child(indicatorObject, "Lines");
        var line = Child(lines, "Line_AB").AddComponent<StoneLine>();
        line.gameObject.AddComponent<SpriteRenderer>();
        Game.Set(line, "PointA", "Altar_A");
        Game.Set(line, "PointB", "Altar_B");
        var points = Child(indicatorObject, "Points");
        foreach (string id in new[] { "Altar_A", "Altar_B", "Altar_C" })
        {
            var point = Child(points, id).AddComponent<StonePoint>();
            point.gameObject.AddComponent<SpriteRenderer>();
            Game.Set(point, "PointName", id);
        }
        return indicatorObject.AddComponent<AlterPuzzleIndicator>();
    }

    static void Gate(GameObject room, string name, Vector3 position)
    {
        var gate = Child(room, "Gate" + name.Substring(name.IndexOf('_')));
        gate.transform.localPosition = position;
        gate.AddComponent<Animator>();
        var portal = Spot<PortalTrigger>(gate, name, Vector3.zero);
        portal.arriveOffset = new Vector3(-Mathf.Sign(position.x) * 2f, 0f, 0f);
        portal.gameObject.AddComponent<AlterPortal>();
    }

    /// <summary>The harbour square: fast travel point, a heal point and a wishing well.</summary>
    static GameObject SquareRoom()
    {
        var room = NewRoom(Square);
        Portal(room, "Portal_north", new Vector3(0f, 0f, 8f), new Vector3(0f, 0f, -2f));
        Portal(room, "Portal_world", new Vector3(8f, 0f, 0f), new Vector3(-2f, 0f, 0f));
        Portal(room, FastTravelPortal, new Vector3(0f, 0f, -8f), new Vector3(0f, 0f, 2f));
        Spot<RestorationTrigger>(room, "Healing_Sphere", new Vector3(-4f, 0f, 0f), 2f, sphere: true);
        Npc(room, "Innkeeper", new Vector3(4f, 0f, 4f), InnStay);
        Npc(room, "Coachman", new Vector3(4f, 0f, -6f), Coachman);

        var well = Spot<WishingWellTrigger>(room, "Wishing_Well", new Vector3(-4f, 0f, 4f), 2f);
        well.NeedActivate = true;
        var menu = Game.UI("Well_Menu", well.transform);
        menu.SetActive(false);
        var wish = menu.AddComponent<WishingWellAttribute>();
        wish.btn = Game.Button("Pay", menu.transform);
        PersistentCall.On(wish.btn, wish, "DoPay");
        SavedEntry.On(wish.btn.gameObject, SavedEntry.Kind.Cancel, wish, "CancelPay", false);
        wish.btnLeft = Game.UI("Less", menu.transform).AddComponent<Image>();
        wish.btnRight = Game.UI("More", menu.transform).AddComponent<Image>();
        wish.money = Game.Label("Money", menu.transform);
        wish.Chance = new List<WishingWellChance>
        {
            new WishingWellChance { minValue = 50, maxValue = -1, ItemChance = new List<VectorStringInteger> { new VectorStringInteger(WishPrize, 1) } }
        };
        well.canvas = menu;
        return Engine.MakePrefab(room);
    }

    /// <summary>The world map: a mark per city (passing over it names the city, confirming enters it) and the camera.</summary>
    static GameObject WorldMapRoom()
    {
        var room = NewRoom(WorldRoom);
        room.transform.Find("Camera").gameObject.AddComponent<CameraWorldMap>();
        CityMark(room, "Map_Tel_Harran", new Vector3(0f, 0f, 0f));
        CityMark(room, "Map_Harbor_Town", new Vector3(12f, 0f, 0f));
        var info = Game.UI("City_Info", room.transform);
        info.AddComponent<WorldCityInfo>();
        Game.Label("Name", info.transform);
        Game.Label("Description", info.transform);
        info.SetActive(false);
        return Engine.MakePrefab(room);
    }

    static void CityMark(GameObject room, string name, Vector3 position)
    {
        var mark = Spot<WorldMapPortalTrigger>(room, name, position, 2f);
        mark.arriveOffset = new Vector3(0f, 0f, -2f);
        var enter = mark.gameObject.AddComponent<PortalTrigger>();
        enter.NeedActivate = true;
        enter.arriveOffset = mark.arriveOffset;
    }
}
