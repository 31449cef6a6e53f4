/*
 * Each test builds its own HostHarness inside a using block, drives it by typed commands or
 * MenuController calls, lets queued work finish with Commands.Settle, then checks the screen text,
 * MenuController state, PlayerPrefs and the shared server's request log. FACEBOOK_USER decides
 * whether a Facebook sign-in can succeed. The constructor sets it to User and Dispose puts back
 * the earlier value, so a test that clears it partway still leaves it as found. Request counts are
 * always taken from a log mark, because the server and its log are shared by the whole class.
 */
using System;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// Facebook sign-in and sign-out, buying credits and crowd support as a player types them, against
/// the server stand-in and the Facebook and billing stand-ins; then FacebookScripts' posting rules.
/// </summary>
public class SocialTests : IClassFixture<GameServerFixture>, IDisposable
{
	/// <summary>
	/// Id, then two name parts: the tests expect Facebook id "1001" and a username of the two parts
	/// joined by a space.
	/// </summary>
	const string User = "1001,Sam,Driver";
	readonly GameServerFixture server;
	/// <summary>
	/// Field initializers run before the constructor body, so this holds the value from before User
	/// is set.
	/// </summary>
	readonly string previousUser = Environment.GetEnvironmentVariable("FACEBOOK_USER");

	public SocialTests(GameServerFixture fixture)
	{
		server = fixture;
		Environment.SetEnvironmentVariable("FACEBOOK_USER", User);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("FACEBOOK_USER", previousUser);
	}

	[Fact]
	public void FacebookSignIn_FailsWithoutAUser_ThenStoresAndRegistersTheProfile_SignOutClearsIt()
	{
		using (HostHarness game = new HostHarness())
		{
			MenuController menu = game.Find<MenuController>();
			// With no Facebook user, sign-in must fail: the Login page stays with a connection
			// error, and the loading page is hidden.
			Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
			game.Do("click SignInButton");
			game.Do("click FacebookButton");
			string screen = game.Screen();
			Assert.Contains("page: Login", screen);
			Assert.Contains(LocalizationUtils.ConnectionError, screen);
			Assert.False(menu.loadingPage.gameObject.activeSelf);
			Assert.False(menu.GetLoginStatus());

			Environment.SetEnvironmentVariable("FACEBOOK_USER", User);
			game.Do("click OkButton");
			// Only requests made from here on count, so the registration check ignores earlier
			// tests' traffic.
			int mark = server.log.Count;
			game.Do("click FacebookButton");
			Assert.Contains("page: Country", game.Screen());
			Assert.Equal("Sam Driver", menu.GetUsername());
			Assert.Equal("1001", menu.GetFacebookID());
			Assert.Contains("1001/picture", PlayerPrefs.GetString("facebook_picture_url"));
			Assert.Contains(server.Requests(mark), r => r.EndsWith("UserRegisterFb.php"));
			Assert.NotEqual("", menu.GetUserID());
			game.Do("key Escape");
			screen = game.Screen();
			Assert.Contains("page: Login", screen);
			Assert.DoesNotContain("FacebookButton", screen);
			Assert.EndsWith("-Disabled", game.Find<ToggleFacebookButton>().buttonEnglish.spriteName);
			game.Do("key Escape");
			game.Do("click SettingsButton");
			game.Do("click SignoutButton");
			Assert.Contains("SignoutButton: [locked]", game.Screen());
			Assert.False(menu.GetLoginStatus());
			// One check for three values: the concatenation is empty only when the user id, the
			// Facebook id and the picture URL are all empty.
			Assert.Equal("", menu.GetUserID() + menu.GetFacebookID() + PlayerPrefs.GetString("facebook_picture_url"));
			Assert.False(FacebookAndroid.isSessionValid());

			// The menu loaded again (as after a race): only its new objects hear the sign-in.
			Application.LoadLevel("Menu");
			Commands.Settle();
			// A fresh mark after the reload: Assert.Single then shows that one registration is
			// sent, not one from the new menu objects and another from the old ones.
			mark = server.log.Count;
			game.Do("click SignInButton");
			game.Do("click FacebookButton");
			Assert.Contains("page: Country", game.Screen());
			Assert.Single(server.Requests(mark), r => r.EndsWith("UserRegisterFb.php"));
		}
	}

