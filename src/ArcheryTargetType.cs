/// <summary>
/// What an archery target is: a scoring target (easy, medium or the prize one) or a person not to be hit.
/// </summary>
public enum ArcheryTargetType
{
    Easy,
    Medium,
    Prostege,
    NPC,
    Player
}
