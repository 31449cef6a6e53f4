/*
 * Tracks the car's progress along a polyline, where lineIndex names the segment from
 * points[lineIndex-1] to points[lineIndex]. Each frame it compares the car's distance to the
 * current and next segments and advances when the next is closer. It keeps the highest progress
 * offset reached, which drives the line shader's _Offset and colour. After more than a second off
 * course it searches forward for a segment within reach. Enter and exit index pairs mark minigame
 * ranges, and skip points cap the search inside them.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowTheLine : MonoBehaviour
{
	private bool isFollowing;
	
	private float offCourseTime;
	private int currentSkipPoint;
	
	public bool IsInMinigame;
	public bool IsFollowing
	{
		get {return isFollowing;}
	}
	public bool IsFinished
	{
		// The last segment ends at Count-1, so reaching it counts as finished.
		get {return lineIndex >= points.Count - 1;}
	}
	public bool HasMovedForward
	{
		get {return movedForward;}
	}
	public Vector3 FollowingDirection
	{
		// The end point of the current segment.
		get {return points[lineIndex];}
	}
	
	public Renderer line;
	[HideInInspector]
	public List<Vector3> points;
	[HideInInspector]
	public List<float> pointOffsets;
	[HideInInspector]
	public List<int> skipPoints;
	[HideInInspector]
	public List<int> enterPoints;
	[HideInInspector]
	public List<int> exitPoints;
	public Transform followObject;
	public float maxDistance = 3f;
	public float offsetDelta = 5.0f;
	public int offsetTiling = 16;
	
	/// <summary>
	/// Starts at 1 because segment i also reads point i-1.
	/// </summary>
	private int lineIndex = 1;
	private bool movedForward = false;
	private float lastFollowingOffset;
	
	
	public int CurrentPoint () {
		return this.lineIndex;
	}
	
	// Use this for initialization
	void Start () {
		if (this.followObject == null) this.followObject = GameObject.FindWithTag("Car").transform;
		if (this.enterPoints.Count != this.exitPoints.Count) {
			Debug.LogError("Enter and Exit point count doesn't match: " + this.enterPoints.Count + " != " + this.exitPoints.Count);
		}
	}
	
	// Update is called once per frame
	void Update () {
		this.UpdateClosestPoint();
	}
	
	void UpdateClosestPoint () {
		if (this.lineIndex + 1 >= this.points.Count) return;
		
		Vector3 carPos = this.followObject.position;
		
		float currentDistance, nextDistance, currentFactor, tempFactor;
		Vector3 currentPoint, nextPoint;
		
		this.GetMinDistance(this.lineIndex, carPos, out currentDistance, out currentPoint, out currentFactor, false);
		this.GetMinDistance(this.lineIndex + 1, carPos, out nextDistance, out nextPoint, out tempFactor, true);
		
		// Mathf.Lerp clamps the factor, so a car before the segment start gets the start offset.
		float offset = Mathf.Lerp(this.pointOffsets[this.lineIndex - 1], this.pointOffsets[this.lineIndex], currentFactor);
		// Following means within maxDistance and no more than 0.1 behind the best offset. With a
		// best of 20, an offset of 19.95 still follows but has not moved forward.
		this.isFollowing = currentDistance < this.maxDistance && offset >= this.lastFollowingOffset - 0.1f;
		this.movedForward = offset > this.lastFollowingOffset;
		if (this.isFollowing) {
			this.lastFollowingOffset = Mathf.Max(this.lastFollowingOffset, offset);
			
			if (nextDistance < currentDistance) {
				this.lineIndex++;
				this.UpdateMiniGamePoint();
				
				this.UpdateSkipPoints();
			}
			this.offCourseTime = 0;
		}
		else {
			this.offCourseTime += Time.deltaTime;
			// The search repeats each frame until the car follows again, which resets the timer.
			if (this.offCourseTime > 1) {
				this.FindNextPoint();
			}
		}
		
		// Debug
		Debug.DrawLine(carPos, currentPoint, this.isFollowing ? Color.green : Color.red);
		
		// Visible Path
		float mapOffset = this.lastFollowingOffset + this.offsetDelta;
		if (this.offsetTiling > 1) {
			float width = this.line.material.GetFloat("_Width");
			float w = width / this.offsetTiling;
			// Snaps the offset down to steps of width divided by offsetTiling: width 32 and tiling
			// 16 give steps of 2, so 25.3 becomes 24.
			mapOffset = Mathf.Floor(mapOffset / w) * w;
		}
		this.line.material.SetFloat("_Offset", mapOffset);
		
		// Colour runs from red at maxDistance to white at 70% of it. With maxDistance 3, anything
		// at 2.1 or nearer is white and 2.55 is halfway.
		float c = !this.isFollowing ? 0 : Mathf.Clamp01(Mathf.InverseLerp(this.maxDistance, this.maxDistance * 0.7f, currentDistance));
		this.line.material.color = new Color(1.0f, c, c, this.line.material.color.a);
	}
	
	void UpdateMiniGamePoint () {
		this.IsInMinigame = false;
		for (int i = 0; i < this.enterPoints.Count; i++) {
			// Ranges include both ends and pair enter i with exit i, so both lists must have the
			// same length.
			if (this.enterPoints[i] <= this.lineIndex && this.lineIndex <= this.exitPoints[i]) {
				this.IsInMinigame = true;
				break;
			}
		}
	}
	
	void UpdateSkipPoints () {
		if (this.skipPoints == null || this.skipPoints.Count == 0) return;
		
		// Moves past every skip point at or below lineIndex, stopping at the last one; this only
		// works if the list is in ascending order.
		while (this.lineIndex >= this.skipPoints[this.currentSkipPoint] && this.currentSkipPoint < this.skipPoints.Count - 1) {
			this.currentSkipPoint++;
		}
	}
	
	void DrawDebug () {
		Vector3 prevOffset = Vector3.zero;;
		for (int i = 1; i < this.points.Count; i++) {
			Vector3 dir = this.points[i] - this.points[i-1];
			Vector3 currOffset = Vector3.Cross(Vector3.up, dir).normalized * this.maxDistance;
			
			Debug.DrawLine(this.points[i-1] + prevOffset, this.points[i] + currOffset, Color.green);
			Debug.DrawLine(this.points[i-1] - prevOffset, this.points[i] - currOffset, Color.green);
			
			prevOffset = currOffset;
		}
	}
	
	void FindNextPoint () {
		if (this.skipPoints == null || this.skipPoints.Count == 0) return;
		
		Vector3 carPos = this.followObject.position;
		
		int i = this.lineIndex;
		// Inside a minigame the search stops before the current skip point, outside it runs to the
		// last segment. The first segment within maxDistance wins.
		int end = this.IsInMinigame ? this.skipPoints[this.currentSkipPoint] : this.points.Count;
		for (; i < end; i++) {
			float currentDistance;
			Vector3 currentPoint;
			float currentFactor;
			this.GetMinDistance(i, carPos, out currentDistance, out currentPoint, out currentFactor, true);
			if (currentDistance < this.maxDistance) {
				
				this.lineIndex = i;
				this.UpdateMiniGamePoint();
 				
				this.UpdateSkipPoints();
				break;
			}
		}
	}
	
	void FindClosestPoint () {
		Vector3 carPos = this.followObject.position;
		float minCurrentDistance = 100000;
		Vector3 minCurrentPoint = Vector3.zero;
		
		for (int i = 1; i < this.points.Count; i++) {
			float currentDistance;
			Vector3 currentPoint;
			float currentFactor;
			this.GetMinDistance(i, carPos, out currentDistance, out currentPoint, out currentFactor, true);
			if (currentDistance < minCurrentDistance) {
				minCurrentDistance = currentDistance;
				minCurrentPoint = currentPoint;
			}
		}
		Debug.DrawLine(carPos, minCurrentPoint, Color.red);
	}
	
	void GetMinDistance (int i, Vector3 pos, out float d, out Vector3 point, out float factor, bool clampNegativeFactor) {
		Vector3 dir = this.points[i] - this.points[i-1];
		MathUtils.PointOnRay(this.points[i - 1], dir, pos, out point, out factor);
		
		if (factor < 0) {
			// A factor above 1 is always clamped, one below 0 only when asked, and the point snaps
			// to the segment end either way.
			if (clampNegativeFactor) factor = 0.0f;
			point = this.points[i-1];
		}
		else if (factor > 1) {
			factor = 1;
			point = this.points[i];
		}
		
		d = (pos - point).magnitude;
	}
	
	void OnDrawGizmos () {
		if (!Application.isPlaying) return;
		
		for (int i = 1; i < this.points.Count; i++) {
			Debug.DrawLine(this.points[i-1], this.points[i], Color.green);
		}
		
		this.DrawPoints(this.skipPoints, Color.blue, 2.0f);
		this.DrawPoints(this.enterPoints, Color.yellow, 2.0f);
		this.DrawPoints(this.exitPoints, Color.red, 2.0f);
		// The current point is green inside a minigame and red outside.
		Curve.DrawCircle(this.points[this.lineIndex], 4.0f, this.IsInMinigame ? Color.green : Color.red, 4);
	}
	
	void DrawPoints (List<int> pointIndices, Color color, float radius) {
		foreach (int pointIdx in pointIndices) {
			Vector3 p = this.points[pointIdx];
			Curve.DrawCircle(p, radius, color, 16);
		}
	}
}
