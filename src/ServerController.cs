/*
 * Serializes server requests through a single action slot. Each public request calls Init, which
 * claims the slot via SetAction, shows the loading page and sets State.Waiting, then starts a
 * web-service coroutine on this behaviour or a call on fb. The matching Finalize method frees the
 * slot through _FinalizeServerCall, records the end state and may start a follow-up request before
 * TryTurnOffLoadingPage decides whether to hide the loading page or show an error. A request made
 * while another runs is refused and logged, not queued. GetMessages and the push-ID send are the
 * exceptions, because Update retries them once the slot is free.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ServerController : MonoBehaviour
{
	internal State state;
	internal State oldState;

	/// <summary>
	/// The running request. Action.None means the slot is free, and SetAction checks for it before
	/// accepting a new request.
	/// </summary>
	internal Action action = Action.None;
	internal Action oldAction = Action.None;

	/// <summary>
	/// Set true when a request ends successfully; in the shown code only SignOutReset clears it.
	/// </summary>
	internal bool dataJustReceived;
	/// <summary>
	/// When true, a cancelled request ends without TryTurnOffLoadingPage showing the error page.
	/// Every finalization overwrites it.
	/// </summary>
	internal bool ignoreCancel;

	public float internetValidityMinutes;
	internal bool connectionExist;
	/// <summary>
	/// Cleared when any SetPushID request ends, whether it succeeded or was cancelled. Set again
	/// when a Login request ends or on sign-out, so Update does not resend the push ID until then.
	/// </summary>
	internal bool trySendPushID = true;
	/// <summary>
	/// Set when GetMessages is called while another request runs; Update then calls GetMessages
	/// again once the slot is free.
	/// </summary>
	private bool executeGetMessages;

	private MenuController menu;
	private FacebookScripts fb;

	public LoadingPage loadingPage;

	/// <summary>
	/// Returns the fields to idle values but does not stop running coroutines and leaves
	/// executeGetMessages as it is.
	/// </summary>
	public void SignOutReset()
	{
		state = State.Ready;
		oldState = State.Ready;
		action = Action.None;
		oldAction = Action.None;

		dataJustReceived = false;
		ignoreCancel = false;

		internetValidityMinutes = 0;
		connectionExist = false;
		trySendPushID = true;
	}

	#region Server actions

	/// <summary>
	/// Shared start of every request. If SetAction refuses because another action runs, this
	/// returns false and nothing is shown or started. Otherwise the loading page is shown and state
	/// becomes Waiting before the caller starts its work.
	/// </summary>
	private bool Init(Action action, string text)
	{
		Debug.Log("SERVER: Starting " + text);

		if (!SetAction(action))
		{
			return false;
		}

		Debug.Log("SERVER: Started " + text);

		loadingPage.Show();
		SetState(State.Waiting);

		return true;
	}

	//---------------------------------------------------------------

	public void Login(string username, string email)
	{
		if (Init(Action.Login, "Login"))
			StartCoroutine(UserWebService.UserLogin(username, email));

	}

	public void LoginFB()
	{
		Debug.Log("Server Controller LoginFB()");

		if (Init(Action.LoginFB, "LoginFB"))
			fb.Login();
		else
			Debug.Log("Server Controller LoginFB(): NOT Init(Action.LoginFB, LoginFB)");
	}

	public void RegisterFB(string username, string facebookID)
	{
		if (Init(Action.RegisterFB, "Registering FB ID on server"))
			StartCoroutine(UserWebService.UserRegisterFb(username, facebookID));
	}

	//---------------------------------------------------------------

	private void LoadTournament(string userID, bool getOldTournamentData)
	{
		if (Init(Action.ContestInfo, "LoadTournament"))
			StartCoroutine(TournamentWebService.GetTournamentInfo(userID, getOldTournamentData));
	}

	//---------------------------------------------------------------

	public void GetSpecialeventHighScores()
	{
		if (Init(Action.SpecialeventLeaderScores, "GetSpecialeventHighScores"))
			StartCoroutine(ScoreWebService.GetSpecialeventHighScore());
	}

	public void SendSpecialeventScore(int score, string userID)
	{
		if (Init(Action.SetSpecialeventScore, "SendSpecialeventScore"))
			StartCoroutine(ScoreWebService.SetSpecialeventScore(score, userID));
	}

	//---------------------------------------------------------------

	private void GetHighScoresByIDInternal(int contestID, bool askForSponsor)
	{
		if (Init(Action.LeaderScoresByID, "GetHighScoresByID"))
			StartCoroutine(ScoreWebService.GetTournamentHighScore(contestID, askForSponsor));
	}

	public void GetHighScoresByID(int contestID)
	{
		GetHighScoresByIDInternal(contestID, false);
	}

	public void GetHighScores(string country, string stageStr)
	{
		if (Init(Action.LeaderScores, "GetHighScores"))
			StartCoroutine(ScoreWebService.GetTournamentHighScore(stageStr, country, false));
	}

	//---------------------------------------------------------------

	public void SendScore(int score, string userID, int contestID, string stage, string country)
	{
		if (Init(Action.SetScore, "SendScore"))
		{
			// A positive contestID sends the score to that contest; zero or negative uses the
			// stage and country overload instead.
			if (contestID > 0)
				StartCoroutine(ScoreWebService.SetScore(score, userID, contestID));
			else
				StartCoroutine(ScoreWebService.SetScore(score, userID, stage, country));
		}
	}

	//---------------------------------------------------------------

	public void SendLanguage(string userID, string language)
	{
		if (Init(Action.SetLanguage, "SendLanguage"))
			StartCoroutine(UserWebService.UserSetLanguage(language, userID));
	}

	public void SendPushID(string pushID, string service, string userID)
	{
		if (Init(Action.SetPushID, "SendPushID"))
			StartCoroutine(UserWebService.UserSetNotificationId(pushID, service, userID));
	}

	public void GetMessages()
	{
		string userID = menu.GetUserID();

		// Without a user ID the call does nothing, and any pending executeGetMessages flag stays
		// set.
		if (string.IsNullOrEmpty(userID))
			return;

		/* we can only ask for messages if no other server actions are going to go,
		 * or if the user has been logged out (the logout takes one frame, and the
		 * execution is continued after the logout)...clearly there is sometimes no
		 * CoRoutines created during the signout, but a couple of actions are then
		 * initiated....that is why the user status is polled
		 */
		if (action != Action.None)
		{
			//wait 4 update if the server is busy
			executeGetMessages = true;
			return;
		}

		if (Init(Action.GetMessages, "GetMessages"))
		{
			executeGetMessages = false;
			StartCoroutine(UserWebService.UserGetPushMessages(userID));
		}
	}

	//---------------------------------------------------------------

	public void CheckConnection()
	{
		if (!Init(Action.CheckConnection, "CheckConnection"))
			return;

		// When logged in, the CheckConnection action just claimed by Init is released at once and
		// state reset to Ready so that LoadTournament's own Init can claim the slot; without this
		// release LoadTournament would be refused. The loading page stays up for the tournament
		// request.
		if (menu.GetLoginStatus())
		{
			oldAction = action;
			action = Action.None;
			SetState(State.Ready);
			LoadTournament(menu.GetUserID(), true);
		}
		else
			StartCoroutine(ScoreWebService.CheckConnection());
	}

	//---------------------------------------------------------------

	public void GetNextEventInfo()
	{
		if (Init(Action.NextEventInfo, "NextEventInfo"))
			StartCoroutine(NextEventWebService.GetNextEventInfo());
	}

	//---------------------------------------------------------------

	public void GetIAPData()
	{
		if (Init(Action.GetIAPData, "GetIAPData"))
			StartCoroutine(IAPDataWebService.WaitForIAPData());
	}

	//---------------------------------------------------------------

	public void GetCrowdSupportScore()
	{
		if (Init(Action.GetLikes, "GetLikes"))
			fb.GetLikes();
	}

	public void PostCrowdSupportMessage(string message)
	{
		if (Init(Action.PostMessage, "PostMessage"))
			fb.PostMessage(message);
	}

	//---------------------------------------------------------------

	public void SubmitWinnerInfo(string name, string email, string phone, string country)
	{
		if (Init(Action.SetWinnerInfo, "SetWinnerInfo"))
			StartCoroutine(UserWebService.UserSetContactInformation(name, email, phone, country));
	}

	#endregion

	/* Here we are catching the end of any server call.
	 * This will happen only at the end of the server
	 * call. No other method must be used to end the
	 * call no matter the reason of ending is.
	 */
	private void FinalizeServerCall(State endState, bool skipCancel)
	{
		// All request endings go through these overloads. The one-argument overload resets
		// ignoreCancel so an earlier skip never carries over to a later request.
		ignoreCancel = skipCancel;
		_FinalizeServerCall(endState);
	}

	private void FinalizeServerCall(State endState)
	{
		ignoreCancel = false;
		_FinalizeServerCall(endState);
	}

	private void _FinalizeServerCall(State endState)
	{
		Debug.Log("Finalization of server call: " + state + " to " + endState + ", (" + action.ToString () + "), " + Time.time);

		// The push-ID flag is decided from the action being ended, so this must run before action
		// is cleared below.
		if (action == Action.SetPushID)
			trySendPushID = false;
		else if (action == Action.Login)
			trySendPushID = true;

		oldAction = action;
		action = Action.None;
		SetState(endState);

		if (endState == State.Successful)
			dataJustReceived = true;

		// connectionExist ends true only after a successful request; a cancelled one sets it
		// false.
		connectionExist = (endState == State.Successful);
	}

	private void TryTurnOffLoadingPage()
	{
		//only if all actions on the server are cancelled we turn off loading page
		if (action == Action.None)
		{
			// If a Finalize method started a follow-up request, action is no longer None and the
			// page stays up until that request ends. A state of Ready or Waiting leaves the page
			// untouched.
			if (state == State.Successful)
				loadingPage.EndLoading();
			else if (state == State.Cancelled && !ignoreCancel)
				loadingPage.ShowError();
		}
	}

	public void FinalizeCancelled (bool userCancel = false, bool ignoreErrorPage = false)
	{
		FinalizeServerCall(State.Cancelled, ignoreErrorPage);

		//kills running coroutines, when the cancellation was triggered by the user
		if (userCancel)
			StopAllCoroutines();

		TryTurnOffLoadingPage();
	}

	public void FinalizeOK()
	{
		FinalizeServerCall(State.Successful);
		TryTurnOffLoadingPage();
	}

	public void FinalizeTournamentAction(int tournamentID, bool showSponsor, bool showFinalStandings)
	{
		FinalizeServerCall(State.Successful);

		// Either flag requests high scores for the given tournament ID, but only showSponsor asks
		// for the sponsor.
		if (showSponsor || showFinalStandings)
		{
			Debug.Log("Asked for sponsor...");
			GetHighScoresByIDInternal(tournamentID, showSponsor);
		}

		TryTurnOffLoadingPage();
	}

	public void FinalizeSpecialeventScoreSetAction()
	{
		FinalizeServerCall(State.Successful);
		TryTurnOffLoadingPage();
	}

	public void FinalizeScoreSetAction()
	{
		FinalizeServerCall(State.Successful);
		// Reloads tournament data after a score is sent, passing false so no sponsor or final
		// standings are fetched. This new request keeps the loading page up.
		LoadTournament(menu.GetUserID(), false);
		TryTurnOffLoadingPage();
	}

	public void FinalizeSpecialeventHighscoreAction()
	{
		FinalizeServerCall(State.Successful);
		TryTurnOffLoadingPage();
	}

	public void FinalizeHighscoreAction(bool askForSponsor)
	{
		FinalizeServerCall(State.Successful);

		// Only when askForSponsor is true is shouldGetSponsor recomputed from the player's
		// standing; otherwise it keeps its value.
		if (askForSponsor)
			menu.shouldGetSponsor = menu.IsInTop(0.25f);

		TryTurnOffLoadingPage();
	}

	public void FinalizeUserLogin()
	{
		FinalizeServerCall(State.Successful);

		// SendLanguage claims the freed slot, so TryTurnOffLoadingPage below leaves the page up
		// until the language request ends. The physical-country update runs as a bare coroutine
		// without Init, so it neither blocks other requests nor affects the loading page.
		SendLanguage(menu.GetUserID(), menu.GetLanguage());
		TryTurnOffLoadingPage();

		StartCoroutine(UserWebService.UserUpdatePhysicalCountry(menu.GetUserID()));
	}

	public void FinalizeUserSendContactInfo()
	{
		FinalizeOK();
	}

	public void FinalizeUserSetImage()
	{
		FinalizeOK();
	}

	public void FinalizeUserFBRegister()
	{
		FinalizeServerCall(State.Successful);

		// Same sequence as FinalizeUserLogin, but ending a RegisterFB action does not set
		// trySendPushID again.
		SendLanguage(menu.GetUserID(), menu.GetLanguage());
		TryTurnOffLoadingPage();

		StartCoroutine(UserWebService.UserUpdatePhysicalCountry(menu.GetUserID()));
	}

	public void FinalizeUserPushID()
	{
		FinalizeOK();
	}

	public void FinalizeUserSetLanguage()
	{
		FinalizeServerCall(State.Successful);

		// Tournament data is reloaded unless the play mode is Special, passing true so sponsor or
		// final-standings follow-ups may be fetched.
		if (menu.GetPlayMode() != MenuController.PlayMode.Special)
			LoadTournament(menu.GetUserID(), true);

		TryTurnOffLoadingPage();
	}

	public void FinalizeFBLogin()
	{
		FinalizeServerCall(State.Successful);

		// Chains registration using the username and ID held by the menu; the loading page stays
		// up for that request.
		RegisterFB(menu.GetUsername(), menu.GetFacebookID());
		TryTurnOffLoadingPage();
	}

	public void FinalizeFBGetLikes()
	{
		FinalizeOK();
	}

	public void FinalizeFBPostMessage()
	{
		FinalizeOK();
	}

	public void FinalizeGetMessages()
	{
		FinalizeOK();
	}

	/// <summary>
	/// Waits two frames, then ends the current request successfully.
	/// </summary>
	IEnumerator ConnectionSuccess()
	{
		yield return 0;
		yield return 0;

		FinalizeOK();
	}

	#region Unity

	void Start()
	{
		menu = Utils.FindSceneObject<MenuController>();
		fb = Utils.FindSceneObject<FacebookScripts>();

		// Called directly rather than through Init, so it does not occupy the action slot.
		IAPDataWebService.GetIAPData();
	}

	void Update()
	{
		//poll every update (when not connecting) if there are new push messages
		if (action != Action.None)
			return;

		if (menu.GetLoginStatus() &&
			PlayerPrefs.HasKey("TriggerPushNotificationId") &&
			trySendPushID)
		{
			SendPushID(menu.GetPushID(), menu.GetPushService(), menu.GetUserID());
		}
		else if (executeGetMessages)
		{
			GetMessages();
		}
	}

	#endregion

	#region Action / State handling

	public enum Action
	{
		Login,
		LoginFB,
		RegisterFB,
		ContestInfo,
		LeaderScores,
		LeaderScoresByID,
		SpecialeventLeaderScores,
		SetScore,
		SetSpecialeventScore,
		SetLanguage,
		SetPushID,
		CheckConnection,
		NextEventInfo,
		GetIAPData,
		PostMessage,
		GetLikes,
		SetWinnerInfo,
		GetMessages,
		None,
	}

	public enum State
	{
		Ready,
		Waiting,
		Successful,
		Cancelled,
	}

	private bool SetAction(Action act)
	{
		if (action != Action.None)
		{
			// The requested action is dropped, not queued; the caller sees false.
			Debug.LogWarning("Cannot set " + act + " action, because " + action + " is still running");
			return false;
		}

		oldAction = action;
		action = act;
		return true;
	}

	private void SetState(State _state)
	{
		oldState = state;
		state = _state;
	}

	#endregion
}
