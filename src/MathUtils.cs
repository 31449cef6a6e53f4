using UnityEngine;

public static class MathUtils
{
	/// <summary>
	/// Projects p onto the line origin + t * dir. factor is t, unclamped (0 at origin, 1 at
	/// origin + dir), and closest is the projected point. A zero dir gives factor 0.
	/// </summary>
	public static void PointOnRay(Vector3 origin, Vector3 dir, Vector3 p, out Vector3 closest, out float factor)
	{
		float lengthSqr = dir.sqrMagnitude;
		factor = lengthSqr > 0 ? Vector3.Dot(p - origin, dir) / lengthSqr : 0;
		closest = origin + dir * factor;
	}
}
