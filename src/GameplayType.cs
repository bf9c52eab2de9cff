/// <summary>
/// Top-level gameplay modes: world, sequence, battle or a Unity scene.
/// </summary>
public enum GameplayType
{
    World,
    Sequence,
    Battle,
    UnityScene
}
