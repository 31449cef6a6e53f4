/*
 * Goes back one page through the state controller on click, or whenever Escape is pressed while
 * the object is active.
 */
using UnityEngine;

public class SwitchPageBack : MonoBehaviour
{
	StateController stateController;
	
	void Awake()
	{
		stateController = Utils.FindSceneObject<StateController>();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			stateController.GoBack();
		}
	}

	void OnClick()
	{
		stateController.GoBack();
	}
}
