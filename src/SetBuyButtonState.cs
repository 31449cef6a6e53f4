/*
 * Clicking locks the button when the credits are below the car price, and unlocks it otherwise.
 */
using UnityEngine;

public class SetBuyButtonState : MenuButtonBase
{
	public ButtonStates button;

	void OnClick()
	{
		CheckCredits();
	}

	void CheckCredits()
	{
		// With no button assigned, the click does nothing.
		if (button == null)
		{
			return;
		}

		if (menuController.GetCredits() < menuController.GetCarPrice())
			button.state = ButtonStates.State.Locked;
		else
			button.state = ButtonStates.State.Normal;
	}
}
