/*
 * Sets the menu controller's play mode on click or when enabled, depending on target.
 */
using UnityEngine;

public class SetPlayMode : MonoBehaviour
{
	public enum Target
	{
		OnClick,
		OnEnable
	}

	public Target target;
	public MenuController.PlayMode mode;
	private MenuController menuController;

	// Use this for initialization
	void Awake()
	{
		menuController = Utils.FindSceneObject<MenuController>();
	}

	void OnClick()
	{
		if (target == Target.OnClick)
		{
			menuController.SetPlayMode(mode);
		}
	}

	void OnEnable()
	{
		// When enabled, it sets the mode only while RaceResults has no play mode, so a mode kept
		// from a race is not replaced.
		if (target == Target.OnEnable && RaceResults.playMode == MenuController.PlayMode.None)
		{
			menuController.SetPlayMode(mode);
		}
	}

	void Update()
	{
	}
}
