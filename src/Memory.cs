/*

Memory adalah representasi fakta yang disimpan oleh game. Bisa berupa nama dan nilainya.

*/
using System;

/// <summary>
/// A named numeric fact; the name is the key used by queries and rules.
/// </summary>
[Serializable]
public class Memory
{
	public string Name;
	public double Value;

	public Memory()
	{
		Name = string.Empty;
		Value = 0.0f;
	}
		
	public Memory(string name, double value)
	{
		Name = name;
		Value = value;
	}
}
