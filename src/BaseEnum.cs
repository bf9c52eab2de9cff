/// <summary>
/// Enums shared by the UI helpers: the direction in which buttons are linked for keyboard and
/// controller navigation, and the UI event that a component reacts to.
/// </summary>
public static class BaseEnum
{
    /// <summary>
    /// None turns navigation off, Both leaves it automatic.
    /// </summary>
    public enum Orientation
    {
        None,
        Vertical,
        Horizontal,
        Both
    }

    public enum EventType
    {
        OnEnable,
        OnDisable,
        OnSelect,
        OnDeselect,
        OnCancel,
        OnClick,
        OnPointerEnter,
        OnPointerExit
    }
}
