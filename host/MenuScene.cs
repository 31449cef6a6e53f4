// Host: the "Menu" scene builder, what the menu scene file holds, made in code with the real classes and their
// public fields wired. The scene holds Startup, GameController (with its prefabs), Localization and CubemapSettings; the menu
// itself is GameController's menu prefab: the garage car, the NGUI root with the title bar, the pages and their
// buttons, the message templates, the loading page and loading screen, and the server, Facebook, push and state
// controllers. Art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using B = Build;
using State = ButtonStates.State;
using Cond = StateController.DisplayCondition;

/// <summary>
/// Builds the menu scene in code. Build makes the scene-level objects. WirePrefabs fills
/// GameController's prefab fields from static caches. BuildMenu and its Build* helpers put the menu
/// prefab together, in a fixed order, from the shared Menu record of references. Each prefab is
/// built through Prefab or Model, so it is turned into an asset before the controller gets it.
/// </summary>
public static class MenuScene
{
	/// <summary>
	/// Static caches: each stays null until its first build and then holds the same object for
	/// every later call. Every GameController wired through WirePrefabs therefore shares one menu,
	/// animation, sound, localization and upgrades prefab.
	/// </summary>
	static GameObject menuPrefab, animationPrefab, soundPrefab, localizationPrefab, upgradesPrefab;

	/// <summary>
	/// Creates the four scene objects, each with its component added right after the object, and
	/// then wires the controller. WirePrefabs must run before RaceScene.WirePrefabs, because both
	/// write to the same GameController.
	/// </summary>
	public static void Build()
	{
		B.Object("Startup").AddComponent<Startup>();
		B.Object("Localization").AddComponent<Localization>();
		CubemapSettings cubemaps = B.Object("CubemapSettings").AddComponent<CubemapSettings>();
		// Every texture field of CubemapSettings gets a fresh object, so none of them is left
		// unassigned.
		cubemaps.textureLUT = new Texture2D(256, 16);
		cubemaps.diffuse = new Cubemap();
		cubemaps.blur = new Cubemap();
		cubemaps.sharp = new Cubemap();
		GameController gc = B.Object("GameController").AddComponent<GameController>();
		// Sets the menu, animation, sound and localization prefab fields. Race-side fields are
		// left to the next call.
		WirePrefabs(gc);
		RaceScene.WirePrefabs(gc);
	}

	/// Sets GameController's menu, animation, sound and localization prefabs (cached, built once).
	public static void WirePrefabs(GameController gc)
	{
		// Each prefab is built only when its cache is still null. On a second call, all four
		// fields are set from the existing objects without building anything.
		if (animationPrefab == null)
		{
			animationPrefab = Prefab(() =>
			{
				GameObject go = B.Object("Animation");
				// EaseInOut(0, 0, 1, 1) runs from value 0 at time 0 to value 1 at time 1, flat at
				// both ends.
				go.AddComponent<UIAnimationController>().pageTransitionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
				return go;
			});
		}
		if (soundPrefab == null)
		{
			soundPrefab = Prefab(() =>
			{
				GameObject go = B.Object("Sound");
				go.AddComponent<AudioListener>();
				go.AddComponent<AudioSource>();
				return go;
			});
		}
		if (localizationPrefab == null)
		{
			localizationPrefab = Prefab(() =>
			{
				GameObject go = B.Object("Localization");
				go.AddComponent<Localization>();
				return go;
			});
		}
		// The menu prefab is built last. Building it also builds the upgrades prefab (through
		// BuildGarage), the upgrade button template and the leader template, each with its own
		// Prefab call while this one is still open.
		if (menuPrefab == null)
			menuPrefab = Prefab(BuildMenu);
		gc.menuPrefab = menuPrefab;
		gc.animationPrefab = animationPrefab;
		gc.soundPrefab = soundPrefab;
		// The localization prefab goes into the field named localization, not one ending in
		// Prefab.
		gc.localization = localizationPrefab;
	}

	/// The CarUpgrades asset (a prefab, as its Awake demands): three cars and a few upgrades of each kind.
	public static CarUpgrades CarUpgradesPrefab()
	{
		// Built lazily like the other caches. The garage's CarCustomization and any other caller
		// get the same component.
		if (upgradesPrefab == null)
			upgradesPrefab = Prefab(BuildUpgrades);
		// Returns the component, not the object. Callers reach the asset through its gameObject.
		return upgradesPrefab.GetComponent<CarUpgrades>();
	}

	/// Builds an object outside the scene's lifecycle and turns it into a prefab asset.
	static GameObject Prefab(System.Func<GameObject> build)
	{
		// The object is built between BeginBuild and EndBuild, and MakePrefab runs before
		// EndBuild. The object returned is the built root itself. The return value of MakePrefab
		// is not used here, unlike in Model.
		Engine.BeginBuild();
		GameObject go = build();
		Engine.MakePrefab(go);
		Engine.EndBuild();
		return go;
	}

	// ---------------------------------------------------------------- the car data

	/// A model asset (a prefab): a child with a renderer for each material name, as the car code looks them up.
	static GameObject Model(string name, params string[] materials)
	{
		// Model has no BeginBuild/EndBuild of its own and runs inside BuildUpgrades' Prefab call.
		// Example: Model("Rim1", "rim_1") gives a root "Rim1" with one child "rim_1", whose
		// MeshRenderer holds a new material also named "rim_1".
		GameObject go = B.Object(name);
		foreach (string m in materials)
			B.Object(m, go.transform).AddComponent<MeshRenderer>().sharedMaterial = new Material(m) { name = m };
		// The caller gets whatever MakePrefab returns for the root.
		return Engine.MakePrefab(go);
	}

	/// <summary>
	/// Fills the fields every BuyableItem shares, then adds two 64×64 thumbnails, one unlocked and
	/// one locked. The new() constraint lets each upgrade kind be made the same way.
	/// </summary>
	static T Item<T>(int price, int style, int milestone) where T : CarUpgrades.BuyableItem, new()
	{
		T item = new T();
		item.price = price;
		item.stylePoints = style;
		item.unlockMilestone = milestone;
		item.thumbTex = new Texture2D(64, 64);
		item.thumbTexLocked = new Texture2D(64, 64);
		return item;
	}

	static CarUpgrades.ColorUpgrade Paint(string name, Color color, int price, int milestone)
	{
		// A paint always gives 1 style point. Its material is named after the paint and tinted
		// with the same color as its button.
		CarUpgrades.ColorUpgrade c = Item<CarUpgrades.ColorUpgrade>(price, 1, milestone);
		c.buttonColor = color;
		c.material = new Material(name) { name = name, color = color };
		return c;
	}

