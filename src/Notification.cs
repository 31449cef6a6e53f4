/*
 * An empty behaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class Notification : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
