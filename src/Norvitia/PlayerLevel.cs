namespace Norvitia
{
	// The player's level is the one PlayerGoalLevel keeps and saves ("s.g.Level").
	public class PlayerLevel
	{
		private PlayerGoalLevel goalLevel;

		public PlayerLevel(PlayerGoalLevel g)
		{
			goalLevel = g;
		}

		public int GetCurrentLevel()
		{
			return goalLevel.PlayerLevel;
		}

		// Returns the coins the level-up pays, which LevelUpBehavior counts up and adds.
		public int IncreaseLevel()
		{
			goalLevel.PlayerLevel++;
			goalLevel.Save();
			return goalLevel.GetLevelCoinsReward();
		}
	}
}