	static GameObject BuildUpgrades()
	{
		GameObject go = B.Object("CarUpgrades");
		CarUpgrades u = go.AddComponent<CarUpgrades>();
		// The two arrays are read by the same index: car i is carNames[i] at carPrices[i].
		string[] carNames = { "Coupe", "Roadster", "Muscle" };
		int[] carPrices = { 0, 60000, 150000 };
		u.cars = new CarUpgrades.Car[carNames.Length];
		for (int i = 0; i < carNames.Length; i++)
		{
			// Style points are 1, 2 and 3 for cars 0 to 2. Only car 2 ("Muscle") has an unlock
			// milestone, of 1.
			CarUpgrades.Car car = Item<CarUpgrades.Car>(carPrices[i], 1 + i, i == 2 ? 1 : 0);
			car.name = carNames[i];
			car.thumbTex.name = car.name;	// the car's logo on the car select page
			// Worked values for cars 0, 1, 2: power 0.3, 0.4, 0.5; handling 0.4 for all; brakes
			// 0.3, 0.35, 0.4.
			car.performancePower = 0.3f + 0.1f * i;
			car.performanceHandling = 0.4f;
			car.performanceBreaks = 0.3f + 0.05f * i;
			// Each car gets its own body and decal models, named with its index, with one child
			// renderer for each material name listed.
			car.model = Model("CarBody" + i, "paint", "windows", "windows_decal", "rear_lights");
			car.decalMesh = Model("DecalMesh" + i, "default_decal", "user_decal", "sponsor_decal");
			car.defaultDecal = new Texture2D(256, 256);
			u.cars[i] = car;
		}
		// Red is free. Blue costs 5000. Black costs 8000 and unlocks at milestone 1. Every other
		// paint is at milestone 0.
		u.bodyColors = new[] { Paint("paint_red", Color.red, 0, 0), Paint("paint_blue", Color.blue, 5000, 0), Paint("paint_black", Color.black, 8000, 1) };
		u.windowColors = new[] { Paint("windows_clear", Color.white, 0, 0), Paint("windows_dark", Color.gray, 3000, 0) };
		u.rimColors = new[] { Paint("rim_silver", Color.white, 0, 0), Paint("rim_gold", Color.yellow, 4000, 0) };
		u.rims = new CarUpgrades.ModelUpgrade[2];
		for (int i = 0; i < u.rims.Length; i++)
		{
			// Rim 0 is free with 1 style point. Rim 1 costs 6000 with 2.
			u.rims[i] = Item<CarUpgrades.ModelUpgrade>(i * 6000, 1 + i, 0);
			u.rims[i].model = Model("Rim" + i, "rim_" + i);
		}
		// One spoiler per car (their own, index = car index), then shared ones; a null model means none.
		u.spoilers = new CarUpgrades.ModelUpgrade[u.cars.Length + 2];
		for (int i = 0; i < u.spoilers.Length; i++)
		{
			// With three cars the array has 5 entries. Entries 0 to 2 are free with a null model.
			// Entries 3 and 4 cost 7000 and get the models "Spoiler3" and "Spoiler4".
			u.spoilers[i] = Item<CarUpgrades.ModelUpgrade>(i < u.cars.Length ? 0 : 7000, 1, 0);
			u.spoilers[i].model = i < u.cars.Length ? null : Model("Spoiler" + i, "paint_spoiler");
		}
		u.userDecals = new CarUpgrades.TextureUpgrade[2];
		for (int i = 0; i < u.userDecals.Length; i++)
		{
			u.userDecals[i] = Item<CarUpgrades.TextureUpgrade>(i * 2500, 1, 0);
			// Decal 0 is free and has no texture. Decal 1 costs 2500 and has a 256×256 texture.
			u.userDecals[i].texture = i == 0 ? null : new Texture2D(256, 256);
		}
		u.sponsorDecals = new[] { new Texture2D(256, 256), new Texture2D(256, 256) };
		u.exhaustSounds = new CarUpgrades.SoundUpgrade[2];
		for (int i = 0; i < u.exhaustSounds.Length; i++)
		{
			u.exhaustSounds[i] = Item<CarUpgrades.SoundUpgrade>(i * 3000, 1, 0);
			// Each exhaust sound holds three clips. Sound 0 is free and sound 1 costs 3000.
			u.exhaustSounds[i].sounds = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
		}
		u.tireSmokes = new CarUpgrades.ParticleUpgrade[2];
		for (int i = 0; i < u.tireSmokes.Length; i++)
		{
			u.tireSmokes[i] = Item<CarUpgrades.ParticleUpgrade>(i * 2000, 1, 0);
			u.tireSmokes[i].color = i == 0 ? Color.white : Color.blue;
			// Model gives the root a child "smoke" with a renderer. The two lines after it add a
			// second MeshRenderer with its own "smoke" material, and a ParticleEmitter, to the
			// root itself, after MakePrefab has returned it.
			GameObject smoke = Model("Smoke" + i, "smoke");
			B.Add<MeshRenderer>(smoke).sharedMaterial = new Material("smoke") { name = "smoke" };
			B.Add<ParticleEmitter>(smoke);
			u.tireSmokes[i].particles = smoke;
		}
		u.performanceUpgrades = new CarUpgrades.PerformanceBuyableItem[3];
		for (int i = 0; i < u.performanceUpgrades.Length; i++)
		{
			// Prices are 0, 20000 and 40000. Only the third has a milestone, of 2.
			CarUpgrades.PerformanceBuyableItem p = Item<CarUpgrades.PerformanceBuyableItem>(i * 20000, 1, i == 2 ? 2 : 0);
			// All three stats get the same boost: 0, then 0.1, then 0.2.
			p.performancePower = p.performanceHandling = p.performanceBreaks = i == 0 ? 0 : 0.1f * i;
			u.performanceUpgrades[i] = p;
		}
		return go;
	}

	// ---------------------------------------------------------------- the menu prefab

	class Menu
	{
		/// <summary>
		/// Passes references between the Build* steps. Each step reads what earlier steps stored
		/// here: the rotator, anchor, pages, messages and loading screen.
		/// </summary>
		public MenuController mc;
		public StateController states;
		public ServerController server;
		public ObjectRotator rotator;
		public GameObject leaderTemplate;
		public Transform anchor, pages, messages;
		/// <summary>
		/// Keyed by page object name. Add with a name already used would overwrite the entry, while
		/// both page objects would still exist.
		/// </summary>
		public Dictionary<string, Page> page = new Dictionary<string, Page>();
		public GameObject loadingScreen;
		public Page Add(string name, string titleKey, string subtitleKey = "")
		{
			// Pages start inactive under the Pages container. Their title and subtitle are
			// localization keys, not display text.
			Page p = B.Object(name, pages, false).AddComponent<Page>();
			p.pageTitle = titleKey;
			p.pageSubtitle = subtitleKey;
			page[name] = p;
			return p;
		}
	}

	static GameObject Button(string name, Transform parent, string key)
	{
		// The same string is both the label text and its localize key, so the raw key shows until
		// localization replaces it.
		return B.Button(name, parent, key, key);
	}

	static UILabel Label(string name, Transform parent, string text, string key = null)
	{
		// Returns the UILabel, not the object, so callers can store it straight into label fields.
		return B.Label(name, parent, text, key).GetComponent<UILabel>();
	}

	/// ButtonStates with one child per state shown (named after it, as ButtonStates switches them).
	static ButtonStates States(GameObject button, params State[] states)
	{
		// Example: States(b, State.Normal, State.Locked) adds children "Normal" showing "[normal]"
		// and "Locked" showing "[locked]". The children are made before ButtonStates is added.
		foreach (State s in states)
			Label(s.ToString(), button.transform, "[" + s.ToString().ToLowerInvariant() + "]");
		return button.AddComponent<ButtonStates>();
	}

	/// The "Locked" state child lies in front of its button with a collider of its own: it takes the tap while shown.
	static ButtonStates LockTakesTap(ButtonStates states)
	{
		// Needs a ButtonStates built with State.Locked. Without that child, Find returns null and
		// the next line throws.
		Transform locked = states.transform.Find("Locked");
		// A negative local z is what Commands.Deliver checks when it passes a tap from a button to
		// one of its own clickable children. This is why the locked overlay receives taps meant
		// for the button.
		locked.localPosition = new Vector3(0, 0, -1);
		B.Add<BoxCollider>(locked.gameObject);
		return states;
	}

