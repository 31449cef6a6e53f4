/*
 * Each time it is enabled, picks one of two ad objects by a saved counter and asks it for content.
 */
using UnityEngine;

public class Advertisement : MonoBehaviour {

	const string kPP_PHAdTitle = "PH_Advertisment";


	public GameObject customAds;
	public GameObject otherGamesAds;
	
	void OnEnable()
	{
		int n = PlayerPrefs.GetInt(kPP_PHAdTitle, 0);
		Debug.Log("n is " + n);

		GameObject ads = n % 2 == 0 ? customAds : otherGamesAds;
		ads.SendMessage("RequestPlayHavenContent");

		PlayerPrefs.SetInt(kPP_PHAdTitle, n + 1);

	}
}
