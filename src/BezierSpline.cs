using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path of cubic Bezier curves through control points given in this object's local space: points 0 to 3 make
/// the first curve, and each further three points add a curve that starts where the last one ended.
/// </summary>
public class BezierSpline : MonoBehaviour
{
    [SerializeField]
    private List<Vector3> points = new List<Vector3>();

    public int ControlPointCount
    {
        get { return points.Count; }
    }

    public Vector3 GetControlPoint(int index)
    {
        return points[index];
    }

    public void SetControlPoint(int index, Vector3 point)
    {
        points[index] = point;
    }

    /// <summary>
    /// Back to one straight curve that starts at this object and runs along its forward axis.
    /// </summary>
    public void Reset()
    {
        points = new List<Vector3> { Vector3.zero, Vector3.forward, Vector3.forward * 2f, Vector3.forward * 3f };
    }

    /// <summary>
    /// The world position at t, from 0 (the first point) to 1 (the last).
    /// </summary>
    public Vector3 GetPoint(float t)
    {
        if (points.Count < 4)
        {
            Reset();
        }
        int curves = (points.Count - 1) / 3;
        t = Mathf.Clamp01(t) * curves;
        int i = Mathf.Min((int)t, curves - 1);
        t -= i;
        i *= 3;
        float u = 1f - t;
        Vector3 local = u * u * u * points[i] + 3f * u * u * t * points[i + 1] + 3f * u * t * t * points[i + 2] + t * t * t * points[i + 3];
        return transform.TransformPoint(local);
    }
}
