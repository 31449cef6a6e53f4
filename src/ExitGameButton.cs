/*
 * Clicking asks the in-game UI controller to load the menu level, passing false.
 */
using UnityEngine;

public class ExitGameButton : MonoBehaviour
{
	void OnClick()
	{
        Utils.FindSceneObject<InGameUIController>().LoadMenuLevel(false);
	}
}
