using RenderHeads.Media.AVProVideo;
using UnityEngine;

/// <summary>
/// Use for automatic process event when video playing complete.
/// Note : This class use for just trigger ONLY USE when complete completely for now.
/// </summary>
class VideoEventListener : MonoBehaviour
{
    public VideoEvent[] Events;

    void Start()
    {
        // The cursor stays hidden while the video plays; it is restored from settings when
        // playback finishes.
        Cursor.visible = false;
        GameSetting.MouseCompeleteDisable = false;
    }

    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.FinishedPlaying:
                Cursor.visible = GameSetting.MouseSupport;
                GameSetting.MouseCompeleteDisable = true;

                for (int i = 0; i < Events.Length; i++)
                {
                    // Only FinishedPlaying reaches this loop, so only entries of that type fire.
                    if (Events[i].EventType == et)
                    {
                        Events[i].EventFunction.FireEvent();
                    }
                }
                break;
            default:
                break;
        }
    }
}

/// <summary>
/// Pairs an AVPro event type with the cutscene event to fire for it.
/// </summary>
[System.Serializable]
class VideoEvent
{
    public MediaPlayerEvent.EventType EventType;
    public InspectorCutsceneEvent EventFunction;
}
