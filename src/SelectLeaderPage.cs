/*
 * Moves the menu's leaderboard page forward or back on click, then rebuilds the leader entries for
 * the page now current.
 */
using UnityEngine;

public class SelectLeaderPage : MonoBehaviour
{
	public enum Direction
	{
		Next,
		Previous
	}

	MenuController menu;

	public GenerateLeaders leaders;
	public Direction direction;

	void Awake()
	{
		menu = Utils.FindSceneObject<MenuController>();
	}

	void OnClick()
	{
		if (direction == Direction.Next)
		{
			menu.NextLeaderPage();
		}
		else if (direction == Direction.Previous)
		{
			menu.PrevLeaderPage();
		}
		// Reads the page after the move, so the entries match the new page.
		leaders.GenerateInfo(menu.GetCurrentLeadersPage());
	}
}
