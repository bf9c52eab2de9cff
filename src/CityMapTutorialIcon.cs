/*
 * Keeps a list of key sprite handlers in step with the input device by forwarding one of three
 * ChangeTo calls to every handler. The choice comes either from a ChangeController event or, on
 * enable and in UpdateKeySprite, from Rewired's last active controller. A joystick named DualShock
 * 2, 3 or 4 selects the PS4 form, any other joystick selects the controller form, and anything
 * else, including no controller, selects the keyboard form.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class CityMapTutorialIcon : MonoBehaviour {
    public List<KeySpriteHandler> KeySpriteHandlers;
    // Use this for initialization
    void Awake () {
        EventManager.Instance.AddListener<ChangeController>(ChangeInputType);
    }
	
	void OnEnable () {
        // Awake already subscribes, so the listener is added here only when it is absent, which
        // avoids a duplicate subscription.
        if (!EventManager.Instance.HasListener<ChangeController>(ChangeInputType)) {
            EventManager.Instance.AddListener<ChangeController>(ChangeInputType);
        }

        Controller LastController = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.controllers.GetLastActiveController();
        if (LastController != null && LastController.type == Rewired.ControllerType.Joystick){
            if (LastController.name == "Sony DualShock 3" || LastController.name == "Sony DualShock 2" || LastController.name == "Sony DualShock 4") {
                ChangeToPS4Controller();
            }
            else {
                ChangeToController();
            }
        }
        else {
            ChangeToKeyboard();
        }
    }

    void OnDestroy() {
        // The listener is removed only on destroy, not on disable, so disabled icons still receive
        // ChangeController events.
        if (EventManager.Instance != null) {
            EventManager.Instance.RemoveListener<ChangeController>(ChangeInputType);
        }
    }

    /// <summary>
    /// Any event type other than the three listed leaves the handlers unchanged.
    /// </summary>
    void ChangeInputType(ChangeController e) {
        if (e.CtrlType == ControllerType.Keyboard) {
            ChangeToKeyboard();
        } 
        else if (e.CtrlType == ControllerType.XboxController) {
            ChangeToController();
        }
        else if (e.CtrlType == ControllerType.PS4Controller) {
            ChangeToPS4Controller();
        }
    }

    void ChangeToKeyboard() {
        for (int i=0; i<KeySpriteHandlers.Count; i++)
            KeySpriteHandlers[i].ChangeToKeyBoard();
    }

    void ChangeToController() {
        for (int i=0; i<KeySpriteHandlers.Count; i++)
            KeySpriteHandlers[i].ChangeToController();
    }

    void ChangeToPS4Controller() {
        for (int i=0; i<KeySpriteHandlers.Count; i++)
            KeySpriteHandlers[i].ChangeToPS4Controller();
    }

    /// <summary>
    /// Repeats the OnEnable device check so the icons can be refreshed without a ChangeController
    /// event.
    /// </summary>
    public void UpdateKeySprite() {
        Controller LastController = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.controllers.GetLastActiveController();
        if (LastController != null && LastController.type == Rewired.ControllerType.Joystick) {
            if (LastController.name == "Sony DualShock 3" || LastController.name == "Sony DualShock 2" || LastController.name == "Sony DualShock 4") {
                ChangeToPS4Controller();
            }
            else {
                ChangeToController();
            }
        }
        else {
            ChangeToKeyboard();
        }
    }
}
