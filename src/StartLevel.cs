/*
 * Toggles an on-screen grid of level buttons on click. Picking one loads its environment scene and
 * adds its layout scene on top, with the loading screen kept over the load.
 */
using System.Collections;
using UnityEngine;

public class StartLevel : MonoBehaviour
{
	public StartSelectedGame loadingScreen;
	private bool showButtons = false;

	void OnClick()
	{
		showButtons = !showButtons;
	}

	void OnGUI()
	{
		if (!showButtons)
		{
			return;
		}

		// Integer division comes first: a height of 1080 gives 360 × 4 = 1440, a width of 360, and
		// a left edge of 360 + (1920 − 1440) / 2 = 600 on a 1920-wide screen.
		float slotHeight = Screen.height / 3 * 4;
		float slotWidth = slotHeight * 0.25f;

		float slotLeft = slotWidth + (Screen.width - slotHeight) / 2f;

		float slotRight = Screen.width - slotLeft;

		float slotX = slotRight / 10f;

		float slotTop = Screen.height * 0.12f;

		float slotBottom = Screen.height * 0.7f;

		float slotY = slotBottom / 8f;

		// Rows 0–8 are countries and row 9 is Jeddah. Row 9 has only columns 5–9, and row 10 has
		// only column 0 for the underground bonus.
		for (int j = 0; j < 11; j++)
		{
			for (int i = 0; i < 10; i++)
			{
				if (j == 9 && i <= 4)
				{
					continue;
				}

				if (j == 10 && i > 0)
				{
					continue;
				}

				string worldLevel = null;
				string layoutLevel = null;
				string trackName = null;
				if (j == 10)
				{
					worldLevel = "Underground";
					layoutLevel = trackName = "UndergroundBonus";
				}
				else
				{
					if (j == 9)
					{
						worldLevel = "Jeddah";
					}
					else
					{
						worldLevel = StartSelectedGame.CountryToLevel((MenuController.Country)j);
					}

					// Column 4 is the country showdown, columns 5–9 are regionals 1–5, and columns
					// 0–3 are the track enum values.
					if (i == 4)
					{
						// Country showdown
						layoutLevel = "Country" + (j + 1);
						trackName = "Ctr" + (j + 1);
					}
					else if (i > 4)
					{
						// Regional showdown
						layoutLevel = "Regional" + (i - 4);
						trackName = "Reg" + (i - 4);
					}
					else
					{
						MenuController.Track track = (MenuController.Track)i;
						layoutLevel = StartSelectedGame.TrackToLevel(track, MenuController.Country.None, 0);
						trackName = track.ToString();
					}
				}

				GUI.skin.button.alignment = TextAnchor.MiddleLeft;
				if (GUI.Button(new Rect(slotLeft + i * slotX, slotTop + j * slotY, slotX, slotY), worldLevel + "\n" + trackName))
				{
					StartCoroutine (StartLevelCoroutine (worldLevel, layoutLevel));
				}
			}
		}
	}

	IEnumerator StartLevelCoroutine (string environment, string layout)
	{
		// Waits one frame, so the load starts outside OnGUI.
		yield return 0;

		MenuController.showResultsOnStart = false;
		// Load screen on top
		if (loadingScreen == null) 
		{
			loadingScreen = Utils.FindSceneObject<StartSelectedGame> ();
		}
		loadingScreen.gameObject.SetActive (true);
		// Kill countdown
		loadingScreen.StopAllCoroutines ();

	
		if (loadingScreen != null) 
		{
			// Kept across the level load and taken off its parent, so the loading screen stays up
			// while the new scenes load.
			DontDestroyOnLoad (loadingScreen.gameObject);
			loadingScreen.transform.parent = null;
		}
		// Start level
		Application.LoadLevel (environment);
		// Overlay level
		Application.LoadLevelAdditive (layout);
	}
}
