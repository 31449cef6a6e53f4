/*
 * Removes this object's TweenTransform component while keeping the object.
 */
using UnityEngine;

public class MainMenuButton : MonoBehaviour 
{
	void DestroySelf()
	{
		Destroy(gameObject.GetComponent<TweenTransform>());
	}
}
