/*
 * Shows or hides a camera's render texture in a RawImage. The camera is enabled only while the
 * image is shown, and the texture is cleared when hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageTargetTexture : MonoBehaviour
{
    public Camera Camera;
    public RawImage Target;

    public void SetActive(bool active)
    {
        Target.texture = active ? Camera.targetTexture : null;
        if(active)
        {
            Target.texture = Camera.targetTexture;
        }
        Camera.enabled = active;
        Target.enabled = active;
    }
}
