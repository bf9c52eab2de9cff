/*
 * Bridges gameplay to Steam stats and achievements through a single MonoBehaviour exposed as
 * Instance. OnEnable creates the SteamStat cache and registers the Steam callbacks. Update then
 * requests the current stats until the request is accepted. When stats arrive, OnUserStatsReceived
 * reads each achievement's state and display strings, checks Platinum and fills the stat cache.
 * Unlocking an achievement sets m_bStoreStats and m_bStatsValid, and the next Update that sees
 * m_bStatsValid calls Stat.StoreStat and clears the flag. Platinum is unlocked automatically once
 * every other entry in the table is achieved.
 */
using UnityEngine;
using Steamworks;
using System;

public class SteamStatsAndAchievements : MonoBehaviour {

    /// <summary>
    /// Assigned in OnEnable, so Instance is null until the first enable and then refers to the most
    /// recently enabled component.
    /// </summary>
    private static SteamStatsAndAchievements s_instance;
    public static SteamStatsAndAchievements Instance
    {
        get
        {
            return s_instance;
        }
    }

    #region Achievements And Data

    /// <summary>
    /// Client-side mirror of one Steam achievement; the name and description stay empty until
    /// OnUserStatsReceived fills them from Steam.
    /// </summary>
    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }

    /// <summary>
    /// Each member's ToString is passed to Steam as the achievement API name, and lookups compare
    /// enum values, so the member order carries no meaning.
    /// </summary>
    public enum Achievement
    {
        Chapter_1_Complete, Chapter_2_Complete, Chapter_3_Complete, Chapter_4_Complete, Chapter_5_Complete, Chapter_6_Complete, Chapter_7_Complete, Chapter_8_Complete,
        End_Game, SideQuest_Complete, Master_Alchemy, Master_Enchancement, All_LegendaryWeapon, All_StatMax,
        Grimoire_Complete,
        Nut_1, Nut_2, Nut_3, Nut_4, Nut_5, Nut_6, Nut_7,
        Class_2, Class_3,
        Klahmaran_Defeated, Arkwora_Defeated, Marmora_Defeated, Vithrali_Defeated, Fensriga_Defeated,
        Dumbdi_Defeated, Azgaroth_Defeated, The_True_Azgaroth_Defeated, Ram_Poks_Leader_Defeated,
        Rogar_Defeated, Kael_Defeated, Azzam_Defeated, Lyon_1_Defeated, Lucia_Defeated, Cain_Defeated, Nugaria_Defeated,
        Gunther_Defeated, Lyon_2_Defeated, Roland_Defeated, Uwil_Defeated, All_Bosses_Defeated,
        Perfect_1, Perfect_2, Perfect_3, Perfect_4, Perfect_5,
        Perfect_Row_1, Perfect_Row_2, Perfect_Row_3,
        Interrupt_1, Interrupt_2, Interrupt_3, Interrupt_4,
        Exploit_1, Exploit_2, Exploit_3, Exploit_4, Exploit_5,
        Fencing_Highest, TargetP_Highest, Fishing_Highest, Shopping_Highest, MBuster_Highest,
        Tournament_Complete, Skirmish_Complete, General_Complete, Wishing_Well_50000,
        CompleteGame_Time, All_Map_Visited, Platinum,
        
    }

    /// <summary>
    /// Replaced with a fresh SteamStat on every OnEnable, which drops any cached values until the
    /// stats are loaded again.
    /// </summary>
    public SteamStat Stat;

    /// <summary>
    /// An Achievement can be unlocked through UnlockAchievement only if it has an entry here; ids
    /// without an entry are ignored. The Platinum check also scans only this table.
    /// </summary>
    Achievement_t[] m_Achievements = {
        new Achievement_t(Achievement.Chapter_1_Complete, String.Empty, String.Empty), new Achievement_t(Achievement.Chapter_2_Complete, String.Empty, String.Empty), new Achievement_t(Achievement.Chapter_3_Complete, String.Empty, String.Empty), new Achievement_t(Achievement.Chapter_4_Complete, String.Empty, String.Empty),
        new Achievement_t(Achievement.Chapter_5_Complete, String.Empty, String.Empty), new Achievement_t(Achievement.Chapter_6_Complete, String.Empty, String.Empty), new Achievement_t(Achievement.Chapter_7_Complete, String.Empty, String.Empty), new Achievement_t(Achievement.Chapter_8_Complete, String.Empty, String.Empty),
        new Achievement_t(Achievement.End_Game, String.Empty, String.Empty), new Achievement_t(Achievement.SideQuest_Complete, String.Empty, String.Empty), new Achievement_t(Achievement.Master_Alchemy, String.Empty, String.Empty), new Achievement_t(Achievement.Master_Enchancement, String.Empty, String.Empty),
        new Achievement_t(Achievement.All_LegendaryWeapon, String.Empty, String.Empty), new Achievement_t(Achievement.All_StatMax, String.Empty, String.Empty), new Achievement_t(Achievement.Grimoire_Complete, String.Empty, String.Empty), 
        new Achievement_t(Achievement.Nut_1, String.Empty, String.Empty), new Achievement_t(Achievement.Nut_2, String.Empty, String.Empty), new Achievement_t(Achievement.Nut_3, String.Empty, String.Empty),
        new Achievement_t(Achievement.Nut_4, String.Empty, String.Empty), new Achievement_t(Achievement.Nut_5, String.Empty, String.Empty), new Achievement_t(Achievement.Nut_6, String.Empty, String.Empty),
        new Achievement_t(Achievement.Nut_7, String.Empty, String.Empty),
        new Achievement_t(Achievement.Class_2, String.Empty, String.Empty), new Achievement_t(Achievement.Class_3, String.Empty, String.Empty),
        new Achievement_t(Achievement.Klahmaran_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Arkwora_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Marmora_Defeated, String.Empty, String.Empty),
        new Achievement_t(Achievement.Vithrali_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Fensriga_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Dumbdi_Defeated, String.Empty, String.Empty),
        new Achievement_t(Achievement.Azgaroth_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.The_True_Azgaroth_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Ram_Poks_Leader_Defeated, String.Empty, String.Empty), 
        new Achievement_t(Achievement.Rogar_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Kael_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Azzam_Defeated, String.Empty, String.Empty),
        new Achievement_t(Achievement.Lyon_1_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Lucia_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Cain_Defeated, String.Empty, String.Empty), 
        new Achievement_t(Achievement.Nugaria_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Gunther_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Lyon_2_Defeated, String.Empty, String.Empty),
        new Achievement_t(Achievement.Roland_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.Uwil_Defeated, String.Empty, String.Empty), new Achievement_t(Achievement.All_Bosses_Defeated, String.Empty, String.Empty),
        new Achievement_t(Achievement.Perfect_1, String.Empty, String.Empty), new Achievement_t(Achievement.Perfect_2, String.Empty, String.Empty), new Achievement_t(Achievement.Perfect_3, String.Empty, String.Empty),
        new Achievement_t(Achievement.Perfect_4, String.Empty, String.Empty), new Achievement_t(Achievement.Perfect_5, String.Empty, String.Empty), 
        new Achievement_t(Achievement.Perfect_Row_1, String.Empty, String.Empty),new Achievement_t(Achievement.Perfect_Row_2, String.Empty, String.Empty), new Achievement_t(Achievement.Perfect_Row_3, String.Empty, String.Empty),
        new Achievement_t(Achievement.Interrupt_1, String.Empty, String.Empty), new Achievement_t(Achievement.Interrupt_2, String.Empty, String.Empty), new Achievement_t(Achievement.Interrupt_3, String.Empty, String.Empty), 
        new Achievement_t(Achievement.Interrupt_4, String.Empty, String.Empty),
        new Achievement_t(Achievement.Exploit_1, String.Empty, String.Empty), new Achievement_t(Achievement.Exploit_2, String.Empty, String.Empty), new Achievement_t(Achievement.Exploit_3, String.Empty, String.Empty), 
        new Achievement_t(Achievement.Exploit_4, String.Empty, String.Empty), new Achievement_t(Achievement.Exploit_5, String.Empty, String.Empty),
        new Achievement_t(Achievement.Fencing_Highest, String.Empty, String.Empty), new Achievement_t(Achievement.TargetP_Highest, String.Empty, String.Empty), new Achievement_t(Achievement.Fishing_Highest, String.Empty, String.Empty), 
        new Achievement_t(Achievement.Shopping_Highest, String.Empty, String.Empty), new Achievement_t(Achievement.MBuster_Highest, String.Empty, String.Empty),
        new Achievement_t(Achievement.Tournament_Complete, String.Empty, String.Empty), new Achievement_t(Achievement.Skirmish_Complete, String.Empty, String.Empty), new Achievement_t(Achievement.General_Complete, String.Empty, String.Empty),
        new Achievement_t(Achievement.Wishing_Well_50000, String.Empty, String.Empty), new Achievement_t(Achievement.CompleteGame_Time, String.Empty, String.Empty), new Achievement_t(Achievement.All_Map_Visited, String.Empty, String.Empty),
        new Achievement_t(Achievement.Platinum, String.Empty, String.Empty),
        
    };

    #endregion


    //Our GameID
    private CGameID m_GameID;

    //Did we get the stats from Steam?
    private bool m_bRequestedStats;
    /// <summary>
    /// Set when stats arrive, when a stored stat change is reported or when an achievement is
    /// unlocked. Cleared at the end of every
    /// Update that gets past the check, so stats are written only in the frame after such an event.
    /// </summary>
    private bool m_bStatsValid;

    //Should we store stats this frame?
    private bool m_bStoreStats;
    
    /// <summary>
    /// Created only when Steam is initialized in OnEnable, so they stay null otherwise.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    void OnEnable()
    {
        // Set before the Steam check, so Instance and Stat exist even without Steam; stat setters
        // then only update the cache.
        s_instance = this;
        
        Stat = new SteamStat();
        // A stored stat change only sets m_bStatsValid, because the setter has already asked Steam
        // to store.
        Stat.OnStatChanged = new SteamStat.StatChanged(StatChanged);

        if (!SteamManager.Initialized)
            return;
        
        //Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // These need to be reset to get the stats upon an Assembly reload in the Editor.
        m_bRequestedStats = false;
        // m_bStoreStats is not reset here, so a pending store from before a re-enable is still
        // honoured.
        m_bStatsValid = false;

    }

    //-----------------------------------------------------------------------------
    // Purpose: Update is called once per frame
    //-----------------------------------------------------------------------------
    void Update()
    {

        if (!SteamManager.Initialized)
            return;
        
        
        // Retried every frame until RequestCurrentStats returns true. A failed result in the later
        // callback does not cause a new request.
        if (!m_bRequestedStats)
        {
            // Is Steam Loaded? if no, can't get stats, done
            if (!SteamManager.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }

            // If yes, request our stats
            bool bSuccess = SteamUserStats.RequestCurrentStats();

            // This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
            m_bRequestedStats = bSuccess;
        }

        // Nothing is written unless an event set m_bStatsValid since the last pass.
        if (!m_bStatsValid)
            return;

        //Store stats in the Steam database if necessary
        if (m_bStoreStats)
        {

            // StoreStat returns false when Steam is down or StoreStats fails, and keeping
            // m_bStoreStats true retries. The retry happens only after m_bStatsValid is set again,
            // because the validity flag is cleared below either way.
            bool bSuccess = Stat.StoreStat();
            m_bStoreStats = !bSuccess;
        }

        m_bStatsValid = false;
        
    }

    /// <summary>
    /// Does not set m_bStoreStats, so a stat change alone does not trigger StoreStat in Update.
    /// </summary>
    private void StatChanged()
    {
        m_bStatsValid = true;
    }

    /// <summary>
    /// SetAchievement changes only the client-side state. The flags make the next Update push it to
    /// the server.
    /// </summary>
    void UnlockAchievement(Achievement_t achievement)
    {
        // The local flag is set first so that the Platinum check and repeat checks see the unlock
        // right away.
        achievement.m_bAchieved = true;

        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
        
        // Store stats end of frame
        m_bStoreStats= true;
        m_bStatsValid = true;
    }

    /// <summary>
    /// A linear search stops at the first matching entry, and an id with no entry does nothing. An
    /// entry that is already achieved is still passed on, which calls SetAchievement again and
    /// schedules another store.
    /// </summary>
    public void UnlockAchievement(Achievement achievement)
    {
        var unlock = false;
        for (var i = 0; i < m_Achievements.Length && !unlock; i++)
        {
            if (m_Achievements[i].m_eAchievementID == achievement)
            {
                UnlockAchievement(m_Achievements[i]);
                unlock = true;
            }
        }
    }
    
    #region Callbacks

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A non-OK result is only logged, and the state is left unchanged.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t ach in m_Achievements)
                {
                    // The out argument writes directly into the table entry's m_bAchieved, so the
                    // table reflects the server after this loop.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret)
                    {
                        // m_strName receives the "name" display attribute, which
                        // OnAchievementStored later compares against.
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                //Achievement
                UnlockPlatinumAchivement();
                // Loaded last: server values overwrite any stat cached locally before this point.
                Stat.GetStatFromServer();

            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // A synthetic OK result for this game makes OnUserStatsReceived reload
                // achievements and stats, replacing the local cache with the server values.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A zero maximum progress marks a full unlock; any other value is a progress
            // notification and is only logged.
            if (0 == pCallback.m_nMaxProgress)
            {
                // The entry is matched by m_strName, the display name read from Steam. If nothing
                // matches, nothing is marked, but the Platinum check below still runs.
                var ach = Array.Find(m_Achievements, x => x.m_strName == pCallback.m_rgchAchievementName);

                if (ach != null)
                    ach.m_bAchieved = true;

                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
                // When Platinum itself is stored, this runs again and stops, because its entry is
                // already achieved.
                UnlockPlatinumAchivement();
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    #endregion

    

    private void UnlockPlatinumAchivement()
    {
        // True when any non-Platinum entry is still unachieved. For example, if only Nut_3 is
        // false, this is true and nothing happens.
        var complete = Array.Exists<Achievement_t>(m_Achievements, x => x.m_bAchieved == false && x.m_eAchievementID != Achievement.Platinum);

        if (!complete)
        {
            // Find returns the table's Platinum entry; the unlock below goes through the private
            // overload, which schedules a store on the next Update.
            var ach = Array.Find(m_Achievements, x => x.m_eAchievementID == Achievement.Platinum);

            if (!ach.m_bAchieved)
                UnlockAchievement(ach);

        }
    }

}
