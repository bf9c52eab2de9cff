using UnityEngine;

/// <summary>
/// Moves its object along a spline from start to end, speed being the share of the path covered each second; at
/// the end it stays there, or on Target when one is set.
/// </summary>
public class SplineWalker : MonoBehaviour
{
    public BezierSpline spline;
    public float speed = 1f;
    public GameObject Target;

    private float progress;

    void Update()
    {
        if (spline == null)
        {
            return;
        }
        progress = Mathf.Min(1f, progress + Time.deltaTime * speed);
        transform.position = progress >= 1f && Target != null ? Target.transform.position : spline.GetPoint(progress);
    }
}
