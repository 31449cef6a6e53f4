/*
 * Buys the current car when the credits cover its price, taking the price off before the purchase
 * call; otherwise it opens the get-more-credits flow.
 */
using UnityEngine;

public class CarBuyButton : MenuButtonBase
{
	void OnClick()
	{
		int balance = menuController.GetCredits();
		if (balance >= menuController.GetCarPrice())
		{
			menuController.SetCredits(balance - menuController.GetCarPrice());
			menuController.PurchaseCar();
		}
		else
		{
			menuController.GetMoreCredits();
		}
	}
}
