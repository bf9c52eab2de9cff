/// <summary>
/// The kind of device the player uses, carried by the ChangeController event; prompts and icons
/// switch on it. Rewired's own ControllerType is written Rewired.ControllerType where both are
/// visible.
/// </summary>
public enum ControllerType
{
    Keyboard,
    XboxController,
    PS4Controller
}
