namespace Norvitia
{
	// Statistics of the game being played; cleared at the start of every game, never saved.
	public class CurrentGameStats
	{
		// A train ride that kills this many zombies is a combo: the size at which the score popup
		// shows its combo badge (ScoreAdderBehavior.ComboLimit), twice as many in Slaughter.
		public const int ComboMinimum = 8;
		public const int ComboMinimumSlaughter = 16;
		// Bonus per zombie killed in a combo (ScoreBehavior.GetScore: comboCount * 100).
		public const int ComboBonusPerKill = 100;

		public kTimer gameTimer = new kTimer();

		public int score;
		public int scoreInCurrentMode;
		public int numZombiesKilled;
		public int numZombiesReachedGoal;
		public int numBonusItemsUsed;
		public bool neverUsedBonus;
		public int numPerfectRounds;
		public int numBigCombos;
		public int longestComboInCurrentMode;
		public int comboBonus;
		public int equipCannonsActive;
		public int equipForceField2Active;

		public int numComboKills;

		// Called with the number of zombies one train ride killed, when the train stops.
		public void CountCombo(int n)
		{
			int minimum = Globals.sp.gameMode == Globals.GameMode.Slaughter ? ComboMinimumSlaughter : ComboMinimum;
			if (n >= minimum)
			{
				numComboKills += n;
			}
		}

		// Example: combos of 8 and 10 kills give (8 + 10) * 100 = 1800.
		public int CalculateComboBonus()
		{
			return numComboKills * ComboBonusPerKill;
		}

		public void ResetComboCounter()
		{
			numComboKills = 0;
			comboBonus = 0;
		}

		// The timer object is kept; AdminBehavior restarts it for every game.
		public void Clear()
		{
			if (gameTimer != null)
			{
				gameTimer.Stop();
			}
			score = 0;
			scoreInCurrentMode = 0;
			numZombiesKilled = 0;
			numZombiesReachedGoal = 0;
			numBonusItemsUsed = 0;
			neverUsedBonus = true;
			numPerfectRounds = 0;
			numBigCombos = 0;
			longestComboInCurrentMode = 0;
			equipCannonsActive = 0;
			equipForceField2Active = 0;
			ResetComboCounter();
		}
	}
}
