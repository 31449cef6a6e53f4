/*
 * Clicking tells the menu controller to use the chosen track as the mini game.
 */
using UnityEngine;

public class SetMiniGame : MonoBehaviour
{
	public MenuController.Track gameMode;
	private MenuController menuController;

	// Use this for initialization
	void Awake()
	{
		menuController = Utils.FindSceneObject<MenuController>();
	}

	void OnClick()
	{
		menuController.SetMiniGame(gameMode);
	}

	void Update()
	{
	}
}
