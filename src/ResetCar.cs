using UnityEngine;

/// <summary>
/// On activation restores the selected car and repaints it.
/// </summary>
public class ResetCar : MonoBehaviour
{
	CarCustomization carCustomization;
	MenuController menu;

	void Awake()
	{
		carCustomization = Utils.FindSceneObject<CarCustomization>();
		menu = Utils.FindSceneObject<MenuController>();
	}

	void OnEnable()
	{
		// Walk-around for reset car after bonus track
		carCustomization.ResetCarToSelected();

		// Revert and paint wheels
		menu.UpdateCar();
	}
}