	static SwitchPage Switch(GameObject button, Page next, Cond when = Cond.Always, Page cancel = null)
	{
		// With the defaults, the switch always goes to next and has no cancel page.
		SwitchPage s = button.AddComponent<SwitchPage>();
		s.nextPage = next;
		s.whenToDisplay = when;
		s.cancelPage = cancel;
		return s;
	}

	static PowerBar Bar(string name, Transform parent)
	{
		// The bar's fill is a child object named "Fill" carrying a UISprite with sprite
		// "bar_fill".
		PowerBar bar = B.Object(name, parent).AddComponent<PowerBar>();
		bar.fill = B.Object("Fill", bar.transform).transform;
		B.Add<UISprite>(bar.fill.gameObject).spriteName = "bar_fill";
		return bar;
	}

	static GameObject BuildMenu()
	{
		Menu m = new Menu();
		// Every menu object is parented under this root, so turning the root into a prefab takes
		// the whole menu with it.
		GameObject root = B.Object("Menu");
		// The garage is built first. BuildCars later needs its rotator and car camera through
		// m.rotator.
		m.rotator = BuildGarage(root.transform);
		m.mc = B.Object("MenuController", root.transform).AddComponent<MenuController>();
		m.states = B.Object("StateController", root.transform).AddComponent<StateController>();
		m.server = B.Object("ServerController", root.transform).AddComponent<ServerController>();
		// ServerController gets a validity window of 5 minutes. The loading page is wired into it
		// later, in BuildLoading.
		m.server.internetValidityMinutes = 5;
		B.Object("Facebook", root.transform).AddComponent<FacebookScripts>();
		GameObject push = B.Object("Push", root.transform);
		push.AddComponent<ECPNManager>();
		push.AddComponent<PushWrapper>();
		B.Object("Notification", root.transform).AddComponent<Notification>();

		// NGUI root: camera, anchor (its collider blocks input during page transitions), slide positions.
		UIRoot ui = B.Object("UI", root.transform).AddComponent<UIRoot>();
		// MenuController reaches the NGUI root through this field.
		m.mc.menuRoot = ui;
		GameObject cam = B.Object("Camera", ui.transform);
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();
		m.anchor = B.Object("Anchor", cam.transform).transform;
		// The anchor's collider starts disabled. Commands.InputBlocked counts an enabled collider
		// on an active object named "Anchor" as a running transition, so input is open at first.
		// IsClickable also never treats the anchor as a widget.
		m.anchor.gameObject.AddComponent<BoxCollider>().enabled = false;
		B.Object("TargetCenter", m.anchor);
		m.states.leftPosition = B.Object("LeftPosition", m.anchor).transform;
		// The left and right slide positions sit 20 units either side of the anchor's center.
		m.states.leftPosition.localPosition = new Vector3(-20, 0, 0);
		m.states.rightPosition = B.Object("RightPosition", m.anchor).transform;
		m.states.rightPosition.localPosition = new Vector3(20, 0, 0);

		// Title bar and the top bar, on every page.
		m.mc.titleLabel = Label("PageTitle", m.anchor, "", "PageMainTitle");
		// Label adds a UILocalize whenever the key is not null, so the subtitle gets one even with
		// an empty key.
		m.mc.subtitleLabel = Label("PageSubtitle", m.anchor, "", "");
		m.mc.subtitleLabel.GetComponent<UILocalize>().key = "";
		Label("CreditsTitle", m.anchor, "", "MenuCredits");
		// No key is given, so Credits has no UILocalize, unlike CreditsTitle above it.
		m.mc.credits = Label("Credits", m.anchor, "");
		Button("BackButton", m.anchor, "NavBack").AddComponent<SwitchPageBack>();
		Button("GetCreditsButton", m.anchor, "NavGetCredits").AddComponent<GetMoreCreditsButton>();

		// Pages and message templates are kept in separate containers under the anchor.
		// BuildMessages and Page lookups like m.page rely on this split.
		m.pages = B.Object("Pages", m.anchor).transform;
		m.messages = B.Object("Messages", m.anchor).transform;
		// Pages are made first, so buttons can point at any of them.
		Page main = m.mc.mainPage = m.Add("MainMenu", "PageMainTitle");
		m.mc.loginPage = m.Add("Login", "MenuCareerMode", "PageLoginSub");
		m.mc.country = m.Add("Country", "PageCountryTitle", "PageCountrySub");
		m.mc.stage = m.Add("Stage", "PageStageTitle", "PageStageSub");
		m.mc.minigames = m.Add("MiniGames", "PageMiniGamesTitle", "PageMiniGamesSub");
		m.mc.carSelect = m.Add("CarSelect", "PageCarSelectTitle");
		m.mc.readyToPlay = m.Add("ReadyToPlay", "PageReadyTitle");
		m.mc.readyToPlaySpecial = m.Add("ReadyToPlaySpecial", "PageReadyTitle");
		m.mc.resultsPage = m.Add("Results", "PageResultsTitle");
		// From here the pages that MenuController refers to are stored in its fields. Garage,
		// Customize, Settings, CrowdSupport and WinnerInfo are reached only through m.page.
		m.mc.leaderPage = m.Add("LeaderboardsTournament", "PageLeaderboardsTitle");
		m.mc.leaderWinnerPage = m.Add("LeaderboardsTournamentWinner", "PageLeaderboardsTitle", "PageWinnerSub");
		m.mc.leaderBonusPage = m.Add("LeaderboardsBonus", "PageLeaderboardsBonusTitle");
		m.mc.buyCashPage = m.Add("BuyCredits", "PageBuyCreditsTitle");
		m.mc.sponsorePage = m.Add("Sponsor", "PageSponsorTitle");
		m.Add("Garage", "PageGarageTitle");
		m.Add("Customize", "PageCustomizeTitle");
		m.Add("Settings", "PageSettingsTitle");
		m.Add("CrowdSupport", "PageCrowdTitle", "PageCrowdSub");
		m.Add("WinnerInfo", "PageWinnerInfoTitle", "PageWinnerInfoSub");
		m.states.startPage = main;
		// The main page is both the first page shown and a default back target.
		m.states.defaultBacks.Add(main);

		// Order matters. BuildLoading sets m.loadingScreen, which BuildCareer gives to the Play
		// buttons. BuildCars uses the rotator from BuildGarage. BuildScores and BuildSettings add
		// message templates to m.messages.
		BuildMessages(m);
		BuildLoading(m);
		BuildMain(m);
		BuildCareer(m);
		BuildCars(m);
		BuildScores(m);
		BuildSettings(m);
		return root;
	}

