/*
 * Each time it is enabled, unlocks the button when the player is within the given top share, and
 * locks it otherwise.
 */
using UnityEngine;

public class SetTopPlayerButton : MenuButtonBase
{
	public ButtonStates button;
	public float percents = 1f;

	private void OnEnable()
	{
		button.state = menuController.IsInTop(percents) ? ButtonStates.State.Normal : ButtonStates.State.Locked;
	}
}
