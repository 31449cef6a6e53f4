/*
 * Clicking asks the menu controller to refresh its navigation labels.
 */
using UnityEngine;

public class SetLabels : MonoBehaviour
{
	private MenuController menuController;

	// Use this for initialization
	void Awake()
	{
		menuController = Utils.FindSceneObject<MenuController>();
	}

	void OnClick()
	{
		menuController.SetNavigationLabels();
	}
}
