using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's one record of what the game is doing. StateStatus holds one flag per GameState
/// slot; the world (player movement, world events, input) goes on only while every flag is down.
/// It also knows the camera in use, the named objects other scripts look up, and whether the room
/// the player stands in is safe to save in.
/// </summary>
public class GlobalGameStatus : MonoBehaviour
{
    /// <summary>
    /// The slots of StateStatus.
    /// </summary>
    public enum GameState
    {
        DIALOGUE = 0,
        LOCK_MOVEMENT = 1,
        PAUSE = 2,
        TRANSITION = 3,
        IN_GAME_MENU = 4,
        HALT = 5,
        INPUT = 6,
        CONSOLE = 7,
        IN_BATTLE = 8,
        FREEZE_WORLD_EVENT = 9,
        ONLY_MOVEMENT = 10,
        TIMELINE = 11,
        GRIMOIRE = 12,
        POSTER = 13,
        FAST_TRAVEL = 14,
    }

    /// <summary>
    /// The slots a dialogue sets.
    /// </summary>
    public enum State
    {
        Dialogue = GameState.DIALOGUE,
    }

    /// <summary>
    /// The slots of pausing.
    /// </summary>
    public enum StateType
    {
        Paused = GameState.PAUSE,
    }

    /// <summary>
    /// The slots of moving between areas and fighting.
    /// </summary>
    public enum AreaState
    {
        Transition = GameState.TRANSITION,
        InBattle = GameState.IN_BATTLE,
    }

    [System.Serializable]
    public class NamedObject
    {
        public string ID;
        public GameObject Object;
    }

    private static GlobalGameStatus _Instance;

    public static GlobalGameStatus Instance
    {
        get { return _Instance; }
    }

    public bool[] StateStatus = new bool[System.Enum.GetValues(typeof(GameState)).Length];
    public bool IsTesting;
    public Camera MainCamera;
    [SerializeField] private NamedObject[] ObjectsToRegister = new NamedObject[0];
    public Dictionary<string, GameObject> RegisteredObject = new Dictionary<string, GameObject>();

    private bool _CurrRoomSafety;

    private void Awake()
    {
        _Instance = this;
        foreach (NamedObject entry in ObjectsToRegister)
        {
            if (entry != null && !string.IsNullOrEmpty(entry.ID))
                RegisteredObject[entry.ID] = entry.Object;
        }
    }

    private void OnDestroy()
    {
        if (_Instance == this)
            _Instance = null;
    }

    /// <summary>
    /// True while no state flag is set; ONLY_MOVEMENT still lets the player walk, so it does not
    /// count.
    /// </summary>
    public bool IsStateNormal()
    {
        for (int i = 0; i < StateStatus.Length; i++)
        {
            if (StateStatus[i] && i != (int)GameState.ONLY_MOVEMENT)
                return false;
        }
        return true;
    }

    public void SetCurrRoomSafety(bool isSafe)
    {
        _CurrRoomSafety = isSafe;
    }

    public bool GetCurrRoomSafety()
    {
        return _CurrRoomSafety;
    }

    /// <summary>
    /// The object registered under the ID, or null when there is none (or no status object).
    /// </summary>
    public static GameObject GetRegisteredObject(string id)
    {
        GameObject obj;
        if (_Instance != null && id != null && _Instance.RegisteredObject.TryGetValue(id, out obj))
            return obj;
        return null;
    }
}

/// <summary>
/// Names of GlobalGameStatus.StateStatus slots as the world, tutorial and minigame scripts use them.
/// </summary>
public static class GameState
{
    public const int PauseState = (int)GlobalGameStatus.GameState.PAUSE;
    public const int Input = (int)GlobalGameStatus.GameState.INPUT;
    public const int HaltState = (int)GlobalGameStatus.GameState.HALT;

    public enum State
    {
        FreezeWorldEvent = GlobalGameStatus.GameState.FREEZE_WORLD_EVENT,
        OnlyMovement = GlobalGameStatus.GameState.ONLY_MOVEMENT,
    }
}

/// <summary>
/// StateStatus slots that stop the character selection from shifting.
/// </summary>
public enum State_Of_Game
{
    DURING_PAUSE = GlobalGameStatus.GameState.PAUSE,
    DURING_TIMELINE = GlobalGameStatus.GameState.TIMELINE,
}

/// <summary>
/// StateStatus slot set while the grimoire is open.
/// </summary>
public enum GameStateStatus
{
    Grimoire = GlobalGameStatus.GameState.GRIMOIRE,
}

/// <summary>
/// StateStatus slot set while a wanted poster is shown.
/// </summary>
public enum StateStatus
{
    PosterOn = GlobalGameStatus.GameState.POSTER,
}

/// <summary>
/// StateStatus slot set while a fast travel runs.
/// </summary>
public enum ToggleStateStatus
{
    PerformingFastTravel = GlobalGameStatus.GameState.FAST_TRAVEL,
}
