// Stand-in for Unity's Application, Time, Screen and Debug: level loading through the engine's scene registry,
// simulated time, a settable screen size, and log lines on standard output.
using System;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
		Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
		Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
		Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
		Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, Unknown = 40
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public sealed class Application
	{
		/// The device language; the host or a test may set it (English by default).
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get { return Runtime.loadedLevelName; } }

		/// The load happens at the end of the current frame.
		public static void LoadLevel(string name) { LoadLevel(Runtime.SceneIndex(name)); }
		public static void LoadLevel(int index) { if (index >= 0) Runtime.pendingLoads.Add(new System.Collections.Generic.KeyValuePair<int, bool>(index, false)); }
		public static void LoadLevelAdditive(string name) { LoadLevelAdditive(Runtime.SceneIndex(name)); }
		public static void LoadLevelAdditive(int index) { if (index >= 0) Runtime.pendingLoads.Add(new System.Collections.Generic.KeyValuePair<int, bool>(index, true)); }

		/// <summary>
		/// Only prints the URL; Unity opens it in the browser or the app for its scheme.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("OpenURL: " + url);
		}
	}

	public sealed class Time
	{
		public static float time { get { return (float)(Runtime.inFixed ? Runtime.fixedTime : Runtime.time); } }
		public static float deltaTime { get { return Runtime.inFixed ? Runtime.fixedDeltaTime : Runtime.deltaTime; } }
		public static float fixedDeltaTime { get { return Runtime.fixedDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)Runtime.realtime; } }
		public static float timeScale { get { return Runtime.timeScale; } set { Runtime.timeScale = value; } }
		public static int frameCount { get { return Runtime.frameCount; } }
	}

	public sealed class Screen
	{
		/// <summary>
		/// Settable here, 960 by 640 by default; Unity's width and height are read-only and report
		/// the real window.
		/// </summary>
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	/// One line a message on standard output, with its level.
	public sealed class Debug
	{
		static void Write(string level, object message)
		{
			Console.Out.WriteLine(level + ": " + (message != null ? message.ToString() : "Null"));
		}

		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		/// <summary>
		/// The context is ignored; Unity uses it to select the object in the editor.
		/// </summary>
		public static void LogError(object message, Object context) { Write("Error", message); }
		/// <summary>
		/// Both draw nothing here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
