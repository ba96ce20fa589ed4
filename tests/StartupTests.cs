/*
 * Checks what a later run of the game gets from its saved prefs: the logo scene's start-up state
 * and whether the launch ad is asked for. Each test begins with TestSupport.NewInstall, which
 * returns the prefs path, and reuses that path in TestSupport.Restart so the next run reads the
 * same save.
 */
using System.Linq;
using Norvitia;
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void SceneLogoInitialisesTheGameAndAsksForSceneMain()
	{
		string prefs = TestSupport.NewInstall();
		// These prefs are written and saved before the restart, so the new Globals can only get
		// them from the save file.
		PlayerPrefs.SetInt("s.options.pengs", 250);
		PlayerPrefs.SetString("s.options.language", "Norwegian");
		PlayerPrefs.SetInt("ach.zat.deaddux", 1);
		PlayerPrefs.SetInt("s.ooptions.rewardShareDaily", 75);
		PlayerPrefs.Save();
		TestSupport.Restart(prefs);

		TestSupport.LoadSceneLogo();
		// Passes once the logo scene has asked for Scene Main within the limit of 300; everything
		// asserted below must be in place by then.
		Assert.True(EngineHost.RunUntil(() => EngineHost.RequestedLevels.Contains("Scene Main"), 300));

		Globals g = Globals.sp;
		Assert.False(g.firstInit);
		Assert.Equal(250, g.options.pengs);
		Assert.Equal(Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN, g.GameLanguage);
		Assert.Equal("NORSK", g.GameTextCore.GetText("LANGUAGENAME"));
		// All 33 achievements are loaded, and the one whose key was set to 1 above comes back as
		// obtained.
		Assert.Equal(33, g.achievementManager.db.achievements.Length);
		Assert.True(g.achievementManager.db.achievements.Single(a => a.id == "zat.deaddux").obtained);
		Assert.NotNull(g.achievementRegistry.FindAchievement("DEAD DUX"));
		Assert.Equal(75, OnlineOptions.rewardShareDaily);
		Assert.IsType<PlatformGooglePlayBehavior>(g.currentPlatform.GetPlatformBehavior());
		Assert.Empty(EngineHost.Exceptions);
	}
}

public class AdTests
{
	// The launch ad: never on the first launch, asked for on a later one (the stand-in shows nothing), never for a
	// player who bought coins.
	[Fact]
	public void TheLaunchAdIsAskedForAfterTheFirstLaunchUnlessCoinsWereBought()
	{
		string prefs = TestSupport.NewInstall();
		// The counter is static and is cleared by hand, so it counts only this test's requests.
		ChartBoostAndroid.InterstitialsAsked = 0;
		MainScene.Load();
		Assert.Equal(0, ChartBoostAndroid.InterstitialsAsked);
		EngineHost.ApplicationQuit();

		TestSupport.Restart(prefs);
		MainScene.Load();
		Assert.Equal(1, ChartBoostAndroid.InterstitialsAsked);
		// The flag is set before the quit, so the next run on the same prefs finds it and asks for
		// no second ad.
		Globals.sp.options.haveBoughtCoins = true;
		EngineHost.ApplicationQuit();

		TestSupport.Restart(prefs);
		MainScene.Load();
		Assert.Equal(1, ChartBoostAndroid.InterstitialsAsked);
		Assert.Empty(EngineHost.Exceptions);
	}
}
