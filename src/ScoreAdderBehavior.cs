/*
 * Animates one pending score award as a label that flies from where a kill was registered to the
 * on-screen score counter, then hands the points to ScoreBehavior when it lands. ScoreBehavior
 * lends instances out through GetFreeScoreAdder, which moves them from free to idle. The game sets
 * the points with AddScore, AddZombieScore or AddZombieCombo and launches the flight with
 * StartFlying. StartPointsFlying places the label and picks the combo-level sprite, and
 * FsmCallStartToFly starts the tween. OnFlyComplete lands it through FsmCallPointsLanded, which
 * credits the points, zeroes them and parks the object off screen as idle. The static multiplier
 * is shared by every instance.
 */
using UnityEngine;
using Norvitia;

public class ScoreAdderBehavior : MonoBehaviour
{
    /// <summary>
    /// free means unassigned and refused by StartFlying; idle means handed out and parked off
    /// screen; flying means a tween is running, so score changes are written to the label at once.
    /// </summary>
    public enum ScoreAdderState
    {
        free,
        idle,
        flying
    }

    /// <summary>
    /// Flight duration bounds in seconds; MaxDistance is the travel distance that maps to
    /// maxFlyTime before clamping.
    /// </summary>
    private const float minFlyTime = 0.7f;
    private const float maxFlyTime = 1.2f;
    private const float MaxDistance = 1200;
    /// <summary>
    /// Highest index into SpriteIds used for the combo-level sprite.
    /// </summary>
    private const int maxScoreLevel = 7;

    private Vector3 scoreDestination = new Vector3(-300, 300, 0);
    [System.NonSerialized]
    public ScoreAdderState state;

    public tk2dTextMesh ScoreLabel;
    public tk2dSprite ScoreLevel;
    public Transform ScoreLevelTransform;

    private int ComboLimit = CurrentGameStats.ComboMinimum;
    public int[] SpriteIds;

    private int score;
    private int kills;
    private Vector3 startPosition;
    private float timeModifier;

    private Transform trans;
    private Tween flyTween;

    /// <summary>
    /// Shared by all instances: 1 means no bonus, otherwise AddZombieScore multiplies kill scores
    /// by its integer part.
    /// </summary>
    static public float multiplier = 1;

    void Start()
    {
        trans = transform;

        // Parks the combo-level sprite far off screen until a combo flight needs it.
        ScoreLevelTransform.localPosition = new Vector3(2000, 2000, ScoreLevelTransform.localPosition.z);

        scoreDestination = Globals.sp.scoreBehavior.transform.position;
        Hide();
        state = ScoreAdderState.free;

        // Index 0 holds ScoreLevel1 and index 7 holds ScoreLevel8, matching the 0 to maxScoreLevel
        // range used in StartPointsFlying.
        SpriteIds = new int[8];
        for (int i = 1; i <= 8; i++)
        {
            SpriteIds[i - 1] = ScoreLevel.GetSpriteIdByName("ScoreLevel" + i);
        }
    }

    static public bool IsBonusMultiplierActive()
    {
        return multiplier != 1;
    }

    /// <summary>
    /// Upgrade level 2 gives a 4x bonus, level 1 gives 3x, and any other level gives 2x.
    /// </summary>
    static public void InitBonusMultiplier()
    {
        if (Globals.sp.savegame.addonManager.GetUpgradeLevelQuickBonusPoints() == 2)
        {
            multiplier = 4;
        }
        else if (Globals.sp.savegame.addonManager.GetUpgradeLevelQuickBonusPoints() == 1)
        {
            multiplier = 3;
        }
        else
        {
            multiplier = 2;
        }
    }

    static public void DeInitBonusMultiplier()
    {
        multiplier = 1;
    }


    /// <summary>
    /// Zeroes points and kills before landing, so nothing is credited, and parks the adder idle;
    /// resetting the multiplier affects every instance.
    /// </summary>
    public void Clear(bool resetMultiplier = true)
    {
        ResetScore();

        if (resetMultiplier)
        {
            multiplier = 1;
        }
    }

    /// <summary>
    /// Tween completion callback: credits and parks the adder, then destroys the finished tween and
    /// drops the reference.
    /// </summary>
    void OnFlyComplete(AbstractTween at)
    {
        FsmCallPointsLanded();
        flyTween.destroy();
        flyTween = null;
    }

    public void ResetScore()
    {
        score = 0;
        kills = 0;
        FsmCallPointsLanded();
    }

