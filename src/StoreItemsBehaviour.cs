/*
 * Runs the item store screen, where coins buy single-use equipment and leveled permanent upgrades.
 * Show rebuilds a grid from the savegame's addon manager; AskPurchaseItem compares the price with
 * the balance and opens a confirmation box or a not-enough-coins message; the Yes button calls
 * PurchaseItem, which re-checks the balance, applies the purchase, refreshes the row and saves.
 * ButtonClickMoreCoins opens the separate coin store panel. Platform checks in Awake and BuildList
 * remove the more-coins buttons and the upgrades section on some stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Norvitia;

public class StoreItemsBehaviour : MonoBehaviour
{
	public const string SPRITE_LEVEL_UPGRADED = "store-item-upgraded";
	public const string SPRITE_LEVEL_NOTUPGRADED = "store-item-notupgraded";
	
	private int addedItemsCount = 0;
	
	public UIGrid TheGrid;
	public UILabel LabelPengs;
	public UIDraggablePanel DraggablePanelStoreItems;
	
	public StoreCoinsBehaviour TheStoreCoinsBehaviour;
	
	public GameObject PrefabStoreItemCategory;
	public GameObject PrefabStoreItem;
	
	/// <summary>
	/// Cleared when the coin store opens; the coin store's back button sets it again.
	/// </summary>
	public bool shouldShow = false;
	
	public UILabel LabelMessageBox;
	public GameObject PanelMessageBox;
	public UILabel LabelMessage;
	public GameObject PanelMessage;
	
	public UISprite SpriteCoin;
	
	public bool showingMessageBox = false;
	public bool showingMessage = false;
	/// <summary>
	/// Row chosen in AskPurchaseItem and bought when the confirmation Yes button is pressed.
	/// </summary>
	public StoreItemsItem purchaseItem = null;
	
	// Hide buy more coins button on certain platforms
	public GameObject GoButtonMoreCoins;
	public GameObject GoPanelMessageButtonOK;
	public GameObject GoPanelMessageButtonMoreCoins;
	
	void Awake()
	{
		// On Nook, Samsung, PC, and Mac App Store when HasBelowLion returns true, both more-coins
		// buttons are destroyed and the message's OK button is centred at x 0.
		if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
			(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore && Globals.sp.HasBelowLion()))
		{
			Destroy(GoButtonMoreCoins);
			
			GoPanelMessageButtonOK.transform.localPosition = new Vector3(0.0f, GoPanelMessageButtonOK.transform.localPosition.y, GoPanelMessageButtonOK.transform.localPosition.z);
			
			Destroy(GoPanelMessageButtonMoreCoins);
		}
	}
	
	public void ButtonClickBack()
	{
		// Prevent back when showing buy coins
		if(NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreCoins.gameObject))
			return;
		
		Globals.sp.playScreenBehavior.shouldShow = true;
		
		NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, true);
		// The play screen is refreshed because buying equipment in PurchaseItem can fill selection
		// slots.
		Globals.sp.playScreenBehavior.UpdateSelectedItems();
		
		Globals.sp.menuAdminBehavior.ClosePanel(Globals.sp.menuAdminBehavior.TransformPanelStoreItems, Globals.sp.menuAdminBehavior.positionHidden, 0.0f, 0.5f, EaseType.BackIn);
		
		NGUITools.SetActive(Globals.sp.playScreenBehavior.ButtonBack, true);
		
		Globals.sp.audioManager.PlayWindowIn();
	}
	
	public void ButtonClickMoreCoins()
	{
		// Prevent click buy coins when in game main menu is still active
		if(NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject))
			return;
		
		// Prevent click when buy coins panel is already open (for delayed messages)
		if(NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreCoins.gameObject))
			return;
		
		// Proceeds only when the item store panel is active and resting at local x and y 0, so
		// taps during its slide are ignored.
		if(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.localPosition.x != 0.0f ||
			Globals.sp.menuAdminBehavior.TransformPanelStoreItems.localPosition.y != 0.0f ||
			!NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject))
		{
			return;
		}
		
		shouldShow = false;
		
		NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreCoins.gameObject, true);
		// The coin panel starts at the hidden position with its own z kept, then slides to the
		// shown position over one second.
		Globals.sp.menuAdminBehavior.TransformPanelStoreCoins.localPosition = kTools.sp.GetVector3WithCustomZ(Globals.sp.menuAdminBehavior.positionHidden, Globals.sp.menuAdminBehavior.TransformPanelStoreCoins.localPosition.z);
		
		Globals.sp.menuAdminBehavior.ShowPanel(Globals.sp.menuAdminBehavior.TransformPanelStoreCoins, Globals.sp.menuAdminBehavior.positionShown, 0.0f, 1.0f, EaseType.BackOut);
		
		TheStoreCoinsBehaviour.Show();
		
		Globals.sp.audioManager.PlayWindowIn();
	}
	
	public void Show()
	{
		//Destroy spring panels
		SpringPanel[] springPanels = this.DraggablePanelStoreItems.GetComponents<SpringPanel>();
		if(springPanels != null)
		{
			foreach(SpringPanel panel in springPanels)
			{
				Destroy(panel);
			}
		}

		NGUITools.SetActive(PanelMessageBox, false);
		NGUITools.SetActive(PanelMessage, false);
		
		DestroyList();
		BuildList();
		
		UpdateCoins();
		
		SpringPanel springPanel = this.DraggablePanelStoreItems.gameObject.AddComponent(typeof(SpringPanel)) as SpringPanel;
		// The new spring moves the list to local y 185, keeping its z, so each opening starts at
		// the same scroll position.
		springPanel.target = new Vector3(0, 185.0f, this.DraggablePanelStoreItems.gameObject.transform.localPosition.z);
		springPanel.enabled = true;
		
		// Remember that the store has been visited
		if(!Globals.sp.options.visitedShop)
		{
			Globals.sp.options.visitedShop = true;
			Globals.sp.options.Save();
		}

	}
	
	public void UpdateClosedStoreCoins()
	{
		UpdateCoins();
	}
	
	public void UpdateCoins()
	{
		// A zero balance shows as "0" and 1234567 as "1,234,567"; the coin sprite is placed 30
		// units past the label's x plus half its scaled width.
		LabelPengs.text = Globals.sp.options.pengs.ToString("###,###,###0").Trim();
		
		Vector3 pos = SpriteCoin.cachedTransform.localPosition;
		SpriteCoin.cachedTransform.localPosition = new Vector3(LabelPengs.cachedTransform.localPosition.x + (LabelPengs.relativeSize.x * LabelPengs.cachedTransform.localScale.x)/2.0f + 30.0f, pos.y, pos.z);
	}
	
	
	/// <summary>
	/// Refreshes one row after a purchase: the uses count for equipment, or description, price,
	/// icon and pips for an upgrade. With both arguments null nothing changes.
	/// </summary>
	public void UpdateItem(StoreItemsItem theItem, Equipment equipment, Upgrade upgrade)
	{
		if(equipment != null)
		{
			theItem.LabelUses.text = Globals.sp.GameTextCore.GetText("USES") + "  " + equipment.count.ToString();
		}
		else if(upgrade != null)
		{
			int level = upgrade.count;
			
			// A row is maxed once count reaches numLevels - 1; with numLevels 4, a count of 3 or
			// more shows the last description and icon and the PURCHASED text instead of a price.
			bool isMaxed = level >= upgrade.numLevels - 1;
			
			theItem.LabelDescription.text = (isMaxed ? upgrade.GetDescription(upgrade.numLevels - 1) : upgrade.GetDescription(level)).ToUpper();
			theItem.LabelPrice.text = isMaxed ? Globals.sp.GameTextCore.GetText("PURCHASED") : upgrade.p[level].ToString("###,###,###0").Trim();
			theItem.SpriteIcon.spriteName = isMaxed ? upgrade.spriteName[upgrade.spriteName.Length - 1] : upgrade.spriteName[level];
			theItem.SpriteIcon.MakePixelPerfect();
			
			UISlicedSprite[] usedUpgradeSprite = null;
			
			// Takes the first non-null pip array, which relies on AddItemsUpgrades having nulled
			// the two arrays it did not keep.
			if(theItem.SpritesUpgrades1 != null)
				usedUpgradeSprite = theItem.SpritesUpgrades1;
			else if(theItem.SpritesUpgrades2 != null)
				usedUpgradeSprite = theItem.SpritesUpgrades2;
			else if(theItem.SpritesUpgrades3 != null)
				usedUpgradeSprite = theItem.SpritesUpgrades3;
			
			for(int n = 0; n < usedUpgradeSprite.Length; n++)
			{
				// With count 2 and three pips, pips 0 and 1 are filled and pip 2 is empty.
				if(n < upgrade.count)
				{
					usedUpgradeSprite[n].spriteName = SPRITE_LEVEL_UPGRADED;
				}
				else
				{
					usedUpgradeSprite[n].spriteName = SPRITE_LEVEL_NOTUPGRADED;
				}
				
				usedUpgradeSprite[n].MakePixelPerfect();
			}
		}
	}
	
	public void BuildList()
	{
		addedItemsCount = 0;
		
		AddCategory(Globals.sp.GameTextCore.GetText("single use items"));
		AddItemsEquipment();
		
		// The permanent upgrades section is left out on Nook and Samsung.
		if(NorvitiaPlatform.platformType != NorvitiaPlatform.PlatformType.Nook &&
			NorvitiaPlatform.platformType != NorvitiaPlatform.PlatformType.Samsung)
		{
			AddCategory(Globals.sp.GameTextCore.GetText("permanent upgrades"));
			AddItemsUpgrades();
		}
		
		TheGrid.repositionNow = true;
	}
	
	public void AddCategory(string title)
	{
		GameObject categoryObject = NGUITools.AddChild(TheGrid.gameObject, PrefabStoreItemCategory);
		categoryObject.name = "Item-" + addedItemsCount.ToString().PadLeft(3, '0');
		
		addedItemsCount++;
		
		StoreItemsCategory category = categoryObject.GetComponent<StoreItemsCategory>();
		category.LabelHeader.text = title;
		
		categoryObject.transform.localPosition = new Vector3(0, 0, -1);
	}
	
	public void AddItemsEquipment()
	{
		foreach(Equipment equipment in Globals.sp.savegame.addonManager.equipment)
		{
			// Equipment hidden from the store gets no row and uses no name index.
			if(!equipment.visibleInStore)
				continue;
			
			GameObject itemObject = NGUITools.AddChild(TheGrid.gameObject, PrefabStoreItem);
			itemObject.name = "Item-" + addedItemsCount.ToString().PadLeft(3, '0');
			
			addedItemsCount++;
			
			StoreItemsItem item = itemObject.GetComponent<StoreItemsItem>();
			item.ItemID = equipment.id;
			item.LabelUses.text = Globals.sp.GameTextCore.GetText("USES") + "  " + equipment.count.ToString();
			NGUITools.SetActive(item.LabelUses.gameObject, true);
			// Equipment rows keep the uses label and column separator, so their description wraps
			// at 526 instead of the 700 used for upgrade rows.
			item.LabelDescription.lineWidth = 526;
			item.LabelDescription.text = Globals.sp.GameTextCore.GetText(equipment.description);
			item.LabelPrice.text = equipment.p.ToString("###,###,###0").Trim();
			item.SpriteIcon.spriteName = equipment.spriteName;
			item.SpriteIcon.MakePixelPerfect();
			// All three pip rows are removed and nulled; the equipment branch of UpdateItem never
			// reads them.
			Destroy(item.ParentUpgrades1);
			Destroy(item.ParentUpgrades2);
			Destroy(item.ParentUpgrades3);
			item.ParentUpgrades1 = null;
			item.ParentUpgrades2 = null;
			item.ParentUpgrades3 = null;
			
			itemObject.transform.localPosition = new Vector3(0, 0, -1);
		}
	}

	public void AddItemsUpgrades()
	{
		foreach(Upgrade upgrade in Globals.sp.savegame.addonManager.upgrades)
		{		
			GameObject itemObject = NGUITools.AddChild(TheGrid.gameObject, PrefabStoreItem);
			itemObject.name = "Item-" + addedItemsCount.ToString().PadLeft(3, '0');
			
			addedItemsCount++;
			
			StoreItemsItem item = itemObject.GetComponent<StoreItemsItem>();
			item.ItemID = upgrade.id;
			// Upgrade rows have no uses count; UpdateItem's upgrade branch does not read this
			// label.
			Destroy(item.LabelUses.gameObject);
			item.LabelUses = null;
			
			int level = upgrade.count;
			
			bool isMaxed = level >= upgrade.numLevels - 1;
								
			item.LabelDescription.lineWidth = 700;
			item.LabelDescription.text = (isMaxed ? upgrade.GetDescription(upgrade.numLevels - 1) : upgrade.GetDescription(level));
			item.LabelPrice.text = isMaxed ? Globals.sp.GameTextCore.GetText("PURCHASED") : upgrade.p[level].ToString("###,###,###0").Trim();
			
			item.SpriteIcon.spriteName = isMaxed ? upgrade.spriteName[upgrade.spriteName.Length - 1] : upgrade.spriteName[level];
			
			item.SpriteIcon.MakePixelPerfect();
			Destroy(item.SpriteColumnSeparator);
			item.SpriteColumnSeparator = null;
			
			UISlicedSprite[] usedUpgradeSprite = null;
			// numLevels - 1 picks the pip row with 1, 2 or 3 pips to keep; the other two are
			// destroyed and nulled. Any other value keeps all three rows and sets no pips.
			switch(upgrade.numLevels - 1)
			{
				case 1:
				usedUpgradeSprite = item.SpritesUpgrades1;
				
				Destroy(item.ParentUpgrades2);
				Destroy(item.ParentUpgrades3);
				item.ParentUpgrades2 = null;
				item.SpritesUpgrades2 = null;
				item.ParentUpgrades3 = null;
				item.SpritesUpgrades3 = null;
				break;
				
				case 2:
				usedUpgradeSprite = item.SpritesUpgrades2;
				
				Destroy(item.ParentUpgrades1);
				Destroy(item.ParentUpgrades3);
				item.ParentUpgrades1 = null;
				item.SpritesUpgrades1 = null;
				item.ParentUpgrades3 = null;
				item.SpritesUpgrades3 = null;
				break;
				
				case 3:
				usedUpgradeSprite = item.SpritesUpgrades3;
				
				Destroy(item.ParentUpgrades1);
				Destroy(item.ParentUpgrades2);
				item.ParentUpgrades1 = null;
				item.SpritesUpgrades1 = null;
				item.ParentUpgrades2 = null;
				item.SpritesUpgrades2 = null;
				break;
			}
			
			if(usedUpgradeSprite != null)
			{
				for(int n = 0; n < usedUpgradeSprite.Length; n++)
				{
					if(n < upgrade.count)
					{
						usedUpgradeSprite[n].spriteName = SPRITE_LEVEL_UPGRADED;
					}
					else
					{
						usedUpgradeSprite[n].spriteName = SPRITE_LEVEL_NOTUPGRADED;
					}
					
					usedUpgradeSprite[n].MakePixelPerfect();
				}
			}
			
			itemObject.transform.localPosition = new Vector3(0, 0, -1);
		}	
	}
	
	public void DestroyList()
	{
		Transform table = TheGrid.transform;
		for(int n = 0; n < table.GetChildCount(); n++)
		{
			Transform child = table.GetChild(n);
			Destroy(child.gameObject);
		}		
	}

	public void AskPurchaseItem(StoreItemsItem theItem)
	{
		// The ID is parsed as both an equipment type and an upgrade type, and equipment is checked
		// first. If neither matches, p stays 0 and name stays empty, so the confirmation box
		// opens.
		Equipment.Type id = Equipment.GetTypeFromString(theItem.ItemID);
		Upgrade.Type id2 = Upgrade.GetTypeFromString(theItem.ItemID);
		
		Equipment equipment = null;
		Upgrade upgrade = null;
		
		string name = string.Empty;
		int p = 0;
		
		if(id != Equipment.Type.None)
		{
			equipment = Globals.sp.savegame.addonManager.GetEquipment(id);
			name = Globals.sp.GameTextCore.GetText(equipment.name);
			p = equipment.p;
		}
		else if(id2 != Upgrade.Type.None)
		{
			upgrade = Globals.sp.savegame.addonManager.GetUpgrade(id2);
			
			bool isMaxed = upgrade.count >= upgrade.numLevels - 1;
			if(!isMaxed)
			{
				name = Globals.sp.GameTextCore.GetText(upgrade.name);
				p = upgrade.p[upgrade.count];
			}
			else
			{
				// A maxed upgrade opens no dialog at all.
				return;
			}
		}
		
		// Not enough coins
		if(Globals.sp.options.pengs < p)
		{
			// Nook and Samsung, where Awake removed the more-coins buttons, get a different
			// not-enough-coins text.
			if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung)
			{
				LabelMessage.text = Globals.sp.GameTextCore.GetText("not enough coins");
			}
			else
			{
				LabelMessage.text = Globals.sp.GameTextCore.GetText("not enough coins message");
			}
			
			showingMessage = true;
			NGUITools.SetActive(PanelMessage, true);
		}
		else
		{
			// "#" takes the item name and "%" the formatted price, e.g. 1500 becomes "1,500".
			LabelMessageBox.text = Globals.sp.GameTextCore.GetText("purchase message").Replace("#", name).Replace("%", p.ToString("###,###,###0").Trim());	
			purchaseItem = theItem;
			showingMessageBox = true;
			NGUITools.SetActive(PanelMessageBox, true);
		}
	}
	
	public void ButtonMessageOK()
	{
		showingMessage = false;
		NGUITools.SetActive(PanelMessage, false);
	}
	
	public void ButtonMessageMoreCoins()
	{
		showingMessage = false;
		NGUITools.SetActive(PanelMessage, false);
		
		// The message closes first; ButtonClickMoreCoins can still refuse if the item panel is not
		// resting at the origin.
		ButtonClickMoreCoins();
	}
	
	public void ButtonMessageBoxYes()
	{
		showingMessageBox = false;
		NGUITools.SetActive(PanelMessageBox, false);
		
		PurchaseItem(purchaseItem);
	}
	
	public void ButtonMessageBoxNo()
	{
		showingMessageBox = false;
		NGUITools.SetActive(PanelMessageBox, false);
	}
	
	/// <summary>
	/// Repeats the type lookup and balance check from AskPurchaseItem, since the balance may have
	/// changed while the confirmation was open; hasChanged records whether anything was bought.
	/// </summary>
	public void PurchaseItem(StoreItemsItem theItem)
	{
		bool hasChanged = false;
		
		Equipment.Type id = Equipment.GetTypeFromString(theItem.ItemID);
		Upgrade.Type id2 = Upgrade.GetTypeFromString(theItem.ItemID);
		
		Equipment equipment = null;
		Upgrade upgrade = null;
		
		if(id != Equipment.Type.None)
		{
			equipment = Globals.sp.savegame.addonManager.GetEquipment(id);
			
			if(Globals.sp.options.pengs >= equipment.p)
			{
				Debug.Log("Purchasing item '" + theItem.ItemID + "'");
				
				hasChanged = true;
				
				equipment.count++;
				Globals.sp.options.pengs -= equipment.p;
				
				// The price is also added to the lifetime spent total in the savegame stats.
				Globals.sp.savegame.allGameStats.spent += equipment.p;
				
				if(equipment.type == Equipment.Type.FasterTrains)
				{
					Globals.sp.savegame.allGameStats.hasBoughtFastertrains = true;
				}
				if(equipment.type == Equipment.Type.ZBomb)
				{
					Globals.sp.savegame.allGameStats.hasBoughtZombieBomb = true;
				}
				if(equipment.type == Equipment.Type.StartupPowerup)
				{
					Globals.sp.savegame.allGameStats.hasBoughtStartupPowerup = true;
				}

				// A newly bought item that is not selected goes into the first empty slot among 0
				// and 1; slot 2 is used only when the EquipmentSlot upgrade is at level 1 or
				// higher. With no free slot it stays unselected.
				if(!Globals.sp.savegame.addonManager.selectionManager.IsSelected(id))
				{
					if(Globals.sp.savegame.addonManager.selectionManager.selected[0] == Equipment.Type.None)
					{
						Globals.sp.savegame.addonManager.SelectEquipment(0, id);
					}
					else if(Globals.sp.savegame.addonManager.selectionManager.selected[1] == Equipment.Type.None)
					{
						Globals.sp.savegame.addonManager.SelectEquipment(1, id);
					}
					else if((Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.EquipmentSlot) >= 1) &&
						(Globals.sp.savegame.addonManager.selectionManager.selected[2] == Equipment.Type.None))
					{
						Globals.sp.savegame.addonManager.SelectEquipment(2, id);
					}
				}
			}
		}
		else if(id2 != Upgrade.Type.None)
		{
			upgrade = Globals.sp.savegame.addonManager.GetUpgrade(id2);
			
			bool isMaxed = upgrade.count >= upgrade.numLevels - 1;
			if((!isMaxed) && (Globals.sp.options.pengs >= upgrade.p[upgrade.count]))
			{
				Debug.Log("Purchasing item '" + theItem.ItemID + "'");
				
				hasChanged = true;
				
				// The price is read before count is incremented, so the same level price is
				// deducted and recorded: with count 0 and p[0] 500, the balance drops by 500,
				// spent rises by 500 and count becomes 1.
				Globals.sp.options.pengs -= upgrade.p[upgrade.count];
				
				Globals.sp.savegame.allGameStats.spent += upgrade.p[upgrade.count];
				
				upgrade.count++;
			}
			
			// The addon manager is saved for any upgrade attempt, even when nothing was bought.
			Globals.sp.savegame.addonManager.Save();
		}
		
		// The row, balance label, sound, savegame save and achievement check run whether or not a
		// purchase went through.
		UpdateItem(theItem, equipment, upgrade);
		
		UpdateCoins();
		Globals.sp.audioManager.PlayShopBuy();
		
		Globals.sp.savegame.Save(false);
		Globals.sp.adminBehavior.CheckAchievementSpent();
		
		if(hasChanged)
		{
			// The analytics event with the item ID is logged only on Google Play and only when
			// something was bought.
			if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay)
			{
				var eventParams = new Dictionary<string, string>();
				eventParams.Add("Item", theItem.ItemID);
				
				FlurryAndroid.logEvent("Purchased Item", eventParams);
			}
		}
	}
}
