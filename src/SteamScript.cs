/*
 * Once at Awake, if Steam is initialized, sets the analytics user id to "Steam " plus the Steam
 * ID.
 */
using Steamworks;
using UnityEngine.Analytics;

public class SteamScript : UnityEngine.MonoBehaviour {
    
    private void Awake() {
        if (!SteamManager.Initialized)
            return;
            
        Analytics.SetUserId("Steam " + SteamUser.GetSteamID().ToString());
        
    }
}
