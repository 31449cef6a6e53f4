/*
 * Forwards every UISlider value change on this object to the PowerBar in its children.
 */
using UnityEngine;

public class PowerBarSlider : MonoBehaviour {

	private PowerBar powerBar;

	void Awake() 
	{
		powerBar = GetComponentInChildren<PowerBar>();
		UISlider slider = gameObject.GetComponent<UISlider>();
		slider.onValueChange += OnValueChange;
	}

	private void OnValueChange(float val)
	{
		powerBar.value = val;
	}
}
