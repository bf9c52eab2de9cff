/*
 * Keeps a local cache of Steam user stats, keyed by the enum member names, which it loads from the
 * Steam client and writes back to it. Every stat is handled as an int except Complete_Time, which
 * is a float, and the load, store and get paths all branch on that one name. The boxed type in the
 * dictionary must therefore match, or the unboxing casts throw. SetStati and SetStatf update the
 * cache even when Steam is down. When Steam is up, they also push the value and, with Store true,
 * raise OnStatChanged and ask Steam to store. StoreStat re-sends the whole cache.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Steamworks;

public class SteamStat {
    
    #region Helper Class

    public delegate void StatChanged();
    /// <summary>
    /// Raised only by SetStati and SetStatf, and only when Steam is initialized and Store is true,
    /// just before StoreStats is requested.
    /// </summary>
    public StatChanged OnStatChanged;

    public enum SteamStatType
    {
        /// <summary>
        /// Each member's ToString is used as the Steam stat API name, so renaming a member changes
        /// which server stat it reads and writes.
        /// </summary>
        Chapter, Side_Quest_Completed, Alchemy_Recipe_Collected, Enhancement_Recipe_Collected,
        Legendary_Weapon_Forged, 
        All_Char_Stat_Maxed,
        All_Grimoire_Learned,
        Uwil_Nut_Collected,
        Class,

        Beat_CB_01, Beat_CB_02, Beat_CB_03, Beat_CB_05, Beat_CB_06, Beat_CB_07,
        

        Beat_HB_14_A_1, Beat_HB_14_A_2, Beat_HB_02_A_2

        , Beat_HB_04_A_1, Beat_HB_05_A_1, Beat_HB_06_A_1, 
        Beat_HB_08_A_1, Beat_HB_10_A_1, Beat_HB_11_A_1, 
        Beat_HB_09_A_1, Beat_HB_12_A_1, Beat_HB_08_A_2,
        Beat_HB_13_A_1, Beat_HB_15_A_1,
        Beat_All_Bosses, 

        Perfect_Timed_Hit, Row_Perfect_Timed_Hit,
        Interrupt, Exploit_Weakness,

        Fencing_Highest_Rank, Target_Practice_Highest_Rank,
        Fishing_Highest_Rank, Shopping_Highest_Rank,
        Monster_Buster_Highest_Rank,

        Tournament_Completed, Skirmish_War_Completed,
        General_Recruited, 
        Talked_NPC, Highest_Donation, 
        Complete_Time, 

        Place_Visited,
        Achivement_Completed,
        
    }

    #endregion
    
    
    /// <summary>
    /// Holds a boxed int for every key except "Complete_Time", which holds a float; StoreStat and
    /// GetValue unbox with exactly those types.
    /// </summary>
    private Dictionary<string, object> StatDict;
    
    public SteamStat() {

        StatDict = new Dictionary<string, object>();

    }



    #region Server/Local Storage

    public void GetStatFromServer() {

        foreach (SteamStatType name in System.Enum.GetValues(typeof(SteamStatType)))
        {
            // Complete_Time is the only stat read as a float; all others are read as ints.
            if (name != SteamStatType.Complete_Time)
                GetDataFromServer(name.ToString());
            else
                GetDataFromServer(name.ToString(), true);
        }

    }



    private void GetDataFromServer(string name, bool isFloat = false) {

        // When Steam is not initialized, the key is never added, so a later GetValue for it throws
        // KeyNotFoundException.
        if (!SteamManager.Initialized)
            return;

        float fData = 0;
        int iData = 0;
        
        if (!isFloat)
        {
            // The bool result of GetStat is not checked; whatever the out parameter holds is
            // cached.
            SteamUserStats.GetStat(name, out iData);
            StatDict[name] = iData;
        }
        else 
        {
            SteamUserStats.GetStat(name, out fData);
            StatDict[name] = fData;
        }
    }

    #endregion



    #region Set Stats

    public void SetStati(SteamStatType name, int value, bool Store = true) {

        // The cache is written before the Steam check, so the value survives offline and a later
        // StoreStat sends it.
        StatDict[name.ToString()] = value;

        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat(name.ToString(), value);

        // With Store false, the value is set on the client only, and persisting it needs a later
        // StoreStat or a setter call with Store true.
        if (Store)
        {
            if (OnStatChanged != null)
                OnStatChanged();

            SteamUserStats.StoreStats();
        }
    }

    
    public void SetStatf(SteamStatType name, float value, bool Store = true) {

        StatDict[name.ToString()] = value;

        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat(name.ToString(), value);

        if (Store)
        {
            if (OnStatChanged != null)
                OnStatChanged();

            SteamUserStats.StoreStats();
        }
    }



    public bool StoreStat()
    {
        if (!SteamManager.Initialized)
            return false;

        // Every cached key is sent, including values loaded from the server and never changed.
        foreach (KeyValuePair<string, object> data in StatDict)
        {
            if (data.Key != "Complete_Time")
            {
                // The unboxing cast requires the stored object to be an int; an int stat holding a
                // float throws here.
                int val = (int)data.Value;
                SteamUserStats.SetStat(data.Key.ToString(), val);
            }
            else
            {
                float val = (float)data.Value;
                SteamUserStats.SetStat(data.Key.ToString(), val);
            }
                
        }

        // The result only reports whether the store request was issued; its outcome arrives later
        // through the UserStatsStored_t callback.
        return SteamUserStats.StoreStats();
    }

    #endregion


    #region Get Stats

    /// <summary>
    /// Int stats are returned widened to float. Any stat not yet cached throws
    /// KeyNotFoundException, for example before the stats-received callback has filled the cache.
    /// </summary>
    public float GetValue(SteamStatType dataName)
    {
        if (dataName != SteamStatType.Complete_Time)
            return (int)StatDict[dataName.ToString()];
        else
            return (float)StatDict[dataName.ToString()];    
    }


    #endregion

}
