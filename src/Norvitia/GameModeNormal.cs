/*
 * Runs the normal endless zombie mode. Init adds rails when a new mode starts, spends any selected
 * kill-boost and startup-powerup equipment, and starts either the first-time tutorial coroutine or
 * the intro. Each Update first defers to the base class, then runs the tutorial or the intro, and
 * only after that tops up the active zombies of each type to the targets for the current stage.
 * The stage, gameProgress, rises as kills pass the levelProgressReq thresholds, and the gap
 * between spawns shrinks as the kill count grows. The tutorial coroutine gives control to the
 * intro by setting isShowingIntro and stateStep.
 */
using UnityEngine;
using System.Collections;

namespace Norvitia
{
	public class GameModeNormal : GameModeBase
	{	
		/// <summary>
		/// This is the last index of the ten-entry stage tables, so gameProgress stops at 9 and
		/// levelProgressReq[9] is never checked.
		/// </summary>
		private const int MaxGameProgress = 9;
		
		/// <summary>
		/// Total kills needed to leave each stage. For example, at stage 0, reaching 7 kills moves
		/// progress to stage 1. Init may lower the first entry to 1.
		/// </summary>
		private int[] levelProgressReq 	= new int[] 	{7, 20, 40, 70, 90, 130, 180, 260, 370, 580};
		/// <summary>
		/// This table and the three below it hold, per stage, how many zombies of each type should
		/// be active at once. At stage 7, for example, the targets are 5 normal, 16 fast, 1 fatso
		/// and 2 shield.
		/// </summary>
		private int[] levelReqNormal 	= new int[] 	{4, 7, 12, 11, 8, 5, 6, 5, 5, 6};		
		private int[] levelReqFast 		= new int[] 	{0, 0, 1, 3, 7, 12, 16, 16, 16, 17};		
		private int[] levelReqFatso 	= new int[] 	{0, 0, 0, 0, 1, 0, 1, 2, 2, 2};
		private int[] levelReqShield 	= new int[] 	{0, 0, 0, 0, 0, 0, 0, 2, 2, 3};
		
		/// <summary>
		/// Paces spawning so that at most one zombie appears each time it expires.
		/// </summary>
		private kTimer timerNewZombie = new kTimer();
		
		public GameModeNormal()
		{		
		}
		
		private bool isShowingMainTutorial = false;
		private float WaitBetweenZombies = 0.0f;
		
