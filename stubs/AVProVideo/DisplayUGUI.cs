// Stand-in for AVPro Video's uGUI display component (RenderHeads.Media.AVProVideo). It is not the AVPro
// Video library; it draws nothing.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class DisplayUGUI : MonoBehaviour
    {
    }
}