    /// <summary>
    /// Refuses adders that were never lent out or were freed by ScoreBehavior.Clear; with no points
    /// pending it lands at once instead of flying.
    /// </summary>
    public void StartFlying(TrainBehavior train, bool isComboMessage, Vector3 source = default(Vector3), float time = 0)
    {
        if (state == ScoreAdderState.free)
        {
            Debug.Log("Error: Score adder has been set free. Call GetFreeScoreAdder() after the call to ScoreBehavior.Clear()");
            return;
        }

        if (isComboMessage)
            return;


        // Read on every flight so the tween targets the counter's current position.
        scoreDestination = Globals.sp.scoreBehavior.transform.position;


        // Setting the score label
        if (isComboMessage && kills >= CurrentGameStats.ComboMinimum)
        {
        }
        else
        {
            if (score == 0)
            {
                // Nothing to show: landing straight away returns the adder to idle and hides it.
                ResetScore();
                return;
            }

            ScoreLabel.text = score.ToString();
            ScoreLabel.Commit();
        }


        // Set the source
        if (Globals.sp.gameMode == Globals.GameMode.Slaughter)
        {
            // Slaughter mode uses its own kill threshold for showing the combo-level sprite.
            ComboLimit = CurrentGameStats.ComboMinimumSlaughter;
        }
        else
        {
            ComboLimit = CurrentGameStats.ComboMinimum;
        }

        Vector3 flyFrom;

        // A non-zero source overrides the train-derived start, so Vector3.zero cannot be passed as
        // an explicit origin.
        if (source != Vector3.zero)
        {
            flyFrom = source;
        }
        else if (isComboMessage)
        {
            flyFrom = new Vector3(0, 0, 0);
        }
        else if (train.type == TrainBehavior.TrainType.horizontal)
        {
            flyFrom = new Vector3(-Globals.sp.currentPlatform.OriginalScreenHalfWidth + 75 + ScoreLabel.GetMeshDimensionsForString(ScoreLabel.text).x / 2, train.GetColliderObject().transform.position.y, 0);       // Source is where the zombie hits the RECT on the left of the screen
        }
        else
        {
            flyFrom = new Vector3(train.GetColliderObject().transform.position.x, Globals.sp.currentPlatform.OriginalScreenHalfHeight - 50, 0);     // Source is where the zombie hits the RECT at the top of the screen
        }

        flyFrom.z = 0;

        if (isComboMessage)
        {
        }
        else
        {
            scoreDestination.z = 0;

            // Without an explicit time, duration scales with distance: 600 units gives
            // 600/1200*1.2 = 0.6 s, raised to the 0.7 s floor; 900 gives 0.9 s; 1500 gives 1.5 s,
            // cut to 1.2 s.
            if (time == 0)
            {
                float distance = Vector3.Distance(flyFrom, scoreDestination);
                timeModifier = distance / MaxDistance;
                timeModifier *= maxFlyTime;
                if (timeModifier < minFlyTime)
                    timeModifier = minFlyTime;
                if (timeModifier > maxFlyTime)
                    timeModifier = maxFlyTime;
            }
            else
            {
                timeModifier = time;
            }
        }



        startPosition = flyFrom;

        StartPointsFlying();
        state = ScoreAdderState.flying;
    }

    public void AddScore(int points)
    {
        // Replaces the pending points rather than adding to them.
        score = points;

        if (state == ScoreAdderState.flying)
        {
            ScoreLabel.text = score.ToString();
            ScoreLabel.Commit();
        }
    }

    public void AddZombieScore(int comboCount)
    {
        // Score grows with the square of the combo: 3 kills give 3*10*3 = 90, and 270 with a 3x
        // bonus; the 1.1 test skips the multiply when no bonus is active.
        int comboScore = ((comboCount) * (ScoreBehavior.STANDARD_KILL_SCORE * comboCount));

        if (multiplier > 1.1f)
            comboScore = comboScore * (int)multiplier;


        score = comboScore;
        kills = comboCount;

        if (state == ScoreAdderState.flying)
        {
            ScoreLabel.text = score.ToString();
            ScoreLabel.Commit();
        }

        Globals.sp.adminBehavior.StatsCombo(comboCount);
    }

    /// <summary>
    /// Only the kill count changes; it decides in StartPointsFlying whether the combo-level sprite
    /// appears.
    /// </summary>
    public void AddZombieCombo(int comboCount)
    {
        kills = comboCount;

        if (state == ScoreAdderState.flying)
        {
            ScoreLabel.text = score.ToString();
            ScoreLabel.Commit();
        }
    }

    private int GetScoreLevelImage(int level)
    {
        return SpriteIds[level];
    }

    private void StartPointsFlying()
    {
        bool extendTime = false;
        // Level counts kills beyond the limit, capped at 7; with a limit of 5, 9 kills give level
        // 4 and sprite ScoreLevel5.
        if (kills >= ComboLimit)
        {
            int level = kills - ComboLimit;
            extendTime = true;

            if (level < 0)
                level = 0;
            else if (level > maxScoreLevel)
                level = maxScoreLevel;

            ScoreLevel.spriteId = GetScoreLevelImage(level);
            ScoreLevel.MakePixelPerfect();

            ScoreLevelTransform.localPosition = new Vector3(0, 30, 0);

            if (level >= 5)
            {
                startPosition += new Vector3(20, 0, 0);
            }
        }

        transform.localPosition = startPosition;

        FsmCallStartToFly(extendTime);
    }

    private void Hide()
    {
        transform.localPosition = new Vector3(2000, 2000, transform.localPosition.z);
    }

    /// <summary>
    /// Credits the pending points to the shared counter, which counts them in gradually, then
    /// returns this adder to idle and hides it and its combo sprite.
    /// </summary>
    public void FsmCallPointsLanded()
    {
        Globals.sp.scoreBehavior.AddPoints(score);

        score = 0;

        state = ScoreAdderState.idle;

        ScoreLevelTransform.localPosition = new Vector3(2000, 2000, ScoreLevelTransform.localPosition.z);

        Hide();
    }

    public void FsmCallStartToFly(bool extendTime)
    {
        // Start delay in seconds, slightly longer when the combo-level sprite is shown.
        float delay = 0.35f;

        if (extendTime)
            delay = 0.42f;

        flyTween = Go.to(trans, timeModifier, new TweenConfig().setDelay(delay).setEaseType(EaseType.QuadInOut).position(scoreDestination).onComplete(OnFlyComplete));
    }
}
