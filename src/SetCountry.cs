/*
 * Clicking sets the menu controller's country to the chosen one.
 */
using UnityEngine;

public class SetCountry : MenuButtonBase
{
	public MenuController.Country country;

	void OnClick()
	{
		menuController.SetCountry(country);
	}
}
