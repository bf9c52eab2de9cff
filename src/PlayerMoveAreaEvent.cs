/// <summary>
/// The player arrived in an area, in one of its sub areas, through the named portal.
/// </summary>
public class PlayerMoveAreaEvent : GameEvent
{
    public Area AreaData;
    public SubArea ClusterData;
    public string Portal;

    public PlayerMoveAreaEvent(Area areaData, SubArea clusterData, string portal)
    {
        AreaData = areaData;
        ClusterData = clusterData;
        Portal = portal;
    }
}
