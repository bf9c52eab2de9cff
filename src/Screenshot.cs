using UnityEngine;

/// <summary>
/// Takes a picture of the screen at the end of the frame into snapshot, then calls OnScreenShotDone.
/// </summary>
public class Screenshot : MonoBehaviour
{
    public delegate void ScreenShotDone();

    public ScreenShotDone OnScreenShotDone;

    public Texture2D snapshot;

    public void TakeSnapShot()
    {
        StartCoroutine(Capture());
    }

    private System.Collections.IEnumerator Capture()
    {
        yield return new WaitForEndOfFrame();
        snapshot = ScreenCapture.CaptureScreenshotAsTexture();
        if (OnScreenShotDone != null)
        {
            OnScreenShotDone();
        }
    }
}
