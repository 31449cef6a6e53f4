using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Race start, setup, driving and the debug tools, and the rules they rest on.
public class RaceTests
{
	static readonly Vector2 Throttle = new Vector2(900, 100), Handbrake = new Vector2(700, 100), Brake = new Vector2(60, 100);

	/// An environment plus a layout, loaded as StartSelectedGame does, with the driving tutorial already seen.
	internal static HostHarness Race(out CarWheelControl car, string env = "Dubai", string layout = "country2")
	{
		HostHarness game = new HostHarness(env);
		PlayerPrefs.SetInt(InGameUIController.kPP_ShowDrivingTutorial, 0);
		Application.LoadLevelAdditive(layout);
		Engine.Step();
		Engine.Step();
		car = game.Find<CarWheelControl>();
		return game;
	}

	/// Races until the countdown is over, then holds the throttle for some seconds.
	static HostHarness Drive(out CarWheelControl car, float seconds)
	{
		HostHarness game = Race(out car);
		Engine.Run(3.5f);
		game.Do("touch 1 900 100");
		Engine.Run(seconds);
		return game;
	}

	[Fact]
	public void PracticeCountryMiniGame_LoadsEnvironmentAndLayout_LoadingScreenMovesUnderTheRaceUI()
	{
		using (HostHarness game = new HostHarness())
		{
			foreach (string click in new[] { "PracticeButton", "CountryKSA", "DonutButton", "SelectCarButton" })
				game.Do("click " + click);
			string screen = game.Do("click PlayButton") + game.Screen();
			Assert.Contains("scene: Riyadh", screen);
			Assert.Contains("LoadingCountry: Saudi Arabia", screen);
			Assert.Contains("LoadingTrack: Donut", screen);
			Assert.NotNull(game.Object("FollowTheLine"));
			StartSelectedGame loading = game.Find<StartSelectedGame>();
			Assert.Equal("Anchor", loading.transform.parent.name);
			Assert.Same(game.Find<UICamera>().transform, loading.transform.parent.parent);
			Assert.True(loading.startButton.activeSelf);

			game.Do("click StartButton");
			Engine.Run(1.5f);
			Assert.False(loading.gameObject.activeSelf);
			// The first race shows the driving tutorial; three taps close it.
			InGameUIController ui = game.Find<InGameUIController>();
			Assert.False(ui.CanShowInGameUI());
			for (int i = 0; i < 3; i++)
			{
				game.Do("press Swipe down");
				game.Do("press Swipe up");
			}
			Assert.False(ui.drivingTutorial.activeSelf);
			Assert.True(ui.CanShowInGameUI());
		}
	}

	[Fact]
	public void StartLevelGridStartsAnyEnvironmentAndLayout()
	{
		using (HostHarness game = new HostHarness())
		{
			foreach (string click in new[] { "PracticeButton", "CountryEgypt", "DonutButton", "SelectCarButton", "DebugLevelsButton" })
				game.Do("click " + click);
			Assert.Contains("Jeddah / Reg2", game.Screen());
			Assert.Contains("scene: Jeddah", game.Do("gui Jeddah / Reg2") + game.Screen());
			Assert.NotNull(game.Object("FollowTheLine"));
		}
	}

	[Fact]
	public void StartGameButtonLoadsItsLevel()
	{
		using (HostHarness game = new HostHarness())
		{
			foreach (string click in new[] { "PracticeButton", "CountryEgypt", "DonutButton", "SelectCarButton" })
				game.Do("click " + click);
			Assert.Contains("scene: TestWholeTrack", game.Do("click TestTrackButton") + game.Screen());
		}
	}

