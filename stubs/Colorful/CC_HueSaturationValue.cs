// Stand-in for the Colorful image effects' hue/saturation/value filter. It is not that library and draws
// nothing; it keeps its settings.
using UnityEngine;

public class CC_HueSaturationValue : MonoBehaviour
{
    public float saturation;
}
