using Norvitia;
using UnityEngine;
using Xunit;

public class MenuRulesTests
{
	// An achievement reached while the pop-up is between two queued ones waits its turn behind them.
	[Fact]
	public void AchievementReachedBetweenQueuedPopupsWaitsItsTurn()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		Transform popup = s.menu.TransformPanelAchievement;
		UILabel name = popup.Find("Achievement Name").GetComponent<UILabel>();
		AchievementManager achievements = Globals.sp.achievementManager;
		achievements.RegisterAndShow(13);
		achievements.RegisterAndShow(14);
		// 4.65 s falls in the gap after the first pop-up has left and before the second shows, so
		// the pop-up is hidden at this point.
		EngineHost.RunFor(4.65f);
		Assert.False(popup.gameObject.activeInHierarchy);

		achievements.RegisterAndShow(15);
		EngineHost.RunFor(0.3f);
		// The queued pop-up shows first, not the one reached just now.
		Assert.Equal("COOL CENTURION", name.text);
		EngineHost.RunFor(5f);
		Assert.True(popup.gameObject.activeInHierarchy);
		Assert.Equal("LEGATE LIQUIDATOR", name.text);
		Assert.Empty(EngineHost.Exceptions);
	}
}
