/*
 * Sells one of three credit packs. The chosen enum value gives the store product ID and picks the
 * credit amount, which is shown on the Cash label and granted only when the purchase callback
 * reports success.
 */
using UnityEngine;

public class ButtonInAppPurchase : MenuButtonBase
{
	public PurchaseIds purchase;
	private int[] creditAmounts = new int[3] { 200000, 440000, 1200000 };

	public enum PurchaseIds
	{
		money_1,
		money_2,
		money_3,
	}

	public static bool GetBypassIAPs()
	{
		return false;
	}

	private int GetCredits()
	{
		// The array follows the enum order, so money_2 casts to 1 and gives 440000.
		return creditAmounts[(int)purchase];
	}

	void Start()
	{
		var creditsLabel = transform.Find("Cash").GetComponent<UILabel>();
		creditsLabel.text = GetCredits().ToString("N0");
	}

	void OnClick()
	{
		var creditAmount = GetCredits();
		var productId = purchase.ToString();
		IAP.purchaseConsumableProduct(productId, (didSucceed) =>
		{
			Debug.Log("purchasing product " + productId + " result: " + didSucceed);
			if (didSucceed)
				menuController.purchaseSucceededEvent(creditAmount);
		});
	}
}
