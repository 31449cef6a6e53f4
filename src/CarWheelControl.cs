using UnityEngine;

/// <summary>
/// Drives the car: on-screen pedals (throttle at the bottom right, handbrake left of it, brake at
/// the bottom left) and tilt steering. The physics here moves the Rigidbody itself: throttle,
/// brakes and drag change the speed, steering turns the car, and grip turns the velocity toward
/// where the car points. With the handbrake, or on the throttle while already sliding, the grip
/// is low, so the car slides sideways: that is a drift, measured by its slip angle.
/// </summary>
public class CarWheelControl : MonoBehaviour
{
	/// <summary>
	/// Steering gain: tilt (Input.acceleration.x) times this gives the steering, full at 1.
	/// </summary>
	public static float steeringSensitivity = 2f;

	public WheelCollider rearLeft, rearRight;

	/// <summary>
	/// Top speed in m/s.
	/// </summary>
	public float maxSpeed = 20f;
	public float acceleration = 6f;
	public float brakeDeceleration = 14f;
	public float handbrakeDeceleration = 3f;
	public float drag = 1f;
	public float maxReverseSpeed = 3f;
	/// <summary>
	/// Degrees per second at full steering, reached from 5 m/s up.
	/// </summary>
	public float turnRate = 90f;
	public float handbrakeTurnFactor = 1.5f;
	/// <summary>
	/// How fast (1/s) the velocity turns toward the car's heading: normal, on the handbrake, and on
	/// the throttle while drifting.
	/// </summary>
	public float grip = 8f;
	public float handbrakeGrip = 1.2f;
	public float powerSlideGrip = 3f;
	/// <summary>
	/// A drift starts above driftStartAngle degrees of slip and ends below driftEndAngle, at
	/// minDriftSpeed m/s or faster.
	/// </summary>
	public float driftStartAngle = 12f;
	public float driftEndAngle = 6f;
	public float minDriftSpeed = 4f;
	public float driftAngleMaxDelta = 60f;

	/// <summary>
	/// Collision penalties: points taken from the running drift (ScoreCalculator).
	/// </summary>
	public int conePenalty = 300;
	public int barrelPenalty = 600;
	public int wallPenalty = 1000;
	/// <summary>
	/// Share of the speed kept after hitting something.
	/// </summary>
	public float hitSpeedFactor = 0.8f;

	public bool accPressed;
	public bool brakePressed;
	public bool handbrakePressed;
	public bool isDrifting;
	/// <summary>
	/// The signed slip angle in degrees: from the car's heading to its motion.
	/// </summary>
	public float driftInitAngle;
	public bool raceFinished;

	private InGameUIController inGameUI;
	private ScoreCalculator scores;
	private CarAudio carAudio;

	void Start()
	{
		inGameUI = Utils.FindSceneObject<InGameUIController>();
		scores = Utils.FindSceneObject<ScoreCalculator>();
		carAudio = Utils.FindSceneObject<CarAudio>();
	}

	Rect ThrottleRect()
	{
		return new Rect(Screen.width * 0.8f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.4f);
	}

	Rect HandbrakeRect()
	{
		return new Rect(Screen.width * 0.6f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.4f);
	}

	Rect BrakeRect()
	{
		return new Rect(0f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.4f);
	}

	bool CanControl()
	{
		return !raceFinished && inGameUI.CanDrive();
	}

	void Update()
	{
		bool control = CanControl();
		accPressed = control && GUIMisc.HasFinger(ThrottleRect());
		brakePressed = control && GUIMisc.HasFinger(BrakeRect());
		handbrakePressed = control && GUIMisc.HasFinger(HandbrakeRect());
	}

	void FixedUpdate()
	{
		float dt = Time.deltaTime;
		Vector3 v = rigidbody.velocity;
		v.y = 0f;
		float speed = v.magnitude;
		float yaw = transform.eulerAngles.y;
		Vector3 forward = Heading(yaw);
		float forwardSpeed = Vector3.Dot(v, forward);

		// Steering turns the car, not its motion; a standing car does not turn.
		float steer = CanControl() ? Mathf.Clamp(Input.acceleration.x * steeringSensitivity, -1f, 1f) : 0f;
		float turn = steer * turnRate * Mathf.Clamp01(speed / 5f) * (forwardSpeed < 0f ? -1f : 1f);
		if (handbrakePressed)
		{
			turn *= handbrakeTurnFactor;
		}
		yaw += turn * dt;
		transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		forward = Heading(yaw);

		// Speed: throttle, brakes (reversing from a stop), drag; after the finish the car brakes.
		bool backward = forwardSpeed < -0.01f || (brakePressed && !accPressed && speed < 0.5f);
		if (accPressed)
		{
			speed += (backward ? -brakeDeceleration : acceleration) * dt;
		}
		else if (brakePressed)
		{
			speed = backward ? Mathf.Min(speed + acceleration * dt, maxReverseSpeed) : speed - brakeDeceleration * dt;
		}
		else
		{
			speed -= (handbrakePressed ? handbrakeDeceleration : raceFinished ? brakeDeceleration * 0.5f : drag) * dt;
		}
		speed = Mathf.Clamp(speed, 0f, maxSpeed);

		// Going forward, the motion is the heading turned by the slip angle, which the grip
		// takes back toward zero.
		float slip = 0f;
		if (v.sqrMagnitude > 0.01f && !backward)
		{
			slip = Mathf.Repeat(Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg - yaw + 180f, 360f) - 180f;
			float g = handbrakePressed ? handbrakeGrip : (isDrifting && accPressed ? powerSlideGrip : grip);
			slip = Mathf.Clamp(slip * Mathf.Exp(-g * dt), -driftAngleMaxDelta, driftAngleMaxDelta);
		}
		Vector3 dir = backward ? -forward : Heading(yaw + slip);
		rigidbody.velocity = dir * speed;

		driftInitAngle = slip;
		isDrifting = speed > minDriftSpeed && Mathf.Abs(slip) > (isDrifting ? driftEndAngle : driftStartAngle);
	}

	static Vector3 Heading(float yaw)
	{
		return new Vector3(Mathf.Sin(yaw * Mathf.Deg2Rad), 0f, Mathf.Cos(yaw * Mathf.Deg2Rad));
	}

	/// <summary>
	/// Hitting a cone or barrel (tagged HitObject) or anything else solid costs points from the
	/// running drift, plays its sound and slows the car.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		GameObject other = collision.gameObject;
		bool hitObject = other.tag == "HitObject";
		bool cone = hitObject && other.name.Contains("cone");
		int penalty = cone ? conePenalty : (hitObject ? barrelPenalty : wallPenalty);
		AudioClip sound = cone ? carAudio.coneHitSound : (hitObject ? carAudio.barrelHitSound : carAudio.wallHitSound);

		if (scores.IsCalculatingPoints())
		{
			carAudio.PlayOneShot(carAudio.booSound);
		}
		scores.AddCollisionPenaltyPoints(penalty, other.transform.position);
		carAudio.PlayOneShot(sound);
		rigidbody.velocity = rigidbody.velocity * hitSpeedFactor;
	}

	/// <summary>
	/// Ends player control; the car brakes to a stop.
	/// </summary>
	public void FinishRace()
	{
		raceFinished = true;
		accPressed = brakePressed = handbrakePressed = false;
	}
}
