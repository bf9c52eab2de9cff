using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.GameSettings
{
    /// <summary>
    /// Fills the quality and resolution lists of the settings screen and applies the video values
    /// that GameSetting holds.
    /// </summary>
    public class VideoSettingHandler : MonoBehaviour
    {
        [SerializeField]
        private Dropdown QualityOptionDropdown = null;
        [SerializeField]
        private Dropdown ResolutionOptionDropdown = null;

        /// <summary>
        /// GameSetting.VideoResolution is an index into this list, in the order of the dropdown.
        /// </summary>
        private Resolution[] resolutions;

        public void SetQualityOption()
        {
            QualityOptionDropdown.ClearOptions();
            QualityOptionDropdown.AddOptions(new List<string>(QualitySettings.names));
        }

        public void SetResolutionOption()
        {
            resolutions = Screen.resolutions;
            ResolutionOptionDropdown.ClearOptions();
            List<string> options = new List<string>();
            for (int i = 0; i < resolutions.Length; i++)
            {
                options.Add(resolutions[i].width + "x" + resolutions[i].height);
            }
            ResolutionOptionDropdown.AddOptions(options);
        }

        /// <summary>
        /// Quality, vsync, full screen and resolution; an index outside the resolution list keeps
        /// the current size.
        /// </summary>
        public void ApplySetting()
        {
            QualitySettings.SetQualityLevel(GameSetting.VideoQuality, true);
            QualitySettings.vSyncCount = GameSetting.Vsync ? 1 : 0;

            if (resolutions != null && GameSetting.VideoResolution >= 0 && GameSetting.VideoResolution < resolutions.Length)
            {
                Resolution resolution = resolutions[GameSetting.VideoResolution];
                Screen.SetResolution(resolution.width, resolution.height, GameSetting.FullScreen);
            }
            else
            {
                Screen.fullScreen = GameSetting.FullScreen;
            }
        }
    }
}
