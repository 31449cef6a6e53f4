/*
 * Clicking opens the menu controller's get-more-credits flow.
 */
using UnityEngine;

public class GetMoreCreditsButton : MenuButtonBase
{
	void OnClick()
	{
		menuController.GetMoreCredits();
	}
}
