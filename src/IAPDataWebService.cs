/*
 * Fetches in-app purchase product data once per app run and reports the result to
 * ServerController. Two static flags carry state between the request callback and the waiting
 * coroutine. s_completedRequest marks that a reply arrived, and s_hasIAPData marks that the reply
 * held products. WaitForIAPData starts the request, polls these flags and then finalizes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class IAPDataWebService
{    
    private const string kAndroiAppKey = "YOUR_ANDROID_PUBLIC_KEY";

    private static bool s_hasIAPData = false;
    private static bool s_completedRequest = false;
    
    public static void GetIAPData()
    {
        // test purchase:
        if (ButtonInAppPurchase.GetBypassIAPs()) {
            // Test bypass marks the data as present and complete, so WaitForIAPData finishes with
            // FinalizeOK without a store query.
            s_completedRequest = s_hasIAPData = true;
            return ;
        }

        // Once products have been received, later calls send no new request. s_completedRequest is
        // still true from that reply, so waiting returns at once.
        if (s_hasIAPData == false) {
            s_completedRequest = false;
            
            Array arrValues = Enum.GetValues(typeof(ButtonInAppPurchase.PurchaseIds));
            
            // Product ids are the names of the PurchaseIds enum values in declaration order. The
            // same array is passed as both id lists.
            string[] arrayProductId = new string[arrValues.Length];
            for (int i = 0; i < arrayProductId.Length; i++) {
                arrayProductId[i] = arrValues.GetValue(i).ToString();
            }
            
            IAP.init(kAndroiAppKey);
            IAP.requestProductData(arrayProductId, arrayProductId, (List<IAPProduct> productList) =>
            {
                // Set before the list is checked, so a null or empty reply still ends the wait and
                // leads to FinalizeCancelled.
                s_completedRequest = true;
                Debug.Log("IAPs product list received");
                Prime31.Utils.logObject(productList);
                if (productList == null || productList.Count == 0) {
                    Debug.LogError("Product list is empty!");
                }
                else {
                    s_hasIAPData = true;
                }
            });
        }
    }
    
    public static IEnumerator WaitForIAPData()
    {
        GetIAPData();
        // Polls every 0.1 seconds until the callback reports a reply.
        while(s_completedRequest == false)
            yield return new WaitForSeconds(0.1f);
        
        ServerController server = Utils.FindSceneObject<ServerController>();
        if (s_hasIAPData) {
            server.FinalizeOK();
        }
        else {
            server.FinalizeCancelled();
        }
    }
}
