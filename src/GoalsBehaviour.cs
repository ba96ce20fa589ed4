/*
 * Runs the goals panel. Show fills three goal rows from the saved player goal level's three goal
 * lists and fades in a dark backdrop. If any current goal is completed, or level progress already
 * reaches NUM_GOALS_PER_LEVEL, Show starts the ThreadGoalProgress coroutine. Each pass of the
 * coroutine calls ProcessGoal per list, which advances the saved index and LevelProgress and plays
 * a fade chain; that chain's fade-out callback writes the next goal into the row. The coroutine
 * then steps the slider a third per progress point and, past the third, levels the player up and
 * counts a coin reward into pengs before saving. While it runs, isProcessingLevels makes
 * ButtonBack ignore presses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Norvitia;


/// <summary>
/// Display data for one goal: Description's "#" is replaced by the formatted Requirement, and
/// CurrentValue/Requirement gives the shown percentage.
/// </summary>
public class GoalProperty
{
	public int Requirement;
	public int CurrentValue;
	public string Description = string.Empty;
}

public class GoalsBehaviour : MonoBehaviour 
{
	public UILabel LabelHeaderLevel;

	public UILabel LabelGoal1;
	public UILabel LabelGoal2;
	public UILabel LabelGoal3;
	
	public UILabel LabelProgress1;
	public UILabel LabelProgress2;
	public UILabel LabelProgress3;

	public UILabel LabelExtra;
    public UILabel LabelMessage;
		
	public UISprite SpriteGoal1;
	public UISprite SpriteGoal2;
	public UISprite SpriteGoal3;
	
	public UISprite SpriteBaseGoal1;
	public UISprite SpriteBaseGoal2;
	public UISprite SpriteBaseGoal3;

	public UISlider SliderLevel;

    public UILabel LabelCoins;
    public UISprite SpriteCoins;

    public UILabel LabelGoalsHeader;

	public UISlicedSprite SpriteBlack;
	public GameObject GoContents;

    public UISprite SpriteCoinFlyer;
    public Transform BezierPointsStart;
    public Transform BezierPointsAngle;
    public Transform BezierPointsEnd;
	
	/// <summary>
	/// Set just before ThreadGoalProgress starts and cleared when it ends, so the panel cannot be
	/// closed mid-animation.
	/// </summary>
	private bool isProcessingLevels = false;

	/// <summary>
	/// Holds only the last chain ProcessGoal started in a pass; the coroutine waits on it before
	/// looping again.
	/// </summary>
	private TweenChain currentTween = null;

	/// <summary>
	/// Goal that will replace each row's text, set by ProcessGoal and read by
	/// GoalLabelFadeOutComplete once that row's label has faded out.
	/// </summary>
	private Goal nextGoal1 = null;
	private Goal nextGoal2 = null;
	private Goal nextGoal3 = null;

	public void Show()
	{
        UpdateCoins(0);

		// Each progress point fills a third of the bar, e.g. LevelProgress 2 gives 0.667.
		SliderLevel.sliderValue = Globals.sp.savegame.playerGoalLevel.LevelProgress/3f;
		
		UpdatePlayScreenLevelProgress();
		
		LabelHeaderLevel.text = Globals.sp.savegame.playerGoalLevel.PlayerLevel.ToString();

		// An index past the end is clamped to the last element, e.g. Count 5 and index 5 gives 4,
		// so a finished list keeps showing its final goal.
		int index1 = Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex1 >= Globals.sp.savegame.playerGoalLevel.GoalList1.Count ? Globals.sp.savegame.playerGoalLevel.GoalList1.Count - 1 : Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex1;
		int index2 = Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex2 >= Globals.sp.savegame.playerGoalLevel.GoalList2.Count ? Globals.sp.savegame.playerGoalLevel.GoalList2.Count - 1 : Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex2;
		int index3 = Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex3 >= Globals.sp.savegame.playerGoalLevel.GoalList3.Count ? Globals.sp.savegame.playerGoalLevel.GoalList3.Count - 1 : Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex3;

		Goal goal1 = Globals.sp.savegame.playerGoalLevel.GetGoalFromList(Globals.sp.savegame.playerGoalLevel.GoalList1, index1);
		Goal goal2 = Globals.sp.savegame.playerGoalLevel.GetGoalFromList(Globals.sp.savegame.playerGoalLevel.GoalList2, index2);
		Goal goal3 = Globals.sp.savegame.playerGoalLevel.GetGoalFromList(Globals.sp.savegame.playerGoalLevel.GoalList3, index3);
		
		// "#" becomes the requirement with group separators, e.g. 1500 shows as 1,500; a null goal
		// leaves the row blank.
		LabelGoal1.text = goal1 != null ? goal1.GetGoalProperty().Description.Replace("#", goal1.GetGoalProperty().Requirement.ToString("###,###,###0")).Trim().ToUpper() : string.Empty;
		LabelGoal2.text = goal2 != null ? goal2.GetGoalProperty().Description.Replace("#", goal2.GetGoalProperty().Requirement.ToString("###,###,###0")).Trim().ToUpper() : string.Empty;
		LabelGoal3.text = goal3 != null ? goal3.GetGoalProperty().Description.Replace("#", goal3.GetGoalProperty().Requirement.ToString("###,###,###0")).Trim().ToUpper() : string.Empty;

		UpdateGoalProgress(LabelProgress1, goal1);
		UpdateGoalProgress(LabelProgress2, goal2);
		UpdateGoalProgress(LabelProgress3, goal3);

		CheckCompletedAllGoals();

		// The backdrop is placed at the negated hidden position, made fully transparent, then
		// faded to 75% alpha over 0.4 seconds.
		SpriteBlack.cachedTransform.localPosition = kTools.sp.GetVector3WithCustomZ(-Globals.sp.menuAdminBehavior.positionHidden, SpriteBlack.cachedTransform.localPosition.z);
		SpriteBlack.color = new Color(1,1,1,0);
		Go.to(SpriteBlack, 0.4f, new TweenConfig().colorProp("color", new Color(1,1,1,0.75f)));

        Globals.sp.savegame.playerGoalLevel.CheckCompletedGoals();
		
		// Only this condition starts the animated processing; otherwise the panel just shows the
		// current state.
		if(Globals.sp.savegame.playerGoalLevel.HaveCompletedAnyCurrentGoals() || Globals.sp.savegame.playerGoalLevel.LevelProgress >= PlayerGoalLevel.NUM_GOALS_PER_LEVEL)
		{
			isProcessingLevels = true;
			StartCoroutine(ThreadGoalProgress());
		}
	}

	/// <summary>
	/// A row counts as finished only when its goal is completed and its index is at or past the
	/// last element of its list; such rows are blanked and both sprites made transparent. Other
	/// rows only have the flash sprite hidden, so ProcessGoal can later flash it. When all three
	/// rows are finished, the slider and header are hidden and the all-goals text is shown instead.
	/// </summary>
	void CheckCompletedAllGoals()
	{
		int index1 = Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex1 >= Globals.sp.savegame.playerGoalLevel.GoalList1.Count ? Globals.sp.savegame.playerGoalLevel.GoalList1.Count - 1 : Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex1;
		int index2 = Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex2 >= Globals.sp.savegame.playerGoalLevel.GoalList2.Count ? Globals.sp.savegame.playerGoalLevel.GoalList2.Count - 1 : Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex2;
		int index3 = Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex3 >= Globals.sp.savegame.playerGoalLevel.GoalList3.Count ? Globals.sp.savegame.playerGoalLevel.GoalList3.Count - 1 : Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex3;

		Goal goal1 = Globals.sp.savegame.playerGoalLevel.GetGoalFromList(Globals.sp.savegame.playerGoalLevel.GoalList1, index1);
		Goal goal2 = Globals.sp.savegame.playerGoalLevel.GetGoalFromList(Globals.sp.savegame.playerGoalLevel.GoalList2, index2);
		Goal goal3 = Globals.sp.savegame.playerGoalLevel.GetGoalFromList(Globals.sp.savegame.playerGoalLevel.GoalList3, index3);

        bool completed1 = false;
        bool completed2 = false;
        bool completed3 = false;
		
		if(goal1.completed && index1 >= Globals.sp.savegame.playerGoalLevel.GoalList1.Count - 1)
		{
            completed1 = true;
			LabelGoal1.text = string.Empty;
			LabelProgress1.text = string.Empty;
			SpriteGoal1.color = new Color(1,1,1,0);
			SpriteBaseGoal1.color = new Color(1,1,1,0);
		}
		else
		{
			SpriteGoal1.color = new Color(1,1,1,0);
		}
		
		if(goal2.completed && index2 >= Globals.sp.savegame.playerGoalLevel.GoalList2.Count - 1)
		{
            completed2 = true;
			LabelGoal2.text = string.Empty;
			LabelProgress2.text = string.Empty;
			SpriteGoal2.color = new Color(1,1,1,0);
			SpriteBaseGoal2.color = new Color(1,1,1,0);
		}
		else
		{
			SpriteGoal2.color = new Color(1,1,1,0);
		}
		
		if(goal3.completed && index3 >= Globals.sp.savegame.playerGoalLevel.GoalList3.Count - 1)
		{
            completed3 = true;
			LabelGoal3.text = string.Empty;
			LabelProgress3.text = string.Empty;
			SpriteGoal3.color = new Color(1,1,1,0);
			SpriteBaseGoal3.color = new Color(1,1,1,0);
		}
		else
		{
			SpriteGoal3.color = new Color(1,1,1,0);
		}

        if(completed1 && completed2 && completed3)
        {
            NGUITools.SetActive(SliderLevel.gameObject, false);
            NGUITools.SetActive(LabelGoalsHeader.gameObject, false);
            LabelMessage.text = Globals.sp.GameTextCore.GetText("ALL GOALS COMPLETED");
        }
        else
        {
            LabelMessage.text = string.Empty;
        }
	}
	
	/// <summary>
	/// Fades the backdrop out, reactivates the play screen panel and slides the goals content
	/// closed with a 0.5-second SineIn ease.
	/// </summary>
	void Hide()
	{
		Go.to(SpriteBlack, 0.4f, new TweenConfig().colorProp("color", new Color(1,1,1,0)));

		Globals.sp.playScreenBehavior.shouldShow = true;
	
		NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, true);
		
		Globals.sp.playScreenBehavior.UpdateSelectedItems();
		
		Globals.sp.menuAdminBehavior.ClosePanel(GoContents.transform, Vector3.zero, 0f, 0.5f, EaseType.SineIn);

		NGUITools.SetActive(Globals.sp.playScreenBehavior.ButtonBack, true);

		Globals.sp.audioManager.PlayWindowIn();
		
		// The store button is shown at full scale only in Normal and Wave modes and scaled to zero
		// in every other mode.
		if(Globals.sp.playScreenBehavior.gameMode == Globals.GameMode.Normal || Globals.sp.playScreenBehavior.gameMode == Globals.GameMode.Wave)
        {
			Globals.sp.playScreenBehavior.transformStoreButton.localScale = Vector3.one;
		}
        else
        {
			Globals.sp.playScreenBehavior.transformStoreButton.localScale = Globals.ZeroVector3;
		}
	}
	
	/// <summary>
	/// Deactivates the goals panel, returns its content to the origin and moves the panel to the
	/// hidden position, keeping each z.
	/// </summary>
	public void OnHideFinished()
	{
		NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelGoals.gameObject, false);
		
		GoContents.transform.localPosition = kTools.sp.GetVector3WithCustomZ(Vector3.zero, GoContents.transform.localPosition.z);
		
		Globals.sp.menuAdminBehavior.TransformPanelGoals.localPosition = kTools.sp.GetVector3WithCustomZ(Globals.sp.menuAdminBehavior.positionHidden, Globals.sp.menuAdminBehavior.TransformPanelGoals.localPosition.z);
	}

	
	/// <summary>
	/// Presses during level processing are dropped rather than queued.
	/// </summary>
	public void ButtonBack()
	{
		if(isProcessingLevels)
		{
			return;
		}
		
		Hide();
	}
	
	public void UpdatePlayScreenLevelProgress()
	{
	}

    /// <summary>
    /// Shows pengs plus addCoins, so the reward count-up can preview a rising total without
    /// changing the stored value.
    /// </summary>
    public void UpdateCoins(int addCoins)
    {
        // NGUI bracketed hex colour tags give the title and the number different colours.
        LabelCoins.text = "[FFFF00]" + Globals.sp.GameTextCore.GetText("COINS") + "  [FFFFFF]" + (Globals.sp.options.pengs + addCoins).ToString("###,###,###0").Trim();

        Vector3 v = SpriteCoins.cachedTransform.localPosition;
        // Puts the coin icon 20 units past half the label's scaled width, e.g. label x 0,
        // relativeSize.x 10, scale 20 gives x 120.
        SpriteCoins.cachedTransform.localPosition = new Vector3(LabelCoins.cachedTransform.localPosition.x + LabelCoins.relativeSize.x*LabelCoins.cachedTransform.localScale.x/2f + 20f, v.y, v.z);
    }

	IEnumerator ThreadGoalProgress()
	{
		// Gives the panel time to open before any progress animation.
		yield return new WaitForSeconds(1.25f);
		
		int currentLevelProgress = Globals.sp.savegame.playerGoalLevel.LevelProgress;
	
		bool didProcessAnyGoal = true;
		
		// A bar that is already full is treated as two steps done, so the inner loop animates the
		// final third and levels up straight away.
		if(currentLevelProgress >= PlayerGoalLevel.NUM_GOALS_PER_LEVEL)
		{
			currentLevelProgress = 2;
		}

		// Repeats while a pass advanced any goal or levelled up, so goals that are already
		// complete further down a list are processed in later passes.
		while(didProcessAnyGoal)
		{
			didProcessAnyGoal = false;
			
			ProcessGoal(Globals.sp.savegame.playerGoalLevel.GoalList1, ref Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex1, ref didProcessAnyGoal, ref SpriteGoal1, ref SpriteBaseGoal1, ref LabelGoal1, ref LabelProgress1);
			ProcessGoal(Globals.sp.savegame.playerGoalLevel.GoalList2, ref Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex2, ref didProcessAnyGoal, ref SpriteGoal2, ref SpriteBaseGoal2, ref LabelGoal2, ref LabelProgress2);
			ProcessGoal(Globals.sp.savegame.playerGoalLevel.GoalList3, ref Globals.sp.savegame.playerGoalLevel.CurrentGoalListIndex3, ref didProcessAnyGoal, ref SpriteGoal3, ref SpriteBaseGoal3, ref LabelGoal3, ref LabelProgress3);

			// Runs one slider step per progress point ProcessGoal added, e.g. current 0 and
			// LevelProgress 2 gives two steps and no level-up; the level-up happens only on the
			// step taken when current is 2.
			while(currentLevelProgress < Globals.sp.savegame.playerGoalLevel.LevelProgress)
			{
				float currentSliderValue = SliderLevel.sliderValue;
				float targetSliderValue = currentSliderValue + (1/3f);
				
				while(SliderLevel.sliderValue < targetSliderValue)
				{
					yield return new WaitForEndOfFrame();
					
					// Fills at 0.7 of the bar per second of frame time.
					SliderLevel.sliderValue += Time.deltaTime*0.7f;

					UpdatePlayScreenLevelProgress();
					
					yield return new WaitForEndOfFrame();
					
					// Snaps to full near the end so float steps cannot leave the last third just
					// short of 1.
					if(SliderLevel.sliderValue >= 0.98f)
					{
						SliderLevel.sliderValue = 1f;
						UpdatePlayScreenLevelProgress();
						break;
					}
				}

				// Only the step from the third progress point completes a level.
				if(currentLevelProgress >= 2)
				{
					didProcessAnyGoal = true;
					
					Vector3 orgLevelSize = LabelHeaderLevel.cachedTransform.localScale;
					
					// Set to -1 so the increment after this block makes it 0, matching
					// LevelProgress after the subtraction.
					currentLevelProgress = -1;
					// Subtracting instead of zeroing keeps any progress above the threshold for
					// the next level.
					Globals.sp.savegame.playerGoalLevel.LevelProgress -= PlayerGoalLevel.NUM_GOALS_PER_LEVEL;
					Globals.sp.savegame.playerGoalLevel.PlayerLevel ++;
					
					// Read after PlayerLevel is incremented.
					int gold = Globals.sp.savegame.playerGoalLevel.GetLevelCoinsReward();

					Dictionary<string, string> eventParams = new Dictionary<string, string>();
					eventParams.Add("Level", Globals.sp.savegame.playerGoalLevel.PlayerLevel.ToString());
					
					// The analytics event is sent only on the Google Play platform.
					if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay)
					{
						FlurryAndroid.logEvent("Reached Goals Level", eventParams);
					}

                    Globals.sp.audioManager.PlayFanfareLevelUp();


                    // The level number grows 1.5 times, is swapped while enlarged, then shrinks
                    // back.
                    Go.to(LabelHeaderLevel.cachedTransform, 0.25f, new TweenConfig().scale( new Vector3(orgLevelSize.x*1.5f, orgLevelSize.y*1.5f, 1f)).setEaseType(EaseType.SineOut));
					
					yield return new WaitForSeconds(0.5f);
					
					LabelHeaderLevel.text = Globals.sp.savegame.playerGoalLevel.PlayerLevel.ToString();
					
					yield return new WaitForSeconds(0.5f);
					
					Go.to(LabelHeaderLevel.cachedTransform, 0.23f, new TweenConfig().scale( new Vector3(orgLevelSize.x, orgLevelSize.y, 1f)).setEaseType(EaseType.SineIn));
					
					yield return new WaitForSeconds(0.6f);
					
					Go.to(LabelExtra, 0.5f, new TweenConfig().colorProp("color", new Color(1,1,0,1)));
					
					SpriteCoinFlyer.cachedTransform.position = BezierPointsStart.position;
					
					Go.to(SpriteCoinFlyer, 1.1f, new TweenConfig().colorProp("color", new Color(1,1,1,1)));
					
					float bonus = 0f;
					float delta = gold / Time.deltaTime;

					if(delta < 1f)
					{
						delta = 1f;
					}					
					
					// Counts the label up over 1.1 seconds of real time: bonus = elapsed / 1.1 *
					// gold, e.g. gold 300 at 0.55 seconds shows +150. Reaching gold clamps it and
					// ends the loop; with gold 0 the loop never runs and +0 is shown.
					float t = Time.realtimeSinceStartup;

					while(bonus < gold)
					{
						delta = (Time.realtimeSinceStartup - t) / 1.1f;

						bonus = delta * gold;
                        LabelExtra.text = "+" + (int)bonus;

						if(bonus < gold)
						{
							yield return null;
						}
						else
						{
                            bonus = gold;
						}
					}

                    LabelExtra.text = "+" + (int)bonus;
					
					yield return new WaitForSeconds(0.5f);
					
					Go.to(LabelExtra, 0.5f, new TweenConfig().colorProp("color", new Color(1,1,0,0)));
					
					Vector3 start = BezierPointsStart.position;
					Vector3 goal = BezierPointsEnd.position;
					Vector3 bezier1 = BezierPointsAngle.position;
					
					// The coin icon flies from the start point through the angle point to the end
					// point along a spline.
					Go.to(SpriteCoinFlyer.cachedTransform, 0.5f, new TweenConfig().positionPath(new GoSpline(new Vector3[] { start, bezier1, goal })).setEaseType(EaseType.SineInOut));
					
					yield return new WaitForSeconds(0.5f);
					
					Go.to(SpriteCoinFlyer, 1f, new TweenConfig().colorProp("color", new Color(1,1,1,0)));
					
					Globals.sp.audioManager.PlayLevelUpCoins();
					
					delta = 0f;
					bonus = 0f;
					
					if(delta < 1f)
					{
						delta = 1f;
					}					
					
					// Second count-up over 1 second, previewing the coin total through UpdateCoins
					// without touching pengs.
					t = Time.realtimeSinceStartup;

					while(bonus < gold)
					{
						delta = (Time.realtimeSinceStartup - t) / 1f;
						bonus = delta * gold;

                        UpdateCoins((int)bonus);
						
						if(bonus < gold)
						{
							yield return null;
						}
						else
						{
                            bonus = gold;
							break;
						}
					}
					
					// Gold is added to pengs once here; the preview above never changed pengs, so
					// nothing is counted twice.
					Globals.sp.options.pengs += gold;
                    UpdateCoins(0);

                    Globals.sp.playScreenBehavior.AddExtra(0);

					yield return new WaitForSeconds(1f);
					
					SpriteCoinFlyer.cachedTransform.position = start;
					
					// The bar starts empty for the new level.
					SliderLevel.sliderValue = 0f;
					UpdatePlayScreenLevelProgress();
				}
				
				currentLevelProgress++;
			}
			
			// Waits for the last row's fade chain so its text has been swapped before the next
			// pass checks goals again.
			if(currentTween != null)
			{
				while(currentTween.state == TweenState.Running)
				{
					yield return new WaitForSeconds(0.1f);
				}
				
				currentTween = null;
			}
		}
		
		// Re-enables the back button, refreshes which rows are finished and saves the advanced
		// indices, level and coins.
		isProcessingLevels = false;
		
		CheckCompletedAllGoals();

        Globals.sp.savegame.Save(true);
	}


	/// <summary>
	/// Advances at most one goal per call, and only while LevelProgress is below
	/// NUM_GOALS_PER_LEVEL, so the bar cannot overfill before the coroutine levels up. theIndex
	/// refers to the saved index field, so advancing it persists. Past the end of the list, the row
	/// fades out and no chain is started. Otherwise the next goal is stored for
	/// GoalLabelFadeOutComplete. The flash sprite then alternates alpha in 0.25-second steps around
	/// a 1-second label fade-out and fade-in.
	/// </summary>
	public void ProcessGoal(List<Goal> theList, ref int theIndex, ref bool didProcessAnyGoal, ref UISprite spriteGoal, ref UISprite spriteBaseGoal, ref UILabel labelGoal, ref UILabel labelProgress)
	{
		if(Globals.sp.savegame.playerGoalLevel.LevelProgress < PlayerGoalLevel.NUM_GOALS_PER_LEVEL)
		{
			if(theIndex >= theList.Count)
			{
				return;
			}
			
			Goal goal = theList[theIndex];
			
			if(goal.completed)
			{
				float delay = 0.25f;
				
				didProcessAnyGoal = true;
				Globals.sp.savegame.playerGoalLevel.LevelProgress++;
				theIndex++;

				if(theIndex >= theList.Count)
				{
					Go.to(spriteGoal, 1f, new TweenConfig().colorProp("color", new Color(1,1,1,0)));
					Go.to(spriteBaseGoal, 1f, new TweenConfig().colorProp("color", new Color(1,1,1,0)));
					Go.to(labelGoal, 1f, new TweenConfig().colorProp("color", new Color(1,1,1,0)));
					Go.to(labelProgress, 1f, new TweenConfig().colorProp("color", new Color(1,1,0,0)));
					
					return;
				}

				// The row is identified by comparing the passed label with the three label fields.
				if(labelGoal == LabelGoal1)
				{
					nextGoal1 = theList[theIndex];
				}

				if(labelGoal == LabelGoal2)
				{
					nextGoal2 = theList[theIndex];
				}

				if(labelGoal == LabelGoal3)
				{
					nextGoal3 = theList[theIndex];
				}
				
				currentTween = new TweenChain();
				
				Tween tweenFlashSpriteGoalToWhite = new Tween(spriteGoal, delay, new TweenConfig().colorProp("color", new Color(1, 1, 1, 0)));
				Tween tweenFlashSpriteGoalToGreen = new Tween(spriteGoal, delay, new TweenConfig().colorProp("color", new Color(1,1,1,1)));
				
				// Its completion callback swaps in the next goal's text while the label is
				// invisible.
				Tween tweenGoalLabelFadeOut = new Tween(labelGoal, 1f, new TweenConfig().colorProp("color", new Color(1, 1, 1, 0)).onComplete(GoalLabelFadeOutComplete));
				Tween tweenGoalLabelFadeIn = new Tween(labelGoal, 1f, new TweenConfig().colorProp("color", new Color(1,1,1,1)));
				
				currentTween.append(tweenFlashSpriteGoalToGreen);
				currentTween.append(tweenFlashSpriteGoalToWhite);
				currentTween.append(tweenFlashSpriteGoalToGreen);
				currentTween.append(tweenGoalLabelFadeOut);
				currentTween.append(tweenFlashSpriteGoalToWhite);
				currentTween.append(tweenGoalLabelFadeIn);
				
				currentTween.play();
				
				TweenChain labelProgressChain = new TweenChain();
				
				// The progress label waits three flash steps, 0.75 seconds, then fades out and
				// back in over a second each.
				labelProgressChain.appendDelay(delay*3);
				
				labelProgressChain.append(new Tween(labelProgress, 1f, new TweenConfig().colorProp("color", new Color(1, 1, 0, 0))));
				
				labelProgressChain.append(new Tween(labelProgress, 1f, new TweenConfig().colorProp("color", new Color(1, 1, 0, 1))));
				
				labelProgressChain.play();
			}
		}
	}
	
	/// <summary>
	/// Finds the row from the faded label. It writes the stored next goal's description and
	/// progress into that row, so the following fade-in reveals the new goal. A label matching no
	/// row, or a row with no stored goal, is left unchanged.
	/// </summary>
	public void GoalLabelFadeOutComplete(AbstractTween at)
	{
		Tween tween = at as Tween;
		
		UILabel label = tween.target as UILabel;
		
		Goal nextGoal = null;
		UILabel nextGoalProgressLabel = null;


        if(label == LabelGoal1)
        {
            nextGoal = nextGoal1;
            nextGoalProgressLabel = LabelProgress1;
        }
        
        if(label == LabelGoal2)
        {
            nextGoal = nextGoal2;
            nextGoalProgressLabel = LabelProgress2;
        }
        
        if(label == LabelGoal3)
        {
            nextGoal = nextGoal3;
            nextGoalProgressLabel = LabelProgress3;
        }

		if(nextGoal != null)
		{
			GoalProperty goalProperty = nextGoal.GetGoalProperty();

			label.text = goalProperty.Description.Replace("#", goalProperty.Requirement.ToString("###,###,###0")).Trim().ToUpper();

			if(nextGoalProgressLabel != null)
			{
				UpdateGoalProgress(nextGoalProgressLabel, nextGoal);
			}
		}
	}

	/// <summary>
	/// A null goal leaves the label as it was. A completed goal always shows 100%. Otherwise the
	/// percentage is truncated and capped at 100, e.g. 45 of 60 shows 75%.
	/// </summary>
	public void UpdateGoalProgress(UILabel theLabel, Goal theGoal)
	{
        if(theGoal != null)
        {
            if(theGoal.completed)
            {
                theLabel.text = "100%";
            }
            else
            {
                GoalProperty goalProperty = theGoal.GetGoalProperty();
               

                if (goalProperty != null)
                {
                    int percentage = (int)(((float)goalProperty.CurrentValue / (float)goalProperty.Requirement)*100f);

                    if(percentage > 100)
                    {
                        percentage = 100;
                    }
                
                    theLabel.text = percentage.ToString() + "%";
                }
            }
        }
	}
}
