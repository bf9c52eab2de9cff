// Room prefabs as the area asset bundles hold them ("cities.<first word>", "dungeon.<first word>", "world"): a room
// with its camera and its portals (a PortalTrigger on a trigger collider, named as the connections name them). The
// pooling adds the RoomController when the area loads, as the game does.
using Calberix.database;
using UnityEngine;

public static class Rooms
{
    public static GameObject Room(string name, params (string portal, Vector3 position, Vector3 arrive)[] portals)
    {
        var room = new GameObject(name);
        room.SetActive(false);
        var cameraObject = new GameObject("Camera");
        cameraObject.transform.SetParent(room.transform, false);
        cameraObject.AddComponent<Camera>();
        foreach (var p in portals)
        {
            var portal = new GameObject(p.portal);
            portal.transform.SetParent(room.transform, false);
            portal.transform.localPosition = p.position;
            portal.AddComponent<BoxCollider>().isTrigger = true;
            portal.AddComponent<PortalTrigger>().arriveOffset = p.arrive;
        }
        return Game.Prefab(room);
    }

    /// <summary>Puts the room prefab in its area's bundle.</summary>
    public static void Register(string areaName, AreaTest.AreaTypes type, GameObject room)
    {
        Resources.Register(Bundle(areaName, type) + "/" + room.name, room);
    }

    public static string Bundle(string areaName, AreaTest.AreaTypes type)
    {
        string variant = areaName.Split(' ')[0].ToLower();
        if (type == AreaTest.AreaTypes.City) return "cities." + variant;
        if (type == AreaTest.AreaTypes.Dungeon) return "dungeon." + variant;
        return "world";
    }

    /// <summary>The start room: the player arrives beside its west portal, the door to the market.</summary>
    public static void RegisterStart()
    {
        Register(GameData.StartArea, AreaTest.AreaTypes.City, Room(GameData.StartRoom, (GameData.StartPortal, new Vector3(-10f, 0f, 0f), new Vector3(2f, 0f, 0f))));
    }
}
