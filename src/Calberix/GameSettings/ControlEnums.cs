/*
 * Input setting enums: an axis, a control action, the context a controller serves, and whether
 * keyboard and mouse or a gamepad is used.
 */
namespace Calberix.GameSettings
{
    public enum AxisType
    {
        Vertical,
        Horizontal
    }

    public enum ControlType
    {
        Confirm,
        Cancel,
        Forward,
        Backward,
        Left,
        Right,
        Menu
    }

    public enum ControllerFor
    {
        Gameplay,
        Battle,
        War
    }

    public enum InputMode
    {
        KeyboardAndMouse,
        Gamepad
    }
}
