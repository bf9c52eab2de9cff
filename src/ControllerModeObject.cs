using UnityEngine;
using Calberix.GameSettings;

public class ControllerModeObject : MonoBehaviour {
    public GameObject[] Keyboards;
    public GameObject[] Gamepads;

    /// <summary>
    /// Registers at most one ChangeController listener, thanks to the HasListener check, and
    /// applies the current input mode right away.
    /// </summary>
    void OnEnable()
    {
        if(EventManager.Instance && !EventManager.Instance.HasListener<ChangeController>(SetController))
        {
            EventManager.Instance.AddListener<ChangeController>(SetController);
        }

        // Gamepad mode is sent as an XboxController event; any other mode is sent as Keyboard.
        SetController((GameplayInputManager.Instance.activeController == InputMode.Gamepad) ?
                       new ChangeController(ControllerType.XboxController) :
                       new ChangeController(ControllerType.Keyboard));
    }

    void OnDisable()
    {
        if (EventManager.Instance && EventManager.Instance.HasListener<ChangeController>(SetController))
        {
            EventManager.Instance.RemoveListener<ChangeController>(SetController);
        }
    }

    void SetController(ChangeController e)
    {
        // Every controller type other than Keyboard shows the gamepad objects.
        this.ChangeController(e.CtrlType == ControllerType.Keyboard ? true : false);
    }

    void ChangeController(bool keyboard)
    {
        // Nothing changes while this object is inactive in the hierarchy or either array is null.
        // Null entries are skipped.
        if (gameObject != null && gameObject.activeInHierarchy && Keyboards != null && Gamepads != null)
        {
            foreach(var keys in Keyboards)
            {
                if (keys != null)
                {
                    keys.SetActive(keyboard);
                }
            }

            foreach(var pad in Gamepads)
            {
                if (pad != null)
                {
                    pad.SetActive(!keyboard);
                }
            }
        }
    }
}
