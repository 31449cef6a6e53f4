/*
 * Gives the object a random yaw once at start, then removes this component.
 */
using UnityEngine;

public class RandomizeRotation : MonoBehaviour {

	void Start () 
	{
		transform.localEulerAngles = new Vector3(0, Random.value * 360f, 0);
		Destroy(this);
	}
}
