/*
 * Holds a stage number set in the inspector and finds the menu controller in Awake.
 */
using UnityEngine;

public class TmpSetStage : MonoBehaviour
{
	public int stageNumber;
	MenuController menuController;

	void Awake()
	{
		menuController = Utils.FindSceneObject<MenuController>();
	}

	void OnClick()
	{
	}
}
