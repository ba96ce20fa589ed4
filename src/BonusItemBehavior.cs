/*
 * Runs one power-up item from its spawn to its effect. Activate drops the item at a random spot
 * and picks a type. A button press or UseBonusItem marks it Clicked, and the next Update ends any
 * running mode, applies the chosen one and records stats. Fire train and slow motion run on
 * bonusTimer, which Update advances only while gameplay is not paused, and a second instance,
 * currentlyActiveRef, shows the running mode and blinks during its last six seconds. The static
 * currentlyActive is shared by all instances and keeps Activate from offering the mode that is
 * already running.
 */
using UnityEngine;
using Norvitia;

public class BonusItemBehavior : MonoBehaviour 
{
	[System.NonSerialized]
	public const float FireTime = 2f;
	
	public BonusState state;
	private tk2dAnimatedSprite animBonus;
	private enum BonusType { None, MassDeath, FireTrain, ScoreBonus, SlowMotion };
	private BonusType type = BonusType.MassDeath;
	
	private Transform trans;
	private Vector3 bonusPosition;
	/// <summary>
	/// Where the running mode's indicator sits while visible; Start replaces this with a point 50
	/// units in from NorvitiaPlatform.ScreenEdgeX.
	/// </summary>
	private Vector3 currentlyActivePositionShow = new Vector3(435f, 275f, -8f);
	/// <summary>
	/// Far off-screen spot used to hide the indicator; blinking toggles between this and the show
	/// position.
	/// </summary>
	private Vector3 currentlyActivePositionHide = new Vector3(2000f, 2000f, -8f);
	[System.NonSerialized]
	public float bonusItemWidth = 80f;
	[System.NonSerialized]
	public float bonusItemHeight = 90f;
	
	/// <summary>
	/// Static, so every instance sees the same running mode; None means no fire train, score or
	/// slow motion mode is in effect.
	/// </summary>
	private static BonusType currentlyActive;
	/// <summary>
	/// When set, mass death also reports each kill to the admin, but only in Normal game mode.
	/// </summary>
	public static bool doubleMassDeathKillsActive = false;
	
	private int animIdMassDeath;
	private int animIdFireTrain;
	private int animIdMultiplier;
	private int animIdSlowMotion;
	
	/// <summary>
	/// Times fire train and slow motion; mass death and score bonus stop it instead of starting it.
	/// </summary>
	private kTimer bonusTimer;
	/// <summary>
	/// Lengths handed to bonusTimer.Start for the two timed modes.
	/// </summary>
	public static float FireTrainTimeLimit = 20;
	public static float SlowMotionTimeLimit = 30;
	
	/// <summary>
	/// Multiplies the escalating mass-death total before it reaches the score.
	/// </summary>
	public static int MassDeathPoints;
	
	private tk2dTextMesh labelLevelBonus;
	
	private Tween tweenBonusText;
	
	[System.NonSerialized]
	public BonusItemBehavior currentlyActiveRef;
	[System.NonSerialized]
	public float timeActive;
	
	/// <summary>
	/// Endless pulse started on landing, kept so the Clicked path can destroy it.
	/// </summary>
	private Tween tweenStartupScale;
	
	/// <summary>
	/// Caches components and the shared bonus label, hides the label by zeroing its scale, and
	/// looks up the four clip ids by name for the Play calls in Activate and the Process methods.
	/// </summary>
	private void Start()
	{
		trans = transform;
		state = BonusState.Idle;
		
        animBonus = gameObject.GetComponent<tk2dAnimatedSprite>();
		
		bonusTimer = new kTimer();
		
		labelLevelBonus = Globals.sp.zombieEmitterBehavior.LabelLevelTextBonus;
		labelLevelBonus.transform.localScale = Globals.ZeroVector3;
		
        animIdMassDeath = animBonus.GetClipIdByName("Bonus Mass Death");
        animIdFireTrain = animBonus.GetClipIdByName("Bonus Fire Train");
        animIdMultiplier = animBonus.GetClipIdByName("Bonus Multiplier");
        animIdSlowMotion = animBonus.GetClipIdByName("Bonus Slow Motion");
		
		// Centres the label while keeping its own depth.
		labelLevelBonus.transform.localPosition = new Vector3(0f, 0f, labelLevelBonus.transform.localPosition.z);
		
		labelLevelBonus.transform.localScale = Globals.ZeroVector3;
		
		currentlyActivePositionShow = new Vector3(NorvitiaPlatform.ScreenEdgeX - 50f, 275f, -8f);
	}
	
