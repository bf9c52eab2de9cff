/*
 * Switches a list of KeySpriteHandlers between keyboard, Xbox-style and PS4 icon sets. OnEnable
 * subscribes to ChangeController and picks the initial set from Rewired's last active controller;
 * OnDisable unsubscribes, so only enabled objects follow later device changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using Calberix.GameSettings;

public class GameSettingIconButton : MonoBehaviour
{
    
    [SerializeField]
    private List<KeySpriteHandler> KeySpriteHandlers;

    void OnEnable()
    {
        if (EventManager.Instance)
        {
            // No HasListener check here; the removal in OnDisable keeps enable and disable cycles
            // from piling up listeners.
            EventManager.Instance.AddListener<ChangeController>(ChangeInputType);
        }

        Controller gamepad = GameSettingHandler.Instance.ControlPlayer.controllers.GetLastActiveController();


        // No last active controller, or a keyboard, mouse or other non-joystick, falls through to
        // keyboard icons; joysticks with a DualShock name get PS4 icons.
        if (gamepad != null && (gamepad.type == Rewired.ControllerType.Joystick))
        {
            if (gamepad.name == "Sony DualShock 3" || gamepad.name == "Sony DualShock 2" || gamepad.name == "Sony DualShock 4")
            {
                ChangeToPS4Controller();
            }
            else
            {
                ChangeToController(); 
            }
        }
        else
        {
            ChangeToKeyboard();
        }
    }

    void OnDisable()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<ChangeController>(ChangeInputType);
        }
    }

    private void ChangeInputType(ChangeController e)
    {
        // CtrlType values other than these three leave the icons unchanged.
        if (e.CtrlType == ControllerType.Keyboard)
        {
            ChangeToKeyboard();
        }
        else if (e.CtrlType == ControllerType.XboxController)
        {
            ChangeToController();
        }
        else if (e.CtrlType == ControllerType.PS4Controller)
        {
            ChangeToPS4Controller();
        }

    }
    void ChangeToKeyboard()
    {
        for (int i = 0; i < KeySpriteHandlers.Count; i++)
        {
            KeySpriteHandlers[i].ChangeToKeyBoard();
        }
    }

    void ChangeToController()
    {
        for (int i = 0; i < KeySpriteHandlers.Count; i++)
        {
            KeySpriteHandlers[i].ChangeToController();
        }
    }

    void ChangeToPS4Controller()
    {
        for (int i = 0; i < KeySpriteHandlers.Count; i++)
        {
            KeySpriteHandlers[i].ChangeToPS4Controller();
        }
    }
}
