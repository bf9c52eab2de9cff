using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSettingHandler : MonoBehaviour
{
    [SerializeField]
    Dropdown LanguageOptionDropdown = null;

    public List<Language> AvailableLanguages;

    /// <summary>
    /// The texts take the language when GameSetting.GetLanguage reads the "Language" key; the
    /// settings show and compare it from GameSetting.Language.
    /// </summary>
    public void ApplyLanguageSetting(int newLang)
    {
        PlayerPrefs.SetInt("Language", newLang);
        GameSetting.Language = (Language)newLang;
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
