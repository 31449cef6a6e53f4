using UnityEngine;
using Xunit;

/// The scoring rules jobs 19 and 21 rest on: the drift length multiplier, the clipping tiers and counters, the totals.
public class ScoringTests
{
	/// A race on the default layout, the countdown over, the driving tutorial already seen.
	static HostHarness Race(out CarWheelControl car, out FollowTheLine line)
	{
		HostHarness game = RaceTests.Race(out car);
		Engine.Run(3.6f);
		line = game.Find<FollowTheLine>();
		return game;
	}

	/// Each frame the car is put on the line at s metres, moving at 20 m/s along it, turned by slip degrees (a drift when
	/// over the start angle); s goes on at the given rate. A cone, if given, is put d metres from that corner, outward.
	static void Slide(CarWheelControl car, FollowTheLine line, ref float s, float seconds, float slip, float rate,
		GameObject cone = null, string corner = null, float d = 0)
	{
		for (float t = 0; t < seconds - 0.001f; t += Engine.FrameTime, s += rate * Engine.FrameTime)
		{
			int i = 1;
			while (i < line.points.Count - 1 && line.pointOffsets[i] < s)
				i++;
			Vector3 dir = (line.points[i] - line.points[i - 1]).normalized;
			car.transform.position = line.points[i - 1] + dir * (s - line.pointOffsets[i - 1]) + Vector3.up * 0.5f;
			car.transform.rotation = Quaternion.Euler(0, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg - slip, 0);
			car.rigidbody.velocity = dir * 20f;
			if (cone != null)
			{
				Vector3 c = car.transform.Find(corner).position, away = c - car.transform.position;
				away.y = 0;
				cone.transform.position = c + away.normalized * (d + 0.5f);
				cone.rigidbody.velocity = car.rigidbody.velocity;
			}
			Engine.Step();
		}
	}

	static string Factor(HostHarness game)
	{
		GameObject text = game.Object("ScoreFactorText(Clone)");
		return text == null ? null : text.GetComponent<TextMesh>().text;
	}

	[Fact]
	public void DriftLengthMultiplier_RisesEveryFourSecondsUpToFour_ResetsOnlyAfterTheGap()
	{
		CarWheelControl car;
		FollowTheLine line;
		using (HostHarness game = Race(out car, out line))
		{
			ScoreCalculator scores = game.Find<ScoreCalculator>();
			float s = 2;
			// 3.8 s of drifting around a short break: the break does not count.
			Slide(car, line, ref s, 3f, 40, 4);
			Slide(car, line, ref s, 0.4f, 0, 4);
			Slide(car, line, ref s, 0.8f, 40, 4);
			Assert.True(car.isDrifting && line.IsFollowing && scores.IsCalculatingPoints());
			Assert.Null(Factor(game));
			string[] shown = { "x2", "x3", "x4", "x4" };
			for (int i = 0; i < shown.Length; i++)
			{
				Slide(car, line, ref s, i == 0 ? 0.3f : 4f, 40, 4);
				Assert.Equal(shown[i], Factor(game));
			}
			// A break shorter than the gap continues the same drift; a longer one banks it and starts again at x1.
			Slide(car, line, ref s, 0.4f, 0, 4);
			Assert.False(car.isDrifting);
			Slide(car, line, ref s, 0.2f, 40, 4);
			Assert.Equal("x4", Factor(game));
			Slide(car, line, ref s, 1f, 0, 4);
			Assert.False(scores.IsCalculatingPoints());
			Assert.Null(Factor(game));
			Slide(car, line, ref s, 0.5f, 40, 4);
			Assert.True(scores.IsCalculatingPoints());
			Assert.Null(Factor(game));
			// A hit within the gap after a drift resets the counters: the next drift starts again at x1.
			Slide(car, line, ref s, 0.2f, 0, 4);
			scores.AddCollisionPenaltyPoints(1, car.transform.position);
			Slide(car, line, ref s, 0.3f, 40, 4);
			Assert.Null(Factor(game));
			// A hit that wipes the drift gives a second's grace: a hit within it costs the next drift nothing.
			scores.AddCollisionPenaltyPoints(100000, car.transform.position);
			Slide(car, line, ref s, 0.9f, 40, 4);
			float kept = scores.publicPoints;
			Assert.True(scores.IsCalculatingPoints());
			scores.AddCollisionPenaltyPoints(1, car.transform.position);
			Assert.Equal(kept, scores.publicPoints);
		}
	}

	[Fact]
	public void FinishMidDrift_BanksItsClippingAndSpeedPoints()
	{
		CarWheelControl car;
		FollowTheLine line;
		using (HostHarness game = Race(out car, out line))
		{
			ScoreCalculator scores = game.Find<ScoreCalculator>();
			float s = 2;
			Slide(car, line, ref s, 0.9f, 45, 2, game.Object("traffic_cone"), "CornerFR", 1f);
			Assert.True(scores.IsCalculatingPoints());
			scores.FinishGame();
			Assert.True(RaceResults.clipFrontPoints > 0);
			Assert.True(RaceResults.speedTrapPoints > 0);
		}
	}

	[Fact]
	public void ClippingTiersMultiplyTheDrift_FrontAndRearCountersGetTheBase_TotalAddsEveryCategory()
	{
		CarWheelControl car;
		FollowTheLine line;
		using (HostHarness game = Race(out car, out line))
		{
			ScoreCalculator scores = game.Find<ScoreCalculator>();
			GameObject cone = game.Object("traffic_cone");
			// On the straight: nothing within 6 m (x1), then a cone 4.75 m from the front corner (x2), 2.75 m from the
			// rear (x3), 1 m from the front (x4); each phase 0.9 s of one drift, under the 4 s of the length multiplier.
			string[] corners = { null, "CornerFR", "CornerRR", "CornerFR" };
			float[] distances = { 0, 4.75f, 2.75f, 1f };
			float[] gained = new float[4];
			float s = 2;
			for (int k = 0; k < 4; k++)
			{
				float before = scores.publicPoints;
				Slide(car, line, ref s, 0.9f, 45, 2, k == 0 ? null : cone, corners[k], distances[k]);
				gained[k] = scores.publicPoints - before;
			}
			Assert.True(gained[0] > 10);
			for (int k = 1; k < 4; k++)
				Assert.Equal(k + 1, (int)System.Math.Round(gained[k] / gained[0]));

			cone.transform.position = new Vector3(-50, 0, -50);
			cone.rigidbody.velocity = Vector3.zero;
			Slide(car, line, ref s, 1f, 0, 2);
			Assert.False(scores.IsCalculatingPoints());
			int drift = (int)scores.publicPoints;
			// Through the finish: the results.
			car.transform.position = RaceScene.TrackPoints[RaceScene.TrackPoints.Length - 1] + Vector3.up * 0.5f;
			Engine.Step();
			Assert.True(car.raceFinished);
			Assert.Equal(drift, RaceResults.driftPoints);
			Assert.InRange(RaceResults.clipFrontPoints, gained[0] * 2 - 3, gained[0] * 2 + 3);
			Assert.InRange(RaceResults.clipRearPoints, gained[0] - 2, gained[0] + 2);
			Assert.True(RaceResults.speedTrapPoints > 0 && RaceResults.stylePoints > 0);
			Assert.Equal(RaceResults.driftPoints + RaceResults.speedTrapPoints + RaceResults.clipFrontPoints + RaceResults.clipRearPoints
				+ RaceResults.stylePoints + RaceResults.crowdPoints, RaceResults.totalPoints);
		}
	}
}
