// Stand-in for the SteamManager component that comes with Steamworks.NET. It is not Steamworks.NET.
// It tries to start Steam once; the Steamworks stand-in reports Steam as not running, so Initialized
// stays false.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static bool initialized;
    private static bool tried;

    public static bool Initialized
    {
        get
        {
            if (!tried)
            {
                tried = true;
                initialized = SteamAPI.Init();
            }
            return initialized;
        }
    }
}
