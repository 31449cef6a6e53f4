// Stand-in for Prime31's IAP combo plugin (IAP, IAPProduct): a billing stand-in. It lists the products asked for;
// every purchase answers unpaid unless a test's own call sets IAP.testAnswerPaid. Answers arrive on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;

public class IAPProduct
{
	public string productId;

	public override string ToString() { return productId; }
}

public static class IAP
{
	/// <summary>Stand-in only, for tests: purchases answer paid while this is true.</summary>
	public static bool testAnswerPaid;

	public static void init(string androidPublicKey) { }

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		List<IAPProduct> products = androidSkus.Select(id => new IAPProduct { productId = id }).ToList();
		LaterFrame.Run(() => completionHandler(products));
	}

	public static void purchaseConsumableProduct(string productId, Action<bool> completionHandler)
	{
		bool paid = testAnswerPaid;
		UnityEngine.Debug.Log("IAP: purchase of " + productId + (paid ? " paid" : " not paid"));
		LaterFrame.Run(() => completionHandler(paid));
	}
}
