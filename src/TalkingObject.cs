using UnityEngine;

/// <summary>
/// An object in the scene under the name that dialogues use for it. Two are the same when both the name and the
/// object are, so a removal can be sent as a new TalkingObject with the values it was registered with.
/// </summary>
public class TalkingObject
{
    public string Name;
    public GameObject Object;

    public TalkingObject(string name, GameObject obj)
    {
        Name = name;
        Object = obj;
    }

    public override bool Equals(object other)
    {
        TalkingObject o = other as TalkingObject;
        return o != null && o.Name == Name && o.Object == Object;
    }

    public override int GetHashCode()
    {
        return (Name ?? string.Empty).GetHashCode();
    }
}
