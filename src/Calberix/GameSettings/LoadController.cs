/*
 * Fills per-controller BindInfo presets from the string rows in GameSetting.Controller. init picks
 * the controller, sets the row pair to read and runs GameSetting's preset setup;
 * GetKeyboardAndMouse and GetGamepad then parse the matching rows into that controller's preset
 * arrays and return those same arrays. Each row string is either a bare KeyCode name or
 * '?'-separated fields: a key or axis name, then a direction flag and an inversion flag, each "1"
 * for true.
 */
using UnityEngine;

namespace Calberix.GameSettings
{
    public class LoadController : MonoBehaviour
    {
        [System.Serializable]
        class PresetConfigurationButton
        {
            public BindInfo[] keyboard;
            public BindInfo[] gamepad;
        }

        /// <summary>
        /// One preset per controller, indexed by (int)ControllerFor; the keyboard and gamepad array
        /// lengths set how many columns of GameSetting.Controller are read.
        /// </summary>
        [SerializeField]
        PresetConfigurationButton[] PresetData = new PresetConfigurationButton[3];

        /// <summary>
        /// Row of GameSetting.Controller holding this controller's keyboard bindings; the gamepad
        /// row is the next one.
        /// </summary>
        private int firstIndex;

        private ControllerFor controllerFor;

        /// <summary>
        /// Initiate
        /// </summary>
        /// <param name="controller">the user controller player/partner</param>
        public void init(ControllerFor controller)
        {
            controllerFor = controller;
            // Two rows per controller: (int)controller 1 gives rows 2 for keyboard and 3 for
            // gamepad.
            firstIndex = (int)controllerFor * 2;

            // Applies the chosen battle preset, then loads the saved or default rows over it before
            // they are parsed.
            GameSetting.SetBattleController(GameSetting.ControllerPreset);

            GameSetting.DefaultController();
        }

        /// <summary>
        /// Get keyboard and mouse control setting
        /// </summary>
        /// <returns></returns>
        public BindInfo[] GetKeyboardAndMouse()
        {
            // Parses before returning, so the array reflects the current GameSetting rows; the
            // preset's own array is returned, so later edits to its objects are seen by holders of
            // it.
            ProcessDataKeyboard();
            return PresetData[(int)controllerFor].keyboard;
        }

        /// <summary>
        /// Get gamepad setting
        /// </summary>
        /// <returns></returns>
        public BindInfo[] GetGamepad()
        {
            ProcessDataGamepad();
            return PresetData[(int)controllerFor].gamepad;
        }

        /// <summary>
        /// Process control setting from GameSetting Class for Keyboard
        /// </summary>
        void ProcessDataKeyboard()
        {
            // Column i of the keyboard row feeds preset slot i, so the row needs at least as many
            // columns as the preset array.
            for (int i = 0; i < PresetData[(int)controllerFor].keyboard.Length; i++)
            {
                // For keyboard bindings isAxis comes from the serialized preset, not from the row
                // string.
                if (PresetData[(int)controllerFor].keyboard[i].isAxis)
                {
                    // An axis row such as "W?1?0" gives isPositive true and invertAxis false; any
                    // value other than "1" means false. Fewer than three fields throw
                    // IndexOutOfRangeException.
                    if (GameSetting.Controller[firstIndex, i].Split('?')[1].Equals("1"))
                    {
                        PresetData[(int)controllerFor].keyboard[i].isPositive = true;
                    }
                    else
                    {
                        PresetData[(int)controllerFor].keyboard[i].isPositive = false;
                    }

                    if (GameSetting.Controller[firstIndex, i].Split('?')[2].Equals("1"))
                    {
                        PresetData[(int)controllerFor].keyboard[i].invertAxis = true;
                    }
                    else
                    {
                        PresetData[(int)controllerFor].keyboard[i].invertAxis = false;
                    }

                    // Enum.Parse throws if the first field isn't a KeyCode name.
                    PresetData[(int)controllerFor].keyboard[i].keyCode =
                    (KeyCode)System.Enum.Parse(typeof(KeyCode), GameSetting.Controller[firstIndex, i].Split('?')[0]);
                }
                else
                {
                    // Non-axis rows must be a bare KeyCode name with no '?' fields.
                    PresetData[(int)controllerFor].keyboard[i].keyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), GameSetting.Controller[firstIndex, i]);
                }

            }
        }

        /// <summary>
        /// process control setting from GameSetting Class for Gamepad
        /// </summary>
        void ProcessDataGamepad()
        {
            for (int i = 0; i < PresetData[(int)controllerFor].gamepad.Length; i++)
            {
                // Gamepad rows are axes when they contain "joy_0_axis", e.g. "joy_0_axis_6?0?1"
                // gives that AxisName, isPositive false and invertAxis true; unlike the keyboard,
                // isAxis is decided here from the string.
                if (GameSetting.Controller[firstIndex + 1, i].Contains("joy_0_axis"))
                {
                    PresetData[(int)controllerFor].gamepad[i].AxisName = GameSetting.Controller[firstIndex + 1, i].Split('?')[0];

                    if (GameSetting.Controller[firstIndex + 1, i].Split('?')[1].Equals("1"))
                    {
                        PresetData[(int)controllerFor].gamepad[i].isPositive = true;
                    }
                    else
                    {
                        PresetData[(int)controllerFor].gamepad[i].isPositive = false;
                    }

                    if (GameSetting.Controller[firstIndex + 1, i].Split('?')[2].Equals("1"))
                    {
                        PresetData[(int)controllerFor].gamepad[i].invertAxis = true;
                    }
                    else
                    {
                        PresetData[(int)controllerFor].gamepad[i].invertAxis = false;
                    }

                    PresetData[(int)controllerFor].gamepad[i].isAxis = true;
                    // Clears the key to KeyCode.None; GamepadProcess reads axis rows through
                    // AxisName only.
                    PresetData[(int)controllerFor].gamepad[i].keyCode = 0;
                }
                else
                {

                    PresetData[(int)controllerFor].gamepad[i].keyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), GameSetting.Controller[firstIndex + 1, i]);
                    // isAxis false sends this row to GamepadProcess's key down/up path instead of
                    // the axis read.
                    PresetData[(int)controllerFor].gamepad[i].isAxis = false;
                    PresetData[(int)controllerFor].gamepad[i].AxisName = string.Empty;
                }
            }
        }
    }

}
