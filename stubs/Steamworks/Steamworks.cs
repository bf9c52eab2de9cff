// Stand-in for Steamworks.NET (Steamworks namespace). It is not Steamworks.NET and talks to no Steam client.
// Steam is a sign-in service that is not here: the stand-in always reports Steam as not running. Init
// fails, nothing is signed in, no stat or achievement is read or stored (every call answers false, zero
// or empty), and no callback is ever dispatched.
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong value)
        {
            m_SteamID = value;
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
        public CSteamID m_steamIDUser;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public bool m_bGroupAchievement;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    /// <summary>A registration for Steam callbacks of type T; without Steam none ever arrives.</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate func;

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }

    public static class SteamAPI
    {
        /// <summary>Steam is not running, so it cannot be started.</summary>
        public static bool Init()
        {
            return false;
        }
    }

    public static class SteamUser
    {
        /// <summary>Nobody is signed in: the empty id.</summary>
        public static CSteamID GetSteamID()
        {
            return new CSteamID(0);
        }
    }

    public static class SteamUtils
    {
        /// <summary>No app is running under Steam: the invalid app id 0.</summary>
        public static AppId_t GetAppID()
        {
            return new AppId_t(0);
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            return false;
        }

        public static bool GetStat(string name, out int data)
        {
            data = 0;
            return false;
        }

        public static bool GetStat(string name, out float data)
        {
            data = 0f;
            return false;
        }

        public static bool SetStat(string name, int data)
        {
            return false;
        }

        public static bool SetStat(string name, float data)
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = false;
            return false;
        }

        public static bool SetAchievement(string name)
        {
            return false;
        }

        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            return string.Empty;
        }

        public static bool ResetAllStats(bool achievementsToo)
        {
            return false;
        }
    }
}