	static ObjectRotator BuildGarage(Transform root)
	{
		GameObject garage = B.Object("Garage", root);
		CarCustomization custom = garage.AddComponent<CarCustomization>();
		// The garage customizes the car's look only, with audio and smoke left out.
		custom.customizeAudioAndSmoke = false;
		custom.carUpgrades = CarUpgradesPrefab();
		custom.lockedMaterial = new Material("locked") { name = "locked" };
		Transform stage = B.Object("Turntable", garage.transform).transform;
		GameObject car = B.Object("Car", garage.transform);
		// An empty attachment child is made under "Car" for each name in this list.
		foreach (string attach in new[] { "CarModel", ":ctr__spoiler", "frontLeftWheel", "frontRightWheel", "rearLeftWheel", "rearRightWheel" })
			B.Object(attach, car.transform);
		custom.car = car;
		car.AddComponent<CarCustomizationScene>().stage = stage;	// puts the car on the turntable at Start
		GameObject cam = B.Object("CarCamera", garage.transform);
		// The car camera sits 2 up and 6 back from the garage origin.
		cam.transform.localPosition = new Vector3(0, 2, -6);
		cam.AddComponent<Camera>();
		ObjectRotator rotator = garage.AddComponent<ObjectRotator>();
		rotator.target = stage;
		rotator.targetCamera = cam.transform;
		// The list starts empty. CarView adds the car select, garage and customize pages to it.
		rotator.rotationPages = new List<GameObject>();
		return rotator;
	}

	/// A message template: a Page (for defaultNext) with "Title" and "Text" labels on its one tutorial page and an OK
	/// button whose Tutorial tap, past that page, closes it through MenuController.CloseMessage.
	static GameObject Message(string name, Transform parent, string titleKey, string textKey, bool active = false)
	{
		// Built inactive by default. Structure: name/Content/Page1/{Title, Text}, plus
		// Content/OkButton and the Dot and DotActive indicators that TutorialTap adds under
		// Content.
		GameObject msg = B.Object(name, parent, active);
		msg.AddComponent<Page>();
		Transform content = B.Object("Content", msg.transform).transform;
		Transform body = B.Object("Page1", content).transform;
		// The title and text keys also serve as the first display text, as in Button.
		Label("Title", body, titleKey, titleKey);
		Label("Text", body, textKey, textKey);
		TutorialTap(Button("OkButton", content, "NavOk"), content);
		return msg;
	}

	/// A Tutorial on the button turns the pages beside it; past the last it closes its message through MenuController.
	static void TutorialTap(GameObject button, Transform content)
	{
		// The indicators are made as siblings of the button under the given container. DotActive
		// is shifted 10 units right of Dot.
		Tutorial t = button.AddComponent<Tutorial>();
		t.useMenuController = true;
		t.pageIndicator = B.Object("Dot", content);
		t.pageIndicatorActive = B.Object("DotActive", content);
		t.pageIndicatorActive.transform.localPosition = new Vector3(10, 0, 0);
	}

	static void BuildMessages(Menu m)
	{
		MenuController mc = m.mc;
		// The generic message template has empty title and text keys.
		mc.baseExtraPage = Message("Message", m.messages, "", "");
		// Each push template adds a Refresh object and a ContinueBox with its own Tutorial-driven
		// button, beside the OK button that Message already made.
		foreach (string name in new[] { "PushMessage", "PushBonusWinner", "CustomPushMessage" })
		{
			GameObject push = Message(name, m.messages, "", "");
			// Continues to the page the push message leads to (its defaultNext), after refreshing the tournament: the
			// press starts the refresh, the release closes the message as OK does.
			UpdateTournamentData refresh = B.Object("Refresh", push.transform).AddComponent<UpdateTournamentData>();
			refresh.useParentNextPage = true;
			Transform box = B.Object("ContinueBox", push.transform).transform;
			GameObject go = Button("ContinueButton", box, "NavContinue");
			TutorialTap(go, box);
			// Tied to OnPress, this UIButtonMessage calls OnClick on the Refresh object. A tap
			// delivered as press, release and click fires it before the Tutorial on the same
			// button handles the click.
			UIButtonMessage press = go.AddComponent<UIButtonMessage>();
			press.trigger = UIButtonMessage.Trigger.OnPress;
			press.target = refresh.gameObject;
			press.functionName = "OnClick";
		}
		// Found by name under Messages. The lookups hold because every template in that container
		// gets a distinct name.
		mc.pushExtraPage = m.messages.Find("PushMessage").gameObject;
		mc.pushBonusWinner = m.messages.Find("PushBonusWinner").gameObject;
		mc.customPushExtraPage = m.messages.Find("CustomPushMessage").gameObject;

		// The career tutorial: pages Page1..Page3 beside the touch area; tapping past the last closes it for good.
		GameObject tutorial = B.Object("TutorialCareer", m.messages, false);
		tutorial.AddComponent<Page>();
		Transform content = B.Object("Content", tutorial.transform).transform;
		// Here the pages are labels directly under Content, named Page1 to Page3, with no
		// title/text split.
		for (int i = 1; i <= 3; i++)
			Label("Page" + i, content, "", "TutorialCareer" + i);
		TutorialTap(Button("TutorialNext", content, "NavNext"), content);
		mc.tutorialCareer = tutorial;
	}

	static void BuildLoading(Menu m)
	{
		// The loading object is created active. Commands.Busy treats an active LoadingPage as
		// busy.
		GameObject loading = B.Object("Loading", m.anchor);
		Label("LoadingText", loading.transform, "", "MsgLoading");
		LoadingPage lp = loading.AddComponent<LoadingPage>();
		m.mc.loadingPage = lp;
		// MenuController and ServerController share one LoadingPage.
		m.server.loadingPage = lp;

		m.loadingScreen = LoadingScreen(m.anchor);
	}

	/// The race loading screen (inactive): shown by the Play button, it loads environment and layout, then waits for Start.
	public static GameObject LoadingScreen(Transform parent)
	{
		// Public so other builders can make the same screen. It starts inactive, and ObjectsOnOff
		// on the Play buttons turns it on.
		GameObject screen = B.Object("LoadingScreen", parent, false);
		screen.AddComponent<UIPanel>();
		StartSelectedGame start = screen.AddComponent<StartSelectedGame>();
		start.texOverlay = B.Object("LayoutImage", screen.transform).AddComponent<UITexture>();
		// The single-space key is not null, so Label adds a UILocalize, which is what the field
		// stores.
		start.locCountry = B.Label("LoadingCountry", screen.transform, "", " ").GetComponent<UILocalize>();
		start.locTrack = B.Label("LoadingTrack", screen.transform, "", " ").GetComponent<UILocalize>();
		GameObject startButton = Button("StartButton", screen.transform, "NavStart");
		// The Start button starts hidden. Its UIButtonMessage calls FadeOut on the screen object.
		startButton.SetActive(false);
		UIButtonMessage fade = startButton.AddComponent<UIButtonMessage>();
		fade.target = screen;
		fade.functionName = "FadeOut";
		start.startButton = startButton;
		return screen;
	}

