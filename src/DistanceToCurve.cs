/*
 * Measures how near a point is to a path within a maximum distance. The path is made of circular
 * arc segments when smooth is set, otherwise of straight lines between points. DistanceCounter
 * calls GetDistance for each car corner with 6 units as the limit. The component also runs in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class DistanceToCurve : MonoBehaviour {
	
	
	[System.Serializable]
	public class Segment {
		
		public Vector3 center;
		public float radius;
		public Vector3 p1;
		public Vector3 p2;
		public Vector3 normal;
		public Vector3 tangent;
		public float maxDotTangent;
		
		public bool GetDistance (Vector3 p, float maxD, out float d, out Vector3 point) {
			Vector3 diff = p - center;
			// The gap is the radial miss: a point 7 units from the centre of a radius-5 arc gives
			// 2.
			d = Mathf.Abs(diff.magnitude - radius);
			if (d > maxD) {
				point = Vector3.zero;
				return false;
			}
			
			float dotTangent = Vector3.Dot(tangent, diff);
			float dotNormal = Vector3.Dot(normal, diff);
			// Behind the normal, or past the arc's span along the tangent, the nearest end point
			// is used instead, p2 on the positive tangent side.
			if (dotNormal < 0 || Mathf.Abs(dotTangent) > maxDotTangent) {
				point = dotTangent > 0 ? p2 : p1;
				d = (p - point).magnitude;
				return d <= maxD;
			}
			
			point = center + diff.normalized * radius;
			return true;
		}
	}

	[HideInInspector]
	public Segment[] segments;
	
	[HideInInspector]
	public Vector3[] points;
	
	[HideInInspector]
	public bool smooth = true;
	
	
	
	void OnDrawGizmos () {
		if (this.smooth) {
			this.DrawDebugLine();
		}
		else {
			this.DrawDebugLine();
		}
	}
	
	public void DrawDebugLine () {
		for (int i = 1; i < this.points.Length; i++) {
			Debug.DrawLine(this.points[i-1], this.points[i], Color.cyan);
		}
	}
	
	
	public void DrawDebugSmooth () {
		
		for (int i = 0; i < this.segments.Length; i++) {
			float radius = this.segments[i].radius;
			Vector3 center = this.segments[i].center;
			Vector3 p1 = this.segments[i].p1;
			Vector3 p2 = this.segments[i].p2;
			
			Vector3 start = p1;
			int count = 20;
			for (int j = 1; j <= count; j++) {
				// Each chord point is pushed back out to the radius, tracing the arc in 20 pieces.
				Vector3 end = (Vector3.Lerp(p1, p2, (float)j / (float)count) - center).normalized * radius + center;
				Debug.DrawLine(start, end, Color.cyan);
				start = end;
			}
			
			Debug.DrawLine(center, segments[i].p1, Color.cyan);
			Debug.DrawLine(center, segments[i].p2, Color.cyan);
		}
	}
	
	public bool GetDistance (Vector3 p, float maxD, out float minD, out Vector3 minPoint) {
		minD = -1;
		minPoint = Vector3.zero;
		
		if (this.smooth) {
			
			for (int i = 0; i < this.segments.Length; i++) {
				float d;
				Vector3 point;
				if (this.segments[i].GetDistance(p, maxD, out d, out point)) {
					if (minD < 0 || d < minD) {
						minD = d;
						minPoint = point;
					}
				}
			}
			
		}
		else {
			for (int i = 1; i < this.points.Length; i++) {
				float d;
				Vector3 point;
				if (GetDistanceToLine(this.points[i-1], this.points[i], p, maxD, out d, out point)) { 
					if (minD < 0 || d < minD) {
						minD = d;
						minPoint = point;
					}
				}
			}
		}
		
		// minD stays -1 when no piece is in range, so that case returns false.
		return minD > 0;
	}
	
	private bool GetDistanceToLine (Vector3 p1, Vector3 p2, Vector3 p, float maxD, out float d, out Vector3 point) {		
		float factor;
		MathUtils.PointOnRay(p1, p2 - p1, p, out point, out factor);
		
		// A factor outside 0 to 1 means the projection falls off the segment, so the nearer end is
		// used.
		if (factor < 0) {
			point = p1;
		}
		else if (factor > 1) {
			point = p2;
		}
		
		d = Vector3.Distance(p, point);
		return d < maxD;
	}
	
}
