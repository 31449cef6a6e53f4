/*
 * Overlay shown during a load that ends either in success or in error. Success switches to a
 * success page and queues a message, while an error shows a connection error and switches to a
 * cancel page. Whichever call comes first wins, because pageFinished blocks the other, and Update
 * hides the object a few frames later.
 */
using UnityEngine;

public class LoadingPage : MonoBehaviour {

	public Page pageOnCancel;
	public Page pageOnSuccess;
	public GameObject messageOnSuccess;
	public string errorTitle;
	public string errorText;
	
	private StateController stateController;
	private MenuController menu;

	private bool pageFinished = false;

	/// <summary>
	/// -1 means no hide is pending; EndLoading and ShowError set it to 0, and Update hides the page
	/// when the count reaches 3, on the third Update after.
	/// </summary>
	private int hideFrameCount = -1;

	public void Show() {
		pageFinished = false;
		hideFrameCount = -1;
		gameObject.SetActive(true);
		gameObject.SetActive(true);
	}

	public void EndLoading() {
		if(pageFinished) return;

		if(pageOnSuccess != null) {
			stateController.SwitchNextPage(pageOnSuccess);
			// Cleared after use so a reused page does not switch again unless it is reassigned.
			pageOnSuccess = null;
		}
		if(messageOnSuccess != null) {
			menu.AddExtraMessage(messageOnSuccess);
			messageOnSuccess = null;
		}

		pageFinished = true;
		hideFrameCount = 0;
	}

	public void ShowError() {
		if(pageFinished) return;

		menu.NewMessage(errorTitle, errorText, true);
		if(pageOnCancel != null) {
			stateController.SwitchNextPage(pageOnCancel);
		}

		pageFinished = true;
		hideFrameCount = 0;
	}

	void Update () {
		if(hideFrameCount >= 0) {
			hideFrameCount++;
			if(hideFrameCount >= 3) {
				gameObject.SetActive(false);
				hideFrameCount = -1;
			}
		}
	}

	void OnEnable() {
		errorTitle = LocalizationUtils.ConnectionError;
		errorText = LocalizationUtils.ConnectionErrorText;
	}
	
	void Awake () {
		stateController = Utils.FindSceneObject<StateController>();
		menu = Utils.FindSceneObject<MenuController>();
		gameObject.SetActive(false);
	}
}
