/*
 * Loads a race when enabled. It works out the environment scene, the layout scene and the country
 * and track labels from RaceResults, shows the layout image, then loads both scenes and keeps
 * itself alive across the load. Later, OnLevelInitialized puts it under the race UI anchor and
 * shows the start button. Loading scene 0 destroys it.
 */
using UnityEngine;
using System.Collections;

public class StartSelectedGame : MonoBehaviour
{
	MenuController menuController;

	Texture2D layoutTex;
	public UITexture texOverlay;
	public UILocalize locCountry, locTrack;

	public GameObject startButton;

	void Awake()
	{
		menuController = Utils.FindSceneObject<MenuController>(true);
	}

	void OnEnable()
	{
		// Each enable starts a new load, which RestartGame relies on.
		StartCoroutine(StartLevel());
	}

	IEnumerator StartLevel()
	{
		if (menuController != null)
		{
			// Without a menu controller, the mode and tournament ID already held by RaceResults
			// are used.
			RaceResults.playMode = menuController.GetPlayMode();
			RaceResults.tournamentId = menuController.GetTournamentID();
		}

		// Cleanup last race results
		MenuController.showResultsOnStart = false;

		string envLevel = null;

		// The track key is set first; the Special branch below replaces it with a blank key.
		locTrack.key = TrackToKey(RaceResults.track);

		// Determine the environment to load
		if (RaceResults.track == MenuController.Track.Regional)
		{
			// The last digit of the tournament ID picks the environment: 37 gives index 7, cast to
			// a country, and 9 gives Jeddah.
			var countryIndex = RaceResults.tournamentId % 10;

			envLevel = (countryIndex == 9) ?
				"Jeddah" : CountryToLevel((MenuController.Country)countryIndex);

			locCountry.key = LocalizationUtils.CountryToMenuCountryKey((MenuController.Country)countryIndex);
		}
		else if (RaceResults.playMode == MenuController.PlayMode.Bonus)
		{
			envLevel = "Underground";
			locCountry.key = "MenuBonusLevel";
		}
		else if (RaceResults.playMode == MenuController.PlayMode.Special)
		{
			envLevel = CountryToLevel(MenuController.Country.UAE);
			locCountry.key = "MenuSpecialLevel";
			locTrack.key = " ";
		}
		else
		{
			envLevel = CountryToLevel(RaceResults.country);
			locCountry.key = LocalizationUtils.CountryToMenuCountryKey(RaceResults.country);
		}

		locCountry.Localize();
		locTrack.Localize();

		// Determine the layout to load
		var layoutLevel = TrackToLevel(RaceResults.track, RaceResults.country, RaceResults.tournamentId);
        // The layout scene name also names the loading image under Layouts.
        ShowLoadingImage(layoutLevel);

		// Waits one frame, so the labels and the image show before the load starts.
		yield return null;

		Debug.Log("Loading level: " + envLevel + " " + layoutLevel);

		// Start the race
		Application.LoadLevel(envLevel);

		// Layer the layout with the track
		Application.LoadLevelAdditive(layoutLevel);
		// Lets this screen outlive the scene change; OnLevelWasLoaded removes it when scene 0
		// loads.
		DontDestroyOnLoad(gameObject);
		transform.parent = null;
	}

