/*
 * Holds the all-time counters and per-mode records, and moves them to and from NorvitiaSave by
 * reflection over the class's public fields. Save, Load and Clear each walk that same field list
 * and handle only int and bool fields, so a new public field of either type is saved, loaded and
 * reset with no other change. The InCurrentMode properties pick one of four per-mode fields from
 * Globals.sp.gameMode, so callers need not branch on the mode.
 */
using System.Reflection;

namespace Norvitia
{
	// All-time statistics. Every public int and bool field is saved under "s.ags." plus its name.
	public class AllGameStats
	{
		/// <summary>
		/// Private, so GetFields skips it; changing its value moves every key, and values saved
		/// under the old keys are no longer read.
		/// </summary>
		private const string prefixSave = "s.ags.";
		private NorvitiaSave save;

		/// <summary>
		/// Each field's name is its save key, e.g. score under "s.ags.score"; after a rename, data
		/// saved under the old name is no longer read.
		/// </summary>
		public int score;
		public int spent;
		public int numZombiesKilled;
		public int numZombiesKilledForRank;
		public int numNormalKilled;
		public int numFastKilled;
		public int numFatsosKilled;
		public int numShieldZombiesKilled;
		public int numSpawnKilled;
		public int numZombiesKilledByBurning;
		public int numZombiesKilledByMassDeath;
		public int numZombiesKilledInSlowMotion;
		public int numTrainCrashes;
		public int numBonusItemsUsed;

		public int numArcadeGamesPlayed;
		public int numWaveGamesPlayed;
		public int numCrossingGamesPlayed;
		public int numSlaughterGamesPlayed;

		public int arcadeModeScoreInOneGame;
		public int arcadeModeScoreInTotal;
		public int arcadeModeZombiesKilledInOneRound;
		public int arcadeModeZombiesKilledInOneRoundNoPowerups;
		public int arcadeModeZombiesKilledInTotal;
		public int arcadeModeAverageScorePerZombieKilled;
		public int arcadeModeLongestCombo;

		public int waveModeScoreInOneGame;
		public int waveModeZombiesKilledInOneRound;
		public int waveModeHighestRound;
		public int waveModeLongestCombo;

		public int crossingModeScoreInOneGame;
		public int crossingModeZombiesKilledInOneRound;
		/// <summary>
		/// An int used as a flag: GameModeCrossing sets it to 1 when the clock runs out with no
		/// zombie at the goal.
		/// </summary>
		public int crossingModeHasBeaten;
		public int crossingModeLongestCombo;

		public int slaughterModeScoreInOneGame;
		public int slaughterModeZombiesKilledInOneRound;
		public int slaughterModeLongestCombo;

		public bool hasBoughtZombieBomb;
		public bool hasBoughtFastertrains;
		public bool hasBoughtStartupPowerup;

		public AllGameStats(NorvitiaSave s)
		{
			save = s;
		}

		// The "InCurrentMode" records read and write the record of Globals.sp.gameMode; mode None
		// has no records.
		public int scoreInCurrentMode
		{
			get { return GetModeRecord(arcadeModeScoreInOneGame, waveModeScoreInOneGame, crossingModeScoreInOneGame, slaughterModeScoreInOneGame); }
			set { SetModeRecord(ref arcadeModeScoreInOneGame, ref waveModeScoreInOneGame, ref crossingModeScoreInOneGame, ref slaughterModeScoreInOneGame, value); }
		}

		public int zombieKillsInCurrentMode
		{
			get { return GetModeRecord(arcadeModeZombiesKilledInOneRound, waveModeZombiesKilledInOneRound, crossingModeZombiesKilledInOneRound, slaughterModeZombiesKilledInOneRound); }
			set { SetModeRecord(ref arcadeModeZombiesKilledInOneRound, ref waveModeZombiesKilledInOneRound, ref crossingModeZombiesKilledInOneRound, ref slaughterModeZombiesKilledInOneRound, value); }
		}

		public int longestComboInCurrentMode
		{
			get { return GetModeRecord(arcadeModeLongestCombo, waveModeLongestCombo, crossingModeLongestCombo, slaughterModeLongestCombo); }
			set { SetModeRecord(ref arcadeModeLongestCombo, ref waveModeLongestCombo, ref crossingModeLongestCombo, ref slaughterModeLongestCombo, value); }
		}

		/// <summary>
		/// Normal is the arcade mode; e.g. in Wave, longestComboInCurrentMode reads
		/// waveModeLongestCombo.
		/// </summary>
		int GetModeRecord(int arcade, int wave, int crossing, int slaughter)
		{
			switch (Globals.sp.gameMode)
			{
			case Globals.GameMode.Normal: return arcade;
			case Globals.GameMode.Wave: return wave;
			case Globals.GameMode.Crossing: return crossing;
			case Globals.GameMode.Slaughter: return slaughter;
			default: return 0;
			}
		}

		/// <summary>
		/// The ref parameters let one helper write whichever field matches the mode; under None, or
		/// any unlisted mode, the value is dropped.
		/// </summary>
		void SetModeRecord(ref int arcade, ref int wave, ref int crossing, ref int slaughter, int value)
		{
			switch (Globals.sp.gameMode)
			{
			case Globals.GameMode.Normal: arcade = value; break;
			case Globals.GameMode.Wave: wave = value; break;
			case Globals.GameMode.Crossing: crossing = value; break;
			case Globals.GameMode.Slaughter: slaughter = value; break;
			}
		}

		public void Save(bool saveToiCloud = true)
		{
			// GetFields with no flags returns only public fields, so the private save and
			// prefixSave are skipped, the InCurrentMode properties are never written, and a public
			// field of another type, such as long or float, is silently left out.
			foreach (FieldInfo f in GetType().GetFields())
			{
				if (f.FieldType == typeof(int))
				{
					save.SetInt(prefixSave + f.Name, (int)f.GetValue(this), saveToiCloud);
				}
				else if (f.FieldType == typeof(bool))
				{
					save.SetBool(prefixSave + f.Name, (bool)f.GetValue(this), saveToiCloud);
				}
			}
		}

		// Records keep the higher of local and cloud value when checkIcloud is set.
		public void Load(bool checkIcloud)
		{
			foreach (FieldInfo f in GetType().GetFields())
			{
				if (f.FieldType == typeof(int))
				{
					f.SetValue(this, save.GetInt(prefixSave + f.Name, 0, checkIcloud, true, false));
				}
				else if (f.FieldType == typeof(bool))
				{
					f.SetValue(this, save.GetBool(prefixSave + f.Name, false, checkIcloud, true));
				}
			}
		}

		// Resets in memory only; Save writes it.
		public void Clear()
		{
			foreach (FieldInfo f in GetType().GetFields())
			{
				if (f.FieldType == typeof(int))
				{
					// Uses the same type tests as Save and Load, so exactly the saved fields are
					// reset.
					f.SetValue(this, 0);
				}
				else if (f.FieldType == typeof(bool))
				{
					f.SetValue(this, false);
				}
			}
		}
	}
}
