/*
 * Destroys its own GameObject as soon as it wakes.
 */
using UnityEngine;

public class Startup : MonoBehaviour {

	void Awake()
	{
		Destroy(gameObject);
	}
}
