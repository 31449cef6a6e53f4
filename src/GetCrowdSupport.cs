/*
 * On click, collects crowd support points for the message in Bonus, Career or Special mode when a
 * Facebook post ID exists; otherwise it only adds the message.
 */
using UnityEngine;

public class GetCrowdSupport : MenuButtonBase
{
	public GameObject messageObject;

	void OnClick()
	{
		// A shown tournament-end message ends the click here.
		if (menuController.ShowTournamentEndMessage())
		{
			return;
		}

		if ((menuController.GetPlayMode() == MenuController.PlayMode.Bonus
			|| menuController.GetPlayMode() == MenuController.PlayMode.Career
			|| menuController.GetPlayMode() == MenuController.PlayMode.Special)
			&& menuController.GetFacebookPostID().Length > 0)
		{
			menuController.GetCrowdSupportPoints(messageObject);
		}
		else
		{
			menuController.AddExtraMessage(messageObject);
		}
	}
}
