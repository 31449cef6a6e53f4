/*
 * Clicking selects the current car through the car customization object.
 */
using UnityEngine;

public class SetCar : MonoBehaviour
{
	CarCustomization carCustomization;

	void Awake()
	{
		carCustomization = Utils.FindSceneObject<CarCustomization>();
	}

	void OnClick()
	{
		carCustomization.SelectCar();
	}
}
