/*
 * Keeps a running score or kill count shown in a text mesh and feeds landed points into the score
 * gradually. It also owns a fixed pool of ScoreAdderBehavior fly-in labels. Awake builds the pool,
 * GetFreeScoreAdder lends adders out and Clear frees them all. Landed adders call AddPoints, which
 * grows a pending total and sets a per-tick step. Update moves that pending total into the score
 * every second frame and mirrors it into the save game's per-game and all-time stats. AddUpAborted
 * moves whatever is left in one go.
 */
using UnityEngine;
using Norvitia;

public class ScoreBehavior : MonoBehaviour
{
    public const int STANDARD_KILL_SCORE = 10;
    /// <summary>
    /// Update transfers points only on frames whose count is divisible by this.
    /// </summary>
    private const int FrameToCount = 2;
    private int score;
    /// <summary>
    /// Points that have landed but are not yet counted into score.
    /// </summary>
    private int scoreAdder;
    private int numKills;
    private ScoreAdderBehavior[] scoreAdderBehaviors;
    private int MaxNumScoreAdders = 6;
    /// <summary>
    /// Points moved per Update tick; recomputed by every AddPoints call.
    /// </summary>
    private int ScoreAdderAmountDefault = 1000;
    public tk2dTextMesh spriteText;
    public Transform TransformScoreAdders;

    public void Clear()
    {
        score = scoreAdder = numKills = 0;

        // After Clear, the instance named Kills has a pool size of zero, so this loop and
        // GetFreeScoreAdder skip every adder and GetFreeScoreAdder on it returns null.
        if (name == "Kills")
            MaxNumScoreAdders = 0;

        for (int i = 0; i < MaxNumScoreAdders; i++)
        {
            if (scoreAdderBehaviors != null)
                scoreAdderBehaviors[i].state = ScoreAdderBehavior.ScoreAdderState.free;
        }

        spriteText.text = "0";
        spriteText.Commit();
    }

