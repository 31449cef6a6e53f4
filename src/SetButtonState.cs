/*
 * Sets a button's state on click or when enabled, depending on target. It uses either the login
 * status or a fixed state from the inspector.
 */
using UnityEngine;

public class SetButtonState : MenuButtonBase
{
	public enum Target
	{
		OnClick,
		OnEnable
	}

	public ButtonStates button;
	public Target target;
	public bool useMenuState;
	//if useMenuState false then use this state 
	public ButtonStates.State targetState;
	
	public void OnEnable()
	{
		if (target == Target.OnEnable)
		{
			StartAction();
		}
	}

	public void OnClick()
	{
		if (target == Target.OnClick)
		{
			StartAction();
		}
	}

	void StartAction()
	{
		if (useMenuState)
		{
			// Logged in gives Normal and logged out gives Locked.
			button.state = menuController.GetLoginStatus() ? ButtonStates.State.Normal : ButtonStates.State.Locked;
		}
		else {
			button.state = targetState;
		}
	}
}
