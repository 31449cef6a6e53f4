using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// A game start for tests, through the host's own scene builders, loop and typed commands (host/). Each harness is a
/// fresh install started as a new process would be:
///
///   var game = new HostHarness();            // fresh PlayerPrefs file, "Menu" loaded and settled
///   string shown = game.Do("click CareerButton");   // any typed command (README); returns what it printed
///   string screen = game.Screen();           // the same as game.Do("screen")
///   game.Restart();                          // a second start on the same PlayerPrefs file
///   game.StartRace();                        // from the ready page: Play, Start, the driving tutorial
///   game.FinishRace();                       // the same, then the race's finish and its results in the menu
///   T c = game.Find&lt;T&gt;();                  // a scene component (inactive objects too), or null
///   GameObject go = game.Object("Name");     // the active scene object of that name, or null
///
/// Settings (GAME_SERVER, FACEBOOK_USER) are read from the environment as the host reads them; set them before
/// constructing the harness. Dispose deletes the PlayerPrefs file and puts the previous PLAYERPREFS_FILE back.
/// </summary>
public class HostHarness : IDisposable
{
	public readonly string prefsFile = Path.Combine(Path.GetTempPath(), "host-prefs-" + Guid.NewGuid().ToString("N") + ".json");

	readonly string previousPrefsFile = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");

	public HostHarness(string scene = "Menu")
	{
		Start(scene);
	}

	/// Starts again on the same PlayerPrefs file, as a second run of the game would.
	public void Restart(string scene = "Menu")
	{
		Start(scene);
	}

	void Start(string scene)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		PlayerPrefs.Reload();
		Engine.Reset();
		ResetStatics();
		Engine.ClearScenes();
		Scenes.RegisterAll();
		Engine.LoadScene(scene);
		Commands.Settle();
	}

	/// Runs one typed command and returns what it printed.
	public string Do(string command)
	{
		StringWriter output = new StringWriter();
		Commands.Execute(command, output);
		return output.ToString();
	}

	public string Screen()
	{
		return Do("screen");
	}

	/// A race from the ready page as a player starts it: Play, Start, the driving tutorial's pages on a first race.
	public void StartRace()
	{
		Do("click PlayButton");
		Do("click StartButton");
		Engine.Run(1.5f);
		for (int page = 0; page < 3 && Object("Swipe") != null; page++)
		{
			Do("press Swipe down");
			Do("press Swipe up");
		}
	}

	/// A race started from the ready page, ended by the race's own finish (ScoreCalculator.FinishGame, as crossing the
	/// line calls it): back in the menu, on its results.
	public void FinishRace()
	{
		StartRace();
		Find<ScoreCalculator>().FinishGame();
		Engine.Run(3f);
		Commands.Settle();
	}

	public T Find<T>() where T : Component
	{
		return Utils.FindSceneObject<T>(true);
	}

	public GameObject Object(string name)
	{
		return Engine.AllObjects.LastOrDefault(go => go.name == name && go.activeInHierarchy);
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", previousPrefsFile);
		PlayerPrefs.Reload();
		File.Delete(prefsFile);
	}

	/// A new process: the game's and plug-ins' static state (PlayerConfig.instance, RaceResults, the Facebook events,
	/// the localization table...) back to its values when first seen: collections new and empty, events and scene
	/// objects and the config singletons null, other values as they were. (Static initializers cannot be rerun.)
	static Dictionary<FieldInfo, object> initial;

	static void ResetStatics()
	{
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(MenuController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
						initial[field] = field.GetValue(null);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> pair in initial)
		{
			object value = pair.Value;
			if (value is Delegate || value is UnityEngine.Object || pair.Key.Name == "instance_" || pair.Key.Name == "s_instance")
				value = null;
			else if (value is ICollection && !(value is Array))
				value = Activator.CreateInstance(value.GetType());
			pair.Key.SetValue(null, value);
		}
	}
}
