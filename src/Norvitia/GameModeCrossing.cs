using UnityEngine;

namespace Norvitia
{
	// Crossing: keep every zombie from reaching the goal line until the countdown runs out. One
	// zombie at the goal ends the game as lost (ZombieBehavior calls SetGameFinished with itself);
	// the clock reaching zero ends it as won (SetGameFinished(null), PlayCrossingPlayerWin).
	public class GameModeCrossing : GameModeBase
	{
		private const float RoundLength = 180f;
		private const float ProgressStep = 30f;
		private const int MaxProgress = 5;
		private const float WaitBetweenZombies = 0.4f;

		private int lastBeep;

		public override void Init(ZombieEmitterBehavior ze, bool isStartingNewMode)
		{
			base.Init(ze, isStartingNewMode);
			if (isStartingNewMode)
			{
				AddRails("Left (1)", new Vector3(0f, 65f, 10f));
				AddRails("Left (2)", new Vector3(0f, -120f, 10f));
				AddRails("Up (1)", new Vector3(-179f, -16f, 10f));
				AddRails("Up (2)", new Vector3(179f, -16f, 10f));
				Globals.sp.adminBehavior.SetRails();
			}
			Globals.sp.audioManager.LevelStart();
			gameProgress = 0;
			lastBeep = 0;
			// The clock counts down (GameModeBase.Update), so it holds the full time during the intro.
			levelTimer.Start(RoundLength);
			levelTimer.Pause();
			isShowingIntro = true;
		}

		public override void SetGameFinished(ZombieBehavior winner)
		{
			base.SetGameFinished(winner);
			if (winner == null)
				Globals.sp.savegame.allGameStats.crossingModeHasBeaten = 1;
		}

		public override int Update(bool skipLevelTimer = false)
		{
			if (base.Update(skipLevelTimer) == 1)
				return 1;
			timerState.Update();
			if (isShowingIntro)
			{
				DoIntro("ZOMBIES STOP THEM");
				return 0;
			}

			if (levelTimer.done)
			{
				SetGameFinished(null);
				return 0;
			}

			int left = (int)System.Math.Ceiling(RoundLength - levelTimer.GetSeconds());
			if (left <= 5 && left != lastBeep)
			{
				lastBeep = left;
				Globals.sp.audioManager.PlayClockBeep();
			}

			gameProgress = System.Math.Min(MaxProgress, (int)(levelTimer.GetSeconds() / ProgressStep));
			if (timerState.IsRunning() && !timerState.done)
				return 0;
			if (zeb.numActiveZombies < 5 + 2 * gameProgress)
			{
				ZombieBehavior zombie = zeb.GetFreeZombie();
				if (zombie != null)
					zombie.SetZombieReady(GetZombieType());
			}
			timerState.Start(WaitBetweenZombies);
			return 0;
		}

		private void DoIntro(string textKey)
		{
			if (stateStep == 0)
			{
				if (!timerState.IsRunning())
				{
					timerState.Start(2.2f);
					labelLevelText1.text = Globals.sp.GameTextCore.GetText(textKey);
					labelLevelText1.Commit();
					labelLevelText1Transform.localScale = Globals.ZeroVector3;
					labelLevelText1Transform.localPosition = new Vector3(0f, 0f, labelLevelText1Transform.localPosition.z);
					lastTween = Go.to(labelLevelText1Transform, 1f, new TweenConfig().setDelay(1f).scale(Vector3.one, false).setEaseType(EaseType.BackOut));
				}
				else if (timerState.done)
				{
					lastTween = Go.to(labelLevelText1Transform, 0.7f, new TweenConfig().scale(0f, false).setEaseType(EaseType.BackIn));
					timerState.Start(1f);
					stateStep = 1;
				}
			}
			else if (stateStep == 1 && timerState.done)
			{
				lastTween = Go.to(imageWaveStart1.transform, 0.3f, new TweenConfig().scale(Vector3.one, false).setEaseType(EaseType.Linear));
				Globals.sp.audioManager.PlayRoundStartDelay(0.25f);
				Globals.sp.audioManager.LevelGameplayStart();
				levelTimer.UnPause();
				timerState.Start(0.7f);
				stateStep = 2;
			}
			else if (stateStep == 2 && timerState.done)
			{
				imageWaveStart1.transform.localScale = Globals.ZeroVector3;
				timerState.Stop();
				stateStep = 0;
				isShowingIntro = false;
			}
		}

		// Later progress brings more fast zombies, then shields (from 2) and fatsos (from 3).
		private ZombieBehavior.ZombieType GetZombieType()
		{
			int roll = kTools.sp.Random(0, 9);
			if (roll < gameProgress)
				return ZombieBehavior.ZombieType.fast;
			if (roll == 9 && gameProgress >= 3)
				return ZombieBehavior.ZombieType.fatso;
			if (roll == 8 && gameProgress >= 2)
				return ZombieBehavior.ZombieType.shield;
			return ZombieBehavior.ZombieType.normal;
		}

		// Zombies walk straight up or down to the goal line (ZombieBehavior.StartWalking keeps their
		// x), so they enter from the top (2) or the bottom (3) only. Spawns keep the fatso's.
		public override void SetupZombieStartingPosition(ZombieBehavior zombie)
		{
			if (zombie.type == ZombieBehavior.ZombieType.spawn)
				return;
			zombie.direction = kTools.sp.Random(2, 3);
			if (zombie.direction == 2)
				zombie.trans.position = new Vector3(kTools.sp.Random(-440, 440), kTools.sp.Random(190, 220), 2f);
			else
				zombie.trans.position = new Vector3(kTools.sp.Random(-440, 440), kTools.sp.Random(-300, -280), 2f);
		}
	}
}
