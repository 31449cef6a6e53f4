// Host: the race scenes and GameController's race prefabs, built as the scene files would hold them. A race is an
// environment scene (ground, crowd spots, the UI camera with its "Anchor", cubemaps) plus a layout scene loaded
// additively (GameController, the FollowTheLine curve and the data its editor tools store, clipping lines, cones,
// barrels, speed trap, mini-game gates, finish). TestWholeTrack holds both, the car placed in the scene, the debug GUI
// and the race loading screen.
using System.Collections.Generic;
using UnityEngine;

public static class RaceScene
{
	public static readonly string[] Environments = { "Riyadh", "Dubai", "Jordan", "Lebanon", "Egypt", "Kuwait", "Tunisia", "Morocco", "Meydan", "Jeddah", "Underground" };

	/// The race line's curve points (y = 0): a straight, a hairpin of radius 18 around (18, 30) between the mini-game's
	/// enter point 1 and exit point 5, and a straight to the finish.
	public static readonly Vector3[] TrackPoints = {
		new Vector3(0, 0, 0), new Vector3(0, 0, 30), new Vector3(5.27f, 0, 42.73f), new Vector3(18, 0, 48),
		new Vector3(30.73f, 0, 42.73f), new Vector3(36, 0, 30), new Vector3(36, 0, 10), new Vector3(36, 0, -10) };
	public static readonly Vector3 LoopCenter = new Vector3(18, 0, 30);

	static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public static IEnumerable<string> Layouts()
	{
		foreach (string game in new[] { "Donut", "Esses", "Figure8", "Slalom" })
			yield return "MiniGame_" + game;
		for (int i = 1; i <= 9; i++)
		{
			yield return "country" + i;
			yield return "Country" + i;	// StartLevel's grid writes the name capitalised
		}
		for (int i = 1; i <= 5; i++)
			yield return "Regional" + i;
		yield return "UndergroundBonus";
	}

	public static void Register()
	{
		foreach (string env in Environments)
			Engine.RegisterScene(env, BuildEnvironment);
		foreach (string layout in Layouts())
			Engine.RegisterScene(layout, BuildLayout);
		Engine.RegisterScene("TestWholeTrack", BuildTestWholeTrack);
	}

	/// Sets GameController's race prefabs (the menu's GameController and every layout's).
	public static void WirePrefabs(GameController gc)
	{
		gc.mainPrefab = Prefab("Main", BuildMain);
		gc.ground = Prefab("Ground", BuildGround);
		gc.skidmarks = Prefab("CarSkidmarks", BuildSkidmarks);
		gc.car = Prefab("Car", BuildCar);
		gc.crowdSource = Prefab("CrowdSource", BuildCrowdSource);
		gc.fpsCounter = Prefab("FPSCounter", BuildFpsCounter);
	}

	static GameObject Prefab(string name, System.Func<GameObject> build)
	{
		GameObject go;
		if (!prefabs.TryGetValue(name, out go) || go == null)
		{
			Engine.BeginBuild();
			prefabs[name] = go = Engine.MakePrefab(build());
			Engine.EndBuild();
		}
		return go;
	}

	// ---- scenes ----

	public static void BuildEnvironment()
	{
		BuildGround();

		GameObject spots = Build.Object("CrowdSpots");
		Vector3[] spotPositions = { new Vector3(18, 0, 54), new Vector3(42, 0, 30), new Vector3(-6, 0, 30), new Vector3(42, 0, 0) };
		for (int i = 0; i < spotPositions.Length; i++)
			At(Build.Object("CrowdSpot" + i, spots.transform), spotPositions[i]).AddComponent<CrowdSpot>();

		// The UI sits far below the track, so its colliders never meet the car's.
		GameObject uiCamera = At(Build.Object("UICamera"), new Vector3(0, -500, 0));
		uiCamera.AddComponent<Camera>();
		uiCamera.AddComponent<UICamera>();
		GameObject anchor = Build.Object("Anchor", uiCamera.transform);
		anchor.AddComponent<BoxCollider>().enabled = false;	// UIAnimationController's input blocker

		CubemapSettings cubemaps = Build.Object("CubemapSettings").AddComponent<CubemapSettings>();
		cubemaps.diffuse = Named(new Cubemap(), "Env_diffuse");
		cubemaps.blur = Named(new Cubemap(), "Env_blur");
		cubemaps.sharp = Named(new Cubemap(), "Env_sharp");
		cubemaps.textureLUT = Named(new Texture2D(256, 16), "LUT");
	}

