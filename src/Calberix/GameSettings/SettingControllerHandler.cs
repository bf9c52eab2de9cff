using System;
using UnityEngine;

namespace Calberix.GameSettings
{
    /// <summary>
    /// One key binding panel: the bind buttons of one controller (player, battle or war) for the
    /// keyboard and for the gamepad. It shows the bindings stored in GameSetting.Controller, writes
    /// edited ones back, and keeps two buttons of one device from holding the same input.
    /// </summary>
    public class SettingControllerHandler : MonoBehaviour
    {
        public bool UseThis;
        public bool SaveToInputManager;
        public InputMode inputMode;

        [SerializeField]
        private ControllerFor controllerFor;
        [SerializeField]
        private GameObject KeyboardPanel = null;
        [SerializeField]
        private GameObject GamepadPanel = null;
        /// <summary>
        /// Button i shows column i of the controller's keyboard row of GameSetting.Controller.
        /// </summary>
        [SerializeField]
        private ButtonBindInput[] KeyboardButtons = new ButtonBindInput[0];
        [SerializeField]
        private ButtonBindInput[] GamepadButtons = new ButtonBindInput[0];

        /// <summary>
        /// Row of GameSetting.Controller: keyboard at controller*2, gamepad at controller*2+1, as
        /// LoadController reads them.
        /// </summary>
        private int controllerIndex;

        private ButtonBindInput[] CurrentButtons
        {
            get { return inputMode == InputMode.Gamepad ? GamepadButtons : KeyboardButtons; }
        }

        public void SetControllerIndex()
        {
            controllerIndex = (int)controllerFor * 2 + (inputMode == InputMode.Gamepad ? 1 : 0);
        }

        /// <summary>
        /// Shows the panel of the current device with the stored bindings.
        /// </summary>
        public void ChangeInputDevice()
        {
            if (KeyboardPanel != null)
            {
                KeyboardPanel.SetActive(inputMode == InputMode.KeyboardAndMouse);
            }
            if (GamepadPanel != null)
            {
                GamepadPanel.SetActive(inputMode == InputMode.Gamepad);
            }
            SetControllerIndex();
            RefreshControllerView();
        }

        /// <summary>
        /// The panel shows the stored bindings of the current device whenever it comes into view.
        /// </summary>
        private void OnEnable()
        {
            ChangeInputDevice();
        }

        /// <summary>
        /// Loads each button's binding from its stored string; an empty column leaves the button as
        /// it is. A panel out of view (its labels are not found) shows them on OnEnable.
        /// </summary>
        public void RefreshControllerView()
        {
            ButtonBindInput[] buttons = CurrentButtons;
            for (int i = 0; i < buttons.Length; i++)
            {
                string stored = GameSetting.Controller[controllerIndex, i];
                if (!string.IsNullOrEmpty(stored))
                {
                    ReadBinding(stored, buttons[i].bindInfo);
                }
                if (isActiveAndEnabled)
                {
                    buttons[i].RefreshView();
                }
            }
        }

        /// <summary>
        /// Writes each button's binding to GameSetting.Controller in the format LoadController
        /// parses: "Key", or "Key?positive?invert" for the keyboard columns stored that way, and
        /// "joy_0_axis_N?positive?invert" for gamepad axes.
        /// </summary>
        public void SetInputManager()
        {
            ButtonBindInput[] buttons = CurrentButtons;
            for (int i = 0; i < buttons.Length; i++)
            {
                BindInfo bind = buttons[i].bindInfo;
                string stored = GameSetting.Controller[controllerIndex, i];
                if (inputMode == InputMode.Gamepad && bind.isAxis && !string.IsNullOrEmpty(bind.AxisName))
                {
                    GameSetting.Controller[controllerIndex, i] = bind.AxisName + Flags(bind);
                }
                else if (inputMode == InputMode.KeyboardAndMouse && stored != null && stored.Contains("?"))
                {
                    GameSetting.Controller[controllerIndex, i] = bind.keyCode + Flags(bind);
                }
                else
                {
                    GameSetting.Controller[controllerIndex, i] = bind.keyCode.ToString();
                }
            }
        }

        /// <summary>
        /// A key taken by the edited keyboard button is cleared from every other keyboard button.
        /// </summary>
        public void RemoveSameControlKeyboard(BindInfo changed)
        {
            if (changed.keyCode == KeyCode.None)
            {
                return;
            }
            foreach (ButtonBindInput button in KeyboardButtons)
            {
                if (button.bindInfo != changed && button.bindInfo.keyCode == changed.keyCode)
                {
                    button.bindInfo.keyCode = KeyCode.None;
                    button.RefreshView();
                }
            }
        }

        /// <summary>
        /// An axis direction or a pad button taken by the edited gamepad button is cleared from
        /// every other gamepad button. A cleared axis also clears the opposite direction that was
        /// paired with it.
        /// </summary>
        public void RemoveSameControlGamepad(BindInfo changed)
        {
            bool axis = changed.isAxis && !string.IsNullOrEmpty(changed.AxisName);
            foreach (ButtonBindInput button in GamepadButtons)
            {
                BindInfo other = button.bindInfo;
                if (other == changed)
                {
                    continue;
                }
                if (axis)
                {
                    if (other.isAxis && other.AxisName == changed.AxisName && other.isPositive == changed.isPositive)
                    {
                        other.AxisName = string.Empty;
                        SetOppositeAxis opposite = button.GetComponent<SetOppositeAxis>();
                        if (opposite != null && opposite.Other.bindInfo != changed)
                        {
                            opposite.RemoveOther();
                            opposite.Other.RefreshView();
                        }
                        button.RefreshView();
                    }
                }
                else if (changed.keyCode != KeyCode.None && string.IsNullOrEmpty(other.AxisName) && other.keyCode == changed.keyCode)
                {
                    other.keyCode = KeyCode.None;
                    button.RefreshView();
                }
            }
        }

        private static string Flags(BindInfo bind)
        {
            return "?" + (bind.isPositive ? "1" : "0") + "?" + (bind.invertAxis ? "1" : "0");
        }

        private void ReadBinding(string stored, BindInfo bind)
        {
            string[] parts = stored.Split('?');
            bool hasFlags = parts.Length >= 3;
            if (hasFlags)
            {
                bind.isPositive = parts[1].Equals("1");
                bind.invertAxis = parts[2].Equals("1");
            }
            if (inputMode == InputMode.Gamepad && parts[0].Contains("joy_0_axis"))
            {
                bind.AxisName = parts[0];
                bind.isAxis = true;
                bind.keyCode = KeyCode.None;
            }
            else
            {
                bind.keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), parts[0]);
                bind.AxisName = string.Empty;
                bind.isAxis = false;
            }
        }
    }
}
