/*
 * On click, unlocks a milestone, grants credits and unlocks the bonus through the menu controller.
 */
using UnityEngine;

public class UnlockAllButton : MenuButtonBase
{
	void OnClick()
	{
		menuController.UnlockMilestone(2);
		menuController.AddCredits(1000000);
		menuController.SetBonusUnlocked(true);
	}

}
