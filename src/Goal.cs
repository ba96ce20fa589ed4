/*
 * Builds one achievement-style goal from a fixed enum of 150 goal IDs and, when asked, reports
 * that goal's progress as a fresh GoalProperty: the current value of one stat read from
 * Globals.sp.savegame.allGameStats (or, for one goal, the achievement database), a numeric target,
 * and a localized description from Globals.sp.GameTextCore. The ID, fixed at construction, is the
 * only input GetGoalProperty uses. It picks a branch and copies one stat, one constant and one
 * text key into the result. Nothing is cached, so every call reflects whatever the save data holds
 * at that moment. FlurryLogCompleted reports the goal's enum name as an analytics event, but only
 * on the GooglePlay platform.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Norvitia;

/// <summary>
/// One goal instance pairs an ID with a completion flag; all per-goal data (stat source, target,
/// text key) lives in the branches of GetGoalProperty rather than in fields, so adding a goal means
/// adding both an enum member and a matching branch.
/// </summary>
public class Goal : System.Object
{
    /// <summary>
    /// Public and mutable. Neither method in this class reads or writes it, and nothing here ties
    /// it to the CurrentValue/Requirement pair that GetGoalProperty returns, so it starts false
    /// (the C# default for a bool field) and changes only when outside code assigns it.
    /// </summary>
    public bool completed;
    /// <summary>
    /// The sole selector for GetGoalProperty and the string logged by FlurryLogCompleted; it is
    /// public, so reassigning it after construction changes which stat, target and text every later
    /// call reports.
    /// </summary>
    public GOAL_ID ID;

    /// <summary>
    /// Members carry no explicit values, so C# numbers them in declaration order from 0: ZKA_01 is
    /// 0, ZKA_30 is 29, ZKAWP_01 is 30, SPA_01 is 50, ZKW_01 is 80, BIS_01 is 145 and BSM_01 is
    /// 149. Inserting, removing or reordering a member shifts the number of every later member,
    /// which changes what any stored integer maps back to. Renaming a member changes the text
    /// FlurryLogCompleted sends, since that uses ToString.
    /// </summary>
    public enum GOAL_ID
    {
        /// <summary>
        /// Thirty tiers, values 0 through 29, all backed by arcadeModeZombiesKilledInOneRound; the
        /// two-digit suffix only orders the tiers, and the actual target for each comes from its
        /// branch in GetGoalProperty.
        /// </summary>
        ZKA_01,
        ZKA_02,
        ZKA_03,
        ZKA_04,
        ZKA_05,
        ZKA_06,
        ZKA_07,
        ZKA_08,
        ZKA_09,
        ZKA_10,
        ZKA_11,
        ZKA_12,
        ZKA_13,
        ZKA_14,
        ZKA_15,
        ZKA_16,
        ZKA_17,
        ZKA_18,
        ZKA_19,
        ZKA_20,
        ZKA_21,
        ZKA_22,
        ZKA_23,
        ZKA_24,
        ZKA_25,
        ZKA_26,
        ZKA_27,
        ZKA_28,
        ZKA_29,
        ZKA_30,
        /// <summary>
        /// Twenty tiers, values 30 through 49, backed by
        /// arcadeModeZombiesKilledInOneRoundNoPowerups rather than the plain arcade kill stat used
        /// by the ZKA group above.
        /// </summary>
        ZKAWP_01,
        ZKAWP_02,
        ZKAWP_03,
        ZKAWP_04,
        ZKAWP_05,
        ZKAWP_06,
        ZKAWP_07,
        ZKAWP_08,
        ZKAWP_09,
        ZKAWP_10,
        ZKAWP_11,
        ZKAWP_12,
        ZKAWP_13,
        ZKAWP_14,
        ZKAWP_15,
        ZKAWP_16,
        ZKAWP_17,
        ZKAWP_18,
        ZKAWP_19,
        ZKAWP_20,
        /// <summary>
        /// Thirty tiers, values 50 through 79, backed by arcadeModeScoreInOneGame; their targets
        /// run from 25000 up to 1500000.
        /// </summary>
        SPA_01,
        SPA_02,
        SPA_03,
        SPA_04,
        SPA_05,
        SPA_06,
        SPA_07,
        SPA_08,
        SPA_09,
        SPA_10,
        SPA_11,
        SPA_12,
        SPA_13,
        SPA_14,
        SPA_15,
        SPA_16,
        SPA_17,
        SPA_18,
        SPA_19,
        SPA_20,
        SPA_21,
        SPA_22,
        SPA_23,
        SPA_24,
        SPA_25,
        SPA_26,
        SPA_27,
        SPA_28,
        SPA_29,
        SPA_30,
        /// <summary>
        /// Five tiers, values 80 through 84, backed by waveModeZombiesKilledInOneRound.
        /// </summary>
        ZKW_01,
        ZKW_02,
        ZKW_03,
        ZKW_04,
        ZKW_05,
        /// <summary>
        /// Declared before the RRW group (values 85 through 89), while GetGoalProperty tests RRW
        /// before SPW; the mismatch has no effect because every branch there is an independent
        /// equality test.
        /// </summary>
        SPW_01,
        SPW_02,
        SPW_03,
        SPW_04,
        SPW_05,
        /// <summary>
        /// Five tiers, values 90 through 94, backed by waveModeHighestRound, so their targets are
        /// round numbers (2 to 9) rather than kill or score counts.
        /// </summary>
        RRW_01,
        RRW_02,
        RRW_03,
        RRW_04,
        RRW_05,
        /// <summary>
        /// Ten tiers, values 95 through 104, all backed by numTrainCrashes.
        /// </summary>
        CRT_01,
        CRT_02,
        CRT_03,
        CRT_04,
        CRT_05,
        CRT_06,
        CRT_07,
        CRT_08,
        CRT_09,
        CRT_10,
        /// <summary>
        /// ZKS (values 105 through 109) is declared before SST (110 through 114), the reverse of
        /// the order in GetGoalProperty; as with SPW and RRW, order there does not matter.
        /// </summary>
        ZKS_01,
        ZKS_02,
        ZKS_03,
        ZKS_04,
        ZKS_05,
        SST_01,
        SST_02,
        SST_03,
        SST_04,
        SST_05,
        SPS_01,
        SPS_02,
        SPS_03,
        SPS_04,
        SPS_05,
        /// <summary>
        /// Ten tiers, values 120 through 129, backed by numBonusItemsUsed; the description key for
        /// this group names powerups, not bonus items.
        /// </summary>
        UPU_01,
        UPU_02,
        UPU_03,
        UPU_04,
        UPU_05,
        UPU_06,
        UPU_07,
        UPU_08,
        UPU_09,
        UPU_10,
        BUZ_01,
        BUZ_02,
        BUZ_03,
        BUZ_04,
        BUZ_05,
        KSZ_01,
        KSZ_02,
        KSZ_03,
        KSZ_04,
        KSZ_05,
        KFZ_01,
        KFZ_02,
        KFZ_03,
        KFZ_04,
        KFZ_05,
        /// <summary>
        /// Unlike the tiered groups, the three BIS members each read a different boolean flag, so
        /// the suffix here picks the flag and every target is 1.
        /// </summary>
        BIS_01,
        BIS_02,
        BIS_03,
        /// <summary>
        /// CCM_01 (148) and BSM_01 (149) are single goals; new members appended after BSM_01 would
        /// leave every existing numeric value unchanged.
        /// </summary>
        CCM_01,
        BSM_01,
    }

    /// <summary>
    /// Stores the ID and nothing else. The argument is not validated, so an integer cast to GOAL_ID
    /// outside 0 through 149 is accepted here and only shows up later, when GetGoalProperty matches
    /// no branch.
    /// </summary>
    public Goal(GOAL_ID theID)
    {
        ID = theID;
    }

    /// <summary>
    /// Returns a new GoalProperty describing this goal's progress. It does not compare CurrentValue
    /// with Requirement and does not touch completed. Within each tiered group the requirements
    /// rise strictly (ZKA: 100, 200 … 12000), so a stat value at or above one tier's requirement is
    /// also at or above every earlier tier's in the same group.
    /// </summary>
    public GoalProperty GetGoalProperty()
    {
        // A new object is allocated on every call. If ID matches no branch below, this instance is
        // returned with whatever the GoalProperty constructor leaves in CurrentValue, Requirement
        // and Description.
        GoalProperty goalProperty = new GoalProperty();

        
        // The branches are separate if statements, not else-if or a switch. Every call therefore
        // evaluates all 150 comparisons even after a match. Because ID holds a single value and
        // each member has exactly one branch, at most one branch assigns, and their order cannot
        // change the result.
        if (ID == GOAL_ID.ZKA_01)
        {
            // Read live from the save data at call time; if allGameStats changes between two
            // calls, the two returned objects differ even though the goal and its ID are the same.
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            // Example: with 450 stored in arcadeModeZombiesKilledInOneRound, ZKA_01 returns 450
            // against 100, and ZKA_05 returns the same 450 against 600. The stat is shared, and
            // only this constant separates the tiers.
            goalProperty.Requirement   = 100;
            // All thirty ZKA tiers request the same text key, so the description is identical
            // across the group; any tier-specific wording would have to be built from Requirement
            // by the caller.
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 200;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 300;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 400;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            // The ZKA steps are uneven: 100 to 400 by 100, then 600 and 800, then 900 to 1600 by
            // 100, 1800 to 2600 by 200, then 3000, 3500 to 5000 by 500, 6000 to 10000 by 1000, and
            // finally 12000. There is no 500 tier.
            goalProperty.Requirement   = 600;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_06)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 800;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_07)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 900;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_08)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 1000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_09)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 1100;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_10)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 1200;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }


        if (ID == GOAL_ID.ZKA_11)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 1300;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_12)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 1400;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_13)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 1500;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_14)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 1600;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_15)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 1800;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_16)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 2000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_17)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 2200;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_18)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 2400;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_19)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 2600;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_20)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 3000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_21)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 3500;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_22)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 4000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_23)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 4500;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_24)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 5000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_25)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 6000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_26)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 7000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_27)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 8000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_28)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 9000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_29)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 10000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }

        if (ID == GOAL_ID.ZKA_30)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 12000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE");
        }


        // The no-powerup group keeps the ZKA pattern of one shared stat and one shared text key
        // per group, but reads arcadeModeZombiesKilledInOneRoundNoPowerups, so progress here is
        // independent of the ZKA tiers even though the targets up to 1600 overlap.
        if (ID == GOAL_ID.ZKAWP_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            // Targets run 100 to 1600 in steps of 100 (ZKAWP_01 through ZKAWP_16); unlike ZKA,
            // this group includes a 500 tier.
            goalProperty.Requirement   = 100;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 200;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 300;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 400;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 500;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_06)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 600;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_07)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 700;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_08)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 800;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_09)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 900;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_10)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 1000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_11)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 1100;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_12)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 1200;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_13)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 1300;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_14)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 1400;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_15)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 1500;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_16)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 1600;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_17)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            // From here the steps widen: 1800, 2000, 2500 and 3000 for ZKAWP_17 through ZKAWP_20.
            goalProperty.Requirement   = 1800;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_18)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 2000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_19)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 2500;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }

        if (ID == GOAL_ID.ZKAWP_20)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups;
            goalProperty.Requirement   = 3000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS ARCADE NO POWERUP");
        }


        // The score group reads arcadeModeScoreInOneGame; SPA_01 through SPA_16 step by 25000 from
        // 25000 to 400000. For example, a stored score of 180000 meets SPA_07 (175000) but not
        // SPA_08 (200000).
        if (ID == GOAL_ID.SPA_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            // The largest constant in the method, 1500000 for SPA_30, is well within the range of
            // a 32-bit int, so these literals need no wider type.
            goalProperty.Requirement   = 25000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 50000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 75000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 100000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 125000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_06)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 150000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_07)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 175000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_08)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 200000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_09)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 225000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_10)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 250000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_11)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 275000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_12)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 300000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_13)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 325000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_14)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 350000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_15)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 375000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_16)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 400000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        // The step doubles here: SPA_17 through SPA_22 go from 450000 to 700000 in steps of 50000.
        if (ID == GOAL_ID.SPA_17)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 450000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_18)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 500000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_19)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 550000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_20)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 600000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_21)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 650000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_22)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 700000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        // The step widens again: 800000 and 900000, then SPA_25 through SPA_30 go from 1000000 to
        // 1500000 in steps of 100000.
        if (ID == GOAL_ID.SPA_23)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 800000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_24)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 900000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_25)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 1000000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_26)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 1100000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_27)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 1200000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_28)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 1300000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_29)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 1400000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }

        if (ID == GOAL_ID.SPA_30)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;
            goalProperty.Requirement   = 1500000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE ARCADE");
        }


        // Wave-mode kills use their own stat and text key; the five targets (100, 300, 500, 800,
        // 1200) are uneven, so a stored 600 meets ZKW_03 but not ZKW_04.
        if (ID == GOAL_ID.ZKW_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 100;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS WAVE");
        }

        if (ID == GOAL_ID.ZKW_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 300;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS WAVE");
        }

        if (ID == GOAL_ID.ZKW_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 500;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS WAVE");
        }

        if (ID == GOAL_ID.ZKW_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 800;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS WAVE");
        }

        if (ID == GOAL_ID.ZKW_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 1200;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS WAVE");
        }


        // waveModeHighestRound is compared with round numbers 2, 3, 5, 7 and 9 rather than counts.
        // With a stored 6, RRW_03 (5) is met and RRW_04 (7) is not.
        if (ID == GOAL_ID.RRW_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeHighestRound;
            goalProperty.Requirement   = 2;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL REACHED ROUND");
        }

        if (ID == GOAL_ID.RRW_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeHighestRound;
            goalProperty.Requirement   = 3;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL REACHED ROUND");
        }

        if (ID == GOAL_ID.RRW_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeHighestRound;
            goalProperty.Requirement   = 5;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL REACHED ROUND");
        }

        if (ID == GOAL_ID.RRW_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeHighestRound;
            goalProperty.Requirement   = 7;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL REACHED ROUND");
        }

        if (ID == GOAL_ID.RRW_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeHighestRound;
            goalProperty.Requirement   = 9;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL REACHED ROUND");
        }


        // Wave-mode score tiers jump from 50000 to 150000 and then rise by 100000; they share no
        // stat with the arcade SPA group, although both start at 25000.
        if (ID == GOAL_ID.SPW_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeScoreInOneGame;
            goalProperty.Requirement   = 25000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE WAVE");
        }

        if (ID == GOAL_ID.SPW_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeScoreInOneGame;
            goalProperty.Requirement   = 50000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE WAVE");
        }

        if (ID == GOAL_ID.SPW_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeScoreInOneGame;
            goalProperty.Requirement   = 150000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE WAVE");
        }

        if (ID == GOAL_ID.SPW_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeScoreInOneGame;
            goalProperty.Requirement   = 250000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE WAVE");
        }

        if (ID == GOAL_ID.SPW_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.waveModeScoreInOneGame;
            goalProperty.Requirement   = 350000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE WAVE");
        }


        // Train-crash tiers read numTrainCrashes, and targets go 10 to 50 by 10, then 70 and 80;
        // there is no 60 tier, so a stored 65 meets CRT_05 (50) but not CRT_06 (70).
        if (ID == GOAL_ID.CRT_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 10;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }

        if (ID == GOAL_ID.CRT_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 20;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }

        if (ID == GOAL_ID.CRT_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 30;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }

        if (ID == GOAL_ID.CRT_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 40;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }

        if (ID == GOAL_ID.CRT_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 50;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }

        if (ID == GOAL_ID.CRT_06)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 70;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }

        if (ID == GOAL_ID.CRT_07)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 80;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }
        
        // The last three crash tiers widen to 100, 120 and 150.
        if (ID == GOAL_ID.CRT_08)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 100;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }

        if (ID == GOAL_ID.CRT_09)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 120;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }

        if (ID == GOAL_ID.CRT_10)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numTrainCrashes;
            goalProperty.Requirement   = 150;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL CRASH TRAINS");
        }


        // slaughterModeLongestCombo is compared with 10, 12, 14, 16 and 20, with the text key that
        // mentions a single train; the jump from 16 to 20 breaks the step of 2 used by the earlier
        // tiers.
        if (ID == GOAL_ID.SST_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeLongestCombo;
            goalProperty.Requirement   = 10;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER SINGLE TRAIN");
        }

        if (ID == GOAL_ID.SST_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeLongestCombo;
            goalProperty.Requirement   = 12;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER SINGLE TRAIN");
        }

        if (ID == GOAL_ID.SST_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeLongestCombo;
            goalProperty.Requirement   = 14;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER SINGLE TRAIN");
        }

        if (ID == GOAL_ID.SST_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeLongestCombo;
            goalProperty.Requirement   = 16;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER SINGLE TRAIN");
        }

        if (ID == GOAL_ID.SST_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeLongestCombo;
            goalProperty.Requirement   = 20;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER SINGLE TRAIN");
        }


        // Slaughter-mode kills use a separate stat from the combo tiers above: targets 50, then
        // 100 to 400 by 100.
        if (ID == GOAL_ID.ZKS_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 50;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER");
        }

        if (ID == GOAL_ID.ZKS_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 100;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER");
        }

        if (ID == GOAL_ID.ZKS_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 200;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER");
        }

        if (ID == GOAL_ID.ZKS_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 300;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER");
        }

        if (ID == GOAL_ID.ZKS_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound;
            goalProperty.Requirement   = 400;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILLS SLAUGHTER");
        }


        // Slaughter-mode score targets are 10000, 20000, 25000, 35000 and 40000, much lower than
        // the arcade and wave score groups, and they read slaughterModeScoreInOneGame.
        if (ID == GOAL_ID.SPS_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame;
            goalProperty.Requirement   = 10000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE SLAUGHTER");
        }

        if (ID == GOAL_ID.SPS_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame;
            goalProperty.Requirement   = 20000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE SLAUGHTER");
        }

        if (ID == GOAL_ID.SPS_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame;
            goalProperty.Requirement   = 25000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE SLAUGHTER");
        }

        if (ID == GOAL_ID.SPS_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame;
            goalProperty.Requirement   = 35000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE SLAUGHTER");
        }

        if (ID == GOAL_ID.SPS_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame;
            goalProperty.Requirement   = 40000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SCORE SLAUGHTER");
        }




        // The powerup tiers read numBonusItemsUsed; targets go 10 to 50 by 10, then 80, 100, 150,
        // 220 and 300. For example, a stored 90 meets UPU_06 (80) and no tier after it.
        if (ID == GOAL_ID.UPU_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 10;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

        if (ID == GOAL_ID.UPU_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 20;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

        if (ID == GOAL_ID.UPU_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 30;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

        if (ID == GOAL_ID.UPU_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 40;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

        if (ID == GOAL_ID.UPU_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 50;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

        if (ID == GOAL_ID.UPU_06)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 80;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

        if (ID == GOAL_ID.UPU_07)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 100;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

        if (ID == GOAL_ID.UPU_08)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 150;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

        if (ID == GOAL_ID.UPU_09)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 220;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

        if (ID == GOAL_ID.UPU_10)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numBonusItemsUsed;
            goalProperty.Requirement   = 300;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL USE POWERUPS");
        }

         
        // Burn kills read numZombiesKilledByBurning. Targets double from 1000 to 8000, and the
        // last is 12000 rather than 16000.
        if (ID == GOAL_ID.BUZ_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numZombiesKilledByBurning;
            goalProperty.Requirement   = 1000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL BURN");
        }

        if (ID == GOAL_ID.BUZ_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numZombiesKilledByBurning;
            goalProperty.Requirement   = 2000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL BURN");
        }

        if (ID == GOAL_ID.BUZ_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numZombiesKilledByBurning;
            goalProperty.Requirement   = 4000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL BURN");
        }

        if (ID == GOAL_ID.BUZ_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numZombiesKilledByBurning;
            goalProperty.Requirement   = 8000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL BURN");
        }

        if (ID == GOAL_ID.BUZ_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numZombiesKilledByBurning;
            goalProperty.Requirement   = 12000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL BURN");
        }


        // Shield-zombie kills: 100, then 500 to 2000 by 500, all against numShieldZombiesKilled.
        if (ID == GOAL_ID.KSZ_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numShieldZombiesKilled;
            goalProperty.Requirement   = 100;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SHIELD");
        }

        if (ID == GOAL_ID.KSZ_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numShieldZombiesKilled;
            goalProperty.Requirement   = 500;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SHIELD");
        }

        if (ID == GOAL_ID.KSZ_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numShieldZombiesKilled;
            goalProperty.Requirement   = 1000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SHIELD");
        }

        if (ID == GOAL_ID.KSZ_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numShieldZombiesKilled;
            goalProperty.Requirement   = 1500;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SHIELD");
        }

        if (ID == GOAL_ID.KSZ_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numShieldZombiesKilled;
            goalProperty.Requirement   = 2000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL SHIELD");
        }


        // numFatsosKilled against 250, 600, 1200, 1600 and 2000.
        if (ID == GOAL_ID.KFZ_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numFatsosKilled;
            goalProperty.Requirement   = 250;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL FATSO");
        }

        if (ID == GOAL_ID.KFZ_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numFatsosKilled;
            goalProperty.Requirement   = 600;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL FATSO");
        }

        if (ID == GOAL_ID.KFZ_03)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numFatsosKilled;
            goalProperty.Requirement   = 1200;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL FATSO");
        }

        if (ID == GOAL_ID.KFZ_04)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numFatsosKilled;
            goalProperty.Requirement   = 1600;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL FATSO");
        }

        if (ID == GOAL_ID.KFZ_05)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.numFatsosKilled;
            goalProperty.Requirement   = 2000;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL FATSO");
        }


        // A boolean flag is turned into 1 or 0 so that it fits the same value-against-target shape
        // as the counters; with Requirement 1, the pair reads 1/1 once the flag is true and 0/1
        // before.
        if (ID == GOAL_ID.BIS_01)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.hasBoughtStartupPowerup ? 1 : 0;
            goalProperty.Requirement    = 1;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL BUY STARTUP");
        }

        // Same 1-or-0 pattern as BIS_01, but from hasBoughtZombieBomb, and with its own text key;
        // each BIS goal tracks exactly one flag.
        if (ID == GOAL_ID.BIS_02)
        {
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.hasBoughtZombieBomb ? 1 : 0;
            goalProperty.Requirement    = 1;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL BUY BOMB");
        }

        if (ID == GOAL_ID.BIS_03)
        {
            // Third flag, hasBoughtFastertrains, with the same 0-or-1 value against a target of 1.
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.hasBoughtFastertrains ? 1 : 0;
            goalProperty.Requirement    = 1;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL BUY FASTER");
        }


        if (ID == GOAL_ID.CCM_01)
        {
            // Unlike the BIS branches, crossingModeHasBeaten is assigned with no conditional
            // conversion, so its type must already be assignable to CurrentValue; a value above 1
            // would be reported as is against the target of 1.
            goalProperty.CurrentValue  = Globals.sp.savegame.allGameStats.crossingModeHasBeaten;
            goalProperty.Requirement    = 1;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL BEAT CROSSING");
        }

        if (ID == GOAL_ID.BSM_01)
        {
            // This is the one branch that does not read allGameStats. It looks up an achievement
            // by the name field of ACH_SLAUGHTER_KILLALL in the achievement manager's database and
            // maps its obtained flag to 1 or 0. The result depends on that database's state when
            // the call is made.
            goalProperty.CurrentValue  = Globals.sp.achievementManager.db.GetAchievement(Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLALL.name).obtained ? 1 : 0;
            goalProperty.Requirement    = 1;
            goalProperty.Description      = Globals.sp.GameTextCore.GetText("GOAL KILL ALL SLAUGHTER ZOMBIES");
        }

        // Exactly one filled-in GoalProperty leaves here for any ID from 0 to 149; callers get a
        // new object each time, so changing the returned values does not affect later calls.
        return goalProperty;
    }

    /// <summary>
    /// Sends a "Completed Goals" analytics event tagged with this goal's ID. The method has no
    /// guard against repeats, so every call sends another event, and whether a goal is logged once
    /// depends entirely on its callers.
    /// </summary>
    public void FlurryLogCompleted()
    {
        // A new dictionary is built on every call, so the single Add below can never hit a
        // duplicate key; it is built even on platforms where nothing is sent.
        Dictionary<string,string> dict = new Dictionary<string, string>();
        // ToString on an enum with a defined value gives the member name, for example "SPA_12". An
        // out-of-range ID would give its number as text instead.
        dict.Add("Goal", ID.ToString());
        // On any platform type other than GooglePlay, the method returns without logging, and the
        // dictionary is simply dropped.
        if ( NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay)
        {
            // The event name is the same for every goal; the ID carried in the "Goal" entry is the
            // only thing that tells one completion from another in the logged data.
            FlurryAndroid.logEvent("Completed Goals", dict);
        }
    }
}
