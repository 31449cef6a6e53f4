// Stand-in for Prime31's FlurryAndroid analytics plugin: prints each call.
using System;
using System.Collections.Generic;
using System.Linq;

public static class FlurryAndroid
{
	/// <summary>
	/// Ignores the key and ad flags; the plugin hands them to Flurry.
	/// </summary>
	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds) { Console.WriteLine("Flurry: session start"); }

	public static void onEndSession() { Console.WriteLine("Flurry: session end"); }

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Console.WriteLine("Flurry: " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}
}
