/*
 * Switches to the next page on click when the display condition holds. Otherwise it switches to
 * the cancel page if one is set, and stays on the current page if not.
 */
using UnityEngine;

public class SwitchPage : MonoBehaviour
{
	StateController stateController;
	public Page nextPage;
	public StateController.DisplayCondition whenToDisplay;
	public Page cancelPage;

	void Awake()
	{
		stateController = Utils.FindSceneObject<StateController>();
	}

	public void OnClick()
	{
		if (!stateController.ShouldDisplayPage(whenToDisplay))
		{
			if (cancelPage != null)
			{
				stateController.SwitchNextPage(cancelPage);
			}
			return;
		}

		stateController.SwitchNextPage(nextPage);
	}
}
