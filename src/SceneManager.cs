using UnityEngine;

/// <summary>
/// Switches between the game's scenes (SplashScene, SetLanguageScene, TitleScene, WorldScene ...). SwitchScene
/// fades the screen to black through the ScreenFader, loads the scene, then fades in; ForceSwitchScene loads at
/// once. It lives on an object that is kept across scenes.
/// </summary>
public class SceneManager : MonoBehaviour
{
    public static SceneManager _Instance;

    public ScreenFader ScreenFader;

    private string _NextScene;

    void Awake()
    {
        _Instance = this;
        DontDestroyOnLoad(transform.root.gameObject);
    }

    void OnDestroy()
    {
        if (_Instance == this)
        {
            _Instance = null;
        }
    }

    public static void SwitchScene(string sceneName)
    {
        if (_Instance == null || _Instance.ScreenFader == null)
        {
            ForceSwitchScene(sceneName);
            return;
        }
        _Instance._NextScene = sceneName;
        _Instance.ScreenFader.OnFadeOut -= _Instance.FadedOut;
        _Instance.ScreenFader.OnFadeOut += _Instance.FadedOut;
        _Instance.ScreenFader.EndScene();
    }

    public static void ForceSwitchScene(string sceneName)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    public static ScreenFader GetScreenFader()
    {
        return _Instance != null ? _Instance.ScreenFader : null;
    }

    public static string GetCurrentSceneName()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    private void FadedOut()
    {
        ScreenFader.OnFadeOut -= FadedOut;
        ForceSwitchScene(_NextScene);
        ScreenFader.StartScene();
    }
}
