/*
 * Runs the in-game pause menu, gates the driving tutorial and the countdown, and fades out before
 * returning to the menu scene. Start caches scene objects and the starting time scale. It shows
 * the driving tutorial only when the stored preference allows it, then hides the countdown, the
 * menu and the end-game loading screen. Update starts the countdown once the tutorial is gone, and
 * unpauses when the menu has settled back on its first page with no back history. ShowMenu and
 * UnpauseGame share the paused flag and switch time scale and car audio together, while
 * CanShowInGameUI and CanDrive let other UI code read that state.
 */
using UnityEngine;
using System.Collections;

public class InGameUIController : MonoBehaviour {
	public const string kPP_ShowDrivingTutorial = "InGameUIController.ShowDrivingTutorial";
	
    public Transform firstMenuPage;
	public GameObject drivingTutorial;
	public CountDown countDown;
	public GameObject endGameLoadingScreen;
	public QualityUpdater qualityUpdater;

	private CarWheelControl car;
	private CarAudio carAudio;
	private StartSelectedGame loadingScreen;
	private SwitchPage menuPage;
	private StateController stateController;
	private bool paused;
	
	private bool showCountdown = true;

	private float initTimeScale;

	private Vector3 firstPageInitialPos = Vector3.zero;

	void Start () {
		qualityUpdater.SetGraphicsQuality(PlayerPrefs.GetFloat("QualityLevel", 1));
		loadingScreen = Utils.FindSceneObject<StartSelectedGame>(true);
		car = Utils.FindSceneObject<CarWheelControl>();
		carAudio = Utils.FindSceneObject<CarAudio>();
		stateController = Utils.FindSceneObject<StateController>();
		menuPage = GetComponent<SwitchPage>();

		initTimeScale = Time.timeScale;

		firstPageInitialPos = firstMenuPage.position;
		// The tutorial shows when the preference is missing (it defaults to 1) or is 1, and
		// writing 0 right after means later runs skip it.
		drivingTutorial.SetActive(PlayerPrefs.GetInt(kPP_ShowDrivingTutorial, 1) == 1);
		PlayerPrefs.SetInt(kPP_ShowDrivingTutorial, 0);

		endGameLoadingScreen.SetActive(false);
		countDown.gameObject.SetActive(false);
		firstMenuPage.gameObject.SetActive(false);
	}
	
	void Update () {
		if(showCountdown && !drivingTutorial.activeSelf) {
			showCountdown = false;
			countDown.gameObject.SetActive(true);
		}

		// The 0.3 tolerance counts the page as back in place while its movement is still settling.
		if(paused && Vector3.Distance(firstPageInitialPos, firstMenuPage.position) < 0.3f && //first menu page is idle and
		   stateController.backPages.Count == 0) {	//state is switched to that page
			UnpauseGame();
		}
		
		if(Input.GetKeyDown(KeyCode.Menu) && !paused) {
			ShowMenu();
		}
		else if(Input.GetKeyDown(KeyCode.Escape) && paused && firstMenuPage.gameObject.activeSelf) {
			stateController.GoBack();
		}
	}

	void OnApplicationPause(bool turnPauseOn)
	{
		if(turnPauseOn && !paused)
		{
			ShowMenu();
		}
	}
	
	public bool CanShowInGameUI() {
		return !paused && !car.raceFinished && !drivingTutorial.activeSelf &&
			(loadingScreen == null || !loadingScreen.gameObject.activeSelf);
	}

	public bool CanDrive() {
		return CanShowInGameUI() && !showCountdown && countDown.IsDone();
	}

	public void ShowMenu () {
		carAudio.gameObject.SetActive(false);
		paused = true;
		// A time scale of zero freezes time-based updates, and ChangeTimeScale later restores the
		// value saved in Start.
		Time.timeScale = 0;
		menuPage.OnClick();
	}
	
	public void UnpauseGame () {
		ChangeTimeScale();
		paused = false;
		carAudio.gameObject.SetActive(true);
	}
	
	void OnDisable() {
		UnpauseGame();
	}

	public void ChangeTimeScale() {
		// The saved scale is restored only while time is stopped, so a non-zero scale set
		// elsewhere is left alone.
		if(Time.timeScale <= 0) {
			Time.timeScale = initTimeScale;
		}
	}

	public void LoadMenuLevel(bool initialDelay) {
		StartCoroutine(LoadMenuLevelCo(initialDelay));
	}
	
	IEnumerator LoadMenuLevelCo(bool initialDelay) {
		if(initialDelay) {
			yield return StartCoroutine(Utils.WaitForNSeconds(2));
		}

		endGameLoadingScreen.SetActive(true);
		endGameLoadingScreen.GetComponent<UIPanel>().alpha = 0;
		// Alpha is set to 0 first so the 0.5 second tween fades in from transparent, and the wait
		// after it matches that length before the scene loads.
		TweenAlpha.Begin(endGameLoadingScreen, 0.5f, 1);
		yield return StartCoroutine(Utils.WaitForNSeconds(0.5f));
		Application.LoadLevel("Menu");
	}
}
