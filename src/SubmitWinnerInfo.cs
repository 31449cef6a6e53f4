/*
 * On click, sends the typed username, email, phone and country as winner info through the menu. It
 * passes the success and error pages and a message built from the localized title and text.
 */
using UnityEngine;

public class SubmitWinnerInfo : MonoBehaviour
{
	public UIInput username;
	public UIInput email;
	public UIInput phone;
	public UIInput country;

	public Page nextPage;
	public Page errorPage;

	public string messageTitle;
	public string messageText;

	MenuController menu;

	void Awake()
	{
		menu = Utils.FindSceneObject<MenuController>();
	}

	void OnClick()
	{
		var localizedTitle = LocalizationUtils.Localize(messageTitle);
		var localizedText = LocalizationUtils.Localize(messageText);

		// The message is built before the submit call, with false as its last argument, and passed
		// with the form data.
		var messageObject = menu.NewMessage(localizedTitle, localizedText, false);

		menu.SubmitWinnerInfo(username.text, email.text, phone.text, country.text, nextPage, errorPage,
			messageObject);
	}
}
