using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world as the player goes through it (host/Explore.cs lays it out): exploring, portals and hazards, world
/// map, city map and fast travel, heal point, inn and wishing well, the altar and mountain pass puzzles.
/// Each test starts a new game and goes where it looks, on foot or by the game's own teleport (as a dialogue sends it);
/// the trigger messages come from the engine's physics step.
/// </summary>
public class WorldTests : GameTest
{
    /// <summary>A new game, through its opening sequence back to the start room.</summary>
    public WorldTests()
    {
        NewGame();
        Assert.True(Engine.RunUntil(() => WorldSceneManager._Instance.TransData != null, 600));
        Arrive(GameData.StartRoom);
    }

    static AreaController Area { get { return AreaController.Instance; } }
    static GameObject Leader { get { return AreaController.Instance.CurrPlayer; } }
    static PlayerController Player { get { return Leader.GetComponent<PlayerController>(); } }

    /// <summary>Runs until the leader stands in the room with control back (screen clear, nothing holding the world).</summary>
    static void Arrive(string room)
    {
        Assert.True(Engine.RunUntil(() => Area.CurrSubAreaData.prefabName == room && Area.CurrPrefab != null && Area.CurrPrefab.name == room && Area.ScreenFader.IsNormalCondition()
            && GlobalGameStatus.Instance.IsStateNormal() && Player.ControllerState == PlayerController.PlayerControllerState.Normal, 3000), "arrive in " + room);
    }

    /// <summary>The game's teleport, as a dialogue or a cutscene sends it.</summary>
    static void Teleport(string room, string portal)
    {
        CalberixSharedEvents.Teleport(room + "," + portal);
        Arrive(room);
    }

    static Vector3 Arrival(string portal)
    {
        var door = Area.CurrRoom.GetPortalTrigger(portal);
        return door.transform.position + door.arriveOffset;
    }

    static Transform Find(string path)
    {
        return Area.CurrPrefab.transform.Find(path);
    }

