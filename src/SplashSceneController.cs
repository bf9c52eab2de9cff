/*
 * Ends the splash. When a language is already initialized it goes to the title scene and applies
 * mouse-cursor visibility; otherwise it goes to language selection.
 */
using UnityEngine;

public class SplashSceneController : MonoBehaviour {

    public void SplashFinished()
    {
        if (Calberix.GameSettings.GameSettingHandler.Instance.InitializeLanguage())
        {
            SceneManager.SwitchScene("TitleScene");
            Cursor.visible = GameSetting.MouseSupport;
        }            
        else
        {
            SceneManager.SwitchScene("SetLanguageScene");
        }
            
    }
}
