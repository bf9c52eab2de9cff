// Stand-in for the Blend Modes library's effect component (not that library): the game only turns it on and off;
// it draws nothing. The library's enums are in src/BlendModes.
using UnityEngine;

namespace BlendModes
{
    public class BlendModeEffect : MonoBehaviour
    {
    }
}
