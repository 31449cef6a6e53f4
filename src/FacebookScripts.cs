/*
 * Connects the game to Facebook on Android through the Prime31 plugin. It handles login, fetches
 * the player's profile, posts a promotional link and counts the likes on a post. Start subscribes
 * to the static FacebookManager session and reauthorization events, and OnDestroy removes the same
 * handlers. A post begins in PostMessage, which sets isPosting and then either asks for publish
 * permission at once or logs in first. OnLoginSuccess reads isPosting to decide whether a login
 * continues into posting or only loads profile info, and each path ends by reporting to
 * ServerController with a Finalize call.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class FacebookScripts : MonoBehaviour
{
    private MenuController menuController;
    private ServerController server;
    /// <summary>
    /// Set by PostMessage so the asynchronous login success handler knows to continue into posting.
    /// It is cleared once posting starts or when a login, post or permission request fails.
    /// </summary>
    private bool isPosting;
    /// <summary>
    /// Text of the next post. When it is empty at send time, SendMessage substitutes the localized
    /// crowd support text.
    /// </summary>
    private string postMessage = string.Empty;
    private string postMessageUrl = "http://promo.example/cpd";
    private string postMessageImage = "http://game.example/icon_fb_message.png";
    /// <summary>
    /// Login asks only for read_stream. publish_actions is requested separately, through
    /// reauthorization, when a post needs it.
    /// </summary>
    private string[] readPerms = new string[] { "read_stream" };
    private string[] publishPerms = new string[] { "publish_actions" };

	void Start()
	{
		menuController = Utils.FindSceneObject<MenuController>();
		server = Utils.FindSceneObject<ServerController>();

        FacebookAndroid.init(enableDebugLogging:true);

        // Listen to the FacebookManager events
        FacebookManager.sessionOpenedEvent += OnLoginSuccess;
        FacebookManager.loginFailedEvent += OnLoginFailed;
        FacebookManager.reauthorizationSucceededEvent += OnPostPermissionsGranted;
        FacebookManager.reauthorizationFailedEvent += OnPostPermissionsDismissed;
    }

	void OnDestroy()
	{
        // The events are static: a reloaded scene's new instance must be the only listener.
        FacebookManager.sessionOpenedEvent -= OnLoginSuccess;
        FacebookManager.loginFailedEvent -= OnLoginFailed;
        FacebookManager.reauthorizationSucceededEvent -= OnPostPermissionsGranted;
        FacebookManager.reauthorizationFailedEvent -= OnPostPermissionsDismissed;
    }
	
	public void GetLikes()
	{
        Prime31.Utils.logObject("RequestFacebookPostLikes ");
        // Post id saved earlier under this key. GetString returns an empty string when the key is
        // missing, which cancels at once without a request.
        string post_id = PlayerPrefs.GetString("facebook_post_id");
        Prime31.Utils.logObject("Get likes post_id: " + post_id);

        if (post_id.Length == 0) {
            server.FinalizeCancelled();
            return;
        }

        // The Graph query asks for at most one like object but includes the summary, whose
        // total_count carries the full like count.
        string url = post_id + "?fields=likes.limit(1).summary(true)";
        Facebook.instance.graphRequest(url, delegate(string error, object obj)
        {
            if (error != null || obj == null) {
                Debug.LogError(error);
                server.FinalizeCancelled();
                // On error the crowd points are reset to 0.
                RaceResults.crowdPoints = 0;
                return;
            }

            Dictionary<string, object> dict = obj as Dictionary<string, object>;

            // Stays 0 when the response has no likes field, so the success path still runs and the
            // player gets 0 points.
            int total_count = 0;
            if (dict != null && dict.ContainsKey("likes")) {
                Dictionary<string, object> likes = dict["likes"] as Dictionary<string, object>;
                Dictionary<string, object> summary = likes["summary"] as Dictionary<string, object>;
                total_count = int.Parse(summary["total_count"].ToString());
            }

            Prime31.Utils.logObject(post_id + " LIKES: " + total_count);

            server.FinalizeFBGetLikes();
            // Each like is worth 100 crowd points, so 7 likes give 700.
            RaceResults.crowdPoints = total_count * 100;
            menuController.UpdateResultsTable();       
        });
	}
	
	/// <summary>
	/// Fetches the id, names and large picture URL of the logged-in user, hands them to
	/// MenuController and then reports the login as finished. It runs from OnLoginSuccess only when
	/// no post is pending.
	/// </summary>
	private void RequestFacebookInfo()
	{
		Debug.Log("FB GetInfo()");
		Facebook.instance.graphRequest("me?fields=id,first_name,last_name,picture.type(large)", delegate(string error, object obj) {
			if (error != null || obj == null) {
				Debug.LogError(error);
				server.FinalizeCancelled();
                isPosting = false;
                return;
			}

			Dictionary<string, object> dict = obj as Dictionary<string, object>;
			Dictionary<string, object> picture = dict["picture"] as Dictionary<string, object>;
			Dictionary<string, object> data = picture["data"] as Dictionary<string, object>;
			string fbPictureUrl = (string)data["url"];
			// Display name is the first and last name joined by one space.
			string fbUsername = dict["first_name"].ToString() + " " + dict["last_name"].ToString();
			string fbUserId = dict["id"].ToString();

			menuController.SetFacebookPicture(fbPictureUrl);
			menuController.SetUsername(fbUsername);
			menuController.SetFacebookID(fbUserId);

			Debug.Log("fb id: " + dict["id"].ToString());

			server.FinalizeFBLogin();
		});
	}

	/// <summary>
	/// Stores the message and marks a post as pending. Without a valid session it goes through
	/// Login, whose success handler resumes the post; otherwise it goes straight to the permission
	/// check.
	/// </summary>
	public void PostMessage(string message)
	{
		Debug.Log("FB PostMessage()");
        postMessage = message;
        isPosting = true;
        if (IsSessionValid()) {
			AddPostPermissions();
		}
		else {
			Login();
		}
	}

    public void Logout()
    {
        FacebookAndroid.logout();
    }

	public void Login()
	{
		Debug.Log("FB: login()");
		FacebookAndroid.loginWithReadPermissions(readPerms);		
	}

    /// <summary>
    /// Handler for sessionOpenedEvent. isPosting decides whether this login continues to a post or
    /// only loads the profile.
    /// </summary>
    public void OnLoginSuccess()
    {
        bool isSessionValid = IsSessionValid();
        Debug.Log("FB Login succeeded. isSessionValid: " + isSessionValid);

        if (isPosting) {
            AddPostPermissions();
        }
        else {
            RequestFacebookInfo();
        }

        // Both login outcomes disable the collider on the scene object named Anchor.
        GameObject obj = GameObject.Find("Anchor");
        obj.collider.enabled = false;
    }

    public void OnLoginFailed(string error)
    {
        Debug.Log("FB Login failed: " + error);

        // Unlike the other failure paths, this one passes explicit flags: userCancel false and
        // ignoreErrorPage false.
        server.FinalizeCancelled(userCancel: false, ignoreErrorPage: false);
        isPosting = false;

        GameObject obj = GameObject.Find("Anchor");
        obj.collider.enabled = false;
    }

	/// <summary>
	/// Clears isPosting first, so a later session-opened event only requests profile info and does
	/// not start another post. If publish_actions is already granted it posts directly; otherwise
	/// it asks for that permission and waits for the reauthorization events.
	/// </summary>
	public void AddPostPermissions()
	{
		Debug.Log("FB AddPostPermissions()");
		isPosting = false;
		
		if (HasPermission(publishPerms[0])) {
			SendMessage();
		}
		else {
			// initiate an authorization request that includes the write permissions
			FacebookAndroid.reauthorizeWithPublishPermissions(publishPerms,
                FacebookSessionDefaultAudience.Everyone);
		}
    }

	/// <summary>
	/// Handler for reauthorizationSucceededEvent. The granted permission completes the post started
	/// in AddPostPermissions.
	/// </summary>
	public void OnPostPermissionsGranted()
	{
	    Debug.Log("FB OnPostPermissionsGranted succeeded");
		SendMessage();
    }

	/// <summary>
	/// Publishes postMessage with the promo link, localized title and subtitle, and the icon image.
	/// On success the returned post id goes to MenuController and the server controller is told the
	/// post finished.
	/// </summary>
	private void SendMessage()
	{
		Debug.Log("FB SendMessage()");

        if (postMessage.Length == 0) {
            postMessage = LocalizationUtils.CrowdSupportText;
        }
        string postMessageTitle = LocalizationUtils.CrowdSupportTitle;
        string postMessageText = LocalizationUtils.CrowdSupportSubtitle;

        Facebook.instance.postMessageWithLinkAndLinkToImage(postMessage, postMessageUrl, postMessageTitle,
                postMessageImage, postMessageText, delegate(string error, object obj) {
            if (error != null || obj == null) {
                Debug.LogError(error);
                server.FinalizeCancelled();
                isPosting = false;
                return;
            }

            Dictionary<string, object> dict = obj as Dictionary<string, object>;
            // The reply's id field identifies the newly created post.
            var outId = (string)dict["id"];

            menuController.SetFacebookPostID(outId);

            server.FinalizeFBPostMessage();
            isPosting = false;
        });
	}

	/// <summary>
	/// Handler for reauthorizationFailedEvent. Publish permission was not granted, so the pending
	/// post is cancelled.
	/// </summary>
	public void OnPostPermissionsDismissed(string error)
	{
	    Debug.Log("FB OnPostPermissionsDismissed error: " + error);
        server.FinalizeCancelled();
        isPosting = false;
    }
	
	private bool IsSessionValid()
	{
        return FacebookAndroid.isSessionValid();
	}

	/// <summary>
	/// Scans the session's granted permissions one by one with an exact, case-sensitive string
	/// comparison.
	/// </summary>
	private bool HasPermission(string permission) {
        var permissions = FacebookAndroid.getSessionPermissions();
        foreach (string perm in permissions) {
			if (perm == permission) {
				return true;
			}
		}
		
		return false;
	}
}
