/*
 * Runs the level-up popup. Show resets the labels and starts a delayed scale-in. It then starts
 * the ProcessLevelUp coroutine, which raises the player's level, counts a gold reward up on
 * labelExtra, flies spriteFlyer along a curve and credits the gold to the play screen. The
 * coroutine closes with Hide and then LevelUpWindowFinished. While the popup is shown, Update
 * marks every widget of the panel as changed each frame.
 */
using System.Collections;
using System.Collections.Generic;
using Norvitia;
using UnityEngine;

public class LevelUpBehavior : MonoBehaviour
{
    public Transform trans;
    public UILabel labelExtra;
    public UILabel labelLevel;
    public UILabel labelHeading;
    public UISprite spriteFlyer;
    public Transform bezierPointsStart;
    public Transform bezierPointsAngle;
    public Transform bezierPointsEnd;

    /// <summary>
    /// Set by Show and cleared by Hide; it gates the per-frame widget refresh in Update.
    /// </summary>
    bool isBeingShown = false;

    public void Show(Vector3 flyTo)
    {
        trans.localPosition = new Vector3(0f, 105f, trans.localPosition.z);
        labelLevel.text = Globals.sp.savegame.playerLevel.GetCurrentLevel().ToString();
        labelExtra.text = "+0";
        // The flyer starts fully transparent and is faded in later by ProcessLevelUp.
        spriteFlyer.color = new Color(1, 1, 1, 0);

        float timeToWait = 0.6f;
        float timeToWaitBeforeStart = 0.6f;

        // Scale starts at zero, and the tween grows it to 1 over 0.6 s after a 0.6 s delay.
        trans.localScale = Globals.ZeroVector3;
        Go.to(transform, timeToWait, new TweenConfig().scale(1, false).setEaseType(EaseType.BackOut).setDelay(timeToWaitBeforeStart));

        // timeToWait becomes 1.2 s, the moment the scale-in ends; ProcessLevelUp waits that plus
        // 0.3 s before its first step.
        timeToWait += timeToWaitBeforeStart;

        StartCoroutine(ProcessLevelUp(flyTo, timeToWait));

        isBeingShown = true;

        Dictionary<string, string> flurryReports = new Dictionary<string, string>();
        // The level is raised later, in ProcessLevelUp.
        flurryReports.Add("Level", (Globals.sp.savegame.playerLevel.GetCurrentLevel() + 1).ToString());
        // Only the Google Play build sends the analytics event.
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay)
        {
            FlurryAndroid.logEvent("Reached Level", flurryReports);
        }
    }

    public float Hide()
    {
        float timeToWait = 0.6f;
        // The scale-out takes 0.6 s, and the background fade is delayed 0.6 s so it starts once
        // the panel has shrunk.
        Go.to(transform, timeToWait, new TweenConfig().scale(0, false).setEaseType(EaseType.BackIn));
        Go.to(Globals.sp.playScreenBehavior.spriteBlackBackground, 0.4f, new TweenConfig().colorProp("color", new Color(1, 1, 1, 0), false).setDelay(0.6f));

        isBeingShown = false;

        // The duration is returned so ProcessLevelUp can wait for the close before reporting back.
        return timeToWait;
    }

    void Update()
    {
        if (isBeingShown == true)
        {
            // Marking each widget changed makes the panel redraw them every frame while the popup
            // is animating.
            UIPanel panel = GetComponent<UIPanel>();
            foreach (UIWidget widget in panel.widgets)
            {
                widget.MarkAsChanged();
            }
        }
    }
    IEnumerator ProcessLevelUp(Vector3 flyTo, float timeToWaitBeforeStart)
    {
        // Original label scale, restored after the 1.5x pop.
        Vector3 orgLevelSize = labelLevel.cachedTransform.localScale;

        Globals.sp.audioManager.PlayFanfareLevelUp();

        yield return new WaitForSeconds(timeToWaitBeforeStart + 0.3f);

        Go.to(labelLevel.transform, 0.25f, new TweenConfig().scale(new Vector3(orgLevelSize.x * 1.5f, orgLevelSize.y * 1.5f, 1), false).setEaseType(EaseType.SineOut));
        yield return new WaitForSeconds(0.5f);
        // IncreaseLevel raises the level and returns the gold reward, which drives the counter and
        // is credited at the end.
        int gold = Globals.sp.savegame.playerLevel.IncreaseLevel();
        labelLevel.text = Globals.sp.savegame.playerLevel.GetCurrentLevel().ToString();

        yield return new WaitForSeconds(0.5f);
        Go.to(labelLevel.transform, 0.23f, new TweenConfig().scale(new Vector3(orgLevelSize.x, orgLevelSize.y, 1), false).setEaseType(EaseType.SineIn));

        yield return new WaitForSeconds(0.6f);
        spriteFlyer.transform.position = bezierPointsStart.position;
        Go.to(spriteFlyer, 1.1f, new TweenConfig().colorProp("color", new Color(1, 1, 1, 1), false));

        float bonus = 0;
        float delta = gold / Time.deltaTime;
        if (delta < 1)
            delta = 1;
        float starttime = Time.realtimeSinceStartup;

        // The counter runs on real time, unaffected by time scale: bonus = elapsed / 1.1 × gold.
        // With gold 200 it shows +100 after 0.55 s and reaches 200 at 1.1 s, whatever the frame
        // rate. With gold 0 the loop is skipped and the label shows +0.
        while (bonus < gold)
        {
            delta = (Time.realtimeSinceStartup - starttime) / 1.1f;
            bonus = delta * gold;

            labelExtra.text = "+" + (int)bonus;
            if (bonus < gold)
                yield return null; // wait for next frame, but only if still loading
            else
                bonus = gold; // we have no more wait
        }
        labelExtra.text = "+" + (int)bonus;

        yield return new WaitForSeconds(0.5f);
        Vector3 start = bezierPointsStart.position;
        Vector3 goal = bezierPointsEnd.position;
        Vector3 bezier1 = bezierPointsAngle.position;

        // Moves the flyer in 0.5 s along a three-point spline from the start anchor, through the
        // angle anchor, to the end anchor.
        Go.to(spriteFlyer.transform, 0.5f, new TweenConfig().positionPath(new GoSpline(new[] { start, bezier1, goal }, false), false, LookAtType.None, null).setEaseType(EaseType.SineInOut));
        yield return new WaitForSeconds(0.5f);
        Go.to(spriteFlyer, 1f, new TweenConfig().colorProp("color", new Color(1, 1, 1, 0), false));
        // The gold is credited to the play screen as the flyer arrives and starts fading.
        Globals.sp.playScreenBehavior.AddExtra(gold);

        yield return new WaitForSeconds(2.5f);
        float timeToWait = Hide();

        // Hide's background fade ends 1.0 s after the call, so the 1.1 s wait covers it before the
        // play screen is told.
        yield return new WaitForSeconds(timeToWait + 0.5f);

        Globals.sp.playScreenBehavior.LevelUpWindowFinished();
    }
}
