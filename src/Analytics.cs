/*
 * Static helpers that open and close an analytics session and send named events to FlurryAndroid,
 * each carrying a dictionary of string parameters; every event sent here is logged as untimed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Analytics
{
	public static void StartSession()
	{
		FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", false, false);
	}

	public static void EndSession()
	{
		FlurryAndroid.onEndSession();
	}

	/// <summary>
	/// Single funnel for every event in this class; isTimed is passed straight through, and each
	/// caller here passes false.
	/// </summary>
	static void logEventWithParameters (string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		FlurryAndroid.logEvent(eventName, parameters, isTimed);
	}

	public static void PlayMode(string playMode)
	{
		string eventName = "ModeSelect";

		Dictionary<string, string> paramsDic = new Dictionary<string, string>();
		paramsDic.Add("Mode", playMode);

		logEventWithParameters(eventName, paramsDic, false);
	}

	public static void PlayCar(string carName)
	{
		string eventName = "PlayCar";

		Dictionary<string, string> paramsDic = new Dictionary<string, string>();
		paramsDic.Add("Car", carName);

		logEventWithParameters(eventName, paramsDic, false);
	}

	/// <summary>
	/// Logs a RaceScore event with score, layout and mode, then a second AllScores event holding
	/// only the score, so one call produces two events.
	/// </summary>
	public static void RaceScore(string score, string raceType, string layoutName)
	{
		string eventName = "RaceScore";

		Dictionary<string, string> paramsDic = new Dictionary<string, string>();
		paramsDic.Add("Score", score);
		paramsDic.Add("Level", layoutName);
		paramsDic.Add("PlayMode", raceType);

		logEventWithParameters(eventName, paramsDic, false);
		RaceScoreOnly(score);
	}

	public static void RaceScoreOnly(string score)
	{
		string eventName = "AllScores";

		Dictionary<string, string> paramsDic = new Dictionary<string, string>();
		paramsDic.Add("Score", score);

		logEventWithParameters(eventName, paramsDic, false);
	}
}
