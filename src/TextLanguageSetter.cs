/*
 * Fills a set of Text or TextMeshPro labels with localized strings. For each pair it swaps the
 * font through the backend, looks up the text by code, appends any suffix, applies the chosen case
 * and writes the result. Unset makes the first enable do this once and is then cleared. RefreshAll
 * can be called again to redo it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextLanguageSetter : MonoBehaviour 
{
	/// <summary>
	/// One label entry. When _Text is set it is used and _TextMeshAlt is ignored.
	/// </summary>
	[System.Serializable]
	public struct TextAndCodePair
	{
		public Text _Text;
		public TextMeshProUGUI _TextMeshAlt;
		public string _Code;
		public string AppendedSuffix;
		public TextFormat Format;
	}

	public enum TextFormat
	{
		Default,
		AllCaps,
		AllLower
	}

	public List<TextAndCodePair> StaticTextPairs;
	/// <summary>
	/// True until RefreshAll has run once, so later enables skip the refresh unless it is set
	/// again.
	/// </summary>
	public bool Unset = true;

	void OnEnable()
	{
		if(Unset)
		{
			RefreshAll();
		}
	}

	void OnDisable()
	{
     
	}

	public void RefreshAll()
	{
		string tCachedValue;
		for (int i = 0; i < StaticTextPairs.Count; i++)
		{
			if (StaticTextPairs[i]._Text != null)
			{
				StaticTextPairs[i]._Text.font = CalberixBackend.Instance.FindFont(StaticTextPairs[i]._Text.font);
				if(string.IsNullOrEmpty(StaticTextPairs[i].AppendedSuffix))
				{
					tCachedValue = CalberixBackend.Instance.GetLanguageData(StaticTextPairs[i]._Code);
				}
				else
				{
					// The suffix is appended to the lookup result, so "Level" with suffix ":"
					// gives "Level:". A null lookup plus a suffix yields the suffix alone.
					tCachedValue = CalberixBackend.Instance.GetLanguageData(StaticTextPairs[i]._Code) + StaticTextPairs[i].AppendedSuffix;
				}


				// An empty result leaves the label's existing text unchanged.
				if (!string.IsNullOrEmpty(tCachedValue))
				{
					if (StaticTextPairs[i].Format == TextFormat.Default)
					{
						StaticTextPairs[i]._Text.text = tCachedValue;
					}else if (StaticTextPairs[i].Format == TextFormat.AllCaps)
					{
						StaticTextPairs[i]._Text.text = tCachedValue.ToUpper();
					}
					else
					{
						// AllLower, or any other format value, lowercases the text.
						StaticTextPairs[i]._Text.text = tCachedValue.ToLower();
					}
				}
			}
			else if (StaticTextPairs[i]._TextMeshAlt != null)
			{
				// The TextMeshPro path mirrors the Text path above.
				StaticTextPairs[i]._TextMeshAlt.font = CalberixBackend.Instance.FindFont(StaticTextPairs[i]._TextMeshAlt.font);
				if (string.IsNullOrEmpty(StaticTextPairs[i].AppendedSuffix))
				{
					tCachedValue = CalberixBackend.Instance.GetLanguageData(StaticTextPairs[i]._Code);
				}
				else
				{
					tCachedValue = CalberixBackend.Instance.GetLanguageData(StaticTextPairs[i]._Code) + StaticTextPairs[i].AppendedSuffix;
				}


				if (!string.IsNullOrEmpty(tCachedValue))
				{
					if (StaticTextPairs[i].Format == TextFormat.Default)
					{
						StaticTextPairs[i]._TextMeshAlt.text = tCachedValue;
					}
					else if (StaticTextPairs[i].Format == TextFormat.AllCaps)
					{
						StaticTextPairs[i]._TextMeshAlt.text = tCachedValue.ToUpper();
					}
					else
					{
						StaticTextPairs[i]._TextMeshAlt.text = tCachedValue.ToLower();
					}
				}
			}
		}

		if (Unset)
		{
			Unset = false;
		}
	}
}
