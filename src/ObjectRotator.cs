/*
 * Turns a target about its vertical axis and raises or lowers a camera, either by touch drag or by
 * slow auto-rotation, only while at least one listed page is active. Update moves the target angle
 * and height from input, and FixedUpdate eases the current values toward them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectRotator : MonoBehaviour 
{
	public Transform target;
	public Transform targetCamera;
	public List<GameObject> rotationPages;
	private float speedX = 100;		//camera rotation speed X
	private float speedY = 2;		//camera rotation speed Y
	private const float kConstRotationSpeed = -3;	//car autorotation speed
	private bool rotating = false;	//drag flag: true == dragging
	private Vector3 mouseLast = Vector3.zero; //mouse position for calculating delta
	private Vector3 mouseDelta = Vector3.zero; //mouse delta
	private Vector3 cameraLookAt;
	private float targetAngle; // drag rotation target angle
	private float currentAngle; // drag rotation current angle
	private float targetHeight;
	private float currentHeight; 
	private float heightMin = 0.5f;
	private float heightMax = 4f;

	// Use this for initialization
	void Start () 
	{
		targetAngle = currentAngle = target.eulerAngles.y;
		targetHeight = currentHeight = targetCamera.position.y;
		float cameraDistance = (target.position - targetCamera.position).magnitude;
		// The look-at point is fixed at start, at the target's distance along the camera's first
		// forward, so the camera keeps aiming there as its height changes.
		cameraLookAt = targetCamera.position + targetCamera.forward*cameraDistance;

		UICamera.fallThrough = gameObject;
	}
	
	void Update () 
	{
		if (target == null || !DoRotation())
			return;

		if (rotating)
		{
			mouseDelta = GUIUtils.TouchPosition() - mouseLast;
			mouseLast = GUIUtils.TouchPosition();
			// Drag is scaled by screen height: a horizontal drag as long as the screen is tall
			// turns the target 100 degrees, and a full-height vertical drag moves the camera 2
			// units, clamped to 0.5 to 4.
			targetAngle += -mouseDelta.x / Screen.height * speedX ;
			targetHeight += -mouseDelta.y / Screen.height * speedY;
			targetHeight = Mathf.Clamp(targetHeight, heightMin, heightMax);
		}
		else
		{
			targetAngle += Time.deltaTime * kConstRotationSpeed;
		}
	}

	void FixedUpdate()
	{
		if(target == null)
			return;
		
		//data
		float lerpspeed = 0.1f;
		
		// Each fixed step covers a tenth of the remaining gap, e.g. 0 toward 30 gives 3, then 5.7.
		currentAngle = Mathf.Lerp(currentAngle, targetAngle, lerpspeed);
		target.transform.eulerAngles = new Vector3(0, currentAngle, 0);
		
		currentHeight = Mathf.Lerp(currentHeight, targetHeight, lerpspeed);
		Vector3 tmpVec = targetCamera.position;
		tmpVec.y = currentHeight;
		targetCamera.position = tmpVec;
		targetCamera.LookAt(cameraLookAt);
	}

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			mouseLast = GUIUtils.TouchPosition();
		}
		rotating = isPressed;
	}
	private bool DoRotation()
	{
		if (rotationPages == null)
			return false;
		foreach (GameObject page in rotationPages)
		{
			if (page.activeSelf)
			{
				return true;
			}
		}
		return false;
	}
}
