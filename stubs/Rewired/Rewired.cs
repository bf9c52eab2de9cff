// Stand-in for the Rewired input library (namespace Rewired). This is NOT Rewired: it holds only
// the members that the game's scripts call, written from those callers.
//
// The device part (for the host and tests):
// - Rewired reads one keyboard and, once connected, one joystick, both through UnityEngine.Input:
//   keyboard keys are KeyCodes (press them with Input.Press/Input.Release), joystick buttons are
//   KeyCode.JoystickButton0.. and joystick axis N is the Unity axis named "joy_0_axis_N" (move it
//   with Input.SetAxis). So Rewired, TeamUtility and the game's own Input reads see one pad.
// - RewiredStandaloneInputModule (its own file) turns player 0's actions into UI Submit, Cancel and Move.
// - ReInput.ConnectJoystick(name) plugs a joystick into player 0 (its name is what
//   Controller.name reports, e.g. "Sony DualShock 4"); ReInput.DisconnectJoystick() unplugs it.
//   With none connected, joystick maps give nothing.
// - The action maps stand for the editor's input data, which is not here: ReInput.MapKey,
//   ReInput.MapJoystickButton and ReInput.MapJoystickAxis bind an action to an element. The game
//   rebinds a keyboard element through its controllerMap (ReplaceElementMap), as the settings do.
// - ReInput.PressAction / ReleaseAction / SetActionAxis set an action's value directly, as a
//   virtual device: a press made between frames is "down" during the next frame and held until
//   released.
// - Nothing is pressed unless the host or a test presses it. Everything here (maps, presses, the
//   joystick) is cleared after UnityEngine.Engine.Reset().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }

    /// <summary>The sign that a button or axis element gives to the action it is mapped to.</summary>
    public enum Pole
    {
        Positive,
        Negative
    }

    public class Controller
    {
        internal Controller(ControllerType type, string name)
        {
            this.type = type;
            this.name = name;
        }

        public ControllerType type { get; private set; }
        public string name { get; private set; }
    }

    /// <summary>Modifier keys held with a keyboard element (the game binds none).</summary>
    [Flags]
    public enum ModifierKeyFlags
    {
        None = 0
    }

    /// <summary>What a keyboard element map becomes: its key, action and pole, by the id of the element map it replaces.</summary>
    public struct ElementAssignment
    {
        public ElementAssignment(KeyCode keyboardKey, ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution, int elementMapId)
        {
            this.keyboardKey = keyboardKey;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            this.elementMapId = elementMapId;
        }

        public KeyCode keyboardKey;
        public int actionId;
        public Pole axisContribution;
        public int elementMapId;
    }

    /// <summary>The element maps that one player has on one controller type.</summary>
    public class ControllerMap
    {
        private readonly Player player;
        private readonly ControllerType controllerType;

        internal ControllerMap(Player player, ControllerType controllerType)
        {
            this.player = player;
            this.controllerType = controllerType;
        }

        /// <summary>Rebinds the keyboard element map with the assignment's id; false when this map has none.</summary>
        public bool ReplaceElementMap(ElementAssignment assignment)
        {
            foreach (ActionElementMap map in player.maps)
            {
                if (map.id == assignment.elementMapId && map.controllerType == controllerType)
                {
                    map.actionName = ReInput.actionNames[assignment.actionId];
                    map.keyCode = assignment.keyboardKey;
                    map.elementIdentifierName = assignment.keyboardKey.ToString();
                    map.elementIndex = (int)assignment.keyboardKey;
                    map.axisContribution = assignment.axisContribution;
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>One binding of an action to a controller element (a key, a pad button or a pad axis).</summary>
    public class ActionElementMap
    {
        private static int lastId;
        internal string actionName;
        internal ControllerType controllerType;
        internal bool isAxisElement;

        internal ActionElementMap(string actionName, ControllerType controllerType, bool isAxisElement, KeyCode keyCode,
            string elementIdentifierName, int elementIndex, Pole axisContribution)
        {
            this.actionName = actionName;
            this.controllerType = controllerType;
            this.isAxisElement = isAxisElement;
            this.keyCode = keyCode;
            this.elementIdentifierName = elementIdentifierName;
            this.elementIndex = elementIndex;
            this.axisContribution = axisContribution;
            id = ++lastId;
        }

        public int id { get; private set; }
        public int actionId
        {
            get { return ReInput.ActionId(actionName); }
        }
        /// <summary>The player's map of this element's controller type, in which it can be replaced.</summary>
        public ControllerMap controllerMap { get; internal set; }

        /// <summary>The key for keyboard maps; KeyCode.None for other controllers.</summary>
        public KeyCode keyCode { get; internal set; }
        public string elementIdentifierName { get; internal set; }
        public int elementIndex { get; internal set; }
        public Pole axisContribution { get; internal set; }

        /// <summary>This element's contribution to its action in the current frame, or in the frame before.</summary>
        internal float Value(bool previousFrame)
        {
            float raw;
            if (isAxisElement)
            {
                raw = previousFrame ? ReInput.PreviousJoystickAxis(elementIndex) : Input.GetAxis(ReInput.JoystickAxisName(elementIndex));
            }
            else
            {
                KeyCode key = controllerType == ControllerType.Joystick ? KeyCode.JoystickButton0 + elementIndex : keyCode;
                bool held = previousFrame
                    ? Input.GetKeyUp(key) || (Input.GetKey(key) && !Input.GetKeyDown(key))
                    : Input.GetKey(key);
                raw = held ? 1f : 0f;
            }
            return axisContribution == Pole.Positive ? raw : -raw;
        }
    }

    public static class ReInput
    {
        public static PlayerHelper players
        {
            get { ReInput.Check(); return playerHelper; }
        }

        // ---- device and configuration part (host and tests) ----

        public static void ConnectJoystick(string name)
        {
            Check();
            joystick = new Controller(ControllerType.Joystick, name);
        }

        public static void MapKey(string action, KeyCode key, Pole contribution = Pole.Positive, int playerId = 0)
        {
            Check();
            Player player = playerHelper.GetPlayer(playerId);
            player.maps.Add(new ActionElementMap(action, ControllerType.Keyboard, false, key,
                key.ToString(), (int)key, contribution) { controllerMap = player.keyboardMap });
        }

        public static void MapJoystickButton(string action, int button, string elementName, Pole contribution = Pole.Positive, int playerId = 0)
        {
            Check();
            playerHelper.GetPlayer(playerId).maps.Add(new ActionElementMap(action, ControllerType.Joystick, false, KeyCode.None,
                elementName, button, contribution));
        }

        public static void MapJoystickAxis(string action, int axis, string elementName, Pole contribution = Pole.Positive, int playerId = 0)
        {
            Check();
            playerHelper.GetPlayer(playerId).maps.Add(new ActionElementMap(action, ControllerType.Joystick, true, KeyCode.None,
                elementName, axis, contribution));
        }

        public static void PressAction(string action, int playerId = 0)
        {
            SetActionAxis(action, 1f, playerId);
        }

        public static void ReleaseAction(string action, int playerId = 0)
        {
            SetActionAxis(action, 0f, playerId);
        }

        public static void SetActionAxis(string action, float value, int playerId = 0)
        {
            Check();
            playerHelper.GetPlayer(playerId).SetVirtual(action, value);
        }

        // ---- internals ----

        /// <summary>The actions by id, in the order they were first mapped or asked for.</summary>
        internal static readonly List<string> actionNames = new List<string>();

        internal static int ActionId(string actionName)
        {
            if (!actionNames.Contains(actionName))
            {
                actionNames.Add(actionName);
            }
            return actionNames.IndexOf(actionName);
        }

        private static PlayerHelper playerHelper = new PlayerHelper();
        internal static readonly Controller keyboard = new Controller(ControllerType.Keyboard, "Keyboard");
        internal static readonly Controller mouse = new Controller(ControllerType.Mouse, "Mouse");
        internal static Controller joystick;
        private static ReInputRunner runner;
        private static bool runnerMade;

        private static int scannedFrame = -1;
        private static Controller lastActive;
        // Joystick axis readings of the last two frames whose LateUpdate ran, for deltas.
        private static Dictionary<int, float> axesAt = new Dictionary<int, float>(), axesBefore = new Dictionary<int, float>();
        private static int axesAtFrame = -1, axesBeforeFrame = -1;

        internal static string JoystickAxisName(int axis)
        {
            return "joy_0_axis_" + axis;
        }

        /// <summary>Makes the frame-loop object; after Engine.Reset destroyed it, starts from a clean state.</summary>
        internal static void Check()
        {
            if (runnerMade && !runner)
            {
                playerHelper = new PlayerHelper();
                joystick = null;
                lastActive = null;
                scannedFrame = -1;
                axesAt.Clear();
                axesBefore.Clear();
                axesAtFrame = axesBeforeFrame = -1;
                runner = null;
            }
            if (!runner)
            {
                GameObject go = new GameObject("Rewired Input Manager");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<ReInputRunner>();
                runnerMade = true;
            }
        }

        internal static Controller LastActiveController()
        {
            Check();
            Scan();
            return lastActive;
        }

        /// <summary>Once a frame: the controller whose element went active this frame becomes the last active one.</summary>
        internal static void Scan()
        {
            if (scannedFrame == Time.frameCount)
            {
                return;
            }
            scannedFrame = Time.frameCount;
            if (Input.anyKeyDown)
            {
                foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                {
                    if (key == KeyCode.None || !Input.GetKeyDown(key))
                    {
                        continue;
                    }
                    string keyName = key.ToString();
                    if (keyName.StartsWith("Joystick"))
                    {
                        if (joystick != null)
                        {
                            lastActive = joystick;
                        }
                    }
                    else if (keyName.StartsWith("Mouse"))
                    {
                        lastActive = mouse;
                    }
                    else
                    {
                        lastActive = keyboard;
                    }
                }
            }
            if (joystick != null)
            {
                foreach (int axis in JoystickAxes())
                {
                    float now = Input.GetAxis(JoystickAxisName(axis));
                    if (Math.Abs(now) > 0.5f && Math.Abs(PreviousJoystickAxis(axis)) <= 0.5f)
                    {
                        lastActive = joystick;
                    }
                }
            }
        }

        private static IEnumerable<int> JoystickAxes()
        {
            HashSet<int> axes = new HashSet<int>();
            foreach (Player player in playerHelper.All)
            {
                foreach (ActionElementMap map in player.maps)
                {
                    if (map.isAxisElement && axes.Add(map.elementIndex))
                    {
                        yield return map.elementIndex;
                    }
                }
            }
        }

        internal static void RecordAxes()
        {
            if (axesAtFrame == Time.frameCount)
            {
                return;
            }
            Dictionary<int, float> swap = axesBefore;
            axesBefore = axesAt;
            axesBeforeFrame = axesAtFrame;
            axesAt = swap;
            axesAt.Clear();
            axesAtFrame = Time.frameCount;
            if (joystick == null)
            {
                return;
            }
            foreach (int axis in JoystickAxes())
            {
                axesAt[axis] = Input.GetAxis(JoystickAxisName(axis));
            }
        }

        /// <summary>The axis reading of the frame before this one, as recorded at its end.</summary>
        internal static float PreviousJoystickAxis(int axis)
        {
            Dictionary<int, float> previous = axesAtFrame == Time.frameCount - 1 ? axesAt
                : axesBeforeFrame == Time.frameCount - 1 ? axesBefore : null;
            float value;
            if (previous != null && previous.TryGetValue(axis, out value))
            {
                return value;
            }
            return previous != null ? 0f : Input.GetAxis(JoystickAxisName(axis));
        }
    }

    public sealed class PlayerHelper
    {
        private readonly List<Player> players = new List<Player>();

        internal IEnumerable<Player> All
        {
            get { return players; }
        }

        public Player GetPlayer(int playerId)
        {
            while (players.Count <= playerId)
            {
                players.Add(new Player(players.Count));
            }
            return players[playerId];
        }
    }

    public class Player
    {
        internal readonly List<ActionElementMap> maps = new List<ActionElementMap>();
        internal readonly ControllerMap keyboardMap;
        private readonly Dictionary<string, VirtualValue> virtualValues = new Dictionary<string, VirtualValue>();

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper(this);
            keyboardMap = new ControllerMap(this, ControllerType.Keyboard);
        }

        public int id { get; private set; }
        public ControllerHelper controllers { get; private set; }

        public float GetAxis(string actionName)
        {
            return Value(actionName, false);
        }

        public float GetAxisRaw(string actionName)
        {
            return Value(actionName, false);
        }

        public float GetAxisDelta(string actionName)
        {
            return Value(actionName, false) - Value(actionName, true);
        }

        public bool GetButton(string actionName)
        {
            return Value(actionName, false) != 0f;
        }

        public bool GetButtonDown(string actionName)
        {
            return Value(actionName, false) != 0f && Value(actionName, true) == 0f;
        }

        public bool GetButtonUp(string actionName)
        {
            return Value(actionName, false) == 0f && Value(actionName, true) != 0f;
        }

        /// <summary>Sum of every element mapped to the action on a connected controller, plus the virtual value, kept in -1..1.</summary>
        private float Value(string actionName, bool previousFrame)
        {
            ReInput.Check();
            ReInput.Scan();
            float sum = 0f;
            foreach (ActionElementMap map in maps)
            {
                if (map.actionName == actionName && IsConnected(map.controllerType))
                {
                    sum += map.Value(previousFrame);
                }
            }
            VirtualValue virtualValue;
            if (virtualValues.TryGetValue(actionName, out virtualValue))
            {
                sum += virtualValue.At(previousFrame ? Time.frameCount - 1 : Time.frameCount);
            }
            return Mathf.Clamp(sum, -1f, 1f);
        }

        internal static bool IsConnected(ControllerType type)
        {
            return type != ControllerType.Joystick || ReInput.joystick != null;
        }

        internal void SetVirtual(string actionName, float value)
        {
            VirtualValue virtualValue;
            if (!virtualValues.TryGetValue(actionName, out virtualValue))
            {
                virtualValue = new VirtualValue();
                virtualValues.Add(actionName, virtualValue);
            }
            virtualValue.Set(value);
        }

        /// <summary>A value set between frames takes effect in the next frame; the one before stays readable.</summary>
        private class VirtualValue
        {
            private float before, current;
            private int from = int.MinValue;

            public float At(int frame)
            {
                return frame >= from ? current : before;
            }

            public void Set(float value)
            {
                before = At(Time.frameCount);
                current = value;
                from = Time.frameCount + 1;
            }
        }

        public sealed class ControllerHelper
        {
            private readonly Player player;

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(player);
            }

            public MapHelper maps { get; private set; }

            /// <summary>The controller that was used last, or null when nothing was used yet.</summary>
            public Controller GetLastActiveController()
            {
                return ReInput.LastActiveController();
            }

            public sealed class MapHelper
            {
                private readonly Player player;

                internal MapHelper(Player player)
                {
                    this.player = player;
                }

                public ActionElementMap GetFirstButtonMapWithAction(string actionName, bool skipDisabledMaps = true)
                {
                    return First(actionName, false);
                }

                public ActionElementMap GetFirstAxisMapWithAction(string actionName, bool skipDisabledMaps = true)
                {
                    return First(actionName, true);
                }

                public IEnumerable<ActionElementMap> ButtonMapsWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps = true)
                {
                    ReInput.Check();
                    List<ActionElementMap> result = new List<ActionElementMap>();
                    foreach (ActionElementMap map in player.maps)
                    {
                        if (map.actionName == actionName && map.controllerType == controllerType && !map.isAxisElement)
                        {
                            result.Add(map);
                        }
                    }
                    return result;
                }

                /// <summary>
                /// Looks on the last active controller first, then on the keyboard, the mouse and the
                /// joystick; a joystick that is not connected has no maps.
                /// </summary>
                private ActionElementMap First(string actionName, bool axis)
                {
                    Controller last = ReInput.LastActiveController();
                    List<ControllerType> order = new List<ControllerType>();
                    if (last != null)
                    {
                        order.Add(last.type);
                    }
                    foreach (ControllerType type in new[] { ControllerType.Keyboard, ControllerType.Mouse, ControllerType.Joystick })
                    {
                        if (!order.Contains(type))
                        {
                            order.Add(type);
                        }
                    }
                    foreach (ControllerType type in order)
                    {
                        if (!IsConnected(type))
                        {
                            continue;
                        }
                        foreach (ActionElementMap map in player.maps)
                        {
                            if (map.actionName == actionName && map.controllerType == type && map.isAxisElement == axis)
                            {
                                return map;
                            }
                        }
                    }
                    return null;
                }
            }
        }
    }

    /// <summary>Keeps the last active controller and the joystick axis history up to date every frame.</summary>
    internal class ReInputRunner : MonoBehaviour
    {
        private void Update()
        {
            ReInput.Scan();
        }

        private void LateUpdate()
        {
            ReInput.RecordAxes();
        }
    }
}
