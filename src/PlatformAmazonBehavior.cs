/*
 * Carries out store purchases and restores through the Amazon in-app purchase plugin.
 * StartIAPurchase and RestorePurchases set the shared purchase state, show a waiting indicator
 * and, on first use, request item data for the four packs. When the item data arrives in
 * Purchasing state, the purchase of the selected pack starts after a 0.5 s delay. Each plugin
 * callback ends the waiting UI or reports the outcome and returns the state to Idle.
 * EnableIAPEvents and DisableIAPEvents must be called as a pair so that handlers are neither
 * duplicated nor left attached.
 */
using System.Collections.Generic;

public class PlatformAmazonBehavior : NorvitiaPlatformMonobehavior
{
    /// <summary>
    /// Set when item data first arrives; after that, purchases go straight to DelayedPurchase
    /// without another request.
    /// </summary>
    private bool fetchedProducts;

    public PlatformAmazonBehavior()
    {
        fetchedProducts = false;
    }

    public override void StartIAPurchase()
    {
        state = NorvitiaPlatformMonobehavior.PurchaseState.Purchasing;
		Norvitia.Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.StartWaiting(Norvitia.Globals.sp.GameTextCore.GetText("please wait"));
        if (!fetchedProducts)
        {
            SendItemRequest();
        }
        else
        {
            DelayedPurchase();
        }
    }

    public override void ShowOSMessageBox(string title, string message)
    {
        EtceteraAndroid.showAlert(title, message, Norvitia.Globals.sp.GameTextCore.GetText("OK"));
    }

    public override void RestorePurchases()
    {
        state = NorvitiaPlatformMonobehavior.PurchaseState.Restoring;
		Norvitia.Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.StartWaiting(Norvitia.Globals.sp.GameTextCore.GetText("please wait"));
        SendItemRequest();
    }

    private void SendItemRequest()
    {
        // Product IDs are the shared prefix plus pack1 to pack4.
        AmazonIAP.initiateItemDataRequest(new string[]{
		NorvitiaPlatformMonobehavior.IAPString + "pack1",
		NorvitiaPlatformMonobehavior.IAPString + "pack2",
		NorvitiaPlatformMonobehavior.IAPString + "pack3",
		NorvitiaPlatformMonobehavior.IAPString + "pack4" });
    }

    protected override void FinishPurchase()
    {
		// Shared end step for a success and for every failure: it stops the waiting indicator and
		// lets the coin store finish its flow.
		Norvitia.Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.StopWaiting();
		Norvitia.Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.FinishThePurchase();
    }

    protected override void PurchaseSuccessful()
    {
		Norvitia.Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.PurchaseWasSuccessful();
        FinishPurchase();
        // Callers also set Idle after this, so the state is Idle however the success is reached.
        state = NorvitiaPlatformMonobehavior.PurchaseState.Idle;
    }

    public override void EnableIAPEvents()
    {
        AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEventAmazon;
        AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEventAmazon;
        AmazonIAPManager.purchaseFailedEvent += purchaseFailedEventAmazon;
        AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEventAmazon;
        AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEventAmazon;
        AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEventAmazon;
        AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEventAmazon;
        AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEventAmazon;
    }

    public override void DisableIAPEvents()
    {
        AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEventAmazon;
        AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEventAmazon;
        AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEventAmazon;
        AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEventAmazon;
        AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEventAmazon;
        AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEventAmazon;
        AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEventAmazon;
        AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEventAmazon;
    }

    public void itemDataRequestFailedEventAmazon()
    {
        // Shows the error and ends the waiting UI; the purchase state is not changed here.
        ShowOSMessageBox("Connection error", "Failed to connect to the Amazon App Store. Please make sure you are connected to the Internet");
        FinishPurchase();
    }

    public void itemDataRequestFinishedEventAmazon(List<string> msg, List<AmazonItem> receipts)
    {
        fetchedProducts = true;
        // Only a pending purchase continues. Invoke finds DelayedPurchase by its name as a string,
        // so renaming that method stops this call from reaching it.
        if (state == NorvitiaPlatformMonobehavior.PurchaseState.Purchasing)
        {
            Invoke("DelayedPurchase", 0.5f);
        }
    }

    private void DelayedPurchase()
    {
		// The ID is the prefix plus the selected item, for example the prefix followed by "pack2"
		// if that is the item returned.
		AmazonIAP.initiatePurchaseRequest(NorvitiaPlatformMonobehavior.IAPString + Norvitia.Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.GetSelectedItem());
    }

    public void purchaseFailedEventAmazon(string msg)
    {
        // An empty message skips the alert, but the waiting UI is still closed.
        if (msg.Length > 0)
        {
            ShowOSMessageBox("Purchase failed", "Message from Amazon Store: " + msg);
        }
        FinishPurchase();
        state = NorvitiaPlatformMonobehavior.PurchaseState.Idle;
    }

    public void purchaseSuccessfulEventAmazon(AmazonReceipt receipt)
    {
        PurchaseSuccessful();
        state = NorvitiaPlatformMonobehavior.PurchaseState.Idle;
    }

    public void purchaseUpdatesRequestFailedEventAmazon()
    {
        FinishPurchase();
        state = NorvitiaPlatformMonobehavior.PurchaseState.Idle;
    }

    public void purchaseUpdatesRequestSuccessfulEventAmazon(List<string> msg, List<AmazonReceipt> receipts)
    {
        // The confirmation appears only when the update answers a restore, not a purchase.
        if (state == NorvitiaPlatformMonobehavior.PurchaseState.Restoring)
        {
            ShowOSMessageBox("Restore Purchase", "Your purchases have been restored");
        }
        state = NorvitiaPlatformMonobehavior.PurchaseState.Idle;
    }

    /// <summary>
    /// These empty handlers are still attached and detached by the event methods above.
    /// </summary>
    public void onSdkAvailableEventAmazon(bool available)
    {
    }

    public void onGetUserIdResponseEventAmazon(string msg)
    {
    }
}
