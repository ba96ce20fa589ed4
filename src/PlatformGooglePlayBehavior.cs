/*
 * Runs Google Play in-app coin purchases and restores through the Prime31 GoogleIAB plugin and
 * reports progress to the store coins screen. StartIAPurchase or RestorePurchases sets the shared
 * state field, shows a wait indicator and initializes billing. From there the flow continues only
 * through the GoogleIABManager handlers that EnableIAPEvents attaches. Billing support triggers an
 * inventory query, whose success either launches the selected product's purchase or ends a
 * restore. A bought product is consumed before it is credited, a restored one is credited
 * directly, and every end path calls FinishPurchase, which stops waiting and unbinds the billing
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Prime31;
using Norvitia;

public class PlatformGooglePlayBehavior : NorvitiaPlatformMonobehavior
{
	/// <summary>
	/// Passed to GoogleIAB.init each time a purchase or restore starts.
	/// </summary>
	public const string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	/// <summary>
	/// Prefixed to the coins screen's selected item to form the product ID to buy; for example, a
	/// selected item "pack2" gives "coinpack2", one of the IDs queried in billingSupportedEvent.
	/// </summary>
	public const string appendProductID = "coin";
	
	/// <summary>
	/// The button text is the localized "OK" string.
	/// </summary>
	public override void ShowOSMessageBox(string title, string message)
	{
		EtceteraAndroid.showAlert (title, message, Globals.sp.GameTextCore.GetText("OK"));		
	}
	
	/// <summary>
	/// The state must be set before init because the billing callbacks branch on it; the purchase
	/// itself is launched later from queryInventorySucceededEvent.
	/// </summary>
	public override void StartIAPurchase ()
	{
		this.state = PurchaseState.Purchasing;
		
		Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.StartWaiting (Globals.sp.GameTextCore.GetText("please wait"));
		
		GoogleIAB.init (publicKey);
	}
	
	/// <summary>
	/// Same setup as StartIAPurchase, but the Restoring state makes the inventory callback end the
	/// flow with a restore message instead of buying.
	/// </summary>
	public override void RestorePurchases()
	{
		this.state = PurchaseState.Restoring;
		
		Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.StartWaiting (Globals.sp.GameTextCore.GetText("please wait"));
		
		GoogleIAB.init (publicKey);
	}
	
	/// <summary>
	/// Common end of success and failure paths; after unbinding, the next purchase or restore must
	/// call GoogleIAB.init again.
	/// </summary>
	protected override void FinishPurchase()
	{
		Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.StopWaiting ();
		Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.FinishThePurchase ();
		
		GoogleIAB.unbindService ();
	}
	
	/// <summary>
	/// Credits first through the coins screen, then tears the flow down.
	/// </summary>
	protected override void PurchaseSuccessful()
	{
		Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.PurchaseWasSuccessful ();
		FinishPurchase ();
	}
	
	/// <summary>
	/// Must run before a purchase or restore starts, since nothing else reacts to the billing
	/// callbacks; calling it twice subscribes each handler twice, so every event would be handled
	/// twice.
	/// </summary>
	public override void EnableIAPEvents()
	{
		Debug.Log ("EnableIAPEvents");
		
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	/// <summary>
	/// Has to list the same handlers as EnableIAPEvents; each -= removes one subscription.
	/// </summary>
	public override void DisableIAPEvents()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	/// <summary>
	/// Fired once billing is available after init; both purchase and restore pass through this
	/// inventory query of the four coin packs.
	/// </summary>
	private void billingSupportedEvent() 
	{
		GoogleIAB.queryInventory (new string[] {"coinpack1", "coinpack2", "coinpack3", "coinpack4"});
	}
	
	/// <summary>
	/// The alert text depends on the state; any other state shows nothing but still finishes.
	/// </summary>
	private void billingNotSupportedEvent( string error ) 
	{
		if (this.state == PurchaseState.Purchasing) {			
			EtceteraAndroid.showAlert ("Purchase error", "An error occured: Billing is not supported. The purchase was not successful.", "OK");
		} else if (this.state == PurchaseState.Restoring) {			
			EtceteraAndroid.showAlert ("Purchase error", "An error occured: Billing is not supported. Restore was not successful.", "OK");
		}
		
		FinishPurchase ();
	}
	
	/// <summary>
	/// The returned lists are only logged; the state alone decides whether to buy or to close a
	/// restore.
	/// </summary>
	private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) 
	{
		Debug.Log ("queryInventorySucceededEvent");
		Prime31.Utils.logObject (purchases);
		Prime31.Utils.logObject (skus);
		
		if (this.state == PurchaseState.Purchasing) {
			GoogleIAB.purchaseProduct (appendProductID + Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.GetSelectedItem ());
		} else if (this.state == PurchaseState.Restoring) {
			EtceteraAndroid.showAlert ("Restore complete", "Any purchased items have been restored.", "OK");
			FinishPurchase ();
		}
	}
	
	/// <summary>
	/// Failure of the inventory query ends the purchase or restore with a state-specific alert.
	/// </summary>
	private void queryInventoryFailedEvent( string error ) 
	{
		Debug.Log ("queryInventoryFailedEvent: " + error);
		
		if (this.state == PurchaseState.Purchasing) {			
			EtceteraAndroid.showAlert (string.Empty, "Purchase failed.", "OK");
		} else if (this.state == PurchaseState.Restoring) {			
			EtceteraAndroid.showAlert (string.Empty, "Restore failed.", "OK");
		}
		
		FinishPurchase ();
	}
	
	/// <summary>
	/// Only logs; the flow continues from purchaseSucceededEvent.
	/// </summary>
	private void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature ) 
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}
	
	private void purchaseSucceededEvent( GooglePurchase purchase ) 
	{
		Debug.Log ("purchaseSucceededEvent: " + purchase);
		
		if (this.state == PurchaseState.Purchasing) {
			// The purchase succeeded so consume the product. Purchases must be consumed, otherwise the user will never be
			// able to purchase the item again.
			GoogleIAB.consumeProduct( purchase.productId );
		} else if (this.state == PurchaseState.Restoring) {
			// Recording the restored product as the selected item lets PurchaseSuccessful credit
			// that product.
			Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.selectedItemID = purchase.productId;
			PurchaseSuccessful ();
		}
	}
	
	private void purchaseFailedEvent( string error ) 
	{
		Debug.Log ("purchaseFailedEvent: " + error);
		
		// A case-insensitive match on "user canceled" separates a cancellation from other errors.
		if (error.ToLower ().Contains ("user canceled")) {
			EtceteraAndroid.showAlert ("Purchase canceled", string.Empty, "OK");
		} else {
			EtceteraAndroid.showAlert ("Purchase error", "The purchase was not successful.", "OK");
		}
		
		FinishPurchase ();
	}
	
	/// <summary>
	/// Credit happens only after consumption succeeds, so a product that was paid for but not
	/// consumed is never credited.
	/// </summary>
	private void consumePurchaseSucceededEvent( GooglePurchase purchase ) 
	{
		Debug.Log ("consumePurchaseSucceededEvent: " + purchase);

		PurchaseSuccessful ();
	}
	
	/// <summary>
	/// The purchase went through but is not credited; the flow still ends.
	/// </summary>
	private void consumePurchaseFailedEvent( string error ) 
	{
		Debug.Log ("consumePurchaseFailedEvent: " + error);
		
		EtceteraAndroid.showAlert ("Consume purchase error", "Consuming the purchase was not successful.", "OK");		
		FinishPurchase ();
	}
}
