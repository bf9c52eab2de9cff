/// <summary>
/// Base class of every event sent through EventManager. Listeners are keyed by the event's own
/// class, so each kind of event is its own subclass carrying its data in public fields.
/// </summary>
public class GameEvent
{
}
