using UnityEngine;

/// <summary>
/// Covers loads with the loading screen. StartFadeLoading fades to black, shows the loading image and then tells
/// OnStartLoading that the screen is covered; StartLoading and StopLoading show and hide the image, and stopping
/// fades back in. LockFader keeps the screen from fading either way.
/// </summary>
public class LoadingManager : MonoBehaviour
{
    public delegate void LoadingDelegate();

    public static LoadingManager _Instance;

    public LoadingDelegate OnStartLoading;

    public ScreenFader Fader;

    public GameObject LoadingImage;

    public bool LockFader;

    void Awake()
    {
        _Instance = this;
        DontDestroyOnLoad(transform.root.gameObject);
    }

    public static void StartFadeLoading()
    {
        if (_Instance.Fader == null || _Instance.LockFader)
        {
            _Instance.ScreenCovered();
            return;
        }
        _Instance.Fader.OnFadeOut -= _Instance.ScreenCovered;
        _Instance.Fader.OnFadeOut += _Instance.ScreenCovered;
        _Instance.Fader.EndScene();
    }

    public static void StartLoading()
    {
        _Instance.ShowLoadingImage(true);
    }

    public static void StopLoading()
    {
        _Instance.ShowLoadingImage(false);
        if (_Instance.Fader != null && !_Instance.LockFader)
        {
            _Instance.Fader.StartScene();
        }
    }

    private void ScreenCovered()
    {
        if (Fader != null)
        {
            Fader.OnFadeOut -= ScreenCovered;
        }
        ShowLoadingImage(true);
        if (OnStartLoading != null)
        {
            OnStartLoading();
        }
    }

    private void ShowLoadingImage(bool show)
    {
        if (LoadingImage != null)
        {
            LoadingImage.SetActive(show);
        }
    }
}
