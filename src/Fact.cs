/*

Fact adalah representasi fakta yang disimpan oleh game. Bisa berupa nama dan nilainya.

*/

using System;
using System.Collections.Generic;

[Serializable]
public class Fact : Memory
{	
	/// <summary>
	/// RuleDatabase.Storing passes the owner and both name lists, together with name and value, to
	/// WorldInfo.NewFact.
	/// </summary>
	public string Owner;
	public List<string> ActiveGameObjects;
	public List<string> InactiveGameObjects;
	
	public Fact() : base()
	{
		Owner = string.Empty;
		ActiveGameObjects = new List<string> ();
		InactiveGameObjects = new List<string> ();
	}
		
	/// <summary>
	/// Shorthand that supplies an empty owner and new empty lists, so the lists are never null.
	/// </summary>
	public Fact(string name, double value) : this(name, value, string.Empty, new List<string>(), new List<string>()) { }

	public Fact(string name, double value, string factOwner, List<string> activeGameObjects, List<string> inactiveGameObjects) : base(name, value)
	{
		Owner = factOwner;
		// The lists are stored by reference, so the caller and the fact share the same list
		// objects.
		ActiveGameObjects = activeGameObjects;
		InactiveGameObjects = inactiveGameObjects;
	}
}
