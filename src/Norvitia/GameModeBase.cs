/*
 * Game-mode logic for the zombie rail game, driven through the Globals.sp singleton. Init resets
 * state through Clear, places the zombie goal, captures labels, sprites and timers, and copies
 * equipment and upgrade levels into static bonus and train values. Update runs each frame: it
 * ticks the level clock and, once SetGameFinished sets FinishedStep1, walks the end-of-round
 * stages one by one, pausing on waitForExternalEvent and the tutorial. Init must run once with
 * isStartingNewMode true before Update or CleanupForMenu, because only that path creates
 * levelTimer and timerState and fills the label and sprite fields. Virtual methods give defaults
 * for zombie speed, spawn position, goal area and rounds.
 */
using System;
using UnityEngine;

namespace Norvitia
{
	public class GameModeBase
	{	
		/// <summary>
		/// Running covers normal play; Update moves through FinishedStep1 to FinishedStep7 in
		/// order, making at most one move per call.
		/// </summary>
		public enum ModeState
		{
			Running = 0,
			FinishedStep1,
			FinishedStep2,
			FinishedStep3,
			FinishedStep4,
			FinishedStep5,
			FinishedStep6,
			FinishedStep7,
		}
		
		/// <summary>
		/// Read by Update in FinishedStep4 and FinishedStep6: Wait holds the sequence, FinishededNo
		/// kills the remaining zombies and waits 3 s, and any other value waits 1 s and forces a
		/// garbage collection. Clear resets it to None, which does not block.
		/// </summary>
		public enum EndExternalEvent
		{
			Wait = 0,
			FinishedYes,
			FinishededNo,
			None
		}
		
		/// <summary>
		/// Init resets these three difficulty values to the same defaults each time it runs.
		/// </summary>
		public float CutoffPoint = 300f;
		public float MaxDifficultyLimit = 1200f;
		public float MinDifficultyModifier = 0.5f;
		
		protected ZombieEmitterBehavior zeb;
		protected GameObject[] tunnels;
		public Transform zombieGoal;
		
		public kTimer levelTimer;
		
		protected bool showClock;
		protected tk2dTextMesh labelLevelText1;
		protected Transform labelLevelText1Transform;
		public int gameProgress;
		public bool gameplayPaused;

		[NonSerialized]
		public EndExternalEvent waitForExternalEvent = EndExternalEvent.None;
		protected ZombieBehavior zombieWinner;
		protected kTimer finishedTimer;
		
		protected tk2dSprite imageWaveStart1;
		protected tk2dSprite imageWaveStart2;
		protected tk2dSprite imageWaveStart3;
		
		protected int stateStep;
		protected kTimer timerState;
		protected bool isShowingIntro;
		protected Tween lastTween;
		
		/// <summary>
		/// Minimum seconds between bonus items. Init sets it from the MoreBonutItems level: 16 s by
		/// default, 11, 7 or 5 s at levels 1 to 3. It is not set in Crossing or Slaughter.
		/// </summary>
		private float bonusTimeLimit;
		private kTimer bonusItemMinimumTimer = new kTimer();
		
		public ModeState modeState
		{
			get;set;
		}
		
		public bool allowClickOnTracks
		{
			get;set;
		}
		
		public bool isFinished 
		{
			get;set;
		}
		
		public bool allowSignalDelay
		{
			get;set;
		}
		
		protected kTimer timerStartBoost;
		
		/// <summary>
		/// Clear runs first in Init and finds the goal by the scene name "Zombie Goal", so that
		/// object must exist or the .transform access throws.
		/// </summary>
		private void Clear()
		{
			finishedTimer = new kTimer();
			zombieWinner = null;
			allowClickOnTracks = true;
			waitForExternalEvent = EndExternalEvent.None;
			modeState = ModeState.Running;
			isFinished = false;
			allowSignalDelay = true;
			gameplayPaused = false;
						
			zombieGoal = GameObject.Find("Zombie Goal").transform;
			Globals.sp.menuAdminBehavior.TransformPanelRoundOver.localScale = Globals.ZeroVector3;
			
			if (lastTween != null)
				lastTween.destroy();
			
			// On the first Init the sprites are still null, since they are assigned later in Init;
			// all three are set together, so checking one is enough.
			if (imageWaveStart1 != null) 
			{
				imageWaveStart1.transform.localScale = Globals.ZeroVector3;
				imageWaveStart2.transform.localScale = Globals.ZeroVector3;
				imageWaveStart3.transform.localScale = Globals.ZeroVector3;
			}
		}
		