	public static void BuildLayout()
	{
		GameController gc = Build.Object("GameController").AddComponent<GameController>();
		MenuScene.WirePrefabs(gc);
		WirePrefabs(gc);

		// The curves' editor tools stay on them (VisualCurve removes them at play start): InstantiateColliders on the
		// line (no walls in this layout), InstantiateObjects on the clipping line with the cones it placed inside it.
		BuildFollowTheLine(Build.Object("FollowTheLine"), TrackPoints, 1, 5).gameObject.AddComponent<InstantiateColliders>();
		Vector3[] inner = new Vector3[5];
		for (int i = 0; i < inner.Length; i++)
			inner[i] = OnLoop(180 - 45 * i, 13);
		DistanceToCurve clip = BuildClipLine(Build.Object("ClipLine"), inner);
		clip.gameObject.AddComponent<InstantiateObjects>().placeInsideOfCurve = true;
		Transform cones = Build.Object("Group", clip.transform).transform;

		for (int i = 0; i < 3; i++)
			Prop("traffic_cone", OnLoop(150 - 60 * i, 12), 0.5f).transform.parent = cones;
		for (int i = 0; i < 2; i++)
			Prop("barrel", OnLoop(120 - 60 * i, 24), 0.8f);

		// The speed trap on the last straight, turned to face the car coming down.
		GameObject trap = At(Build.Object("SpeedTrap"), new Vector3(36, 0, 0));
		trap.transform.rotation = Quaternion.Euler(0, 180, 0);
		Trigger(trap, new Vector3(16, 4, 1));
		SpeedTrap speedTrap = trap.AddComponent<SpeedTrap>();
		speedTrap.scoreText = Text3D("SpeedTrapText", trap.transform, string.Empty);
		speedTrap.startColor = Color.white;
		speedTrap.endColor = Color.green;
		speedTrap.miniGameTitle = "Speed";

		Gate("GateEnter", TrackPoints[1], 0.8f);
		Gate("GateExit", TrackPoints[5], 0.23f);

		GameObject finish = At(Build.Object("Finish"), TrackPoints[TrackPoints.Length - 1]);
		Trigger(finish, new Vector3(16, 4, 2));
		finish.AddComponent<FinishGame>();
	}

	public static void BuildTestWholeTrack()
	{
		BuildEnvironment();
		BuildLayout();
		// The car placed in the scene: GameController reuses it by name, and the debug GUI points at it.
		GameObject car = Object.Instantiate(Prefab("Car", BuildCar)) as GameObject;
		car.name = "Car";
		Object.Instantiate(Prefab("FPSCounter", BuildFpsCounter));
		TestingGUI testing = Build.Object("TestingGUI").AddComponent<TestingGUI>();
		testing.camScript = car.GetComponent<CameraController>();
		testing.mainCamera = car.transform.Find("Main Camera");
		testing.mainCamera.gameObject.AddComponent<DebugRenderer>();
		testing.cams = new List<TestingGUI.CamParams>();
		foreach (Vector3 pos in new[] { new Vector3(0, 2, -5), new Vector3(0, 3, -7), new Vector3(0, 2.5f, -6), new Vector3(0, 6, -10) })
			testing.cams.Add(new TestingGUI.CamParams { cameraPos = pos, cameraFOV = 50 + pos.magnitude });
		// The race loading screen, as the pause page's RestartGame uses it (a race from the RaceResults stored last).
		MenuScene.LoadingScreen(GameObject.Find("UICamera/Anchor").transform);
	}

	// ---- layout parts ----

	static Vector3 OnLoop(float degrees, float radius)
	{
		return LoopCenter + new Vector3(Mathf.Cos(degrees * Mathf.Deg2Rad), 0, Mathf.Sin(degrees * Mathf.Deg2Rad)) * radius;
	}

