/*
 * Runs the coin store screen. Show clears and rebuilds a grid of paid coin packs and free-coin
 * offers, refreshes the balance label and resets the scroll with a fresh SpringPanel. A row tap
 * reaches PurchaseItem, which shows an alert, opens the keyboard for a promotion code, or stores
 * the selection and calls Globals.sp.currentPlatform.StartIAPurchase. PurchaseWasSuccessful
 * credits the stored pack, and FinishThePurchase clears attemptingPurchase, refreshing the label
 * only if a success came first. Update polls the keyboard and grants a one-time bonus for a
 * matching code.
 */
using UnityEngine;
using System;
using Norvitia;

public class StoreCoinsBehaviour : MonoBehaviour
{
	public UILabel LabelPengs;
	public UIDraggablePanel DraggablePanelStoreCoins;
	public GameObject PanelWaiting;
	public UILabel LabelWaiting;
	public UISprite SpriteWaiting;
	public UIGrid TheGrid;
	
	public GameObject PrefabStoreCoinCategory;
	public GameObject PrefabStoreCoin;
		
	public UISprite SpriteCoin;
	
	public UILabel LabelMessageBox;
	public GameObject PanelMessageBox;
	
	/// <summary>
	/// While true, ButtonClickBack and PurchaseItem return at once; ShowMessageBox sets it and
	/// CloseMessageBox clears it.
	/// </summary>
	public bool showingMessageBox = false;
	public StoreCoinsItem selectedItem = null;
	
	public string selectedItemID = string.Empty;
	
	/// <summary>
	/// Set when a platform purchase starts and cleared only in FinishThePurchase; while true, back
	/// is blocked and no further paid pack is started.
	/// </summary>
	public bool attemptingPurchase = false;
	/// <summary>
	/// Set by PurchaseWasSuccessful and consumed by FinishThePurchase, so the balance label is
	/// refreshed once per completed purchase.
	/// </summary>
	private bool didFinishPurchase = false;
	
	private Tween TweenRotatingWaiting = null;
	
	private int addedItemsCount = 0;
	
	public bool wasFullscreen = false;
	
	// For the promotion code entry.
	private TouchScreenKeyboard mKeyboard;
	
	/// <summary>
	/// Re-enables the item store panel, flags it and the play screen to show, refreshes its coin
	/// label so credited coins appear there, hides its message panels and slides this panel out.
	/// </summary>
	public void ButtonClickBack()
	{
		if(showingMessageBox)
			return;
		
		if(attemptingPurchase)
			return;
		
		Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.shouldShow = true;
		Globals.sp.playScreenBehavior.shouldShow = true;
		Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.UpdateClosedStoreCoins();
		
		NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject, true);
		NGUITools.SetActive(Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.PanelMessageBox, false);
		NGUITools.SetActive(Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.PanelMessage, false);
		
		Globals.sp.menuAdminBehavior.ClosePanel(Globals.sp.menuAdminBehavior.TransformPanelStoreCoins, Globals.sp.menuAdminBehavior.positionHidden, 0.0f, 0.5f, EaseType.BackIn);
		
