/*
 * A serializable effect entry: a name plus a list of option strings, both non-null after
 * construction.
 */
using System.Collections.Generic;

[System.Serializable]
public class BattleEffect 
{
	public string Name;
	public List<string> Option;

	public BattleEffect()
	{
		this.Name = string.Empty;
		this.Option = new List<string>();
	}

}
