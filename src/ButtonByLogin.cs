/*
 * Sets the attached button to Normal at start when the menu controller has a non-empty user ID,
 * and to Locked otherwise.
 */
using UnityEngine;

public class ButtonByLogin : MenuButtonBase
{
	// Use this for initialization
	void Start()
	{
		ButtonStates bstate = GetComponent<ButtonStates>();
		if (menuController.GetUserID().Length > 0)
		{
			bstate.state = ButtonStates.State.Normal;
		}
		else
		{
			bstate.state = ButtonStates.State.Locked;
		}
	}
}
