/*
 * Turns Unity key and axis input into a dictionary, for each controller, of the bindings currently
 * held, and answers axis and button queries from it. Awake publishes the instance, creates the
 * three dictionaries and loads per-controller binding arrays through LoadController. Update then
 * runs either the keyboard or the gamepad pass, chosen by activeController, adding a binding when
 * its key goes down or its axis leaves the dead zone and removing it on release. GetAxis,
 * GetAxisRaw and gamepad button queries read those dictionaries, while keyboard direction buttons
 * ask Rewired's player through GameSettingHandler. ChangeController events switch activeController
 * through SetMode, which also empties every dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using TeamUtility.IO;
using System;
using System.Runtime.Serialization.Formatters;
using Calberix.GameSettings;
using Rewired;

namespace Calberix.GameSettings
{
    public class GameplayInputManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake with no check for an existing one, so the last GameplayInputManager to wake
        /// is the one other code reaches.
        /// </summary>
        public static GameplayInputManager Instance;
        /// <summary>
        /// Chooses which per-frame pass ProcessInput runs and which branch GetAxis, GetButton and
        /// GetButtonDown take; SetMode writes it from ChangeController events.
        /// </summary>
        public InputMode activeController;

        /// <summary>
        /// Must be assigned in the inspector; Awake reads every controller's bindings from it.
        /// </summary>
        [SerializeField]
        private LoadController loadController;

        /// <summary>
        /// Holds one controller's keyboard and gamepad binding arrays; they are the arrays
        /// LoadController returns, not copies, so the BindInfo objects are shared with its presets.
        /// </summary>
        private struct DataController
        {
            public BindInfo[] KeyboardAndMouse;
            public BindInfo[] Gamepad;
        }

        /// <summary>
        /// One entry per controller, indexed by (int)ControllerFor, so every ControllerFor value
        /// must be below 3. Filled by SetControllerData; the processing passes iterate these arrays
        /// each frame.
        /// </summary>
        private DataController[] ControllerDataBind = new DataController[3];

        #region Controller Data Processing
        /// <summary>
        /// For each controller, the bindings held right now, keyed by ControlType so at most one
        /// binding per control type is active; a later press on the same type replaces the entry.
        /// Stored values are the same BindInfo objects as in ControllerDataBind.
        /// </summary>
        private Dictionary<ControlType, BindInfo>[] _activeBinding = new Dictionary<ControlType, BindInfo>[3];
        /// <summary>
        /// Indexed by (int)ControllerFor and (int)ControlType, so each controller keeps its own
        /// button-down state.
        /// </summary>
        private bool[,] ControllerButtonPressed = new bool[3, 7];

        /// <summary>
        /// Axis name whose readings are sign-flipped by GetAxisRaw and by the gamepad vertical
        /// branch of GetAxis, on top of any per-binding invertAxis. Being public static, changing
        /// it affects every instance at once.
        /// </summary>
        public static string invertThisAxis = "joy_0_axis_6";

        /// <summary>
        /// Replaces every dictionary with a new empty one, dropping all held bindings;
        /// ControllerButtonPressed is left as it is.
        /// </summary>
        void initActiveBinding()
        {
            for (int i = 0; i < _activeBinding.Length; i++)
            {
                _activeBinding[i] = new Dictionary<ControlType, BindInfo>();
            }
        }
        #endregion
        
        void Awake()
        {
            Instance = this;

            // Dictionaries are created before the first Update, whose processing passes index them
            // by controller.
            initActiveBinding();
            // Loads bindings during Awake so the ControllerDataBind arrays are filled before
            // Update iterates them; a null array there would make the foreach throw.
            SetControllerData();
        }

        void ChangeOnControllerChange()
        {
        }

        /// <summary>
        /// Registers SetMode once, then fires a ChangeController for the device InputAdapter
        /// reports so listeners pick the matching mode, and finally reapplies the controller
        /// preset.
        /// </summary>
        public void AddChangeControllerListener()
        {
            if (EventManager.Instance)
            {
                // The HasListener guard keeps repeated calls from adding SetMode twice, which
                // would run it twice per event.
                if (!EventManager.Instance.HasListener<ChangeController>(SetMode))
                {
                    EventManager.Instance.AddListener<ChangeController>(SetMode);
                }

            }

            // Joysticks map to PS4Controller when InputAdapter.IsPs4Controller is true and to
            // XboxController otherwise; any other inputDevice fires no event. Without an
            // EventManager nothing is fired, but DefaultController still runs.
            if (EventManager.Instance && InputAdapter.inputDevice == InputDevice.Joystick)
            {
                if (!InputAdapter.IsPs4Controller())
                {
                    EventManager.Instance.TriggerEvent(new ChangeController(ControllerType.XboxController));
                }
                else
                {
                    EventManager.Instance.TriggerEvent(new ChangeController(ControllerType.PS4Controller));
                }
            }
            else if (EventManager.Instance && InputAdapter.inputDevice == InputDevice.Keyboard)
            {
                EventManager.Instance.TriggerEvent(new ChangeController(ControllerType.Keyboard));
            }

            //this for changing the shortcut when using ps controller (skip tutorial, fear mode)
            GameSetting.DefaultController(); //the preset with the saved bindings over it.
        }

        /// <summary>
        /// Both gamepad types give InputMode.Gamepad; Keyboard and every other CtrlType give
        /// KeyboardAndMouse.
        /// </summary>
        private void SetMode(ChangeController e)
        {
            if (e.CtrlType == ControllerType.XboxController || e.CtrlType == ControllerType.PS4Controller)
            {
                activeController = InputMode.Gamepad;
            }
            else
            {
                activeController = InputMode.KeyboardAndMouse; 
            }

            // Clears held bindings so entries added under the previous mode don't stay active,
            // since the new mode's pass only removes bindings from its own device.
            initActiveBinding();
        }

        //controller1 = main player ; controller2 = partner;
        public float GetAxisRaw(AxisType axis, ControllerFor controller)
        {
            // Returns only -1, 0 or 1, from whether a direction binding is held, ignoring
            // AxisValue and invertAxis. Forward is checked before Backward, so with both held the
            // result is 1, or -1 when Forward's AxisName equals invertThisAxis.
            if (axis == AxisType.Vertical)
            {
                if (_activeBinding[(int)controller].ContainsKey(ControlType.Forward))
                {
                    if (_activeBinding[(int)controller][ControlType.Forward].AxisName.Equals(invertThisAxis))
                        return -1;
                    return 1;
                }
                else if (_activeBinding[(int)controller].ContainsKey(ControlType.Backward))
                {
                    if (_activeBinding[(int)controller][ControlType.Backward].AxisName.Equals(invertThisAxis))
                        return 1;
                    return -1;
                }
            }
            else
            {
                // Horizontal returns 0 when neither Left nor Right is held.
                if (_activeBinding[(int)controller].ContainsKey(ControlType.Left))
                {
                    return -1;
                }
                // Reached only when Left isn't held; with both held the Left check wins and gives
                // -1.
                if (_activeBinding[(int)controller].ContainsKey(ControlType.Right))
                {
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Gamepad mode without raw returns the stronger of the two opposing analog readings;
        /// keyboard mode, or raw set, returns -1, 0 or 1 from the held binding's isPositive and
        /// invertAxis flags.
        /// </summary>
        public float GetAxis(AxisType axis, ControllerFor controller, bool raw = false)
        {
            
            if (activeController == InputMode.Gamepad && !raw)
            {
                if (axis == AxisType.Vertical)
                {
                    // Stays 0 when Forward isn't held, so the comparison below then picks
                    // Backward's value.
                    float value1 = 0;
                    if (_activeBinding[(int)controller].ContainsKey(ControlType.Forward))
                    {
                        value1 = _activeBinding[(int)controller][ControlType.Forward].AxisValue;
                        if (_activeBinding[(int)controller][ControlType.Forward].AxisName.Equals(invertThisAxis))
                        {
                            // Flips the local copy, so the stored value stays as GamepadProcess
                            // wrote it.
                            value1 *= -1;
                        }

                        // invertAxis flips again on top of the invertThisAxis flip, so a binding
                        // matching both comes back unflipped.
                        if (_activeBinding[(int)controller][ControlType.Forward].invertAxis)
                        {
                            value1 *= -1;
                        }
                    }

                    float value2 = 0;
                    if (_activeBinding[(int)controller].ContainsKey(ControlType.Backward))
                    {
                        value2 = _activeBinding[(int)controller][ControlType.Backward].AxisValue;
                        if (_activeBinding[(int)controller][ControlType.Backward].AxisName.Equals(invertThisAxis))
                        {
                            value2 *= -1;
                        }

                        if (_activeBinding[(int)controller][ControlType.Backward].invertAxis)
                        {
                            value2 *= -1;
                        }
                    }

                    // Larger magnitude wins and ties go to Backward: Forward 0.4 and Backward -0.7
                    // return -0.7; with neither held both are 0 and 0 is returned.
                    if (Math.Abs(value1) > Math.Abs(value2))
                    {
                        return value1;
                    }

                    return value2;
                }
                else
                {
                    // Horizontal applies only invertAxis; invertThisAxis isn't checked for Left or
                    // Right.
                    float value1 = 0, value2 = 0;

                    if (_activeBinding[(int)controller].ContainsKey(ControlType.Right))
                    {
                        value1 = _activeBinding[(int)controller][ControlType.Right].AxisValue;

                        if (_activeBinding[(int)controller][ControlType.Right].invertAxis)
                        {
                            value1 *= -1;
                        }
                    }

                    if (_activeBinding[(int)controller].ContainsKey(ControlType.Left))
                    {
                        value2 = _activeBinding[(int)controller][ControlType.Left].AxisValue;

                        if (_activeBinding[(int)controller][ControlType.Left].invertAxis)
                        {
                            value2 *= -1;
                        }
                    }

                    // Same rule as vertical: Right 0.3 and Left -0.3 tie, so Left's -0.3 is
                    // returned.
                    if (Math.Abs(value1) > Math.Abs(value2))
                    {
                        return value1;
                    }

                    return value2;
                }
            }
            else 
            {
                // Each held binding yields 1 when isPositive and invertAxis differ and -1 when
                // they match, e.g. isPositive true with invertAxis true gives -1.
                if (axis == AxisType.Vertical)
                {
                    // Forward is checked before Backward, so a held Forward decides the result
                    // even if Backward is held too.
                    if (_activeBinding[(int)controller].ContainsKey(ControlType.Forward))
                    {
                        if (_activeBinding[(int)controller][ControlType.Forward].isPositive)
                        {
                            if (_activeBinding[(int)controller][ControlType.Forward].invertAxis)
                            {
                                return -1;
                            }
                            return 1;
                        }

                        if (_activeBinding[(int)controller][ControlType.Forward].invertAxis)
                        {
                            return 1;
                        }
                        return -1;
                    }
                    else if (_activeBinding[(int)controller].ContainsKey(ControlType.Backward))
                    {
                        if (_activeBinding[(int)controller][ControlType.Backward].isPositive)
                        {
                            if (_activeBinding[(int)controller][ControlType.Backward].invertAxis)
                            {
                                return -1;
                            }
                            return 1;
                        }

                        if (_activeBinding[(int)controller][ControlType.Backward].invertAxis)
                        {
                            return 1;
                        }
                        return -1;
                    }
                }
                else //Horizontal
                {
                    // Right is checked before Left here, the reverse of GetAxisRaw, so with both
                    // held the Right binding decides.
                    if (_activeBinding[(int)controller].ContainsKey(ControlType.Right))
                    {
                        if (_activeBinding[(int)controller][ControlType.Right].isPositive)
                        {
                            if (_activeBinding[(int)controller][ControlType.Right].invertAxis)
                            {
                                return -1;
                            }
                            return 1;
                        }

                        if (_activeBinding[(int)controller][ControlType.Right].invertAxis)
                        {
                            return 1;
                        }
                        return -1;
                    }
                    else if (_activeBinding[(int)controller].ContainsKey(ControlType.Left))
                    {
                        if (_activeBinding[(int)controller][ControlType.Left].isPositive)
                        {
                            if (_activeBinding[(int)controller][ControlType.Left].invertAxis)
                            {
                                return -1;
                            }
                            return 1;
                        }

                        if (_activeBinding[(int)controller][ControlType.Left].invertAxis)
                        {
                            return 1;
                        }
                        return -1;
                    }
                }
            }
            // Reached when no binding for the requested axis is held.
            return 0;
        }


        public bool GetButton(ControlType button, ControllerFor controller)
        {
            // Keyboard presses come from Rewired axis values, not from _activeBinding, and hold
            // while the key stays down; other ControlTypes return false here.
            if (activeController == InputMode.KeyboardAndMouse)
            {
                
                // The controller argument isn't used in this branch; ControlPlayer's axis signs,
                // read fresh on each call, decide for every caller.
                if (button == ControlType.Forward && GameSettingHandler.Instance.ControlPlayer.GetAxis("Vertical") > 0)
                {
                    return true; 
                }
                else if (button == ControlType.Backward && GameSettingHandler.Instance.ControlPlayer.GetAxis("Vertical") < 0)
                {
                    return true;
                }
                else if (button == ControlType.Left && GameSettingHandler.Instance.ControlPlayer.GetAxis("Horizontal") < 0)
                {
                    return true; 
                }
                else if (button == ControlType.Right && GameSettingHandler.Instance.ControlPlayer.GetAxis("Horizontal") > 0)
                {
                    return true; 
                }

            }
            else if (activeController == InputMode.Gamepad && _activeBinding[(int)controller].ContainsKey(button))
            {
                // Any held binding counts as pressed; GamepadProcess already applied the dead zone
                // and direction when it added the entry.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports a press once per hold. Keyboard mode needs Input.anyKeyDown this frame plus a
        /// Rewired axis delta of the right sign; gamepad mode uses ControllerButtonPressed as an
        /// edge flag set on the first call that sees the binding held.
        /// </summary>
        public bool GetButtonDown(ControlType button, ControllerFor controller)
        {
            // Without a key going down this frame the keyboard branch is skipped and false is
            // returned, since the else-if branches need Gamepad mode.
            if (activeController == InputMode.KeyboardAndMouse && Input.anyKeyDown)
            {
                if (button == ControlType.Forward && GameSettingHandler.Instance.ControlPlayer.GetAxisDelta("Vertical") > 0)
                {
                    return true; 
                }
                else if (button == ControlType.Backward && GameSettingHandler.Instance.ControlPlayer.GetAxisDelta("Vertical") < 0)
                {
                    return true;
                }
                else if (button == ControlType.Left && GameSettingHandler.Instance.ControlPlayer.GetAxisDelta("Horizontal") < 0)
                {
                    return true; 
                }
                else if (button == ControlType.Right && GameSettingHandler.Instance.ControlPlayer.GetAxisDelta("Horizontal") > 0)
                {
                    return true; 
                }

            }
            else if (activeController == InputMode.Gamepad && _activeBinding[(int)controller].ContainsKey(button))
            {
                // The first call after the binding appears returns true and sets the flag; later
                // calls return false while it stays held.
                if (!ControllerButtonPressed[(int)controller, (int)button])
                {
                    ControllerButtonPressed[(int)controller, (int)button] = true;
                    return true;
                }
            }
            else if (activeController == InputMode.Gamepad && !_activeBinding[(int)controller].ContainsKey(button))
            {
                // The flag clears only on a call made while the binding is absent, so a release
                // and re-press between two calls isn't seen as a new press; polling every frame
                // keeps presses separate.
                if (ControllerButtonPressed[(int)controller, (int)button])
                {
                    ControllerButtonPressed[(int)controller, (int)button] = false;
                }
            }

            return false;
        }

        /// <summary>
        /// Keyboard pass: for each controller, each keyboard binding adds itself under its
        /// ControlType on the frame its key goes down and removes that ControlType on the frame it
        /// comes up.
        /// </summary>
        void KeyboardAndMouseProcess()
        {
            foreach (ControllerFor outer in Enum.GetValues(typeof(ControllerFor)))
            {
                foreach (BindInfo data in ControllerDataBind[(int)outer].KeyboardAndMouse)
                {
                    if (Input.GetKeyDown(data.keyCode))
                    {
                        // If two rows share a ControlType and go down in the same frame, the later
                        // row in the array is the one kept.
                        if (_activeBinding[(int)outer].ContainsKey(data.controlType))
                        {
                            _activeBinding[(int)outer][data.controlType] = data;
                        }
                        else
                        {
                            _activeBinding[(int)outer].Add(data.controlType, data);
                        }
                    }

                    // Removes the entry for the ControlType whichever row put it there, so
                    // releasing one of two keys bound to the same type drops the binding while the
                    // other is still held.
                    if (Input.GetKeyUp(data.keyCode))
                    {
                        if (_activeBinding[(int)outer].ContainsKey(data.controlType))
                        {
                            _activeBinding[(int)outer].Remove(data.controlType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used by GamepadProcess to decide whether an axis row counts as held.
        /// </summary>
        bool ValidAxis(float value)
        {
            // Readings at or under CalberixUtility.DeadZone in magnitude count as released.
            if (Math.Abs(value) > CalberixUtility.DeadZone)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Zero counts as positive, but ValidAxis already rejects it; e.g. -0.6 passes for a
        /// negative row and fails for a positive one.
        /// </summary>
        bool ValidDirection(bool isPositive, float value)
        {
            if (isPositive && value >= 0)
            {
                return true;
            }
            else if (!isPositive && value < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gamepad pass: axis rows are polled every frame and held while their reading is past the
        /// dead zone in their own direction, storing the reading in AxisValue; button rows follow
        /// key down and up like the keyboard pass.
        /// </summary>
        void GamepadProcess()
        {
            foreach (ControllerFor outer in Enum.GetValues(typeof(ControllerFor)))
            {
                foreach (BindInfo data in ControllerDataBind[(int)outer].Gamepad)
                {
                    if (data.isAxis)
                    {
                        float value = 0;

                        // Rows without an AxisName read 0, which fails ValidAxis and so only
                        // reaches the release path.
                        if (!data.AxisName.Equals(string.Empty))
                            value = Input.GetAxis(data.AxisName);

                        bool button = data.MainButton;

                        if (ValidAxis(value) && ValidDirection(data.isPositive, value))
                        {
                            // Writes onto the shared BindInfo object, which is also the
                            // dictionary's entry, so GetAxis sees the newest reading.
                            data.AxisValue = value;

                            if (_activeBinding[(int)outer].ContainsKey(data.controlType))
                            {
                                _activeBinding[(int)outer][data.controlType] = data;
                            }
                            else
                            {
                                _activeBinding[(int)outer].Add(data.controlType, data);
                            }
                        }
                        else
                        {
                            if (_activeBinding[(int)outer].ContainsKey(data.controlType))
                            {
                                // Drops the entry only when the held binding has the same
                                // MainButton flag as this row, so a released row doesn't clear a
                                // type held by a row with the other flag.
                                if (_activeBinding[(int)outer][data.controlType].MainButton == button)
                                {
                                    _activeBinding[(int)outer].Remove(data.controlType);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Button rows use the keyCode LoadController parsed for every non-axis
                        // gamepad row.
                        if (Input.GetKeyDown(data.keyCode))
                        {
                            if (_activeBinding[(int)outer].ContainsKey(data.controlType))
                            {
                                _activeBinding[(int)outer][data.controlType] = data;
                            }
                            else
                            {
                                _activeBinding[(int)outer].Add(data.controlType, data);
                            }
                        }

                        if (Input.GetKeyUp(data.keyCode))
                        {
                            if (_activeBinding[(int)outer].ContainsKey(data.controlType))
                            {
                                _activeBinding[(int)outer].Remove(data.controlType);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Process each keyboardANDMouse/Gamepad individually. to avoid one overwrite another
        /// </summary>
        void ProcessInput()
        {
            // Only the active device's rows are updated; entries from the other device stay until
            // SetMode clears the dictionaries.
            if (activeController == InputMode.KeyboardAndMouse)
            {
                KeyboardAndMouseProcess();
            }
            else
            {
                GamepadProcess();
            }
        }

        
        // Update is called once per frame
        void Update()
        {
            // Rebuilds held bindings once per frame; queries made earlier in the same frame see
            // the previous frame's state.
            ProcessInput();
        }

        /// <summary>
        /// Loads every controller in turn: init must come before the two getters because it sets
        /// the controller index and the GameSetting rows they parse.
        /// </summary>
        public void SetControllerData()
        {
            foreach (ControllerFor outer in Enum.GetValues(typeof(ControllerFor)))
            {
                loadController.init(outer);
                ControllerDataBind[(int)outer].KeyboardAndMouse = loadController.GetKeyboardAndMouse();
                ControllerDataBind[(int)outer].Gamepad = loadController.GetGamepad();
            }
        }
    }
}
