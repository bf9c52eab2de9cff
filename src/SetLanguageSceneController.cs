/*
 * Lets the player pick a language from the setting handler's available list. The choice is stored,
 * applied to the backend, and the title scene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SetLanguageSceneController : MonoBehaviour {

    List<Language> AvailableLanguages;

    public Button LanguageButton;
    public Dropdown LanguageOptionDropdown;

    void Start()
    {
        AvailableLanguages = Calberix.GameSettings.GameSettingHandler.Instance.languageHandler.AvailableLanguages;
        SetLanguageOption();
    }

    public void SetLanguageOption()
    {
        LanguageOptionDropdown.ClearOptions();

        List<string> languageOptions = new List<string>();
        
        // Options keep the list's order, so the dropdown's selected index maps straight back into
        // AvailableLanguages.
        for (int i = 0; i < AvailableLanguages.Count; i++)
        {
            languageOptions.Add(AvailableLanguages[i].GetLanguageString());
        }

        LanguageOptionDropdown.AddOptions(languageOptions);
    }

    public void ApplyLanguageSetting()
    {
        // The selector is hidden first, before the language is applied and the scene switch is
        // requested.
        gameObject.SetActive(false);

        //Get Language
        var selectedLanguage = (int)AvailableLanguages[LanguageOptionDropdown.value];

        //Apply Language & Save To PlayerPref
        GameSetting.Language = (Language)selectedLanguage;
        // Stored under the "Language" key as the enum's integer value.
        PlayerPrefs.SetInt("Language", (int)GameSetting.Language);

        CalberixBackend.Instance.SetLanguage();

        //Load Title Scene
        SceneManager.SwitchScene("TitleScene");
    }
}
