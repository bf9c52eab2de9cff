/*
 * Shows fixed, hand-entered labels instead of the live key binding. KeyBoardName is used in
 * keyboard mode, and ControllerName is shared by both controller modes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixedKeySprite : KeySpriteHandler
{
    public string KeyBoardName;
    public string ControllerName;

    public override void ChangeToKeyBoard()
    {
        // Finds the Text lazily when none has been cached yet.
        if (!_Text)
        {
            _Text = CalberixUtility.GetComponentInChildren<Text>(gameObject);
        }
        // With PrintKeyName on, KeyBoardName "Z" and KeyName "Jump" give "Z)Jump"; with it off,
        // just "Z".
        _Text.text = KeyBoardName + (PrintKeyName ? ")" + KeyName : string.Empty); 
    }

    public override void ChangeToController()
    {
        if (!_Text)
        {
            _Text = CalberixUtility.GetComponentInChildren<Text>(gameObject);
        }
        _Text.text = ControllerName + (PrintKeyName ? ")" + KeyName : string.Empty); 
    }

    public override void ChangeToPS4Controller()
    {
        if (!_Text)
        {
            _Text = CalberixUtility.GetComponentInChildren<Text>(gameObject);
        }
        // The PS4 mode reuses ControllerName, so both controller modes show the same label.
        _Text.text = ControllerName + (PrintKeyName ? ")" + KeyName : string.Empty); 
    }
}
