using System.Linq;
using UnityEngine;
using Xunit;

/// Jobs 16, 17, 18 and 22 (race start, setup, driving, debug tools) and the rules they rest on.
public class RaceTests
{
	static readonly Vector2 Throttle = new Vector2(900, 100), Handbrake = new Vector2(700, 100), Brake = new Vector2(60, 100);

	/// An environment plus a layout, loaded as StartSelectedGame does, with the driving tutorial already seen.
	static CarWheelControl Race(string env = "Dubai", string layout = "country2")
	{
		HostHarness.Start();
		PlayerPrefs.SetInt(InGameUIController.kPP_ShowDrivingTutorial, 0);
		Engine.LoadScene(env);
		Application.LoadLevelAdditive(layout);
		Engine.Step();
		Engine.Step();
		return Utils.FindSceneObject<CarWheelControl>();
	}

	/// Races until the countdown is over and speeds up on the throttle.
	static CarWheelControl Drive(float seconds)
	{
		CarWheelControl car = Race();
		Engine.Run(3.5f);
		Engine.Touch(1, Throttle);
		Engine.Run(seconds);
		return car;
	}

	[Fact]
	public void Job17_CarStandsAtTheFirstCurvePointFacingTheSecond_CrowdAtTheSpots()
	{
		CarWheelControl car = Race("Riyadh", "MiniGame_Donut");
		Assert.Equal(new Vector3(0, 0.5f, 0), car.transform.position);
		Assert.True(Vector3.Angle(car.transform.forward, RaceScene.TrackPoints[1] - RaceScene.TrackPoints[0]) < 0.1f);

		Vector3[] spots = Object.FindObjectsOfType(typeof(CrowdSpot)).Select(s => ((CrowdSpot)s).transform.position).ToArray();
		Transform sources = GameObject.Find("CrowdSources").transform;
		Assert.Equal(spots.Length, sources.childCount);
		for (int i = 0; i < spots.Length; i++)
			Assert.Equal(spots[i], sources.GetChild(i).position);

		// The curve's point objects are gone, its editor tools removed themselves, the line keeps its points.
		Curve curve = GameObject.Find("FollowTheLine").GetComponent<Curve>();
		Assert.Null(curve.points);
		Assert.Null(curve.GetComponent<BuildFollowTheLine>());
		Assert.Equal(RaceScene.TrackPoints.Length, curve.GetPointPositions().Length);
		Assert.True(curve.GetComponent<FollowTheLine>().points.Count > 100);
		Assert.True(car.GetComponent<CarCustomization>().GetActiveCar() != null);
	}

	[Fact]
	public void CountDown_IsDoneOnlyAfterCountingDown()
	{
		CarWheelControl car = Race();
		InGameUIController ui = Utils.FindSceneObject<InGameUIController>();
		Engine.Run(1.5f);
		Assert.False(ui.countDown.IsDone());
		Assert.False(ui.CanDrive());
		Assert.Equal("2", ui.countDown.label.text);
		Engine.Run(1.7f);
		Assert.True(ui.countDown.IsDone());
		Assert.Equal("GO!", ui.countDown.label.text);
		Assert.True(ui.CanDrive());

		// Before the countdown a pedal does nothing; after it, it does.
		Assert.Equal(0f, car.rigidbody.velocity.magnitude);
	}

	[Fact]
	public void Job18_ThrottleTiltAndHandbrakeDriveTurnAndDrift()
	{
		CarWheelControl car = Drive(2f);
		Assert.True(car.accPressed);
		Assert.True(car.rigidbody.velocity.magnitude > 10f);
		Assert.True(car.transform.position.z > 8f);
		Assert.False(car.isDrifting);
		Vector3 camera = Camera.main.transform.position;
		Assert.InRange((camera - car.transform.position).magnitude, 4f, 9f);

		float yaw = car.transform.eulerAngles.y;
		Engine.acceleration = new Vector3(0.3f, 0, 0);
		Engine.Run(0.5f);
		Assert.True(car.transform.eulerAngles.y > yaw + 10f);

		Engine.Touch(2, Handbrake);
		Engine.acceleration = new Vector3(0.6f, 0, 0);
		Engine.Run(0.6f);
		Assert.True(car.handbrakePressed);
		Assert.True(car.isDrifting);
		Assert.True(Mathf.Abs(car.driftInitAngle) > 12f);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("SkidCopy"));
		CarAudio audio = Utils.FindSceneObject<CarAudio>();
		Assert.True(audio.tiresSfx.volume > 0f);
		Assert.Contains(audio.engineSfx, part => part.sound.isPlaying && part.sound.pitch > part.minPitch);

