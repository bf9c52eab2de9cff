/*
 * Draws the current Rewired binding of every ControllerIcon under this object. It redraws on
 * enable and on each ChangeController event while enabled. For each icon it looks up the first
 * button map and the first axis map of the icon's action on player 0. Alternative icons show a key
 * sprite with optional key-name text. Other icons show an axis sprite, or the sprite named after
 * the bound button element.
 */
using Rewired;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.UI;
using Calberix.GameSettings;

public class SetControllerIconPreview : MonoBehaviour
{
    ControllerIcon[] icons;
    private void Awake()
    {
        // Includes inactive children, so icons that are hidden now are still refreshed.
        icons = GetComponentsInChildren<ControllerIcon>(true);
    }

    void OnEnable()
    {
        EventManager.Instance.AddListener<ChangeController>(SetIcons);
        // Passes null because SetIcons does not read its event argument.
        SetIcons(null);
    }

    void OnDisable()
    {
        EventManager.Instance.RemoveListener<ChangeController>(SetIcons);
    }

    void SetIcons(ChangeController e)
    {
        for (int i = 0; i < icons.Length; i++)
        {
            string KeyTest = string.Empty;

            ActionElementMap isButton = GameSettingHandler.Instance.ControlPlayer.controllers.maps.GetFirstButtonMapWithAction(icons[i].AxisName, false);
            ActionElementMap isAxis = GameSettingHandler.Instance.ControlPlayer.controllers.maps.GetFirstAxisMapWithAction(icons[i].AxisName, false);
            Rewired.Controller controller = GameSettingHandler.Instance.ControlPlayer.controllers.GetLastActiveController();

            // Starts from the sprite for an empty key name, with the PS4 set only when a gamepad
            // is active and it is a PS4 controller. An icon whose branch below finds nothing keeps
            // this sprite.
            Sprite iconSprite = CalberixBackend.Instance.GetKeyIcon(KeyTest, GameplayInputManager.Instance.activeController == InputMode.Gamepad && TeamUtility.IO.InputAdapter.IsPs4Controller());

            if (icons[i].Alternative)
            {
                if (isButton == null)
                {
                    // Alternative icons with no button binding get their key-name text hidden.
                    icons[i].SetText(string.Empty);
                }
                else if(isButton.keyCode == KeyCode.Return ||
                    isButton.keyCode == KeyCode.Backspace ||
                    isButton.keyCode == KeyCode.RightAlt ||
                    isButton.keyCode == KeyCode.LeftAlt ||
                    isButton.keyCode == KeyCode.LeftShift ||
                    isButton.keyCode == KeyCode.RightShift ||
                    isButton.keyCode == KeyCode.Space ||
                    isButton.keyCode == KeyCode.Delete ||
                    isButton.keyCode == KeyCode.End)
                {
                    // The listed keys have their own sprites, so no text is drawn over them.
                    icons[i].SetText(string.Empty);
                    iconSprite = CalberixBackend.Instance.GetKeyIcon(isButton.keyCode.ToString(), false);
                }
                else
                {
                    // Any other key shows the Alpha9 key sprite with the key name drawn over it,
                    // for example "F" for KeyCode.F.
                    iconSprite = CalberixBackend.Instance.GetKeyIcon(KeyCode.Alpha9.ToString(), false);
                    icons[i].SetText(isButton.keyCode.ToString());
                }
            }
            else
            {

                // The axis binding takes precedence over the button binding.
                if (isAxis != null)
                {
                    iconSprite = CalberixBackend.Instance.GetKeyIcon(TranslateAxis(icons[i].AxisName, icons[i].Positive), false);
                }
                else if (isButton != null)
                {
                        iconSprite = CalberixBackend.Instance.GetSpriteFromName(isButton.elementIdentifierName);
                }
            }
            icons[i].SetIcon(iconSprite);
        }
    }

    /// <summary>
    /// Builds the key-name string for an action's first axis map. For example, elementIndex 1 with
    /// IsPositive true gives "Axis 1 +". SetIcons calls it only after finding that axis map.
    /// </summary>
    public string TranslateAxis(string InputName, bool IsPositive)
    {
        string result = string.Empty;
        string Axis = "Axis ";
        ActionElementMap axisMap = GameSettingHandler.Instance.ControlPlayer.controllers.maps.GetFirstAxisMapWithAction(InputName, false);

        result = Axis + axisMap.elementIndex;

        if (IsPositive)
        {
            result += " +";
        }
        else
        {
            result += " -";
        }

        return result;
    }
}
