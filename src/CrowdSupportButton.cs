/*
 * Posts the typed text to Facebook through the menu controller. It passes the success and error
 * pages and a message built from the localized title and text.
 */
using UnityEngine;
using Prime31;

public class CrowdSupportButton : MenuButtonBase
{
	public UIInput inputText;
	public Page nextPage;
	public Page errorPage;

	public string messageTitle;
	public string messageText;

	void OnClick()
	{
		PostMessage();
	}

	public void PostMessage()
	{
		var localizedTitle = LocalizationUtils.Localize(messageTitle);
		var localizedText = LocalizationUtils.Localize(messageText);

		Prime31.Utils.logObject("postMessage clicked with text: " + inputText.text);
		// The success message is created before the post and handed to the post call, with false
		// as its last argument.
		var successMessage = menuController.NewMessage(localizedTitle, localizedText, false);

		menuController.PostFacebookMessage(inputText.text, nextPage, errorPage, successMessage);
	}
}
