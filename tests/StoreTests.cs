/*
 * Drives the title screen, the item store, the coin store, the promotion code and the slot machine
 * through MainScene and EngineHost, checking labels, prompts, alerts and coin totals. For two of
 * the flows it also checks that a restart on the same prefs file keeps what was bought. Store row
 * prefabs and slot reels are built here from plain GameObjects before the screens open, and rows
 * are then found in the grids by their ids. Slot outcomes are steered by giving UnityEngine.Random
 * a seed whose draws pick the wanted prize.
 */
using System.Linq;
using Norvitia;
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// Creates a named child GameObject under parent and returns the component of type T added to
	/// it.
	/// </summary>
	static T Part<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Builds a holder named "Upgrades n" under the item with n pip sprites, hands the sprites back
	/// through pips and returns the holder.
	/// </summary>
	static GameObject Pips(StoreItemsItem item, int n, out UISlicedSprite[] pips)
	{
		var parent = new GameObject("Upgrades " + n).transform;
		parent.parent = item.transform;
		pips = Enumerable.Range(0, n).Select(i => Part<UISlicedSprite>(parent, "Pip " + i)).ToArray();
		return parent.gameObject;
	}

	// The store rows' prefabs (item, coin pack, category header), dormant under an inactive holder.
	static void StorePrefabs(StoreItemsBehaviour store)
	{
		var holder = new GameObject("Store Prefabs").transform;
		// The holder is inactive, so every prefab built under it stays inactive in the hierarchy.
		holder.gameObject.SetActive(false);
		StoreCoinsBehaviour coins = store.TheStoreCoinsBehaviour;
		var category = Part<StoreItemsCategory>(holder, "Store Category");
		category.LabelHeader = Part<UILabel>(category, "Header");
		// One header object serves as the category prefab of both the item store and the coin
		// store.
		store.PrefabStoreItemCategory = coins.PrefabStoreCoinCategory = category.gameObject;

		var item = Part<StoreItemsItem>(holder, "Store Item");
		item.LabelDescription = Part<UILabel>(item, "Description");
		item.LabelPrice = Part<UILabel>(item, "Price");
		item.LabelUses = Part<UILabel>(item, "Uses");
		item.SpriteIcon = Part<UISprite>(item, "Icon");
		item.SpriteColumnSeparator = Part<UITiledSprite>(item, "Separator");
		// Rows of one, two and three pips; a one-level upgrade such as UES shows its state in
		// SpritesUpgrades1[0].
		item.ParentUpgrades1 = Pips(item, 1, out item.SpritesUpgrades1);
		item.ParentUpgrades2 = Pips(item, 2, out item.SpritesUpgrades2);
		item.ParentUpgrades3 = Pips(item, 3, out item.SpritesUpgrades3);
		store.PrefabStoreItem = item.gameObject;

		var pack = Part<StoreCoinsItem>(holder, "Store Coin");
		pack.LabelDescription = Part<UILabel>(pack, "Description");
		pack.LabelPrice = Part<UILabel>(pack, "Price");
		pack.LabelDiscount = Part<UILabel>(pack, "Discount");
		pack.SpriteIcon = Part<UISprite>(pack, "Icon");
		pack.SpriteCoinIcon = Part<UISprite>(pack, "Coin");
		coins.PrefabStoreCoin = pack.gameObject;
	}

	/// <summary>
	/// Single throws unless exactly one row in the grid carries the id, so a missing or duplicated
	/// row fails the test here.
	/// </summary>
	static StoreItemsItem Item(StoreItemsBehaviour store, string id) => store.TheGrid.GetComponentsInChildren<StoreItemsItem>().Single(i => i.ItemID == id);
	static StoreCoinsItem Pack(StoreCoinsBehaviour coins, string id) => coins.TheGrid.GetComponentsInChildren<StoreCoinsItem>().Single(i => i.ProductID == id);
	/// <summary>
	/// Expected strings are read from the game's text table, so they follow whatever language is
	/// loaded.
	/// </summary>
	static string Text(string id) => Globals.sp.GameTextCore.GetText(id);

	// From the title screen to the play screen, then its store button, with this many coins.
	static StoreItemsBehaviour OpenStore(MainScene.Objects s, int coins)
	{
		StoreItemsBehaviour store = s.playScreen.TheStoreItemsBehaviour;
		// The prefabs are wired before the store button is pressed, so the rows can be built from
		// them when the store opens.
		StorePrefabs(store);
		MainScene.OpenPlayScreen(Globals.GameMode.Normal);
		// Coins are set after the play screen opens and before the store opens; 7000 then shows as
		// "7,000".
		Globals.sp.options.pengs = coins;
		s.playScreen.ButtonClickStore();
		// Lets the panel change finish before the store is used.
		EngineHost.RunFor(1.1f);
		return store;
	}

	[Fact]
	public void StoreSellsEquipmentAndUpgradesForCoinsAndKeepsThem()
	{
		string prefs = TestSupport.NewInstall();
		MainScene.Objects s = MainScene.Load();

		// The buy prompt of the title screen opens the game's store page and closes.
		s.menu.ClickBuy();
		EngineHost.RunFor(1.1f);
		Assert.True(s.menu.TransformPanelBuy.gameObject.activeInHierarchy);
		Assert.Equal(Text("buy header full"), s.menu.TheBuyBehaviour.LabelHeader.text);
		s.menu.TheBuyBehaviour.ButtonBuy();
		// The buy button opens exactly one URL, the Android page.
		Assert.Equal(new[] { NorvitiaNetwork.ASKRATE_URL_ANDROID }, EngineHost.OpenedUrls);
		s.menu.TheBuyBehaviour.ButtonBack();
		EngineHost.RunFor(0.6f);
		Assert.False(s.menu.TransformPanelBuy.gameObject.activeInHierarchy);

		// 7,000 coins cover the 5,000 slot upgrade and one 1,500 cannon, leaving 500 when the kill
		// boost is tried.
		StoreItemsBehaviour store = OpenStore(s, 7000);
		Assert.Equal("7,000", store.LabelPengs.text);
		Assert.False(s.menu.TransformPanelPlayScreen.gameObject.activeInHierarchy);

		// The third-slot upgrade (one level, 5,000) and then the cannons (1,500 a use).
		Item(store, "UES").ButtonClick();
		Assert.True(store.PanelMessageBox.activeSelf);
		Assert.Equal("Buy " + Text("upgrade slot") + " for 5,000 coins?", store.LabelMessageBox.text);
		store.ButtonMessageBoxYes();
		Assert.False(store.PanelMessageBox.activeSelf);
		Assert.Equal(Text("PURCHASED"), Item(store, "UES").LabelPrice.text);
		Assert.Equal("THIRD EQUIPMENT SLOT UNLOCKED", Item(store, "UES").LabelDescription.text);
		Assert.Equal(StoreItemsBehaviour.SPRITE_LEVEL_UPGRADED, Item(store, "UES").SpritesUpgrades1[0].spriteName);
		Item(store, "CA").ButtonClick();
		store.ButtonMessageBoxYes();
		Assert.Equal(Text("USES") + "  1", Item(store, "CA").LabelUses.text);
		// 7,000 - 5,000 - 1,500 = 500.
		Assert.Equal("500", store.LabelPengs.text);

		// The 1,800 kill boost is more than the 500 left: a message, nothing bought; a bought-out upgrade asks nothing.
		Item(store, "K2").ButtonClick();
		Assert.False(store.PanelMessageBox.activeSelf);
		Assert.True(store.PanelMessage.activeSelf);
		Assert.Equal(Text("not enough coins message"), store.LabelMessage.text);
		store.ButtonMessageOK();
		Assert.False(store.PanelMessage.activeSelf);
		Item(store, "UES").ButtonClick();
		Assert.False(store.PanelMessageBox.activeSelf || store.PanelMessage.activeSelf);
		// Neither refused click spent anything.
		Assert.Equal(500, Globals.sp.options.pengs);
		Assert.Empty(EngineHost.Exceptions);

		// The next run on the same prefs must read back the coins, items, upgrade level, selection
		// and spending.
		TestSupport.Restart(prefs);
		TestSupport.LoadSceneLogo();
		AddonManager addons = Globals.sp.savegame.addonManager;
		Assert.Equal(500, Globals.sp.options.pengs);
		Assert.Equal(1, addons.GetEquipment(Equipment.Type.Cannon).count);
		Assert.Equal(0, addons.GetEquipment(Equipment.Type.KillBoost2).count);
		Assert.Equal(1, addons.GetUpgradeLevel(Upgrade.Type.EquipmentSlot));
		Assert.Equal(Equipment.Type.Cannon, addons.selectionManager.selected[0]);
		// The total spent is the 5,000 upgrade plus the 1,500 cannon.
		Assert.Equal(6500, Globals.sp.savegame.allGameStats.spent);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(NorvitiaPlatform.PlatformType.GooglePlay)]
	[InlineData(NorvitiaPlatform.PlatformType.Amazon)]
	public void CoinPacksAddCoinsOnlyWhenTheAppStoreIsPaid(NorvitiaPlatform.PlatformType platform)
	{
		string prefs = TestSupport.NewInstall();
		// The platform type is set before the scene loads; the assertion below checks that it
		// chose the matching platform behaviour.
		NorvitiaPlatform.platformType = platform;
		EtceteraAndroid.ShownAlerts.Clear();
		MainScene.Objects s = MainScene.Load();
		Assert.IsType(platform == NorvitiaPlatform.PlatformType.Amazon ? typeof(PlatformAmazonBehavior) : typeof(PlatformGooglePlayBehavior), Globals.sp.currentPlatform.GetPlatformBehavior());
		StoreItemsBehaviour store = OpenStore(s, 100);
		store.ButtonClickMoreCoins();
		EngineHost.RunFor(1.1f);
		StoreCoinsBehaviour coins = store.TheStoreCoinsBehaviour;
		Assert.True(s.menu.TransformPanelStoreCoins.gameObject.activeInHierarchy);
		Assert.False(s.menu.TransformPanelStoreItems.gameObject.activeInHierarchy);
		Assert.Equal("8,000", Pack(coins, "pack1").LabelDescription.text);

		// Offline: the store is not asked.
		EngineHost.InternetReachability = NetworkReachability.NotReachable;
		Pack(coins, "pack1").ButtonClick();
		// Reachability is restored right after the click, so only that one click sees the game
		// offline.
		EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Assert.Equal(Text("internet unavailable"), EtceteraAndroid.ShownAlerts.Last().Title);

		// The store answers unpaid: a failure, no coins, the wait ends.
		Pack(coins, "pack1").ButtonClick();
		EngineHost.RunFor(1f);
		// One alert for the offline click and one for the failed purchase.
		Assert.Equal(2, EtceteraAndroid.ShownAlerts.Count);
		Assert.StartsWith("Purchase ", EtceteraAndroid.ShownAlerts.Last().Title);
		Assert.False(coins.PanelWaiting.activeSelf);
		Assert.Equal(100, Globals.sp.options.pengs);

		// Paid by the test's own call: 30,000 coins, once, shown and saved.
		Pack(coins, "pack2").ButtonClick();
		EngineHost.RunFor(1f);
		// Clicking alone adds no coins; the purchase stays open until the test completes it.
		Assert.Equal(100, Globals.sp.options.pengs);
		int alerts = EtceteraAndroid.ShownAlerts.Count;
		// Each platform expects its own product id prefix: IAPString for Amazon and
		// appendProductID for Google Play.
		if (platform == NorvitiaPlatform.PlatformType.Amazon)
			AmazonIAPManager.TestCompletePurchase(NorvitiaPlatformMonobehavior.IAPString + "pack2");
		else
			GoogleIABManager.TestCompletePurchase(PlatformGooglePlayBehavior.appendProductID + "pack2");
		// A single step delivers the completed purchase.
		EngineHost.Step();
		// 100 + 30,000 = 30,100.
		Assert.Equal(30100, Globals.sp.options.pengs);
		Assert.Equal("30,100", coins.LabelPengs.text);
		Assert.Equal(Text("thanks for your purchase"), EtceteraAndroid.ShownAlerts.Last().Title);
		// Exactly one alert is added, so the purchase is credited and thanked once.
		Assert.Equal(alerts + 1, EtceteraAndroid.ShownAlerts.Count);
		coins.ButtonClickBack();
		EngineHost.RunFor(0.6f);
		Assert.False(s.menu.TransformPanelStoreCoins.gameObject.activeInHierarchy);
		Assert.True(s.menu.TransformPanelStoreItems.gameObject.activeInHierarchy);
		Assert.Equal("30,100", store.LabelPengs.text);
		Assert.Empty(EngineHost.Exceptions);

		TestSupport.Restart(prefs);
		TestSupport.LoadSceneLogo();
		Assert.Equal(30100, Globals.sp.options.pengs);
		// The bought flag and the coin total both survive the restart.
		Assert.True(Globals.sp.options.haveBoughtCoins);
	}

	[Fact]
	public void ThePromotionCodeGivesItsCoinsOnce()
	{
		TestSupport.NewInstall();
		EtceteraAndroid.ShownAlerts.Clear();
		MainScene.Objects s = MainScene.Load();
		StoreItemsBehaviour store = OpenStore(s, 100);
		store.ButtonClickMoreCoins();
		EngineHost.RunFor(1.1f);
		StoreCoinsBehaviour coins = store.TheStoreCoinsBehaviour;
		// Clicks the code entry row, types the code, runs one step and returns the title of the
		// newest alert.
		string Enter(string code)
		{
			Pack(coins, "appturbo").ButtonClick();
			EngineHost.TypeOnKeyboard(code);
			EngineHost.Step();
			return EtceteraAndroid.ShownAlerts.Last().Title;
		}

		Assert.Equal("Invalid code.", Enter("app of the week"));
		Assert.Equal(100, Globals.sp.options.pengs);
		// A valid code adds 10,000: 100 becomes 10,100.
		Assert.StartsWith("Thanks!", Enter("App Of The Day"));
		Assert.Equal("10,100", coins.LabelPengs.text);
		// The lower-case form without spaces is treated as the same code and is refused as already
		// used.
		Assert.Equal("Already used code.", Enter("appoftheday"));
		Assert.Equal(10100, Globals.sp.options.pengs);
		// Three entries, one alert each.
		Assert.Equal(3, EtceteraAndroid.ShownAlerts.Count);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Ten prize codes; the position of a code is both the prize index a spin draws and its cell's
	/// place on each reel.
	/// </summary>
	static readonly string[] Prizes = { "SA", "C1", "ZB", "MR", "CA", "C2", "FT", "W2", "SP", "C3" };

	// Every copy of the three reels holds the prizes a cell apart, named by their codes.
	static void BuildReels(SlotMachineBehaviour slot)
	{
		// Every public field of SlotMachineBehaviour whose name starts with TransformSlotItems is
		// treated as a reel copy and given all ten cells.
		foreach (var f in typeof(SlotMachineBehaviour).GetFields().Where(f => f.Name.StartsWith("TransformSlotItems")))
			for (int i = 0; i < Prizes.Length; i++)
			{
				var cell = new GameObject(Prizes[i]).transform;
				cell.parent = (Transform)f.GetValue(slot);
				// Cell i sits at y = -i * CELL_HEIGHT, so cell 5 ("C2") is on the line when its
				// copy has moved up to 5 * CELL_HEIGHT.
				cell.localPosition = new Vector3(0, -i * SlotMachineBehaviour.CELL_HEIGHT, 0);
			}
	}

	// The code a reel shows: the cell of its three copies that sits on the reel's line.
	static string Shown(SlotMachineBehaviour slot, int reel)
	{
		// A cell is on the line when its copy's y plus its own y is within 1 of zero; Single fails
		// if no cell, or more than one, is there.
		return typeof(SlotMachineBehaviour).GetFields().Where(f => f.Name.StartsWith("TransformSlotItems" + reel)).Select(f => (Transform)f.GetValue(slot))
			.SelectMany(copy => copy.Cast<Transform>().Where(c => Mathf.Abs(copy.localPosition.y + c.localPosition.y) < 1)).Single().name;
	}

	// A seed under which the spin's draws (the win roll, then the prize index) pick this prize.
	static int SeedFor(string prize)
	{
		// Tries seeds from 0 upward and replays the draws with System.Random: one NextDouble for
		// the win roll is discarded, then Next(0, 10) gives the index. The first seed whose index
		// names the prize is returned; the loop has no other exit.
		for (int seed = 0; ; seed++)
		{
			var r = new System.Random(seed);
			r.NextDouble();
			if (Prizes[r.Next(0, Prizes.Length)] == prize)
				return seed;
		}
	}

	static void Spin(SlotMachineBehaviour slot, string prize)
	{
		// The spin is expected to draw from UnityEngine.Random in the same order that SeedFor
		// replayed.
		Random.seed = SeedFor(prize);
		slot.gameObject.SendMessage("ButtonSpin");
		// The second message arrives while the reels are already running; the payout checks after
		// each Spin count a single spin.
		slot.gameObject.SendMessage("ButtonSpin");
		// Waits until the spin has written a result, failing if that takes longer than the limit
		// of 600.
		Assert.True(EngineHost.RunUntil(() => slot.LabelResult.text != "", 600));
		Assert.Equal(new[] { prize, prize, prize }, new[] { Shown(slot, 1), Shown(slot, 2), Shown(slot, 3) });
	}

	[Fact]
	public void SlotMachineStopsOnThePickedPrizeAndPaysIt()
	{
		TestSupport.NewInstall();
		// The reels are built through the build callback during the load, before the machine first
		// runs.
		MainScene.Objects s = MainScene.Load(build: o => BuildReels(o.menu.TheSlotMachineBehaviour));
		SlotMachineBehaviour slot = s.menu.TheSlotMachineBehaviour;
		MainScene.OpenPlayScreen(Globals.GameMode.Normal);
		// Coins before any spin, the base for the payout checks.
		int coins = Globals.sp.options.pengs;
		s.playScreen.OpenSlotMachine();
		EngineHost.RunFor(1.1f);
		Assert.True(s.menu.TransformPanelSlotMachine.gameObject.activeInHierarchy);

		// 500 coins (a second press while the reels run changes nothing), then the panel closes by itself.
		Spin(slot, "C2");
		// "C2" pays 500 coins.
		Assert.Equal(coins + 500, Globals.sp.options.pengs);
		Assert.Equal("You won 500 coins!", slot.LabelResult.text);
		Assert.False(slot.GoButtonSpin.activeSelf);
		// After 3.2 seconds the panel has closed without any press.
		EngineHost.RunFor(3.2f);
		Assert.False(s.menu.TransformPanelSlotMachine.gameObject.activeInHierarchy);

		// Spin again: the reels restart with the button back, and the next spin wins an item.
		s.playScreen.OpenSlotMachine();
		EngineHost.RunFor(1.1f);
		Spin(slot, "SA");
		// "SA" gives a new spin instead of a prize, with the spin button hidden at first.
		Assert.Equal(Text("slot machine new spin"), slot.LabelResult.text);
		Assert.False(slot.GoButtonSpin.activeSelf);
		EngineHost.RunFor(2.1f);
		// After 2.1 seconds the spin button is back, so the next Spin can be pressed.
		Assert.True(slot.GoButtonSpin.activeSelf);
		Spin(slot, "MR");
		Assert.Equal(1, Globals.sp.savegame.addonManager.GetEquipment(Equipment.Type.OneMoreRound).count);
		Assert.Equal("You won " + Text("item one more round").Trim() + "!", slot.LabelResult.text);
		// The item prize adds no coins; the total is still the base plus the first 500.
		Assert.Equal(coins + 500, Globals.sp.options.pengs);
		Assert.Empty(EngineHost.Exceptions);
	}
}