	/// A Curve made with its own tools (AddPoint, ChangeMaterial), then sampled every step metres as
	/// BuildFollowTheLine would: FollowTheLine's points, their distance along the line, and the skip, enter and exit
	/// points moved to the sampled indices.
	public static FollowTheLine BuildFollowTheLine(GameObject go, Vector3[] points, int enter, int exit)
	{
		Curve curve = MakeCurve(go, points, enter, exit);
		BuildFollowTheLine tool = go.AddComponent<BuildFollowTheLine>();
		List<int> index;
		List<Vector3> samples = Sample(curve, tool.step, out index);

		FollowTheLine line = go.AddComponent<FollowTheLine>();
		line.maxDistance = 4f;
		line.points = samples;
		line.pointOffsets = new List<float> { 0 };
		for (int i = 1; i < samples.Count; i++)
			line.pointOffsets.Add(line.pointOffsets[i - 1] + (samples[i] - samples[i - 1]).magnitude);
		line.skipPoints = curve.skipPoints.ConvertAll(i => index[i]);
		line.enterPoints = curve.enterPoints.ConvertAll(i => index[i]);
		line.exitPoints = curve.exitPoints.ConvertAll(i => index[i]);

		GameObject lineMesh = Build.Object("Line", go.transform);
		Material m = new Material(string.Empty);
		m.name = "FollowTheLine";
		m.SetFloat("_Width", 8);
		lineMesh.AddComponent<MeshRenderer>().sharedMaterial = m;
		line.line = lineMesh.GetComponent<Renderer>();
		return line;
	}

	static Curve MakeCurve(GameObject go, Vector3[] points, int enter, int exit)
	{
		Curve curve = go.AddComponent<Curve>();
		curve.smooth = true;
		curve.normalMaterial = NamedMaterial("CurvePoint");
		curve.skipPointMaterial = NamedMaterial("CurveSkip");
		curve.enterMinigameMaterial = NamedMaterial("CurveEnter");
		curve.exitMinigameMaterial = NamedMaterial("CurveExit");
		foreach (Vector3 p in points)
		{
			GameObject point = curve.AddPoint();
			point.transform.position = p;
			curve.ChangeMaterial(point, Curve.PointType.Normal);
		}
		if (enter >= 0)
			curve.ChangeMaterial(curve.points[enter].gameObject, Curve.PointType.EnterPoint);
		if (exit >= 0)
			curve.ChangeMaterial(curve.points[exit].gameObject, Curve.PointType.ExitPoint);
		// What the editor's gizmo pass does: collects the points, their lists and positions.
		curve.SendMessage("OnDrawGizmos");
		return curve;
	}

	/// Evaluates the curve every step metres of each segment; index[i] is the sample of curve point i.
	static List<Vector3> Sample(Curve curve, float step, out List<int> index)
	{
		Vector3[] p = curve.GetPointPositions();
		List<Vector3> samples = new List<Vector3> { curve.Evaluate(0) };
		index = new List<int> { 0 };
		float along = 0;
		for (int i = 1; i < p.Length; i++)
		{
			float length = (p[i] - p[i - 1]).magnitude;
			int n = Mathf.Max(1, Mathf.CeilToInt(length / step));
			for (int k = 1; k <= n; k++)
				samples.Add(curve.Evaluate(along + length * k / n));
			along += length;
			index.Add(samples.Count - 1);
		}
		return samples;
	}

	/// A clipping line: DistanceToCurve's points and the arc through each pair of neighbouring samples and their middle.
	public static DistanceToCurve BuildClipLine(GameObject go, Vector3[] points)
	{
		Curve curve = MakeCurve(go, points, -1, -1);
		BuildDistanceToCurve tool = go.AddComponent<BuildDistanceToCurve>();
		List<int> index;
		List<Vector3> samples = Sample(curve, tool.step * 2, out index);
		List<Vector3> halves = Sample(curve, tool.step, out index);

		DistanceToCurve clip = go.AddComponent<DistanceToCurve>();
		clip.points = samples.ToArray();
		List<DistanceToCurve.Segment> segments = new List<DistanceToCurve.Segment>();
		for (int i = 1; i < samples.Count && 2 * i < halves.Count; i++)
			segments.Add(Arc(samples[i - 1], halves[2 * i - 1], samples[i]));
		clip.segments = segments.ToArray();
		return clip;
	}