    /// <summary>Walks until the condition holds (or the frames run out); true if it held.</summary>
    static bool WalkUntil(float horizontal, float vertical, Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames; i++)
        {
            if (done()) return true;
            Explore.Walk(horizontal, vertical, 1);
        }
        return done();
    }

    /// <summary>West out of the start room through its door into the market.</summary>
    static void WalkOutToTheMarket()
    {
        Assert.True(WalkUntil(-1f, 0f, () => Player.ControllerState != PlayerController.PlayerControllerState.Normal));
        Arrive(Explore.Market);
    }

    /// <summary>Walks straight at the point (in the room's plane) until the leader stands on it.</summary>
    static void WalkTo(Vector3 point)
    {
        for (int i = 0; i < 900; i++)
        {
            Vector3 way = point - Leader.transform.position;
            way.y = 0f;
            if (way.magnitude < 0.15f) return;
            way = way.normalized;
            Explore.Walk(way.x, way.z, 1);
        }
        Assert.Fail("could not reach " + point);
    }

    /// <summary>Walks into the door (or onto the mark) until it takes control from the player.</summary>
    static void WalkInto(string door)
    {
        Vector3 point = Find(door).position;
        for (int i = 0; i < 900 && Player.ControllerState == PlayerController.PlayerControllerState.Normal; i++)
        {
            Vector3 way = point - Leader.transform.position;
            way.y = 0f;
            way = way.normalized;
            Explore.Walk(way.x, way.z, 1);
        }
        Assert.NotEqual(PlayerController.PlayerControllerState.Normal, Player.ControllerState);
    }

    /// <summary>Presses Confirm (the interact button) for one frame.</summary>
    static void Confirm()
    {
        Game.PressAction("Confirm");
    }

    static Health Health { get { return PartyManager.Instance.CharacterParty[0].GetHealth(); } }

    [Fact]
    public void TheLeaderWalksThroughPortalsIntoTheNextRoomAndTheNextArea()
    {
        WalkOutToTheMarket();
        Assert.Equal(Arrival("Portal_west"), Leader.transform.position);

        // East across the market, through its east door into the cave (another area), and back.
        Explore.Walk(1f, 0f, 30);
        Assert.True(Leader.transform.position.x > Arrival("Portal_west").x + 1f);
        Assert.True(WalkUntil(1f, 0f, () => Player.ControllerState != PlayerController.PlayerControllerState.Normal));
        Arrive(Explore.CaveEntrance);
        Assert.Equal(Explore.Cave, Area.CurrAreaData.AreaId);
        Assert.Equal(Arrival("Portal_south"), Leader.transform.position);

        Assert.True(WalkUntil(0f, -1f, () => Player.ControllerState != PlayerController.PlayerControllerState.Normal));
        Arrive(Explore.Market);
        Assert.Equal(GameData.StartArea, Area.CurrAreaData.AreaId);
        Assert.Equal(Arrival("Portal_east"), Leader.transform.position);

        // Back west across the market into the start room.
        Assert.True(WalkUntil(-1f, 0f, () => Player.ControllerState != PlayerController.PlayerControllerState.Normal));
        Arrive(GameData.StartRoom);
        Assert.Equal(Arrival(GameData.StartPortal), Leader.transform.position);
    }

    [Fact]
    public void AnOverweightPartyOnlyWalks()
    {
        WalkOutToTheMarket();
        Engine.Step(60);
        float x = Leader.transform.position.x;
        Explore.Walk(1f, 0f, 60);
        float running = Leader.transform.position.x - x;
        Assert.Equal(Player.runSpeed, running, 0);

        var inventory = PartyManager.Instance.Inventory;
        inventory.AddItems(GameData.StartItem, inventory.MaxWeight + 1 - inventory.CurrentWeight);
        Assert.True(inventory.IsOverWeight);
        Engine.Step(60);
        x = Leader.transform.position.x;
        Explore.Walk(-1f, 0f, 60);
        Assert.Equal(Player.walkSpeed, x - Leader.transform.position.x, 0);
    }

    [Fact]
    public void ADoorWithNoWayOutLeavesTheLeaderInTheRoom()
    {
        WalkOutToTheMarket();
        var door = Area.CurrRoom.GetPortalTrigger(Explore.FastTravelPortal).GetComponent<Collider>();
        Assert.True(WalkUntil(1f, 0f, () => Leader.transform.position.x >= 0f));
        Assert.True(WalkUntil(0f, -1f, () => !door.enabled));
        Engine.Step(60);
        Assert.Equal(Explore.Market, Area.CurrSubAreaData.prefabName);
        Assert.Equal(PlayerController.PlayerControllerState.Normal, Player.ControllerState);
    }

    [Fact]
    public void WalkingOffTheGroundPutsTheLeaderBackAtTheDoorHeCameIn()
    {
        Teleport(Explore.CaveEntrance, "Portal_south");
        Assert.True(WalkUntil(-1f, 0f, () => Leader.transform.position.x < -7f));
        Assert.True(WalkUntil(-1f, 0f, () => Leader.transform.position == Arrival("Portal_south"), 200));
    }

    /// <summary>Each step off the edge is short, and he stands on ground between them: the 2 s of a fall start again.</summary>
    [Fact]
    public void ShortStepsOffTheGroundWithGroundBetweenDoNotAddUpToAFall()
    {
        Teleport(Explore.CaveEntrance, "Portal_south");
        Vector3 door = Arrival("Portal_south");
        Explore.Walk(-1f, 0f, 10);
        for (int i = 0; i < 4; i++)
        {
            Assert.True(WalkUntil(-1f, 0f, () => Leader.transform.position.x < -7.5f || Leader.transform.position == door));
            Assert.True(WalkUntil(1f, 0f, () => Leader.transform.position.x > -4f || Leader.transform.position == door));
            Assert.NotEqual(door, Leader.transform.position);
        }
    }

    [Fact]
    public void QuicksandPullsTheLeaderDownAndTheCliffDropsHimToItsLanding()
    {
        Teleport(Explore.CaveEntrance, "Portal_south");
        var body = Leader.GetComponent<Rigidbody>();
        Assert.True(WalkUntil(0f, 1f, () => !body.useGravity));
        Explore.Walk(0f, 1f, 20);
        Assert.True(Leader.transform.position.y < 0f);
        Assert.True(WalkUntil(0f, 1f, () => body.useGravity));

        // Over to the cliff edge: the fall takes control until the landing.
        var landing = Find("Cliff/Landing");
        Assert.True(WalkUntil(1f, -1f, () => Player.OnFly));
        Engine.Step(2);
        Assert.False(Leader.GetComponent<CapsuleCollider>().enabled);
        Assert.True(Engine.RunUntil(() => !Player.OnFly, 600));
        Assert.True(Vector3.Distance(landing.position, Leader.transform.position) < 1.5f);
        Assert.True(Leader.GetComponent<CapsuleCollider>().enabled && body.useGravity);
        Assert.False(landing.gameObject.activeSelf);
        // He stands on the lower ground: not put back at the door as one off the ground for 2 s is.
        Engine.Step(180);
        Assert.True(Vector3.Distance(landing.position, Leader.transform.position) < 1.5f);
    }

    [Fact]
    public void FrostbiteSlowsThenForcesWalkingThenHurts_TheCampFireStopsIt_LeavingThePassEndsIt()
    {
        float run = Player.runSpeed, walk = Player.walkSpeed, health = Health.Value;
        Teleport(Explore.CaveIce, "Portal_south");
        Assert.True(Engine.RunUntil(() => Player.runSpeed < run, 200));
        Assert.True(Engine.RunUntil(() => Player.runSpeed == walk, 300));
        Assert.True(Engine.RunUntil(() => Player.ForceWalk, 300));
        Assert.True(Engine.RunUntil(() => Health.Value < health, 600));
        Assert.Equal(health - Health.MaxValue * 0.1f, Health.Value, 3);
        // Damage repeats, but never takes the last point of health.
        Health.ChangeCurrentValue(5f);
        Assert.True(Engine.RunUntil(() => Health.Value < 5f, 600));
        Assert.Equal(1f, Health.Value);

        WalkTo(Find("Campfire").position);
        Assert.Equal(run, Player.runSpeed);
        Assert.False(Player.ForceWalk);
        Engine.RunSeconds(6f);
        Assert.Equal(1f, Health.Value);
        Assert.Equal(run, Player.runSpeed);

        WalkTo(Arrival("Portal_south"));
        Assert.True(Engine.RunUntil(() => Player.runSpeed < run, 100));

        // Out of the pass by its south door: the frost ends there and does not follow.
        WalkInto("Portal_south");
        Arrive(Explore.CaveEntrance);
        Assert.Equal(run, Player.runSpeed);
        Engine.RunSeconds(10f);
        Assert.Equal(1f, Health.Value);
        Assert.Equal(run, Player.runSpeed);
        Assert.False(Player.ForceWalk);
    }

    [Fact]
    public void TheMistShowsThePathTheLastSignPassedLedTo()
    {
        CalberixSharedEvents.AddFact("MistPathTo|1");
        Teleport(Explore.CaveMist, "Portal_south");
        Assert.True(Find("Illusion/Path_1").gameObject.activeSelf);
        Assert.False(Find("Illusion/Path_2").gameObject.activeSelf);
        Assert.False(Find("Illusion/Wrong_Path").gameObject.activeSelf);
        Assert.False(Find("Clearing/Clearing_0").gameObject.activeSelf);
        Assert.True(Find("Clearing/Clearing_1").gameObject.activeSelf);

        // The second sign: the wood shows its path the next time it is entered.
        WalkTo(Find("Sign_2").position);
        Assert.True(Find("Illusion/Path_1").gameObject.activeSelf);
        Reenter();
        Assert.False(Find("Illusion/Path_1").gameObject.activeSelf);
        Assert.True(Find("Illusion/Path_2").gameObject.activeSelf);

        // A wrong turn loses the way: nothing next time, then the trap of the wrong path.
        WalkTo(Find("Sign_Lost").position);
        Reenter();
        Assert.False(Find("Illusion/Path_1").gameObject.activeSelf || Find("Illusion/Path_2").gameObject.activeSelf);
        Assert.False(Find("Illusion/Wrong_Path").gameObject.activeSelf);
        Reenter();
        Assert.True(Find("Illusion/Wrong_Path").gameObject.activeSelf);

        // The first sign finds the way again.
        WalkTo(Find("Sign_1").position);
        Reenter();
        Assert.True(Find("Illusion/Path_1").gameObject.activeSelf);
        Assert.False(Find("Illusion/Wrong_Path").gameObject.activeSelf);
    }

    static void Reenter()
    {
        Teleport(Explore.CaveIce, "Portal_north");
        Teleport(Explore.CaveMist, "Portal_south");
    }

    /// <summary>Steps up to the stone (from the south) and presses interact.</summary>
    static void Touch(string stone)
    {
        WalkTo(Find(stone).position + new Vector3(0f, 0f, -0.8f));
        Confirm();
    }

    [Fact]
    public void TheMountainPassStonesLitInTheirOrderOpenTheBridge_AWrongOrderPutsThemOut()
    {
        Teleport(Explore.CaveIce, "Portal_south");
        var info = PartyManager.Instance.WorldInfo;
        Assert.True(Find("Ice_Wall").gameObject.activeSelf);
        Assert.False(Find("Bridge").gameObject.activeSelf);

        Touch("MountainPass/Stone_2");
        Assert.True(Find("MountainPass/Stone_2/Lit").gameObject.activeSelf);
        Assert.Equal(0, info.GetFact("Pass_Stone_2").Value);
        Touch("MountainPass/Stone_1");
        Touch("MountainPass/Stone_3");
        Assert.True(Engine.RunUntil(() => !Find("MountainPass/Stone_3/Lit").gameObject.activeSelf, 60));
        Assert.Null(info.GetFact("Pass_Stone_2"));
        Assert.False(Find("MountainPass/Stone_1/Lit").gameObject.activeSelf);
        Assert.False(Find("Bridge").gameObject.activeSelf);

        Touch("MountainPass/Stone_1");
        Touch("MountainPass/Stone_2");
        Touch("MountainPass/Stone_3");
        Engine.Step(60);
        Assert.True(Find("Bridge").gameObject.activeSelf);
        Assert.False(Find("Ice_Wall").gameObject.activeSelf);
        Assert.Equal(2, info.GetFact("Pass_Stone_3").Value);
    }

    [Fact]
    public void TheMountainPassStonesLitOutOfOrderStayLitInALoadedGame()
    {
        Teleport(Explore.CaveIce, "Portal_south");
        Touch("MountainPass/Stone_2");
        Touch("MountainPass/Stone_1");
        Assert.True(CalberixBackend.Instance.SaveGame("Save 01"));
        LoadFromTitle(1);
        Arrive(Explore.CaveIce);
        var info = PartyManager.Instance.WorldInfo;
        Engine.RunSeconds(1f);
        Assert.True(Find("MountainPass/Stone_2/Lit").gameObject.activeSelf);
        Assert.True(Find("MountainPass/Stone_1/Lit").gameObject.activeSelf);
        Assert.False(Find("MountainPass/Stone_3/Lit").gameObject.activeSelf);
        Assert.Equal(0, info.GetFact("Pass_Stone_2").Value);
        Assert.Equal(1, info.GetFact("Pass_Stone_1").Value);
    }

    [Fact]
    public void TheAltarStonesTouchedInTheirOrderEitherWayShowTheRewardOnReturn_TheAltarResetsThem()
    {
        Teleport(Explore.CaveAltar, "Portal_south");
        var info = PartyManager.Instance.WorldInfo;
        // Only the gate with a way out opens.
        Assert.True(Find("Gate_east/Portal_east").GetComponent<PortalTrigger>().NeedActivate);
        Assert.False(Find("Gate_west/Portal_west").GetComponent<PortalTrigger>().NeedActivate);
        Assert.True(Find("Gate_west").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ForceClose"));

        // A wrong order: the stones keep their places, but no reward.
        Touch("Altar/Stone_A/Stone");
        Touch("Altar/Stone_C/Stone");
        Touch("Altar/Stone_B/Stone");
        Assert.Equal(1, info.GetFact("Altar_C").Value);
        Assert.False(Find("Altar/Stone_B/Stone").GetComponent<BoxCollider>().enabled);
        Assert.False(Find("Altar/Stone_A/Indicator/Lines/Line_AB").gameObject.activeSelf);
        Teleport(Explore.CaveMist, "Portal_north");
        Teleport(Explore.CaveAltar, "Portal_south");
        Assert.False(Find("Altar/Altar_Reward").gameObject.activeSelf);

        // The keeper sets the stones back, then the order backwards.
        TalkTo("Keeper", "Shall I set the stones back?");
        Choose("Yes");
        Arrive(Explore.CaveAltar);
        Assert.Null(info.GetFact("Altar_A"));
        Teleport(Explore.CaveMist, "Portal_north");
        Teleport(Explore.CaveAltar, "Portal_south");
        Touch("Altar/Stone_C/Stone");
        Touch("Altar/Stone_B/Stone");
        Touch("Altar/Stone_A/Stone");
        Assert.True(Find("Altar/Stone_A/Indicator/Lines/Line_AB").gameObject.activeSelf);
        Teleport(Explore.CaveMist, "Portal_north");
        Teleport(Explore.CaveAltar, "Portal_south");
        Assert.True(Find("Altar/Altar_Reward").gameObject.activeSelf);
        Assert.Equal(1, info.GetFact("AlterPuzzleSolved").Value);

        // The open gate waits for the interact press, then leads on to the harbour.
        Assert.Null(info.GetFact("AltarSeen"));
        WalkTo(Find("Gate_east/Portal_east").position + new Vector3(-0.6f, 0f, 0f));
        Engine.Step(10);
        Assert.Equal(Explore.CaveAltar, Area.CurrSubAreaData.prefabName);
        Confirm();
        Arrive(Explore.Square);
    }

    [Fact]
    public void TheHealPointRestoresThePartyOnEnteringAndOnInteract()
    {
        Teleport(Explore.Square, Explore.FastTravelPortal);
        Health.ChangeCurrentValue(10f);
        WalkTo(Find("Healing_Sphere").position);
        Assert.Equal(Health.MaxValue, Health.Value);
        Assert.True(Area.insideHealPoint);
        Health.ChangeCurrentValue(10f);
        Confirm();
        Assert.Equal(Health.MaxValue, Health.Value);

        WalkTo(Arrival(Explore.FastTravelPortal));
        Assert.False(Area.insideHealPoint);
        Health.ChangeCurrentValue(10f);
        Confirm();
        Assert.Equal(10f, Health.Value);
    }

    [Fact]
    public void TheWishingWellTakesADonationOfItsBandForItsPrize_LessThanTheBandGivesNothingAndCostsNothing_CancelLeavesIt()
    {
        Teleport(Explore.Square, Explore.FastTravelPortal);
        var inventory = PartyManager.Instance.Inventory;
        int gold = inventory.Gold;
        var menu = Find("Wishing_Well/Well_Menu");
        WalkTo(Find("Wishing_Well").position + new Vector3(0f, 0f, -1.2f));
        Assert.False(menu.gameObject.activeSelf);
        Confirm();
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(PlayerController.PlayerControllerState.Sequence, Player.ControllerState);
        var money = menu.Find("Money").GetComponent<Text>();
        Assert.Equal("1 d", money.text);

        // 21 is below the prize's band: the well gives nothing and takes nothing.
        Push("Horizontal", 1f, 12);
        Assert.Equal("21 d", money.text);
        Game.Click(menu.Find("Pay").GetComponent<Button>());
        AnswerPopUp("L_WishingWellFail");
        Arrive(Explore.Square);
        Assert.Equal(gold, inventory.Gold);

        Confirm();
        Push("Horizontal", 1f, 30);
        Assert.Equal("51 d", money.text);
        Game.Click(menu.Find("Pay").GetComponent<Button>());
        AnswerPopUp("L_WishingWellGet");
        Arrive(Explore.Square);
        Assert.Equal(gold - 51, inventory.Gold);
        Assert.Equal(1, inventory.GetStackItem(Explore.WishPrize));

        // Cancel leaves the menu and gives nothing, paying nothing.
        Confirm();
        Assert.True(menu.gameObject.activeSelf);
        Game.PressAction("Cancel");
        Assert.False(menu.gameObject.activeSelf);
        Arrive(Explore.Square);
        Assert.Equal(gold - 51, inventory.Gold);
    }

    [Fact]
    public void OnTheWorldMapACityMarkNamesItsCityAndConfirmingThereEntersIt()
    {
        WalkOutToTheMarket();
        WalkInto("Portal_world");
        Arrive(Explore.WorldRoom);
        Assert.Equal(Arrival("Map_Tel_Harran"), Leader.transform.position);
        Assert.Equal(Leader.transform.position + new Vector3(0f, 10f, -10f), Find("Camera").position);
        var info = Find("City_Info");
        Assert.False(info.gameObject.activeSelf);

        WalkTo(Find("Map_Harbor_Town").position + new Vector3(0f, 0f, -1.2f));
        Assert.Equal(Leader.transform.position + new Vector3(0f, 10f, -10f), Find("Camera").position);
        Assert.True(info.gameObject.activeSelf);
        Assert.Equal(Explore.Harbor, info.GetComponentInChildren<Text>().text);
        WalkTo(Find("Map_Harbor_Town").position + new Vector3(0f, 0f, -3f));
        Assert.False(info.gameObject.activeSelf);
        Assert.Equal(Explore.WorldRoom, Area.CurrSubAreaData.prefabName);

        WalkTo(Find("Map_Harbor_Town").position + new Vector3(0f, 0f, -1.2f));
        Confirm();
        Arrive(Explore.Square);
        Assert.Equal(Explore.Harbor, Area.CurrAreaData.AreaId);
        Assert.Equal(Arrival("Portal_world"), Leader.transform.position);
    }

    [Fact]
    public void TheCityMapShowsThePointsUnlockedOnTheWayAndTakesTheLeaderToThePointChosen()
    {
        WalkOutToTheMarket();
        WalkInto("Portal_map");
        Assert.True(Engine.RunUntil(() => Area.CurrSubAreaData.prefabName == Explore.CityMap && Area.ScreenFader.IsNormalCondition()
            && Area.CurrCitymap != null && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == Find("Canvas/Point_Market").gameObject, 600));
        Assert.Equal(PlayerController.PlayerControllerState.Sequence, Player.ControllerState);
        Assert.False(Leader.GetComponent<Rigidbody>().useGravity);
        var arena = Find("Canvas/Point_Arena");
        Assert.True(arena.gameObject.activeSelf);
        Assert.NotNull(PartyManager.Instance.WorldInfo.UnlockedCityPoints.Find(p => p.name == "Point_Arena"));

        Game.Click(arena.GetComponent<Button>());
        Arrive(GameData.StartRoom);
        Assert.Equal(Arrival(GameData.StartPortal), Leader.transform.position);
        Assert.True(Leader.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(1, PartyManager.Instance.WorldInfo.GetFact("Point_Arena visited").Value);
    }

    static CalberixDialogueGUI DialogueWindow { get { return UnityEngine.Object.FindObjectOfType<CalberixDialogueGUI>(); } }

    /// <summary>Steps up to the person (from the south), talks and waits for the words.</summary>
    static void TalkTo(string person, string words)
    {
        WalkTo(Find(person).position + new Vector3(0f, 0f, -0.9f));
        var npc = Find(person).GetComponent<NormalNPC>();
        Assert.True(Engine.RunUntil(() => npc.State == NPC.NPCState.Idle, 300));
        Confirm();
        Assert.True(words == null || Engine.RunUntil(() => DialogueWindow.DialogueWindow.activeInHierarchy && DialogueWindow.DialogueText.text == words, 120));
    }

    /// <summary>Clicks the dialogue's choice with the label.</summary>
    static void Choose(string label)
    {
        Button choice = null;
        Assert.True(Engine.RunUntil(() => (choice = DialogueWindow.GetComponentsInChildren<Button>()
            .FirstOrDefault(b => b.GetComponentInChildren<Text>().text == label)) != null, 60));
        Game.Click(choice);
    }

    [Fact]
    public void TheInnkeepersBedHealsThePartyOvernight_NoThanksLeavesItHurt()
    {
        Teleport(Explore.Square, Explore.FastTravelPortal);
        Health.ChangeCurrentValue(10f);
        TalkTo("Innkeeper", "A bed for the night?");
        Choose("No");
        Arrive(Explore.Square);
        Assert.Equal(10f, Health.Value);

        TalkTo("Innkeeper", "A bed for the night?");
        Choose("Yes");
        Assert.True(Engine.RunUntil(() => !Leader.activeInHierarchy, 300));
        Arrive(Explore.Square);
        Assert.Equal(Health.MaxValue, Health.Value);
        // The world takes the leader back where he last came into the room.
        Assert.Equal(Arrival(Explore.FastTravelPortal), Leader.transform.position);
    }

    /// <summary>The fast travel screen, which the world's UIController opens.</summary>
    static GameObject InGameUI()
    {
        return GameObject.Find("WorldCanvas").transform.Find(Explore.FastTravelScreenName).gameObject;
    }

    [Fact]
    public void TheCoachmanUnlocksHisCity_ThenTakesThePartyToAnotherUnlockedCityForItsFare()
    {
        var screen = InGameUI();
        var travelled = PartyManager.Instance.WorldInfo.UnlockedFastTravelPoints;
        Teleport(Explore.Square, Explore.FastTravelPortal);
        TalkTo("Coachman", null);
        AnswerPopUp("L_FastTravelGranted");
        var focus = UnityEngine.EventSystems.EventSystem.current;
        Assert.True(Engine.RunUntil(() => screen.activeSelf && focus.currentSelectedGameObject != null && focus.currentSelectedGameObject.name == "Scrollbar", 60));
        Assert.Equal(new[] { Explore.Harbor }, travelled.Select(p => p.Name));
        Assert.Empty(screen.transform.Find("Points").GetComponentsInChildren<Button>());
        // Cancel (on the scroll bar, with no point) closes the screen; his last words wait for it.
        Game.PressAction("Cancel");
        Assert.True(Engine.RunUntil(() => !screen.activeSelf && DialogueWindow.DialogueText.text == "Safe travels.", 60));
        Confirm();
        Arrive(Explore.Square);

        int gold = PartyManager.Instance.Inventory.Gold;
        Teleport(Explore.Market, "Portal_west");
        TalkTo("Coachman", null);
        AnswerPopUp("L_FastTravelGranted");
        Assert.True(Engine.RunUntil(() => screen.activeSelf && focus.currentSelectedGameObject != null
            && focus.currentSelectedGameObject.name == Explore.Harbor, 60));
        Engine.Step(1);
        Assert.Equal(Explore.Harbor, screen.transform.Find("CityInfo/Name").GetComponent<Text>().text);
        // The Confirm that chooses the city does not also end his words, which come once the screen has closed.
        Confirm();
        Assert.Equal(gold - Explore.Fare, PartyManager.Instance.Inventory.Gold);
        Assert.True(Engine.RunUntil(() => !screen.activeSelf && DialogueWindow.DialogueText.text == "Safe travels.", 60));
        Assert.Equal(Explore.Market, Area.CurrSubAreaData.prefabName);

        // The coach leaves once the coachman has had his say (Confirm a moment after his words show).
        Engine.Step(10);
        Confirm();
        Arrive(Explore.Square);
        Assert.Equal(Explore.Harbor, Area.CurrAreaData.AreaId);
        Assert.Equal(Arrival(Explore.FastTravelPortal), Leader.transform.position);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheAltarsEyeSendsWhomeverItSeesOpenBackToTheEntrance()
    {
        Teleport(Explore.CaveAltar, "Portal_south");
        var view = Find("Eye/View").GetComponent<Calberix.EyeCone.FieldOfView>();
        var info = PartyManager.Instance.WorldInfo;
        WalkTo(new Vector3(-4f, 0f, 12f));
        Assert.True(Engine.RunUntil(() => info.GetFact("AltarSeen") != null, 600));
        Assert.True(view.viewAngle > 0f, "seen only while the eye is open");
        Arrive(Explore.CaveAltar);
        Assert.Equal(Arrival(AlterPuzzleController.DestinationPortal), Leader.transform.position);
    }
}
