/*
 * Serializable name paired with a list of JSON path strings, both empty on construction.
 */
using System.Collections.Generic;

[System.Serializable]
public class CharacterModelPath 
{
	public string Name;
	public List<string> JsonPaths;

	public CharacterModelPath()
	{
		this.Name = string.Empty;
		JsonPaths = new List<string>();
	}

}
