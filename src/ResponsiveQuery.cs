/*

ResponsiveQuery adalah sebagai tempat mentransfrom query yang dikirim dari Responsive Manager ke Rule Database untuk kemudian
ditransform ulang.

*/
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collects fact names and values into one lookup and hands it to the rule database for matching.
/// </summary>
public class ResponsiveQuery
{
	private Dictionary<string, double> _Query;
	
	public ResponsiveQuery()
	{
		_Query = new Dictionary<string, double> ();
	}
    /// <summary>
    /// Adds the query.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="x">Value.</param>
	public void Add(string key, double x)
	{
		// Throws on a duplicate key, as does the fact-list overload; the pair-list overload
		// overwrites instead.
		_Query.Add (key, x);
	}
	
    /// <summary>
    /// Adds the query.
    /// </summary>
    /// <param name="datas">Datas.</param>
	public void Add(Dictionary<string, double> datas)
	{
		// Replaces all earlier entries with a copy of the given dictionary instead of adding to
		// them.
		_Query = new Dictionary<string, double> (datas);
	}
	
    /// <summary>
    /// Adds the query.
    /// </summary>
    /// <param name="facts">Facts.</param>
	public void Add(List<Fact> facts)
	{		
		foreach(Fact fact in facts)
			_Query.Add(fact.Name, fact.Value);
	}
	
    /// <summary>
    /// Adds the query.
    /// </summary>
    /// <param name="datas">Datas.</param>
	public void Add(List<VectorStringDouble> datas)
	{
		foreach(VectorStringDouble pair in datas)
			_Query [pair.x] = pair.y;
	}
	
    /// <summary>
    /// Matchs the query to any Rule in Rule Database
    /// </summary>
    /// <returns><c>true</c>, if match was found, <c>false</c> otherwise.</returns>
	public bool Match()
	{
		// Needs the controller's Awake to have run so the instance and RuleDB are set.
		return DynamicSystemController._Instance.RuleDB.Matching (_Query);
	}
}
