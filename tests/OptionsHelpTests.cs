/*
 * End-to-end tests of the options, help, themes and tutorial screens. Each test starts from a
 * fresh install, loads the main scene and calls the same handlers a button would. It then advances
 * the engine with EngineHost's RunFor, Step or RunUntil so that slides and timers finish. Saved
 * values are checked by restarting from the prefs string and loading a new Options over a new
 * save, so a value passes only if it was written out rather than just held in memory. WireOptions
 * and BuildHelp add the wiring and pages the behaviours need before the panels open, and every
 * test also asserts that EngineHost recorded no exceptions.
 */
using System.Linq;
using Norvitia;
using UnityEngine;
using Xunit;

public class OptionsHelpTests
{
	// The options panel's controls as the scene joins them: sliders report to the panel, the blood boxes are one radio group.
	static OptionsBehaviour WireOptions(MainScene.Objects s)
	{
		OptionsBehaviour o = s.menu.TheOptionsBehaviour;
		// Both sliders send their change messages to the panel's own object under these function
		// names. The volume assertions in the first test depend on those messages reaching the
		// panel.
		o.SliderMusic.eventReceiver = o.SliderSound.eventReceiver = o.gameObject;
		o.SliderMusic.functionName = "OnSliderMusicChange";
		o.SliderSound.functionName = "OnSliderSoundChange";
		// A shared parent, set as each box's radioButtonRoot, groups the three boxes. The first
		// test relies on this when clicking green unchecks red.
		var blood = new GameObject("Blood").transform;
		foreach (var box in new[] { o.CheckboxRedBlood, o.CheckboxGreenBlood, o.CheckboxNoneBlood })
		{
			box.transform.parent = blood;
			box.radioButtonRoot = blood;
		}
		return o;
	}

	/// <summary>
	/// Reads the options back as a later launch would: Restart restores the given prefs, then a new
	/// Options over a new save loads them.
	/// </summary>
	static Options SavedOptions(string prefs)
	{
		TestSupport.Restart(prefs);
		var o = new Options(new NorvitiaSave());
		o.Load();
		return o;
	}

	[Fact]
	public void OptionsSetVolumesBloodAndLanguageAndKeepThemAfterBack()
	{
		// NewInstall returns the prefs state that SavedOptions and Restart later start from.
		string prefs = TestSupport.NewInstall();
		var s = MainScene.Load();
		OptionsBehaviour o = WireOptions(s);
		LocalizeText play = null, heading = null, gone = null;
		// Three localized texts are added while the scene loads: two on UILabels and one on a tk2d
		// text mesh. The third is destroyed right after loading, so the language switch runs with
		// one of them gone, and the exceptions check would catch a failure there.
		EngineHost.LoadScene("Scene Main", () =>
		{
			play = new GameObject("Label Play").AddComponent<UILabel>().gameObject.AddComponent<LocalizeText>();
			play.TextID = "PLAY";
			heading = new GameObject("Text Score").AddComponent<tk2dTextMesh>().gameObject.AddComponent<LocalizeText>();
			heading.TextID = "score";
			gone = new GameObject("Label Gone").AddComponent<UILabel>().gameObject.AddComponent<LocalizeText>();
			gone.TextID = "PLAY";
		});
		Object.Destroy(gone.gameObject);
		AudioSource menuMusic = GameObject.Find("Music - Menu Music").GetComponent<AudioSource>();

		// Opening options on a new install shows the defaults: red blood and English.
		s.menu.TheButtonManagerBehavior.ClickOptions();
		EngineHost.RunFor(1f);
		Assert.True(s.menu.TransformPanelOptions.gameObject.activeInHierarchy);
		Assert.True(o.CheckboxRedBlood.isChecked);
		Assert.Equal("ENGLISH", o.LabelButtonLanguage.text);

		// Setting sliderValue alone moves the menu music volume and the listener volume, through
		// the messages wired in WireOptions.
		o.SliderMusic.sliderValue = 0.25f;
		o.SliderSound.sliderValue = 0.5f;
		Assert.Equal(0.25f, menuMusic.volume);
		Assert.Equal(0.5f, AudioListener.volume);
		// Boxes are clicked by sending OnClick, as a tap would. The splat click turns splats off,
		// which is read back below as showBloodSplats false.
		o.CheckboxGreenBlood.gameObject.SendMessage("OnClick");
		o.CheckboxBloodSplat.gameObject.SendMessage("OnClick");
		Assert.False(o.CheckboxRedBlood.isChecked);

		// One press moves English to Norwegian and relabels the live texts at once: "PLAY" becomes
		// "SPILL" and "score" becomes "POENG".
		o.ButtonLanguage();
		Assert.Equal(Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN, Globals.sp.GameLanguage);
		Assert.Equal("NORSK", o.LabelButtonLanguage.text);
		Assert.Equal("SPILL", play.GetComponent<UILabel>().text);
		Assert.Equal("POENG", heading.GetComponent<tk2dTextMesh>().text);

		// Back slides the panel away within a second. Only afterwards are the values read from the
		// save, with green blood stored as bloodType 1.
		o.ClickedBack();
		EngineHost.RunFor(1f);
		Assert.False(s.menu.TransformPanelOptions.gameObject.activeInHierarchy);
		Assert.True(s.menu.TransformPanelTitleScreen.gameObject.activeInHierarchy);
		Assert.Empty(EngineHost.Exceptions);

		Options saved = SavedOptions(prefs);
		Assert.Equal(0.25f, saved.musicVolume);
		Assert.Equal(0.5f, saved.GetSoundVolume());
		Assert.Equal(1, saved.bloodType);
		Assert.False(saved.showBloodSplats);
		Assert.False(saved.allowAutoGfxChange);
		Assert.Equal("Norwegian", saved.language);
	}

