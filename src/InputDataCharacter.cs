/// <summary>
/// Holds a serializable array of button types together with a combo name, plus enums for the
/// buttons and their press phases.
/// </summary>
[System.Serializable]
public class InputDataCharacter
{
    public enum ButtonType
    {
        BUTTON_CONFIRM,
        BUTTON_MENU,
        BUTTON_CANCEL,
        BUTTON_ARROWLEFT,
        BUTTON_ARROWRIGHT,
        BUTTON_ARROWUP,
        BUTTON_ARROWDOWN,
        BUTTON_PAUSE,
        BUTTON_SCROLL_LEFT,
        BUTTON_SCROLL_RIGHT
    }

    public enum ButtonAct
    {
        ON_UP,
        ON_DRAG,
        ON_DOWN
    }

    public ButtonType[] ButtonList;
    /// <summary>
    /// Defaults to empty rather than null.
    /// </summary>
    public string NameCombo = string.Empty;
}
