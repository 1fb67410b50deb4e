/*
 * Holds four local-space control points and returns world-space points, velocities and directions
 * along the cubic curve.
 */
using UnityEngine;

public class BezierCurve : MonoBehaviour
{

	public Vector3[] points;

	public Vector3 GetPoint(float t)
    {
		return transform.TransformPoint(
			Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
	}

    public Vector3 GetVelocity (float t)
    {
		// Subtracting the world position turns the transformed derivative back into a direction
		// vector that carries the object's rotation and scale.
		return transform.TransformPoint(Bezier.GetFirstDerivative(
			points[0], points[1], points[2], points[3], t)) -
			transform.position;
	}

    public Vector3 GetDirection (float t)
    {
		return GetVelocity(t).normalized;
	}

    public void Reset ()
    {
		points = new Vector3[] {
			new Vector3(1f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
			new Vector3(3f, 0f, 0f),
			new Vector3(4f, 0f, 0f)
		};
	}
}