	[Fact]
	public void OptionsResetStatsOnlyOnYesAndShowCreditsAndWebsite()
	{
		string prefs = TestSupport.NewInstall();
		var s = MainScene.Load();
		OptionsBehaviour o = s.menu.TheOptionsBehaviour;
		// The credits label holds #KEY# placeholders, which opening the credits replaces with text
		// and the version string.
		o.LabelCredits.text = "#DEVELOPEDBY# Norvitia\n#ARTBY# A\n#MUSICBY# M\n#THANKSTO# T\n#THANKSPLAYING# #VERSION#";
		// Kills and one achievement are set and saved, so the reset can be seen both in the live
		// game and after a restart.
		Globals.sp.savegame.allGameStats.numZombiesKilled = 500;
		Globals.sp.achievementManager.db.achievements[0].obtained = true;
		Globals.sp.savegame.Save(true);
		s.menu.TheButtonManagerBehavior.ClickOptions();
		EngineHost.RunFor(1f);

		// The first reset click only asks. No must close the box and leave the 500 kills
		// untouched.
		o.ClickedResetStats();
		Assert.True(o.PanelMessageBox.activeInHierarchy);
		Assert.Equal("Reset all stats and achievements?", o.LabelMessageBox.text);
		// Behind the message box the other buttons do nothing.
		int taps = FlurryAndroid.LoggedEvents.Count(e => e.Name == "Tapped - Website");
		o.ClickedWebsite();
		o.ClickedCredits();
		Assert.Empty(EngineHost.OpenedUrls);
		Assert.False(s.menu.TransformPanelCredits.gameObject.activeInHierarchy);
		o.ButtonMessageBoxNo();
		Assert.False(o.PanelMessageBox.activeInHierarchy);
		Assert.Equal(500, Globals.sp.savegame.allGameStats.numZombiesKilled);

		// Asked again, Yes zeroes the stats at once.
		o.ClickedResetStats();
		o.ButtonMessageBoxYes();
		Assert.Equal(0, Globals.sp.savegame.allGameStats.numZombiesKilled);

		// With the box closed, the website button opens one URL and logs exactly one more tap
		// event than was counted before.
		o.ClickedWebsite();
		Assert.Equal(new[] { "http://www.website.example/" }, EngineHost.OpenedUrls);
		Assert.Equal(taps + 1, FlurryAndroid.LoggedEvents.Count(e => e.Name == "Tapped - Website"));

		// Credits slide in within 1.2 seconds and replace the options panel, with every
		// placeholder filled.
		o.ClickedCredits();
		EngineHost.RunFor(1.2f);
		Assert.Equal("DEVELOPED BY Norvitia\nART BY A\nMUSIC BY M\nSPECIAL THANKS TO T\nTHANKS FOR PLAYING! V1.30", o.LabelCredits.text);
		Assert.Equal(Vector3.zero, s.menu.TransformPanelCredits.localPosition);
		Assert.False(s.menu.TransformPanelOptions.gameObject.activeInHierarchy);
		s.menu.TheButtonManagerBehavior.ClickCreditsBack();
		EngineHost.RunFor(1f);
		Assert.False(s.menu.TransformPanelCredits.gameObject.activeInHierarchy);
		Assert.True(s.menu.TransformPanelOptions.gameObject.activeInHierarchy);
		Assert.Empty(EngineHost.Exceptions);

		// The reset also reached the save: a restart through the logo scene finds no kills and no
		// obtained achievement.
		TestSupport.Restart(prefs);
		TestSupport.LoadSceneLogo();
		EngineHost.Step(2);
		Assert.Equal(0, Globals.sp.savegame.allGameStats.numZombiesKilled);
		Assert.DoesNotContain(Globals.sp.achievementManager.db.achievements, a => a.obtained);
	}

