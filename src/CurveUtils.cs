using UnityEngine;

public class CurveUtils
{
	#region Constructors

	public CurveUtils ()
	{
	}
	
	#endregion

	/// <summary>
	/// Fits trace of hermite curve (to points to match times increments).
	/// </summary>
	public static void FitTangents (float t0, float t1, Vector3 p0, Vector3 p1,
	                                  float time1, float time2, Vector3 value1, Vector3 value2,
	                                  ref Vector3 outTangent0, out Vector3 outTangent1, bool fitTangent0)
	{
		// Tangents are stored per unit time; the solve works on tangents scaled by dt, and the
		// results are divided by dt again at the end.
		float dt = t1 - t0;
		// Calculate blend coefficients for time1
		double a1;
		double b1;
		double c1;
		double d1;
		// Blend weights at time1 and time2, both taken as 0..1 fractions of the segment; the
		// fitted curve passes through value1 at time1 and value2 at time2.
		HermiteCooficients (time1, out a1, out b1, out c1, out d1);
		// Calulate blend coefficients for time2
		double a2;
		double b2;
		double c2;
		double d2;
		HermiteCooficients (time2, out a2, out b2, out c2, out d2);
		
		// Compute tangents for each axis
		FitTangents (p0.x, p1.x, value1.x, value2.x, ref outTangent0.x, out outTangent1.x, dt, a1, b1, c1, d1, a2, b2, c2, d2, fitTangent0);
		FitTangents (p0.y, p1.y, value1.y, value2.y, ref outTangent0.y, out outTangent1.y, dt, a1, b1, c1, d1, a2, b2, c2, d2, fitTangent0);
		FitTangents (p0.z, p1.z, value1.z, value2.z, ref outTangent0.z, out outTangent1.z, dt, a1, b1, c1, d1, a2, b2, c2, d2, fitTangent0);
	}

	/// <summary>
	/// Computates tangents for an axis that will fit the trace.
	/// </summary>
	/// <param name="p0">P0 on axis.</param>
	/// <param name="p1">P1 on axis.</param>
	/// <param name="v0">V0 on axis.</param>
	/// <param name="v1">V1 on axis.</param>
	/// <param name="outTangent0">Output tangent0 of axis.</param>
	/// <param name="outTangent1">Output tangent1 of axis.</param>
	/// <param name="dt">Dt is the time between the points along the hermite curve.  (T1 - T0).</param>
	/// <param name="a1">Blend value for time1.</param>
	/// <param name="b1">Blend value for time1.</param>
	/// <param name="c1">Blend value for time1.</param>
	/// <param name="d1">Blend value for time1.</param>
	/// <param name="a2">Blend value for time2.</param>
	/// <param name="b2">Blend value for time2.</param>
	/// <param name="c2">Blend value for time2.</param>
	/// <param name="d2">Blend value for time2.</param>
	/// <param name="fitTangent0">If set to <c>true</c> fit tangent 0; otherwise leave be as it is passed in.</param>
	static void FitTangents (float p0, float p1, float v0, float v1, ref float outTangent0, out float outTangent1,
	                           float dt,
	                           double a1, double b1, double c1, double d1,
	                           double a2, double b2, double c2, double d2,
	                           bool fitTangent0)
	{
		// With fitTangent0 false, the incoming outTangent0 is kept, and only v0 is shifted so the
		// second constraint can still be met exactly.
		double tangent0;
		if (fitTangent0) {
			// This is derived from 2 geometic equations for each period.
			// The equations expanded look like.
			// v0 = a1 * p0 + b1* T0 + c1 * T1 + d1 * p1
			// and
			// v1 = a2 * p0 + b2* T0 + c2 * T1 + d2 * p1
			// Equations have two unknowns, T0 and T1 and solving ends up with this for T0
			tangent0 = ((v0 - a1 * p0 - d1 * p1) / c1 - (v1 - a2 * p0 - d2 * p1) / c2) / (b1 / c1 - b2 / c2);
		} else {
			// Solve for v0  tangent0 is known
			tangent0 = outTangent0 * dt;
			
			// This is from 2 geometric equations for each period.
			// Expanded it looks like:
			// v0 = a1 * p0 + b1* m0 + c1 * t1 + d1 * p1
			// and
			// v1 = a2 * p0 + b2* m0 + c2 * t1 + d2 * p1
			// However m0 (tangent0 here) is know, so only one unknown per equation, t1.
			// From the first equation:
			// v0 = a1 * p0 + b1* m0 + c1 * t1 + d1 * p1
			// becomes
			// c1 * t1 = v0 - a1 * p0 - b1* m0 - d1 * p1
			// and solving for t1:
			// t1 = v0 / c1 - a1 * p0 / c1 - b1 * m0 / c1 - d1 * p1 / c1
			// combining terms:
			// t1 = v0 / c1 + (- a1  * p0 - b1 *  m0 - d1 * p1) / c1 
			
			// Now t1 from the v1 formula is plugged into the v0 formula,
			// giving the v0 that is consistent with v1 and the known m0.
			v0 = (float)((((b1 / c1 - b2 / c2) * tangent0 + (v1 - a2 * p0 - d2 * p1) / c2) * c1 + a1 * p0 + d1 * p1));
		}
		// Solves the time1 equation for T1 using whichever v0 and tangent0 the branch produced.
		double tangent1 = (v0 - a1 * p0 - d1 * p1 - b1 * tangent0) / c1;
		
		if (fitTangent0) {
			// Set the first tangent
			outTangent0 = (float)(tangent0 / dt);
		}
		// Second tangent is always computed
		outTangent1 = (float)(tangent1 / dt);
	}

