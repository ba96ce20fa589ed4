using UnityEngine;

namespace Norvitia
{
	// Slaughter: kill as many zombies as possible before the countdown runs out. Zombies walk across
	// the whole arena; one reaching the far side does not end the game (ZombieBehavior counts it in
	// numZombiesReachedGoal, which ACH_SLAUGHTER_KILLALL needs to stay 0). The clock reaching zero
	// ends the game.
	public class GameModeSlaughter : GameModeBase
	{
		private const float RoundLength = 120f;
		private const float ProgressStep = 20f;
		private const int MaxProgress = 5;
		private const float WaitBetweenZombies = 0.2f;

		private int lastBeep;

		public override void Init(ZombieEmitterBehavior ze, bool isStartingNewMode)
		{
			base.Init(ze, isStartingNewMode);
			if (isStartingNewMode)
			{
				// Three horizontal rails: top, bottom and middle ("Horizontal Middle Train" is rail 2).
				AddRails("Left (1)", new Vector3(0f, 65f, 10f));
				AddRails("Left (2)", new Vector3(0f, -120f, 10f));
				AddRails("Left (3)", new Vector3(0f, -27f, 10f));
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

		public override int Update(bool skipLevelTimer = false)
		{
			if (base.Update(skipLevelTimer) == 1)
				return 1;
			timerState.Update();
			if (isShowingIntro)
			{
				DoIntro("KILL ALL ZOMBIES");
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
			if (zeb.numActiveZombies < System.Math.Min(zeb.numZombies - 2, 20 + 2 * gameProgress))
			{
				ZombieBehavior zombie = zeb.GetFreeZombie();
				if (zombie != null)
					zombie.SetZombieReady(kTools.sp.Random(0, 3) == 0 ? ZombieBehavior.ZombieType.fast : ZombieBehavior.ZombieType.normal);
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

		// ZombieBehavior.StartWalking sends direction 3 up to y 200 and the others down to y -260,
		// so zombies enter from the top (2) or the bottom (3) only. Spawns keep the fatso's.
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