	static DistanceToCurve.Segment Arc(Vector3 a, Vector3 mid, Vector3 b)
	{
		DistanceToCurve.Segment s = new DistanceToCurve.Segment();
		float d = 2 * (a.x * (mid.z - b.z) + mid.x * (b.z - a.z) + b.x * (a.z - mid.z));
		if (Mathf.Abs(d) < 1e-3f)
		{
			// A straight piece: the arc of a far-away circle.
			Vector3 side = Vector3.Cross(Vector3.up, b - a).normalized;
			s.center = mid - side * 1000f;
		}
		else
		{
			float a2 = a.x * a.x + a.z * a.z, m2 = mid.x * mid.x + mid.z * mid.z, b2 = b.x * b.x + b.z * b.z;
			s.center = new Vector3((a2 * (mid.z - b.z) + m2 * (b.z - a.z) + b2 * (a.z - mid.z)) / d, 0,
				(a2 * (b.x - mid.x) + m2 * (a.x - b.x) + b2 * (mid.x - a.x)) / d);
		}
		s.radius = (a - s.center).magnitude;
		s.p1 = a;
		s.p2 = b;
		s.normal = (mid - s.center).normalized;
		s.tangent = (b - a).normalized;
		s.maxDotTangent = Mathf.Abs(Vector3.Dot(s.tangent, b - s.center));
		return s;
	}

	/// A cone or barrel: tagged HitObject (DistanceCounter, the car's collision penalty), solid, on a rigidbody.
	static GameObject Prop(string name, Vector3 pos, float size)
	{
		GameObject go = At(Build.Object(name), pos);
		go.tag = "HitObject";
		go.AddComponent<MeshRenderer>().sharedMaterial = NamedMaterial(name);
		go.AddComponent<MeshCollider>();
		go.transform.localScale = new Vector3(size, 1, size);
		go.AddComponent<Rigidbody>();
		go.AddComponent<RandomizeRotation>();
		return go;
	}

	static void Gate(string name, Vector3 pos, float factor)
	{
		GameObject go = At(Build.Object(name), pos);
		Trigger(go, new Vector3(16, 4, 1));
		MiniGameGates gate = go.AddComponent<MiniGameGates>();
		gate.hitSide = MiniGameGates.HitSide.Both;
		gate.scoreFactor = factor;
	}

	static void Trigger(GameObject go, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
	}

	// ---- prefabs ----

	static GameObject BuildGround()
	{
		GameObject go = Build.Object("Ground");
		go.transform.localScale = new Vector3(20, 1, 20);
		Material m = NamedMaterial("Ground");
		m.SetTexture("_env", null);
		go.AddComponent<MeshRenderer>().sharedMaterial = m;
		return go;
	}

