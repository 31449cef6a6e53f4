/*
 * Places the main camera beside and behind the car each physics step and aims it two units ahead
 * of the car. Awake detaches the camera and records its height and distance from the car. Update
 * advances the two Blend values, and FixedUpdate reads them and sets their targets. With
 * showDebugCamera set, the camera keeps a fixed pose and both updates do nothing.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    internal float cameraHeight;
    internal float cameraDist;
    public bool showDebugCamera;
    public Vector3 debugPosition = new Vector3(-2.76722f, 0.6311064f, 0.002174377f);
    public Vector3 debugRotation = new Vector3(24.73935f, 90f, 0f);
    
    public bool alignToHorizonOnEditor = true;

    float accelerationXAvg = 0f;
    float lastAcceleration = 0f;
    CarWheelControl car;

    float tDriveToDrift;

    Blend cameraSlide;
    Vector3 cameraTargetPos;
    Blend defaultOffsetFactor;
    
    void Awake()
    {
		if(showDebugCamera)
		{
        	Camera.main.transform.localPosition = debugPosition;
        	Camera.main.transform.rotation = Quaternion.Euler(debugRotation);
		} else {
			// With no parent, the localPosition written in FixedUpdate is a world position.
			Camera.main.transform.parent = null;
	        // The car-minus-camera offset in the car's local axes; the negated y becomes the
	        // camera's height and the full length its distance.
	        Vector3 pos = transform.InverseTransformDirection(transform.position - Camera.main.transform.position);
	        cameraHeight = -pos.y;
	        cameraDist = pos.magnitude;
	       
	        defaultOffsetFactor = new Blend(1f, 0f);
	        cameraSlide = new Blend(0.8f, 0f);
	        car = GetComponent<CarWheelControl>();
		}
    }

    void Update()
    {
		if(showDebugCamera)
			return;
        defaultOffsetFactor.Update();
        cameraSlide.Update();
        
    }
	
    void FixedUpdate()
    {
		if(showDebugCamera)
			return;
        float offset = 0.98f;
        // The least backward share of the camera direction: 0.98 normally, down to 0.7 as
        // cameraSlide.value reaches 1 while drifting.
        offset = Mathf.Lerp(0.98f, 0.7f, cameraSlide.value);

        cameraSlide.target = car.isDrifting ? 1 : 0;
        Vector3 pos = transform.position;
        Vector3 forward = transform.forward;
        Vector3 velocity = rigidbody.velocity;
        // cameraTargetPos holds the previous step's result, so the camera direction changes
        // gradually.
        Vector3 posToTarget = cameraTargetPos - pos;

        posToTarget.y = 0f;
        posToTarget.Normalize();
        float lookAngle = Vector3.Dot(-forward, posToTarget);
        // Keeps the direction within about 78 degrees of straight behind by rebuilding it with a
        // backward part of 0.2 and a side part of 0.98 on the same side.
        if (lookAngle < 0.2f)
        {
            lookAngle = 0.2f;
            posToTarget = -forward * lookAngle + transform.right * Mathf.Sign(Vector3.Dot(transform.right, posToTarget)) * Mathf.Sqrt(1f - lookAngle * lookAngle);
        }
        float vel = Vector3.Dot(velocity, forward);
        // When moving backward faster than 0.1, the direction is blended toward straight behind.
        defaultOffsetFactor.target = vel < -0.1f ? 1 : 0;
        if (defaultOffsetFactor.value != 0)
        {
            Vector3 defaultOffset = -forward;
            posToTarget = Vector3.Lerp(posToTarget, defaultOffset, defaultOffsetFactor.value);
            lookAngle = Vector3.Dot(-forward, posToTarget);
        }
        cameraTargetPos = pos + posToTarget * cameraDist;

        // Example: lookAngle 0.6 gives 0.5, squared 0.25, then Lerp(0.98, 1, 0.25) = 0.985
        // backward and sqrt(1 - 0.985²) ≈ 0.17 sideways.
        float rightOffset = Mathf.Clamp01(Mathf.InverseLerp(0.2f, 1f, lookAngle));

        rightOffset = Mathf.Pow(rightOffset, 2);
        rightOffset = Mathf.Lerp(offset, 1f, rightOffset);
        posToTarget = -forward * rightOffset + transform.right * Mathf.Sign(Vector3.Dot(transform.right, posToTarget)) * Mathf.Sqrt(1f - rightOffset * rightOffset);
        posToTarget *= cameraDist;
        // The height is set after scaling, so only the horizontal part depends on cameraDist.
        posToTarget.y = cameraHeight;

        Debug.DrawRay(pos, posToTarget, Color.black);
        Debug.DrawLine(pos, cameraTargetPos, Color.grey);

        Vector3 frontTarget = pos + transform.forward * 2f;
        Debug.DrawLine(pos + posToTarget, frontTarget, Color.cyan);

        Transform cameraTransform = Camera.main.transform;
        cameraTransform.localPosition = pos + posToTarget;
    
        float accDelta = Input.acceleration.x - lastAcceleration;
        lastAcceleration = Input.acceleration.x;

        // The tilt change per step maps to a smoothing rate from 0.05 (0.03 or less) to 0.3 (0.1
        // or more).
        float accT = Mathf.InverseLerp(0.03f, 0.1f, accDelta);
        accT = Mathf.Lerp(0.05f, 0.3f, Mathf.Clamp01(accT));
        accelerationXAvg = Mathf.Lerp(accelerationXAvg, Mathf.Clamp(Input.acceleration.x, -1f, 1f), accT);

        Vector3 horizon = Vector3.up;

        // World up as the up vector keeps the camera free of roll.
        cameraTransform.LookAt(frontTarget, horizon);
    }
}