	[Fact]
	public void CarStandsAtTheFirstCurvePointFacingTheSecond_CrowdAtTheSpots()
	{
		CarWheelControl car;
		using (HostHarness game = Race(out car, "Riyadh", "MiniGame_Donut"))
		{
			Assert.Equal(new Vector3(0, 0.5f, 0), car.transform.position);
			Assert.True(Vector3.Angle(car.transform.forward, RaceScene.TrackPoints[1] - RaceScene.TrackPoints[0]) < 0.1f);

			Vector3[] spots = UnityEngine.Object.FindObjectsOfType(typeof(CrowdSpot)).Select(s => ((CrowdSpot)s).transform.position).ToArray();
			Transform sources = game.Object("CrowdSources").transform;
			Assert.Equal(spots.Length, sources.childCount);
			for (int i = 0; i < spots.Length; i++)
				Assert.Equal(spots[i], sources.GetChild(i).position);

			// The curve's point objects are gone, its editor tool removed itself, the line keeps the sampled points.
			Curve curve = game.Object("FollowTheLine").GetComponent<Curve>();
			Assert.Null(curve.points);
			Assert.Null(curve.GetComponent<BuildFollowTheLine>());
			Assert.Equal(RaceScene.TrackPoints.Length, curve.GetPointPositions().Length);
			Assert.True(curve.GetComponent<FollowTheLine>().points.Count > 100);
			Assert.NotNull(car.GetComponent<CarCustomization>().GetActiveCar());
			// Cones got a random turn and dropped RandomizeRotation; the crowd's billboards face the camera.
			Assert.Null(game.Object("traffic_cone").GetComponent<RandomizeRotation>());
			Assert.True(Quaternion.Angle(game.Object("Crowd").transform.rotation, Camera.main.transform.rotation) < 1f);
			// CubemapSettings gave the ground its environment cubemap.
			Assert.Same(game.Find<CubemapSettings>().diffuse, game.Object("Ground").GetComponent<Renderer>().sharedMaterial.GetTexture("_env"));
		}
	}

