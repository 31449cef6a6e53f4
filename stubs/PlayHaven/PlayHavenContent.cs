// Stand-in for the PlayHaven ad plug-in's content request: the ad service is not rebuilt. It receives the request the
// results page's Advertisement sends and logs it; no ad is fetched or shown.
using UnityEngine;

public class PlayHavenContent : MonoBehaviour
{
	void RequestPlayHavenContent()
	{
		Debug.Log("Ads: " + name + " content requested (ad stand-in: nothing is shown)");
	}
}
