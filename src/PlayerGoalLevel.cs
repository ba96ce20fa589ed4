/*
 * Tracks a player's progress through three fixed, ordered goal lists, each with a current index
 * pointing at the goal now on offer. CheckCompletedGoals marks goals whose measured value has
 * reached their requirement. HaveCompletedAnyCurrentGoals reports whether any of the three goals
 * under the current indices is marked. Save and Load copy the level, the progress, the three
 * indices and every goal's completed flag to and from the NorvitiaSave given at construction.
 * Clear resets them in memory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Norvitia;

public class PlayerGoalLevel
{
	public const int NUM_GOALS_PER_LEVEL = 3;

	/// <summary>
	/// Every saved key starts with this prefix, e.g. "s.g.Level" or "s.g.Index2". For a goal it is
	/// followed by the goal ID's enum name, as in "s.g.SPA_04".
	/// </summary>
	private const string prefixSave = "s.g.";
	/// <summary>
	/// Set once in the constructor; Save and Load both go through it.
	/// </summary>
	private NorvitiaSave save;

	public int PlayerLevel; // Current level
	public int LevelProgress; // Current progress towards completing the level
	
	/// <summary>
	/// Positions of each list's current goal in GoalList1, GoalList2 and GoalList3. They are saved
	/// as plain numbers, so they mean the same goal only while the list order stays as the
	/// constructor builds it. An index at or past the list's end yields no current goal.
	/// </summary>
	public int CurrentGoalListIndex1;
	public int CurrentGoalListIndex2;
	public int CurrentGoalListIndex3;

	/// <summary>
	/// Filled once by the constructor and never replaced. Save, Load, Clear and CheckCompletedGoals
	/// each walk all three lists in full.
	/// </summary>
	public List<Goal> GoalList1;
	public List<Goal> GoalList2;
	public List<Goal> GoalList3;
	
	/// <summary>
	/// Builds the three lists in a fixed order. GoalList1 ends up with 60 goals, GoalList2 with 40
	/// and GoalList3 with 50, so usable current indices run 0 to 59, 0 to 39 and 0 to 49. Saved
	/// completed flags come back only through a later Load.
	/// </summary>
	public PlayerGoalLevel(NorvitiaSave s)
	{
		save = s;
		
		GoalList1 = new List<Goal>();
		GoalList2 = new List<Goal>();
		GoalList3 = new List<Goal>();
		
		// Order matters here: a saved index picks a goal by position, so inserting or moving an
		// entry makes existing saves point at a different goal. Completed flags are keyed by ID
		// name instead, so they survive reordering.
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_01), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKW_01), false);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKS_01), false);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_01), true);
		
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_02), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_02), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_03), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKW_02), false);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_03), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_04), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_04), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_05), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_05), true);

		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKS_02), false);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_06), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_06), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_07), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKW_03), false);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_07), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_08), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_09), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_08), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKS_03), false);
		
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_10), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_09), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_11), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKW_04), false);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_10), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_12), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_13), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_11), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKS_04), false);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_14), true);
		
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_12), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_15), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKW_05), false);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_13), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_16), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_17), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_14), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKS_05), false);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_18), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_15), true);
		
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_19), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_20), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_16), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_21), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_22), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_17), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_23), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_24), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_18), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_25), true);
		
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_26), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_19), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_27), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_28), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKAWP_20), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_29), true);
		AddGoal(GoalList1, new Goal(Goal.GOAL_ID.ZKA_30), true);
		
		// Second list, under the same ordering rule as the first; its positions back
		// CurrentGoalListIndex2.
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_01), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPW_01), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPS_01), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_02), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_03), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPW_02), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_04), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_05), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPS_02), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_06), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_07), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPW_03), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_08), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_09), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPS_03), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_10), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_11), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPW_04), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_12), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_13), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPS_04), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_14), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_15), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPW_05), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_16), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_17), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPS_05), false);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_18), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_19), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_20), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_21), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_22), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_23), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_24), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_25), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_26), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_27), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_28), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_29), true);
		AddGoal(GoalList2, new Goal(Goal.GOAL_ID.SPA_30), true);

		// The third list mixes several ID families; its positions likewise back
		// CurrentGoalListIndex3.
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.RRW_01), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.SST_01), false);
		
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_01), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_01), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.BUZ_01), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KSZ_01), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KFZ_01), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.BIS_01), false);
		
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.BSM_01), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_02), true);
		
		
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.RRW_02), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.SST_02), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_02), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.BUZ_02), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KSZ_02), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KFZ_02), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_03), true);
		
		
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_03), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.BIS_02), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_04), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_04), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.BIS_03), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_05), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_05), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.SST_03), false);
		
		
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_06), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_06), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.RRW_03), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_07), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_07), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.RRW_04), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_08), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_08), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.BUZ_03), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KSZ_03), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KFZ_03), true);
		
		
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.RRW_05), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_09), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.SST_04), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_09), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.BUZ_04), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KSZ_04), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KFZ_04), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CRT_10), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.SST_05), false);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.UPU_10), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.BUZ_05), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KSZ_05), true);
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.KFZ_05), true);
		
		AddGoal(GoalList3, new Goal(Goal.GOAL_ID.CCM_01), false);
	}
	
	/// <summary>
	/// Appends the goal to the end of the list, which fixes its position for the current index.
	/// </summary>
	private void AddGoal(List<Goal> GoalList, Goal TheGoal, bool IsInLiteVersion)
	{
		GoalList.Add(TheGoal);
	}

	/// <summary>
	/// Writes the same keys Load reads, passing true as the third argument of every call. Completed
	/// flags are keyed by g.ID.ToString(), so renaming a GOAL_ID member leaves its earlier saved
	/// flag under a key nothing reads.
	/// </summary>
	public void Save()
	{
		bool icloud = true;

		save.SetInt(prefixSave + "Level", PlayerLevel, icloud);
		save.SetInt(prefixSave + "Progress", LevelProgress, icloud);
		save.SetInt(prefixSave + "Index1", CurrentGoalListIndex1, icloud);
		save.SetInt(prefixSave + "Index2", CurrentGoalListIndex2, icloud);
		save.SetInt(prefixSave + "Index3", CurrentGoalListIndex3, icloud);

		foreach (Goal g in GoalList1)
		{
			save.SetBool(prefixSave + g.ID.ToString(), g.completed, icloud);
		}
		foreach (Goal g in GoalList2)
		{
			save.SetBool(prefixSave + g.ID.ToString(), g.completed, icloud);
		}
		foreach (Goal g in GoalList3)
		{
			save.SetBool(prefixSave + g.ID.ToString(), g.completed, icloud);
		}
	}

	/// <summary>
	/// Overwrites all in-memory state. A missing key gives 0 for level, progress and the indices,
	/// and leaves a goal not completed. checkIcloud is passed through to every read; the other
	/// arguments are fixed.
	/// </summary>
	public void Load(bool checkIcloud)
	{
		PlayerLevel = save.GetInt(prefixSave + "Level", 0, checkIcloud, true, false);
		LevelProgress = save.GetInt(prefixSave + "Progress", 0, checkIcloud, true, false);
		CurrentGoalListIndex1 = save.GetInt(prefixSave + "Index1", 0, checkIcloud, true, false);
		CurrentGoalListIndex2 = save.GetInt(prefixSave + "Index2", 0, checkIcloud, true, false);
		CurrentGoalListIndex3 = save.GetInt(prefixSave + "Index3", 0, checkIcloud, true, false);

		foreach (Goal g in GoalList1)
		{
			g.completed = save.GetBool(prefixSave + g.ID.ToString(), false, checkIcloud, true);
		}
		foreach (Goal g in GoalList2)
		{
			g.completed = save.GetBool(prefixSave + g.ID.ToString(), false, checkIcloud, true);
		}
		foreach (Goal g in GoalList3)
		{
			g.completed = save.GetBool(prefixSave + g.ID.ToString(), false, checkIcloud, true);
		}
	}
	
	/// <summary>
	/// Resets only the in-memory values. The stored ones stay until Save is called.
	/// </summary>
	public void Clear()
	{
		PlayerLevel = 0;
		LevelProgress = 0;

		CurrentGoalListIndex1 = 0;
		CurrentGoalListIndex2 = 0;
		CurrentGoalListIndex3 = 0;

		foreach (Goal g in GoalList1)
		{
			g.completed = false;
		}
		foreach (Goal g in GoalList2)
		{
			g.completed = false;
		}
		foreach (Goal g in GoalList3)
		{
			g.completed = false;
		}
	}
	
	/// <summary>
	/// Returns the same 1000 for every level; PlayerLevel is not consulted.
	/// </summary>
	public int GetLevelCoinsReward()
	{
		return 1000;
	}
	
	/// <summary>
	/// Returns null for a null list or for an index at or past Count, e.g. index 40 on GoalList2.
	/// Callers can then treat a list that has run out as having no current goal.
	/// </summary>
	public Goal GetGoalFromList(List<Goal> theList, int theIndex)
	{
		Goal theGoal = null;
		
		if (theList != null && theList.Count > theIndex)
		{
			theGoal = theList[theIndex];
		}
		
		return theGoal;
	}
	
	/// <summary>
	/// Scans every goal of all three lists, not just the current ones. A goal is marked once its
	/// property's CurrentValue reaches Requirement (CurrentValue 10 against Requirement 10 counts)
	/// and is never unmarked here. Goals already completed are skipped, so their GoalProperty is
	/// not fetched again.
	/// </summary>
	public void CheckCompletedGoals()
	{
		foreach (Goal g in GoalList1)
		{
			if (g.completed)
				continue;
					
			GoalProperty gp = g.GetGoalProperty();
			if (gp.CurrentValue >= gp.Requirement)
			{
				g.completed = true;
			}
		}
		
		foreach (Goal g in GoalList2)
		{
			if (g.completed)
				continue;
		
			GoalProperty gp = g.GetGoalProperty();
			if (gp.CurrentValue >= gp.Requirement)
			{
				g.completed = true;
			}
		}
		
		foreach (Goal g in GoalList3)
		{
			if (g.completed)
				continue;
					
			GoalProperty gp = g.GetGoalProperty();
			if (gp.CurrentValue >= gp.Requirement)
			{
				g.completed = true;
			}
		}
	}

	/// <summary>
	/// Reads only the stored completed flags, so new progress shows here only after
	/// CheckCompletedGoals or Load has set them. Example: with CurrentGoalListIndex2 = 3,
	/// GoalList2[3] is SPA_02. If that goal is completed, the result is true even when the goals
	/// under the other two indices are not.
	/// </summary>
	public bool HaveCompletedAnyCurrentGoals()
	{
		Goal goal1 = GetGoalFromList(GoalList1, CurrentGoalListIndex1);
		Goal goal2 = GetGoalFromList(GoalList2, CurrentGoalListIndex2);
		Goal goal3 = GetGoalFromList(GoalList3, CurrentGoalListIndex3);
		
		// A null goal, from an index past the end, counts as not completed.
		if (goal1 != null && goal1.completed)
			return true;
		
		if (goal2 != null && goal2.completed)
			return true;
			
		if (goal3 != null && goal3.completed)
			return true;
		
		return false;
	}
}
