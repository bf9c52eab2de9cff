/*
 * Rewinds the media player each frame once playback is within 100 ms of the end.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;

public class VideoLooper : MonoBehaviour {

	public MediaPlayer _media;

	void Update () {
		if(_media.Control.GetCurrentTimeMs() >= _media.Info.GetDurationMs() - 100f)
		{
			_media.Rewind();
		}
	}
}
