// Stand-in for Prime31 Google IAB (Google Play billing): unpaid; purchaseProduct always fails. Only a test's
// GoogleIABManager.TestCompletePurchase makes a purchase succeed; it stays owned until consumed.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// GoogleIAB's calls forward to GoogleIABManager, which raises the matching static event inside the
/// same call. Their one shared state is the owned list: TestCompletePurchase adds to it, Consume
/// removes the first match, and QueryInventory reports the owned purchases among the asked skus
/// beside one sku info per sku.
/// </summary>
public class GooglePurchase
{
    public string productId;
    public override string ToString() { return "GooglePurchase " + productId; }
}

public class GoogleSkuInfo
{
    public string productId;
    public override string ToString() { return "GoogleSkuInfo " + productId; }
}

public static class GoogleIAB
{
    public static void init(string publicKey) { GoogleIABManager.Init(); }

    public static void queryInventory(string[] skus) { GoogleIABManager.QueryInventory(skus); }

    public static void purchaseProduct(string sku) { GoogleIABManager.Purchase(sku); }

    public static void consumeProduct(string sku) { GoogleIABManager.Consume(sku); }

    public static void unbindService() { Console.WriteLine("[GoogleIAB] unbindService"); }
}

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static readonly List<GooglePurchase> owned = new();

    // Host side: a new install owns nothing.
    public static void TestClearPurchases() { owned.Clear(); }

    public static void TestCompletePurchase(string sku)
    {
        var purchase = new GooglePurchase { productId = sku };
        owned.Add(purchase);
        Console.WriteLine("[GoogleIAB] test purchase completed: " + sku);
        purchaseSucceededEvent?.Invoke(purchase);
    }

    internal static void Init()
    {
        Console.WriteLine("[GoogleIAB] init");
        billingSupportedEvent?.Invoke();
    }

    internal static void QueryInventory(string[] skus)
    {
        var infos = skus.Select(s => new GoogleSkuInfo { productId = s }).ToList();
        queryInventorySucceededEvent?.Invoke(owned.Where(p => skus.Contains(p.productId)).ToList(), infos);
    }

    internal static void Purchase(string sku)
    {
        Console.WriteLine("[GoogleIAB] purchase " + sku + ": unpaid");
        purchaseFailedEvent?.Invoke("Unable to buy item " + sku + ": no payment was made");
    }

    internal static void Consume(string sku)
    {
        var purchase = owned.FirstOrDefault(p => p.productId == sku);
        if (purchase == null)
        {
            consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku);
            return;
        }
        owned.Remove(purchase);
        consumePurchaseSucceededEvent?.Invoke(purchase);
    }
}
