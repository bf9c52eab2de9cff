/*

RuleDatabase adalah sebagai tempat penyimpanan data Rule dan memiliki method
untuk melakukan pencocokan yang akan mengirimkan response Name jika pencocokan berhasil dilakukan.

*/
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Holds the current area's rules, picks the best match for a query and stores the winner's facts.
/// </summary>
public class RuleDatabase : MonoBehaviour
{
    public RulesDatabase rulesData;
	public List<Rule> Rules;
	private RuleResult BiggestMatchResult;

    /// <summary>
    /// Adds the change area listener.
    /// </summary>
    /// <param name="currentArea">Current area.</param>
	public void AddChangeAreaListener(Area currentArea = null)
    {
        // The listener is added only once; a later call with an area does not reload, since
        // loading sits inside the same check.
        if( EventManager.Instance != null && !EventManager.Instance.HasListener< LoadAreaEvent >(LoadRules) )
        {
            EventManager.Instance.AddListener< LoadAreaEvent >(LoadRules);

            if( currentArea != null )
                LoadRules( new LoadAreaEvent( currentArea ) );
        }
    }

	private void LoadRules(LoadAreaEvent e)
	{
        // Keeps only rules whose AreaName equals the area id, as deep copies so nothing done to
        // them reaches rulesData.
        Rules.Clear();
        for( int i = 0; i < rulesData.Count; i++ )
        {
            if( rulesData.Get(i).AreaName.Equals(e.AreaData.AreaId) )
                 Rules.Add( CalberixUtility.DeepCopy( rulesData.Get(i) ) );
        }
	}
	
    /// <summary>
    /// Matching the specified query.
    /// </summary>
    /// <param name="query">Query.</param>
	public bool Matching(Dictionary<string, double> query)
	{
        // Cleared first so a failed match leaves no earlier result for Storing or GetLatestResult.
        BiggestMatchResult = null;

        foreach (Rule rule in Rules)
        {
            if( rule.Name == "KnowledgeMid" )
                rule.Name = "KnowledgeMid";
            RuleResult result = rule.Matching(query);
            
            if (result.IsMatched)
            {
                // The rule with the most matched criteria wins; with <= a later rule wins a tie,
                // e.g. two rules with 2 criteria each give the later one.
                if (BiggestMatchResult == null || BiggestMatchResult.NumOfMatchedCriterion <= result.NumOfMatchedCriterion)
                    BiggestMatchResult = result;
            }
        }
        
        if(BiggestMatchResult != null)
        {
            Debug.Log("Rule Matching Result : " + BiggestMatchResult.ResponseName);        
            return true;
        }
        else
            return false;
	}

    /// <summary>
    /// Gets the latest result of Rule matchings;
    /// </summary>
    /// <returns><c>Rule Result</c>, if match was found, <c>null</c> otherwise.</returns>
    public RuleResult GetLatestResult()
    {
        return BiggestMatchResult;
    }
	
    /// <summary>
    /// Storing the latest matching result into list of memories.
    /// </summary>
	public string Storing()
	{
		// Meant to follow a successful Matching; returns null when the last match found nothing.
		if(BiggestMatchResult != null)
        {
            foreach( Fact fact in BiggestMatchResult.Facts )
            {
                PartyManager.Instance.WorldInfo.NewFact(fact.Name, fact.Value, fact.Owner, fact.ActiveGameObjects, fact.InactiveGameObjects);
            }
            return BiggestMatchResult.ResponseName;        
        }
        else
            return null;        
	}
}