	/// The race UI: InGameUIController (with SwitchPage to the pause page), the countdown, the first-run driving
	/// tutorial, the end-of-race loading screen, the pause menu (StateController, its pages and buttons), the score
	/// (ScoreCalculator, PauseButton) and the in-game tips.
	static GameObject BuildMain()
	{
		GameObject main = Build.Object("Main");
		Transform panels = At(Build.Object("UI", main.transform), new Vector3(0, -500, 0)).transform;
		panels.gameObject.AddComponent<UIRoot>();

		GameObject menu = Build.Object("PauseMenu", panels);
		StateController states = menu.AddComponent<StateController>();
		states.startPage = Build.Child<Page>("InGamePage", menu.transform);
		Page pause = Build.Child<Page>("PausePage", menu.transform);
		Build.Label("Title", pause.transform, "PAUSED");
		Build.Button<SwitchPageBack>("ResumeButton", pause.transform, "RESUME");
		Build.Button<RestartGame>("RestartButton", pause.transform, "RESTART").pauseMenu = pause.gameObject;
		Build.Button<ExitGameButton>("ExitButton", pause.transform, "EXIT");
		QualityUpdater quality = Build.Child<QualityUpdater>("Quality", pause.transform);
		quality.slider = Build.Child<UISlider>("QualitySlider", quality.transform);
		quality.controlBar = Build.Child<PowerBar>("QualityBar", quality.transform);
		quality.controlBar.fill = Build.Object("Fill", quality.controlBar.transform).transform;
		quality.slider.eventReceiver = quality.gameObject;
		quality.slider.functionName = "SetGraphicsQuality";

		SwitchPage toPause = main.AddComponent<SwitchPage>();
		toPause.nextPage = pause;
		InGameUIController ui = main.AddComponent<InGameUIController>();
		ui.firstMenuPage = pause.transform;
		ui.qualityUpdater = quality;

		ui.countDown = Build.Child<CountDown>("CountDown", panels);
		ui.countDown.label = Build.Label("Label", ui.countDown.transform, string.Empty).GetComponent<UILabel>();

		// The driving tutorial: tapping the swipe area turns the pages; after the last it closes.
		GameObject tutorial = ui.drivingTutorial = Build.Object("DrivingTutorial", panels);
		string[] pages = { "Hold the right edge of the screen to accelerate, the left edge to brake.",
			"Tilt the device to steer.", "Hold the handbrake, left of the throttle, to start a drift." };
		for (int i = 0; i < pages.Length; i++)
			Build.Label("Page" + (i + 1), tutorial.transform, pages[i]);
		GameObject swipe = Build.Object("Swipe", tutorial.transform);
		swipe.AddComponent<BoxCollider>();
		Tutorial pager = swipe.AddComponent<Tutorial>();
		pager.pageIndicator = At(Build.Object("Dot", swipe.transform), new Vector3(0, -200, 0));
		pager.pageIndicatorActive = At(Build.Object("DotActive", swipe.transform), new Vector3(20, -200, 0));

		GameObject loading = ui.endGameLoadingScreen = Build.Object("EndGameLoading", panels);
		loading.AddComponent<UIPanel>();
		Build.Label("Label", loading.transform, "LOADING...");
		Build.Object("Spinner", loading.transform).AddComponent<ProgressIndicator>();

		ScoreCalculator scores = Build.Child<ScoreCalculator>("Scores", main.transform);
		scores.scoreTextPrefab = Prefab("ScoreText", () => ScoreText("ScoreText", true));
		scores.scoreFactorTextPrefab = Prefab("ScoreFactorText", () => ScoreText("ScoreFactorText", false));
		scores.guiStyle = new GUIStyle();
		scores.texFollowTheLine = Texture("follow_the_line", 512, 128);
		scores.texFollowTheLineArabic = Texture("follow_the_line_ar", 512, 128);
		scores.texFollowTheLineFrench = Texture("follow_the_line_fr", 512, 128);
		scores.texArrow = Texture("arrow", 128, 128);

		PauseButton pauseButton = Build.Child<PauseButton>("PauseButton", main.transform);
		pauseButton.pauseButton = Texture("pause", 256, 256);
		pauseButton.guiStyle = new GUIStyle();

		IngameTips tips = Build.Child<IngameTips>("Tips", panels);
		GameObject panel = Build.Object("TipPanel", tips.transform);
		tips.tipText = Build.Label("TipText", panel.transform, string.Empty, string.Empty).GetComponent<UILabel>();
		IngameTipsAnimation slide = tips.animation = panel.AddComponent<IngameTipsAnimation>();
		slide.tips = tips;
		slide.tween = panel.AddComponent<TweenTransform>();
		slide.tween.enabled = false;
		slide.targetLeft = At(Build.Object("TipLeft", tips.transform), new Vector3(-2000, 200, 0)).transform;
		slide.targetCenter = At(Build.Object("TipCenter", tips.transform), new Vector3(0, 200, 0)).transform;
		return main;
	}

	/// A score popup over the car: text on a coloured material, rising away (ScoreTextAnimation) when banked.
	static GameObject ScoreText(string name, bool animated)
	{
		GameObject go = At(Build.Object(name), new Vector3(0, 2.5f, 0));
		Material m = NamedMaterial(name);
		m.SetColor("_Color", Color.white);
		go.AddComponent<MeshRenderer>().sharedMaterial = m;
		go.AddComponent<TextMesh>();
		if (animated)
			go.AddComponent<ScoreTextAnimation>();
		return go;
	}

