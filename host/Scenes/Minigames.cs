// The minigames (archery, fishing, fencing, the monster arena) as the host holds them, and what the host and tests
// use to start and play them: a party made the way a new game makes it, the keyboard's direction keys bound to
// Rewired's Vertical and Horizontal actions as the game's input data binds them, and a start for each minigame the
// way the minigame menu starts it (it shows the minigame's object).
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public static class Minigames
{
    /// <summary>Archery's keys by target spot: left, down, right, up.</summary>
    public static readonly KeyCode[] ArcheryKeys = { KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.UpArrow };

    /// <summary>Fishing's keys by button prompt (the battle directions): up, down, left, right.</summary>
    public static readonly KeyCode[] FishingKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };

    /// <summary>The party of a new game (PartyManager.NewGameInitiation, run to its end).</summary>
    public static void NewParty()
    {
        var party = PartyManager.Instance;
        party._ReadyToPlay = false;
        party.StartCoroutine(party.NewGameInitiation());
        Engine.RunUntil(() => party._ReadyToPlay, 600);
    }

    /// <summary>The arrow keys on the Vertical and Horizontal actions, unless the keyboard is bound already.</summary>
    public static void MapKeys()
    {
        var player = ReInput.players.GetPlayer(0);
        foreach (var map in player.controllers.maps.ButtonMapsWithAction(Rewired.ControllerType.Keyboard, "Vertical", false))
            return;
        ReInput.MapKey("Vertical", KeyCode.UpArrow);
        ReInput.MapKey("Vertical", KeyCode.DownArrow, Pole.Negative);
        ReInput.MapKey("Horizontal", KeyCode.RightArrow);
        ReInput.MapKey("Horizontal", KeyCode.LeftArrow, Pole.Negative);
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

    static Transform Holder()
    {
        var holder = GameObject.Find("Minigames");
        if (holder == null)
            holder = new GameObject("Minigames");
        return holder.transform;
    }

    /// <summary>Builds the knife-throwing ground and shows it, as the menu does for MiniGameType.KniveThrowing.</summary>
    public static ArcheryGame StartArchery()
    {
        MapKeys();
        var root = ArcheryGround.Build(Holder());
        root.SetActive(true);
        return root.GetComponent<ArcheryGame>();
    }

    /// <summary>Builds the fishing pier and shows it, as the menu does for MiniGameType.Fishing.</summary>
    public static FishingGame StartFishing()
    {
        MapKeys();
        var root = FishingPier.Build(Holder());
        root.SetActive(true);
        return root.GetComponent<FishingGame>();
    }
}
