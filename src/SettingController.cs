/*
 * Runs a settings panel whose resolution picker steps through Screen.resolutions, shows the
 * candidate as width x height, and applies it fullscreen only on Apply. Open finds the index of
 * the current resolution. Cancel closes the panel without applying and returns focus to the title
 * screen.
 */
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.UI;

public class SettingController : MonoBehaviour
{
    public TitleSceneController MainSceneController;

    private Resolution[] _Resolutions;
    private int _CurrentResolutionIndex;
    private int _NewResolutionIndex;

    public Button FirstButton;
    public Text ResolutionText;

    public void Open()
    {
        gameObject.SetActive(true);

        FirstButton.Select();
        _Resolutions = Screen.resolutions;

        bool IsResolutionTheSame = false;
        // The search stops at the first entry whose width and height both match. If none matches,
        // the index from before stays, which is 0 on the first open.
        for (int i = 0; i < _Resolutions.Length && !IsResolutionTheSame; i++)
        {
            if (Screen.currentResolution.width == _Resolutions[i].width)
            {
                if (Screen.currentResolution.height == _Resolutions[i].height)
                {
                    _CurrentResolutionIndex = i;
                    IsResolutionTheSame = true;
                }
            }
        }
        _NewResolutionIndex = _CurrentResolutionIndex;

        SetResolutionText();
    }

    public void SelectResolution(bool isRight)
    {
        // The index is clamped to the array: with 5 entries and index 4, right stays at 4, and
        // with index 0, left stays at 0.
        if (isRight && _NewResolutionIndex + 1 < _Resolutions.Length)
        {
            _NewResolutionIndex++;
        }
        else if (!isRight && _NewResolutionIndex - 1 >= 0)
        {
            _NewResolutionIndex--;
        }
        SetResolutionText();
    }

    private void SetResolution()
    {
        // Only a changed choice is applied, and the screen is set fullscreen.
        if (_NewResolutionIndex != _CurrentResolutionIndex)
        {
            Screen.SetResolution(_Resolutions[_NewResolutionIndex].width, _Resolutions[_NewResolutionIndex].height, true);
            _CurrentResolutionIndex = _NewResolutionIndex;
        }
    }

    private void SetResolutionText()
    {
        ResolutionText.text = _Resolutions[_NewResolutionIndex].width + "x" + _Resolutions[_NewResolutionIndex].height;
    }

    private void Update()
    {
        // Update runs only while the panel is active, so the Cancel input closes the panel
        // whichever control has focus.
        if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
        {
            Cancel();
        }
    }
    public void Cancel()
    {
        gameObject.SetActive(false);
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cancel);

        MainSceneController.Activate();
        MainSceneController.SettingGameButton.Select();
    }

    /// <summary>
    /// Plays the confirm sound first, then applies the chosen resolution.
    /// </summary>
    public void Apply()
    {
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
        SetResolution();
    }
}
