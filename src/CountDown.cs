using UnityEngine;
using System.Collections;

/// <summary>
/// The start countdown: once enabled and the race's loading screen has gone, it shows 3, 2, 1 and GO
/// one second apart, and from GO on the car may drive (InGameUIController.CanDrive).
/// </summary>
public class CountDown : MonoBehaviour
{
	public UILabel label;
	public int from = 3;
	public float stepTime = 1f;

	private bool done;

	void OnEnable()
	{
		// Every activation counts down from the start again.
		done = false;
		StartCoroutine(Count());
	}

	IEnumerator Count()
	{
		StartSelectedGame loadingScreen = Utils.FindSceneObject<StartSelectedGame>(true);
		while (loadingScreen != null && loadingScreen.gameObject.activeSelf)
		{
			yield return null;
		}
		for (int i = from; i > 0; i--)
		{
			Show(i.ToString());
			yield return new WaitForSeconds(stepTime);
		}
		Show("GO!");
		done = true;
		yield return new WaitForSeconds(stepTime);
		label.gameObject.SetActive(false);
	}

	void Show(string text)
	{
		label.gameObject.SetActive(true);
		label.text = text;
	}

	public bool IsDone()
	{
		return done;
	}
}