	static void BuildMain(Menu m)
	{
		MenuController mc = m.mc;
		Transform page = mc.mainPage.transform;
		Transform from = B.Object("MainButtonsFrom", m.anchor).transform;
		// Groups slide from 10 units below to the "to" point at the anchor's center. Both groups
		// share the same two transforms.
		from.localPosition = new Vector3(0, -10, 0);
		Transform to = B.Object("MainButtonsTo", m.anchor).transform;
		mc.mainButtons = SlideIn("MainButtons", page, from, to);
		mc.mainTopButtons = SlideIn("TopButtons", page, from, to);
		Transform buttons = mc.mainButtons.transform;

		GameObject career = Button("CareerButton", buttons, "MenuCareerMode");
		career.AddComponent<SetPlayMode>().mode = MenuController.PlayMode.Career;
		career.AddComponent<SetLabels>();
		// Career mode is set, then the page switches to the country list.
		Switch(career, mc.country);
		GameObject practice = Button("PracticeButton", buttons, "MenuPracticeMode");
		practice.AddComponent<SetPlayMode>().mode = MenuController.PlayMode.Practice;
		practice.AddComponent<SetLabels>();
		Switch(practice, mc.country);
		GameObject bonus = Button("BonusButton", buttons, "MenuBonusLevel");
		// The bonus button can show Normal, Locked or Green.
		mc.bonusButton = States(bonus, State.Normal, State.Locked, State.Green);
		bonus.AddComponent<SetPlayMode>().mode = MenuController.PlayMode.Bonus;
		bonus.AddComponent<SetLabels>();
		// Signed in, the tap loads the tournament info (the bonus countdown) on the way to the car select.
		UpdateTournamentData bonusData = bonus.AddComponent<UpdateTournamentData>();
		bonusData.whenToDisplay = Cond.LoggedIn;
		bonusData.switchErrorWhenDontDisplay = true;
		bonusData.errorPage = mc.loginPage;
		bonusData.nextPage = mc.carSelect;
		GameObject garage = Button("GarageButton", buttons, "NavGarage");
		mc.garageButton = States(garage, State.Normal);
		// The "New" badge on the garage button starts hidden.
		B.Label("New", garage.transform, "", "GarageNew").SetActive(false);
		Switch(garage, m.page["Garage"]);

		Transform top = mc.mainTopButtons.transform;
		// Signing in is for the career: the mode is set on the way.
		GameObject signIn = Button("SignInButton", top, "NavSignIn");
		signIn.AddComponent<SetPlayMode>().mode = MenuController.PlayMode.Career;
		signIn.AddComponent<SetLabels>();
		// The switch to the login page happens only when not logged in.
		Switch(signIn, mc.loginPage, Cond.NotLoggedIn);
		Switch(Button("SettingsButton", top, "NavSettings"), m.page["Settings"]);
		// Opens a message with the help title and text keys.
		ShowMessage help = Button("HelpButton", top, "NavHelp").AddComponent<ShowMessage>();
		help.title = "MsgHelpTitle";
		help.text = "MsgHelpText";

		// Sign in: name and e-mail, or Facebook; both go on to the country page.
		Transform login = mc.loginPage.transform;
		UIInput user = B.Object("UsernameInput", login).AddComponent<UIInput>();
		// The collider makes the input clickable. Commands.Type finds inputs by object name among
		// active objects, and the last match wins. EmailInput on the WinnerInfo page shares this
		// name, so only the page that is open is matched while the other is inactive.
		B.Add<BoxCollider>(user.gameObject);
		user.label = Label("Label", user.transform, "");
		UIInput mail = B.Object("EmailInput", login).AddComponent<UIInput>();
		B.Add<BoxCollider>(mail.gameObject);
		mail.label = Label("Label", mail.transform, "");
		LoginButton lb = Button("LoginButton", login, "NavLogin").AddComponent<LoginButton>();
		lb.usernameInput = user;
		lb.emailInput = mail;
		lb.nextPage = mc.country;
		GameObject fb = Button("FacebookButton", login, "NavFacebook");
		LoginFacebookButton lfb = fb.AddComponent<LoginFacebookButton>();
		lfb.nextPage = mc.country;
		// Lists the Facebook button, plus one sprite child for each language version of it.
		ToggleFacebookButton toggle = B.Object("FacebookToggle", login).AddComponent<ToggleFacebookButton>();
		toggle.buttons = new[] { fb };
		toggle.buttonEnglish = B.Object("FacebookEnglish", toggle.transform).AddComponent<UISprite>();
		toggle.buttonArabic = B.Object("FacebookArabic", toggle.transform).AddComponent<UISprite>();
		toggle.buttonFrench = B.Object("FacebookFrench", toggle.transform).AddComponent<UISprite>();
	}

	/// A button group that slides in when the main page opens; MainMenuButton drops the tween when it ends.
	static TweenTransform SlideIn(string name, Transform parent, Transform from, Transform to)
	{
		GameObject go = B.Object(name, parent);
		// The tween calls DestroySelf on its own object when it ends, after 0.5 seconds.
		go.AddComponent<MainMenuButton>();
		TweenTransform tween = go.AddComponent<TweenTransform>();
		tween.from = from;
		tween.to = to;
		tween.duration = 0.5f;
		tween.eventReceiver = go;
		tween.callWhenFinished = "DestroySelf";
		return tween;
	}

