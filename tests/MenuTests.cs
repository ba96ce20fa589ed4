/*
 * Walks the main menu as a player would on a fresh install and checks what each panel shows and
 * saves: the title screen panels and the back key, the mode list's drag, knobs and arrows, the
 * play screen's records and item slots, goal levels, and the achievement list with its pop-ups.
 * Clicks go through a new GuiEvents or kButton object sent OnClick, the back key through a key
 * release, and touches through FingerGestures events, each followed by running the engine for a
 * set time. List rows come from small prefabs built here under inactive holders. Every test loads
 * the scene through MainScene and ends with no exception recorded by EngineHost.
 */
using System.Linq;
using Norvitia;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// An NGUI button forwarding its click (GuiEvents) to method on target, clicked once.
	static void Click(GameObject target, string method)
	{
		// A new button object is made for each call, and SendMessage runs its OnClick, so one call
		// is one click.
		var button = new GameObject("Button " + method).AddComponent<GuiEvents>();
		button.targetToCall = target;
		button.methodToCall = method;
		button.gameObject.SendMessage("OnClick");
	}

	static void Escape(float then = 1.1f)
	{
		EngineHost.ReleaseKey(KeyCode.Escape);
		EngineHost.RunFor(then);
	}

	/// <summary>
	/// A panel counts as shown only when it is active and back at its local origin, so one that is
	/// active but still moved away fails.
	/// </summary>
	static bool Shown(Transform panel) => panel.gameObject.activeInHierarchy && panel.localPosition.x == 0 && panel.localPosition.y == 0;

	// A prefab (under an inactive holder, so it stays dormant) and its parts.
	static GameObject Prefab(string name)
	{
		// The holder is inactive, so the row under it never wakes; the row, not the holder, is
		// returned and used as the prefab.
		var holder = new GameObject(name + " Prefab");
		holder.SetActive(false);
		var row = new GameObject(name);
		row.transform.parent = holder.transform;
		return row;
	}

	static T Part<T>(GameObject row, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = row.transform;
		return go.AddComponent<T>();
	}

	static GameObject ItemPrefab()
	{
		GameObject row = Prefab("Select Item");
		var item = row.AddComponent<ItemsSelectItem>();
		// The row's label and icon fields point at its own children, so each copy of the row
		// carries its own parts.
		item.LabelDescription = Part<UILabel>(row, "LabelDescription");
		item.LabelUses = Part<UILabel>(row, "LabelUses");
		item.SpriteIcon = Part<UISprite>(row, "SpriteIcon");
		return row;
	}

	static GameObject AchievementRowPrefab()
	{
		GameObject row = Prefab("Achievement Item");
		// The test reads these children by name from each copy; Completed is a bare object whose
		// active state marks a reached achievement.
		Part<UILabel>(row, "LabelDescription");
		Part<UILabel>(row, "LabelName");
		Part<UISprite>(row, "IconBorder");
		Part<UISprite>(row, "Icon");
		new GameObject("Completed").transform.parent = row.transform;
		return row;
	}

	[Fact]
	public void MainMenuPanelsModeListAndBackKeyLeadToTheModesPlayScreenAndQuit()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		MenuAdminBehavior m = s.menu;
		GameObject buttons = m.TheButtonManagerBehavior.gameObject;
		// Lets the title screen settle, so the game is in the menu state and the title panel sits
		// at its origin.
		EngineHost.RunFor(1.1f);
		Assert.Equal(AdminBehavior.GameState.Menu, s.admin.gameState);
		Assert.True(Shown(m.TransformPanelTitleScreen));

		// Buy over the title screen: play is ignored under it, back closes it.
		int coins = Globals.sp.options.pengs;
		Click(buttons, "ClickBuy");
		Click(buttons, "ClickPlay");
		EngineHost.RunFor(1.1f);
		Assert.True(Shown(m.TransformPanelBuy));
		Assert.False(m.TransformPanelSelectMode.gameObject.activeInHierarchy);
		Escape(0.6f);
		Assert.False(m.TransformPanelBuy.gameObject.activeInHierarchy);

		// Options, its credits, and back twice by the back key.
		Click(buttons, "ClickOptions");
		EngineHost.RunFor(1.1f);
		Assert.True(Shown(m.TransformPanelOptions));
		Assert.False(m.TransformPanelTitleScreen.gameObject.activeInHierarchy);
		// Credits opens from the options panel's own behaviour, over options; each Escape then
		// closes only the panel on top.
		Click(m.TheOptionsBehaviour.gameObject, "ClickedCredits");
		EngineHost.RunFor(1.1f);
		Assert.True(Shown(m.TransformPanelCredits));
		Escape(0.6f);
		Assert.False(m.TransformPanelCredits.gameObject.activeInHierarchy);
		Assert.True(Shown(m.TransformPanelOptions));
		Escape();
		Assert.False(m.TransformPanelOptions.gameObject.activeInHierarchy);
		Assert.True(Shown(m.TransformPanelTitleScreen));

		Click(buttons, "ClickHelp");
		EngineHost.RunFor(1.1f);
		Assert.True(Shown(m.TransformPanelHelp));
		Escape();
		Assert.False(m.TransformPanelHelp.gameObject.activeInHierarchy);
		Assert.True(Shown(m.TransformPanelTitleScreen));

		// Play: the mode list (the play click under Buy gave the one-time user reward).
		Click(buttons, "ClickPlay");
		EngineHost.RunFor(1.1f);
		Assert.True(Shown(m.TransformPanelSelectMode));
		Assert.False(m.TransformPanelTitleScreen.gameObject.activeInHierarchy);
		// coins was read before the Buy and Play clicks, so exactly rewardUser was added between
		// them.
		Assert.Equal(coins + OnlineOptions.rewardUser, Globals.sp.options.pengs);

		// Drag the list left by 200 px and let go: it moves on to the next mode.
		kScrollListBehavior list = s.modeSelect;
		// Found by the names and paths MainScene gave them; spots holds the four Knob Spot
		// children in order.
		Transform items = list.transform.Find("Items"), knob = list.transform.Find("Slider Bar/Knob Image");
		Transform[] spots = Enumerable.Range(0, 4).Select(i => list.transform.Find("Slider Bar/Knob Spots").GetChild(i)).ToArray();
		var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
		// Finger 0 goes down at the centre and moves 200 px left, with a step after each event;
		// while it is held the items follow it one to one.
		FingerGestures.RaiseFingerDown(0, centre);
		EngineHost.Step();
		FingerGestures.RaiseFingerMove(0, centre - new Vector2(200, 0));
		EngineHost.Step();
		Assert.Equal(-200f, items.localPosition.x);
		// Released after 0.3 s held, the list goes on to the next item: items lie 1200 apart, so
		// item 2 sits at -1200 and the knob lands on spot 1.
		FingerGestures.RaiseFingerUp(0, centre - new Vector2(200, 0), 0.3f);
		EngineHost.RunFor(0.6f);
		Assert.Equal(-1200f, items.localPosition.x);
		Assert.Equal(spots[1].localPosition.x, knob.localPosition.x);

		// A tap on the last knob scrolls there; the left arrow goes back one: Crossing.
		Vector3 last = s.admin.GuiCamera.WorldToScreenPoint(spots[3].position);
		MainScene.Tap(new Vector2(last.x, last.y));
		EngineHost.RunFor(0.6f);
		Assert.Equal(-3600f, items.localPosition.x);
		Assert.Equal(0.25f, list.ImageButtonRight.color.a);
		// Item 3 sits at -2400; the centre tap then picks it, and the play screen is open after
		// 1.5 s.
		Click(list.gameObject, "ButtonArrowLeft");
		EngineHost.RunFor(0.6f);
		Assert.Equal(-2400f, items.localPosition.x);
		MainScene.Tap(centre);
		EngineHost.RunFor(1.5f);
		Assert.Equal(Globals.GameMode.Crossing, s.playScreen.gameMode);
		Assert.True(Shown(m.TransformPanelPlayScreen));
		Assert.False(m.TransformPanelSelectMode.gameObject.activeInHierarchy);

		// Back from the play screen to the list, then the list's back button (kButton) to the title screen.
		Escape();
		Assert.False(m.TransformPanelPlayScreen.gameObject.activeInHierarchy);
		Assert.True(Shown(m.TransformPanelSelectMode));
		// A kButton with the button manager as its script and ClickBack as its method, clicked
		// once through OnClick.
		var back = new GameObject("Button Back").AddComponent<kButton>();
		back.scriptWithMethodToInvoke = m.TheButtonManagerBehavior;
		back.methodToInvoke = "ClickBack";
		back.gameObject.SendMessage("OnClick");
		EngineHost.RunFor(1.1f);
		Assert.False(m.TransformPanelSelectMode.gameObject.activeInHierarchy);
		Assert.True(Shown(m.TransformPanelTitleScreen));

		// The back key on the title screen quits after the fade.
		EngineHost.ReleaseKey(KeyCode.Escape);
		// After one step no quit is requested yet, though the Zombies root object can already not
		// be found; the request comes once 1.1 s have run.
		EngineHost.Step();
		Assert.False(EngineHost.QuitRequested);
		Assert.Null(GameObject.Find("Zombies"));
		EngineHost.RunFor(1.1f);
		Assert.True(EngineHost.QuitRequested);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PlayScreenShowsEachModesRecordsAndThePickedItemGoesIntoTheGame()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		PlayScreenBehavior p = s.playScreen;
		ItemsSelectBehaviour select = p.TheItemsSelectBehaviour;
		// Set before the list opens; the rows read below are ItemsSelectItem copies of this
		// prefab.
		select.PrefabSelectItem = ItemPrefab();
		AllGameStats all = s.All;
		// Records are set before the play screen opens: the arcade score and kills that Normal
		// shows and the Crossing score; two Z bombs and one kill boost are owned.
		all.arcadeModeScoreInOneGame = 12345;
		all.arcadeModeZombiesKilledInOneRound = 321;
		all.crossingModeScoreInOneGame = 777;
		AddonManager addons = Globals.sp.savegame.addonManager;
		addons.GetEquipment(Equipment.Type.ZBomb).count = 2;
		addons.GetEquipment(Equipment.Type.KillBoost1).count = 1;

		// Crossing: its record, no items and no store.
		MainScene.OpenPlayScreen(Globals.GameMode.Crossing);
		// Crossing shows its own record, hides the item buttons and shrinks the store button to
		// zero scale.
		Assert.Equal("777", p.spriteTextTotalScore.text);
		Assert.False(p.ButtonItem1.activeInHierarchy);
		Assert.Equal(Vector3.zero, p.transformStoreButton.localScale);
		Assert.StartsWith("TIP: ", p.GetRandomTip());

		// Back to the list, two modes left: Normal.
		Escape();
		// From Crossing, third in the list, two left arrows reach Normal, the first.
		Click(s.modeSelect.gameObject, "ButtonArrowLeft");
		EngineHost.RunFor(0.6f);
		Click(s.modeSelect.gameObject, "ButtonArrowLeft");
		EngineHost.RunFor(0.6f);
		MainScene.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		EngineHost.RunFor(1.5f);
		Assert.Equal(Globals.GameMode.Normal, p.gameMode);
		Assert.Equal("HIGHSCORE", p.spriteTextTotalScoreLabel.text);
		// 12345 shows as 12,345; the coins label uses the format ###,###,###0.
		Assert.Equal("12,345", p.spriteTextTotalScore.text);
		Assert.Equal("321", p.spriteTextKills.text);
		Assert.Equal(Globals.sp.options.pengs.ToString("###,###,###0"), p.spriteTextPengs.text);
		Assert.Equal(Vector3.one, p.transformStoreButton.localScale);
		// Normal offers two item slots, not three, and the empty first slot's sprite sits at zero
		// scale.
		Assert.True(p.ButtonItem1.activeInHierarchy && p.ButtonItem2.activeInHierarchy);
		Assert.False(p.ButtonItem3.activeInHierarchy);
		Assert.Equal(Vector3.zero, p.SpriteSlot1.transform.localScale);

		// The first slot's list (a second slot click while it is open is ignored): the owned items.
		Click(p.gameObject, "ButtonEquipItem1");
		Click(p.gameObject, "ButtonEquipItem2");
		EngineHost.RunFor(1.1f);
		Assert.True(s.menu.TransformPanelItemsSelect.gameObject.activeInHierarchy);
		// selectedItemSlot 0 is the slot of the first click; the rows are the owned items ZB then
		// K1, and K1's label reads USES  1 with two spaces.
		Assert.Equal(0, select.selectedItemSlot);
		ItemsSelectItem[] rows = select.TheGrid.GetComponentsInChildren<ItemsSelectItem>();
		Assert.Equal(new[] { "ZB", "K1" }, rows.Select(r => r.ItemID));
		Assert.Equal("USES  1", rows[1].LabelUses.text);
		Assert.False(select.LabelNoItems.activeInHierarchy);

		// Clicking the K1 row puts KillBoost1 in slot 0, closes the list within 0.6 s and shows
		// its icon in the slot.
		Click(rows[1].gameObject, "ButtonClick");
		EngineHost.RunFor(0.6f);
		Assert.False(s.menu.TransformPanelItemsSelect.gameObject.activeInHierarchy);
		Assert.True(p.gameObject.activeInHierarchy);
		Assert.Equal(Equipment.Type.KillBoost1, addons.selectionManager.selected[0]);
		Assert.Equal("equipment-killboost1", p.SpriteSlot1.spriteName);

		// Play: a Normal game starts with the kill boost, which is used up.
		Click(p.gameObject, "ButtonClickPlayGame");
		// RunUntil gives true once gameplay is reached within its limit of 100.
		Assert.True(EngineHost.RunUntil(() => s.admin.gameState == AdminBehavior.GameState.Gameplay, 100));
		Assert.Equal(Globals.GameMode.Normal, Globals.sp.gameMode);
		Assert.IsType<GameModeNormal>(s.Mode);
		// The game started with the kill boost: KillBoostAmount is 100, the owned count falls from
		// 1 to 0 and the slot is cleared to None.
		Assert.Equal(100, AddonManager.KillBoostAmount);
		Assert.Equal(0, addons.GetEquipment(Equipment.Type.KillBoost1).count);
		Assert.Equal(Equipment.Type.None, addons.selectionManager.selected[0]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CompletedGoalsFillTheLevelPayTheRewardAndBringTheNextGoals()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		PlayerGoalLevel level = Globals.sp.savegame.playerGoalLevel;
		GoalsBehaviour goals = s.playScreen.TheGoalsBehaviour;
		// Level progress starts at 1; 150 arcade kills meet the first goal's 100, and the labels
		// below show the others at 50% and 100%.
		level.LevelProgress = 1;
		s.All.arcadeModeZombiesKilledInOneRound = 150;
		s.All.arcadeModeScoreInOneGame = 12500;
		s.All.waveModeHighestRound = 2;
		MainScene.OpenPlayScreen(Globals.GameMode.Normal);
		// Coins are read once the play screen is open, so only the level reward changes them
		// afterwards.
		int coins = Globals.sp.options.pengs;

		// Two current goals are done, the score goal is half way; back is ignored while the level fills.
		Click(s.playScreen.gameObject, "ButtonClickGoals");
		Assert.True(s.menu.TransformPanelGoals.gameObject.activeInHierarchy);
		Assert.Equal("KILL 100 ZOMBIES IN ONE ARCADE GAME", goals.LabelGoal1.text);
		Assert.Equal(new[] { "100%", "50%", "100%" }, new[] { goals.LabelProgress1.text, goals.LabelProgress2.text, goals.LabelProgress3.text });
		Assert.Equal("0", goals.LabelHeaderLevel.text);
		// Back is clicked while the level fills; 1 s later the goals panel is still active.
		Click(goals.gameObject, "ButtonBack");
		EngineHost.RunFor(1f);
		Assert.True(s.menu.TransformPanelGoals.gameObject.activeInHierarchy);

		// After 12 more seconds: level 1, progress back to 0, header 1, and 1000 coins paid and
		// shown at the end of the coins label.
		EngineHost.RunFor(12f);
		Assert.Equal(1, level.PlayerLevel);
		Assert.Equal(0, level.LevelProgress);
		Assert.Equal("1", goals.LabelHeaderLevel.text);
		Assert.Equal(coins + 1000, Globals.sp.options.pengs);
		Assert.EndsWith((coins + 1000).ToString("###,###,###0"), goals.LabelCoins.text);
		// The two finished goals, first and third, are replaced by new ones at 0%, while the
		// second keeps its 50%.
		Assert.Equal("KILL 100 ZOMBIES IN ONE WAVE GAME", goals.LabelGoal1.text);
		Assert.Equal("KILL 10 ZOMBIES WITH A SINGLE TRAIN IN SLAUGHTER MODE", goals.LabelGoal3.text);
		Assert.Equal(new[] { "0%", "50%", "0%" }, new[] { goals.LabelProgress1.text, goals.LabelProgress2.text, goals.LabelProgress3.text });
		// Saved in PlayerPrefs: level 1, the third goal's index moved on to 1 and the second's
		// still 0.
		Assert.Equal(1, PlayerPrefs.GetInt("s.g.Level"));
		Assert.Equal(1, PlayerPrefs.GetInt("s.g.Index3"));
		Assert.Equal(0, PlayerPrefs.GetInt("s.g.Index2"));

		// With the fill over, back works and returns to the play screen.
		Click(goals.gameObject, "ButtonBack");
		EngineHost.RunFor(1f);
		Assert.False(s.menu.TransformPanelGoals.gameObject.activeInHierarchy);
		Assert.True(s.playScreen.gameObject.activeInHierarchy);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AchievementsReachedShowOnePopupAtATimeAndTheListMarksThem()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		AchievementListBehaviour list = s.playScreen.TheAchievementListBehaviour;
		// Rows come from this prefab; the vertical grid stacks them along y, which the position
		// check below needs.
		list.PrefabAchievementItem = AchievementRowPrefab();
		list.ListAchievements.arrangement = UIGrid.Arrangement.Vertical;
		// 600 arcade kills reach the two kill achievements at 13 and 14, but not the 1,000 of the
		// one at 15.
		s.All.arcadeModeZombiesKilledInOneRound = 600;
		MainScene.OpenPlayScreen(Globals.GameMode.Normal);
		Transform popup = s.menu.TransformPanelAchievement;
		UILabel popupName = popup.Find("Achievement Name").GetComponent<UILabel>();
		// Reports are counted before the list opens, so only the ones this test causes are
		// compared.
		int reports = FlurryAndroid.LoggedEvents.Count(e => e.Name == "Got Achievement");

		// The list checks the records first: two arcade kill achievements are reached.
		Click(s.playScreen.gameObject, "ButtonClickAchievements");
		EngineHost.RunFor(1.1f);
		Assert.True(Shown(s.menu.TransformPanelAchievementList));
		Assert.True(popup.gameObject.activeInHierarchy);
		Assert.Equal("PLEBIAN SMASHER", popupName.text);
		// The pop-up sits 70 below half the NGUI height.
		Assert.Equal(s.menu.GetNGUIHeight() / 2f - 70, popup.localPosition.y);

		// 33 rows; rows 13 to 15 are the three arcade kill achievements.
		Transform[] rows = Enumerable.Range(0, 33).Select(i => list.ListAchievements.transform.GetChild(i)).ToArray();
		Transform smasher = rows[13], centurion = rows[14], legate = rows[15];
		Assert.Equal("PLEBIAN SMASHER", smasher.Find("LabelName").GetComponent<UILabel>().text);
		Assert.True(smasher.Find("Completed").gameObject.activeSelf && centurion.Find("Completed").gameObject.activeSelf);
		Assert.False(legate.Find("Completed").gameObject.activeSelf);
		// A reached row shows its own icon (row 13 uses achievement-icon-14), an unreached one the
		// question icon and its progress.
		Assert.Equal("achievement-icon-14", smasher.Find("Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("achievement-icon-question", legate.Find("Icon").GetComponent<UISprite>().spriteName);
		Assert.EndsWith("Progress:  600 / 1,000", legate.Find("LabelDescription").GetComponent<UILabel>().text);
		// Row object names as the list gives them; the unreached row is placed above the reached
		// one.
		Assert.Equal("Item-040-015", legate.name);
		Assert.Equal("Item-999-013", smasher.name);
		Assert.True(legate.localPosition.y > smasher.localPosition.y);
		// Reached achievements are saved as 1 in PlayerPrefs and reported once each, two reports
		// in all.
		Assert.Equal(1, PlayerPrefs.GetInt("ach.zat.plebiansmasher"));
		Assert.Equal(1, PlayerPrefs.GetInt("ach.zat.coolcenturion"));
		Assert.Equal(0, PlayerPrefs.GetInt("ach.zat.legateliquidator"));
		Assert.Equal(reports + 2, FlurryAndroid.LoggedEvents.Count(e => e.Name == "Got Achievement"));

		// The second waits for the first to leave, then the pop-up goes.
		EngineHost.RunFor(3.5f);
		Assert.Equal("PLEBIAN SMASHER", popupName.text);
		EngineHost.RunFor(0.6f);
		Assert.Equal("COOL CENTURION", popupName.text);
		EngineHost.RunFor(5f);
		Assert.False(popup.gameObject.activeInHierarchy);

		// Back and in again: nothing is reached twice.
		Click(list.gameObject, "ButtonBack");
		EngineHost.RunFor(0.6f);
		Assert.False(s.menu.TransformPanelAchievementList.gameObject.activeInHierarchy);
		Click(s.playScreen.gameObject, "ButtonClickAchievements");
		EngineHost.RunFor(1.1f);
		// On reopening no pop-up shows, the list still has 33 rows rather than a second set, and
		// no new reports are logged.
		Assert.False(popup.gameObject.activeInHierarchy);
		Assert.Equal(33, list.ListAchievements.transform.childCount);
		Assert.Equal(reports + 2, FlurryAndroid.LoggedEvents.Count(e => e.Name == "Got Achievement"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