	[Fact]
	public void Curve_CollectsMoreThanTenPoints_OnlySomeSpecialMaterials_StoresThePositionsAtPlayStart()
	{
		using (HostHarness game = new HostHarness())
		{
			Curve curve = new GameObject("Curve").AddComponent<Curve>();
			curve.skipPointMaterial = new Material("") { name = "CurveSkip" };
			for (int i = 0; i < 12; i++)
				curve.AddPoint().transform.position = new Vector3(0, 0, 2 * i);
			curve.ChangeMaterial(curve.points[6].gameObject, Curve.PointType.SkipPoint);
			UnityEngine.Object.DestroyImmediate(curve.points[11].gameObject);
			// The editor's gizmo pass collects the eleven points left again.
			typeof(Curve).GetMethod("OnDrawGizmos", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(curve, null);
			Assert.Equal(11, curve.GetPointPositions().Length);
			Assert.Equal(new List<int> { 6, 10 }, curve.skipPoints);

			// Play start stores the positions as they are then; the point objects are gone.
			curve.points[10].position = new Vector3(0, 0, 30);
			Engine.Step();
			Assert.Null(curve.points);
			Assert.Equal(new Vector3(0, 0, 30), curve.GetPointPositions()[10]);
			Assert.Equal(30f, curve.GetLength(), 3);
		}
	}

	[Fact]
	public void SpeedTrapAndGate_JudgeTheCarsSideInTheirOwnSpace_WhereverTheyStand()
	{
		CarWheelControl car;
		using (HostHarness game = Race(out car))
		{
			// The trap moved up the last straight, facing the car that comes down it (towards -z).
			SpeedTrap trap = game.Find<SpeedTrap>();
			Collider hit = car.transform.Find("Car").GetComponent<Collider>();
			trap.transform.position = new Vector3(36, 0, 20);
			car.rigidbody.velocity = new Vector3(0, 0, -10);
			car.transform.position = new Vector3(36, 0.5f, 19);
			trap.gameObject.SendMessage("OnTriggerEnter", hit, SendMessageOptions.RequireReceiver);
			Assert.Equal("", trap.scoreText.text);
			car.transform.position = new Vector3(36, 0.5f, 21);
			trap.gameObject.SendMessage("OnTriggerEnter", hit, SendMessageOptions.RequireReceiver);
			Assert.StartsWith("Speed: ", trap.scoreText.text);

			// The entry gate (z = 30) made one-sided: only leaving it on its far side sets its factor.
			MiniGameGates gate = game.Object("GateEnter").GetComponent<MiniGameGates>();
			gate.hitSide = MiniGameGates.HitSide.Negative;
			FieldInfo factor = typeof(ScoreCalculator).GetField("globalCoeff", BindingFlags.NonPublic | BindingFlags.Instance);
			ScoreCalculator scores = game.Find<ScoreCalculator>();
			factor.SetValue(scores, 0f);
			car.transform.position = new Vector3(0, 0.5f, 29);
			gate.gameObject.SendMessage("OnTriggerExit", hit, SendMessageOptions.RequireReceiver);
			Assert.Equal(0f, factor.GetValue(scores));
			car.transform.position = new Vector3(0, 0.5f, 31);
			gate.gameObject.SendMessage("OnTriggerExit", hit, SendMessageOptions.RequireReceiver);
			Assert.Equal(gate.scoreFactor, factor.GetValue(scores));
		}
	}

	[Fact]
	public void CountDown_IsDoneOnlyAfterCountingDown()
	{
		CarWheelControl car;
		using (HostHarness game = Race(out car))
		{
			InGameUIController ui = game.Find<InGameUIController>();
			game.Do("touch 1 900 100");
			Engine.Run(1.5f);
			Assert.False(ui.countDown.IsDone());
			Assert.False(ui.CanDrive());
			Assert.Equal("2", ui.countDown.label.text);
			// Before GO the throttle does nothing.
			Assert.False(car.accPressed);
			Assert.Equal(0f, car.rigidbody.velocity.magnitude);
			Engine.Run(1.6f);
			Assert.True(ui.countDown.IsDone());
			Assert.Equal("GO!", ui.countDown.label.text);
			Assert.True(ui.CanDrive());
			Engine.Run(0.5f);
			Assert.True(car.accPressed);
			// Three seconds without a drift bring the first in-game tip.
			Engine.Run(3f);
			Assert.Equal(Localization.instance.Get("InGameTip1"), game.Find<IngameTips>().tipText.text);
		}
	}

	[Fact]
	public void ThrottleTiltAndHandbrakeDriveTurnAndDrift()
	{
		CarWheelControl car;
		using (HostHarness game = Drive(out car, 2f))
		{
			Assert.True(car.rigidbody.velocity.magnitude > 10f);
			Assert.True(car.transform.position.z > 8f);
			Assert.False(car.isDrifting);
			Assert.InRange((Camera.main.transform.position - car.transform.position).magnitude, 4f, 9f);

			float yaw = car.transform.eulerAngles.y;
			game.Do("tilt 0.3");
			Engine.Run(0.5f);
			Assert.True(car.transform.eulerAngles.y > yaw + 10f);

			// A wheel with no smoke emitter: the marks and the squeal still follow the slide.
			car.GetComponent<CarVisualizer>().visuals[0].smokeEmitter = null;
			game.Do("touch 2 700 100");
			game.Do("tilt 0.6");
			Engine.Run(0.6f);
			Assert.True(car.isDrifting);
			Assert.NotEmpty(GameObject.FindGameObjectsWithTag("SkidCopy"));
			CarAudio audio = game.Find<CarAudio>();
			Assert.True(audio.tiresSfx.volume > 0f);
			Assert.Contains(audio.engineSfx, part => part.sound.isPlaying && part.sound.pitch > part.minPitch);

			// Off the pedals the grip takes the slide back: the drift ends.
			game.Do("untouch 1");
			game.Do("untouch 2");
			game.Do("tilt 0");
			Engine.Run(1f);
			Assert.False(car.isDrifting);
		}
	}

	/// From the menu as a player: Practice in Egypt, Donut, the first car, Play, Start, the driving tutorial, the countdown.
	static CarWheelControl MenuRace(HostHarness game)
	{
		foreach (string click in new[] { "PracticeButton", "CountryEgypt", "DonutButton", "SelectCarButton" })
			game.Do("click " + click);
		game.StartRace();
		Engine.Run(3.5f);
		return game.Find<CarWheelControl>();
	}

	/// On the throttle, tilt aims the motion at the line ahead; with drift, a handbrake kick in the mini-game section.
	static void AutoDrive(HostHarness game, CarWheelControl car, bool drift, Func<bool> done)
	{
		FollowTheLine line = game.Find<FollowTheLine>();
		bool handbrake = false;
		game.Do("touch 1 900 100");
		for (int frame = 0; frame < 3000 && !car.raceFinished && !done(); frame++)
		{
			Vector3 p = car.transform.position;
			p.y = 0;
			int near = 0;
			for (int i = 1; i < line.points.Count; i++)
				if ((line.points[i] - p).sqrMagnitude < (line.points[near] - p).sqrMagnitude)
					near = i;
			Vector3 ahead = line.points[Mathf.Min(near + 8, line.points.Count - 1)] - p;
			Vector3 v = car.rigidbody.velocity.magnitude > 1f ? car.rigidbody.velocity : car.transform.forward;
			float error = Mathf.Repeat((Mathf.Atan2(ahead.x, ahead.z) - Mathf.Atan2(v.x, v.z)) * Mathf.Rad2Deg + 180f, 360f) - 180f;
			bool kick = drift && line.IsInMinigame && !car.isDrifting && v.magnitude > 8f;
			if (kick != handbrake)
				game.Do(kick ? "touch 2 700 100" : "untouch 2");
			handbrake = kick;
			game.Do("tilt " + (Mathf.Clamp(error / 30f, -1f, 1f) * 0.5f).ToString(CultureInfo.InvariantCulture));
		}
	}

	[Fact]
	public void DriftingAlongTheLineScores_ClippingSpeedTrapAndPopups()
	{
		CarWheelControl car;
		using (HostHarness game = Race(out car))
		{
			Engine.Run(3.5f);
			ScoreCalculator scores = game.Find<ScoreCalculator>();
			AutoDrive(game, car, true, () => scores.publicPoints > 40);
			Assert.True(car.isDrifting);
			Assert.True(scores.IsCalculatingPoints());
			Assert.True(car.GetComponentInChildren<ParticleSystem>().emissionRate > 0f);
			// The running drift shows over the car and in the score at the top right.
			Assert.NotNull(game.Object("ScoreText(Clone)"));
			Assert.Contains(Engine.guiTexts, t => t == Mathf.FloorToInt(scores.publicPoints).ToString("n0", CultureInfo.InvariantCulture));
			// Close to the clipping line: the distance marker shows.
			Assert.True(car.GetComponent<DistanceCounter>().distanceIndicator.gameObject.activeSelf);

			AutoDrive(game, car, true, () => false);
			Assert.True(RaceResults.driftPoints > 40);
			Assert.True(RaceResults.speedTrapPoints > 0);
			Assert.True(RaceResults.clipFrontPoints + RaceResults.clipRearPoints > 0);
			Assert.StartsWith("Speed: ", game.Object("SpeedTrapText").GetComponent<TextMesh>().text);
			Assert.Equal((int)(RaceResults.totalPoints * 0.7f), RaceResults.cashEarned);
		}
	}

	[Fact]
	public void HittingAConeCostsTheRunningDrift()
	{
		CarWheelControl car;
		using (HostHarness game = Race(out car))
		{
			Engine.Run(3.5f);
			ScoreCalculator scores = game.Find<ScoreCalculator>();
			AutoDrive(game, car, true, () => scores.publicPoints > 20);
			float speed = car.rigidbody.velocity.magnitude;
			GameObject cone = game.Object("traffic_cone");
			cone.transform.position = car.transform.position + car.rigidbody.velocity * 0.03f;
			Engine.Step();
			Engine.Step();
			// The cone's penalty is more than the running drift: all of it is lost (banked points stay).
			Assert.Equal(0f, scores.publicPoints);
			Assert.False(scores.IsCalculatingPoints());
			Assert.True(car.rigidbody.velocity.magnitude < speed * 0.9f);
		}
	}

	[Fact]
	public void PauseStopsTime_ResumeRestartExit()
	{
		using (HostHarness game = new HostHarness())
		{
			CarWheelControl car = MenuRace(game);
			InGameUIController ui = game.Find<InGameUIController>();
			game.Do("touch 1 900 100");
			Engine.Run(1f);

			// The Menu key: the pause page, time stopped, the car stands.
			string screen = game.Do("key Menu") + game.Screen();
			Assert.Contains("page: PausePage", screen);
			Assert.Equal(0f, Time.timeScale);
			Vector3 at = car.transform.position;
			Engine.Run(1f);
			Assert.Equal(at, car.transform.position);
			Assert.Contains("page: InGamePage", game.Do("key Escape") + game.Screen());
			Assert.Equal(1f, Time.timeScale);
			Engine.Run(0.5f);
			Assert.NotEqual(at, car.transform.position);

			// The pause button (top right) and the app going to the background pause too; Resume goes back.
			game.Do("touch 4 877 558");
			game.Do("untouch 4");
			Assert.Contains("page: PausePage", game.Screen());
			Assert.Contains("page: InGamePage", game.Do("click ResumeButton") + game.Screen());
			game.Do("pause");
			Assert.Equal(0f, Time.timeScale);
			game.Do("resume");
			Assert.Contains("page: PausePage", game.Screen());

			// Restart loads the race again behind the loading screen; Exit goes back to the menu.
			game.Do("click RestartButton");
			Assert.Contains("StartButton", game.Screen());
			Assert.NotSame(car, game.Find<CarWheelControl>());
			car = game.Find<CarWheelControl>();
			Assert.Equal(new Vector3(0, 0.5f, 0), car.transform.position);
			// The countdown waits for the loading screen to go: 3, 2, 1, GO! after Start.
			Engine.Run(5f);
			ui = game.Find<InGameUIController>();
			Assert.False(ui.countDown.IsDone());
			game.Do("click StartButton");
			Engine.Run(2.2f);
			Assert.Equal("2", ui.countDown.label.text);
			Engine.Run(2.5f);
			Assert.True(ui.CanDrive());
			game.Do("key Menu");
			game.Do("click ExitButton");
			Engine.Run(1f);
			Assert.Contains("scene: Menu", game.Screen());
		}
	}

	[Fact]
	public void FinishShowsTheResultsInTheMenu_CashAddedToCredits()
	{
		using (HostHarness game = new HostHarness())
		{
			CarWheelControl car = MenuRace(game);
			AutoDrive(game, car, true, () => false);
			Assert.True(car.raceFinished);
			Engine.Run(3f);
			string screen = game.Screen();
			Assert.Contains("scene: Menu", screen);
			Assert.Contains("page: Results", screen);
			Assert.True(RaceResults.totalPoints > 0);
			Assert.Contains("Credits: " + (100000 + RaceResults.cashEarned), screen);
		}
	}

	[Fact]
	public void TestingGuiButtonsAct()
	{
		using (HostHarness game = new HostHarness("TestWholeTrack"))
		{
			// The third setup is applied at the start; the button shows the one in use and goes on to the next.
			Assert.Contains("CAM 3 / 4", Engine.guiTexts);
			TestingGUI testing = game.Find<TestingGUI>();
			Assert.Equal(testing.cams[2].cameraFOV, testing.mainCamera.GetComponent<Camera>().fieldOfView);
			game.Do("gui CAM 3 / 4");
			game.Do("gui CAM 4 / 4");
			Assert.Contains("CAM 1 / 4", Engine.guiTexts);
			Assert.Equal(testing.cams[0].cameraFOV, testing.mainCamera.GetComponent<Camera>().fieldOfView);

			CarSkidmarks skid = game.Find<CarSkidmarks>();
			skid.PaintSkidmarks(new Vector3(1, 0, 1), 1f, skid.PaintSkidmarks(Vector3.zero, 1f, -1, true), false);
			Assert.Single(GameObject.FindGameObjectsWithTag("SkidCopy"));
			game.Do("gui SKID RESET");
			Assert.Empty(GameObject.FindGameObjectsWithTag("SkidCopy"));

			MeshCollider cone = game.Object("traffic_cone").GetComponent<MeshCollider>();
			game.Do("gui COLLIDERS");
			Assert.False(cone.enabled);

			game.Do("gui RESTART");
			Assert.Equal("TestWholeTrack", Application.loadedLevelName);
			Assert.True(game.Object("traffic_cone").GetComponent<MeshCollider>().enabled);

			Assert.Contains("scene: Menu", game.Do("gui MENU") + game.Screen());

			// TestServer's canned tournament data: the stage-2 set twice, then the stage-4 set.
			TournamentData data = new TournamentData();
			TestServer.UpdateData(data);
			Assert.Equal(2, data.stage);
			Assert.Equal("252", PlayerConfig.instance.GetUserID());
			TestServer.UpdateData(data);
			TestServer.UpdateData(data);
			Assert.Equal(4, data.stage);
			Assert.Equal("RegionFinal", data.stageStr);
		}
	}
}
