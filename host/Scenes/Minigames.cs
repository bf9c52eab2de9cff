// The minigames of the world scene (archery, fishing, fencing, the monster arena) as the host holds them, and what the
// host and tests use to play them. Join adds them to the world's minigame menu (MiniGames.MenuObjects calls it): each
// minigame's object under the world's "Minigames" holder, listed in the menu's MiniGameObjects as the scene lists
// them, and the fencing area that the menu's fencing event (the endless mode) and the challenger's duel start; and the
// games' hosts in the arena room (Hosts), whose dialogues offer them. Play starts a minigame as an NPC's dialogue does
// (its PlayMiniGame metadata); the direction keys are Rewired's Vertical and Horizontal actions
// in the keyboard map that Game.Boot lays.
using System.Collections.Generic;
using UnityEngine;

public static class Minigames
{
    /// <summary>Archery's keys by target spot: left, down, right, up.</summary>
    public static readonly KeyCode[] ArcheryKeys = { KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.UpArrow };
    /// <summary>Fishing's keys by button prompt (the battle directions): up, down, left, right.</summary>
    public static readonly KeyCode[] FishingKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };

    public static ArcheryGame Archery { get; private set; }
    public static FishingGame Fishing { get; private set; }
    public static FencingSetupArea FencingArea { get; private set; }
    public static BEU_Manager Arena { get; private set; }
    /// <summary>The duel's FencingController once the fencing area has made it (its Start).</summary>
    public static FencingController Fencing { get { return FencingArea.MinigameBattle.GetComponent<FencingController>(); } }
    /// <summary>The fencer in the world who challenges the leader (registered as "fencingnpc").</summary>
    public static GameObject Fencer { get; private set; }

    /// <summary>Builds the minigames into the world scene and lists them in the menu (before the menu wakes).</summary>
    public static void Join(MiniGameMenu menu)
    {
        var holder = new GameObject("Minigames").transform;
        Archery = ArcheryGround.Build(holder).GetComponent<ArcheryGame>();
        Fishing = FishingPier.Build(holder).GetComponent<FishingGame>();
        Arena = MonsterArena.Build(holder);
        GameObject fencer;
        FencingArea = FencingArena.Build(holder, out fencer);
        Fencer = fencer;
        GlobalGameStatus.Instance.RegisteredObject["fencingnpc"] = fencer;

        var games = new List<MiniGameMenu.MiniGameObject>(Game.Get<MiniGameMenu.MiniGameObject[]>(menu, "MiniGameObjects"));
        games.Add(Entry(MiniGameType.KniveThrowing, Archery.gameObject, "L_KniveThrowingInfo"));
        games.Add(Entry(MiniGameType.Fishing, Fishing.gameObject, "L_FishingInfo"));
        games.Add(Entry(MiniGameType.Fencing, null, "L_FencingInfo"));
        games.Add(Entry(MiniGameType.BattleArena, Arena.gameObject, "L_BattleArenaInfo"));
        Game.Set(menu, "MiniGameObjects", games.ToArray());
    }

    static MiniGameMenu.MiniGameObject Entry(MiniGameType type, GameObject game, string description)
    {
        return new MiniGameMenu.MiniGameObject
        {
            MiniGameType = type, MiniGameObj = game, DisableCurrentArea = game != null, Description = description,
            TrainingPointScore = GameData.TrainingPointScore, AllowPause = true
        };
    }

    /// <summary>Where the hosts of the games stand in the arena room, by MiniGameType from knife throwing on.</summary>
    static readonly Vector3[] HostPositions = { new Vector3(-6f, 0f, -4f), new Vector3(-6f, 0f, 4f), new Vector3(6f, 0f, -4f), new Vector3(6f, 0f, 4f) };

    /// <summary>The hosts in the arena room, each offering his game when talked to (the Fencer, FencingArena's, offers fencing).</summary>
    public static void Hosts(Transform room)
    {
        for (var type = MiniGameType.KniveThrowing; type <= MiniGameType.BuyThing; type++)
            Story.Talker(room, GameData.MinigameHosts[(int)type], HostPositions[(int)type - 1], GameData.MinigameOffer + (int)type);
    }

    /// <summary>The game's host: the Fencer, or the one in the arena room (the room the leader is in).</summary>
    public static GameObject Host(MiniGameType type)
    {
        return type == MiniGameType.Fencing ? Fencer : AreaController.Instance.CurrRoom.transform.Find(GameData.MinigameHosts[(int)type]).gameObject;
    }

    /// <summary>Starts the minigame as an NPC's dialogue does and waits for the menu to open it (two fades).</summary>
    public static void Play(MiniGameType type)
    {
        CalberixSharedEvents.PlayMiniGame(((int)type).ToString());
        Engine.RunSeconds(2.1f);
    }

    /// <summary>A key pressed for one frame and let go.</summary>
    public static void Tap(KeyCode key)
    {
        Input.Press(key);
        Engine.Step(1);
        Input.Release(key);
        Engine.Step(1);
    }

    /// <summary>A key held for the time given, then let go.</summary>
    public static void Hold(KeyCode key, float seconds)
    {
        Input.Press(key);
        Engine.RunSeconds(seconds);
        Input.Release(key);
        Engine.Step(1);
    }
}
