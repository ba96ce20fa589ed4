/*
 * Drives the in-game HUD: it slides the pause button in and out with tweens, pops up a "N KILLS!"
 * label at every 250 zombie kills, and handles the pause, retry and menu buttons. InitForGameplay
 * resets the milestone counter, or starts it at a selected kill boost's count, so that milestones
 * the boost already covers are not announced. LateInitForGameplay borrows a score adder for the
 * milestone bonus. Unpausing is deferred: ButtonClickPause sets a frame countdown, and Update
 * counts it down before calling UnPauseGame. Update also ticks the timers and, three seconds after
 * a milestone, shrinks its label and brings back the normal kills label.
 */
using Norvitia;
using UnityEngine;

public class IngameButtonsBehavior : NorvitiaMonoBehaviour
{
    private GameObject buttonPause;
    private kTimer timerGameOverMusic;
    /// <summary>
    /// Frames left before unpausing, where 0 means no unpause is pending. Update unpauses when the
    /// count reaches 1, so a start of 8 unpauses after 7 Updates and a start of 4 after 3.
    /// </summary>
    private int unpauseDelayCounter;

    public tk2dTextMesh labelKillsMilestone;
    public tk2dTextMesh labelKills;
    /// <summary>
    /// Highest kill milestone already handled. Milestones at or below it are skipped.
    /// </summary>
    int lastKillMilestone;
    private kTimer timerKillsMilestone;

    /// <summary>
    /// Borrowed once and kept across games. While it is null, the milestone bonus goes straight to
    /// AddPoints.
    /// </summary>
    ScoreAdderBehavior killsBonusScoreAdder;
    public Transform KillsMilestonePosition;

    void Start()
    {
        buttonPause = Globals.sp.menuAdminBehavior.ButtonGamePause;
        // The button starts parked at the hidden position and only slides in when ShowPauseButton
        // runs.
        buttonPause.transform.localPosition = Globals.sp.currentPlatform.pauseButtonPositionHidden;

        timerGameOverMusic = new kTimer();
        // Scale zero keeps the milestone label invisible until a milestone tweens it up.
        labelKillsMilestone.transform.localScale = Globals.ZeroVector3;

        timerKillsMilestone = new kTimer();

        labelKillsMilestone.color = Color.yellow;

        if (KillsMilestonePosition == null)
        {
            Debug.Log("Error: KillsMilestonePosition is null!");
        }
    }

    public void InitForMainMenu()
    {
        unpauseDelayCounter = 0;

        HidePauseButton();
    }

    public void HidePauseButton()
    {
        Go.to(buttonPause.transform, 0.7f, new TweenConfig().localPosition(Globals.sp.currentPlatform.pauseButtonPositionHidden).setEaseType(EaseType.SineIn));
    }

    public void ShowPauseButton()
    {
        Go.to(buttonPause.transform, 0.7f, new TweenConfig().localPosition(Globals.sp.currentPlatform.pauseButtonPositionShown).setEaseType(EaseType.SineOut));
    }

