/*
 * Clears the menu's showStandings flag on click or when enabled, depending on target.
 */
using UnityEngine;

public class SetShowStandings : MonoBehaviour
{
	public enum Target
	{
		OnClick,
		OnEnable
	}

	public Target target;

	private MenuController menu;

	void Awake()
	{
		menu = Utils.FindSceneObject<MenuController>();
	}

	void OnClick()
	{
		if (target == Target.OnClick)
		{
			menu.showStandings = false;
		}
	}

	void OnEnable()
	{
		if (target == Target.OnEnable)
		{
			menu.showStandings = false;
		}
	}
}
