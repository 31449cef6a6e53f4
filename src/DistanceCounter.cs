/*
 * Each frame finds the nearest obstacle to any of the car's corner objects and hands the closest
 * point and corner to a DistanceIndicator. It checks objects tagged as hit or pillar objects
 * first, then every DistanceToCurve in the scene. Awake gathers the obstacles and the
 * ScoreCalculator. Start clones the indicator prefab and needs a non-empty corners list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DistanceCounter : MonoBehaviour
{
 	public float nearestDistance = float.PositiveInfinity;
	private Vector3 nearestPoint = Vector3.zero;
	private GameObject nearestCorner;
	private List<GameObject> hitObjects;
 	private DistanceToCurve[] curveObjects;
 	private ScoreCalculator scores;
	
	public List<GameObject> corners;
	
	public DistanceIndicator distanceIndicator;
	
	private string hitObjectTag = "HitObject";
	private string pillarObjectTag = "PillarObject";
	
	public bool ActiveCornerFront () {
		return this.nearestCorner.name.StartsWith("CornerF");
	}
	
	// Use this for initialization
	void Awake () {
		this.hitObjects = new List<GameObject>();
		
		GameObject[] hitObjectsArray = GameObject.FindGameObjectsWithTag(hitObjectTag);
		GameObject[] pillarObjectsArray = GameObject.FindGameObjectsWithTag(pillarObjectTag);
		this.hitObjects.AddRange(hitObjectsArray);
		this.hitObjects.AddRange(pillarObjectsArray);
		
		this.curveObjects = FindSceneObjectsOfType(typeof(DistanceToCurve)) as DistanceToCurve[];
		
		this.scores = Utils.FindSceneObject<ScoreCalculator>();
	}
	
	void Start () {
		this.distanceIndicator = Instantiate(this.distanceIndicator) as DistanceIndicator;
		this.nearestCorner = this.corners[0];
	}
	
	// Update is called once per frame
	void Update () {
		this.nearestDistance = float.PositiveInfinity;
		// Both searches share the ref values, so a curve replaces the object result only when
		// strictly closer. If nothing lies within 6 units, nearestCorner and nearestPoint keep
		// last frame's values while nearestDistance stays infinite.
		this.DistToCollision(this.hitObjects, ref this.nearestCorner, ref this.nearestDistance, ref this.nearestPoint);
		this.DistanceToCurves(ref this.nearestCorner, ref this.nearestDistance, ref this.nearestPoint);
		
		this.distanceIndicator.SetPosition(this.nearestPoint, this.nearestCorner.transform.position, this.scores.clippingCoeff, !this.scores.IsCalculatingPoints());
	}
	
	// Calculates distance to the collission
	void DistToCollision (List<GameObject> collisionObjs, ref GameObject corner, ref float distance, ref Vector3 nearestPos) {
		float sqrD = distance * distance;
		foreach (GameObject obj in collisionObjs) {
			Vector3 objPos = obj.transform.position;
			foreach (GameObject cornerObj in corners) {
				Vector3 cornerPos = cornerObj.transform.position;
				// Copying the corner's height onto the object makes the test horizontal. 36 is 6
				// squared, so only objects within 6 units count.
				objPos.y = cornerPos.y;
				
				Vector3 diff = cornerPos - objPos;
				float sqrMagnitude = diff.sqrMagnitude;
				
				if (sqrMagnitude < sqrD && sqrMagnitude < 36f) {
					sqrD = sqrMagnitude;
					
					corner = cornerObj;
					// The point sits 0.5 from the object's centre toward the corner, and the
					// distance drops by the same 0.5: an object 2 units away gives 1.5.
					nearestPos = objPos + diff.normalized * 0.5f;
					distance = Mathf.Sqrt(sqrD) - 0.5f;
				}
			}
		}
	}
	
	// Calculates distance to a curve
	void DistanceToCurves (ref GameObject corner, ref float distance, ref Vector3 nearestPos) {
		foreach (GameObject cornerObj in corners) {
			Vector3 cornerPos = cornerObj.transform.position;
			foreach (DistanceToCurve curveObj in curveObjects) {
				float d;
				Vector3 p;
				if (curveObj.GetDistance(cornerPos, 6f, out d, out p) && d < distance) {
					distance = d;
					nearestPos = p;
					corner = cornerObj;
				}
			}
		}
	}
	
	public void SetScoreFactor (float scoreFactor) {
		this.scores.globalCoeff = scoreFactor;
	}
}
