/*
 * Static holder for a race's mode, track, stage, country, point totals and cash, used without an
 * instance. tournamentId starts at -1, and playMode and country at None.
 */
using UnityEngine;

public class RaceResults {
	
	public static int tournamentId = -1;
	public static MenuController.PlayMode playMode = MenuController.PlayMode.None;
	public static MenuController.Track track;
	public static int stage;
	public static MenuController.Country country = MenuController.Country.None;
	
	public static int driftPoints;
	public static int speedTrapPoints;
	public static int clipFrontPoints;
	public static int clipRearPoints;
	public static int stylePoints;
	public static int crowdPoints;
	public static int penaltyPoints;
	public static int totalPoints;
	public static int cashEarned;
}