	static void BuildCareer(Menu m)
	{
		MenuController mc = m.mc;
		// Country: choosing one goes on to the stages (career) or the mini-games (practice).
		Transform country = mc.country.transform;
		UpdateTournamentData refresh = country.gameObject.AddComponent<UpdateTournamentData>();
		// The tournament data is refreshed each time the country page is enabled, and only when
		// logged in.
		refresh.target = UpdateTournamentData.Target.OnEnable;
		refresh.whenToDisplay = Cond.LoggedIn;
		// Enum values 0 to kCountryCount − 1 are cast in turn. Each button is named "Country" plus
		// the enum name and keyed by LocalizationUtils.
		for (int i = 0; i < MenuController.kCountryCount; i++)
		{
			MenuController.Country c = (MenuController.Country)i;
			GameObject b = Button("Country" + c, country, LocalizationUtils.CountryToMenuCountryKey(c));
			b.AddComponent<SetCountry>().country = c;
			b.AddComponent<SetLabels>();
			// In career mode the switch goes to the stage page. Otherwise it goes to its cancel
			// page, the mini-games.
			Switch(b, mc.stage, Cond.CareerMode, mc.minigames);
		}

		// Stages: the qualifier and final of the country, then the regional ones.
		Transform stage = mc.stage.transform;
		// ResetInitStage runs each time the stage page is enabled.
		stage.gameObject.AddComponent<ResetInitStage>().target = ResetInitStage.Target.OnEnable;
		mc.tournamentTimeLeft = Label("TournamentTimeLeft", stage, "");
		RedirectLabel qualif = mc.stageCountryQualif = B.Object("StageCountryQualif", stage).AddComponent<RedirectLabel>();
		RedirectLabel final = mc.stageCountryFinal = B.Object("StageCountryFinal", stage).AddComponent<RedirectLabel>();
		SetStageNames names = stage.gameObject.AddComponent<SetStageNames>();
		names.stageLabel1 = qualif;
		names.stageLabel2 = final;
		ButtonStates[] stageButtons = new ButtonStates[4];
		for (int n = 1; n <= 4; n++)
		{
			// Stages 1 and 2 have no key. Their buttons are made through B.Button with empty text
			// and no UILocalize, and get their names from the RedirectLabels below. Stage 3 uses
			// "MenuRegionalQualif" and stage 4 "MenuRegionalFinal".
			string key = n == 3 ? "MenuRegionalQualif" : n == 4 ? "MenuRegionalFinal" : null;
			GameObject b = key != null ? Button("Stage" + n + "Button", stage, key) : B.Button("Stage" + n + "Button", stage, "");
			// Each stage button can show Locked, Green or Completed, and its Locked overlay takes
			// the tap while shown.
			stageButtons[n - 1] = LockTakesTap(States(b, State.Locked, State.Green, State.Completed));
			b.AddComponent<TmpSetStage>().stageNumber = n;
			b.AddComponent<SetLabels>();
			// Odd stages (1, 3) lead to the mini-games and even stages (2, 4) to car select.
			Switch(b, n % 2 == 1 ? mc.minigames : mc.carSelect);
		}
		// B.LabelOf reaches each button's "Label" child, so the qualifier and final redirect into
		// the first two stage buttons.
		qualif.redirectLabels = new List<UILabel> { B.LabelOf(stageButtons[0].gameObject) };
		final.redirectLabels = new List<UILabel> { B.LabelOf(stageButtons[1].gameObject) };
		mc.stageButton1 = stageButtons[0];
		mc.stageButton2 = stageButtons[1];
		mc.stageButton3 = stageButtons[2];
		mc.stageButton4 = stageButtons[3];
		// Loading scores and going to the leaderboard happens only when logged in.
		LoadScores scores = Button("LeaderboardsButton", stage, "NavLeaderboards").AddComponent<LoadScores>();
		scores.nextPage = mc.leaderPage;
		scores.whenToDisplay = Cond.LoggedIn;

		// Mini-games of the qualifier stages (and of practice).
		Transform games = mc.minigames.transform;
		mc.skillPointsMinigamesTitle = Label("SkillPointsTitle", games, "", "MenuSkillPoints");
		mc.skillPointsMinigames = Label("SkillPoints", games, "");
		// The order here sets the indices read below: 0 Donut, 1 Figure8, 2 Esses, 3 Slalom.
		MenuController.Track[] tracks = { MenuController.Track.Donut, MenuController.Track.Figure8, MenuController.Track.Esses, MenuController.Track.Slalom };
		GameObject[] gameButtons = new GameObject[tracks.Length];
		for (int i = 0; i < tracks.Length; i++)
		{
			// Buttons are named after the track, for example "DonutButton", and keyed by
			// StartSelectedGame.TrackToKey.
			gameButtons[i] = Button(tracks[i] + "Button", games, StartSelectedGame.TrackToKey(tracks[i]));
			gameButtons[i].AddComponent<SetMiniGame>().gameMode = tracks[i];
			Switch(gameButtons[i], mc.carSelect);
		}
		mc.miniGameDonut = gameButtons[0];
		mc.miniGameFigure8 = gameButtons[1];
		mc.miniGameEsses = gameButtons[2];
		mc.miniGameSlalom = gameButtons[3];

		// Ready to race: the Play button opens the loading screen, which starts the race.
		foreach (Page ready in new[] { mc.readyToPlay, mc.readyToPlaySpecial })
		{
			// The normal and special ready pages each get one Play button, with distinct names so
			// commands can tell them apart.
			GameObject play = Button(ready == mc.readyToPlay ? "PlayButton" : "PlaySpecialButton", ready.transform, "NavPlay");
			LockTakesTap(States(play, State.Normal, State.Locked));
			play.AddComponent<PlayButtonLocker>();
			// A click turns the shared loading screen on.
			ObjectsOnOff open = play.AddComponent<ObjectsOnOff>();
			open.target = ObjectsOnOff.Target.OnClick;
			open.activate = ObjectsOnOff.Switch.On;
			open.objects = new[] { m.loadingScreen };
		}
		// These score labels exist only on the normal ready page.
		mc.playerPosLabel = Label("PlayerPosition", mc.readyToPlay.transform, "");
		mc.playerTopScoreLabel = Label("PlayerTopScore", mc.readyToPlay.transform, "");
		mc.playerCurrentScoreLabel = Label("PlayerCurrentScore", mc.readyToPlay.transform, "");
		// Shares its name with the stage page's button. Commands.FindClickable keeps the last one
		// made among clickable matches, so while only one of the two pages is open, that page's
		// button is the one found.
		LoadScores readyScores = Button("LeaderboardsButton", mc.readyToPlay.transform, "NavLeaderboards").AddComponent<LoadScores>();
		readyScores.nextPage = mc.leaderPage;
		readyScores.whenToDisplay = Cond.LoggedIn;
		StartLevel debug = Button("DebugLevelsButton", mc.readyToPlay.transform, "NavDebugLevels").AddComponent<StartLevel>();
		// StartLevel reuses the StartSelectedGame on the shared loading screen.
		debug.loadingScreen = m.loadingScreen.GetComponent<StartSelectedGame>();
		// The whole test track in one scene, as TestingGUI's RESTART loads it.
		Button("TestTrackButton", mc.readyToPlay.transform, "NavTestTrack").AddComponent<StartGameButton>().levelName = "TestWholeTrack";
	}

	static void BuildCars(Menu m)
	{
		MenuController mc = m.mc;
		ObjectRotator rotator = m.rotator;
		// The car camera is the "CarCamera" that BuildGarage made.
		GameObject carCamera = rotator.targetCamera.gameObject;
		mc.carCamera = carCamera.GetComponent<Camera>();

		// Car select (the race flow): owned cars only, select and go on.
		Transform select = mc.carSelect.transform;
		// ResetCar sits on the car select page itself.
		select.gameObject.AddComponent<ResetCar>();
		CarView(select, carCamera, rotator);
		// On car select, browsing steps through owned cars only. The garage's buttons below step
		// through every car.
		Button("PrevCarButton", select, "NavPrev").AddComponent<SelectNextCar>().direction = SelectNextCar.ChangeDirection.PrevOwned;
		Button("NextCarButton", select, "NavNext").AddComponent<SelectNextCar>().direction = SelectNextCar.ChangeDirection.NextOwned;
		mc.carLogo = B.Object("CarLogo", select).AddComponent<UITexture>();
		GameObject carState = B.Object("CarState", select);
		// The car's state can be Normal, Buyable or Locked, with the price label inside the state
		// object.
		mc.carUIState = States(carState, State.Normal, State.Buyable, State.Locked);
		mc.carPriceLabel = Label("CarPrice", carState.transform, "");
		GameObject choose = B.Button("SelectCarButton", select, "");
		// The select button has no key. MenuController writes its label text directly through this
		// field.
		mc.carSelectButton = B.LabelOf(choose);
		choose.AddComponent<SetCar>();
		// In special mode selecting a car goes to the special ready page. Otherwise it goes to its
		// cancel page, the normal ready page.
		Switch(choose, mc.readyToPlaySpecial, Cond.SpecialMode, mc.readyToPlay);
		mc.powerBar = Bar("PowerBar", select);
		mc.brakeBar = Bar("BrakeBar", select);
		mc.handlingBar = Bar("HandlingBar", select);

		// Garage: every car, buy it, customize it.
		Transform garage = m.page["Garage"].transform;
		CarView(garage, carCamera, rotator);
		GameObject garageState = B.Object("CarGarageState", garage);
		mc.carGarageUIState = States(garageState, State.Normal, State.Buyable, State.Locked);
		mc.carPriceGarageLabel = Label("CarGaragePrice", garageState.transform, "");
		// The buy button shows only for a buyable car; browsing marks it locked when the credits fall short.
		GameObject buy = Button("BuyCarButton", garageState.transform.Find("Buyable"), "NavBuy");
		buy.AddComponent<CarBuyButton>();
		ButtonStates buyStates = States(buy, State.Normal, State.Locked);
		GameObject prev = Button("PrevCarButton", garage, "NavPrev"), next = Button("NextCarButton", garage, "NavNext");
		prev.AddComponent<SelectNextCar>().direction = SelectNextCar.ChangeDirection.Prev;
		next.AddComponent<SelectNextCar>().direction = SelectNextCar.ChangeDirection.Next;
		Switch(Button("CustomizeButton", garage, "NavCustomize"), m.page["Customize"]);
		GameObject unlock = Button("UnlockAllButton", garage, "NavUnlockAll");
		unlock.AddComponent<UnlockAllButton>();
		// One chained assignment gives all three SetBuyButtonState components the buy button's
		// states. The components are added to prev, next and unlock in that order.
		prev.AddComponent<SetBuyButtonState>().button = next.AddComponent<SetBuyButtonState>().button = unlock.AddComponent<SetBuyButtonState>().button = buyStates;

		// Customize: one panel a kind of upgrade, its buttons made from the template.
		Transform customize = m.page["Customize"].transform;
		CarView(customize, carCamera, rotator);
		// The template is made once per BuildCars through a nested Prefab call, and all four
		// panels share it.
		UpgradeButton template = Prefab(UpgradeButtonTemplate).GetComponent<UpgradeButton>();
		mc.garageButtonPanels = new List<ButtonPanel>();
		// Panels are made for four upgrade types only. Each panel object is named after its type,
		// for example "BodyColorsPanel".
		foreach (CarUpgrades.UpgradeType type in new[] { CarUpgrades.UpgradeType.BodyColors, CarUpgrades.UpgradeType.Rims, CarUpgrades.UpgradeType.Spoilers, CarUpgrades.UpgradeType.Performance })
		{
			ButtonPanel panel = B.Object(type + "Panel", customize).AddComponent<ButtonPanel>();
			panel.type = type;
			panel.buttonPrefab = template;
			mc.garageButtonPanels.Add(panel);
		}
	}

