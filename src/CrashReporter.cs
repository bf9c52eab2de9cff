/*
 * Starts Unity crash reporting when a project ID is set, tagging reports with the app version and
 * the Steam user ID.
 */
using UnityEngine;
using UnityEngine.CrashLog;

public class CrashReporter : MonoBehaviour
{
	public string ProjectID;
	
	// Use this for initialization
	void Start()
	{
		if(!string.IsNullOrEmpty(ProjectID))
			CrashReporting.Init( ProjectID, AppVersioning._Instance.CurrentVersion, SteamManager.Initialized ? Steamworks.SteamUser.GetSteamID().ToString() : string.Empty );
	}
}
