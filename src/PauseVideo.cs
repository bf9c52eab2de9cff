/*
 * Ties an AVPro video's volume to the game's volume setting and pauses or plays the video on the
 * game's pause events. Start sets the volume and subscribes both handlers; OnDestroy unsubscribes
 * them. FireEvent separately pauses a MovieTexture shown on this object's RawImage.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;
using Calberix.events;

public class PauseVideo : MonoBehaviour
{
    public MediaPlayer mp;

    [Range(0,1)]
    public float VideoVolume = 1;


    void Start()
    {
        if (GameSetting.Volume != null && mp.Control != null)
        {
            // Volume[0] is a 0–100 setting scaled by VideoVolume. For example, 80 with VideoVolume
            // 0.5 gives 0.8 × 0.5 = 0.4.
            mp.Control.SetVolume((GameSetting.Volume[0] / 100f) * VideoVolume);
        }
        EventManager.Instance.AddListener<PauseEvent>(PauseVideoHandler);
        EventManager.Instance.AddListener<UnPauseEvent>(UnPauseVideoHandler);
    }

    /// <summary>
    /// The volume is reapplied every frame, so setting changes take effect during playback.
    /// </summary>
    void Update()
    {
        if(GameSetting.Volume != null && mp.Control != null)
        {
            mp.Control.SetVolume((GameSetting.Volume[0] / 100f) * VideoVolume);
        }
    }

    private void OnDestroy()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<PauseEvent>(PauseVideoHandler);
            EventManager.Instance.RemoveListener<UnPauseEvent>(UnPauseVideoHandler);
        }
    }

    void PauseVideoHandler(PauseEvent e)
    {
        mp.Control.Pause();
    }

    void UnPauseVideoHandler(UnPauseEvent e)
    {
        if (GameSetting.Volume != null && mp.Control != null)
        {
            // This sets the unscaled volume; Update scales it by VideoVolume again on the next
            // frame.
            mp.Control.SetVolume(GameSetting.Volume[0] / 100f);
        }

        mp.Control.Play();
    }

    public void FireEvent()
    {
        MovieTexture _Movie = (MovieTexture)this.gameObject.GetComponent<UnityEngine.UI.RawImage>().mainTexture;

        _Movie.Pause();
    }
}
