using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSettingHandler : MonoBehaviour
{
    [SerializeField]
    Dropdown LanguageOptionDropdown = null;

    public List<Language> AvailableLanguages;

    /// <summary>
    /// Stores only the index; it takes effect when GameSetting.GetLanguage reads the "Language"
    /// key.
    /// </summary>
    public void ApplyLanguageSetting(int newLang)
    {
        PlayerPrefs.SetInt("Language", newLang);
    }

    public void SetLanguageOption()
    {
        // Option order follows AvailableLanguages, so a dropdown index maps to the same list
        // position.
        LanguageOptionDropdown.ClearOptions();
        List<string> options = new List<string>();
        for (int i = 0; i < AvailableLanguages.Count; i++)
        {
            string text = AvailableLanguages[i].GetLanguageString();
            options.Add(text);
        }
        LanguageOptionDropdown.AddOptions(options);
    }
}