    public void Awake()
    {
        score = 0;
        scoreAdder = 0;

        // Each adder is parented under TransformScoreAdders at zero local position and unit scale,
        // and starts free.
        scoreAdderBehaviors = new ScoreAdderBehavior[MaxNumScoreAdders];
        for (int i = 0; i < MaxNumScoreAdders; i++)
        {
            GameObject go = (GameObject)Instantiate(Globals.sp.adminBehavior.scoreAdderPrefab);
            scoreAdderBehaviors[i] = go.GetComponent<ScoreAdderBehavior>();
            scoreAdderBehaviors[i].state = ScoreAdderBehavior.ScoreAdderState.free;
            scoreAdderBehaviors[i].transform.parent = TransformScoreAdders;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
    }

    public void UpdateKillCount()
    {
        numKills = Globals.sp.savegame.currentGameStats.numZombiesKilled;

        spriteText.text = numKills.ToString();
        spriteText.Commit();
    }

    public void ShowPoints()
    {
        spriteText.transform.localPosition = new Vector3(spriteText.transform.localPosition.x, NorvitiaPlatform.ScorePositionHiddenY, spriteText.transform.localPosition.z);

        Go.to(spriteText.transform, 0.7f, new TweenConfig().localPosition(new Vector3(spriteText.transform.localPosition.x, NorvitiaPlatform.ScorePositionShowY, spriteText.transform.localPosition.z)).setEaseType(EaseType.QuadOut).setDelay(0.2f));
    }

    public void HidePoints()
    {
        spriteText.transform.localPositionTo(0.7f, new Vector3(spriteText.transform.localPosition.x, NorvitiaPlatform.ScorePositionHiddenY, spriteText.transform.localPosition.z)).easeType = EaseType.QuadIn;
    }

    public void CountZombie()
    {
        // Kills after the game has finished are not counted.
        if (Globals.sp.currentGameMode.isFinished)
            return;

        numKills ++;

        spriteText.text = numKills.ToString();
        spriteText.Commit();
    }

    /// <summary>
    /// Hands out the first free adder, marking it idle so it cannot be lent twice; with none free
    /// it asserts and returns null.
    /// </summary>
    public ScoreAdderBehavior GetFreeScoreAdder()
    {
        for (int i = 0; i < MaxNumScoreAdders; i++)
        {
            if (scoreAdderBehaviors != null && scoreAdderBehaviors[i].state == ScoreAdderBehavior.ScoreAdderState.free)
            {
                scoreAdderBehaviors[i].state = ScoreAdderBehavior.ScoreAdderState.idle;
                return scoreAdderBehaviors[i];
            }
        }

        kTools.sp.Assert("ScoreBehavior.GetFreeScoreAdder() - Error: not enough score adders!");
        return null;
    }

    private void ResetScore()
    {
        score = 0;
        scoreAdder = 0;
        numKills = 0;

        for (int i = 0; i < MaxNumScoreAdders; i++)
        {
            if (scoreAdderBehaviors[i].state == ScoreAdderBehavior.ScoreAdderState.free)
            {
                scoreAdderBehaviors[i].state = ScoreAdderBehavior.ScoreAdderState.free;
            }
        }
    }

    private void Update()
    {
        // The step is capped by what remains, so the pending total lands exactly on zero; a step
        // of 32 with 20 pending moves 20.
        if (scoreAdder > 0 && Time.frameCount % FrameToCount == 0)
        {
            int pointsToAdd = ScoreAdderAmountDefault;

            if (pointsToAdd < 1)
                pointsToAdd = 1;
            else if (pointsToAdd > scoreAdder)
                pointsToAdd = scoreAdder;

            score += pointsToAdd;
            // Every transferred point also goes into the all-time total, and in Normal mode into
            // the arcade total behind the per-kill average (integer division, skipped while no
            // kills are recorded).
            Globals.sp.savegame.allGameStats.score += pointsToAdd;
            if (Globals.sp.gameMode == Globals.GameMode.Normal)
                Globals.sp.savegame.allGameStats.arcadeModeScoreInTotal += pointsToAdd;
            scoreAdder -= pointsToAdd;

            if (Globals.sp.gameMode == Globals.GameMode.Normal)
            {
                int zombiesKilled = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInTotal;
                if (zombiesKilled != 0)
                {
                    Globals.sp.savegame.allGameStats.arcadeModeAverageScorePerZombieKilled = Globals.sp.savegame.allGameStats.arcadeModeScoreInTotal / zombiesKilled;
                }
            }

            Globals.sp.savegame.currentGameStats.score = score;
            spriteText.text = score.ToString();
            spriteText.Commit();

            // A best score for the current mode is tracked in every mode except Crossing.
            if (score > Globals.sp.savegame.allGameStats.scoreInCurrentMode && Globals.sp.gameMode != Globals.GameMode.Crossing)
            {
                Globals.sp.savegame.allGameStats.scoreInCurrentMode = score;
                Globals.sp.adminBehavior.newRecordScore = true;
            }
        }
    }

    public void AddUpAborted()
    {
        // Flushes the whole pending total at once, with the same stat and record bookkeeping as
        // Update.
        score += scoreAdder;
        Globals.sp.savegame.allGameStats.score += scoreAdder;
        if (Globals.sp.gameMode == Globals.GameMode.Normal)
            Globals.sp.savegame.allGameStats.arcadeModeScoreInTotal += scoreAdder;

        scoreAdder = 0;
        Globals.sp.savegame.currentGameStats.score = score;
        if (score > Globals.sp.savegame.allGameStats.scoreInCurrentMode && Globals.sp.gameMode != Globals.GameMode.Crossing)
        {
            Globals.sp.savegame.allGameStats.scoreInCurrentMode = score;
            Globals.sp.adminBehavior.newRecordScore = true;
        }

        if (Globals.sp.gameMode == Globals.GameMode.Normal)
        {
            int zombiesKilled = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInTotal;
            if (zombiesKilled != 0)
            {
                Globals.sp.savegame.allGameStats.arcadeModeAverageScorePerZombieKilled = Globals.sp.savegame.allGameStats.arcadeModeScoreInTotal / zombiesKilled;
            }
        }
    }

    public void AddPoints(int points, bool extendedTime = false)
    {
        // The step is twice pending*deltaTime, which drains the total in about a second: 1000
        // pending at deltaTime 0.0167 gives (int)16.7 = 16, doubled to 32, so about 32 ticks on
        // every second frame. extendedTime divides by 3 and stretches this roughly threefold.
        scoreAdder += points;

        if (extendedTime)
        {   
            ScoreAdderAmountDefault = (int)(scoreAdder * (Time.deltaTime / 3));
        }
        else
        {
            ScoreAdderAmountDefault = (int)(scoreAdder * Time.deltaTime);
        }

        ScoreAdderAmountDefault *= 2;

        // Keeps at least one point per tick when the total or deltaTime is tiny.
        if (ScoreAdderAmountDefault < 1)
            ScoreAdderAmountDefault = 1;
    }

    private int GetScore(int comboCount)
    {
        return comboCount * CurrentGameStats.ComboBonusPerKill;
    }
}
