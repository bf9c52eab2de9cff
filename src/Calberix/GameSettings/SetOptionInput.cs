/*
 * Connects input-device changes to the settings UI. TriggerChangeController reads Rewired's last
 * active controller, fires a matching ChangeController, then reapplies GameSetting's controller
 * preset. SetMode, registered once through AddChangeControllerListener, passes the resulting
 * InputMode to every SettingControllerHandler and, while settings are open, selects ForSelect
 * again.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;

namespace Calberix.GameSettings
{
    public class SetOptionInput : MonoBehaviour
    {
        [SerializeField]
        SettingControllerHandler[] settingController;

        [SerializeField]
        private Button ForSelect;

        public void AddChangeControllerListener()
        {
            if (EventManager.Instance && !EventManager.Instance.HasListener<ChangeController>(SetMode))
            {
                EventManager.Instance.AddListener<ChangeController>(SetMode);
            }
        }

        public void TriggerChangeController()
        {
            
            // Null when Rewired has no last active controller; the method then returns without
            // firing an event and without DefaultController.
            var gamepad = GameSettingHandler.Instance.ControlPlayer.controllers.GetLastActiveController();

            if (gamepad == null)
            {

                return;
            }
                if (gamepad.type == Rewired.ControllerType.Keyboard || gamepad.type == Rewired.ControllerType.Mouse)
                {
                    EventManager.Instance.TriggerEvent(new ChangeController(ControllerType.Keyboard));
                }
                else if (gamepad.type == Rewired.ControllerType.Joystick)
                {
                    // Names are compared exactly: the three DualShock names give PS4Controller and
                    // any other joystick XboxController; a controller that is neither keyboard,
                    // mouse nor joystick fires no event.
                    if (gamepad.name == "Sony DualShock 3" || gamepad.name == "Sony DualShock 2" || gamepad.name == "Sony DualShock 4")
                    {
                        EventManager.Instance.TriggerEvent(new ChangeController(ControllerType.PS4Controller));
                    }
                    else
                    {
                        EventManager.Instance.TriggerEvent(new ChangeController(ControllerType.XboxController));
                    }
                }

            //this for changing the shortcut when using ps controller (skip tutorial, fear mode)
            GameSetting.DefaultController(); //the preset with the saved bindings over it.
        }

        private void SetMode(ChangeController e)
        {
            // Defaults to keyboard, so any CtrlType other than the two gamepads selects
            // KeyboardAndMouse.
            InputMode newMode = InputMode.KeyboardAndMouse;

            if (e.CtrlType == ControllerType.XboxController || e.CtrlType == ControllerType.PS4Controller)
            {
                newMode = InputMode.Gamepad;
            }

            foreach (SettingControllerHandler settingHandler in settingController)
            {
                settingHandler.inputMode = newMode;
                // inputMode is set before ChangeInputDevice so each handler switches using the new
                // mode.
                settingHandler.ChangeInputDevice();
            }

            // Reselection only happens when settings are open and ForSelect is assigned.
            if (GameSettingHandler.Instance != null && GameSettingHandler.Instance.SettingActive && ForSelect != null)
            {
                StartCoroutine(CalberixUtility.WaitToSelectObject(ForSelect.gameObject, 1));
            }
        }
    }

}
