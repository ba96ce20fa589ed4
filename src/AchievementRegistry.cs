/*
 * Builds a fixed set of achievement records and links each one to a statistic from the saved game.
 * Init fills every ACH field with a display name, an index looked up from the AchievementManager,
 * a key string and a numeric target, and collects the records in ListAchs in the order it sets
 * them up. FindAchievement looks records up by display name, and the obtained property asks the
 * manager about a record's index. GetCurrentProgress maps a record's name back to one saved
 * statistic through the globally held registry. Init must run with a non-null manager before
 * obtained or GetCurrentProgress is used on these records.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one public field per achievement, so other code can refer to a specific record directly,
/// plus ListAchs for iteration. The field objects exist from construction but stay blank until Init
/// fills them.
/// </summary>
public class AchievementRegistry
{
	/// <summary>
	/// Set only when Init gets a non-null manager, and used there for the index lookups.
	/// </summary>
	private AchievementManager manager;
	
	/// <summary>
	/// Rebuilt by each Init call. Its order follows the set-up order in Init rather than the field
	/// order, so ACH_GENERAL_COINS ends up as the final entry.
	/// </summary>
	public List<ACH> ListAchs = new List<ACH>();
	
	/// <summary>
	/// Init writes into these same objects on every call instead of replacing them, so references
	/// to them held elsewhere keep pointing at the current data.
	/// </summary>
	public ACH ACH_GENERAL_KILLS1 = new ACH();
	public ACH ACH_GENERAL_KILLS2 = new ACH();
	public ACH ACH_GENERAL_KILLS3 = new ACH();
	public ACH ACH_GENERAL_CRASHES = new ACH();
	public ACH ACH_GENERAL_BONUS = new ACH();
	public ACH ACH_GENERAL_FATSOS = new ACH();
	public ACH ACH_GENERAL_SHIELDS = new ACH();
	public ACH ACH_GENERAL_MASSDEATH = new ACH();
	public ACH ACH_GENERAL_BURN = new ACH();
	public ACH ACH_GENERAL_SLOWMOTION = new ACH();
	public ACH ACH_GENERAL_SCORE1 = new ACH();
	public ACH ACH_GENERAL_SCORE2 = new ACH();
	public ACH ACH_GENERAL_COINS = new ACH();
	public ACH ACH_ARCADE_KILL1 = new ACH();
	public ACH ACH_ARCADE_KILL2 = new ACH();
	public ACH ACH_ARCADE_KILL3 = new ACH();
	public ACH ACH_ARCADE_KILL4 = new ACH();
	public ACH ACH_ARCADE_KILL5 = new ACH();
	public ACH ACH_ARCADE_SCORE1 = new ACH();
	public ACH ACH_ARCADE_SCORE2 = new ACH();
	public ACH ACH_WAVE_ROUND1 = new ACH();
	public ACH ACH_WAVE_ROUND2 = new ACH();
	public ACH ACH_WAVE_ROUND3 = new ACH();
	public ACH ACH_WAVE_NOBONUS = new ACH();
	public ACH ACH_WAVE_KILLS1 = new ACH();
	public ACH ACH_WAVE_SCORE1 = new ACH();
	public ACH ACH_SLAUGHTER_KILLALL = new ACH();
	public ACH ACH_SLAUGHTER_ONERIDEPOINTS = new ACH();
	public ACH ACH_SLAUGHTER_KILLS = new ACH();
	public ACH ACH_SLAUGHTER_KILLS2 = new ACH();
	public ACH ACH_CROSSING_BEAT = new ACH();
	public ACH ACH_CROSSING_KILLS = new ACH();
	public ACH ACH_CROSSING_SCORE = new ACH();
	
	/// <summary>
	/// Leaves every record blank, with null names and zero targets; only Init gives them values.
	/// </summary>
	public AchievementRegistry ()
	{
	}
	
	/// <summary>
	/// Fills every record and rebuilds ListAchs. If Init is called again, each index is recomputed
	/// from the new manager and the list is rebuilt from scratch.
	/// </summary>
	public void Init(AchievementManager achievementManager)
	{
		// A null manager leaves the registry untouched: ListAchs keeps whatever it held before,
		// and no ACH gets its manager set, so reading obtained on any of them would dereference null.
		if (achievementManager == null)
			return;
		
		manager = achievementManager;
		
		// Clearing first keeps a second Init from listing every record twice, so the list holds 33
		// entries rather than 66.
		ListAchs.Clear();
		
		ACH_GENERAL_KILLS1.name = "DEAD DUX";
		// The name has to be assigned before this line, because the manager finds the index from
		// the name.
		ACH_GENERAL_KILLS1.index = manager.GetAchievementIndex(ACH_GENERAL_KILLS1.name);		
		ACH_GENERAL_KILLS1.manager = achievementManager;
		// The key string is separate from the display name; lookups in this file go by display
		// name only.
		ACH_GENERAL_KILLS1.stringIndex = "ACH_GENERAL_KILLS1";
		// The targets are plain ints. The largest, the 20000000 score tier below, still fits well
		// within int range.
		ACH_GENERAL_KILLS1.target = 20000;
		ListAchs.Add(ACH_GENERAL_KILLS1);
		
		ACH_GENERAL_KILLS2.name = "PRAETOR INANIMATUS";
		ACH_GENERAL_KILLS2.index = manager.GetAchievementIndex(ACH_GENERAL_KILLS2.name);			
		ACH_GENERAL_KILLS2.manager = achievementManager;
		ACH_GENERAL_KILLS2.stringIndex = "ACH_GENERAL_KILLS2";
		ACH_GENERAL_KILLS2.target = 50000;
		ListAchs.Add(ACH_GENERAL_KILLS2);
		
		ACH_GENERAL_KILLS3.name = "ZOMBIE CAESAR";
		ACH_GENERAL_KILLS3.index = manager.GetAchievementIndex(ACH_GENERAL_KILLS3.name);			
		ACH_GENERAL_KILLS3.manager = achievementManager;
		ACH_GENERAL_KILLS3.stringIndex = "ACH_GENERAL_KILLS3";
		ACH_GENERAL_KILLS3.target = 100000;
		ListAchs.Add(ACH_GENERAL_KILLS3);
		
		ACH_GENERAL_CRASHES.name = "LEGIONARY LOCOMOTION";
		ACH_GENERAL_CRASHES.index = manager.GetAchievementIndex(ACH_GENERAL_CRASHES.name);			
		ACH_GENERAL_CRASHES.manager = achievementManager;
		ACH_GENERAL_CRASHES.stringIndex = "ACH_GENERAL_CRASHES";
		ACH_GENERAL_CRASHES.target = 60;
		ListAchs.Add(ACH_GENERAL_CRASHES);
				
		ACH_GENERAL_BONUS.name = "STIFF DEAL";
		ACH_GENERAL_BONUS.index = manager.GetAchievementIndex(ACH_GENERAL_BONUS.name);			
		ACH_GENERAL_BONUS.manager = achievementManager;
		ACH_GENERAL_BONUS.stringIndex = "ACH_GENERAL_BONUS";
		ACH_GENERAL_BONUS.target = 200;
		ListAchs.Add(ACH_GENERAL_BONUS);
		
		ACH_GENERAL_FATSOS.name = "TIBERIAN HATCHET JOB";
		ACH_GENERAL_FATSOS.index = manager.GetAchievementIndex(ACH_GENERAL_FATSOS.name);			
		ACH_GENERAL_FATSOS.manager = achievementManager;
		ACH_GENERAL_FATSOS.stringIndex = "ACH_GENERAL_FATSOS";
		ACH_GENERAL_FATSOS.target = 1000;
		ListAchs.Add(ACH_GENERAL_FATSOS);
		
		ACH_GENERAL_SHIELDS.name = "SHIELDUS USELUS";
		ACH_GENERAL_SHIELDS.index = manager.GetAchievementIndex(ACH_GENERAL_SHIELDS.name);			
		ACH_GENERAL_SHIELDS.manager = achievementManager;
		ACH_GENERAL_SHIELDS.stringIndex = "ACH_GENERAL_SHIELDS";
		ACH_GENERAL_SHIELDS.target = 1200;
		ListAchs.Add(ACH_GENERAL_SHIELDS);
		
		ACH_GENERAL_MASSDEATH.name = "PONTIFEX MAXIMUS EXTINCTUS";
		ACH_GENERAL_MASSDEATH.index = manager.GetAchievementIndex(ACH_GENERAL_MASSDEATH.name);			
		ACH_GENERAL_MASSDEATH.manager = achievementManager;
		ACH_GENERAL_MASSDEATH.stringIndex = "ACH_GENERAL_MASSDEATH";
		ACH_GENERAL_MASSDEATH.target = 2500;
		ListAchs.Add(ACH_GENERAL_MASSDEATH);
		
		ACH_GENERAL_BURN.name = "BURNING BUTCHER";
		ACH_GENERAL_BURN.index = manager.GetAchievementIndex(ACH_GENERAL_BURN.name);			
		ACH_GENERAL_BURN.manager = achievementManager;
		ACH_GENERAL_BURN.stringIndex = "ACH_GENERAL_BURN";
		ACH_GENERAL_BURN.target = 5000;
		ListAchs.Add(ACH_GENERAL_BURN);
		
		ACH_GENERAL_SLOWMOTION.name = "LATE ZOMBIES";
		ACH_GENERAL_SLOWMOTION.index = manager.GetAchievementIndex(ACH_GENERAL_SLOWMOTION.name);			
		ACH_GENERAL_SLOWMOTION.manager = achievementManager;
		ACH_GENERAL_SLOWMOTION.stringIndex = "ACH_GENERAL_SLOWMOTION";
		ACH_GENERAL_SLOWMOTION.target = 5000;
		ListAchs.Add(ACH_GENERAL_SLOWMOTION);
		
		ACH_GENERAL_SCORE1.name = "SIGNIFICANT SIGNIFIER";
		ACH_GENERAL_SCORE1.index = manager.GetAchievementIndex(ACH_GENERAL_SCORE1.name);			
		ACH_GENERAL_SCORE1.manager = achievementManager;
		ACH_GENERAL_SCORE1.stringIndex = "ACH_GENERAL_SCORE1";
		// Both score tiers read the same lifetime score stat in GetCurrentProgress. Progress of
		// 5000000 meets this target while being only a quarter of the next tier's 20000000.
		ACH_GENERAL_SCORE1.target = 5000000;
		ListAchs.Add(ACH_GENERAL_SCORE1);
		
		ACH_GENERAL_SCORE2.name = "PROFESSIONAL PROCURATOR";
		ACH_GENERAL_SCORE2.index = manager.GetAchievementIndex(ACH_GENERAL_SCORE2.name);			
		ACH_GENERAL_SCORE2.manager = achievementManager;
		ACH_GENERAL_SCORE2.stringIndex = "ACH_GENERAL_SCORE2";
		ACH_GENERAL_SCORE2.target = 20000000;
		ListAchs.Add(ACH_GENERAL_SCORE2);
		
		// All five arcade kill tiers read one per-round best, so they fill in order. A best of 600
		// reaches the 100 and 500 targets but not 1000.
		ACH_ARCADE_KILL1.name = "PLEBIAN SMASHER";
		ACH_ARCADE_KILL1.index = manager.GetAchievementIndex(ACH_ARCADE_KILL1.name);		
		ACH_ARCADE_KILL1.manager = achievementManager;
		ACH_ARCADE_KILL1.stringIndex = "ACH_ARCADE_KILL1";
		ACH_ARCADE_KILL1.target = 100;
		ListAchs.Add(ACH_ARCADE_KILL1);
		
		ACH_ARCADE_KILL2.name = "COOL CENTURION";
		ACH_ARCADE_KILL2.index = manager.GetAchievementIndex(ACH_ARCADE_KILL2.name);			
		ACH_ARCADE_KILL2.manager = achievementManager;
		ACH_ARCADE_KILL2.stringIndex = "ACH_ARCADE_KILL2";
		ACH_ARCADE_KILL2.target = 500;
		ListAchs.Add(ACH_ARCADE_KILL2);
		
		ACH_ARCADE_KILL3.name = "LEGATE LIQUIDATOR";
		ACH_ARCADE_KILL3.index = manager.GetAchievementIndex(ACH_ARCADE_KILL3.name);			
		ACH_ARCADE_KILL3.manager = achievementManager;
		ACH_ARCADE_KILL3.stringIndex = "ACH_ARCADE_KILL3";
		ACH_ARCADE_KILL3.target = 1000;
		ListAchs.Add(ACH_ARCADE_KILL3);
		
		ACH_ARCADE_KILL4.name = "EXTERMINATING EMPEROR";
		ACH_ARCADE_KILL4.index = manager.GetAchievementIndex(ACH_ARCADE_KILL4.name);			
		ACH_ARCADE_KILL4.manager = achievementManager;
		ACH_ARCADE_KILL4.stringIndex = "ACH_ARCADE_KILL4";
		ACH_ARCADE_KILL4.target = 2000;
		ListAchs.Add(ACH_ARCADE_KILL4);
		
		ACH_ARCADE_KILL5.name = "EXTRA MAXIMUS KILLUS";
		ACH_ARCADE_KILL5.index = manager.GetAchievementIndex(ACH_ARCADE_KILL5.name);			
		ACH_ARCADE_KILL5.manager = achievementManager;
		ACH_ARCADE_KILL5.stringIndex = "ACH_ARCADE_KILL5";
		ACH_ARCADE_KILL5.target = 3000;
		ListAchs.Add(ACH_ARCADE_KILL5);
		
		ACH_ARCADE_SCORE1.name = "OPTIO ENFORCER";
		ACH_ARCADE_SCORE1.index = manager.GetAchievementIndex(ACH_ARCADE_SCORE1.name);			
		ACH_ARCADE_SCORE1.manager = achievementManager;
		ACH_ARCADE_SCORE1.stringIndex = "ACH_ARCADE_SCORE1";
		ACH_ARCADE_SCORE1.target = 250000;
		ListAchs.Add(ACH_ARCADE_SCORE1);
		
		ACH_ARCADE_SCORE2.name = "LEGATUS VIRGILONUS";
		ACH_ARCADE_SCORE2.index = manager.GetAchievementIndex(ACH_ARCADE_SCORE2.name);			
		ACH_ARCADE_SCORE2.manager = achievementManager;
		ACH_ARCADE_SCORE2.stringIndex = "ACH_ARCADE_SCORE2";
		ACH_ARCADE_SCORE2.target = 500000;
		ListAchs.Add(ACH_ARCADE_SCORE2);
					
		ACH_WAVE_ROUND1.name = "MUNIFEX";
		ACH_WAVE_ROUND1.index = manager.GetAchievementIndex(ACH_WAVE_ROUND1.name);			
		ACH_WAVE_ROUND1.manager = achievementManager;
		ACH_WAVE_ROUND1.stringIndex = "ACH_WAVE_ROUND1";
		// The three round tiers compare against the highest wave round reached. Reaching round 7
		// meets the targets 5 and 7 but not 9.
		ACH_WAVE_ROUND1.target = 5;
		ListAchs.Add(ACH_WAVE_ROUND1);
		
		ACH_WAVE_ROUND2.name = "PRAETORIAN GUARD";
		ACH_WAVE_ROUND2.index = manager.GetAchievementIndex(ACH_WAVE_ROUND2.name);			
		ACH_WAVE_ROUND2.manager = achievementManager;
		ACH_WAVE_ROUND2.stringIndex = "ACH_WAVE_ROUND2";
		ACH_WAVE_ROUND2.target = 7;
		ListAchs.Add(ACH_WAVE_ROUND2);
		
		ACH_WAVE_ROUND3.name = "PRAETORIAN PREFECT";
		ACH_WAVE_ROUND3.index = manager.GetAchievementIndex(ACH_WAVE_ROUND3.name);			
		ACH_WAVE_ROUND3.manager = achievementManager;
		ACH_WAVE_ROUND3.stringIndex = "ACH_WAVE_ROUND3";
		ACH_WAVE_ROUND3.target = 9;
		ListAchs.Add(ACH_WAVE_ROUND3);
				
		ACH_WAVE_NOBONUS.name = "IMPERATOR";
		ACH_WAVE_NOBONUS.index = manager.GetAchievementIndex(ACH_WAVE_NOBONUS.name);			
		ACH_WAVE_NOBONUS.manager = achievementManager;
		ACH_WAVE_NOBONUS.stringIndex = "ACH_WAVE_NOBONUS";
		// GetCurrentProgress reads the same highest-round stat for this record as for the round
		// tiers, so a highest round of 6 alone meets this target.
		ACH_WAVE_NOBONUS.target = 6;
		ListAchs.Add(ACH_WAVE_NOBONUS);
		
		ACH_WAVE_KILLS1.name = "PRIMUS PILUS";
		ACH_WAVE_KILLS1.index = manager.GetAchievementIndex(ACH_WAVE_KILLS1.name);			
		ACH_WAVE_KILLS1.manager = achievementManager;
		ACH_WAVE_KILLS1.stringIndex = "ACH_WAVE_KILLS1";
		ACH_WAVE_KILLS1.target = 1000;
		ListAchs.Add(ACH_WAVE_KILLS1);
		
		ACH_WAVE_SCORE1.name = "JULIAN ERADICATOR";
		ACH_WAVE_SCORE1.index = manager.GetAchievementIndex(ACH_WAVE_SCORE1.name);			
		ACH_WAVE_SCORE1.manager = achievementManager;
		ACH_WAVE_SCORE1.stringIndex = "ACH_WAVE_SCORE1";
		ACH_WAVE_SCORE1.target = 250000;
		ListAchs.Add(ACH_WAVE_SCORE1);
		
		ACH_SLAUGHTER_KILLALL.name = "TIRONIAN SLAYER";
		ACH_SLAUGHTER_KILLALL.index = manager.GetAchievementIndex(ACH_SLAUGHTER_KILLALL.name);			
		ACH_SLAUGHTER_KILLALL.manager = achievementManager;
		ACH_SLAUGHTER_KILLALL.stringIndex = "ACH_SLAUGHTER_KILLALL";
		// This record's progress comes from the current game's stats rather than the lifetime
		// totals, and its target is 0.
		ACH_SLAUGHTER_KILLALL.target = 0;
		ListAchs.Add(ACH_SLAUGHTER_KILLALL);
		
		ACH_SLAUGHTER_ONERIDEPOINTS.name = "BUTCHERUS OCTAVIUS";
		ACH_SLAUGHTER_ONERIDEPOINTS.index = manager.GetAchievementIndex(ACH_SLAUGHTER_ONERIDEPOINTS.name);			
		ACH_SLAUGHTER_ONERIDEPOINTS.manager = achievementManager;
		ACH_SLAUGHTER_ONERIDEPOINTS.stringIndex = "ACH_SLAUGHTER_ONERIDEPOINTS";
		// Its progress is the longest slaughter-mode combo from the lifetime stats, so a combo of
		// 19 meets this target.
		ACH_SLAUGHTER_ONERIDEPOINTS.target = 19;
		ListAchs.Add(ACH_SLAUGHTER_ONERIDEPOINTS);
		
		ACH_SLAUGHTER_KILLS.name = "AUGUSTAN SLAUGHTERER";
		ACH_SLAUGHTER_KILLS.index = manager.GetAchievementIndex(ACH_SLAUGHTER_KILLS.name);			
		ACH_SLAUGHTER_KILLS.manager = achievementManager;
		ACH_SLAUGHTER_KILLS.stringIndex = "ACH_SLAUGHTER_KILLS";
		ACH_SLAUGHTER_KILLS.target = 350;
		ListAchs.Add(ACH_SLAUGHTER_KILLS);
		
		ACH_SLAUGHTER_KILLS2.name = "MARS";
		ACH_SLAUGHTER_KILLS2.index = manager.GetAchievementIndex(ACH_SLAUGHTER_KILLS2.name);			
		ACH_SLAUGHTER_KILLS2.manager = achievementManager;
		ACH_SLAUGHTER_KILLS2.stringIndex = "ACH_SLAUGHTER_KILLS2";
		ACH_SLAUGHTER_KILLS2.target = 400;
		ListAchs.Add(ACH_SLAUGHTER_KILLS2);
		
		ACH_CROSSING_BEAT.name = "TRIBUNAL TERRORIZER";
		ACH_CROSSING_BEAT.index = manager.GetAchievementIndex(ACH_CROSSING_BEAT.name);			
		ACH_CROSSING_BEAT.manager = achievementManager;
		ACH_CROSSING_BEAT.stringIndex = "ACH_CROSSING_BEAT";
		// Progress for this record is the 0/1 beaten flag itself, so beating the mode once gives 1
		// against the target of 1.
		ACH_CROSSING_BEAT.target = 1; // boolean
		ListAchs.Add(ACH_CROSSING_BEAT);
		
		ACH_CROSSING_KILLS.name = "ZPQR";
		ACH_CROSSING_KILLS.index = manager.GetAchievementIndex(ACH_CROSSING_KILLS.name);			
		ACH_CROSSING_KILLS.manager = achievementManager;
		ACH_CROSSING_KILLS.stringIndex = "ACH_CROSSING_KILLS";
		// GetCurrentProgress reports 0 for this record and the next one until the crossing mode is
		// beaten, whatever the stored kill or score values are.
		ACH_CROSSING_KILLS.target = 400;
		ListAchs.Add(ACH_CROSSING_KILLS);
		
		ACH_CROSSING_SCORE.name = "EVOCATUS AUGUSTI";
		ACH_CROSSING_SCORE.index = manager.GetAchievementIndex(ACH_CROSSING_SCORE.name);			
		ACH_CROSSING_SCORE.manager = achievementManager;
		ACH_CROSSING_SCORE.stringIndex = "ACH_CROSSING_SCORE";
		ACH_CROSSING_SCORE.target = 30000;
		ListAchs.Add(ACH_CROSSING_SCORE);
		
		// Set up last, so this record is the final ListAchs entry even though its field sits among
		// the general ones.
		ACH_GENERAL_COINS.name = "POMPEI SESTERTII";
		ACH_GENERAL_COINS.index = manager.GetAchievementIndex(ACH_GENERAL_COINS.name);			
		ACH_GENERAL_COINS.manager = achievementManager;
		ACH_GENERAL_COINS.stringIndex = "ACH_GENERAL_COINS";
		ACH_GENERAL_COINS.target = 100000;
		ListAchs.Add(ACH_GENERAL_COINS);
		
	}
	
	// Returns ACH obj if the name is in the ListAchs
	public ACH FindAchievement(string theName)
	{
		// Linear scan using string equality, which is case-sensitive and ordinal. The first record
		// whose name matches is returned. The result is null before any Init, after an Init with a
		// null manager on an empty list, or when no name matches.
		foreach (ACH ach in ListAchs)
		{
			if (ach.name == theName)
				return ach;
		}
		return null;
	}
	
}

/// <summary>
/// One achievement's data. The manager field must be set before obtained is read; the registry's Init
/// does this for every entry.
/// </summary>
public class ACH
{
	/// <summary>
	/// Display name. FindAchievement and GetCurrentProgress both match on it, so two records with
	/// the same name could not be told apart.
	/// </summary>
	public string name;
	/// <summary>
	/// Position known to the manager, found from name during Init; obtained passes it back
	/// unchanged.
	/// </summary>
	public int index;
	/// <summary>
	/// Shared with the registry: Init gives every record the same manager object.
	/// </summary>
	public AchievementManager manager;
	public string stringIndex;
	/// <summary>
	/// Threshold set by Init. GetCurrentProgress returns a raw stat that is paired with it.
	/// </summary>
	public int target;
	
	public ACH()
	{
		
	}
	
	public bool obtained
	{
		get
		{
			// Asks the manager again on every read; the record stores no obtained flag of its own.
			return manager.IsAchievementObtained(index);
		}
	}
	
	/// <summary>
	/// Reads live stats through Norvitia.Globals.sp, so the global achievementRegistry and savegame
	/// must exist before this is called. Several achievements share one stat and differ only by
	/// target: the three general kill tiers all read numZombiesKilled against 20000, 50000 and
	/// 100000.
	/// </summary>
	public int GetCurrentProgress() // returns current progress
	{
		// Stays 0 when the name matches no registry entry, so a name outside the registry reports
		// no progress.
		int current = 0;
		
		// Each branch compares this record's name with the name of the matching field in the
		// global registry, not object identity. Any ACH with the same name therefore reports the
		// same stat, and the chain stops at the first match.
		if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_KILLS1.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.numZombiesKilled;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_KILLS2.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.numZombiesKilled;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_KILLS3.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.numZombiesKilled;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_CRASHES.name) {
			// Each general branch reads a lifetime total from allGameStats, so its progress
			// carries over between games.
			current = Norvitia.Globals.sp.savegame.allGameStats.numTrainCrashes;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_BONUS.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.numBonusItemsUsed;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_FATSOS.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.numFatsosKilled;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_SHIELDS.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.numShieldZombiesKilled;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_MASSDEATH.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.numZombiesKilledByMassDeath;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_BURN.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.numZombiesKilledByBurning;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_SLOWMOTION.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.numZombiesKilledInSlowMotion;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_SCORE1.name) {
			// The stat comes back raw with no cap at the target. A score of 8000000 returns
			// 8000000 against a target of 5000000.
			current = Norvitia.Globals.sp.savegame.allGameStats.score;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_SCORE2.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.score;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_GENERAL_COINS.name) {
			// The coin record measures the total amount spent, not the amount currently held.
			current = Norvitia.Globals.sp.savegame.allGameStats.spent;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_ARCADE_KILL1.name) {
			// Reads a single-round best, not a running total, so kills spread across several
			// rounds do not add up here.
			current = Norvitia.Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_ARCADE_KILL2.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_ARCADE_KILL3.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_ARCADE_KILL4.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_ARCADE_KILL5.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_ARCADE_SCORE1.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_ARCADE_SCORE2.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_WAVE_ROUND1.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.waveModeHighestRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_WAVE_ROUND2.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.waveModeHighestRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_WAVE_ROUND3.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.waveModeHighestRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_WAVE_NOBONUS.name) {
			// The no-bonus record shares the highest-round stat with the round tiers; nothing in
			// this method checks bonus use.
			current = Norvitia.Globals.sp.savegame.allGameStats.waveModeHighestRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_WAVE_KILLS1.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_WAVE_SCORE1.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.waveModeScoreInOneGame;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLALL.name) {
			// This is the only branch that reads currentGameStats, so its value follows the game
			// in progress rather than the saved totals.
			current = Norvitia.Globals.sp.savegame.currentGameStats.numZombiesReachedGoal;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_SLAUGHTER_ONERIDEPOINTS.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.slaughterModeLongestCombo;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS2.name) {
			current = Norvitia.Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_CROSSING_BEAT.name) {
			// The flag is stored as an int, so it is returned directly as 0 or 1.
			current = Norvitia.Globals.sp.savegame.allGameStats.crossingModeHasBeaten; // boolean
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_CROSSING_KILLS.name) {
			// Gated on the beaten flag being exactly 1. With 500 kills in one round and the flag
			// at 0, progress is 0; with the flag at 1, it is 500 against the target of 400.
			current = Norvitia.Globals.sp.savegame.allGameStats.crossingModeHasBeaten == 1 ? Norvitia.Globals.sp.savegame.allGameStats.crossingModeZombiesKilledInOneRound : 0;
		}
		else if (name == Norvitia.Globals.sp.achievementRegistry.ACH_CROSSING_SCORE.name) {
			// Same gate as the crossing kills. Any flag value other than 1 yields 0, even when a
			// high score is stored.
			current = Norvitia.Globals.sp.savegame.allGameStats.crossingModeHasBeaten == 1 ? Norvitia.Globals.sp.savegame.allGameStats.crossingModeScoreInOneGame : 0;
		}
		
		return current;
	}
}
