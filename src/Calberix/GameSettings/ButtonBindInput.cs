/*
 * Lets a settings button capture a new input binding into bindInfo and show its name. OnPress
 * locks navigation and starts a per-frame scan. The scan first looks for the strongest axis in
 * AllAxisData beyond the dead zone, then, unless FixedOption is set, for a key pressed this frame
 * through GetKeyCode. When a result lands, the scan clears setButton and writes the label through
 * AxisTranslator or KeyCodeTranslator. It then passes bindInfo to controllerHandler for the
 * matching input mode and restores navigation. RefreshView redraws the label from bindInfo alone,
 * and selecting the button copies Info into InfoText.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Rewired;

using TeamUtility.IO;

namespace Calberix.GameSettings
{
    public class ButtonBindInput : MonoBehaviour, IEventSystemHandler, ISelectHandler
    {

        /// <summary>
        /// Text copied into InfoText when this button is selected.
        /// </summary>
        [SerializeField]
        string Info = null;
        [SerializeField]
        Text InfoText = null;
        [SerializeField]
        SettingControllerHandler controllerHandler = null;
        /// <summary>
        /// Chooses which controllerHandler cleanup runs after a capture, and with an empty AxisName
        /// lets RefreshView clear isAxis; key filtering in GetKeyCode reads bindInfo.inputMode
        /// instead.
        /// </summary>
        [SerializeField]
        InputMode inputType;
        /// <summary>
        /// Axes probed during a capture; AxisValue is only scratch for the current pass and is
        /// zeroed after each one.
        /// </summary>
        [SerializeField]
        AxisData[] AllAxisData = null;
        /// <summary>
        /// True while a capture is running; OnPress checks it so a second press cannot start a
        /// second scan, and the scan loop ends once it turns false.
        /// </summary>
        [SerializeField]
        bool setButton = false;
        /// <summary>
        /// When set and AllAxisData is not empty, the scan never probes keys, so only an axis can
        /// end the capture.
        /// </summary>
        [SerializeField]
        bool FixedOption = false;
        public BindInfo bindInfo;

        string KeyCodeTranslator(KeyCode code)
        {
            // The enum name, such as "Space" for KeyCode.Space, is the key for the backend's
            // display-name lookup.
            string result = code.ToString();
            return CalberixBackend.Instance.GetKeyName(result, false);
        }

        [System.Serializable]
        class AxisData
        {
            public string AxisName;
            public float AxisValue;
        }

        string AxisTranslator(string axisName, bool isPositive, bool invert)
        {
            // An empty name means no axis is bound and yields the literal "None" without a backend
            // lookup.
            if (!axisName.Equals(string.Empty))
            {
                // The shown direction flips once for each rule that matches: invert, the axis
                // named by GameplayInputManager.invertThisAxis, and a fourth name part of "1", "4"
                // or "6". Example: with a fourth part of "4", isPositive true and invert false, it
                // flips once to false and looks up "Axis 4 -".
                bool final = isPositive;

                final = invert ? !final : final;
                final = GameplayInputManager.invertThisAxis.Equals(axisName) ? !final : final;

                // The name needs at least four underscore-separated parts; the fourth is the axis
                // number used in the lookup key.
                string[] number = axisName.Split('_');
                if (number[3] == "1" || number[3] == "4" || number[3] == "6")
                {
                    final = !final;
                }

                string key = "Axis " + number[3] + " " + (final ? "+" : "-");
                return CalberixBackend.Instance.GetKeyName(key, false);
            }
            else
            {
                return "None";
            }
        }
        public void RefreshView()
        {
            // A gamepad binding without an axis name is forced to a button binding before the
            // label is drawn.
            if (bindInfo.AxisName.Equals(string.Empty) && inputType == InputMode.Gamepad)
            {
                bindInfo.isAxis = false;
            }
            if (bindInfo.AxisName.Equals(string.Empty))
            {
                // GetComponentInChildren also checks this object itself, so the label is the first
                // Text found here or below.
                gameObject.GetComponentInChildren<Text>().text = KeyCodeTranslator(bindInfo.keyCode);
            }
            else
            {
                gameObject.GetComponentInChildren<Text>().text = AxisTranslator(bindInfo.AxisName, bindInfo.isPositive, bindInfo.invertAxis);
            }
        }

        KeyCode GetKeyCode()
        {
            // Walks every KeyCode each frame and returns the first one, in enum order, that went
            // down this frame.
            foreach (KeyCode vKey in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(vKey))
                {
                    // A reserved key returns the current binding, which is not KeyCode.None unless
                    // nothing was bound, so the scan ends and keeps the old key.
                    if (GameSettingHandler.Instance.isReservedKeyCode(vKey, gameObject))
                    {
                        return bindInfo.keyCode;
                    }
                    // Gamepad mode accepts only joystick keys and keeps looking past keyboard
                    // presses. Keyboard-and-mouse mode takes any key, joystick ones included. Any
                    // other mode returns KeyCode.None.
                    if (bindInfo.inputMode == InputMode.Gamepad && vKey.ToString().Contains("Joystick"))
                    {
                        return vKey;
                    }
                    if (bindInfo.inputMode == InputMode.KeyboardAndMouse)
                    {
                        return vKey;
                    }
                }
            }
            return KeyCode.None;
        }

        void DisableButton()
        {
            Button thisButton = this.GetComponent<Button>();
            // Navigation is a struct, so it is copied, changed and assigned back; mode None stops
            // directional input from moving focus away while a capture runs.
            Navigation navi = thisButton.navigation;
            navi.mode = Navigation.Mode.None;
            thisButton.navigation = navi;
        }

        void ActivateButton()
        {
            Button thisButton = this.GetComponent<Button>();
            Navigation navi = thisButton.navigation;
            // Automatic mode gives focus movement back to the event system once the capture is
            // over.
            navi.mode = Navigation.Mode.Automatic;
            thisButton.navigation = navi;
        }

        public void OnPress()
        {
            if (!setButton)
            {
                setButton = true;
                DisableButton();
                StartCoroutine(StartInputScanDelayed());
            }
        }

        IEnumerator StartInputScanDelayed()
        {
            // Gray marks the button as listening until the loop ends and white is restored.
            gameObject.GetComponent<Button>().image.color = Color.gray;
            // Waiting one frame keeps the press that triggered OnPress, still down this frame,
            // from being captured as the new binding.
            yield return null;
            while (setButton)
            {
                //Check Axis First
                if (AllAxisData.Length > 0)
                {
                    // HighestFound starts at negative infinity, so the first axis past the dead
                    // zone always passes the magnitude comparison.
                    int FoundIndex = -1;
                    float HighestFound = float.NegativeInfinity;
                    for (int i = 0; i < AllAxisData.Length; i++)
                    {
                        float thisVal = Input.GetAxis(AllAxisData[i].AxisName);
                        // Picks the axis past the dead zone with the largest magnitude;
                        // HighestFound stores the magnitude, so a negative reading also
                        // raises the bar.
                        if (Math.Abs(thisVal) > CalberixUtility.DeadZone && Math.Abs(thisVal) > HighestFound)
                        {
                            AllAxisData[i].AxisValue = thisVal;
                            HighestFound = Math.Abs(thisVal);
                            FoundIndex = i;
                        }
                    }
                    if (FoundIndex != -1)
                    {
                        bindInfo.AxisValue = AllAxisData[FoundIndex].AxisValue;
                        bindInfo.AxisName = AllAxisData[FoundIndex].AxisName;
                        // isPositive stores the pushed direction XOR invertAxis, and
                        // AxisTranslator flips by invertAxis again, so the label follows the
                        // physical direction. Example: invertAxis true and a reading of -0.8 give
                        // isPositive true, which the translator turns back to negative before its
                        // other flips.
                        if (!bindInfo.invertAxis)
                        {
                            if (bindInfo.AxisValue >= 0.0f)
                            {
                                bindInfo.isPositive = true;
                            }
                            else
                            {
                                bindInfo.isPositive = false;
                            }
                        }
                        else
                        {
                            if (bindInfo.AxisValue >= 0.0f)
                            {
                                bindInfo.isPositive = false;
                            }
                            else
                            {
                                bindInfo.isPositive = true;
                            }
                        }

                        gameObject.GetComponentInChildren<Text>().text = AxisTranslator(bindInfo.AxisName, bindInfo.isPositive, bindInfo.invertAxis);
                        bindInfo.isAxis = true;
                        setButton = false;
                    }
                    // A key press is checked only when no axis moved this pass and the option is
                    // not fixed; a key capture clears AxisName so RefreshView shows the key.
                    if (FoundIndex == -1 && !FixedOption)
                    {
                        //Not Axis Probe For Key
                        KeyCode tmp = this.GetKeyCode();
                        if (tmp != KeyCode.None)
                        {
                            bindInfo.keyCode = tmp;
                            gameObject.GetComponentInChildren<Text>().text = KeyCodeTranslator(bindInfo.keyCode);
                            bindInfo.AxisName = string.Empty;
                            bindInfo.isAxis = false;
                            setButton = false;
                        }
                    }
                    // The scratch readings are cleared after every pass, whether or not a binding
                    // was taken.
                    foreach (var axis in AllAxisData)
                    {
                        axis.AxisValue = 0;
                    }
                }
                else
                {
                    //Not Axis Probe For Key
                    KeyCode tmp = this.GetKeyCode();
                    // With no axes configured, only keys can end the capture and FixedOption has
                    // no effect.
                    if (tmp != KeyCode.None)
                    {
                        bindInfo.keyCode = tmp;
                        gameObject.GetComponentInChildren<Text>().text = KeyCodeTranslator(bindInfo.keyCode);
                        bindInfo.AxisName = string.Empty;
                        setButton = false;
                    }
                }
                yield return null;
            }
            // Runs once setButton is false: the tint is reset and bindInfo goes to the cleanup for
            // this button's inputType.
            gameObject.GetComponent<Button>().image.color = Color.white;
            if (inputType == InputMode.Gamepad)
            {
                controllerHandler.RemoveSameControlGamepad(bindInfo);
                // An optional SetOppositeAxis on the same object gets SetOther after a gamepad
                // capture.
                SetOppositeAxis setOther = gameObject.GetComponent<SetOppositeAxis>();
                if (setOther)
                {
                    setOther.SetOther();
                }
            }
            else
            {
                controllerHandler.RemoveSameControlKeyboard(bindInfo);
            }
            // Navigation is restored last, after the label and handler updates.
            ActivateButton();
        }

        public void SetDetailInfo()
        {
            InfoText.text = Info;
        }

        /// <summary>
        /// Selecting the button, by pointer or by navigation, shows its Info text.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            SetDetailInfo();
        }
    }
}
