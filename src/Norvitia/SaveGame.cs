using UnityEngine;

namespace Norvitia
{
	public class SaveGame
	{
		public NorvitiaSave save;
		public AllGameStats allGameStats;
		public CurrentGameStats currentGameStats;
		public AddonManager addonManager;
		public PlayerGoalLevel playerGoalLevel;
		public PlayerLevel playerLevel;

		public SaveGame(NorvitiaSave s)
		{
			save = s;
			allGameStats = new AllGameStats(save);
			currentGameStats = new CurrentGameStats();
			addonManager = new AddonManager(save);
			playerGoalLevel = new PlayerGoalLevel(save);
			playerLevel = new PlayerLevel(playerGoalLevel);
		}

		public void Load(bool checkIcloud)
		{
			allGameStats.Load(checkIcloud);
			addonManager.Load(checkIcloud);
			playerGoalLevel.Load(checkIcloud);
		}

		// saveToiCloud is true at the moments the cloud copy should follow (app pause and quit,
		// level-ups, a stats reset) and false after a game or a purchase.
		public void Save(bool saveToiCloud)
		{
			allGameStats.Save(saveToiCloud);
			addonManager.Save();
			playerGoalLevel.Save();

			// Coins and flags earned since the last options save are kept as well.
			if (Globals.sp.options != null)
			{
				Globals.sp.options.Save(saveToiCloud);
			}
			if (Globals.sp.achievementManager != null)
			{
				Globals.sp.achievementManager.SaveAchievementData();
			}

			PlayerPrefs.Save();
		}

		public void ClearCurrentStats()
		{
			currentGameStats.Clear();
		}

		public void ClearAllGameStats()
		{
			allGameStats.Clear();
		}
	}
}
