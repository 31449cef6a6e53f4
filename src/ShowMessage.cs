/*
 * On click, adds a message to the menu when the display condition allows it, building the message
 * from title and text if none is assigned.
 */
using UnityEngine;

public class ShowMessage : MenuButtonBase
{
	StateController stateController;
	public GameObject messageObject;
	public StateController.DisplayCondition whenToDisplay;

	public string title = string.Empty;
	public string text = string.Empty;

	void Awake()
	{
		stateController = Utils.FindSceneObject<StateController>();
	}

	void OnClick()
	{
		if (!stateController.ShouldDisplayPage(whenToDisplay))
		{
			return;
		}

		if (messageObject == null)
		{
			// The built message is stored in the field, so later clicks reuse it.
			messageObject = menuController.NewMessage(title, text, false);
		}

		menuController.AddExtraMessage(messageObject);
	}
}
