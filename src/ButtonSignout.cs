/*
 * Clicking resets the signed-in user's data through the menu controller.
 */
using UnityEngine;

public class ButtonSignout : MenuButtonBase
{
	ServerController server;

	void Awake()
	{
		server = Utils.FindSceneObject<ServerController>();
	}

	void OnClick()
	{
		menuController.SignOutDataReset();
	}
}
