using UnityEngine;

namespace Calberix.War
{
    /// <summary>
    /// Camera questions the war field asks.
    /// </summary>
    public static class CameraFunctions
    {
        /// <summary>
        /// Whether the point is in front of the main camera and inside its view. Without a main
        /// camera nothing is in view.
        /// </summary>
        public static bool IsInCameraView(Vector3 position)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return false;
            }
            Vector3 viewport = cam.WorldToViewportPoint(position);
            return viewport.z > 0f && viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f;
        }
    }
}
