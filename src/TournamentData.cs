using UnityEngine;

public class TournamentData
{
	/// <summary>
	/// Zero means no tournament.
	/// </summary>
	public int id;				//the id of the tournament this data refers to (when 0, no tournament!)
	public int stageId;			//the id of this tournament (one world for all different users)
	public int stage;			//the stage of the tournament
	public string stageStr;		//the stage as string
	public int bonusId;			//this person may be qualified for a bonus tournament
	public bool bonusUnlocked;
	public string endDate;		//when will the tournament stop typed as string
	public string bonusEndDate;
	/// <summary>
	/// Set to -1 when the server value does not parse as a number.
	/// </summary>
	public float timeTillEnd;
	public float bonusTimeTillEnd; //when will the tournament stop typed as number
	public int playersToQualify;
	public int currentPlayerPlace;
	/// <summary>
	/// Only ever set to -1 in the info request shown; numInContest is the same.
	/// </summary>
	public int playerPos;			//the current player's place in the world
	public int numInContest;
	public string responseText;
	public string country;			//may be empty

	public void Log ()
	{
		Debug.Log ("========================");
		Debug.Log ("Logging tournament data: " + Time.time);

		Debug.Log ("id: " + id);
		Debug.Log ("stageId: " + stageId);
		Debug.Log ("stage: " + stage);
		Debug.Log ("country: " + country);
		Debug.Log ("bonus id: " + bonusId);
		Debug.Log ("bonus unlocked: " + bonusUnlocked);
		Debug.Log ("endDate: " + endDate);
		Debug.Log ("bonusEndDate: " + bonusEndDate);
		Debug.Log ("timeTillEnd: " + timeTillEnd);
		Debug.Log ("bonusTimeTillEnd: " + bonusTimeTillEnd);
		Debug.Log ("playersToQualify: " + playersToQualify);
		Debug.Log ("currentPlayerPlace: " + currentPlayerPlace);
		Debug.Log ("playerPos: " + playerPos);
		Debug.Log ("playersInContest: " + numInContest);
		// Logged twice: country also appears near the top.
		Debug.Log ("country: " + country);

		Debug.Log ("=======================");
	}
}