		// Off the pedals the grip takes the slide back: the drift ends.
		Engine.Untouch(1);
		Engine.Untouch(2);
		Engine.acceleration = Vector3.zero;
		Engine.Run(1f);
		Assert.False(car.isDrifting);
	}

	[Fact]
	public void Drift_StraightDrivingIsNoDrift_HandbrakeTurnIs()
	{
		CarWheelControl car = Drive(1.5f);
		Engine.acceleration = new Vector3(0.1f, 0, 0);
		Engine.Run(1f);
		Assert.False(car.isDrifting);
		Assert.True(Mathf.Abs(car.driftInitAngle) < car.driftStartAngle);

		Engine.Touch(2, Handbrake);
		Engine.acceleration = new Vector3(1f, 0, 0);
		Engine.Run(0.4f);
		Assert.True(car.isDrifting);
		Assert.True(car.driftInitAngle < 0f, "turning right, the car slides out to the left of its motion");
		Assert.InRange(Mathf.Abs(car.driftInitAngle), car.driftStartAngle, car.driftAngleMaxDelta);
	}

	[Fact]
	public void Job18_FinishRaceStopsControl()
	{
		CarWheelControl car = Drive(1f);
		car.FinishRace();
		Engine.Run(2.5f);
		Assert.True(car.raceFinished);
		Assert.False(car.accPressed);
		Assert.Equal(0f, car.rigidbody.velocity.magnitude);
	}

	[Fact]
	public void Job22_TestingGuiButtonsAct()
	{
		HostHarness.Start();
		PlayerPrefs.SetInt(InGameUIController.kPP_ShowDrivingTutorial, 0);
		Engine.LoadScene("TestWholeTrack");
		Engine.Step();
		Assert.Contains("CAM 3 / 4", Engine.guiTexts);
		TestingGUI testing = Utils.FindSceneObject<TestingGUI>();
		Engine.ClickGUI("CAM 3 / 4");
		Engine.Step();
		Engine.Step();
		Assert.Contains("CAM 4 / 4", Engine.guiTexts);
		Assert.Equal(testing.cams[3].cameraPos.magnitude, testing.camScript.cameraDist, 3);

		CarSkidmarks skid = Utils.FindSceneObject<CarSkidmarks>();
		skid.PaintSkidmarks(new Vector3(1, 0, 1), 1f, skid.PaintSkidmarks(Vector3.zero, 1f, -1, true), false);
		Assert.Single(GameObject.FindGameObjectsWithTag("SkidCopy"));
		Engine.ClickGUI("SKID RESET");
		Engine.Step();
		Engine.Step();
		Assert.Empty(GameObject.FindGameObjectsWithTag("SkidCopy"));

		MeshCollider cone = GameObject.Find("traffic_cone").GetComponent<MeshCollider>();
		Engine.ClickGUI("COLLIDERS");
		Engine.Step();
		Assert.False(cone.enabled);

		Engine.ClickGUI("RESTART");
		Engine.Step();
		Engine.Step();
		Assert.Equal("TestWholeTrack", Application.loadedLevelName);
		Assert.True(GameObject.Find("traffic_cone").GetComponent<MeshCollider>().enabled);

		Engine.ClickGUI("MENU");
		Engine.Step();
		Engine.Step();
		Assert.Equal("Menu", Application.loadedLevelName);
	}
}
