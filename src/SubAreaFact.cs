using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable pairing of a sub-area name with a list of facts, both empty by default.
/// </summary>
[System.Serializable]
public class SubAreaFact
{
	public string subAreaName;
	public List<Fact> fact;

	public SubAreaFact(){
		subAreaName = string.Empty;
		fact = new List<Fact> ();
	}
}
