/*
 * Each time it is enabled, locks the button while the tournament is finished and unlocks it
 * otherwise.
 */
using UnityEngine;

public class PlayButtonLocker : MenuButtonBase
{
	void OnEnable()
	{
		ButtonStates bstate = GetComponent<ButtonStates>();
		// Objects without ButtonStates are left alone.
		if (bstate == null)
		{
			return;
		}

		bstate.state = menuController.IsTournamentFinished() ?
			ButtonStates.State.Locked : ButtonStates.State.Normal;
	}
}
