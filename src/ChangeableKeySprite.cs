/*
 * Shows the binding of the Rewired action named by InputName as an icon or a text label, choosing
 * the form from the player's last active controller. All three ChangeTo overrides run the same
 * StandardChange, so the result depends only on that controller and the maps, not on which
 * override was called. Joystick bindings are shown by axis or button element name. A button
 * binding with no key code but with an element name is shown by that name. Keyboard bindings are
 * filtered by IsPositive and, on an image, may get a spawned text overlay naming the key.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class ChangeableKeySprite : KeySpriteHandler {
    /// <summary>
    /// Rewired action name looked up in the player's maps; IsPositive picks which pole is shown,
    /// both for keyboard keys and for the "+" or "-" suffix built by TranslateAxis.
    /// </summary>
    public string InputName;
    /// <summary>
    /// Overlay text created under the image on the first keyboard render and reused afterwards;
    /// hidden whenever a joystick or element-name icon is shown.
    /// </summary>
    Text KeyboardTextDisplay;
    public bool IsPositive = true;


    public override void ChangeToKeyBoard() {

        StandardChange();
    }

    void StandardChange() {

        // Children are searched only when neither target is set yet; an image found here takes
        // priority over text in every branch below.
        if (!_Text && !_Img) {
            if (!_Text) _Text = CalberixUtility.GetComponentInChildren<Text>(this.gameObject);
            if (!_Img) _Img = CalberixUtility.GetComponentInChildren<Image>(this.gameObject);
        }
        ActionElementMap ButtonMap = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.controllers.maps.GetFirstButtonMapWithAction(InputName);
        ActionElementMap AxisMap = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.controllers.maps.GetFirstAxisMapWithAction(InputName);
        Controller LastController = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.controllers.GetLastActiveController();
        if (LastController != null && LastController.type == Rewired.ControllerType.Joystick) {

            if (KeyboardTextDisplay) KeyboardTextDisplay.gameObject.SetActive(false);

            // An axis binding is preferred over a button binding for the same action.
            if (AxisMap != null) {
                if (_Img) {
                    _Img.sprite = CalberixBackend.Instance.GetKeyIcon(TranslateAxis());
                }
                else if (_Text) {
                    _Text.text = CalberixBackend.Instance.GetKeyName(AxisMap.elementIdentifierName) + ((PrintKeyName) ? CalberixBackend.Instance.GetLanguageData(KeyName) : string.Empty);
                }
            }
            else if (ButtonMap != null) {
                Debug.Log(InputName + " , " + IsPositive.ToString() + " , " + ButtonMap.keyCode.ToString() + " , " + ButtonMap.elementIdentifierName);
                if (_Img) {
                    _Img.sprite = CalberixBackend.Instance.GetSpriteFromName(ButtonMap.elementIdentifierName);
                }
                else if (_Text) {
                    _Text.text = CalberixBackend.Instance.GetKeyName(ButtonMap.elementIdentifierName) + ((PrintKeyName) ? CalberixBackend.Instance.GetLanguageData(KeyName) : string.Empty);
                }
            }
        }

        else if (ButtonMap != null && ButtonMap.keyCode == KeyCode.None && ButtonMap.elementIdentifierName != string.Empty) {

            if (KeyboardTextDisplay) KeyboardTextDisplay.gameObject.SetActive(false);

            if (_Img) {
                _Img.sprite = CalberixBackend.Instance.GetSpriteFromName(ButtonMap.elementIdentifierName);
            }
            else if (_Text) {
                _Text.text = CalberixBackend.Instance.GetKeyName(ButtonMap.elementIdentifierName) + ((PrintKeyName) ? CalberixBackend.Instance.GetLanguageData(KeyName) : string.Empty);
            }
        }

        else if (_Img)
        {
            // The overlay is stretched to fill the image by zeroing both offsets, and is kept for
            // later calls.
            if (!KeyboardTextDisplay) {
                GameObject TextObj = GameObject.Instantiate(CalberixBackend.Instance.KeyboardTextObject);
                TextObj.name = "KeyboardText";
                TextObj.transform.parent = _Img.transform;
                TextObj.transform.localScale = Vector3.one;
                RectTransform TextRect = TextObj.GetComponent<RectTransform>();
                TextRect.offsetMin = Vector2.zero;
                TextRect.offsetMax = Vector2.zero;

                KeyboardTextDisplay = TextObj.GetComponent<Text>();
            }

            IEnumerable<ActionElementMap> ButtonMaps = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.controllers.maps.ButtonMapsWithAction(Rewired.ControllerType.Keyboard, InputName);
            // Each keyboard map on the chosen pole overwrites the sprite, so with several bound
            // keys the last one enumerated is shown.
            foreach (ActionElementMap ButtonMs in ButtonMaps) {
                bool isThisPositive = ButtonMs.axisContribution == Pole.Positive;
                if (isThisPositive == IsPositive)
                {
                    // These keys have their own icon named after the KeyCode string; any other key
                    // draws the Alpha9 icon with the key's name written over it.
                    if (ButtonMs.keyCode == KeyCode.Return ||
                        ButtonMs.keyCode == KeyCode.Backspace ||
                        ButtonMs.keyCode == KeyCode.RightAlt ||
                        ButtonMs.keyCode == KeyCode.LeftAlt ||
                        ButtonMs.keyCode == KeyCode.LeftShift ||
                        ButtonMs.keyCode == KeyCode.RightShift ||
                        ButtonMs.keyCode == KeyCode.Space ||
                        ButtonMs.keyCode == KeyCode.Delete ||
                        ButtonMs.keyCode == KeyCode.End)
                    {
                        KeyboardTextDisplay.gameObject.SetActive(false);
                        _Img.sprite = CalberixBackend.Instance.GetKeyIcon(ButtonMs.keyCode.ToString());
                    }
                    else
                    {
                        _Img.sprite = CalberixBackend.Instance.GetKeyIcon(KeyCode.Alpha9.ToString());
                        KeyboardTextDisplay.gameObject.SetActive(true);
                        KeyboardTextDisplay.text = ButtonMs.keyCode.ToString();
                        KeyboardTextDisplay.font = CalberixBackend.Instance.FindFont(KeyboardTextDisplay.font);
                    }
                }
            }
            
        }

        else if (_Text && ButtonMap != null) {
            // Without an image, the keyboard label comes from the first button map's key code
            // rather than its element name.
            _Text.text = CalberixBackend.Instance.GetKeyName(ButtonMap.keyCode.ToString()) + ((PrintKeyName) ? CalberixBackend.Instance.GetLanguageData(KeyName) : string.Empty);
        }
    }

    public override void ChangeToController() {

        StandardChange();
    }

    public override void ChangeToPS4Controller() {

        StandardChange();
    }

    /// <summary>
    /// Builds the icon key for the first axis map of InputName; for example, element index 3 with
    /// IsPositive false gives "Axis 3 -". It expects such a map to exist, and StandardChange calls
    /// it only after finding one.
    /// </summary>
    public string TranslateAxis() {
        string Result = string.Empty;
        string AxisString = "Axis ";
        ActionElementMap AxisMap = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.controllers.maps.GetFirstAxisMapWithAction(InputName);

        Result = AxisString + AxisMap.elementIndex;

        if (IsPositive) {
            Result += " +";
        }
        else {
            Result += " -";
        }

        return Result;
    }
}
