// Stand-in for the TeamUtility.IO input manager and its InputAdapter add-on. This is NOT that
// library: it holds only the members that the game's scripts call, written from those callers.
//
// The device part (for the host and tests):
// - TeamUtility reads the devices through UnityEngine.Input, as the game's own code does: keys and
//   pad buttons are KeyCodes (press them with Input.Press/Input.Release; a press made between
//   frames is "down" during the next frame and held until released) and pad axis N is the Unity
//   axis "joy_0_axis_N" (Input.SetAxis).
// - A pad is plugged in with InputAdapter.ConnectJoystick(name) (e.g. "Wireless Controller" for a
//   PS4 pad) and unplugged with InputAdapter.DisconnectJoystick().
// - Input configurations stand for the ones the scene's input manager holds: build an
//   InputConfiguration with its axes and give it to InputManager.AddInputConfiguration; a button
//   of a configuration is pressed by pressing its positive key.
// - Nothing is pressed unless the host or a test presses it; everything here is cleared after
//   UnityEngine.Engine.Reset().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TeamUtility.IO
{
    public enum PlayerID
    {
        One
    }

    public enum InputType
    {
        AnalogAxis = 3
    }

    public enum InputDevice
    {
        Keyboard,
        Joystick
    }

    /// <summary>One named input: a button or digital axis made of keys, or an analog pad axis.</summary>
    public class AxisConfiguration
    {
        public string name;
        public InputType type;
        public KeyCode positive;
        public KeyCode negative;
        public KeyCode altPositive;
        public KeyCode altNegative;
        /// <summary>The pad axis number for AnalogAxis inputs.</summary>
        public int axis;

        public AxisConfiguration()
        {
        }
    }

    public class InputConfiguration
    {
        public string name;
        public List<AxisConfiguration> axes = new List<AxisConfiguration>();

        public InputConfiguration()
        {
        }

        /// <summary>The input with this name, or null.</summary>
        public AxisConfiguration GetAxesByName(string axisName)
        {
            return axes.Find(a => a.name == axisName);
        }
    }

    public static class InputManager
    {
        private static readonly List<InputConfiguration> configurations = new List<InputConfiguration>();
        private static readonly Dictionary<PlayerID, InputConfiguration> playerConfigurations = new Dictionary<PlayerID, InputConfiguration>();

        public static bool anyKeyDown
        {
            get { return Input.anyKeyDown; }
        }

        public static bool GetKey(KeyCode key)
        {
            return Input.GetKey(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }

        /// <summary>True while any key or pad button is held or a pad axis of player one's inputs is moved.</summary>
        public static bool AnyInput()
        {
            if (Input.anyKey)
            {
                return true;
            }
            InputConfiguration config = PlayerConfiguration(PlayerID.One);
            if (config != null && InputAdapter.joystickName != null)
            {
                foreach (AxisConfiguration axis in config.axes)
                {
                    if (axis.type == InputType.AnalogAxis && Input.GetAxis(InputAdapter.AxisName(axis.axis)) != 0f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static InputConfiguration GetInputConfiguration(string name)
        {
            InputAdapter.Check();
            return configurations.Find(c => c.name == name);
        }

        /// <summary>The named input of the configuration that the player uses, or null.</summary>
        public static AxisConfiguration GetAxisConfiguration(PlayerID playerID, string axisName)
        {
            InputConfiguration config = PlayerConfiguration(playerID);
            return config != null ? config.GetAxesByName(axisName) : null;
        }

        private static InputConfiguration PlayerConfiguration(PlayerID playerID)
        {
            InputAdapter.Check();
            InputConfiguration config;
            if (playerConfigurations.TryGetValue(playerID, out config))
            {
                return config;
            }
            // Until a configuration is chosen, player one uses the first one added.
            return playerID == PlayerID.One && configurations.Count > 0 ? configurations[0] : null;
        }

        // ---- configuration part (host and tests) ----

        internal static void Clear()
        {
            configurations.Clear();
            playerConfigurations.Clear();
        }
    }

    /// <summary>Follows which device, keyboard or pad, was used last.</summary>
    public static class InputAdapter
    {
        internal static string joystickName;
        private static InputDevice device = InputDevice.Keyboard;
        private static int scannedFrame = -1;
        private static InputAdapterRunner runner;
        private static bool runnerMade;

        public static InputDevice inputDevice
        {
            get
            {
                Check();
                Scan();
                return device;
            }
        }

        /// <summary>True when the connected pad is a PlayStation pad.</summary>
        public static bool IsPs4Controller()
        {
            Check();
            return joystickName != null &&
                   (joystickName == "Wireless Controller" || joystickName.StartsWith("Sony") || joystickName.Contains("DualShock"));
        }

        public static void ConnectJoystick(string name)
        {
            Check();
            joystickName = name;
        }

        internal static string AxisName(int axis)
        {
            return "joy_0_axis_" + axis;
        }

        internal static void Check()
        {
            if (runnerMade && !runner)
            {
                joystickName = null;
                device = InputDevice.Keyboard;
                scannedFrame = -1;
                InputManager.Clear();
                runner = null;
            }
            if (!runner)
            {
                GameObject go = new GameObject("TeamUtility Input Manager");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<InputAdapterRunner>();
                runnerMade = true;
            }
        }

        /// <summary>Once a frame: a key that went down picks the keyboard, a pad button or a moved pad axis picks the pad.</summary>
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
                    if (key != KeyCode.None && Input.GetKeyDown(key))
                    {
                        bool padKey = key.ToString().StartsWith("Joystick");
                        if (!padKey)
                        {
                            device = InputDevice.Keyboard;
                        }
                        else if (joystickName != null)
                        {
                            device = InputDevice.Joystick;
                        }
                    }
                }
            }
            if (joystickName != null)
            {
                for (int axis = 0; axis < 10; axis++)
                {
                    if (Math.Abs(Input.GetAxis(AxisName(axis))) > 0.5f)
                    {
                        device = InputDevice.Joystick;
                    }
                }
            }
        }
    }

    internal class InputAdapterRunner : MonoBehaviour
    {
        private void Update()
        {
            InputAdapter.Scan();
        }
    }
}
