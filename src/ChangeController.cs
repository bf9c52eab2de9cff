/// <summary>
/// The input device changed: keyboard, Xbox or PS4 pad.
/// </summary>
public class ChangeController : GameEvent
{
    public ControllerType CtrlType;

    public ChangeController(ControllerType ctrlType)
    {
        CtrlType = ctrlType;
    }
}
