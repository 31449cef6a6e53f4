/*
 * Refreshes tournament data, on click or when enabled depending on target, and only once the menu
 * reports it is ready. A logged-in player sends the language; otherwise the connection is checked.
 * Both calls get the next and error pages.
 */
using UnityEngine;

public class UpdateTournamentData : MonoBehaviour
{
	public enum Target
	{
		OnClick,
		OnEnable
	}

	MenuController menu;
	StateController stateController;

	public Target target;
	public StateController.DisplayCondition whenToDisplay;
	public bool useParentNextPage;
	public Page nextPage; 
	public Page errorPage;
    public bool switchErrorWhenDontDisplay;

	void Awake()
	{
		menu = Utils.FindSceneObject<MenuController>();
		stateController = Utils.FindSceneObject<StateController>();
	}

	void OnClick()
	{
		if (target == Target.OnClick && menu.IsReady())
		{
			StartAction();
		}
	}

	void OnEnable()
	{
		if (target == Target.OnEnable && menu.IsReady())
		{
			StartAction();
		}
	}

	void StartAction()
	{
		if (!stateController.ShouldDisplayPage(whenToDisplay))
		{
			// Going to the error page when the condition fails is optional; otherwise nothing
			// happens.
			if (switchErrorWhenDontDisplay)
			{
				menu.SwitchPage(errorPage);
			}
			return;
		}

		if (useParentNextPage)
		{
			// Overwrites the nextPage field with the parent page's defaultNext, so the change
			// lasts for later calls; a parent with no Page keeps the inspector value.
			Page parentPage = transform.parent.GetComponent<Page>();
			if (parentPage != null)
			{
				nextPage = parentPage.defaultNext;
			}
		}

		if (menu.GetLoginStatus())
		{
			menu.SendLanguage(nextPage, errorPage);
		}
		else
		{
			menu.CheckConnection(nextPage, errorPage);
		}
	}
}