	[Fact]
	public void CreditsPage_PurchaseAnswersUnpaid_CreditsStay_UnlessTheTestSaysPaid()
	{
		using (HostHarness game = new HostHarness())
		{
			game.Do("click GetCreditsButton");
			Assert.Contains("page: BuyCredits", game.Screen());
			game.Do("click Buy_money_1");
			// The first purchase is answered unpaid, so the shown balance stays at 100000.
			Assert.Contains("Credits: 100000", game.Screen());

			// Once set, purchases are answered paid: the next one takes the balance from 100000 to
			// 540000.
			IAP.testAnswerPaid = true;
			game.Do("click Buy_money_2");
			Assert.Contains("Credits: 540000", game.Screen());
		}
	}

	[Fact]
	public void CrowdPost_StoresThePostAndEmptiesTheButton_LikesBecomeCrowdPoints()
	{
		// Set before the harness starts, so the bonus contest is open (id 12, ending in 86400
		// seconds) when the menu first loads tournament info.
		server.Get("/admin/tournament?BonusTournamentId=12&BonusTournamentEndDate=86400");
		using (HostHarness game = new HostHarness())
		{
			game.Do("click SignInButton");
			game.Do("click FacebookButton");
			// A bonus race: its results go back to the menu, the score is sent and the tournament reloaded. (After a career
			// qualifier nothing reloads it, and the button does nothing.)
			game.Do("key Escape");
			game.Do("key Escape");
			game.Do("click BonusButton");
			game.Do("click SelectCarButton");
			game.FinishRace();
			MenuController menu = game.Find<MenuController>();
			Assert.Contains("page: Results", game.Screen());

			game.Do("click AskCrowdButton");
			game.Do("type CrowdInput Like my drift!");
			game.Do("click PostButton");
			string postId = menu.GetFacebookPostID();
			Assert.StartsWith("1001_", postId);
			Assert.Equal(ButtonStates.State.Empty, menu.crowdButton.state);
			Assert.Contains("page: Results", game.Screen());

			// Two likes give 200 crowd points once the results are reopened, 100 a like.
			Facebook.AddLike(postId, "Ann");
			Facebook.AddLike(postId, "Bob");
			game.Do("click OkButton");
			game.Do("click CrowdButton");
			Assert.Equal(200, RaceResults.crowdPoints);
			Assert.Contains("CrowdPoints: " + string.Format(LocalizationUtils.Points, 200), game.Screen());
		}
	}

	/// FacebookScripts.PostMessage: without a session it signs in first, without the publish permission it asks for
	/// it, with both it posts at once; a failed sign-in posts nothing and leaves a later sign-in a sign-in.
	[Fact]
	public void PostMessage_SignsInAndAsksPermissionOnlyWhenMissing()
	{
		using (HostHarness game = new HostHarness())
		{
			MenuController menu = game.Find<MenuController>();
			// Counts permission requests: the first post after a plain sign-in asks, a later post
			// does not, and a post after logout asks again.
			int reauthorized = 0;
			FacebookManager.reauthorizationSucceededEvent += () => reauthorized++;

			Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
			menu.PostFacebookMessage("first", null, null, null);
			Commands.Settle();
			Assert.Equal("", menu.GetFacebookPostID());
			Assert.Contains(LocalizationUtils.ConnectionError, game.Screen());

			Environment.SetEnvironmentVariable("FACEBOOK_USER", User);
			// A sign-in alone gives a session without the publish permission, so nothing is posted
			// yet.
			menu.LoginFB(null, null);
			Commands.Settle();
			Assert.Equal("1001", menu.GetFacebookID());
			Assert.Equal("", menu.GetFacebookPostID());

			menu.PostFacebookMessage("second", null, null, null);
			Commands.Settle();
			string first = menu.GetFacebookPostID();
			Assert.StartsWith("1001_", first);
			Assert.Equal(1, reauthorized);

			menu.PostFacebookMessage("third", null, null, null);
			Commands.Settle();
			string second = menu.GetFacebookPostID();
			Assert.NotEqual(first, second);
			Assert.Equal(1, reauthorized);

			// The session is dropped while FACEBOOK_USER is still set, so the next post signs in,
			// asks for the permission and posts, even with an empty message.
			FacebookAndroid.logout();
			menu.PostFacebookMessage("", null, null, null);
			Commands.Settle();
			Assert.NotEqual(second, menu.GetFacebookPostID());
			Assert.Equal(2, reauthorized);
			Assert.True(FacebookAndroid.isSessionValid());
		}
	}
}