	[Fact]
	public void ThemesPickTrainAndArenaSaveThemAndUseThemInTheNextGame()
	{
		string prefs = TestSupport.NewInstall();
		var s = MainScene.Load();
		// The starting pick is train 1. The saved 2 below therefore shows that scrolling the
		// trains bar to 0.9 changed it.
		Globals.sp.options.selectedTrain = 1;
		ThemesBehaviour t = s.menu.TheThemesBehaviour;
		// Play, then a tap at the screen centre, leads to the play screen that holds the themes
		// button.
		s.menu.ClickedPlay();
		EngineHost.RunFor(1.1f);
		MainScene.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		EngineHost.RunFor(1.5f);

		// The panel's position is sampled half a second into its slide, so it can be compared
		// after the second click.
		s.playScreen.ButtonClickThemes();
		EngineHost.RunFor(0.5f);
		Vector3 sliding = s.menu.TransformPanelThemes.localPosition;
		// A second tap while it opens does not start it again.
		s.playScreen.ButtonClickThemes();
		Assert.Equal(sliding, s.menu.TransformPanelThemes.localPosition);
		// Once the slide ends, the play screen's back button is hidden. The trains list is shown
		// at PositionShow with its bar at 0.5, and the themes bar stays inactive.
		EngineHost.RunFor(1f);
		Assert.Equal(Vector3.zero, s.menu.TransformPanelThemes.localPosition);
		Assert.False(s.playScreen.ButtonBack.activeInHierarchy);
		Assert.Equal(t.PositionShow, t.GoPanelItemsTrains.transform.localPosition);
		Assert.Equal(0.5f, t.ScrollbarTrains.scrollValue);
		Assert.False(t.ScrollbarThemes.gameObject.activeInHierarchy);

		// Switching to themes moves the themes list to PositionShow, and 0.8 on its bar picks
		// arena 1.
		t.ScrollbarTrains.scrollValue = 0.9f;
		t.RadioCheckboxThemes();
		Assert.Equal(t.PositionShow, t.GoPanelItemsThemes.transform.localPosition);
		t.ScrollbarThemes.scrollValue = 0.8f;
		// Back applies the arena at once: the background and both top tunnels take the temple and
		// second tunnel sprites.
		t.ButtonBack();
		EngineHost.RunFor(1f);
		Assert.False(s.menu.TransformPanelThemes.gameObject.activeInHierarchy);
		Assert.True(s.playScreen.ButtonBack.activeInHierarchy);
		Assert.Equal(s.admin.spriteIdArenaTemple, s.admin.ArenaBackground.spriteId);
		Assert.Equal(s.admin.spriteIdTunnelTopLeft2, s.admin.TunnelTopLeft.spriteId);
		Assert.Equal(s.admin.spriteIdTunnelTopRight2, s.admin.TunnelTopRight.spriteId);

		// The train choice shows only in the next game. A horizontal rail gets the second rail
		// sprite, and the train's left collider is 330 by 70 by 5.
		MainScene.PlayAgain();
		RailBehavior rail = s.Rails.First(r => r.isHorizontal);
		Assert.Equal(s.admin.spriteIdRailHorizontal2, rail.transform.Find("Rail").GetComponent<tk2dSprite>().spriteId);
		Assert.Equal(new Vector3(330f, 70f, 5f), rail.trainBehavior.transform.Find("Horizontal/Collider Left").GetComponent<BoxCollider>().size);
		Assert.Empty(EngineHost.Exceptions);

		Options saved = SavedOptions(prefs);
		Assert.Equal(2, saved.selectedTrain);
		Assert.Equal(1, saved.selectedArena);
		Assert.True(saved.hasSelectedDifferentArena && saved.hasSelectedDifferentTrain);
	}

