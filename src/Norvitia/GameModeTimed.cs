using UnityEngine;

namespace Norvitia
{
	// What Crossing and Slaughter share: a countdown clock (GameModeBase.Update shows it counting down for both), an
	// intro, a beep each second of the last five, zombies entering from the top or the bottom, and the end of the game
	// when the clock runs out (SetGameFinished(null)).
	public abstract class GameModeTimed : GameModeBase
	{
		private const int MaxProgress = 5;

		private readonly float roundLength;
		private readonly float progressStep;
		private readonly float waitBetweenZombies;
		private readonly string introText;
		private int lastBeep;

		protected GameModeTimed(float roundLength, float progressStep, float waitBetweenZombies, string introText)
		{
			this.roundLength = roundLength;
			this.progressStep = progressStep;
			this.waitBetweenZombies = waitBetweenZombies;
			this.introText = introText;
		}

		protected abstract void AddModeRails();
		protected abstract int MaxActiveZombies();
		protected abstract ZombieBehavior.ZombieType NextZombieType();

		public override void Init(ZombieEmitterBehavior ze, bool isStartingNewMode)
		{
			base.Init(ze, isStartingNewMode);
			if (isStartingNewMode)
			{
				AddModeRails();
				Globals.sp.adminBehavior.SetRails();
			}
			Globals.sp.audioManager.LevelStart();
			gameProgress = 0;
			lastBeep = 0;
			// The clock holds the full time during the intro.
			levelTimer.Start(roundLength);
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
				DoIntro();
				return 0;
			}

			if (levelTimer.done)
			{
				SetGameFinished(null);
				return 0;
			}

			int left = (int)System.Math.Ceiling(roundLength - levelTimer.GetSeconds());
			if (left <= 5 && left != lastBeep)
			{
				lastBeep = left;
				Globals.sp.audioManager.PlayClockBeep();
			}

			gameProgress = System.Math.Min(MaxProgress, (int)(levelTimer.GetSeconds() / progressStep));
			if (timerState.IsRunning() && !timerState.done)
				return 0;
			if (zeb.numActiveZombies < MaxActiveZombies())
			{
				ZombieBehavior zombie = zeb.GetFreeZombie();
				if (zombie != null)
					zombie.SetZombieReady(NextZombieType());
			}
			timerState.Start(waitBetweenZombies);
			return 0;
		}

		private void DoIntro()
		{
			if (stateStep == 0)
			{
				if (!timerState.IsRunning())
				{
					timerState.Start(2.2f);
					labelLevelText1.text = Globals.sp.GameTextCore.GetText(introText);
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

		// ZombieBehavior.StartWalking sends direction 3 up and the others down, keeping x, so zombies enter from the top
		// (2) or the bottom (3) only. Spawns keep the fatso's.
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
