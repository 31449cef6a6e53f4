/*
 * Overwrites a TournamentData with fixed test values. The first two calls build a bonus-stage case
 * that also sets the user ID and skill points. Every later call builds a second case with an empty
 * country.
 */
using UnityEngine;

public class TestServer 
{
	/// <summary>
	/// Static, so the count persists across calls for the rest of the run.
	/// </summary>
	static int requestIndex = 0;

	public static void UpdateData(TournamentData data)
	{
		MenuController menu = Utils.FindSceneObject<MenuController>();

		//bonus tournament test
		if (requestIndex < 2)
		{
			PlayerConfig.instance.SetUserID("252");

			data.id = 1;
			data.stageId = 1231;
			data.stage = 2;
			data.stageStr = "CountryFinal";
			data.country = "KSA";
			data.timeTillEnd = data.bonusTimeTillEnd = 5000;
			data.playersToQualify = 30;

			menu.SetSkillPoints(5000);
		}

		//normal tournament test
		else
		{
			data.id = 1;
			data.stageId = 1237;
			data.stage = 4;
			data.stageStr = "RegionFinal";
			data.country = string.Empty;
			data.timeTillEnd = data.bonusTimeTillEnd = 5000;
			data.playersToQualify = 2;
		}

		requestIndex++;
	}
}