	/// Car pages show the garage camera while open and let the car be turned.
	static void CarView(Transform page, GameObject carCamera, ObjectRotator rotator)
	{
		// The car camera is switched by the page's enable and disable.
		ObjectsOnOff view = page.gameObject.AddComponent<ObjectsOnOff>();
		view.target = ObjectsOnOff.Target.OnEnableDisable;
		view.objects = new[] { carCamera };
		// While the page slides, the car view shifts with it.
		page.gameObject.AddComponent<RedirectMovement>().carCamera = carCamera.GetComponent<Camera>();
		// Called for car select, garage and customize, so rotationPages ends with these three
		// pages in that order.
		rotator.rotationPages.Add(page.gameObject);
	}

	static GameObject UpgradeButtonTemplate()
	{
		// A null parent makes the template a root object of its own.
		GameObject b = B.Button("UpgradeButton", null, "");
		B.Object("Thumb", b.transform).AddComponent<UITexture>();
		Label("Price", b.transform, "");
		B.Object("Coin", b.transform).AddComponent<UISprite>().spriteName = "coin";
		b.AddComponent<UIButtonSound>();
		// The template can show Normal, Locked, Selected, Buyable or BuyableNew.
		ButtonStates states = States(b, State.Normal, State.Locked, State.Selected, State.Buyable, State.BuyableNew);
		UpgradeButton up = b.AddComponent<UpgradeButton>();
		up.button = states;
		// Trying an item on offers it for sale: the buy button shows in the Selected state.
		UpgradeBuyButton buy = Button("BuyUpgradeButton", b.transform.Find("Selected"), "NavBuy").AddComponent<UpgradeBuyButton>();
		buy.upgradeButton = up;
		return b;
	}

	static void BuildScores(Menu m)
	{
		MenuController mc = m.mc;
		// Results of a race: the points table, crowd support, on to the main page.
		Transform results = mc.resultsPage.transform;
		// The row order fixes the indices read below, from 0 Drift to 7 Total.
		string[] rows = { "Drift", "SpeedTrap", "ClipFront", "ClipRear", "Style", "Crowd", "Penalty", "Total" };
		UILabel[] points = new UILabel[rows.Length];
		for (int i = 0; i < rows.Length; i++)
		{
			// Each row has a localized title, for example "DriftTitle" keyed "ResultsDrift", and
			// an unlocalized points label, for example "DriftPoints".
			Label(rows[i] + "Title", results, "", "Results" + rows[i]);
			points[i] = Label(rows[i] + "Points", results, "");
		}
		mc.driftPointsLabel = points[0];
		mc.speedTrapPointsLabel = points[1];
		mc.clipFrontPointsLabel = points[2];
		mc.clipRearPointsLabel = points[3];
		mc.stylePointsLabel = points[4];
		mc.crowdPointsLabel = points[5];
		mc.penaltyPointsLabel = points[6];
		mc.totalPointsLabel = points[7];
		mc.cashPointsLabel = Label("CashEarned", results, "");
		mc.currentScoreLabel = Label("CurrentScore", results, "");
		results.gameObject.AddComponent<SubmitScore>();
		// The crowd message template sits with the other messages and starts inactive.
		GameObject crowdMessage = Message("CrowdPointsMessage", m.messages, "CrowdPointsTitle", "CrowdPointsText");
		GameObject crowd = Button("CrowdButton", results, "NavCrowdPoints");
		// The crowd button can show Normal, Locked or Empty.
		mc.crowdButton = States(crowd, State.Normal, State.Locked, State.Empty);
		crowd.AddComponent<GetCrowdSupport>().messageObject = crowdMessage;
		Switch(Button("AskCrowdButton", results, "NavCrowdSupport"), m.page["CrowdSupport"], Cond.LoggedIn);
		GameObject next = Button("ContinueButton", results, "NavContinue");
		// The back history is rewritten to an empty list before switching to the main page.
		RewriteBacks backs = next.AddComponent<RewriteBacks>();
		backs.newBacks = new List<Page>();
		Switch(next, mc.mainPage);
		Advertisement ads = B.Object("Ads", results).AddComponent<Advertisement>();
		// B.Child returns the PlayHavenContent component, so .gameObject is needed to store the
		// object.
		ads.customAds = B.Child<PlayHavenContent>("CustomAds", ads.transform).gameObject;
		ads.otherGamesAds = B.Child<PlayHavenContent>("OtherGamesAds", ads.transform).gameObject;

		// Crowd support: a Facebook post asking friends for likes.
		Transform crowdPage = m.page["CrowdSupport"].transform;
		UIInput text = B.Object("CrowdInput", crowdPage).AddComponent<UIInput>();
		B.Add<BoxCollider>(text.gameObject);
		text.label = Label("Label", text.transform, "");
		CrowdSupportButton post = Button("PostButton", crowdPage, "NavSend").AddComponent<CrowdSupportButton>();
		// The post button reads the crowd input, then returns to the results page with the given
		// message keys.
		post.inputText = text;
		post.nextPage = mc.resultsPage;
		post.messageTitle = "MsgCrowdPostedTitle";
		post.messageText = "MsgCrowdPostedText";

		// Leaderboards: 4 places a page, paged with next/previous.
		foreach (Page board in new[] { mc.leaderPage, mc.leaderWinnerPage, mc.leaderBonusPage })
		{
			Transform t = board.transform;
			GenerateLeaders leaders = t.gameObject.AddComponent<GenerateLeaders>();
			leaders.userColor = Color.yellow;
			// The first board builds the leader template and the other two reuse it, so all three
			// share one prefab.
			if (m.leaderTemplate == null)
				m.leaderTemplate = LeaderTemplate();
			leaders.leaderPrefab = m.leaderTemplate;
			// Place1 to Place4 are the four positions a leaderboard page fills.
			leaders.place1 = B.Object("Place1", t).transform;
			leaders.place2 = B.Object("Place2", t).transform;
			leaders.place3 = B.Object("Place3", t).transform;
			leaders.place4 = B.Object("Place4", t).transform;
			leaders.leaderState = States(B.Object("LeaderState", t), State.Normal, State.Locked);
			// The previous and next buttons are tied to this board's GenerateLeaders, which also
			// keeps them as buttonPrev and buttonNext.
			SelectLeaderPage prev = Button("PrevLeadersButton", t, "NavPrev").AddComponent<SelectLeaderPage>();
			prev.leaders = leaders;
			prev.direction = SelectLeaderPage.Direction.Previous;
			SelectLeaderPage nextPage = Button("NextLeadersButton", t, "NavNext").AddComponent<SelectLeaderPage>();
			nextPage.leaders = leaders;
			leaders.buttonPrev = prev.gameObject;
			leaders.buttonNext = nextPage.gameObject;
			// SetShowStandings runs each time the board is enabled.
			t.gameObject.AddComponent<SetShowStandings>().target = SetShowStandings.Target.OnEnable;
		}
		// These labels share names with the ready page's PlayerPosition and PlayerTopScore labels,
		// but they are stored in their own MenuController fields.
		mc.playerPosLabelFinal = Label("PlayerPosition", mc.leaderPage.transform, "");
		mc.playerTopScoreLabelFinal = Label("PlayerTopScore", mc.leaderPage.transform, "");
		// The sponsor switch happens only when ShouldGetSponsor holds.
		Switch(Button("SponsorButton", mc.leaderPage.transform, "NavSponsor"), mc.sponsorePage, Cond.ShouldGetSponsor);
		Switch(Button("WinnerInfoButton", mc.leaderWinnerPage.transform, "NavWinnerInfo"), m.page["WinnerInfo"]);

		// Sponsor choice for the players in the top.
		SetTopPlayerButton top = B.Object("TopPlayer", mc.sponsorePage.transform).AddComponent<SetTopPlayerButton>();
		// SetTopPlayerButton takes its percentage from MenuController.kLastSponsorPercent.
		top.percents = MenuController.kLastSponsorPercent;
		top.button = States(Button("ChooseSponsorButton", mc.sponsorePage.transform, "NavSponsor"), State.Normal, State.Locked);

		// Winner contact information.
		Transform winner = m.page["WinnerInfo"].transform;
		SubmitWinnerInfo submit = Button("SubmitButton", winner, "NavSend").AddComponent<SubmitWinnerInfo>();
		UIInput[] inputs = new UIInput[4];
		// The field order matches inputs: 0 name, 1 email, 2 phone, 3 country, as the assignments
		// below read them.
		string[] fields = { "NameInput", "EmailInput", "PhoneInput", "CountryInput" };
		for (int i = 0; i < fields.Length; i++)
		{
			inputs[i] = B.Object(fields[i], winner).AddComponent<UIInput>();
			B.Add<BoxCollider>(inputs[i].gameObject);
			inputs[i].label = Label("Label", inputs[i].transform, "");
		}
		submit.username = inputs[0];
		submit.email = inputs[1];
		submit.phone = inputs[2];
		submit.country = inputs[3];
		submit.nextPage = mc.mainPage;
		submit.messageTitle = "MsgWinnerSentTitle";
		submit.messageText = "MsgWinnerSentText";

		// Credits for sale (billing stand-in: unpaid).
		Transform buy = mc.buyCashPage.transform;
		// One buy button is made for each PurchaseIds value, named "Buy_" plus the value's name,
		// with a "Cash" label child.
		foreach (ButtonInAppPurchase.PurchaseIds id in System.Enum.GetValues(typeof(ButtonInAppPurchase.PurchaseIds)))
		{
			GameObject b = Button("Buy_" + id, buy, "NavBuy");
			Label("Cash", b.transform, "");
			b.AddComponent<ButtonInAppPurchase>().purchase = id;
		}
	}

