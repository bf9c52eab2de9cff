/*
 * Serializable localisation entry: an id with a list of Languages, each pairing a Language value
 * with its text and defaulting to ENGLISH and an empty string.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class Languages
{
	public Language Language;
	public string Data;
	public Languages()
	{
		this.Language = Language.ENGLISH;
		this.Data = string.Empty;
	}
}

[System.Serializable]
public class LanguageData 
{
	public string ID;
	public List<Languages> languages;

	public LanguageData()
	{
		this.ID = string.Empty;
		this.languages = new List<Languages>();
	}
}
