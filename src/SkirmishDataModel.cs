/*
 * Serializable description of one skirmish. The getters pass each stored text field as a key to
 * CalberixBackend.GetLanguageData. The list generator reads UnlockRequirement, and the controller
 * reads Reward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Calberix.core;

[Serializable]
public class SkirmishDataModel
{
    public string ID;
    public string SkirmishName;
    public string WarLocation;
    public string LocationSpriteKey;
    public string MainObjective;
    public string Description;
    public List<CriterionStatic> UnlockRequirement;
    public Reward Reward;

    /// <summary>
    /// Every field starts non-null, with empty strings, an empty requirement list and a fresh
    /// Reward. A new entry therefore has no unlock criteria.
    /// </summary>
    public SkirmishDataModel()
    {
        this.ID = string.Empty;
        this.SkirmishName = string.Empty;
        this.WarLocation = string.Empty;
        this.LocationSpriteKey = string.Empty;
        this.MainObjective = string.Empty;
        this.Description = string.Empty;
        this.UnlockRequirement = new List<CriterionStatic>();
        this.Reward = new Reward();
    }

    public string GetName()
    {
        return CalberixBackend.Instance.GetLanguageData(this.SkirmishName);
    }

    public string GetLocation()
    {
        return CalberixBackend.Instance.GetLanguageData(this.WarLocation);            
    }

    public string GetObjective()
    {
        return CalberixBackend.Instance.GetLanguageData(this.MainObjective);
    }

    public string GetDescription()
    {
        return CalberixBackend.Instance.GetLanguageData(this.Description);
    }
}
