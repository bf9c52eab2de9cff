/*
 * Cutscene event that closes the media player's video, then hides its uGUI display.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;

public class CloseVideo : InspectorCutsceneEvent 
{
    public MediaPlayer mp;
	public DisplayUGUI uGUIVideo;
	
    public override void FireEvent()
    {
		mp.CloseVideo();
		uGUIVideo.gameObject.SetActive(false);
    }
}