    public void InitForGameplay()
    {
        unpauseDelayCounter = 0;

        lastKillMilestone = 0;

        ShowPauseButton();

        // KillBoost2 is tested first, so if both boosts are selected, KillBoost2's count wins.
        if (Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.KillBoost2))
        {
            lastKillMilestone = AddonManager.KillBoost2Count;
        }
        else if (Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.KillBoost1))
        {
            lastKillMilestone = AddonManager.KillBoost1Count;
        }
    }

    public void LateInitForGameplay()
    {
        // The adder is requested only while none is held, so repeated calls keep the same one.
        if (killsBonusScoreAdder == null)
        {
            killsBonusScoreAdder = Globals.sp.scoreBehavior.GetFreeScoreAdder();
            if (killsBonusScoreAdder == null)
            {
                Debug.Log("Not enough free score adders");
            }
        }
    }

    public void CheckZombieKillMilestone()
    {

        // Visits every multiple of 250 up to the kill count. With 520 kills it visits 250 and 500;
        // if lastKillMilestone is 250, only 500 is announced. If several milestones are crossed at
        // once, each one fires and the label keeps the last text.
        for (int i = 250; Globals.sp.savegame.currentGameStats.numZombiesKilled >= i; i += 250)
        {
            if (lastKillMilestone < i)
            {
                lastKillMilestone = i;

                // The normal kills label is hidden while the milestone shows, and Update restores
                // it.
                labelKills.transform.localScale = Vector3.zero;

                labelKillsMilestone.transform.localScale = Vector3.zero;
                labelKillsMilestone.text = i + " KILLS!";
                labelKillsMilestone.Commit();

                timerKillsMilestone.Start(3f);

                Go.to(labelKillsMilestone.transform, 1f, new TweenConfig().scale(Vector3.one * 1.5f).setEaseType(EaseType.BounceOut));

                // No milestone sound plays at exactly 1000 kills.
                if (i != 1000)
                {
                    Globals.sp.audioManager.PlayKillsMilestone();
                }

                // The bonus applies only with the kills bonus addon active and outside Slaughter
                // and Crossing modes.
                if (AddonManager.KillsBonus25Active && Globals.sp.gameMode != Globals.GameMode.Slaughter && Globals.sp.gameMode != Globals.GameMode.Crossing)
                {
                    int amount = AddonManager.KillsBonus250Sum;

                    if (killsBonusScoreAdder != null)
                    {
                        killsBonusScoreAdder.Clear(false);

                        // The shared static multiplier is held at 1 during AddScore and
                        // StartFlying, then put back so other adders keep the current value.
                        float oldMultiplier = ScoreAdderBehavior.multiplier;
                        ScoreAdderBehavior.multiplier = 1f;

                        killsBonusScoreAdder.AddScore(amount);

                        // The adder flies from 50 units above KillsMilestonePosition. Start only
                        // logs when that position is null.
                        killsBonusScoreAdder.StartFlying(null, false, KillsMilestonePosition.localPosition + new Vector3(0f, 50f, 0f), 2f);

                        ScoreAdderBehavior.multiplier = oldMultiplier;
                    }
                    else
                    {
                        Globals.sp.scoreBehavior.AddPoints(amount);
                    }

              }
            }
        }
    }

    private void Update()
    {
        timerKillsMilestone.Update();
        // Checking IsRunning as well as done means the hide tween runs once per finished timer.
        if (timerKillsMilestone.IsRunning() && timerKillsMilestone.done)
        {
            timerKillsMilestone.Stop();
            Go.to(labelKillsMilestone.transform, 0.3f, new TweenConfig().scale(0f).setEaseType(EaseType.SineIn));

            labelKills.transform.localScale = Vector3.one;
        }

        if (unpauseDelayCounter > 0)
        {
            unpauseDelayCounter--;

            // The unpause fires at 1 rather than 0, then the counter is cleared so it cannot fire
            // again.
            if (unpauseDelayCounter == 1)
            {
                Globals.sp.UnPauseGame(false);
                unpauseDelayCounter = 0;
            }
        }

        timerGameOverMusic.Update();
        if (timerGameOverMusic.IsRunning() && timerGameOverMusic.done)
        {
            timerGameOverMusic.Stop();
        }
    }

    public override void OnGamePaused()
    {
        // The pause panel is not shown while the powerup tutorial is active.
        if (Globals.sp.tutorialBehaviour.powerupTutorialActive)
        {
            return;
        }

        // Moves the panel to the shown position but keeps its own z.
        Globals.sp.menuAdminBehavior.TransformPanelPaused.localPosition = kTools.sp.GetVector3WithCustomZ(Globals.sp.menuAdminBehavior.positionShown, Globals.sp.menuAdminBehavior.TransformPanelPaused.localPosition.z);
        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPaused.gameObject, true);
    }

    public override void OnGameUnPaused()
    {
        // back with z intact
        Globals.sp.menuAdminBehavior.TransformPanelPaused.localPosition = kTools.sp.GetVector3WithCustomZ(Globals.sp.menuAdminBehavior.positionHidden, Globals.sp.menuAdminBehavior.TransformPanelPaused.localPosition.z);
        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPaused.gameObject, false);
    }

    public void ButtonClickRetry()
    {
        Globals.sp.audioManager.AbortedGameplay(true);

        // Unpauses first when paused, then restarts.
        if (Globals.sp.gamePaused)
        {
            Globals.sp.UnPauseGame(false);
        }

        // start a new game even when still ingame and paused
        Globals.sp.adminBehavior.RestartGame();
    }

    public void ButtonClickPause()
    {
        if (Globals.sp.tutorialBehaviour.powerupTutorialActive)
        {
            return;
        }

        if (Globals.sp.gamePaused)
        {
            // A targetFrameRate of -1 means the platform default. Above 35 fps the countdown is
            // longer, which keeps the delay roughly even in time, for example 7 frames at 60 fps
            // against 3 at 30 fps.
            if (Application.targetFrameRate == -1 || Application.targetFrameRate > 35)
            {
                unpauseDelayCounter = 8;
            }
            else
            {
                unpauseDelayCounter = 4;
            }
        }
        else
        {
            // Pausing clears any pending unpause countdown.
            unpauseDelayCounter = 0;
            Globals.sp.PauseGame(false, false);
        }
    }

    public void ButtonClickMenu()
    {
        // Unpauses before aborting, so the start menu never opens in a paused state.
        Globals.sp.UnPauseGame(false);

        Globals.sp.adminBehavior.AbortCurrentGame(true);
        Globals.sp.adminBehavior.SetGameState(AdminBehavior.GameState.StartMenu);

        Globals.sp.tutorialBehaviour.Reset();

        Globals.sp.menuAdminBehavior.ShowMainMenuZombies();
    }

    public void DoRoundOverProcessing()
    {
        // Each mode increments only its own counter, and any other mode counts nothing.
        if (Globals.sp.gameMode == Globals.GameMode.Normal)
        {
            Globals.sp.savegame.allGameStats.numArcadeGamesPlayed++;
        }

        if (Globals.sp.gameMode == Globals.GameMode.Slaughter)
        {
            Globals.sp.savegame.allGameStats.numSlaughterGamesPlayed++;
        }

        if (Globals.sp.gameMode == Globals.GameMode.Crossing)
        {
            Globals.sp.savegame.allGameStats.numCrossingGamesPlayed++;
        }

        if (Globals.sp.gameMode == Globals.GameMode.Wave)
        {
            Globals.sp.savegame.allGameStats.numWaveGamesPlayed++;
        }
    }
    
    /// <summary>
    /// Does nothing for every id, including 0.
    /// </summary>
    public void OniTweenObjectShowComplete(int id)
    {
        switch (id)
        {
            case 0:
                break;
        }
    }

    // hide complete
    public void OniTweenObjectHideComplete(int id)
    {
        // Like the show handler, this is a no-op for every id.
        switch (id)
        {
            case 0:
                break;
        }
    }

}