	/// <summary>
	/// Find the blending factors for the points defining the hermite curve
	/// at a delta time, (0.0 - 1.0) from previous to next point.
	/// </summary>
	/// <param name="t">Position along the curve (0 - 1).</param>
	static void HermiteCooficients (double t,
	                                  out double a, out double b, out double c, out double d)
	{
		// Standard cubic Hermite basis. At t = 0.5: a = 0.5, b = 0.125, c = -0.125, d = 0.5, and a
		// + d is always 1.
		double tSquared = t * t;
		double tCubed = tSquared * t;
		a = 2 * tCubed - 3 * tSquared + 1;
		b = tCubed - 2 * tSquared + t;
		c = tCubed - tSquared;
		d = -2 * tCubed + 3 * tSquared;
	}

	/// <summary>
	/// Hermit interpolation between p0 and p1.
	/// </summary>
	/// <param name="t">Value between 0 and 1.  0 is p0, 1 is p1.</param>
	/// <param name="p0">Point 0.</param>
	/// <param name="m0">Tangent at point 0.</param>
	/// <param name="m1">Tangent at point 1.</param>
	/// <param name="p1">Point 1.</param>
	public static Vector3 HermiteInterpolate(float t, Vector3 p0, Vector3 m0, Vector3 m1, Vector3 p1)
	{
		float tSquared = t * t;
		float tCubed = tSquared * t;
		float a = 2 * tCubed - 3 * tSquared + 1;
		float b = tCubed - 2 * tSquared + t;
		float c = tCubed - tSquared;
		float d = -2 * tCubed + 3 * tSquared;
		// m0 and m1 are scaled by the segment length in t, so tangents in units per second must be
		// multiplied by the segment duration first.
		return a * p0 + b * m0 + c * m1 + d * p1;
	}

	/// <summary>
	/// Hermit interpolation between p1 and p2 that 
	/// considers p0 and p3 to be points in a line with p1 and p2.
	/// </summary>
	/// <param name="t">Value between 0 and 1.  0 is p1, 1 is p2.</param>
	/// <param name="p0">P0. Considered to be on a line with p1 and p2.</param>
	/// <param name="p1">Point 1.</param>
	/// <param name="tension">How much it bows towards point.  (0 - 1)</param>
	/// <param name="bias">How much it favors starting side.  (0 - 1)</param>
	/// <param name="p2">Point 2.</param>
	/// <param name="p3">P3. Considered to be on a line with p1 and p2.</param>
	public static Vector3 HermiteInterpolatePoints (float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float tension, float bias)
	{
		// With tension 0 and bias 0 this gives m0 = (p2 - p0) / 2, the Catmull-Rom tangent;
		// tension 1 makes both tangents zero.
		Vector3 m0 = (p1 - p0) * (1 + bias) * (1 - tension) / 2
		             + (p2 - p1) * (1 - bias) * (1 - tension) / 2;
		Vector3 m1 = (p2 - p1) * (1 + bias) * (1 - tension) / 2
		             + (p3 - p2) * (1 - bias) * (1 - tension) / 2;
		return HermiteInterpolate(t, p1, m0, m1, p2);
	}
}
