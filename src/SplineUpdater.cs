/*
 * Each frame moves the spline's end point to this object, measured from the spline's position. It
 * also sets control point 2 to Offset's x and y and the end point's z.
 */
using UnityEngine;

public class SplineUpdater : MonoBehaviour
{
    public BezierSpline Spline;
    public Vector3 Offset;
    void Update()
    {
        if (Spline != null)
        {
            Spline.SetControlPoint(3, transform.position - Spline.transform.position);
            Spline.SetControlPoint(2, new Vector3(Offset.x, Offset.y, Spline.GetControlPoint(3).z));
        }
    }
}
