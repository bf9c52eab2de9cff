// Stand-in for the Head Look Controller sample script. It is not that script and bends no bones (there is
// no animation here); it keeps the target to look at and the weight of the effect.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
    /// <summary>What the head looks at.</summary>
    public Transform TargetTransform;

    /// <summary>How strongly the head turns to the target, 0 (not at all) to 1.</summary>
    public float effect = 1f;
}
