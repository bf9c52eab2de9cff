// Stand-in for the Camera Filter Pack's focus blur effect. It is not that library and draws nothing; it
// keeps its settings.
using UnityEngine;

public class CameraFilterPack_Blur_Focus : MonoBehaviour
{
    /// <summary>The blur size shared by all focus blur filters.</summary>
    public static float ChangeSize;
}
