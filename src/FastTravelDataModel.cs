/*
 * Serializable fast-travel table for one area: a list of priced destinations, plus an AddOnEnter
 * flag that starts true.
 */
using System.Collections.Generic;

[System.Serializable]
public class FastTravelDataModel 
{
	public string AreaName;
	public List<FastTravelPrice> Destinations;
	public bool AddOnEnter = true;

	public FastTravelDataModel()
	{
		this.AreaName = string.Empty;
		Destinations = new List<FastTravelPrice>();
	}


	/// <summary>
	/// Linear search by exact, case-sensitive area name; the first match wins when names repeat,
	/// and -1 means nothing matched. For example, a list holding only ("Town", 50) returns 50 for
	/// "Town" and -1 for "town".
	/// </summary>
	public int GetDestinationPrice(string destination)
	{
		for(int i = 0; i < this.Destinations.Count; i++)
		{
			if(this.Destinations[i].AreaName.Equals(destination))
				return this.Destinations[i].Value;
		}

		return -1;
	}

}

[System.Serializable]
public class FastTravelPrice
{
	public string AreaName;
	public int Value;

	public FastTravelPrice()
	{
		this.AreaName = string.Empty;
		this.Value = 0;
	}
}
