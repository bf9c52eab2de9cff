/*

Rule adalah mengambil data resposne name dan list of criterion untuk kemudian dicocokan dengan data yang diberikan.

*/
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class Rule
{
	public string Name;
	public string ResponseName;
	public string AreaName;
	public List<CriterionStatic> Criterions;
	public List<Fact> ApplyFacts;
	
	public Rule()
	{
		Name = string.Empty;
		ResponseName = string.Empty;
		Criterions = new List<CriterionStatic> ();
		ApplyFacts = new List<Fact> ();
	}

	/// <summary>
	/// Matching the specified Rule with the given KeyPair.
	/// </summary>
	/// <param name="KeyPair">Key pair.</param>
	public RuleResult Matching(Dictionary<string, double> KeyPair)
	{
		// Facts is the rule's own list, not a copy.
		RuleResult result = new RuleResult ();

		result.ResponseName = ResponseName;		
        result.Facts = ApplyFacts;
		foreach(CriterionStatic Criterion in Criterions)
		{
			string key = string.Empty;
			double Value = 0;
		
			// A key missing from the query is compared as 0, so a criterion can pass for a fact
			// never recorded.
			if (KeyPair.ContainsKey (Criterion.Criterion)) {
				Value = KeyPair [Criterion.Criterion];		
			}
			
			// Stops at the first failing criterion, leaving the count at the criteria passed
			// before it.
			if (Criterion.Compare(Value)) {
                result.NumOfMatchedCriterion++;				
			} else {
                result.IsMatched = false;
				return result;
			}
		}
        // A rule with no criteria matches any query with a count of 0, so it loses to any matched
        // rule that has criteria.
        if( result.NumOfMatchedCriterion == Criterions.Count ) {
             result.IsMatched = true;
        }

		return result;
	}
}

[Serializable]
public class RuleResult
{
	public string ResponseName;
	public bool IsMatched;
	public int NumOfMatchedCriterion;
	public List<Fact> Facts;
	
	public RuleResult()
	{
		IsMatched = false;
		NumOfMatchedCriterion = 0;
	}
}
