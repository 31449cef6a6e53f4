using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The user requests: sign-in by name and e-mail or by Facebook ID, the player's language, push ID,
/// push messages, physical country and winner contact information. Replies are JSON objects with
/// numbers as strings; a refused request answers {"Error": reason} instead.
/// </summary>
public class UserWebService : BaseWebService
{
	private const string UserLoginUrl = "http://game.example/ServerScripts/UserLogin.php";
	private const string UserRegisterFbUrl = "http://game.example/ServerScripts/UserRegisterFb.php";
	private const string UserSetLanguageUrl = "http://game.example/ServerScripts/UserSetLanguage.php";
	private const string UserSetNotificationIdUrl = "http://game.example/ServerScripts/UserSetNotificationId.php";
	private const string UserGetPushMessagesUrl = "http://game.example/ServerScripts/UserGetPushMessages.php";
	private const string UserUpdatePhysicalCountryUrl = "http://game.example/ServerScripts/UserUpdatePhysicalCountry.php";
	private const string UserSetContactInformationUrl = "http://game.example/ServerScripts/UserSetContactInformation.php";

	public static IEnumerator UserLogin(string username, string email)
	{
		string url = UserLoginUrl + "?Username=" + Escape(username) + "&Email=" + Escape(email) + kVersionParam;
		return Request(url, false, reply =>
		{
			// The server's ID signs the player in.
			Utils.FindSceneObject<MenuController>().SetUserID(reply["UserId"].ToString());
			Utils.FindSceneObject<ServerController>().FinalizeUserLogin();
		});
	}

	public static IEnumerator UserRegisterFb(string username, string facebookID)
	{
		string url = UserRegisterFbUrl + "?Username=" + Escape(username) + "&FacebookId=" + Escape(facebookID) + kVersionParam;
		return Request(url, false, reply =>
		{
			Utils.FindSceneObject<MenuController>().SetUserID(reply["UserId"].ToString());
			Utils.FindSceneObject<ServerController>().FinalizeUserFBRegister();
		});
	}

	public static IEnumerator UserSetLanguage(string language, string userID)
	{
		string url = UserSetLanguageUrl + "?UserId=" + Escape(userID) + "&Language=" + Escape(language) + kVersionParam;
		return Request(url, false, reply => Utils.FindSceneObject<ServerController>().FinalizeUserSetLanguage());
	}

	public static IEnumerator UserSetNotificationId(string pushID, string service, string userID)
	{
		string url = UserSetNotificationIdUrl + "?UserId=" + Escape(userID) + "&NotificationId=" + Escape(pushID)
			+ "&Service=" + Escape(service) + kVersionParam;
		return Request(url, false, reply => Utils.FindSceneObject<ServerController>().FinalizeUserPushID());
	}

	/// <summary>
	/// Each waiting message is shown through MenuController.DisplayPush; the server hands a message
	/// out only once.
	/// </summary>
	public static IEnumerator UserGetPushMessages(string userID)
	{
		string url = UserGetPushMessagesUrl + "?UserId=" + Escape(userID) + kVersionParam;
		return Request(url, false, reply =>
		{
			MenuController menu = Utils.FindSceneObject<MenuController>();
			foreach (var item in reply["Messages"] as List<object>)
			{
				var message = item as Dictionary<string, object>;
				int contestType = 0, tournamentID = 0;
				int.TryParse(message["ContestType"].ToString(), out contestType);
				int.TryParse(message["TournamentId"].ToString(), out tournamentID);
				menu.DisplayPush(contestType, message["Pass"].ToString() == "1", tournamentID);
			}
			Utils.FindSceneObject<ServerController>().FinalizeGetMessages();
		});
	}

	/// <summary>
	/// Runs outside the server's action slot, so it ends without any Finalize call; the server
	/// reads the country from the request itself.
	/// </summary>
	public static IEnumerator UserUpdatePhysicalCountry(string userID)
	{
		WWW request = new WWW(UserUpdatePhysicalCountryUrl + "?UserId=" + Escape(userID) + kVersionParam);
		yield return request;

		Debug.Log("physical country update: " + (request.error ?? request.text));
	}

	public static IEnumerator UserSetContactInformation(string name, string email, string phone, string country)
	{
		string userID = Utils.FindSceneObject<MenuController>().GetUserID();
		string url = UserSetContactInformationUrl + "?UserId=" + Escape(userID) + "&Name=" + Escape(name) + "&Email=" + Escape(email)
			+ "&Phone=" + Escape(phone) + "&Country=" + Escape(country) + kVersionParam;
		return Request(url, true, reply => Utils.FindSceneObject<ServerController>().FinalizeUserSendContactInfo());
	}

	private static string Escape(string value)
	{
		return WWW.EscapeURL(value ?? string.Empty);
	}

	/// <summary>
	/// Sends the request and hands a good reply on. A failed request cancels with the loading
	/// page's connection error; a refused one first sets the refusal's error texts.
	/// </summary>
	private static IEnumerator Request(string url, bool winnerInfo, Action<Dictionary<string, object>> onReply)
	{
		ServerController server = Utils.FindSceneObject<ServerController>();

		Debug.Log(url);
		WWW request = new WWW(url);
		yield return request;

		if (request.error != null)
		{
			Debug.Log("user request error: " + request.error);
			server.FinalizeCancelled();
			yield break;
		}

		Debug.Log(request.text);
		Dictionary<string, object> reply = Prime31.Json.decode(request.text) as Dictionary<string, object>;

		if (reply == null || reply.ContainsKey("Error"))
		{
			MenuController menu = Utils.FindSceneObject<MenuController>();
			// A refused e-mail address has its own message; any other refusal is an invalid
			// sign-in, or on the winner form a failed submission.
			if (reply != null && reply["Error"].ToString() == "InvalidEmail")
				menu.SetLoadingPage(LocalizationUtils.InvalidEmail, LocalizationUtils.InvalidEmailText);
			else if (winnerInfo)
				menu.SetLoadingPage(LocalizationUtils.BonusWinnerSubmit, LocalizationUtils.BonusWinnerSubmitText);
			else
				menu.SetLoadingPage(LocalizationUtils.InvalidLogin, LocalizationUtils.InvalidLoginText);
			server.FinalizeCancelled();
			yield break;
		}

		onReply(reply);
	}
}