	// The help panel, up (parked off screen) when the scene loads, with its pages on a grid: PC controls, Ouya
	// controls, then the four common pages, each with a page number label and a text.
	static HelpBehaviour BuildHelp(MainScene.Objects s)
	{
		// Pages are built inside the LoadScene callback. Each page is parked at x -5000, so only
		// the grid's layout can bring it to the positions asserted later.
		HelpBehaviour h = null;
		EngineHost.LoadScene("Scene Main", () =>
		{
			GameObject panel = s.menu.TransformPanelHelp.gameObject;
			panel.SetActive(true);
			h = panel.AddComponent<HelpBehaviour>();
			h.TheUIGrid = new GameObject("Grid").AddComponent<UIGrid>();
			h.TheUIGrid.transform.parent = panel.transform;
			h.TheUIGrid.cellWidth = 960f;
			// Each page is a grid child holding a "Page" label and a "Text" label. The "Page"
			// label is returned for the page-number field, and PageTexts reads the "Text" label.
			UILabel Page(string name, string text)
			{
				var page = new GameObject(name).transform;
				page.parent = h.TheUIGrid.transform;
				page.localPosition = new Vector3(-5000f, 0f, 0f);
				var label = new GameObject("Page").AddComponent<UILabel>();
				label.transform.parent = page;
				var body = new GameObject("Text").AddComponent<UILabel>();
				body.transform.parent = page;
				body.text = text;
				return label;
			}
			h.LabelPageControlsPC = Page("0 Controls PC", "CLICK THE RAILS");
			h.LabelPageControlsOuya = Page("1 Controls Ouya", "PRESS A");
			h.LabelPageHowToPlay = Page("2 How To Play", "TAP THE RAILS");
			h.LabelPagePowerUps = Page("3 Power Ups", "TAP A POWER-UP");
			h.LabelPageTips = Page("4 Tips", "COMBOS");
			h.LabelPageModes = Page("5 Modes", "FOUR MODES");
			// The two controls pages are handed over as their parent objects. The help test shows
			// that these are the pages left out on the default platform.
			h.GoControlsPC = h.LabelPageControlsPC.transform.parent.gameObject;
			h.GoControlsOuya = h.LabelPageControlsOuya.transform.parent.gameObject;
		});
		// One step lets the new behaviour start before it is set on the menu and returned.
		EngineHost.Step();
		return s.menu.TheHelpBehaviour = h;
	}

	/// <summary>
	/// Lists the texts of active pages in hierarchy order. GetComponentsInChildren is called
	/// without includeInactive, so pages switched off drop out.
	/// </summary>
	static string[] PageTexts(HelpBehaviour h) => h.TheUIGrid.GetComponentsInChildren<UILabel>().Where(l => l.name == "Text").Select(l => l.text).ToArray();

	[Fact]
	public void HelpShowsThePlatformsPagesInOrder()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		HelpBehaviour h = BuildHelp(s);
		// On the default platform both controls pages are absent. The four common pages are
		// numbered n/4 and laid out in 960-wide cells from x 0.
		s.menu.TheButtonManagerBehavior.ClickHelp();
		EngineHost.RunFor(1.1f);
		Assert.Equal(Vector3.zero, s.menu.TransformPanelHelp.localPosition);
		Assert.Equal(new[] { "TAP THE RAILS", "TAP A POWER-UP", "COMBOS", "FOUR MODES" }, PageTexts(h));
		Assert.Equal(new[] { "1/4", "2/4", "3/4", "4/4" }, new[] { h.LabelPageHowToPlay, h.LabelPagePowerUps, h.LabelPageTips, h.LabelPageModes }.Select(l => l.text));
		Assert.Equal(new[] { 0f, 960f, 1920f, 2880f }, h.TheUIGrid.GetComponentsInChildren<Transform>().Where(t => t.parent == h.TheUIGrid.transform).Select(t => t.localPosition.x));
		s.menu.TheButtonManagerBehavior.ClickHelpBack();
		EngineHost.RunFor(1f);
		Assert.False(s.menu.TransformPanelHelp.gameObject.activeInHierarchy);
		Assert.True(s.menu.TransformPanelTitleScreen.gameObject.activeInHierarchy);

