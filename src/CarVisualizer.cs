/*
 * Drives the car's visual and audio feedback every frame by swapping the rear light material while
 * braking, painting skidmarks under grounded wheels, emitting tire smoke and starting or stopping
 * the tire sound. Awake finds the wheel controller and the score object. Start links each wheel to
 * its skidmark component under the spawned skidmark object and caches the wheel's local position.
 * Update combines the burnout, braking and drift tests into one flag that gates all of these
 * effects.
 */
using UnityEngine;
using System;

public class CarVisualizer : MonoBehaviour 
{
	[Serializable]
	public class WheelVisuals
	{
		public WheelCollider 		wheel;
		public Vector3				wheelLocalPosition;
		public CarSkidmarks 		skidmarkSript;
		public ParticleEmitter 		smokeEmitter;
		/// <summary>
		/// -1 means there is no current skidmark strip; Update feeds the returned index back in so
		/// the strip continues.
		/// </summary>
		public int          		lastSkidmark = -1;
		public float 				skidSmokeTime;
		public Vector3				skidSmokePos = Vector3.zero;
		public float 				smokeIntensity;

		public bool isReady () { return wheel != null && skidmarkSript != null; }
		public bool hasSmokes () { return smokeEmitter != null; }
	}
	
	public WheelVisuals[]	visuals;
	public float speedThreshold = 0.2f;
	public float skidmarkStrength = 5.0f;

	private CarWheelControl	carController;
	private bool			lastDrawMarks;

	public CarAudio			sounds;
	public ScoreCalculator	scores;

	public Material			rearLightsNormal, rearLightsActive;
	private Renderer 		rearLights;

	void Awake ()
	{
		carController = Utils.FindSceneObject<CarWheelControl>();

		if (scores == null) {
			scores = Utils.FindSceneObject<ScoreCalculator>();
		}
	}
	
	void Start ()
	{
		var skidmarkObjs = GameObject.Find("CarSkidmarks(Clone)");
		foreach (var visual in visuals) {
			if (visual.skidmarkSript == null) {
				var wheelName = visual.wheel.name;
				var skidmark = Utils.FindChild(skidmarkObjs.transform, wheelName);
				if (skidmark != null) {
					visual.skidmarkSript = skidmark.GetComponent<CarSkidmarks>();
				}
			}

			// Stored in car space so Update can turn it back into a world position as the car
			// moves.
			visual.wheelLocalPosition = transform.InverseTransformPoint(visual.wheel.transform.position);
		}
	}

	/// <summary>
	/// Example: with maxSpeed 50 and threshold 0.2, pressing the accelerator below speed 10 counts
	/// as a burnout.
	/// </summary>
	bool isBurnout () { return (carController.accPressed && rigidbody.velocity.magnitude < carController.maxSpeed * speedThreshold); }
	bool isBraking () { return (carController.isDrifting && (carController.brakePressed || carController.handbrakePressed)) || (carController.brakePressed && rigidbody.velocity.magnitude > (carController.maxSpeed * speedThreshold)); }
	/// <summary>
	/// Here speed is compared with speedThreshold directly, not scaled by maxSpeed.
	/// </summary>
	bool isDrifting () { return rigidbody.velocity.magnitude > speedThreshold && carController.isDrifting; }

	
	private void FindRearLights() {
		var renderers = GetComponentsInChildren<Renderer>();
		foreach (var renderer in renderers) {
			// Matches on a prefix of the normal material's name, and the first match wins.
			if (renderer.sharedMaterial.name.StartsWith(rearLightsNormal.name)) {
				rearLights = renderer;
				break;
			}
		}
		
		if (rearLights == null) {
			Debug.LogError("Failed to find rearLights object");
		}
	}
		
	void Update ()
	{
		if (rearLights == null) {
			FindRearLights();
		}

		rearLights.material = (carController.brakePressed || carController.handbrakePressed) ? rearLightsActive : rearLightsNormal;

		var drawMarks = isBurnout() || isBraking() || isDrifting();
		foreach (var visual in visuals) {
			WheelHit GroundHit;
			if (visual.wheel.GetGroundHit (out GroundHit) && visual.isReady()) {
				var intensity = rigidbody.velocity.magnitude / carController.maxSpeed;
				var p = transform.TransformPoint(visual.wheelLocalPosition);
				// Flattens the point to a ground height of zero.
				p.y = 0;
				// Passing -1 when not drawing ends the strip, and the last argument is true only
				// on the frame marks start.
				visual.lastSkidmark = visual.skidmarkSript.PaintSkidmarks (p, intensity, drawMarks ? visual.lastSkidmark : -1, (drawMarks && !lastDrawMarks));
				if (drawMarks && visual.hasSmokes()) {
					UpdateSmokes(visual.smokeEmitter);
				}
			}
		}

		if (drawMarks) {
			sounds.UpdateTiresSound();
		} else {
			sounds.StopTiresSound();
		}

		// Kept so the next frame can tell when marks start.
		lastDrawMarks = drawMarks;
	}
	
	void UpdateSmokes (ParticleEmitter m_skidSmoke)
	{
		m_skidSmoke.Emit ();
	}
}
