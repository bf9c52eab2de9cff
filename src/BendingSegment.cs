/*
 * Serializable settings for a transform chain from firstTransform to lastTransform, with bending
 * limits and responsiveness, plus internal state: angles, reference directions, chain length and
 * original rotations. NonAffectedJoints pairs a joint with an effect weight.
 */
using UnityEngine;

[System.Serializable]
public class BendingSegment
{
    public Transform firstTransform;
    public Transform lastTransform;

    public float bendingMultiplier = 0.6f;
    public float maxAngleDifference = 30f;
    public float thresholdAngleDifference;
    public float maxBendingAngle = 80f;
    public float responsiveness = 5f;

    internal float angleH;
    internal float angleV;

    internal Vector3 dirUp;

    internal Vector3 referenceLookDir;
    internal Vector3 referenceUpDir;

    internal int chainLength;
    internal Quaternion[] origRotations;
}

[System.Serializable]
public class NonAffectedJoints
{
    public Transform joint;
    public float effect;
}
