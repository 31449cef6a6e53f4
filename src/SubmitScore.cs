/*
 * Handles a finished race once when enabled, unless the mode is Practice. It either submits the
 * score or adds skill points and reloads the tournament highscores.
 */
using UnityEngine;

public class SubmitScore : MonoBehaviour
{
	public RaceResults results;

	private MenuController menu;
	private bool didSubmit;

	void Awake()
	{
		menu = Utils.FindSceneObject<MenuController>();
	}

	void OnEnable()
	{
		if (didSubmit || menu.IsModeSet(MenuController.PlayMode.Practice))
		{
			return;
		}

		if (MenuController.raceResults != null)
		{
			// Even stages, Bonus and Special submit RaceResults.totalPoints. Odd stages, such as
			// stage 1, add the points as skill points instead.
			if (menu.GetTournamentStage() % 2 == 0 ||
				RaceResults.playMode == MenuController.PlayMode.Bonus ||
				RaceResults.playMode == MenuController.PlayMode.Special)
			{
				menu.SubmitScore(RaceResults.totalPoints, null, null);
			}
			else
			{
				menu.AddSkillPoints(RaceResults.totalPoints);
				menu.LoadHighscoresByID(menu.GetTournamentRealID(), null, null);
			}
			// Set only after results exist, so enabling again submits nothing more, while enabling
			// before any results leaves the submission open.
			didSubmit = true;
		}
	}
}
