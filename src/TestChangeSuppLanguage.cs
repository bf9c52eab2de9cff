/*
 * Exposes a choice between two language codes in the inspector; Awake does nothing.
 */
using UnityEngine;

public class TestChangeSuppLanguage : MonoBehaviour {

    public enum LanguageEnum { en, ja };
    public LanguageEnum SelectLanguageId;

    void Awake()
    {

    }
}
