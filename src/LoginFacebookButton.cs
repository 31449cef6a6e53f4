/*
 * Clicking starts a Facebook login, with the pages for success and error.
 */
using UnityEngine;

public class LoginFacebookButton : MenuButtonBase
{
	public Page nextPage;
	public Page errorPage;

	void OnClick()
	{
		menuController.LoginFB(nextPage, errorPage);
	}
}
