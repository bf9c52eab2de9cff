// The world's tables as the world scene's MapDataConverter holds them (areas, their sub areas, the connections
// between portals): the start area "Tel Harran" (a city) with its start room, whose west door leads to the market
// (host/Explore.cs). Other areas add theirs through AddArea / AddRoom / AddConnection.
using Calberix.database;
using UnityEngine;

public static partial class GameData
{
    public class MapTables
    {
        public MapAreaDatabase Areas;
        public MapSubAreaData SubAreas;
        public MapConnectionData Connections;
    }

    public static MapTables BuildMap()
    {
        var map = new MapTables
        {
            Areas = ScriptableObject.CreateInstance<MapAreaDatabase>(),
            SubAreas = ScriptableObject.CreateInstance<MapSubAreaData>(),
            Connections = ScriptableObject.CreateInstance<MapConnectionData>(),
        };
        var start = AddArea(map, StartArea, AreaTest.AreaTypes.City);
        AddConnection(map, AddRoom(map, start, StartRoom), StartPortal, Explore.Market, "Portal_west");
        Explore.Map(map);
        AddDen(map);
        BuildMapFromParts(map);
        return map;
    }

    static partial void BuildMapFromParts(MapTables map);

    public static AreaTest AddArea(MapTables map, string name, AreaTest.AreaTypes type)
    {
        var area = new AreaTest { areaName = name, areaType = type };
        map.Areas.AddValue(area);
        return area;
    }

    public static SubAreaTest AddRoom(MapTables map, AreaTest area, string prefabName, SubAreaTest.Types type = SubAreaTest.Types.Room)
    {
        var room = new SubAreaTest { prefabName = prefabName, subAreaName = prefabName, subAreaType = type };
        area.subArea.Add(room);
        map.SubAreas.AddValue(room);
        return room;
    }

    /// <summary>A way out of a room: leaving through portalFrom arrives at portalTo in the destination room.</summary>
    public static ConnectionTest AddConnection(MapTables map, SubAreaTest room, string portalFrom, string destination, string portalTo)
    {
        var connection = new ConnectionTest
        {
            ConnectionName = room.prefabName + "/" + portalFrom,
            portalFrom = portalFrom,
            destination = destination,
            portalTo = portalTo
        };
        room.connections.Add(connection);
        map.Connections.AddValue(connection);
        return connection;
    }
}
