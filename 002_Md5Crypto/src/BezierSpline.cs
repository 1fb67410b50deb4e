// Game class missing from the shipped scripts, written from its callers and its siblings (Bezier,
// BezierCurve): a spline of cubic Bezier curves joined end to start.
using UnityEngine;

/// <summary>
/// points holds 3n + 1 control points in local space; curve i runs from point 3i to point 3i + 3,
/// and t from 0 to 1 covers all curves evenly. A looping spline closes on itself: its last point is
/// taken to be its first.
/// </summary>
public class BezierSpline : MonoBehaviour
{
    public Vector3[] points;
    public bool loop;

    public bool Loop
    {
        get { return loop; }
    }

    public Vector3 GetPoint(float t)
    {
        int i = CurveStart(ref t);
        return transform.TransformPoint(Bezier.GetPoint(Point(i), Point(i + 1), Point(i + 2), Point(i + 3), t));
    }

    public Vector3 GetDirection(float t)
    {
        int i = CurveStart(ref t);
        // As in BezierCurve: subtracting the position leaves the tangent turned and scaled.
        Vector3 velocity = transform.TransformPoint(Bezier.GetFirstDerivative(Point(i), Point(i + 1), Point(i + 2), Point(i + 3), t)) - transform.position;
        return velocity.normalized;
    }

    /// <summary>
    /// Turns t over the whole spline into the index of the curve's first point and t along that
    /// curve. With two curves, t = 0.75 is t = 0.5 on the curve starting at point 3.
    /// </summary>
    private int CurveStart(ref float t)
    {
        if (t >= 1f)
        {
            t = 1f;
            return points.Length - 4;
        }
        t = Mathf.Clamp01(t) * ((points.Length - 1) / 3);
        int curve = (int)t;
        t -= curve;
        return curve * 3;
    }

    private Vector3 Point(int index)
    {
        if (loop && index == points.Length - 1)
        {
            return points[0];
        }
        return points[index];
    }
}
