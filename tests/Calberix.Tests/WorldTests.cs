using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world as the player goes through it (host/Explore.cs lays it out): exploring, portals and hazards (job 6), world
/// map, city map and fast travel (19), heal point, inn and wishing well (20), the altar and mountain pass puzzles (29).
/// Each test starts a new game and goes where it looks, by the game's own teleport (as a dialogue sends it) or on foot;
/// the trigger messages come from the physics step (Contacts).
/// </summary>
public class WorldTests : IDisposable
{
    readonly string home;

    public WorldTests()
    {
        home = Path.Combine(Path.GetTempPath(), "calberix-world-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        CalberixBackend.SavePath = Path.Combine(home, "Documents", "save");
        Engine.Reset();
        Contacts.Clear();
        Game.Boot();
        PlayerPrefs.SetInt("Language", (int)Language.ENGLISH);
        Game.LoadScene(SplashScene.Name);
        NewGame();
    }

    public void Dispose()
    {
        var exceptions = Engine.Exceptions.ToArray();
        Engine.Reset();
        try { Directory.Delete(home, true); } catch (IOException) { }
        Assert.Empty(exceptions);
    }

    /// <summary>
    /// A new game from the title into the world; the opening sequence that a new game starts is ended as its last event
    /// (EndCinematics) ends it, back to the start room with control.
    /// </summary>
    static void NewGame()
    {
        Assert.True(Game.RunUntilScene(TitleScene.Name));
        Game.Click(TitleSceneController.Instance.MainCanvas.transform.Find("NewGameButton").GetComponent<Button>());
        Assert.True(Game.RunUntilScene(WorldScene.Name));
        Assert.True(Engine.RunUntil(() => GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.AreaState.Transition]
            && AreaController.Instance.ScreenFader.IsNormalCondition(), 3000));
        WorldSceneManager.TransToWorld(new TransitionData());
        Arrive(GameData.StartRoom);
    }

    static AreaController Area { get { return AreaController.Instance; } }
    static GameObject Leader { get { return AreaController.Instance.CurrPlayer; } }
    static PlayerController Player { get { return Leader.GetComponent<PlayerController>(); } }

    /// <summary>Runs until the leader stands in the room with control back (screen clear, nothing holding the world).</summary>
    static void Arrive(string room)
    {
        Assert.True(Engine.RunUntil(() => Area.CurrSubAreaData.prefabName == room && Area.CurrPrefab != null && Area.ScreenFader.IsNormalCondition()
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

    [Fact]
    public void TheLeaderWalksThroughPortalsIntoTheNextRoomAndTheNextArea()
    {
        Teleport(Explore.Market, "Portal_west");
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
    }

    [Fact]
    public void ADoorWithNoWayOutLeavesTheLeaderInTheRoom()
    {
        Teleport(Explore.Market, "Portal_west");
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
        Assert.True(Engine.RunUntil(() => { Contacts.Step(Leader); return !Player.OnFly; }, 600));
        Assert.True(Vector3.Distance(landing.position, Leader.transform.position) < 1.5f);
        Assert.True(Leader.GetComponent<CapsuleCollider>().enabled && body.useGravity);
        Assert.False(landing.gameObject.activeSelf);
    }
}
