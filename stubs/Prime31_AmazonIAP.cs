// Stand-in for Prime31 Amazon IAP (Amazon Appstore billing): unpaid; initiatePurchaseRequest always fails.
// Only a test's AmazonIAPManager.TestCompletePurchase makes a purchase succeed.
using System;
using System.Collections.Generic;
using System.Linq;

public class AmazonItem
{
}

public class AmazonReceipt
{
}

public static class AmazonIAP
{
    public static void initiateItemDataRequest(string[] skus) { AmazonIAPManager.ItemDataRequest(skus); }

    public static void initiatePurchaseRequest(string sku) { AmazonIAPManager.PurchaseRequest(sku); }
}

public static class AmazonIAPManager
{
    public static event Action itemDataRequestFailedEvent;
    public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
    public static event Action purchaseUpdatesRequestFailedEvent;
    public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
    public static event Action<bool> onSdkAvailableEvent;
    public static event Action<string> onGetUserIdResponseEvent;

    public static void TestCompletePurchase(string sku)
    {
        Console.WriteLine("[AmazonIAP] test purchase completed: " + sku);
        purchaseSuccessfulEvent?.Invoke(new AmazonReceipt());
    }

    internal static void ItemDataRequest(string[] skus)
    {
        Console.WriteLine("[AmazonIAP] item data request: " + string.Join(", ", skus));
        // The first list, which the plug-in fills with skus the store doesn't know, is always
        // empty here, and each sku asked for comes back as a blank AmazonItem.
        itemDataRequestFinishedEvent?.Invoke(new List<string>(), skus.Select(s => new AmazonItem()).ToList());
    }

    internal static void PurchaseRequest(string sku)
    {
        Console.WriteLine("[AmazonIAP] purchase " + sku + ": unpaid");
        purchaseFailedEvent?.Invoke("No payment was made for " + sku);
    }
}