	static GameObject LeaderTemplate()
	{
		return Prefab(() =>
		{
			// A leader row has place, score and name labels and a background sprite.
			// GenerateLeaders places a copy of it at each Place transform.
			GameObject go = B.Object("Leader");
			Label("PlaceNumber", go.transform, "");
			Label("Score", go.transform, "");
			Label("UserName", go.transform, "");
			B.Object("PlaceBackground", go.transform).AddComponent<UISprite>();
			return go;
		});
	}

	static void BuildSettings(Menu m)
	{
		MenuController mc = m.mc;
		Transform settings = m.page["Settings"].transform;
		// One button is made for each Language value, keyed "Language" plus its name.
		foreach (PlayerConfig.Language language in System.Enum.GetValues(typeof(PlayerConfig.Language)))
			Button(language + "Button", settings, "Language" + language).AddComponent<SelectLanguage>().language = language;
		mc.languageArabicLabel = Label("LanguageArabic", settings, "العربية");
		// The flag buttons are label objects with literal text and no key, so they show the same
		// text in every language.
		LocalizeButton flag = B.Object("LanguageFlag", settings).AddComponent<LocalizeButton>();
		flag.englishButton = B.Label("FlagEnglish", flag.transform, "English");
		flag.arabicButton = B.Label("FlagArabic", flag.transform, "العربية");
		flag.frenchButton = B.Label("FlagFrench", flag.transform, "Français");

		// Graphics quality: a slider with its bar, stored in PlayerPrefs.
		Label("QualityTitle", settings, "", "MenuQuality");
		// The slider object needs a collider to be clickable. Commands.Type sets its sliderValue
		// in the 0..1 range by the name "QualitySlider".
		GameObject sliderObject = B.Object("QualitySlider", settings);
		B.Add<BoxCollider>(sliderObject);
		UISlider slider = sliderObject.AddComponent<UISlider>();
		PowerBar qualityBar = Bar("QualityBar", sliderObject.transform);
		sliderObject.AddComponent<PowerBarSlider>();
		QualityUpdater quality = mc.qualityUpdater = sliderObject.AddComponent<QualityUpdater>();
		quality.slider = slider;
		quality.controlBar = qualityBar;
		slider.eventReceiver = sliderObject;
		// Slider changes call SetGraphicsQuality on the slider's own object, where QualityUpdater
		// sits.
		slider.functionName = "SetGraphicsQuality";

		GameObject signout = Button("SignoutButton", settings, "NavSignOut");
		// The sign-out button can show Normal or Locked.
		mc.signoutButton = States(signout, State.Normal, State.Locked);
		signout.AddComponent<ButtonSignout>();
		signout.AddComponent<ButtonByLogin>();
		// Each time the settings page is enabled, this sets the sign-out button's state from the
		// menu's state.
		SetButtonState follow = settings.gameObject.AddComponent<SetButtonState>();
		follow.button = mc.signoutButton;
		follow.target = SetButtonState.Target.OnEnable;
		follow.useMenuState = true;

		// Next event: the server's text in a message.
		GameObject nextEvent = Message("NextEventMessage", m.messages, "NavNextEvent", "");
		// Text lies two levels down, at Content/Page1/Text inside the message, and the label found
		// there becomes mc.nextEventInfo.
		Transform info = Utils.FindChild(nextEvent.transform, "Text");
		mc.nextEventInfo = info.GetComponent<UILabel>();
		Button("NextEventButton", settings, "NavNextEvent").AddComponent<NextEventButton>().messageObject = nextEvent;
		// The website button gets its fixed address through websiteURL.
		Button("WebsiteButton", settings, "NavWebsite").AddComponent<WebsiteButton>().websiteURL = "http://game.example/";
	}
}
