using UnityEngine;

/// <summary>
/// A portal on the world map: the player arrives at it, offset by arriveOffset; passing over it shows the city it
/// leads to.
/// </summary>
public class WorldMapPortalTrigger : WorldTrigger
{
    public Vector3 arriveOffset;
}