		Globals.sp.audioManager.PlayWindowIn();
	}
	
	public void Show()
	{
		NGUITools.SetActive(PanelMessageBox, false);
		
		//Destroy spring panels
		SpringPanel[] springPanels = this.DraggablePanelStoreCoins.GetComponents<SpringPanel>();
		if(springPanels != null)
		{
			foreach(SpringPanel panel in springPanels)
			{
				Destroy(panel);
			}
		}	
		
		StopWaiting();
		
		DestroyList();
		BuildList();
		
		UpdateCoins();
		
		// Moves the draggable panel to local y 149, keeping its z, so each opening starts at the
		// same scroll position.
		SpringPanel springPanel = this.DraggablePanelStoreCoins.gameObject.AddComponent(typeof(SpringPanel)) as SpringPanel;
		springPanel.target = new Vector3(0, 149.0f, this.DraggablePanelStoreCoins.gameObject.transform.localPosition.z);
		springPanel.enabled = true;
	}
	
	public void UpdateCoins()
	{
		// The final 0 in the format keeps a zero balance as "0"; 1234567 becomes "1,234,567".
		LabelPengs.text = Globals.sp.options.pengs.ToString("###,###,###0").Trim();
		
		Vector3 pos = SpriteCoin.cachedTransform.localPosition;
		// Places the coin sprite 30 units past the label's x plus half its scaled width;
		// relativeSize.x 4 at scale 20 is 80 wide, so a label at x 100 gives 100 + 40 + 30 = 170.
		SpriteCoin.cachedTransform.localPosition = new Vector3(LabelPengs.cachedTransform.localPosition.x + (LabelPengs.relativeSize.x * LabelPengs.cachedTransform.localScale.x)/2.0f + 30.0f, pos.y, pos.z);
	}
	
	public void StartWaiting(string message)
	{
		LabelWaiting.text = message;
		
		// Spins the waiting sprite one full turn per second, looping without end until StopWaiting
		// destroys the tween.
		TweenRotatingWaiting = Go.to(SpriteWaiting.transform, 1.0f, new TweenConfig()
				.localRotation(new Vector3(0, 0, -360), false)
				.setIterations(-1, LoopType.RestartFromBeginning));
		
		NGUITools.SetActive(PanelWaiting, true);
	}
	
	public void StopWaiting()
	{
		if(TweenRotatingWaiting != null)
		{
			TweenRotatingWaiting.destroy();
			TweenRotatingWaiting = null;
		}
		
		NGUITools.SetActive(PanelWaiting, false);
	}
	
	public void BuildList()
	{
		addedItemsCount = 0;
		
		AddItemsCoins();
		
		bool free = true;
		if(free)
		{
			AddCategory(Globals.sp.GameTextCore.GetText("get free coins"));
			AddItemsFree();
		}
		
		TheGrid.repositionNow = true;
	}
	
	public void AddCategory(string title)
	{
		GameObject categoryObject = NGUITools.AddChild(TheGrid.gameObject, PrefabStoreCoinCategory);
		// Zero padding to three digits, e.g. 7 becomes "Item-007", keeps name order equal to build
		// order.
		categoryObject.name = "Item-" + addedItemsCount.ToString().PadLeft(3, '0');
		
		addedItemsCount++;
		
		StoreItemsCategory category = categoryObject.GetComponent<StoreItemsCategory>();
		category.LabelHeader.text = title;
		
		categoryObject.transform.localPosition = new Vector3(0, 0, -1);
	}
	
	public void AddItemsCoins()
	{	
		AddItem("pack4", 300000, "300,000", Globals.sp.GameTextCore.GetText("best deal"), "[FFFF00]$[FFFFFF]14.99", "coins-pack4");
		AddItem("pack3", 90000, "90,000", string.Empty, "[FFFF00]$[FFFFFF]5.99", "coins-pack3");
		AddItem("pack2", 30000, "30,000", string.Empty, "[FFFF00]$[FFFFFF]2.99", "coins-pack2");
		AddItem("pack1", 8000, "8,000", string.Empty, "[FFFF00]$[FFFFFF]0.99", "coins-pack1");
	}
	
	public void AddItemsFree()
	{
		// Free offers put the coin amount in the price column; (10000).ToString("0,000") gives
		// "10,000".
		AddItem("appturbo", 10000, "APP OF THE DAY!\nENTER PROMOTION CODE!", string.Empty, (10000).ToString("0,000"), "coins-pack2");
		
		AddItem("facebook", OnlineOptions.rewardShareDaily, Globals.sp.GameTextCore.GetText("store message share"), string.Empty, (OnlineOptions.rewardShareDaily).ToString("0,000"), "ButtonFacebookLink");
	}
	
	public void AddItem(string productid, int pengs, string description, string discount, string price, string spriteName)
	{
		GameObject itemObject = NGUITools.AddChild(TheGrid.gameObject, PrefabStoreCoin);
		itemObject.name = "Item-" + addedItemsCount.ToString().PadLeft(3, '0');
		
		addedItemsCount++;
		
		StoreCoinsItem item = itemObject.GetComponent<StoreCoinsItem>();
		item.ProductID = productid;
		item.LabelDescription.text = description.ToUpper();
		item.LabelPrice.text = price.ToUpper();
		item.LabelDiscount.text = discount.ToUpper();
		item.Pengs = pengs;
		item.SpriteIcon.spriteName = spriteName;
		item.SpriteIcon.MakePixelPerfect();
		itemObject.transform.localPosition = new Vector3(0, 0, -1);
		
		// Note that since we already changed the label text at this point, this will also move the "coins" sprite.
		Vector3 pos = item.SpriteCoinIcon.cachedTransform.localPosition;
		// Uses the label's full scaled width plus 30, so longer descriptions push the coin icon
		// further right.
		item.SpriteCoinIcon.cachedTransform.localPosition = new Vector3(item.LabelDescription.cachedTransform.localPosition.x + (item.LabelDescription.relativeSize.x * item.LabelDescription.cachedTransform.localScale.x) + 30.0f, pos.y, pos.z);
	}
	
	public void DestroyList()
	{
		Transform table = TheGrid.transform;
		// Destroy takes effect only at the end of the frame, so the child count stays fixed during
		// this loop and every child is visited.
		for(int n = 0; n < table.GetChildCount(); n++)
		{
			Transform child = table.GetChild(n);
			Destroy(child.gameObject);
		}		
	}
	
	public void PurchaseItem(StoreCoinsItem item)
	{
		if(showingMessageBox)
			return;
		
		// No buying if no internet.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showAlert(Globals.sp.GameTextCore.GetText("internet unavailable"), string.Empty, Globals.sp.GameTextCore.GetText("OK"));
			
			return;
		}
		
		// IDs are compared lower-cased. The facebook row only shows an alert, with "#" in both
		// texts replaced by the formatted reward; the appturbo row opens the keyboard that Update
		// checks later.
		if(item.ProductID.ToLower() == "facebook")
		{
			EtceteraAndroid.showAlert(Globals.sp.GameTextCore.GetText("share message header").Replace("#", OnlineOptions.rewardShareDaily.ToString("0,000")), Globals.sp.GameTextCore.GetText("share message contents").Replace("#", OnlineOptions.rewardShareDaily.ToString("0,000")), Globals.sp.GameTextCore.GetText("OK"));
		}
		else if(item.ProductID.ToLower() == "twitter")
		{
		}
		else if(item.ProductID.ToLower() == "appturbo")
		{
			mKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false);
		}
		else if(!attemptingPurchase)
		{ 
			Debug.Log("Attempting purchase of '" + item.ProductID + "'");
			
			attemptingPurchase = true;
			
			selectedItem = item;
			
			selectedItemID = item.ProductID;
			Globals.sp.currentPlatform.StartIAPurchase();
		}
	}
	
	public void PurchaseWasSuccessful()
	{
		didFinishPurchase = true;
		
		// Coins are credited only when PurchaseItem recorded an ID; the sound and the options save
		// run either way.
		if(selectedItemID != string.Empty)
		{
			Globals.sp.options.haveBoughtCoins = true;
			
			Globals.sp.options.pengs += selectedItem.Pengs;
			
			EtceteraAndroid.showAlert(Globals.sp.GameTextCore.GetText("thanks for your purchase"), string.Empty, Globals.sp.GameTextCore.GetText("OK"));
		}
		
		Globals.sp.audioManager.PlayShopBuy();
		Globals.sp.options.Save();
	}
	
	public void FinishThePurchase()
	{
		if(didFinishPurchase)
		{
			UpdateCoins();
			
			didFinishPurchase = false;
		}
		
		// Runs whether or not a success was recorded, so purchases are re-enabled after a failed
		// one too.
		attemptingPurchase = false;
	}
	
	public string GetSelectedItem()
	{
		return selectedItemID;
	}
		
	public void ShowMessageBox(string message)
	{
		LabelMessageBox.text = message.ToUpper();
		showingMessageBox = true;
		NGUITools.SetActive(PanelMessageBox, true);
	}
	
	public void CloseMessageBox()
	{
		showingMessageBox = false;
		NGUITools.SetActive(PanelMessageBox, false);
	}
	
	public void ButtonMessageBoxOK()
	{
		CloseMessageBox();
	}
	
	public void Update()
	{
		
    	// Polled every frame because the keyboard result arrives later; mKeyboard is nulled
    	// afterwards so each entry is handled once.
    	if(mKeyboard != null && mKeyboard.done)
		{
			bool hasUsed = PlayerPrefs.GetInt("hasUsedAppTurboPromotion", 0) == 1;
			
			// Lower-casing and removing spaces lets "App Of The Day" match.
			if(mKeyboard.text.ToLower().Replace(" ", string.Empty).Trim() == "appoftheday")
			{
				if(!hasUsed)
				{
					// The stored PlayerPrefs flag makes the 10,000 bonus claimable only once.
					PlayerPrefs.SetInt("hasUsedAppTurboPromotion", 1);
				
					Globals.sp.options.pengs += 10000;
					UpdateCoins();
				
					EtceteraAndroid.showAlert("Thanks! You now got your 10,000 coin bonus!", string.Empty, "OK");
				}
				else
				{
					EtceteraAndroid.showAlert("Already used code.", string.Empty, "OK");
				}
			}
			else
			{
				EtceteraAndroid.showAlert("Invalid code.", string.Empty, "OK");
			}
			
			mKeyboard = null;
		}
	}
}
