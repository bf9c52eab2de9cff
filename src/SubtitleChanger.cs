/*
 * On Start, enables the subtitle file for the game's current language, loaded relative to the
 * StreamingAssets folder.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;

public class SubtitleChanger : MonoBehaviour
{
    [SerializeField] private MediaPlayer _mediaPlayer;
    [SerializeField] private SubtitlePath[] Subtitles;

    void Start()
    {
        for (int i = 0; i < Subtitles.Length; i++)
        {
            if(Subtitles[i].Language == GameSetting.Language)
            {
                // Only the first entry for the language counts. If its Path is empty, no subtitles
                // load, even when a later entry has a path.
                if(!string.IsNullOrEmpty(Subtitles[i].Path))
                {
                    _mediaPlayer.EnableSubtitles(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, Subtitles[i].Path);
                }

                break;
            }
        }
    }

    [System.Serializable]
    public class SubtitlePath
    {
        public Language Language;
        public string Path;
    }
}
