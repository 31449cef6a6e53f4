/*
 * Turns the object each frame to share the camera's facing and up direction, defaulting to the
 * main camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour 
{
	public Camera	m_Camera;
	
	private void Awake()
	{
		if (m_Camera == null)
		{
			m_Camera = Camera.main;
		}
	}
	
	private void Update()
	{
		transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
					m_Camera.transform.rotation * Vector3.up);
	}
}