		public override void Init(ZombieEmitterBehavior ze, bool isStartingNewMode)
		{
			base.Init(ze, isStartingNewMode);
			
			// Players whose saved kill total for the current mode is 250 or more leave stage 0
			// after a single kill.
			if(Globals.sp.savegame.allGameStats.zombieKillsInCurrentMode >= 250)
			{
				levelProgressReq[0] = 1;
			}
			
			gameProgress = 0;
			
			// Rails are only added on a fresh start of the mode, and SetRails applies them
			// afterwards.
			if(isStartingNewMode)
			{
				AddRails("Left (1)", 	new Vector3(0.0f, 	65, 	10));
				AddRails("Left (2)", 	new Vector3(0.0f, 	-120, 	10));
				AddRails("Up (1)",		new Vector3(-179, 	-16, 	10));
				AddRails("Up (2)", 		new Vector3(179, 	-16, 	10));
			
				Globals.sp.adminBehavior.SetRails();
			}
			
			Globals.sp.audioManager.LevelStart();
			
			// KillBoost2 is checked first, so if both boosts are selected only KillBoost2 is
			// applied and consumed.
			if(Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.KillBoost2))
			{
				AddonManager.KillBoostAmount = AddonManager.KillBoost2Count;
				Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.KillBoost2);
			}
			else if(Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.KillBoost1))
			{
				AddonManager.KillBoostAmount = AddonManager.KillBoost1Count;
				Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.KillBoost1);
			}
			else
			{
				AddonManager.KillBoostAmount = 0;
			}
			
			if(AddonManager.KillBoostAmount > 0)
			{
				// Example: a base of 125 points at upgrade level 3 becomes 225. The divide and
				// multiply by 10 then truncate it to a multiple of 10, giving 220. Upgrade levels
				// 1 and 2 both use 1.4.
				AddonManager.KillBoostPoints = AddonManager.KillBoostAmount * AddonManager.KillBoostPointsPerKill;

				int scorebonusLevel = Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.ScoreBonus);
				if(scorebonusLevel == 3)			AddonManager.KillBoostPoints = (int)(AddonManager.KillBoostPoints * 1.8f);
				else if(scorebonusLevel == 2)		AddonManager.KillBoostPoints = (int)(AddonManager.KillBoostPoints * 1.4f);
				else if(scorebonusLevel == 1)		AddonManager.KillBoostPoints = (int)(AddonManager.KillBoostPoints * 1.4f);

				AddonManager.KillBoostPoints = AddonManager.KillBoostPoints/10;
				AddonManager.KillBoostPoints = AddonManager.KillBoostPoints*10;
				Globals.sp.scoreBehavior.AddPoints(AddonManager.KillBoostPoints, true);

				// Step -1 makes DoIntro count the kill display up during this 2-second boost
				// timer.
				stateStep = -1;
				timerStartBoost.Start(2.0f);
			}
			
			// The points were already added above. KillBoostAmount is kept because DoIntro still
			// needs it.
			AddonManager.KillBoostPoints = 0;
			
			if(Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.StartupPowerup))
			{
				Globals.sp.zombieEmitterBehavior.ActivateBonusItem();
				Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.StartupPowerup);
			}
						
			// First-time players get the tutorial instead of the intro. The extra 14 seconds match
			// the coroutine's waits, which add up to 14.1 seconds.
			isShowingIntro = true;
			if(!Globals.sp.options.shownMainTutorial)
			{
				isShowingIntro = false;
				isShowingMainTutorial = true;
				
				Globals.sp.tutorialBehaviour.WAIT_RAILROAD_TIME += 14.0f;
				Globals.sp.adminBehavior.StartCoroutine(DoMainTutorial());
			}

			// The first zombie can spawn 0.2 seconds after the intro ends.
			WaitBetweenZombies = 0.2f;
			timerNewZombie.Start(WaitBetweenZombies);
		}
		
		/// <summary>
		/// Pulses zombieGoal, shows two messages one after the other at different heights, removes
		/// the pulse, then hands over to the intro at step 0 and marks the tutorial as shown.
		/// </summary>
		private IEnumerator DoMainTutorial()
		{
			yield return new WaitForSeconds(1.0f);
			lastTween = Go.to(zombieGoal, 0.5f, new TweenConfig().scale(Vector3.one * 1.2f, false).setEaseType(EaseType.SineInOut).setIterations(-1, LoopType.PingPong));

			yield return new WaitForSeconds(2.3f);
			labelLevelText1.text = Globals.sp.GameTextCore.GetText("ZOMBIES WALK");
			labelLevelText1.Commit();
			labelLevelText1Transform.localScale = Globals.ZeroVector3;
			labelLevelText1Transform.localPosition = new Vector3(0, 64, labelLevelText1Transform.localPosition.z);

			Go.to(labelLevelText1Transform, 0.3f, new TweenConfig().scale(Vector3.one, false).setEaseType(EaseType.SineOut));			
		
			yield return new WaitForSeconds(6.0f);
			Go.to(labelLevelText1Transform, 0.3f, new TweenConfig().scale(Vector3.zero, false).setEaseType(EaseType.SineIn));			
						
			yield return new WaitForSeconds(0.5f);
			labelLevelText1.text = Globals.sp.GameTextCore.GetText("ZOMBIES STOP THEM");
			labelLevelText1.Commit();
			labelLevelText1Transform.localScale = Globals.ZeroVector3;
			labelLevelText1Transform.localPosition = new Vector3(0, -122, labelLevelText1Transform.localPosition.z);

			Go.to(labelLevelText1Transform, 0.3f, new TweenConfig().scale(Vector3.one, false).setEaseType(EaseType.SineOut));			
		
			yield return new WaitForSeconds(4.0f);
			Go.to(labelLevelText1Transform, 0.3f, new TweenConfig().scale(Vector3.zero, false).setEaseType(EaseType.SineIn));			
						
			// The pulse tween was set to loop forever (-1 iterations), so it must be destroyed
			// here and the goal's scale reset.
			if(lastTween != null)
				lastTween.destroy();

			zombieGoal.localScale = Vector3.one;

			yield return new WaitForSeconds(0.3f);
			
			isShowingMainTutorial = false;
			isShowingIntro = true;
			
			labelLevelText1.text = string.Empty;
			labelLevelText1.Commit();
			
			stateStep = 0;
			timerState.Start(0.01f);
			
			Globals.sp.options.shownMainTutorial = true;
			
			yield return null;
		}
		
	    /// <summary>
	    /// Returns true while the intro is still playing and false once it has finished. Steps: -1
	    /// counts up the boost kills, 0 shows the start message for 2.2 seconds, 1 waits 1 second
	    /// for it to shrink, 2 to 5 run the wave-start images and start the level timer.
	    /// </summary>
	    private bool DoIntro()
	    {
			timerState.Update();
			timerStartBoost.Update();
		
			float rotationTime = 0.3f;
			float waitBeforeShowingZombies = rotationTime + 0.4f;
		
			if(stateStep == -1)
			{
				if(!timerStartBoost.done && timerStartBoost.IsRunning())
				{
					// The display counts up in step with the timer. For example, 50 boost kills at
					// progress 0.5 shows 25.
					Globals.sp.savegame.currentGameStats.numZombiesKilled = (int)(AddonManager.KillBoostAmount * timerStartBoost.GetProgress());
					Globals.sp.scoreBehaviorKills.UpdateKillCount();
				}
				else
				{
					Globals.sp.savegame.currentGameStats.numZombiesKilled = 0;
					stateStep = 0;
					
					// After the count-up, the display is reset to 0 and each boost kill is
					// registered for real through the admin behavior.
					for(int i = 0; i < AddonManager.KillBoostAmount; i++)
					{
						Globals.sp.adminBehavior.RegisterZombieKill(null, AdminBehavior.ZombieKillType.KillBoost, ZombieBehavior.ZombieType.none);
					}

					Globals.sp.scoreBehaviorKills.UpdateKillCount();
				}
			}
			else if(stateStep == 0)
			{
				if(!timerState.IsRunning())
				{
					timerState.Start(2.2f);
					
					labelLevelText1.text = Globals.sp.GameTextCore.GetText("KILL ALL ZOMBIES");
					labelLevelText1.Commit();
					labelLevelText1Transform.localScale = Globals.ZeroVector3;
					labelLevelText1Transform.localPosition = new Vector3(0, 0, labelLevelText1Transform.localPosition.z);
					
					lastTween = Go.to(labelLevelText1Transform, 1.0f, new TweenConfig().setDelay(1.0f).scale(Vector3.one, false).setEaseType(EaseType.BackOut));
				}
					
				if(timerState.IsRunning() && timerState.done)
				{
					lastTween = Go.to(labelLevelText1Transform, 0.7f, new TweenConfig().scale(0.0f, false).setEaseType(EaseType.BackIn));	
					
					Globals.sp.savegame.currentGameStats.numPerfectRounds = 0;
					timerState.Start(1.0f);
					stateStep = 1;
				}
			}
			else if(stateStep == 1)
			{
				if(timerState.IsRunning() && timerState.done)
				{
					timerState.Stop();
					stateStep = 2;
				}
			}
			
			// This is a plain if rather than else if, so when step 1 finishes, step 2 runs in the
			// same call.
			if(stateStep == 2)
			{
				imageWaveStart3.transform.localScale = Globals.ZeroVector3;
				imageWaveStart2.transform.localScale = Globals.ZeroVector3;
				imageWaveStart1.transform.localScale = Globals.ZeroVector3;

				timerState.Stop();
				timerState.Start(0.1f);
				stateStep = 3;
			}				
			else if(stateStep == 3)
			{		
				if(timerState.done)
				{
					imageWaveStart3.transform.localScale = Globals.ZeroVector3;
					
					timerState.Stop();
					timerState.Start(0.1f);
					stateStep = 4;
				}
			}
			else if(stateStep == 4)
			{		
				if(timerState.done)
				{
					imageWaveStart2.transform.localScale = Globals.ZeroVector3;		
					lastTween = Go.to(imageWaveStart1.transform, rotationTime, new TweenConfig().scale(Vector3.one, false).setEaseType(EaseType.Linear));
				
					timerState.Stop();
					timerState.Start(waitBeforeShowingZombies);
					
					Globals.sp.audioManager.PlayRoundStartDelay(0.25f);
					Globals.sp.audioManager.LevelGameplayStart();
					// Gameplay timing starts here, at the moment the wave-start image appears.
					levelTimer.Start(0.0f);
					
					stateStep = 5;
				}
			}
			else if(stateStep == 5)
			{
				if(timerState.done)
				{
					imageWaveStart3.transform.localScale = Globals.ZeroVector3;
					imageWaveStart2.transform.localScale = Globals.ZeroVector3;
					imageWaveStart1.transform.localScale = Globals.ZeroVector3;
				
					isShowingIntro = false;
					timerState.Stop();
					stateStep = 0;
					
					// The left cannon is only activated, and its equipment consumed, when the stat
					// is exactly 1.
					if(Globals.sp.savegame.currentGameStats.equipCannonsActive == 1)
					{
						Globals.sp.adminBehavior.equipCannonBehaviorLeft.ActivateCannon();
						Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.Cannon);
					}
					
					return false;
				}
			}
		
			// Reached while step 5 is still waiting, so the intro is not yet finished.
			if(stateStep >= 5)
				return false;
			
			return true;
		}
		
		/// <summary>
		/// Returns 1 only when the base class reports 1. Spawning is held back during the tutorial
		/// and the intro.
		/// </summary>
		public override int Update(bool skipLevelTimer = false)
		{
			if(base.Update(skipLevelTimer) == 1)
				return 1;
			
			if(isShowingMainTutorial)
				return 0;
			
			if(isShowingIntro)
				if(DoIntro())
					return 0;

			ZombieBehavior.ZombieType typeToSpawn = ZombieBehavior.ZombieType.none;
			
			// The first type below its target wins, in the order normal, fast, shield, fatso, so
			// at most one type is picked per call.
			if(zeb.numActiveZombiesNormal < levelReqNormal[gameProgress])
			{
				typeToSpawn = ZombieBehavior.ZombieType.normal;
			}
			else if(zeb.numActiveZombiesFast < levelReqFast[gameProgress])
			{
				typeToSpawn = ZombieBehavior.ZombieType.fast;
			}
			else if(zeb.numActiveZombiesShield < levelReqShield[gameProgress])
			{
				typeToSpawn = ZombieBehavior.ZombieType.shield;
			}
			else if(zeb.numActiveZombiesFatso < levelReqFatso[gameProgress])
			{
				typeToSpawn = ZombieBehavior.ZombieType.fatso;
			}
			
			timerNewZombie.Update();
			
			// When the timer expires and a type is needed, the timer restarts even if no free
			// zombie was available.
			if(typeToSpawn != ZombieBehavior.ZombieType.none && timerNewZombie.IsRunning() && timerNewZombie.done)
			{
				ZombieBehavior zombie = zeb.GetFreeZombie();
				if(zombie != null)
				{
					zombie.SetZombieReady(typeToSpawn);
				}
				
				// Gap between spawns: over 250 kills it is 0.16, over 500 it is 0.14, over 750 it
				// is 0.10, over 1000 it is 0.05, over 1500 it is 0.02. At 250 or fewer it keeps
				// its current value, 0.2 from Init.
				if(Globals.sp.savegame.currentGameStats.numZombiesKilled > 1500)
					WaitBetweenZombies = 0.02f;
				else if(Globals.sp.savegame.currentGameStats.numZombiesKilled > 1000)
					WaitBetweenZombies = 0.05f;
				else
				if(Globals.sp.savegame.currentGameStats.numZombiesKilled > 750)
					WaitBetweenZombies = 0.10f;
				else
				if(Globals.sp.savegame.currentGameStats.numZombiesKilled > 500)
					WaitBetweenZombies = 0.14f;
				else
				if(Globals.sp.savegame.currentGameStats.numZombiesKilled > 250)
					WaitBetweenZombies = 0.16f;
					
				timerNewZombie.Start(WaitBetweenZombies);
			}
			
			// Progress moves up at most one stage per call. The bonus-item combo count is 2 for
			// stages 1 and 2, 4 for stages 3 to 6, and 8 for stages 7 to 9.
			if(gameProgress < MaxGameProgress)
			{
				if(Globals.sp.savegame.currentGameStats.numZombiesKilled >= levelProgressReq[gameProgress])
				{
					gameProgress++;
					if(gameProgress < 3)
					{
						TrainBehavior.ComboCountBonusItem = 2;
					}
					else
					if(gameProgress < 7)
					{
						TrainBehavior.ComboCountBonusItem = 4;
					}
					else
					{
						TrainBehavior.ComboCountBonusItem = 8;
					}
				}
			}
						
			return 0;
		}
		
		/// <summary>
		/// Spawn-type zombies keep their existing direction and position. Other zombies get a
		/// random direction and a position just outside that edge, at z 2.
		/// </summary>
		public override void SetupZombieStartingPosition(ZombieBehavior zombie)
		{
			if(zombie.type != ZombieBehavior.ZombieType.spawn)
				zombie.direction = kTools.sp.Random(0, 3);

			// Below 50 kills, left becomes top and right becomes bottom, so zombies only enter
			// from the top and bottom edges.
			if(Globals.sp.savegame.currentGameStats.numZombiesKilled < 50)
			{
				if(zombie.direction == 0)			zombie.direction = 2;
				if(zombie.direction == 1)			zombie.direction = 3;
			}
			
			switch(zombie.direction)
			{
				case 0:
					if(zombie.type != ZombieBehavior.ZombieType.spawn)
					{
						zombie.trans.position = new Vector3(kTools.sp.Random(-470, 	-450), 	kTools.sp.Random(-290, 210), 	2);	// left
					}
					break;
				case 1:
					if(zombie.type != ZombieBehavior.ZombieType.spawn)
					{
						zombie.trans.position = new Vector3(kTools.sp.Random(460, 	480), 	kTools.sp.Random(-290, 210), 	2);	// right
					}
					break;
				case 2:
					if(zombie.type != ZombieBehavior.ZombieType.spawn)
					{
						zombie.trans.position = new Vector3(kTools.sp.Random(-440, 	440), 	kTools.sp.Random(190, 220), 	2);	// top
					}
					break;
				case 3:
					if(zombie.type != ZombieBehavior.ZombieType.spawn)
					{
						zombie.trans.position = new Vector3(kTools.sp.Random(-440, 	440), 	kTools.sp.Random(-300, -280), 	2);	// bottom
					}
					break;
			}
		}
		
		/// <summary>
		/// Adds nothing to the base check.
		/// </summary>
		public override bool IsPositionWithinGoalArea(Vector3 pos)
		{
			return base.IsPositionWithinGoalArea(pos);
		}
	}
}
