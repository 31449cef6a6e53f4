/*
 * Draws a row of debug IMGUI controls scaled to screen height. The buttons load scenes, cycle
 * camera setups, clear skid marks and toggle prop colliders, and two sliders set steering
 * sensitivity and the car's top speed. ChangeCamera advances a wrapping index into cams and copies
 * that setup's height, distance and field of view into the camera script and the main camera.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TestingGUI : MonoBehaviour 
{
	[Serializable]
	public class CamParams{
		public Vector3 cameraPos;
		public float cameraFOV;
	}

	public List<CamParams> cams;
	public Transform mainCamera;
	public CameraController camScript;
	private CarWheelControl car;

	private int activeCamSetup = -1;

	void Start ()
	{
		car = Utils.FindSceneObject<CarWheelControl>();
		// Set to 1 because ChangeCamera increments first, so the third setup is applied at start.
		activeCamSetup = 1;
		ChangeCamera();
	}

	
	void OnGUI()
	{
		float dist = 10f;
		// Layout is sized for a screen 400 pixels tall; at 800 pixels every size and gap doubles.
		float scale = Screen.height/400f;
		Rect buttonRect = new Rect(dist*scale, dist*scale, 85f*scale, 30f*scale);
		if(GUI.Button(buttonRect, "MENU"))
		{
			Application.LoadLevel("Menu");
		}
		// Each following button sits one gap to the right of the previous one and reuses its size.
		buttonRect = new Rect(buttonRect.x + buttonRect.width + dist*scale, dist*scale, buttonRect.width, buttonRect.height);
		// The label shows the index one-based, e.g. "CAM 3 / 4" for setup index 2.
		if (GUI.Button(buttonRect, "CAM " + (activeCamSetup+1) + " / " + cams.Count))
		{
			ChangeCamera();
		}
		
		buttonRect = new Rect(buttonRect.x + buttonRect.width + dist*scale, dist*scale, buttonRect.width, buttonRect.height);
		if (GUI.Button(buttonRect, "SKID RESET"))
		{
			ResetSkidmarks();
		}
		
		buttonRect = new Rect(buttonRect.x + buttonRect.width + dist*scale, dist*scale, buttonRect.width, buttonRect.height);
		if (GUI.Button(buttonRect, "COLLIDERS"))
		{
			SwitchColliders();
		}
		
		buttonRect = new Rect(buttonRect.x + buttonRect.width + dist*scale, dist*scale, buttonRect.width, buttonRect.height);
		if (GUI.Button(buttonRect, "RESTART"))
		{
			Application.LoadLevel("TestWholeTrack");
		}
		
		
		// The second row starts below the first, two gaps plus one button height from the top.
		buttonRect = new Rect(dist*scale, 2*dist*scale + buttonRect.height, 50f*scale, 30f*scale);
		GUI.Label(buttonRect, "Steering: ");
		buttonRect = new Rect(buttonRect.x + buttonRect.width + dist*scale, 2*dist*scale + buttonRect.height, 120f*scale, 30f*scale);
		//control resolution for car 
		CarWheelControl.steeringSensitivity = GUI.HorizontalSlider(buttonRect, CarWheelControl.steeringSensitivity, 1, 3.2f);
		buttonRect = new Rect(buttonRect.x + buttonRect.width + dist*scale, buttonRect.y, 50f*scale, buttonRect.height);
		GUI.Label(buttonRect, "Speed: ");
		buttonRect = new Rect(buttonRect.x + buttonRect.width + dist*scale, buttonRect.y, 120f*scale, 30f*scale);
		//control resolution for car 
		car.maxSpeed = GUI.HorizontalSlider(buttonRect, car.maxSpeed, 10, 25f);
		
		
	}
	private Rect RectF(float x, float y, float w, float h, float s)
	{
		return new Rect(x*s, Screen.height - y*s, w*s, h*s);
	}
	/// <summary>
	/// Changes the camera according to the parameters in cams array
	/// </summary>
	private void ChangeCamera()
	{
		if (cams == null || cams.Count == 0) {
			Debug.LogError("Cannot change camera: cams object is not initialized properly");
			return;
		}
		activeCamSetup++;
		// Wraps back to the first setup after the last one.
		if(activeCamSetup >= cams.Count)
			activeCamSetup = 0;
		
		camScript.cameraHeight = cams[activeCamSetup].cameraPos.y;
		// Distance is the length of the whole cameraPos vector, so it includes the height part;
		// e.g. (0, 3, 4) gives height 3 and distance 5.
		camScript.cameraDist = cams[activeCamSetup].cameraPos.magnitude;
		
		Camera cam = mainCamera.GetComponent<Camera>();
		cam.fieldOfView = cams[activeCamSetup].cameraFOV;
	}
	
	/// <summary>
	/// Resets the skidmarks on the racetrack
	/// </summary>
	private void ResetSkidmarks()
	{
		GameObject[] skids = GameObject.FindGameObjectsWithTag("SkidCopy");
		foreach(GameObject skid in skids)
		{
			Destroy(skid);	
		}
		
	}
	private void SwitchColliders()
	{
		MeshCollider[] objs = FindObjectsOfType(typeof(MeshCollider)) as MeshCollider[];
		foreach (MeshCollider obj in objs)
		{
			if (obj.gameObject.name == "traffic_cone" || obj.gameObject.name == "barrel")
			{
				// Gravity is set from the old enabled flag before the flag is flipped, so gravity
				// ends up matching the collider's new state.
				obj.gameObject.rigidbody.useGravity = !obj.enabled;
				obj.enabled = !obj.enabled;
			}
		}
	}
}