		public ZombieBehavior GetZombieWinner()
		{
			return zombieWinner;
		}
		
		
		/// <summary>
		/// The base returns 0; modes that count rounds can override it.
		/// </summary>
		public virtual int GetCurrentRound()
		{
			return 0;
		}

		/// <summary>
		/// Depends only on the global mode, not on this instance: Normal and Wave allow bonus
		/// items, and every other mode does not.
		/// </summary>
		public bool AllowsBonusItem ()
		{
			switch (Globals.sp.gameMode)
			{
			case Globals.GameMode.Normal:
			case Globals.GameMode.Wave:
			{
				return true;
			}
			default:
			{
				return false;
			}
			}
		}
		
								
		/// <summary>
		/// This expects Init to have captured the sprites, label and timerState. It moves the goal
		/// to y -800, hides the wave sprites and the level label, and switches off the ZBomb and
		/// Cannon objects.
		/// </summary>
		public virtual void CleanupForMenu()
		{
			if (lastTween != null)
			{
				lastTween.destroy();
				lastTween = null;
			}
			
			zombieGoal.position = new Vector3(0f, -800f);
			imageWaveStart3.transform.localScale = Globals.ZeroVector3;
			imageWaveStart2.transform.localScale = Globals.ZeroVector3;
			imageWaveStart1.transform.localScale = Globals.ZeroVector3;
			stateStep = 0;
			timerState.Stop();
			isShowingIntro = false;
			
			labelLevelText1.text = "";
			labelLevelText1.Commit();
			labelLevelText1Transform.localScale = Globals.ZeroVector3;
			DisableEquipmentBonus(Equipment.Type.ZBomb);
			DisableEquipmentBonus(Equipment.Type.Cannon);
		}
		
		
		/// <summary>
		/// Only ZBomb, which maps to prefabEquipForcefield2, and Cannon have an object to hide; any
		/// other type does nothing.
		/// </summary>
		public void DisableEquipmentBonus(Equipment.Type type)
		{
			if (type == Equipment.Type.ZBomb)
				NGUITools.SetActive(Globals.sp.adminBehavior.prefabEquipForcefield2, false);
			if (type == Equipment.Type.Cannon)
				NGUITools.SetActive(Globals.sp.adminBehavior.equipCannonBehaviorLeft.gameObject, false);
		}
		
		/// <summary>
		/// Fast zombies get 6–12 and shield zombies 11–18. Normal, fatso and spawn zombies get
		/// 12–21, which is also the value any unlisted type keeps from the defaults above.
		/// </summary>
		public virtual void GetZombieSpeed (ZombieBehavior.ZombieType type, out int minTime, out int maxTime)
		{
			minTime = 12;
			maxTime = 21;
			
			switch (type)
			{
			case ZombieBehavior.ZombieType.normal:
				minTime = 12;
				maxTime = 21;
				break;
			case ZombieBehavior.ZombieType.fast:
				minTime = 6;
				maxTime = 12;
				break;
			case ZombieBehavior.ZombieType.fatso:
				minTime = 12;
				maxTime = 21;
				break;
			case ZombieBehavior.ZombieType.shield:
				minTime = 11;
				maxTime = 18;
				break;
			case ZombieBehavior.ZombieType.spawn:
				minTime = 12;
				maxTime = 21;
				break;
			}
		}
		
		
		public virtual void RegisterKill()
		{
		}
		
		
		/// <summary>
		/// Called only from FinishedStep1: it blocks track clicks, hides the pause button, starts
		/// the emitter's first finishing step and stops the crowd.
		/// </summary>
		protected void DoStandardFinishingInstructions()
		{
			Globals.sp.ingameButtonBehavior.HidePauseButton();
			allowClickOnTracks = false;
			Globals.sp.zombieEmitterBehavior.DoFinishedStep1();
			Globals.sp.audienceBehavior.StopCheering();
		}
		
		
		/// <summary>
		/// This starts the cooldown that ShouldGetBonusItemNow checks; Init sets its length.
		/// </summary>
		public void StartBonusItemLimitTimer()
		{
			bonusItemMinimumTimer.Start(bonusTimeLimit);
		}
		
