using UnityEngine;
using Belmerel;

/// <summary>
/// A chain of cubic Bézier curves: points holds 3n+1 control points, each curve sharing its end point
/// with the next. A looped spline's last point is its first. t runs from 0 to 1 over the whole chain.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	public Vector3[] points;
	public bool Loop;

	private int CurveCount {
		get { return (points.Length - 1) / 3; }
	}

	public Vector3 GetPoint(float t)
	{
		int i = ToCurve(ref t);
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}

	public Vector3 GetDirection(float t)
	{
		int i = ToCurve(ref t);
		return (transform.TransformPoint(Bezier.GetFirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t)) - transform.position).normalized;
	}

	/// <summary>
	/// Turns t over the whole spline into the first point index of its curve and t within that curve.
	/// </summary>
	private int ToCurve(ref float t)
	{
		if (t >= 1f) {
			t = 1f;
			return points.Length - 4;
		}
		t = Mathf.Clamp01(t) * CurveCount;
		int curve = (int)t;
		t -= curve;
		return curve * 3;
	}
}
