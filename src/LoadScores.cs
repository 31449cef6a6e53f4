/*
 * Loads highscores into the given success or error page, either on click or each time the object
 * is enabled, depending on target.
 */
using UnityEngine;

public class LoadScores : MenuButtonBase
{
	public Target target;
	public Page nextPage;
	public Page errorPage;
	public StateController.DisplayCondition whenToDisplay;

	StateController stateController;

	void Awake()
	{
		stateController = Utils.FindSceneObject<StateController>();
	}

	void OnClick()
	{
		if (target == Target.OnClick)
		{
			StartAction();
		}
	}

	void OnEnable()
	{
		if (target == Target.OnEnable)
		{
			StartAction();
		}
	}

	void StartAction()
	{
		// When the state controller rejects the display condition, nothing loads and no page
		// changes.
		if (!stateController.ShouldDisplayPage(whenToDisplay))
		{
			return;
		}

		menuController.LoadHighscores(nextPage, errorPage);
	}

	public enum Target
	{
		OnClick,
		OnEnable
	}
}