		// On PC the controls page comes first and "tap" reads "click".
		try
		{
			// The platform is switched only for the rebuild and the open, and finally restores it
			// for later tests. The old grid and behaviour are destroyed immediately, so only the
			// new ones are found.
			NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.PC;
			Object.DestroyImmediate(h.TheUIGrid.gameObject);
			Object.DestroyImmediate(h);
			h = BuildHelp(s);
			s.menu.TheButtonManagerBehavior.ClickHelp();
			EngineHost.RunFor(1.1f);
		}
		finally { NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.GooglePlay; }
		// On PC the PC controls page is added as 1/5, and the how-to and power-up texts read
		// "CLICK". The fifth page lands at 4 × 960 = 3840.
		Assert.Equal(new[] { "CLICK THE RAILS", "CLICK THE RAILS", "CLICK A POWER-UP", "COMBOS", "FOUR MODES" }, PageTexts(h));
		Assert.Equal("1/5", h.LabelPageControlsPC.text);
		Assert.Equal("5/5", h.LabelPageModes.text);
		Assert.Equal(3840f, h.LabelPageModes.transform.parent.localPosition.x);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TutorialHintsShowInTheFirstGamesUntilTheirFlagsAreSaved()
	{
		string prefs = TestSupport.NewInstall();
		var s = MainScene.Load(false);
		Options o = Globals.sp.options;
		// The main tutorial flag and two played arcade games are set before the start. The rails,
		// power-up and goal hints below then appear in this one game.
		o.shownMainTutorial = true;
		Globals.sp.savegame.allGameStats.numArcadeGamesPlayed = 2;
		TutorialBehaviour t = s.tutorial;
		MainScene.StartGame(Globals.GameMode.Normal);

		// A tap before the rails hint is offered does not count.
		MainScene.TapRail(0);
		Assert.False(o.shownTutorialRails);
		// The rails hint is up within five seconds. A tap one second later sets
		// shownTutorialRails, and the hint is gone about two seconds after that.
		EngineHost.RunFor(5f);
		Assert.True(t.LabelTutorialRailroad.gameObject.activeInHierarchy);
		Assert.Equal("Tap the rails to switch the tracks!", t.LabelTutorialRailroad.text);
		EngineHost.RunFor(1f);
		MainScene.TapRail(1);
		Assert.True(o.shownTutorialRails);
		EngineHost.RunFor(2.1f);
		Assert.False(t.LabelTutorialRailroad.gameObject.activeInHierarchy);

		// A forced power-up pauses the game with both power-up hints up and PowerupHide1 scaled to
		// zero. Pressing the power-up button unpauses, sets the flag and restores the scale.
		s.emitter.ActivateBonusItem();
		EngineHost.RunFor(1f);
		Assert.True(Globals.sp.gamePaused);
		Assert.Equal("Tap the power-up to use it!", t.LabelTutorialPowerup.text);
		Assert.Equal("You got a power-up!", t.LabelTutorialPowerup2.text);
		Assert.Equal(Vector3.zero, t.PowerupHide1.transform.localScale);
		EngineHost.PressButton("Use Power-Up");
		EngineHost.Step(2);
		Assert.False(Globals.sp.gamePaused);
		Assert.True(o.shownTutorialPowerup);
		Assert.Equal(Vector3.one, t.PowerupHide1.transform.localScale);

		// RunUntil allows up to 3000 frames for the goal hint. Its flag stays false while the hint
		// shows, yet the save holds it true at the end.
		Assert.True(EngineHost.RunUntil(() => t.LabelTutorialDied.gameObject.activeInHierarchy, 3000));
		Assert.Equal("Don't let the zombies reach the goal!", t.LabelTutorialDied.text);
		Assert.False(o.shownTutorialDied);
		EngineHost.RunFor(7f);
		Assert.False(t.LabelTutorialDied.gameObject.activeInHierarchy);
		Assert.Empty(EngineHost.Exceptions);

		Options saved = SavedOptions(prefs);
		Assert.True(saved.shownTutorialRails && saved.shownTutorialPowerup && saved.shownTutorialDied);
	}
}
