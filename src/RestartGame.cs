/*
 * Clicking activates the scene's StartSelectedGame object, whose OnEnable loads the selected race
 * again.
 */
using UnityEngine;

public class RestartGame : MonoBehaviour
{
	public GameObject pauseMenu;

	StartSelectedGame loadingScreen;

	void Awake()
	{
		loadingScreen = Utils.FindSceneObject<StartSelectedGame>();
	}

	void OnClick()
	{
		loadingScreen.gameObject.SetActive(true);
	}
}