	/// One CarSkidmarks per wheel, each named after its wheel collider (CarVisualizer finds them so).
	static GameObject BuildSkidmarks()
	{
		GameObject go = Build.Object("CarSkidmarks");
		foreach (string wheel in Wheels)
			Build.Object(wheel, go.transform).AddComponent<CarSkidmarks>().markMaterial = NamedMaterial("Skidmark");
		return go;
	}

	static readonly string[] Wheels = { "WheelFL", "WheelFR", "WheelRL", "WheelRR" };
	static readonly Vector3[] WheelPositions = { new Vector3(-0.8f, -0.15f, 1.3f), new Vector3(0.8f, -0.15f, 1.3f), new Vector3(-0.8f, -0.15f, -1.3f), new Vector3(0.8f, -0.15f, -1.3f) };

	/// The car: its driving, camera, sound, looks and clipping parts. The root is tagged "Car" (FollowTheLine); its
	/// child collider is named exactly "Car" (SpeedTrap, MiniGameGates test the name; the instance is "Car(Clone)").
	static GameObject BuildCar()
	{
		GameObject car = Build.Object("Car");
		car.tag = "Car";
		car.AddComponent<Rigidbody>();
		car.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1f, 4f);

		// CarVisualizer finds the car model's rear lights by their material's name.
		Material lightsNormal = NamedMaterial("rear_lights"), lightsActive = NamedMaterial("rear_lights_active");
		BoxCollider named = Build.Object("Car", car.transform).AddComponent<BoxCollider>();
		named.size = new Vector3(1.8f, 1f, 4f);
		named.isTrigger = true;	// collisions come once, through the root's collider
		Build.Object("CarModel", car.transform);
		Build.Object(":ctr__spoiler", car.transform);

		WheelCollider[] wheels = new WheelCollider[4];
		CarVisualizer.WheelVisuals[] visuals = new CarVisualizer.WheelVisuals[4];
		string[] rims = { "frontLeftWheel", "frontRightWheel", "rearLeftWheel", "rearRightWheel" };
		for (int i = 0; i < 4; i++)
		{
			GameObject w = At(Build.Object(Wheels[i], car.transform), WheelPositions[i]);
			wheels[i] = w.AddComponent<WheelCollider>();
			wheels[i].radius = 0.35f;
			Build.Object(rims[i], w.transform);
			visuals[i] = new CarVisualizer.WheelVisuals { wheel = wheels[i] };
		}
		List<GameObject> corners = new List<GameObject>();
		foreach (string corner in new[] { "CornerFL", "CornerFR", "CornerRL", "CornerRR" })
			corners.Add(At(Build.Object(corner, car.transform), new Vector3(corner[7] == 'L' ? -0.9f : 0.9f, 0, corner[6] == 'F' ? 2f : -2f)));

		GameObject cam = At(Build.Object("Main Camera", car.transform), new Vector3(0, 2.5f, -6));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();

		CarAudio audio = BuildCarAudio(car.transform);

		GameObject particles = Build.Object("DriftParticles", car.transform);
		particles.AddComponent<ParticleSystem>();
		CarParticles spray = particles.AddComponent<CarParticles>();
		spray.colors = new[] { Color.white, Color.yellow, new Color(1, 0.5f, 0), Color.red };
		spray.minEmissionRate = 20;

