/*
 * Fetches the player's tournament info in a coroutine started by ServerController.LoadTournament,
 * parses the JSON reply into TournamentData and hands it to the menu. Each early exit cancels the
 * request through ServerController, freeing its action slot. A fully parsed reply ends the request
 * with FinalizeTournamentAction, which may chain a high-score request for the previous tournament.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TournamentWebService : BaseWebService
{
	private const string TournamentInfoUrl = "http://tournament-game.example/ServerScripts/TournamentInfo.php";
	public static GameObject TournamentController = null;

	#region Tournament
	//-----------------------------

	public static IEnumerator GetTournamentInfo(string UserId, bool getOldTournamentData)
	{
		return GetTournamentInfo(TournamentInfoUrl, UserId, getOldTournamentData);
	}

	private static IEnumerator GetTournamentInfo(string url, string UserId, bool getOldTournamentData)
	{
		MenuController menuController = Utils.FindSceneObject<MenuController>();
		ServerController server = Utils.FindSceneObject<ServerController>();

		// An empty user ID cancels before any request is sent.
		if (string.IsNullOrEmpty(UserId))
		{
			server.FinalizeCancelled();
			Debug.Log("tournament info error: USER ID IS EMPTY!!");
			yield break;
		}

		// For example, user ID 252 appends ?UserId=252 followed by kVersionParam from the base
		// class.
		url = url + "?UserId=" + UserId + kVersionParam;

		Debug.Log(url);

		WWW request = new WWW(url);

		yield return request;

		// A transport error cancels the request, so the loading page shows its error state.
		if (request.error != null)
		{
			server.FinalizeCancelled();
			Debug.Log("tournament info error: " + request.error);
			yield break;
		}

		Debug.Log(request.text);

		// A body that is not a JSON object, or lacks one of the IDs, fails to parse below.
		Dictionary<string, object> dict = Prime31.Json.decode(request.text) as Dictionary<string, object> ?? new Dictionary<string, object>();

		// playerPos and numInContest are never read from the reply, so the data always carries -1
		// for both.
		int id = 0, stageId = 0, bonusId = 0, playersToQualify = 0, playerPos = -1, numInContest = -1;

		bool goodId = dict.ContainsKey("TournamentRepresentId") && int.TryParse(dict["TournamentRepresentId"].ToString(), out id);
		bool goodStageID = dict.ContainsKey("TournamentId") && int.TryParse(dict["TournamentId"].ToString(), out stageId);
		bool goodBonusId = dict.ContainsKey("BonusTournamentId") && int.TryParse(dict["BonusTournamentId"].ToString(), out bonusId);
		bool goodPlayersCount = dict.ContainsKey("PlayersToPassTournament") && int.TryParse(dict["PlayersToPassTournament"].ToString(), out playersToQualify);

		// Any missing or non-integer ID replaces the loading-page text with the waiting-results
		// message, then cancels the request.
		if (!goodId || !goodStageID || !goodBonusId || !goodPlayersCount)
		{
			menuController.SetLoadingPage(LocalizationUtils.Localize("MsgWaitingResults"), LocalizationUtils.Localize("MsgWaitingResultsText"));
			server.FinalizeCancelled();
			yield break;
		}

		//create the tournament data
		TournamentData data = new TournamentData();

		data.id = id;
		data.stageId = stageId;
		// Only the type RegionFinal maps to stage 4; any other type string gives 2.
		data.stage = ((string)dict["TournamentType"] == "RegionFinal") ? 4 : 2;
		data.stageStr = (string)dict["TournamentType"];
		data.country = (string)dict["TournamentCountry"];
		data.bonusId = bonusId;
		// A bonus counts as unlocked for any positive bonus ID.
		data.bonusUnlocked = data.bonusId > 0;
		// An end time that does not parse as a number becomes -1; the bonus end time below is
		// handled the same way.
		if (!float.TryParse((string)dict["TournamentEndDate"], out data.timeTillEnd))
			data.timeTillEnd = -1;
		if (!float.TryParse((string)dict["BonusTournamentEndDate"], out data.bonusTimeTillEnd))
			data.bonusTimeTillEnd = -1;
		data.playersToQualify = playersToQualify;
		data.numInContest = numInContest;
		data.playerPos = playerPos;
		data.responseText = request.text;

		int prevTournamentID;
		bool showSponsor;
		bool showFinalStandings;

		menuController.SetTournamentData(data, out prevTournamentID, out showSponsor, out showFinalStandings);
		// Sponsor and final-standings follow-ups happen only when the caller asked for old
		// tournament data; FinalizeScoreSetAction passes false.
		server.FinalizeTournamentAction(prevTournamentID, showSponsor && getOldTournamentData, showFinalStandings && getOldTournamentData);
	}

	#endregion
}
