/*
 * Keeps float values by string key in Datas, which is created in Start. NewMemory inserts a value
 * or overwrites the existing one, and RemoveMemory deletes a key only when its stored value equals
 * the given value.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoredContent : MonoBehaviour
{
	public Dictionary<string, float> Datas;
	
	void Start()
	{
		Datas = new Dictionary<string, float>();
	}
	
	public void NewMemory(string key, float value)
	{
		if(Datas.ContainsKey(key))
		{
			Datas[key] = value;
		}
		else
			Datas.Add(key, value);
	}
	
	public void RemoveMemory(string key, float value)
	{
		if(Datas.ContainsKey(key) && Datas[key] == value)
			Datas.Remove(key);
	}
}
