/// <summary>
/// A trigger volume that marks a stretch of terrain in a room.
/// </summary>
public class TerrainTrigger : WorldTrigger
{
}
