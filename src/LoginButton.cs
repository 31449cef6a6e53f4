/*
 * Passes the typed username and email to the menu controller's login, with the pages for success
 * and error.
 */
using UnityEngine;

public class LoginButton : MenuButtonBase
{ 
	public UIInput usernameInput;
	public UIInput emailInput;
	public Page nextPage;
	public Page errorPage;

	void OnClick()
	{
		menuController.Login(usernameInput.text, emailInput.text, nextPage, errorPage);
	}
}
