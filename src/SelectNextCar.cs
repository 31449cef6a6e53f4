/*
 * Asks the menu controller to select another car on click. The choice is next or previous, among
 * all cars or only owned ones, as set by direction.
 */
using UnityEngine;

public class SelectNextCar : MonoBehaviour
{
	public enum ChangeDirection
	{
		Next,
		Prev,
		NextOwned,
		PrevOwned
	}

	public ChangeDirection direction;

	private MenuController menuController;

	private void Start()
	{
		menuController = Utils.FindSceneObject<MenuController>();
	}

	public void OnClick()
	{
		switch (direction)
		{
			case ChangeDirection.Next:
				// Next and Prev pass true as the first argument and the Owned variants pass false;
				// the second argument is true for forward and false for back.
				menuController.SelectNextCar(true, true);
				break;

			case ChangeDirection.Prev:
				menuController.SelectNextCar(true, false);
				break;

			case ChangeDirection.NextOwned:
				menuController.SelectNextCar(false, true);
				break;

			case ChangeDirection.PrevOwned:
				menuController.SelectNextCar(false, false);
				break;
		}
	}
}
