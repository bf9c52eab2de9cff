using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent world state: taken treasures, unlocked points, facts and monster kill counts.
/// </summary>
[System.Serializable]
public class WorldInfoModel
{
    public List<string> TakenTreasures;
    public List<CityPointInfo> UnlockedCityPoints;


    public List<WorldMapPointInfo> UnlockedWorldMapPoint;

    public List<SubAreaInfo> DynamicSubArea;
    public List<Fact> LatestFacts;

    public List<Fact> MonsterKilledFacts;

    public List<FastTravelAttribute> UnlockedFastTravelPoints;

    public WorldInfoModel()
    {
        TakenTreasures = new List<string>();
        UnlockedCityPoints = new List<CityPointInfo>();
        DynamicSubArea = new List<SubAreaInfo>();
        LatestFacts = new List<Fact>();

        MonsterKilledFacts = new List<Fact>();

        UnlockedFastTravelPoints = new List<FastTravelAttribute>();

        UnlockedWorldMapPoint = new List<WorldMapPointInfo>();
    }

    /// <summary>
    /// Each list becomes a new list, so later adds or removes on either model leave the other
    /// alone; the elements themselves are shared.
    /// </summary>
    public void Copy(WorldInfoModel newWorldInfo)
    {
        TakenTreasures = new List<string>(newWorldInfo.TakenTreasures);
        UnlockedCityPoints = new List<CityPointInfo>(newWorldInfo.UnlockedCityPoints);
        DynamicSubArea = new List<SubAreaInfo>(newWorldInfo.DynamicSubArea);
        LatestFacts = new List<Fact>(newWorldInfo.LatestFacts);
        MonsterKilledFacts = new List<Fact>(newWorldInfo.MonsterKilledFacts);
        UnlockedFastTravelPoints = new List<FastTravelAttribute>(newWorldInfo.UnlockedFastTravelPoints);

        // A null world map point list in the source, as older saved data may hold, becomes an
        // empty list here.
        UnlockedWorldMapPoint = new List<WorldMapPointInfo>(newWorldInfo.UnlockedWorldMapPoint != null ? newWorldInfo.UnlockedWorldMapPoint : new List<WorldMapPointInfo>());
    }


    /// <summary>
    /// Updates a fact with the same name, matched with CalberixUtility.CompareString, or adds a new
    /// one. On an update the owner is left unchanged.
    /// </summary>
    public void NewFact(string key, double value, string owner, List<string> activeGO, List<string> inactiveGO)
    {
        // A deserialized model may have no list, so it is created here on demand.
        if (LatestFacts == null) LatestFacts = new List<Fact>();
        Fact fact = LatestFacts.Find((Fact obj) => { return CalberixUtility.CompareString(obj.Name, key); });

        if (fact != null)
        {
            fact.Value = value;
            fact.ActiveGameObjects = activeGO;
            fact.InactiveGameObjects = inactiveGO;
        }
        else
        {
            Fact createFact = new Fact(key, value, owner,activeGO,inactiveGO);
            LatestFacts.Add(createFact);
        }

    }

    /// <summary>
    /// Sets each given fact, as NewFact does.
    /// </summary>
    public void Deserialize(List<Fact> facts)
    {
        foreach (Fact fact in facts)
        {
            NewFact(fact);
        }
    }

    public void NewFact(Fact newFact)
    {
        NewFact(newFact.Name, newFact.Value, newFact.Owner, newFact.ActiveGameObjects, newFact.InactiveGameObjects);
    }

    /// <summary>
    /// Adds or updates a fact with no owner and no game object lists.
    /// </summary>
    public void NewFact(string key, double value)
    {
        NewFact(key, value, null, null, null);
    }


    /// <summary>
    /// Returns null when no fact matches; LatestFacts must not be null here.
    /// </summary>
    public Fact GetFact(string key)
    {
        return LatestFacts.Find((Fact obj) => { return CalberixUtility.CompareString(obj.Name, key); });
    }


    /// <summary>
    /// Delete fact. return false if fact doesn't exist
    /// </summary>
    /// <param name="key">Key.</param>
    public bool RemoveFact(string key)
    {
        Fact fact = this.GetFact(key);
        if (fact == null) return false;

        return LatestFacts.Remove(fact);
    }


    /// <summary>
    /// Buat penanda monster kill
    /// </summary>
    /// <param name="monsterID">Monster I.</param>
    public void UpdateMonsterKilled(string monsterID, double value)
    {
        string key = "Have Killed " + monsterID;
        // Uses plain == here, not CompareString, so the id must match exactly.
        Fact fact = MonsterKilledFacts.Find(x => x.Name == key);


        if (fact != null)
        {
            fact.Value = value;
        }
        else
        {
            Fact createFact = new Fact(key, value, string.Empty, null, null);
            MonsterKilledFacts.Add(createFact);
        }

    }

    /// <summary>
    /// Get the info about how much monster by id has been killed.
    /// </summary>
    /// <returns>The monster kill count.</returns>
    /// <param name="monsterID">Monster I.</param>
    public double GetMonsterKillCount(string monsterID)
    {
        string key = "Have Killed " + monsterID;
        Fact fact = MonsterKilledFacts.Find(x => x.Name == key);

        if (fact != null)
        {
            return fact.Value;
        }

        // An unknown monster counts as 0 kills.
        return 0;
    }

    /// <summary>
    /// Check exist or not the monster been killed
    /// </summary>
    /// <returns><c>true</c>, if monster killed was existed, <c>false</c> otherwise.</returns>
    /// <param name="monsterID">Monster I.</param>
    public bool ExistMonsterKilled(string monsterID)
    {
        string key = "Have Killed " + monsterID;
        return MonsterKilledFacts.Exists(x => x.Name == key);
    }
}
