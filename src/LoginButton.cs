using UnityEngine;

public class LoginButton : MenuButtonBase
{ 
	public UIInput usernameInput;
	public UIInput emailInput;
	public Page nextPage;
	public Page errorPage;

	void OnClick()
	{
		// Reads the label text, not the input value.
		menuController.Login(usernameInput.label.text, emailInput.label.text, nextPage, errorPage);
	}
}
