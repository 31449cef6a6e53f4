/*
 * Resets the menu's init stage on click or when enabled, depending on target.
 */
using UnityEngine;

public class ResetInitStage : MenuButtonBase
{
	public Target target;

	void OnEnable()
	{
		if (target == Target.OnEnable)
		{
			menuController.ResetInitStage();
		}
	}

	void OnClick()
	{
		if (target == Target.OnClick)
		{
			menuController.ResetInitStage();
		}
	}

	public enum Target
	{
		OnClick,
		OnEnable
	}
}
