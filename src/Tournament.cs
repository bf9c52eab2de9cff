/*
 * Serializable definition of one tournament: its ID, display text keys, preview encounter, unlock
 * criteria, the ordered encounter parties fought one per round, and the reward. GetName and
 * GetDescription pass the stored keys through the language lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Tournament
{
    public enum UnlockType
    {
        Tier,
        Quest
    }

    public string _ID;
    public string Name;
    public Sprite Highlight;
    public string TargetEncounterID;
    public string Description;
    public List<CriterionStatic> UnlockRequirement;
    public List<string> EncounterPartyOrder;
    public Reward Reward;

    /// <summary>
    /// The defaults give every field a non-null value.
    /// </summary>
    public Tournament()
    {
        _ID = string.Empty;
        Name = string.Empty;
        Highlight = new Sprite();
        TargetEncounterID = string.Empty;
        Description = string.Empty;
        UnlockRequirement = new List<CriterionStatic>();
        EncounterPartyOrder = new List<string>();

        Reward = new Reward();
    }

    public string GetName()
    {
        return CalberixBackend.Instance.GetLanguageData(Name, true);
    }

    public string GetDescription()
    {
        return CalberixBackend.Instance.GetLanguageData(Description, true);
    }
}