		/// <summary>
		/// Refuses while the cooldown is running. Otherwise domain = max(gameProgress, 2) × 5, and
		/// an item is given when a roll in 0..domain is at most comboCount. In Wave mode with
		/// progress above 2, an extra roll of 0 refuses first. Example: gameProgress 4 and
		/// comboCount 3 give a domain of 20, so only rolls of 3 or less succeed.
		/// </summary>
		public bool ShouldGetBonusItemNow(int comboCount)
		{
			if (bonusItemMinimumTimer.IsRunning() && !bonusItemMinimumTimer.done)
				return false;
			
			int domain = gameProgress;
			if (domain > 2 && Globals.sp.gameMode == Globals.GameMode.Wave && kTools.sp.Random(0, 3) == 0)
				return false;
			
			// Progress below 2 is raised to 2, so the domain is never less than 10.
			if (domain < 2)
				domain = 2;
			
			domain *= 5;
			return kTools.sp.Random(0, domain) <= comboCount;
		}
		

		
		/// <summary>
		/// Clear has to run first because it finds zombieGoal, which is used just below. When
		/// isStartingNewMode is false, the timers, label and sprites from the earlier Init are
		/// reused. Outside Crossing and Slaughter, selected equipment is applied: ZBomb and Cannon
		/// turn on their objects and record 1 in currentGameStats, while KillsBonus250 and
		/// FasterTrains are used up as soon as the round starts.
		/// </summary>
		public virtual void Init(ZombieEmitterBehavior ze, bool isStartingNewMode)
		{
			Clear();
			Globals.sp.audienceBehavior.StopCheering();
			
			const float zombiesYBuffer = -42f;
			// z = 2 + (-42 + 24) / halfHeight = 2 - 18 / halfHeight; for example, a half height of
			// 320 gives 1.94375.
			zombieGoal.position = new Vector3(0, zombiesYBuffer, 2f + (zombiesYBuffer + 24) / Globals.sp.currentPlatform.OriginalScreenHalfHeight);
			AdjustPosition.AdjustPositionOn(zombieGoal);
			
			zeb = ze;
			// The destination is read after AdjustPositionOn has moved the goal, and it sits 48
			// units above that position.
			zeb.zombieDestination = zombieGoal.position + new Vector3(0f, 48f, 0f);
			
			if (isStartingNewMode)
			{
				levelTimer = new kTimer();

				labelLevelText1 = Globals.sp.zombieEmitterBehavior.LabelLevelText;
				labelLevelText1Transform = labelLevelText1.transform;
				labelLevelText1Transform.localPosition = new Vector3(-2000f, -2000f, labelLevelText1Transform.localPosition.z);

				imageWaveStart1 = Globals.sp.zombieEmitterBehavior.SpriteWave1;
				imageWaveStart2 = Globals.sp.zombieEmitterBehavior.SpriteWave2;
				imageWaveStart3 = Globals.sp.zombieEmitterBehavior.SpriteWave3;

				timerState = new kTimer();
				timerStartBoost = new kTimer();
			}
			
			timerState.Stop();
			stateStep = 0;
			
			showClock = true;
			CutoffPoint = 300f;
			MaxDifficultyLimit = 1200f;
			MinDifficultyModifier = 0.5f;
			
			gameplayPaused = false;
			// The clock is only stopped here; Init does not start it.
			levelTimer.Stop();
			
			//Special Items
			if (Globals.sp.gameMode != Globals.GameMode.Crossing && Globals.sp.gameMode != Globals.GameMode.Slaughter)
			{
				if (Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.ZBomb))
				{
					NGUITools.SetActive(Globals.sp.adminBehavior.prefabEquipForcefield2, true);
					Globals.sp.savegame.currentGameStats.equipForceField2Active = 1;
				}
				else
				{
					Globals.sp.savegame.currentGameStats.equipForceField2Active = 0;
				}
				
				
				if (Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.Cannon))
				{
					NGUITools.SetActive(Globals.sp.adminBehavior.equipCannonBehaviorLeft.gameObject, true);
					Globals.sp.savegame.currentGameStats.equipCannonsActive = 1;
				}
				else
				{
					NGUITools.SetActive(Globals.sp.adminBehavior.equipCannonBehaviorLeft.gameObject, false);
					Globals.sp.savegame.currentGameStats.equipCannonsActive = 0;
				}
				
				
				// The static flag carries the bonus into play, and the item is used up at this
				// point.
				if (Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.KillsBonus250))
				{
					AddonManager.KillsBonus25Active = true;
					Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.KillsBonus250);
				}
				else
				{
					AddonManager.KillsBonus25Active = false;
				}
			}
			
			
			//Special Upgrades
			TrainBehavior.speed = TrainBehavior.RegularSpeed;
			// For each upgrade, levels 3, 2 and 1 replace the default and any other level keeps
			// it; for example, SlowMotion level 2 gives 24 s. Crossing and Slaughter skip this
			// block, so the static values from the last Init in another mode remain.
			if (Globals.sp.gameMode != Globals.GameMode.Crossing && Globals.sp.gameMode != Globals.GameMode.Slaughter)
			{
				bonusTimeLimit = 16f;
				if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.MoreBonutItems) == 3)
					bonusTimeLimit = 5f;
				else if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.MoreBonutItems) == 2)
					bonusTimeLimit = 7f;
				else if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.MoreBonutItems) == 1)
					bonusTimeLimit = 11f;
				
				BonusItemBehavior.SlowMotionTimeLimit = 14f;
				if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.SlowMotion) == 3)
					BonusItemBehavior.SlowMotionTimeLimit = 28f;
				else if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.SlowMotion) == 2)
					BonusItemBehavior.SlowMotionTimeLimit = 24f;
				else if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.SlowMotion) == 1)
					BonusItemBehavior.SlowMotionTimeLimit = 19f;
				
				BonusItemBehavior.FireTrainTimeLimit = 12f;
				if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.FireTrain) == 3)
					BonusItemBehavior.FireTrainTimeLimit = 26f;
				else if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.FireTrain) == 2)
					BonusItemBehavior.FireTrainTimeLimit = 23f;
				else if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.FireTrain) == 1)
					BonusItemBehavior.FireTrainTimeLimit = 18f;
				
				// Level 1 gives 1 point without doubling, level 2 gives 1 point with doubling,
				// level 3 gives 2 points with doubling, and anything else gives 0 with doubling
				// off.
				BonusItemBehavior.MassDeathPoints = 0;
				BonusItemBehavior.doubleMassDeathKillsActive = false;
				if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.MassDeath) == 3)
				{
					BonusItemBehavior.MassDeathPoints = 2;
					BonusItemBehavior.doubleMassDeathKillsActive = true;
				}
				else if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.MassDeath) == 2)
				{
					BonusItemBehavior.MassDeathPoints = 1;
					BonusItemBehavior.doubleMassDeathKillsActive = true;
				}
				else if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.MassDeath) == 1)
				{
					BonusItemBehavior.MassDeathPoints = 1;
				}
				
				// Speed is reset once more before FasterTrains can raise it; the FasterTrains item
				// is used up at this point.
				TrainBehavior.speed = TrainBehavior.RegularSpeed;
				if (Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.FasterTrains))
				{
					TrainBehavior.speed = TrainBehavior.FasterTrainsSpeed;
					Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.FasterTrains);
				}
			}
			
			// This runs on every Init, even right after the Cannon object was turned on above.
			Globals.sp.adminBehavior.equipCannonBehaviorLeft.DeactivateCannon();
		}
		
		
		/// <summary>
		/// This is the entry to the end sequence: Update handles FinishedStep1 on its next call,
		/// and the level clock is paused now.
		/// </summary>
		public virtual void SetGameFinished(ZombieBehavior winner)
		{
			zombieWinner = winner;
			modeState = ModeState.FinishedStep1;
			isFinished = true;
			levelTimer.Pause();
			Globals.sp.tutorialBehaviour.DisableTutorialPowerup(false);
			Globals.sp.tutorialBehaviour.DisableTutorialRailroad();
			
			// Both 1 and -1 count as cannons in use; either is shut down and reset to 0.
			if (Globals.sp.savegame.currentGameStats.equipCannonsActive == 1 || Globals.sp.savegame.currentGameStats.equipCannonsActive == -1)
			{
				Globals.sp.adminBehavior.equipCannonBehaviorLeft.DeactivateCannon();
				Globals.sp.savegame.currentGameStats.equipCannonsActive = 0;
				NGUITools.SetActive(Globals.sp.adminBehavior.equipCannonBehaviorLeft.gameObject, false);
			}
		}
		
		public void OnGamePaused()
		{
			allowClickOnTracks = false;
		}
		
		
		public void OnGameUnPaused()
		{
			allowClickOnTracks = true;
		}

		
		/// <summary>
		/// Returns 0 while Running or in an unknown state and 1 for every finishing step.
		/// skipLevelTimer freezes the clock, but the bonus cooldown still advances. Stages: Step1
		/// runs once; Step2 and Step3 each wait 1 s; Step4 waits for the external answer; Step5
		/// waits until the tutorial does not activate; Step6 runs out the 1 s or 3 s timer; Step7
		/// holds until Init resets the state.
		/// </summary>
		public virtual int Update(bool skipLevelTimer = false)
		{
			if (!skipLevelTimer)
				levelTimer.Update();
			bonusItemMinimumTimer.Update();
			
			if (showClock)
			{
				bool countDown = false;
				if (Globals.sp.gameMode == Globals.GameMode.Slaughter)
					countDown = true;
				if (Globals.sp.gameMode == Globals.GameMode.Crossing)
					countDown = true;
				
				// Crossing and Slaughter show the clock counting down, Crossing rounded up.
				Globals.sp.gameClock.text = levelTimer.GetClockString(countDown, false, false, false, Globals.sp.gameMode == Globals.GameMode.Crossing);
				Globals.sp.gameClock.Commit();
			}
			
			switch (modeState)
			{
			case ModeState.Running:
			{
				return 0;
			}
			case ModeState.FinishedStep1:
			{
				// This case runs once because it moves to FinishedStep2 within the same call.
				DoStandardFinishingInstructions();
				if (Globals.sp.gameMode == Globals.GameMode.Crossing)
				{
					// In Crossing, having no zombie winner means the player won. Every other mode
					// plays the zombie-win sound whatever happened.
					bool winning = true;
					if (zombieWinner != null)
						winning = false;
					if (winning)
						Globals.sp.audioManager.PlayCrossingPlayerWin();
					else
						Globals.sp.audioManager.PlayZombieWins();
				}
				else
					Globals.sp.audioManager.PlayZombieWins();
				modeState = ModeState.FinishedStep2;
				
				if (zombieWinner != null)
					zombieWinner.StartAnimWin();

				finishedTimer.Start(1f);
				return 1;
			}
			case ModeState.FinishedStep2:
			{
				finishedTimer.Update();
				if (finishedTimer.done)
				{
					Globals.sp.zombieEmitterBehavior.DoFinishedStep2(false);
					finishedTimer.Start(1f);
					modeState = ModeState.FinishedStep3;
					Globals.sp.audioManager.PlayBonusBoo();
				}
				return 1;
			}
			case ModeState.FinishedStep3:
			{
				finishedTimer.Update();
				if (finishedTimer.done)
				{
					// After the second 1 s, round-over processing runs and the timer stops, ready
					// for FinishedStep4 to start it again.
					Globals.sp.ingameButtonBehavior.DoRoundOverProcessing();
					finishedTimer.Stop();
					modeState = ModeState.FinishedStep4;
				}
				return 1;
			}
			case ModeState.FinishedStep4:
			{
				// The timer started here does not tick until FinishedStep6, so a tutorial pause in
				// FinishedStep5 does not use up the delay.
				if (waitForExternalEvent != EndExternalEvent.Wait)
				{
					if (waitForExternalEvent == EndExternalEvent.FinishededNo)
					{
						KillAllZombies();
						finishedTimer.Start(3f);
					}
					else
					{
						finishedTimer.Start(1f);
						System.GC.Collect();
					}
					modeState = ModeState.FinishedStep5;
				}
				return 1;
			}
			case  ModeState.FinishedStep5:
			{
				// The sequence stays here as long as ActivateTutorialDied returns true.
				if (!Globals.sp.tutorialBehaviour.ActivateTutorialDied())
					modeState = ModeState.FinishedStep6;
				return 1;
			}
			case ModeState.FinishedStep6:
			{
				// The delay only counts down while the answer is something other than Wait.
				if (waitForExternalEvent != EndExternalEvent.Wait)
				{
					finishedTimer.Update();
					if (finishedTimer.done)
					{
						ShowPlayScreen();
						modeState = ModeState.FinishedStep7;
						finishedTimer.Stop();
					}
				}
				return 1;
			}
			case ModeState.FinishedStep7:
			{
				return 1;
			}
			default:
			{
				return 0;
			}
			}
		}
		
		
		/// <summary>
		/// 50 or more kills in the current game opens the slot machine instead of the play screen;
		/// 49 kills goes to the play screen.
		/// </summary>
		protected void ShowPlayScreen()
		{
			if (Globals.sp.savegame.currentGameStats.numZombiesKilled >= 50)
			{
				Globals.sp.menuAdminBehavior.TheSlotMachineBehaviour.Show();
				return;
			}
			Globals.sp.playScreenBehavior.Show(Globals.sp.gameMode, true, 0f);
			return;
		}
		
		
		/// <summary>
		/// Idle zombies are skipped; the flag chooses between forcefield death and prize death for
		/// the others.
		/// </summary>
		public void KillAllZombies(bool isMassForcefieldDeath = false)
		{
			foreach (ZombieBehavior zombie in Globals.sp.zombieEmitterBehavior.zombies)
			{
				if (zombie.state != ZombieBehavior.ZombieState.idle)
				{
					if (isMassForcefieldDeath)
						zombie.DeathByForcefield();
					else
						zombie.DeathByPrize();
				}
			}
		}
		
		
		/// <summary>
		/// Only one of pushDirX or pushDirY is written, and the other keeps the caller's value. The
		/// push points away from the rail, for example a rail at y 100 and a zombie at y 50 give
		/// pushDirY -1. The sign flips when the zombie is inside the goal area.
		/// </summary>
		public virtual void GetFatsoSpawnDirection(ref bool horz, ref float pushDirX, ref float pushDirY, TrainBehavior trainBehavior, Transform trans)
		{
			if (trainBehavior.railBehavior.isHorizontal)
			{
				if (trainBehavior.rails.transform.position.y > trans.position.y)
					pushDirY = -1f;
				else
					pushDirY = 1f;
				horz = true;
			}
			else
			{
				if (trainBehavior.rails.transform.position.x > trans.position.x)
					pushDirX = -1f;
				else
					pushDirX = 1f;
				horz = false;
			}
			
			// The goal check goes through Globals.sp.currentGameMode, which need not be this
			// instance.
			if (Globals.sp.currentGameMode.IsPositionWithinGoalArea(trans.position))
			{
				if (horz)
					pushDirY *= -1f;
				else
					pushDirX *= -1f;
			}
		}
		
		
		/// <summary>
		/// Direction 0 places the zombie at the left edge (x -470..-450), 1 at the right edge (x
		/// 460..480), 2 in the top band (y 190..220) and 3 in the bottom band (y -300..-280). Spawn
		/// zombies keep their direction and position, and any other direction value leaves the
		/// position unchanged.
		/// </summary>
		public virtual void SetupZombieStartingPosition(ZombieBehavior zombie)
		{
			if (zombie.type != ZombieBehavior.ZombieType.spawn)
				zombie.direction = kTools.sp.Random(0, 3);
			
			switch (zombie.direction)
			{
			case 0:
				if (zombie.type != ZombieBehavior.ZombieType.spawn)
					zombie.trans.position = new Vector3(kTools.sp.Random(-470, -450), kTools.sp.Random(-290, 210), 2f);
				break;
			case 1:
				if (zombie.type != ZombieBehavior.ZombieType.spawn)
					zombie.trans.position = new Vector3(kTools.sp.Random(460, 480), kTools.sp.Random(-290, 210), 2f);
				break;
			case 2:
				if (zombie.type != ZombieBehavior.ZombieType.spawn)
					zombie.trans.position = new Vector3(kTools.sp.Random(-440, 440), kTools.sp.Random(190, 220), 2f);
				break;
			case 3:
				if (zombie.type != ZombieBehavior.ZombieType.spawn)
					zombie.trans.position = new Vector3(kTools.sp.Random(-440, 440), kTools.sp.Random(-300, -280), 2f);
				break;
			}
			
		}
		
		
		/// <summary>
		/// Bounds are strict, 20 units either way. Crossing and Slaughter check only y, as a
		/// horizontal band; other modes check a box. For a destination of (0, 6), the point (25,
		/// 10) is inside only in Crossing and Slaughter.
		/// </summary>
		public virtual bool IsPositionWithinGoalArea(Vector3 pos)
		{
			if (Globals.sp.gameMode == Globals.GameMode.Crossing || Globals.sp.gameMode == Globals.GameMode.Slaughter)
			{
				if (pos.y > zeb.zombieDestination.y - 20f && pos.y < zeb.zombieDestination.y + 20f)
					return true;
			}
			else if (pos.x > zeb.zombieDestination.x - 20f && pos.x < zeb.zombieDestination.x + 20f && pos.y > zeb.zombieDestination.y - 20f && pos.y < zeb.zombieDestination.y + 20f)
				return true;
			
			return false;
		}
		
		
		/// <summary>
		/// Names containing "Left" (case-sensitive) get the horizontal prefab, and all others get
		/// the vertical one. The train is created and set up before the rail, and this method does
		/// not position it.
		/// </summary>
		protected void AddRails(string name, Vector3 pos)
		{
			bool isHoriz = false;
			
			GameObject tempRail;
			if (name.Contains("Left"))
			{
				tempRail = UnityEngine.Object.Instantiate(zeb.standardRailPrefabLeft) as GameObject;
				isHoriz = true;
			}
			else
			{
				tempRail = UnityEngine.Object.Instantiate(zeb.standardRailPrefabUp) as GameObject;
			}
			
			tempRail.name = "Rail " + name;
			tempRail.transform.position = pos;

			GameObject tempTrain = UnityEngine.Object.Instantiate(zeb.standardTrain) as GameObject;
			tempTrain.name = "Train " + name;

			TrainBehavior trainScript = tempTrain.GetComponent<TrainBehavior>();
			trainScript.SetupTrain();
		
			RailBehavior railScript = tempRail.GetComponent<RailBehavior>();
			railScript.SetupRail();
			
			tk2dSprite tkRail = tempRail.transform.FindChild("Rail").GetComponent<tk2dSprite>();
			if (Globals.sp.options.selectedArena != 0)
				tkRail.SetSprite(isHoriz ? Globals.sp.adminBehavior.spriteIdRailHorizontal2 : Globals.sp.adminBehavior.spriteIdRailVertical2);
			// Alpha starts at 0 so the 0.5 s tween fades the rail in to full white.
			tkRail.color = new Color(1f, 1f, 1f, 0f);
			Go.to(tkRail, 0.5f, new TweenConfig().colorProp("color", Color.white, false));
			
			if (Globals.sp.gameMode == Globals.GameMode.Crossing)
			{
				BoxCollider boxCollider = tempRail.GetComponent<BoxCollider>();
				// Crossing adds 100 to the collider's y size.
				boxCollider.size += new Vector3(0, 100, 0);
			}
		}
		
	}
}
