/*
 * Draws the in-game pause button, the drift multiplier and the score with immediate-mode GUI,
 * scaled against a 1536-pixel-high reference screen. Nothing is drawn while InGameUIController
 * reports the UI hidden, and the button opens the menu only when driving is allowed.
 */
using UnityEngine;
using System.Globalization;

public class PauseButton : MonoBehaviour {
	public Texture2D pauseButton;
	public GUIStyle guiStyle;

	private ScoreCalculator scores;
	private InGameUIController inGameUIController;

	void Start () {
		scores = Utils.FindSceneObject<ScoreCalculator>();
		inGameUIController = Utils.FindSceneObject<InGameUIController>();
	}

	void OnGUI () {
		if(!inGameUIController.CanShowInGameUI()) return;
		
		float offset = 70;
		// Example: on a 768-pixel-high screen the coefficient is 0.5, so the 70-pixel margin
		// becomes 35.
		float offsetCoeff = Screen.height / 1536.0f;
		Rect posToDraw = new Rect(Screen.width - (pauseButton.width + offset) * offsetCoeff,
		                          offset * offsetCoeff, pauseButton.width * offsetCoeff,
		                          pauseButton.height * offsetCoeff);

		if (GUIUtils.DrawButton(LocalizationUtils.Localize(posToDraw), pauseButton)) {
			if (inGameUIController.CanDrive()) {
				inGameUIController.ShowMenu();
			}
		}

		GUI.color = Color.white;
		guiStyle.fontSize = Mathf.FloorToInt(offsetCoeff * 90);
		guiStyle.alignment = TextAnchor.UpperCenter;


		Rect posMultiplayer = posToDraw;
		posMultiplayer.width *= 0.25f;
		posMultiplayer.x += posToDraw.width * 0.61f;
		posMultiplayer.y += posToDraw.height * 0.63f;

		if (scores.driftLengthCoeff > 1) {
			GUI.Label(LocalizationUtils.Localize(posMultiplayer), "x" + scores.driftLengthCoeff, guiStyle);
		}

		guiStyle.fontSize = Mathf.FloorToInt(offsetCoeff * 170);
		guiStyle.alignment = TextAnchor.UpperRight;

		posToDraw.x -= posToDraw.width * 0.12f;
		posToDraw.y += posToDraw.height * 0.01f;

		if (!LocalizationUtils.IsLeftToRight()) {	//mirror posToDraw.x
			posToDraw.x = Screen.width - posToDraw.x;
			posToDraw.x -= posToDraw.width * 1.37f;
		}

		int points = Mathf.FloorToInt(scores.publicPoints);
		// "n0" with the invariant culture adds comma group separators and no decimals, so 12345
		// becomes "12,345".
		string pointsText = points.ToString("n0", CultureInfo.InvariantCulture);

		GUI.Label(posToDraw, pointsText, guiStyle);

		float size = guiStyle.CalcSize(new GUIContent(pointsText)).x;

		string zerosGhost = "00,000,000";
		// Trims the ghost so the ghost and the score together span ten characters; "12,345" (6
		// characters) leaves "00,0", which is drawn in black just left of the score.
		zerosGhost = zerosGhost.Substring(0, zerosGhost.Length - pointsText.Length);
		posToDraw.x -= size;
		GUI.color = Color.black;
		GUI.Label(posToDraw, zerosGhost, guiStyle);
	}
}
