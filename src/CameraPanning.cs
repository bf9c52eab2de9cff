using DG.Tweening;
using UnityEngine;

/// <summary>
/// Zooms a room camera between its main and its wider idle view by tweening the vertical field of view: out when
/// the player has stood still a while, back in at the first step.
/// </summary>
public class CameraPanning : MonoBehaviour
{
    public float ZoomInDuration = 0.5f;
    public float ZoomOutDuration = 2f;

    private Tween _Zoom;

    public void ZoomIn(float verticalFOV)
    {
        ZoomTo(verticalFOV, ZoomInDuration);
    }

    public void ZoomOut(float verticalFOV)
    {
        ZoomTo(verticalFOV, ZoomOutDuration);
    }

    private void ZoomTo(float verticalFOV, float duration)
    {
        Camera cam = GetComponent<Camera>();
        if (_Zoom != null)
        {
            _Zoom.Kill();
        }
        _Zoom = DOTween.To(() => cam.fieldOfView, x => cam.fieldOfView = x, verticalFOV, duration);
    }
}
