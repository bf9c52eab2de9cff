/*
 * Replaces a Text's content with the translation looked up by TextID, redoes the lookup whenever
 * the game's language changes, and restores the text captured at lookup time when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TranslateTextUI : MonoBehaviour {

    public string TextID;

    private string _OriginalText;
    private string _TranslatedText;
    private Language currentLanguage;


    void Awake()
    {
        UpdateData();
    }

    void Update()
    {
        if (GameSetting.Language != currentLanguage)
        {
            UpdateData();
        }
    }

    void OnEnable()
    {

        if (GameSetting.Language != currentLanguage)
        {
            UpdateData();
        }
        GetComponent<Text>().text = !string.IsNullOrEmpty(_TranslatedText) ? _TranslatedText : _OriginalText;
    }

    void OnDisable()
    {
        GetComponent<Text>().text = _OriginalText;
    }

    public void UpdateData()
    {

        currentLanguage = GameSetting.Language;

        // The current text is captured as a fallback before translating, and it is shown whenever
        // the lookup returns null or empty.
        _OriginalText = GetComponent<Text>().text;
        _TranslatedText = CalberixBackend.Instance.GetLanguageData(TextID, false);
        GetComponent<Text>().text = !string.IsNullOrEmpty(_TranslatedText) ? _TranslatedText : _OriginalText;
    }
}