		CarWheelControl control = car.AddComponent<CarWheelControl>();
		control.rearLeft = wheels[2];
		control.rearRight = wheels[3];
		car.AddComponent<CameraController>();
		CarVisualizer visualizer = car.AddComponent<CarVisualizer>();
		visualizer.visuals = visuals;
		visualizer.sounds = audio;
		visualizer.rearLightsNormal = lightsNormal;
		visualizer.rearLightsActive = lightsActive;
		CarCustomization custom = car.AddComponent<CarCustomization>();
		custom.car = car;
		custom.carUpgrades = MenuScene.CarUpgradesPrefab();
		DistanceCounter counter = car.AddComponent<DistanceCounter>();
		counter.corners = corners;
		counter.distanceIndicator = Prefab("DistanceIndicator", BuildDistanceIndicator).GetComponent<DistanceIndicator>();
		return car;
	}

	static CarAudio BuildCarAudio(Transform car)
	{
		GameObject go = Build.Object("CarAudio", car);
		go.AddComponent<AudioSource>();
		CarAudio audio = go.AddComponent<CarAudio>();
		// Three engine loops over the revs 0..1: low, middle, high.
		float[,] parts = { { 0, 0.1f, 0.4f, 0.55f, 0.5f, 0.3f }, { 0.4f, 0.5f, 0.75f, 0.85f, 0.6f, 0.6f }, { 0.75f, 0.85f, 1f, 1f, 0.7f, 0.9f } };
		audio.engineSfx = new List<CarAudio.EngineSfxPart>();
		for (int i = 0; i < 3; i++)
		{
			audio.engineSfx.Add(new CarAudio.EngineSfxPart {
				sound = Source("Engine" + (i + 1), go.transform), minValue = parts[i, 0], minFadeValue = parts[i, 1],
				maxFadeValue = parts[i, 2], maxValue = parts[i, 3], minPitch = parts[i, 4], pitchReference = parts[i, 5] });
		}
		audio.tiresSfx = Source("Tires", go.transform);
		audio.tiresSfx.clip = Clip("tires");
		audio.tiresSfx.loop = true;
		audio.turboSfx = Source("Turbo", go.transform);
		audio.turboStartSfx = Source("TurboStart", go.transform);
		audio.wallLoopSfx = Source("WallLoop", go.transform);
		audio.gearSwitchSfx = Clip("gear");
		audio.booSound = Clip("boo");
		audio.barrelHitSound = Clip("barrel_hit");
		audio.coneHitSound = Clip("cone_hit");
		audio.wallHitSound = Clip("wall_hit");
		audio.multiplierSound = Clip("multiplier");
		audio.scoreSound = Clip("score");
		return audio;
	}

	static GameObject BuildDistanceIndicator()
	{
		GameObject go = Build.Object("DistanceIndicator");
		DistanceIndicator indicator = go.AddComponent<DistanceIndicator>();
		indicator.arrowLeft = Quad("ArrowLeft", go.transform);
		indicator.center = Quad("Center", go.transform);
		indicator.arrowRight = Quad("ArrowRight", go.transform);
		indicator.text = Text3D("Text", go.transform, string.Empty);
		return go;
	}

	static GameObject BuildCrowdSource()
	{
		GameObject go = Build.Object("CrowdSource");
		AudioSource loop = go.AddComponent<AudioSource>();
		loop.clip = Clip("crowd_loop");
		loop.loop = true;
		go.AddComponent<CrowdAudio>().audioCrowdCheeringOnce = Clip("crowd_cheer");
		Quad("Crowd", go.transform).gameObject.AddComponent<Billboard>();
		return go;
	}

	static GameObject BuildFpsCounter()
	{
		GameObject go = Build.Object("FPSCounter");
		go.AddComponent<GUIText>();
		go.AddComponent<FPSCounter>();
		return go;
	}

	// ---- small parts ----

	static GameObject At(GameObject go, Vector3 localPosition)
	{
		go.transform.localPosition = localPosition;
		return go;
	}

	public static Material NamedMaterial(string name)
	{
		Material m = new Material(string.Empty);
		m.name = name;
		return m;
	}

	static T Named<T>(T asset, string name) where T : Object
	{
		asset.name = name;
		return asset;
	}

	static Transform Quad(string name, Transform parent)
	{
		GameObject go = Build.Object(name, parent);
		go.AddComponent<MeshRenderer>().sharedMaterial = NamedMaterial(name);
		return go.transform;
	}

	static TextMesh Text3D(string name, Transform parent, string text)
	{
		GameObject go = Build.Object(name, parent);
		go.AddComponent<MeshRenderer>().sharedMaterial = NamedMaterial(name);
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static AudioSource Source(string name, Transform parent)
	{
		return Build.Object(name, parent).AddComponent<AudioSource>();
	}

	static AudioClip Clip(string name)
	{
		return Named(new AudioClip(), name);
	}

	static Texture2D Texture(string name, int width, int height)
	{
		return Named(new Texture2D(width, height), name);
	}
}
