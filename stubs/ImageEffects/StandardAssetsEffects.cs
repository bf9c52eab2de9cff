// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.CinematicEffects and
// UnityStandardAssets.ImageEffects). It is not those assets and draws nothing. ImageEffects is imported by
// the game without use and holds only an internal marker so that the namespace exists.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    /// <summary>The camera's anti-aliasing pass; switched on and off through enabled.</summary>
    public class AntiAliasing : MonoBehaviour
    {
    }
}

namespace UnityStandardAssets.ImageEffects { internal static class NamespaceMarker { } }
