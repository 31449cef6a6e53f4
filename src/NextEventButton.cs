/*
 * On click, asks the menu controller to show next-event info for the assigned message object.
 */
using UnityEngine;

public class NextEventButton : MenuButtonBase
{
	public GameObject messageObject;

	void OnClick()
	{
		menuController.ShowNextEventInfo(messageObject);
	}
}
