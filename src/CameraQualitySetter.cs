using UnityEngine;

/// <summary>
/// Marks a camera that follows the video quality setting; GraphicQualitySetter and
/// SubAreaController add it to each camera that lacks one. The quality preset itself
/// (CalberixBackend.GetCameraPreset) holds no camera values here, so nothing is changed on the
/// camera.
/// </summary>
public class CameraQualitySetter : MonoBehaviour
{
}