	void OnLevelWasLoaded(int level)
	{
		if (level == 0)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Moves the screen under the UI camera's Anchor child, two units toward the camera, and shows
	/// the start button.
	/// </summary>
	public void OnLevelInitialized()
	{
		// Assign to the UI anchor
		var uiCamera = Utils.FindSceneObject<UICamera>();

		var anchor = uiCamera.transform.FindChild("Anchor");
		if (anchor == null)
		{
			Debug.LogError("Failed to find main UI anchor");
		}

		transform.parent = anchor;
		transform.localPosition = Vector3.forward * -2f;
		startButton.SetActive(true);
	}

	IEnumerator FadeOut()
	{
		var panel = GetComponent<UIPanel>();
		var fadeStart = Time.time;

		while (Time.time < fadeStart + 1f)
		{
			// Alpha stays 1 for the first 0.1 s, then falls in a straight line: 0.55 s gives 0.5,
			// and 1 s gives 0.
			float alpha = Mathf.Clamp01(Mathf.InverseLerp(1f, 0.1f, Time.time - fadeStart));
			panel.alpha = alpha;
			texOverlay.color = ColorRGBA(texOverlay.color, alpha);
			yield return null;
		}

		// The object is hidden before the panel alpha is set back to 1, so the next show starts
		// opaque.
		gameObject.SetActive(false);
		panel.alpha = 1f;

		// Frees the layout texture that ShowLoadingImage loaded.
		Resources.UnloadAsset(layoutTex);
	}

	public void ShowLoadingImage(string layoutName)
	{
		layoutTex = Resources.Load("Layouts/" + layoutName, typeof(Texture2D)) as Texture2D;
		texOverlay.mainTexture = layoutTex;
		// The int overload takes 255, which gives alpha 1 and shows the image fully opaque.
		texOverlay.color = ColorRGBA(texOverlay.color, 255);
	}

	Color ColorRGBA(Color col, float alpha)
	{
		// Scales 0–1 to 0–255 and truncates: 0.5 gives 127, which is about 0.498.
		return ColorRGBA(col, (int)(alpha * 255f));
	}

	Color ColorRGBA(Color col, int alpha)
	{
		return new Color(col.r, col.g, col.b, alpha / 255f);
	}

	public static string TrackToKey(MenuController.Track track)
	{
		switch (track)
		{
			case MenuController.Track.Donut:
				return "NavGameBox";
			case MenuController.Track.Esses:
				return "NavGameEsses";
			case MenuController.Track.Figure8:
				return "NavGameFigure8";
			case MenuController.Track.Slalom:
				return "NavGameSlalom";
			case MenuController.Track.Country:
				return "MenuCountryFinal";
			case MenuController.Track.Regional:
				// Stage 3 uses the regional qualifying label; any other stage uses the regional
				// final label.
				return RaceResults.stage == 3 ? "MenuRegionalQualif" : "MenuRegionalFinal";
			case MenuController.Track.Bonus:
				return " ";
			case MenuController.Track.Special:
				return " ";
			
			default:
				Debug.LogError("Unknown track: " + track);
				return string.Empty;
		}
	}

	public static string CountryToLevel(MenuController.Country country)
	{
		switch (country)
		{
			case MenuController.Country.KSA:
				return "Riyadh";
			case MenuController.Country.UAE:
				return "Dubai";
			case MenuController.Country.Jordan:
				return "Jordan";
			case MenuController.Country.Lebanon:
				return "Lebanon";
			case MenuController.Country.Egypt:
				return "Egypt";
			case MenuController.Country.Kuwait:
				return "Kuwait";
			case MenuController.Country.Tunisia:
				return "Tunisia";
			case MenuController.Country.Morocco:
				return "Morocco";
			case MenuController.Country.Meydan:
				return "Meydan";

			default:
				Debug.LogError("Unknown country: " + country);
				return string.Empty;
		}
	}

	public static string TrackToLevel(MenuController.Track track, MenuController.Country country, int tournamentId)
	{
		switch (track)
		{
			case MenuController.Track.Donut:
				return "MiniGame_Donut";
			case MenuController.Track.Esses:
				return "MiniGame_Esses";
			case MenuController.Track.Figure8:
				return "MiniGame_Figure8";
			case MenuController.Track.Slalom:
				return "MiniGame_Slalom";
			case MenuController.Track.Country:
				var zeroBased = (int)country;
				// An index of 9 or more is logged but still builds a name.
				if (zeroBased >= 9)
				{
					Debug.LogError("Invalid country index (" + zeroBased + ") for country " + country);
				}
				// Scene names count from 1, so index 0 gives country1.
				return "country" + (zeroBased + 1);
			case MenuController.Track.Regional:
				// Picks one of five regional layouts: 37 gives 37 % 5 + 1 = 3, and −12 also gives
				// 3.
				return "Regional" + (Mathf.Abs(tournamentId) % 5 + 1);
			case MenuController.Track.Bonus:
				return "UndergroundBonus";
			case MenuController.Track.Special:
				return "country5";

			default:
				Debug.LogError("Unknown track: " + track);
				return string.Empty;
		}
	}
}