	/// <summary>
	/// Returns this item to idle and off-screen, stops the timer, blanks and hides the label and
	/// hides the indicator if one is set; it does not call EndCurrentBonusMode, so a running mode's
	/// effects stay in place unless that is called.
	/// </summary>
	public void Clear()
	{
		Deactivate();
		bonusTimer.Stop();
		
		labelLevelBonus.text = string.Empty;
		labelLevelBonus.Commit();
		labelLevelBonus.transform.localScale = Globals.ZeroVector3;
		
		if (currentlyActiveRef != null)
		{
			currentlyActiveRef.trans.position = currentlyActivePositionHide;
		}
	}
	
	/// <summary>
	/// Fades the sprite's alpha to zero over half a second, then FadeOutComplete clears the item.
	/// </summary>
	public void DeactivateOnGameFinished()
	{
		Go.to(animBonus, 0.5f, new TweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0f), false).onComplete(FadeOutComplete));
	}
	
	/// <summary>
	/// Restores the sprite to opaque white after clearing; without this the next Activate would
	/// show an invisible item.
	/// </summary>
	public void FadeOutComplete(AbstractTween at)
	{
		Clear();
		Go.to(animBonus, 0.05f, new TweenConfig().colorProp("color", Color.white, false));
	}
	
	public void Activate()
	{
		// Skipped only while both hold: fewer than two arcade games played overall and fewer than
		// 100 kills this game; one game played with 40 kills returns here, while one game with 100
		// kills goes on.
		if (Globals.sp.savegame.allGameStats.numArcadeGamesPlayed < 2 && Globals.sp.savegame.currentGameStats.numZombiesKilled < 100)
		{
			return;
		}
		
		trans.localScale = Vector3.one;
		
		bonusPosition = Globals.sp.zombieEmitterBehavior.GetRandomBonusLocation();
		// Starts 200 units above the landing spot so the bounce tween drops it into place over 0.9
		// seconds.
		trans.position = bonusPosition + new Vector3(0f, 200f, 0f);
		Go.to(trans, 0.9f, new TweenConfig().localPosition(bonusPosition, false).setEaseType(EaseType.BounceOut).onComplete(OnBonusLanded));
			
		state = BonusState.WaitingForClick;
		
		labelLevelBonus.text = string.Empty;
		labelLevelBonus.Commit();
		labelLevelBonus.transform.localScale = Globals.ZeroVector3;
		
		int randomType = 0;
		bool typeChosen;
		
		// Until the player has seen the power-up tutorial the pick is forced to fire train;
		// afterwards a pick is drawn again whenever it matches the mode already running, while
		// mass death is always accepted.
		do
		{
			if (Globals.sp.options.shownTutorialPowerup == false )
			{
				randomType = 1;
			} else {
				randomType = kTools.sp.Random(0, 3);
			}
			
			typeChosen = true;
			
			switch (randomType)
			{
				case 0:
					type = BonusType.MassDeath;
					
					animBonus.Play(animIdMassDeath);
					
					// Mass death starts the item limit timer at spawn; the other types start it in
					// Update only after use.
					Globals.sp.currentGameMode.StartBonusItemLimitTimer();
					
					break;
				case 1:
					if (currentlyActive == BonusType.FireTrain)
					{
						typeChosen = false;
						break;
					}
					
					type = BonusType.FireTrain;
					
					animBonus.Play(animIdFireTrain);
					break;
				case 2:
					if (currentlyActive == BonusType.ScoreBonus)
					{
						typeChosen = false;
						break;
					}
				
					type = BonusType.ScoreBonus;
					
					animBonus.Play(animIdMultiplier);
					break;
				case 3:
					if (currentlyActive == BonusType.SlowMotion)
					{
						typeChosen = false;
						break;
					}
					
					type = BonusType.SlowMotion;
					
					animBonus.Play(animIdSlowMotion);
					break;
			}
		} while (!typeChosen);
		
		Globals.sp.adminBehavior.ReadyBonusItem = this;
	}
	
	/// <summary>
	/// Runs when the drop tween ends; the pulse goes between full size and 1.14, each leg taking
	/// 0.8 seconds, and repeats until destroyed.
	/// </summary>
	private void OnBonusLanded(AbstractTween at)
	{
		// Scale up and shrink tween
		tweenStartupScale = Go.to(trans, 0.8f, 
       			new TweenConfig()
				.scale(new Vector3(1.14f, 1.14f, 1.14f), false)
				.setEaseType(EaseType.SineInOut)
				.setIterations(-1, LoopType.PingPong)
				.setDelay(0.2f)
				);
		
		// The tap hint is shown only when ActivateTutorialPowerup returns false.
		if (Globals.sp.tutorialBehaviour.ActivateTutorialPowerup() == false)
		{
			Globals.sp.tutorialBehaviour.ShowTapPowerupText();
		}
	}
	
	private void PlayAnimCurrentlyActive()
	{
		if (type == BonusType.MassDeath)
		{
			if (currentlyActive == BonusType.MassDeath || currentlyActive == BonusType.None)
			{
				animBonus.Stop();
				trans.position = currentlyActivePositionHide;
			}
		}
		
		switch (currentlyActive)
		{
		case BonusType.FireTrain:
			animBonus.Play(animIdFireTrain);
			break;
		case BonusType.MassDeath:
			animBonus.Stop();
			trans.position = currentlyActivePositionHide;
			break;
		case BonusType.ScoreBonus:
			animBonus.Play(animIdMultiplier);
			break;
		case BonusType.SlowMotion:
			animBonus.Play(animIdSlowMotion);
			break;
		}
	}
	
	/// <summary>
	/// Parks the item 500 units past the screen edge and sets Idle; the Process methods call it
	/// before writing StartShowLabel, because the reverse order would leave the state Idle and skip
	/// the label hide.
	/// </summary>
	private void Deactivate()
	{
		trans.position = new Vector3((NorvitiaPlatform.ScreenEdgeX + 500), Screen.height);
		state = BonusState.Idle;
	}
	
	/// <summary>
	/// Each frame handles a click, then the label hide, then the timed-mode countdown, in that
	/// order.
	/// </summary>
	private void Update()
	{
		if (state == BonusState.WaitingForClick && Input.GetButtonDown("Use Power-Up"))
		{
			UseBonusItem();
		}
		
		// Handled once per click, since every Process method leaves the state at StartShowLabel or
		// Idle.
		if (state == BonusState.Clicked)
		{
			if (!Globals.sp.options.shownTutorialPowerup )
			{
				Globals.sp.tutorialBehaviour.DisableTutorialPowerup(true);
			}
			// In wave mode, using an item before the round reaches the no-bonus achievement's
			// target clears the neverUsedBonus stat.
			if (Globals.sp.gameMode == Globals.GameMode.Wave && Globals.sp.currentGameMode.GetCurrentRound() < Globals.sp.achievementRegistry.ACH_WAVE_NOBONUS.target)
			{
				Globals.sp.savegame.currentGameStats.neverUsedBonus = false;
			}
			
			// kill the tween
			if (tweenStartupScale != null)
			{
				tweenStartupScale.destroy();
				tweenStartupScale = null;
			}
			
			// Ends whatever mode is running before the new one starts, so at most one mode is in
			// effect.
			EndCurrentBonusMode();
			
			currentlyActiveRef.trans.position = currentlyActivePositionHide;
			
			Globals.sp.savegame.allGameStats.numBonusItemsUsed++;
			Globals.sp.savegame.currentGameStats.numBonusItemsUsed++;

			switch (type)
			{
			case BonusType.MassDeath:
				ProcessZombieMassDeath();
				break;
			case BonusType.FireTrain:
				ProcessFireTrain();
				break;
			case BonusType.ScoreBonus:
				ProcessScoreBonus();
				break;
			case BonusType.SlowMotion:
				ProcessSlowMotion();
				break;
			}
			
			if (type != BonusType.MassDeath)
			{
				Globals.sp.currentGameMode.StartBonusItemLimitTimer();
			}
		}
		
		if (state == BonusState.StartShowLabel)
		{
			// Waits for the label's scale-in to finish, then shrinks it to zero after a one second
			// delay and returns to Idle.
			if (tweenBonusText.state == TweenState.Complete || tweenBonusText.state == TweenState.Destroyed)
			{
				Go.to(labelLevelBonus.transform, 1f, 
       			new TweenConfig()
				.scale(0f, false)
				.setEaseType(EaseType.BackIn)
				.setDelay(1f));
				
				state = BonusState.Idle;
			}
		}

		// Check to see if bonus is active currently
		if (!Globals.sp.currentGameMode.gameplayPaused)
		{
			bonusTimer.Update();
		}
		
		if (bonusTimer.IsRunning())
		{
			// Expiry ends the mode, stops the timer so this branch does not repeat, and hides the
			// indicator.
			if (bonusTimer.done)
			{
				EndCurrentBonusMode();
			
				bonusTimer.Stop();
				
				currentlyActiveRef.trans.position = currentlyActivePositionHide;
				
			} else {
				
				// Counts remaining time in half seconds; within the last six seconds the truncated
				// count hides on odd and shows on even values, so the indicator blinks every half
				// second. For a 20 second fire train at 15.2 elapsed, 4.8 left gives 9.6, case 9,
				// hidden; at 15.6, 4.4 gives 8.8, case 8, shown.
				float halfSecondsLeft = bonusTimer.GetLength() - bonusTimer.GetSeconds();
				halfSecondsLeft *= 2;
				
				if (halfSecondsLeft < 12)
				{
					switch ((int)halfSecondsLeft)
					{
					case 11:
						currentlyActiveRef.trans.position = currentlyActivePositionHide;
						break;
					case 10:
						currentlyActiveRef.trans.position = currentlyActivePositionShow;
						break;
					case 9:
						currentlyActiveRef.trans.position = currentlyActivePositionHide;
						break;
					case 8:
						currentlyActiveRef.trans.position = currentlyActivePositionShow;
						break;
					case 7:
						currentlyActiveRef.trans.position = currentlyActivePositionHide;
						break;
					case 6:
						currentlyActiveRef.trans.position = currentlyActivePositionShow;
						break;
					case 5:
						currentlyActiveRef.trans.position = currentlyActivePositionHide;
						break;
					case 4:
						currentlyActiveRef.trans.position = currentlyActivePositionShow;
						break;
					case 3:
						currentlyActiveRef.trans.position = currentlyActivePositionHide;
						break;
					case 2:
						currentlyActiveRef.trans.position = currentlyActivePositionShow;
						break;
					case 1:
						currentlyActiveRef.trans.position = currentlyActivePositionHide;
						break;
					case 0:
						currentlyActiveRef.trans.position = currentlyActivePositionShow;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Public so one item can set the indicator instance's clip with ids looked up in its own
	/// Start.
	/// </summary>
	public void PlayAnim( int animId )
	{
		animBonus.Play(animId);
	}
	
	/// <summary>
	/// Turns every rail's train into a fire train for FireTrainTimeLimit on bonusTimer, pops the
	/// label in from zero scale over one second and shows the indicator with the fire train clip.
	/// </summary>
	private void ProcessFireTrain()
	{	
		foreach (RailBehavior railBehavior in Globals.sp.adminBehavior.railBehaviors)
		{
			railBehavior.trainBehavior.InitFireTrain();
		}
		
		currentlyActive = BonusType.FireTrain;
		
		bonusTimer.Start(FireTrainTimeLimit);
		
		labelLevelBonus.text = Globals.sp.GameTextCore.GetText("fire train");
		labelLevelBonus.Commit();
		labelLevelBonus.transform.localScale = Globals.ZeroVector3;
		tweenBonusText = Go.to(labelLevelBonus.transform, 1f, 
       			new TweenConfig()
       			.scale(Vector3.one, false)
       			.setEaseType(EaseType.BackOut)
       			);
		
		Globals.sp.audioManager.PlayBonusFireTrain();
		
		currentlyActiveRef.PlayAnim(animIdFireTrain);
		currentlyActiveRef.trans.position = currentlyActivePositionShow;
		
		Deactivate();
		
		state = BonusState.StartShowLabel;
	}
	
	/// <summary>
	/// Stops bonusTimer, so the multiplier is not timed here and lasts until EndCurrentBonusMode
	/// next runs.
	/// </summary>
	private void ProcessScoreBonus()
	{
		bonusTimer.Stop();
		
		ScoreAdderBehavior.InitBonusMultiplier();
		
		currentlyActive = BonusType.ScoreBonus;
		
		Globals.sp.audioManager.PlayBonusMultiplier();
		
		// The label follows the multiplier set by InitBonusMultiplier: above 3.5 four times, above
		// 2.5 triple, otherwise double; a multiplier of 3 shows triple score.
		if (ScoreAdderBehavior.multiplier > 3.5f)
		{
			labelLevelBonus.text = Globals.sp.GameTextCore.GetText("four score");
		} else if (ScoreAdderBehavior.multiplier > 2.5f) {
			labelLevelBonus.text = Globals.sp.GameTextCore.GetText("triple score");
		} else {
			labelLevelBonus.text = Globals.sp.GameTextCore.GetText("double score");
		}
		
		labelLevelBonus.Commit();
		labelLevelBonus.transform.localScale = Globals.ZeroVector3;
		tweenBonusText = Go.to(labelLevelBonus.transform, 1f, 
       			new TweenConfig()
       			.scale(Vector3.one, false)
       			.setEaseType(EaseType.BackOut)
       			);
		
		Deactivate();
		
		currentlyActiveRef.PlayAnim(animIdMultiplier);
		currentlyActiveRef.trans.position = currentlyActivePositionShow;
		
		state = BonusState.StartShowLabel;
	}
	
	/// <summary>
	/// Same flow as fire train, with the zombies slowed for SlowMotionTimeLimit on bonusTimer.
	/// </summary>
	private void ProcessSlowMotion()
	{
		ZombieBehavior.InitSlowMotion();
		
		currentlyActive = BonusType.SlowMotion;
		
		bonusTimer.Start(SlowMotionTimeLimit);
		
		Globals.sp.audioManager.PlayBonusSlowMotion();
		
		labelLevelBonus.text = Globals.sp.GameTextCore.GetText("slow motion");
		labelLevelBonus.Commit();
		labelLevelBonus.transform.localScale = Globals.ZeroVector3;
		tweenBonusText = Go.to(labelLevelBonus.transform, 1f, 
       			new TweenConfig()
       			.scale(Vector3.one, false)
       			.setEaseType(EaseType.BackOut)
       			);
		
		Deactivate();
		
		currentlyActiveRef.PlayAnim(animIdSlowMotion);
		currentlyActiveRef.trans.position = currentlyActivePositionShow;
		
		state = BonusState.StartShowLabel;
	}
	
	/// <summary>
	/// Kills every zombie that is neither idle nor won; this mode runs no timer and shows no
	/// indicator.
	/// </summary>
	private void ProcessZombieMassDeath()
	{
		bonusTimer.Stop();
		
		// Calculate and set/add points
		int pointsEarned = 0;
		int numKilledBonus = 0;
		
		for (int i = 0; i < Globals.sp.zombieEmitterBehavior.zombies.Length; i++)
		{
			if (Globals.sp.zombieEmitterBehavior.zombies[i].state != ZombieBehavior.ZombieState.idle && Globals.sp.zombieEmitterBehavior.zombies[i].state != ZombieBehavior.ZombieState.won)
			{
				Globals.sp.zombieEmitterBehavior.zombies[i].DeathByItem();
				numKilledBonus++;
				// Each kill is worth ten times its order, so n kills total 10 times n times (n +
				// 1) / 2 before MassDeathPoints: three zombies give 10 + 20 + 30 = 60.
				pointsEarned += 10 * numKilledBonus;
				
				if (doubleMassDeathKillsActive && Globals.sp.gameMode == Globals.GameMode.Normal)
				{
					Globals.sp.adminBehavior.RegisterZombieKill(null, AdminBehavior.ZombieKillType.MassDeath, Globals.sp.zombieEmitterBehavior.zombies[i].type);
				}
			}
		}
		
		// Nothing is added when no zombie was alive.
		if (pointsEarned > 0)
		{
			Globals.sp.scoreBehavior.AddPoints(pointsEarned * MassDeathPoints, false);
		}

		Globals.sp.audioManager.PlayBonusDeath();
		
		currentlyActive = BonusType.None;
		
		labelLevelBonus.text = string.Empty;
		labelLevelBonus.Commit();
		labelLevelBonus.transform.localScale = Globals.ZeroVector3;
		
		// Deactivate leaves the state Idle, so no label hide follows.
		Deactivate();

		// boot up tween
		Go.to(Camera.mainCamera.transform, 1f, new TweenConfig().shake(new Vector3(10, 7, 0), ShakeType.Position, 1, false).setEaseType(EaseType.SineOut));
	}
	
	/// <summary>
	/// Static so it can be called without an instance; it undoes all three effects whether or not
	/// each is running, but it does not stop bonusTimer, which callers stop themselves.
	/// </summary>
	public static void EndCurrentBonusMode()
	{
		// Deactivate all possible bonus modes
		
		// Deactivate score bonus
		ScoreAdderBehavior.DeInitBonusMultiplier();
		
		// Deactivate Fire train
		foreach (RailBehavior railBehavior in Globals.sp.adminBehavior.railBehaviors)
		{
			railBehavior.trainBehavior.DeInitFireTrain();
		}
		
		// Deactivate slow motion
		ZombieBehavior.DeInitSlowMotion();
		
		currentlyActive = BonusType.None;
	}
	
	/// <summary>
	/// Marks the item used and drops it as the admin's ready item; the effect is applied by the
	/// Clicked branch of Update, in the same frame when Update itself made this call.
	/// </summary>
	public void UseBonusItem()
	{
		Globals.sp.tutorialBehaviour.HideTapPowerupText();
		
		state = BonusState.Clicked;
		
		Globals.sp.adminBehavior.ReadyBonusItem = null;
	}
	
	public enum BonusState
	{
		Idle,
		WaitingForClick,
		Clicked,
		StartShowLabel,
		IsShowingLabel,
		HideLabel
	};
}
