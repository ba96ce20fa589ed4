/*
 * Runs a round-based zombie mode as a state machine that Update drives once per frame. The flow is
 * an optional boosted start, a title message, a round countdown, timed spawning and an
 * end-of-round summary with a kill bar and bonus, followed by either the next round or game over.
 * Init must run first: it resets the round counters, consumes the selected equipment and picks the
 * starting round. Within each state, the inherited stateStep picks a sub-step and timerState paces
 * it, so every state change resets stateStep to 0. RegisterKill feeds the per-round kill count
 * that the summary checks, and SetGameFinished can keep the game from ending once through
 * one-more-round equipment.
 */
using System;
using UnityEngine;
namespace Norvitia
{
	public class GameModeWave : GameModeBase
	{
		/// <summary>
		/// Top-level phases of the mode. The usual path is ModeStartMessage, ReadyNewRound,
		/// StartRound, DoRound, EndOfRound and RoundSummary, then back to ReadyNewRound after a
		/// passed round or on to GameOverScreen after a failed one. BoostRoundBonus comes first
		/// only when Init consumed a wave boost.
		/// </summary>
		private enum WaveModeState
		{
			BoostRoundBonus = 0,
			ModeStartMessage = 1,
			ReadyNewRound = 2,
			StartRound = 3,
			DoRound = 4,
			EndOfRound = 5,
			RoundSummary = 6,
			GameOverScreen = 7
		}

		/// <summary>
		/// Fixed wave sizes for rounds 1 and 2. From round 3 on, StartRound instead adds 40 to the
		/// previous size, so round 3 has 100 zombies and round 4 has 140.
		/// </summary>
		private const int ZombieCountRound1 = 30;

		private const int ZombieCountRound2 = 60;

		private const float MinTimeToWaitBetweenZombies = 0.1f;

		private const float MaxTimeToWaitBetweenZombies = 1.8f;

		private GameModeWave.WaveModeState state;

		/// <summary>
		/// Base bonus for a round where every zombie was killed. PerfectRoundBonusExtraPoints is
		/// added for each earlier round, so round 3 gets 5000 + 2 × 1000 = 7000.
		/// </summary>
		private int PerfectRoundBonus = 5000;

		private int PerfectRoundBonusExtraPoints = 1000;

		/// <summary>
		/// Rate, in radians per second, at which frequencyCounter advances during timed spawning.
		/// At 0.35, one full cosine cycle of spawn gaps takes about 18 seconds.
		/// </summary>
		private float newZombieFrequency;

		/// <summary>
		/// Zombies to spawn in the current round. It is also the denominator of the kill bar and,
		/// because the kill factor is 1, the number of kills needed to pass.
		/// </summary>
		private int numZombiesInWave;

		/// <summary>
		/// Zombies spawned so far this round; the final spawning step stops once this reaches
		/// numZombiesInWave.
		/// </summary>
		private int counterZombies;

		/// <summary>
		/// Cosine phase for the spawn gaps. It is set to 6.28, close to a full turn, when timed
		/// spawning begins.
		/// </summary>
		private float frequencyCounter;

		private int roundNo;

		/// <summary>
		/// Cap on the number of zombies alive at once. StartRound sets it for each round and keeps
		/// it no higher than the emitter's pool size minus two.
		/// </summary>
		private int maxNumActiveZombies;

		/// <summary>
		/// Length of the last timed spawn gap. When it was over 1.5 seconds, GetZombieType makes
		/// the next timed zombie fast.
		/// </summary>
		private float lastTimerLength;

		/// <summary>
		/// Kills in the current round; RegisterKill counts them and StartRound resets the count.
		/// </summary>
		private int roundKillCount;

		/// <summary>
		/// Kills needed to pass the round. A value of 0 marks that one-more-round was spent this
		/// round: SetGameFinished then does not end the game, and the summary passes the round
		/// whatever the kill count.
		/// </summary>
		private int zombieKillReq;

		/// <summary>
		/// Start position for the bonus points that fly to the score during the round summary.
		/// </summary>
		private Vector3 pointsFlyFromPos;

		private UISprite spriteBarEmpty;

		private UIFilledSprite spriteBarFull;

		private UILabel spriteTextNumKills;

		private UILabel labelRoundOverHeading;

		private tk2dTextMesh labelOneMoreRound;

		private UILabel labelPerfect;

		/// <summary>
		/// Scale that the perfect label tweens up to when a round is perfect.
		/// </summary>
		private Vector3 SizeSpritePerfect;

		/// <summary>
		/// Set when a round is passed under the one-more-round rule, after which SetGameFinished no
		/// longer grants it. Init clears it for each game.
		/// </summary>
		public bool hasUsedOneMoreRoundThisGame;

		public GameModeWave()
		{
		}

		/// <summary>
		/// StartRound increments roundNo at the start of each round, so during a round this matches
		/// the number on the round label.
		/// </summary>
		public override int GetCurrentRound()
		{
			return this.roundNo;
		}

		public override void Init(ZombieEmitterBehavior ze, bool isStartingNewMode)
		{
			base.Init(ze, isStartingNewMode);
			// Rails and the cached summary UI references are set only when the mode is entered
			// fresh, and a restart reuses them. The first call must therefore pass true, or
			// labelPerfect below is null.
			if (isStartingNewMode)
			{
				this.AddRails("Left (1)", new Vector3(0f, 65f, 10f));
				this.AddRails("Left (2)", new Vector3(0f, -120f, 10f));
				this.AddRails("Up (1)", new Vector3(-179f, -16f, 10f));
				this.AddRails("Up (2)", new Vector3(179f, -16f, 10f));
				Globals.sp.adminBehavior.SetRails();
				this.spriteBarEmpty = Globals.sp.menuAdminBehavior.spriteBarEmpty;
				this.spriteBarFull = Globals.sp.menuAdminBehavior.spriteBarFull;
				this.spriteTextNumKills = Globals.sp.menuAdminBehavior.spriteTextNumKills;
				this.labelOneMoreRound = Globals.sp.menuAdminBehavior.labelOneMoreRound;
				this.labelPerfect = Globals.sp.menuAdminBehavior.labelPerfect;
				this.labelRoundOverHeading = Globals.sp.menuAdminBehavior.labelRoundOverHeading;
			}
			this.pointsFlyFromPos = new Vector3(0f, -150f, -1f);
			Globals.sp.audioManager.LevelStart();
			// Everything from here on resets per-game state, so Init also serves a restart that
			// keeps the same cached UI.
			this.state = GameModeWave.WaveModeState.ModeStartMessage;
			this.roundNo = 0;
			this.numZombiesInWave = 0;
			this.newZombieFrequency = 0f;
			this.counterZombies = 0;
			this.maxNumActiveZombies = 0;
			this.lastTimerLength = 0f;
			this.zombieKillReq = 0;
			this.CutoffPoint = 100f;
			this.MaxDifficultyLimit = 800f;
			this.MinDifficultyModifier = 0.48f;
			this.SizeSpritePerfect = new Vector3(53f, 53f, 1f);
			this.labelPerfect.cachedTransform.localScale = Globals.ZeroVector3;
			this.labelOneMoreRound.transform.localScale = Globals.ZeroVector3;
			Globals.sp.audioManager.LevelStart();
			// WaveBoost2 takes priority over WaveBoost1, and only one of them is consumed. The
			// preset roundNo is the last finished round and StartRound adds one. So WaveBoost2
			// starts at round 4 with 100 + 40 = 140 zombies, and WaveBoost1 starts at round 2 with
			// the fixed 60. KillBoostAmount is the kill count shown as already earned.
			if (Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.WaveBoost2))
			{
				AddonManager.KillBoostAmount = 130;
				this.numZombiesInWave = 100;
				this.roundNo = 3;
				Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.WaveBoost2);
			}
			else if (Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.WaveBoost1))
			{
				AddonManager.KillBoostAmount = 30;
				this.numZombiesInWave = 30;
				this.roundNo = 1;
				Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.WaveBoost1);
			}
			else
			{
				AddonManager.KillBoostAmount = 0;
				this.numZombiesInWave = 0;
				this.roundNo = 0;
			}
			// With a boost, the level timer starts here and the kill-count animation plays first.
			// ReadyNewRound starts the level timer only when roundNo is 0, so it starts once in
			// either case.
			if (AddonManager.KillBoostAmount > 0)
			{
				this.levelTimer.Start(0f);
				this.timerStartBoost.Start(2f);
				this.state = GameModeWave.WaveModeState.BoostRoundBonus;
				if (this.roundNo == 3)
				{
					AddonManager.KillBoostPoints = 45000;
				}
				else if (this.roundNo == 1)
				{
					AddonManager.KillBoostPoints = 8000;
				}
				AddonManager.KillBoostPoints = 0;
				Globals.sp.scoreBehavior.AddPoints(AddonManager.KillBoostPoints, false);
			}
			Globals.sp.menuAdminBehavior.TransformPanelRoundOver.localScale = Globals.ZeroVector3;
			this.labelPerfect.cachedTransform.localScale = Globals.ZeroVector3;
			// StartupPowerup and an active cannon use up their equipment once per game; the cannon
			// itself is activated in ReadyNewRound before every round.
			if (Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.StartupPowerup))
			{
				Globals.sp.zombieEmitterBehavior.ActivateBonusItem();
				Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.StartupPowerup);
			}
			if (Globals.sp.savegame.currentGameStats.equipCannonsActive == 1)
			{
				Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.Cannon);
			}
			this.hasUsedOneMoreRoundThisGame = false;
		}

		public override void CleanupForMenu()
		{
			// Leaving during the summary moves the round-over panel 2000 units to the side, out of
			// the centre of the screen.
			if (this.state == GameModeWave.WaveModeState.RoundSummary)
			{
				Globals.sp.menuAdminBehavior.TransformPanelRoundOver.localPosition = new Vector3(2000f, 0f, Globals.sp.menuAdminBehavior.TransformPanelRoundOver.position.z);
			}
			this.labelOneMoreRound.transform.localScale = Globals.ZeroVector3;
			base.CleanupForMenu();
		}

		public override void GetZombieSpeed(ZombieBehavior.ZombieType type, out int minTime, out int maxTime)
		{
			// Types not listed in the switch keep 12 and 21; callers read the range through the
			// out parameters.
			minTime = 12;
			maxTime = 21;
			switch (type)
			{
			case ZombieBehavior.ZombieType.normal:
				minTime = 8;
				maxTime = 14;
				break;
			case ZombieBehavior.ZombieType.fast:
				minTime = 5;
				maxTime = 10;
				break;
			case ZombieBehavior.ZombieType.fatso:
				minTime = 15;
				maxTime = 25;
				break;
			case ZombieBehavior.ZombieType.shield:
				minTime = 8;
				maxTime = 13;
				break;
			case ZombieBehavior.ZombieType.spawn:
				minTime = 15;
				maxTime = 25;
				break;
			}
		}

		public override int Update(bool skipLevelTimer = false)
		{
			// Returns 1 when the base update reports 1, and 0 otherwise. The level timer advances
			// only while a round is being played, so the countdowns and summaries do not add to
			// it.
			if (base.Update(true) == 1)
			{
				return 1;
			}
			// Both timers advance before the switch, so a state can see done on the same frame.
			this.timerStartBoost.Update();
			this.timerState.Update();
			if (this.state == GameModeWave.WaveModeState.DoRound)
			{
				this.levelTimer.Update();
			}
			switch (this.state)
			{
			case GameModeWave.WaveModeState.BoostRoundBonus:
				// Counts the kill display up from 0 to KillBoostAmount over the 2-second boost
				// timer; at half progress, a boost of 130 shows 65. When the timer is done, the
				// display is set to the full amount and the mode moves on to the title message.
				if (!this.timerStartBoost.done && this.timerStartBoost.IsRunning())
				{
					Globals.sp.savegame.currentGameStats.numZombiesKilled = (int)(AddonManager.KillBoostAmount * this.timerStartBoost.GetProgress());
					Globals.sp.scoreBehaviorKills.UpdateKillCount();
					return 0;
				}
				Globals.sp.savegame.currentGameStats.numZombiesKilled = AddonManager.KillBoostAmount;
				Globals.sp.scoreBehaviorKills.UpdateKillCount();
				this.stateStep = 0;
				this.state = GameModeWave.WaveModeState.ModeStartMessage;
				break;
			case GameModeWave.WaveModeState.ModeStartMessage:
				// Step 0 shows the mode title for 2.4 seconds, growing after a 1-second delay. It
				// then shrinks the title and resets the perfect-round count. Step 1 waits 1 more
				// second before the first round countdown.
				if (this.stateStep == 0)
				{
					if (!this.timerState.IsRunning())
					{
						this.timerState.Start(2.4f);
						this.labelLevelText1.text = Globals.sp.GameTextCore.GetText("ZOMBIES STOP ALL WAVES");
						this.labelLevelText1.Commit();
						this.labelLevelText1Transform.localScale = Globals.ZeroVector3;
						this.labelLevelText1Transform.localPosition = new Vector3(0f, 0f, this.labelLevelText1Transform.localPosition.z);
						this.lastTween = Go.to(this.labelLevelText1.transform, 1f, new TweenConfig().setDelay(1f).scale(Vector3.one, false).setEaseType(EaseType.BackOut));
					}
					if (this.timerState.IsRunning() && this.timerState.done)
					{
						this.lastTween = Go.to(this.labelLevelText1.transform, 0.7f, new TweenConfig().scale(0f, false).setEaseType(EaseType.BackIn));
						Globals.sp.savegame.currentGameStats.numPerfectRounds = 0;
						this.timerState.Start(1f);
						this.stateStep = 1;
						return 0;
					}
				}
				else if (this.stateStep == 1 && this.timerState.IsRunning() && this.timerState.done)
				{
					this.state = GameModeWave.WaveModeState.ReadyNewRound;
					this.timerState.Stop();
					this.stateStep = 0;
				}
				break;
			case GameModeWave.WaveModeState.ReadyNewRound:
			{
				// These locals are reset on every call, so the start image in step 2 always scales
				// over 0.25 seconds.
				float tweenTime = 0.25f;
				float waitTime = 0.7f;
				if (this.stateStep == 0)
				{
					this.imageWaveStart3.transform.localScale = Globals.ZeroVector3;
					this.imageWaveStart2.transform.localScale = Globals.ZeroVector3;
					this.imageWaveStart1.transform.localScale = Globals.ZeroVector3;
					// Uses roundNo + 1 because StartRound increments roundNo only after this
					// state, so the label names the round about to start.
					this.labelLevelText1.text = Globals.sp.GameTextCore.GetText("ROUND") + " " + (this.roundNo + 1);
					this.labelLevelText1.Commit();
					this.labelLevelText1Transform.localScale = Globals.ZeroVector3;
					this.labelLevelText1Transform.localPosition = new Vector3(0f, 0f, this.labelLevelText1Transform.localPosition.z);
					tweenTime = 0.3f;
					this.timerState.Stop();
					this.timerState.Start(0.1f);
					this.stateStep = 1;
					return 0;
				}
				if (this.stateStep == 1)
				{
					if (this.timerState.done)
					{
						this.labelLevelText1.transform.localScale = Globals.ZeroVector3;
						this.timerState.Stop();
						this.timerState.Start(0.1f);
						this.stateStep = 2;
						return 0;
					}
				}
				else if (this.stateStep == 2)
				{
					if (this.timerState.done)
					{
						this.imageWaveStart2.transform.localScale = Globals.ZeroVector3;
						this.lastTween = Go.to(this.imageWaveStart1.transform, tweenTime, new TweenConfig().scale(Vector3.one, false).setEaseType(EaseType.Linear));
						this.timerState.Stop();
						this.timerState.Start(waitTime);
						if (this.roundNo == 0)
						{
							this.levelTimer.Start(0f);
						}
						Globals.sp.audioManager.PlayRoundStartDelay(0.25f);
						this.stateStep = 3;
						return 0;
					}
				}
				else if (this.stateStep == 3 && this.timerState.done)
				{
					this.labelPerfect.cachedTransform.localScale = Globals.ZeroVector3;
					this.imageWaveStart3.transform.localScale = Globals.ZeroVector3;
					this.imageWaveStart2.transform.localScale = Globals.ZeroVector3;
					this.imageWaveStart1.transform.localScale = Globals.ZeroVector3;
					if (Globals.sp.savegame.currentGameStats.equipCannonsActive == 1)
					{
						Globals.sp.adminBehavior.equipCannonBehaviorLeft.ActivateCannon();
					}
					this.state = GameModeWave.WaveModeState.StartRound;
					this.timerState.Stop();
					this.stateStep = 0;
				}
				break;
			}
			case GameModeWave.WaveModeState.StartRound:
			{
				this.roundNo++;
				this.roundKillCount = 0;
				int killReqFactor = 0;
				// The cap is 17 + 3 × roundNo, for example 23 in round 2 and 29 in round 4, while
				// round 1 overrides it with 10. It is then lowered to the pool size minus two:
				// with 25 pooled zombies, round 4 gets 23.
				this.maxNumActiveZombies = 17 + this.roundNo * 3;
				switch (this.roundNo)
				{
				case 1:
					this.numZombiesInWave = ZombieCountRound1;
					killReqFactor = 1;
					this.newZombieFrequency = 0.35f;
					this.maxNumActiveZombies = 10;
					break;
				case 2:
					this.numZombiesInWave = ZombieCountRound2;
					killReqFactor = 1;
					this.newZombieFrequency = 0.45f;
					break;
				case 3:
					this.numZombiesInWave += 40;
					killReqFactor = 1;
					this.newZombieFrequency = 0.55f;
					break;
				default:
					this.numZombiesInWave += 40;
					killReqFactor = 1;
					this.newZombieFrequency = 0.35f;
					break;
				}
				// killReqFactor is 1 in every case, so the requirement equals the wave size. A
				// round passes only when every zombie is killed, unless SetGameFinished later
				// lowers the requirement to 0.
				this.zombieKillReq = (int)((float)this.numZombiesInWave * (float)killReqFactor);
				if (this.maxNumActiveZombies > this.zeb.numZombies - 2)
				{
					this.maxNumActiveZombies = this.zeb.numZombies - 2;
				}
				this.state = GameModeWave.WaveModeState.DoRound;
				this.stateStep = 0;
				this.timerState.Stop();
				this.counterZombies = 0;
				this.allowClickOnTracks = true;
				this.gameplayPaused = false;
				break;
			}
			case GameModeWave.WaveModeState.DoRound:
				// Sub-steps: 0 releases an opening burst, 1 spawns on a cosine timer, 2 to 4 show
				// the final-wave message, 5 spawns the rest of the wave, and 6 and 7 wait for the
				// field to clear.
				if (this.stateStep == 0)
				{
					// The opening burst adds one zombie per frame while the active count is below
					// both the cap and a tenth of the wave. Round 2 has 60 zombies, so its burst
					// stops at 6. When no free zombie is available, the frame ends and the check
					// runs again next frame.
					if (this.zeb.numActiveZombies < this.maxNumActiveZombies && this.zeb.numActiveZombies < this.numZombiesInWave * 0.1f)
					{
						ZombieBehavior freeZombie = this.zeb.GetFreeZombie();
						if (freeZombie != null)
						{
							freeZombie.SetZombieReady(this.GetZombieType(0));
							this.counterZombies++;
							return 0;
						}
					}
					else
					{
						this.stateStep = 1;
						// 6.28 is close to a full turn, so cos is about 1 and the first timed gap
						// is about 2 seconds.
						this.frequencyCounter = 6.28f;
						this.timerState.Stop();
						this.timerState.Start(1f + Mathf.Cos(this.frequencyCounter));
						return 0;
					}
				}
				else
				{
					if (this.stateStep == 1)
					{
						// The phase advances on every frame, not only when the timer ends, so the
						// gaps rise and fall with elapsed time.
						this.frequencyCounter += Time.deltaTime * this.newZombieFrequency;
						if (this.timerState.done)
						{
							// A timed spawn is skipped while the cap is reached, but the timer
							// below still restarts.
							if (this.zeb.numActiveZombies < this.maxNumActiveZombies)
							{
								ZombieBehavior freeZombie = this.zeb.GetFreeZombie();
								if (freeZombie != null)
								{
									freeZombie.SetZombieReady(this.GetZombieType(1));
									this.counterZombies++;
								}
							}
							// The final wave begins once few enough zombies remain and the pool
							// can hold them all: 7 or fewer in round 1, otherwise at most 1.2
							// times the cap. With the round 2 cap of 23, that means 27 or fewer
							// (limit 27.6).
							int zombiesLeft = this.numZombiesInWave - this.counterZombies;
							bool isFinalWave = false;
							if (this.roundNo == 1)
							{
								if (zombiesLeft <= 7 && zombiesLeft <= this.zeb.numZombies)
								{
									isFinalWave = true;
								}
							}
							else if (zombiesLeft <= this.maxNumActiveZombies * 1.2f && zombiesLeft <= this.zeb.numZombies)
							{
								isFinalWave = true;
							}
							if (isFinalWave)
							{
								this.stateStep = 2;
								this.timerState.Stop();
								this.timerState.Start(15f);
								return 0;
							}
							// The gap is (1 + cos) * 1.7, clamped between the MinTime and
							// MaxTime constants, 0.1 and 1.8. Example: cos = 0 gives 1.7 seconds, and
							// cos = -1 gives 0, which is raised to 0.1.
							float waitLength = (1f + Mathf.Cos(this.frequencyCounter)) * 1.7f;
							if (waitLength < MinTimeToWaitBetweenZombies)
							{
								waitLength = MinTimeToWaitBetweenZombies;
							}
							if (waitLength > MaxTimeToWaitBetweenZombies)
							{
								waitLength = MaxTimeToWaitBetweenZombies;
							}
							this.timerState.Start(waitLength);
							this.lastTimerLength = waitLength;
							return 0;
						}
					}
					else if (this.stateStep == 2)
					{
						// Waits up to 15 seconds for the field to clear before the final-wave
						// message, moving on early once no zombie is active.
						if (this.timerState.done || this.zeb.numActiveZombies == 0)
						{
							this.timerState.Stop();
							this.stateStep = 3;
							this.timerState.Start(2f);
							Globals.sp.audioManager.PlayWaveStart();
							this.labelLevelText1.text = Globals.sp.GameTextCore.GetText("FINAL WAVE");
							this.labelLevelText1.Commit();
							this.labelLevelText1Transform.localPosition = new Vector3(0f, 0f, this.labelLevelText1Transform.localPosition.z);
							this.labelLevelText1Transform.localScale = Globals.ZeroVector3;
							this.lastTween = Go.to(this.labelLevelText1.transform, 1f, new TweenConfig().scale(Vector3.one, false).setEaseType(EaseType.BackOut));
							return 0;
						}
					}
					else if (this.stateStep == 3)
					{
						if (this.timerState.done)
						{
							this.lastTween = Go.to(this.labelLevelText1.transform, 0.5f, new TweenConfig().scale(0f, false).setEaseType(EaseType.BackIn));
							this.timerState.Stop();
							this.stateStep = 4;
							return 0;
						}
					}
					else
					{
						// Step 4 spends one frame before step 5.
						if (this.stateStep == 4)
						{
							this.stateStep = 5;
							return 0;
						}
						if (this.stateStep == 5)
						{
							// The final wave releases one fast zombie per frame until the wave
							// total has been spawned. The cap does not apply here; only the supply
							// of free zombies limits it.
							if (this.counterZombies < this.numZombiesInWave)
							{
								ZombieBehavior freeZombie = this.zeb.GetFreeZombie();
								if (freeZombie != null)
								{
									freeZombie.SetZombieReady(this.GetZombieType(2));
									this.counterZombies++;
									return 0;
								}
								return 0;
							}
							else
							{
								this.stateStep = 6;
								return 0;
							}
						}
						else if (this.stateStep == 6)
						{
							// Once no zombie is active, gameplay pauses, and 0.5 seconds pass
							// before the cheer and EndOfRound.
							if (this.zeb.numActiveZombies == 0)
							{
								this.stateStep = 7;
								this.timerState.Start(0.5f);
								Globals.sp.audioManager.PlayLastZombieKilled();
								this.gameplayPaused = true;
							}
						}
						else if (this.stateStep == 7 && this.timerState.done)
						{
							Globals.sp.audioManager.PlayAudienceCheer();
							this.timerState.Stop();
							this.state = GameModeWave.WaveModeState.EndOfRound;
							this.stateStep = 0;
						}
					}
				}
				break;
			case GameModeWave.WaveModeState.EndOfRound:
				// Waits for an empty field, then opens the summary. Track clicks stay blocked
				// until StartRound allows them again. The heading's # is replaced by the round
				// number, for example 3.
				if (this.zeb.numActiveZombies == 0)
				{
					this.state = GameModeWave.WaveModeState.RoundSummary;
					this.stateStep = 0;
					this.timerState.Start(0.53f);
					this.allowClickOnTracks = false;
					this.spriteBarFull.fillAmount = 0f;
					this.labelRoundOverHeading.text = Globals.sp.GameTextCore.GetText("ROUND OVER").Replace("#", this.roundNo.ToString());
					return 0;
				}
				break;
			case GameModeWave.WaveModeState.RoundSummary:
				if (this.stateStep == 0)
				{
					if (this.timerState.done)
					{
						NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelRoundOver.gameObject, true);
						Globals.sp.menuAdminBehavior.TransformPanelRoundOver.localScale = Globals.ZeroVector3;
						Globals.sp.menuAdminBehavior.TransformPanelRoundOver.position = new Vector3(0f, 0f, Globals.sp.menuAdminBehavior.TransformPanelRoundOver.position.z);
						this.lastTween = Go.to(Globals.sp.menuAdminBehavior.TransformPanelRoundOver, 1f, new TweenConfig().scale(new Vector3(1f, 1f, 1f), false).setEaseType(EaseType.BackOut));
						this.labelOneMoreRound.transform.localScale = Globals.ZeroVector3;
						this.timerState.Stop();
						this.timerState.Start(1.3f);
						this.stateStep = 1;
						this.spriteTextNumKills.text = "0 / " + this.numZombiesInWave.ToString(string.Empty);
						Globals.sp.adminBehavior.StatsWaveModeRound(this.roundNo);
						return 0;
					}
				}
				else if (this.stateStep == 1)
				{
					// Marks every widget on the panel as changed on each frame while it scales up.
					// When the 1.3-second timer ends, the panel's position is rounded to whole
					// units.
					UIPanel panel = Globals.sp.menuAdminBehavior.TransformPanelRoundOver.GetComponent<UIPanel>();
					UIWidget[] widgets = panel.widgets;
					for (int i = 0; i < widgets.Length; i++)
					{
						UIWidget widget = widgets[i];
						widget.MarkAsChanged();
					}
					if (this.timerState.done)
					{
						this.timerState.Stop();
						this.timerState.Start(1.4f);
						this.stateStep = 2;
						Globals.sp.menuAdminBehavior.TransformPanelRoundOver.localPosition = NGUITools.Round(Globals.sp.menuAdminBehavior.TransformPanelRoundOver.localPosition);
						return 0;
					}
				}
				else
				{
					if (this.stateStep == 2)
					{
						// The bar follows timer progress until it reaches the kill ratio, then
						// holds there. With 45 of 60 kills (0.75), progress 0.5 shows 0.5 and
						// progress 0.9 shows 0.75.
						float fill = (this.timerState.GetProgress() > 0f && (float)this.roundKillCount / (float)this.numZombiesInWave >= this.timerState.GetProgress()) ? this.timerState.GetProgress() : ((float)this.roundKillCount / (float)this.numZombiesInWave);
						this.spriteBarFull.fillAmount = fill;
						if (this.timerState.done)
						{
							this.spriteTextNumKills.text = this.roundKillCount.ToString(string.Empty) + " / " + this.numZombiesInWave.ToString(string.Empty);
							this.timerState.Stop();
							this.timerState.Start(0.4f);
							// Fewer kills than required fails the round and leads to game over
							// after 1.7 seconds. Otherwise the round passes, and it counts as
							// perfect only when the kills equal the wave size.
							if (this.roundKillCount < this.zombieKillReq)
							{
								Globals.sp.audioManager.PlayRoundFail();
								this.stateStep = 10;
								this.timerState.Stop();
								this.timerState.Start(1.7f);
							}
							else
							{
								// A pass with a requirement of 0 means one-more-round was spent,
								// so it cannot be granted again this game.
								if (this.zombieKillReq == 0)
								{
									this.hasUsedOneMoreRoundThisGame = true;
								}
								this.stateStep = 3;
								if (this.roundKillCount == this.numZombiesInWave)
								{
									this.lastTween = Go.to(this.labelPerfect.cachedTransform, 0.3f, new TweenConfig().setDelay(0.3f).scale(this.SizeSpritePerfect, false).setEaseType(EaseType.BackOut));
									Globals.sp.audioManager.PlayCompletedWave();
									Globals.sp.audioManager.PlayAudienceCheer();
									Globals.sp.savegame.currentGameStats.numPerfectRounds++;
								}
								else
								{
									Globals.sp.audioManager.PlayCompletedWave();
								}
							}
						}
						else
						{
							// The counter text counts up with the timer but stops updating once it
							// would pass the real kill count. With 60 zombies and 45 kills,
							// progress 0.5 shows 30, and the text stays at 45 from progress 0.75
							// on.
							float countedProgress = this.numZombiesInWave * this.timerState.GetProgress();
							int countedKills = (int)countedProgress;
							if (countedKills <= this.roundKillCount)
							{
								this.spriteTextNumKills.text = countedKills.ToString(string.Empty) + " / " + this.numZombiesInWave.ToString(string.Empty);
								return 0;
							}
						}
					}
					else
					{
						if (this.stateStep == 3)
						{
							this.labelPerfect.MarkAsChanged();
							if (this.timerState.done)
							{
								// The bonus depends on bonusRound = roundNo - 1. A perfect round
								// gives 5000 plus 1000 for each earlier round. A non-perfect pass
								// gives 500, 1000 and 1500 in rounds 1 to 3, and from round 4 on
								// gives (bonusRound - 1) × 1000, for example 2000 in round 4.
								int bonusPoints = 0;
								int bonusRound = this.roundNo - 1;
								if (this.roundKillCount == this.numZombiesInWave)
								{
									bonusPoints = this.PerfectRoundBonus + bonusRound * this.PerfectRoundBonusExtraPoints;
								}
								else if (this.roundKillCount >= this.zombieKillReq)
								{
									if (bonusRound == 0)
									{
										bonusPoints = this.PerfectRoundBonus / 10;
									}
									else if (bonusRound == 1)
									{
										bonusPoints = this.PerfectRoundBonus / 5;
									}
									else if (bonusRound == 2)
									{
										bonusPoints = this.PerfectRoundBonus / 10 + this.PerfectRoundBonus / 5;
									}
									else
									{
										bonusPoints = (bonusRound - 1) * (this.PerfectRoundBonus / 5);
									}
								}
								// The first train's score adder is cleared first, then given the
								// bonus, which it flies from pointsFlyFromPos.
								Globals.sp.adminBehavior.GetTrain(0).scoreAdder.Clear(false);
								Globals.sp.adminBehavior.GetTrain(0).scoreAdder.AddScore(bonusPoints);
								Globals.sp.adminBehavior.GetTrain(0).scoreAdder.StartFlying(Globals.sp.adminBehavior.GetTrain(0), false, this.pointsFlyFromPos, 0f);
								this.timerState.Stop();
								this.timerState.Start(2f);
								this.stateStep = 4;
								return 0;
							}
						}
						else if (this.stateStep == 4)
						{
							// After 2 seconds the panel shrinks over 0.7 seconds. Step 5 waits 0.8
							// seconds so the shrink finishes before the panel is parked.
							if (this.timerState.done)
							{
								this.timerState.Stop();
								this.stateStep = 5;
								this.lastTween = Go.to(Globals.sp.menuAdminBehavior.TransformPanelRoundOver, 0.7f, new TweenConfig().scale(0.0001f, false).setEaseType(EaseType.BackIn));
								this.timerState.Start(0.8f);
								return 0;
							}
						}
						else if (this.stateStep == 5)
						{
							if (this.timerState.done)
							{
								this.timerState.Stop();
								this.stateStep = 0;
								// The panel is moved to y 900 and deactivated, and the perfect
								// label returns to full scale; ReadyNewRound hides the label again
								// before the next round starts.
								this.state = GameModeWave.WaveModeState.ReadyNewRound;
								Globals.sp.menuAdminBehavior.TransformPanelRoundOver.localPosition = new Vector3(0f, 900f, Globals.sp.menuAdminBehavior.TransformPanelRoundOver.position.z);
								NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelRoundOver.gameObject, false);
								this.labelPerfect.cachedTransform.localScale = Vector3.one;
								return 0;
							}
						}
						else
						{
							// Step 10 is reached only from a failed round.
							if (this.stateStep == 10 && this.timerState.done)
							{
								this.DoWaveModeGameOver();
								return 0;
							}
						}
					}
				}
				break;
			case GameModeWave.WaveModeState.GameOverScreen:
				// Shows the play screen once, then after 1.2 seconds settles on step 2, where this
				// class does nothing further.
				if (this.stateStep == 0)
				{
					this.ShowPlayScreen();
					this.stateStep = 1;
					this.timerState.Start(1.2f);
				}
				if (this.stateStep == 1)
				{
					if (this.timerState.done)
					{
						this.timerState.Stop();
						this.stateStep = 2;
					}
				}
				break;
			default:
				kTools.sp.Assert("WaveMode.Update - Wrong game state: " + this.state.ToString());
				break;
			}
			return 0;
		}

		/// <summary>
		/// Ends the game after a failed round. The panel shrinks over 0.5 seconds, and
		/// WaveRoundFailedFinished deactivates it when the tween completes. The game is then marked
		/// finished with no winning zombie, the GUI is hidden, the wave-games counter goes up, and
		/// a full garbage collection is forced.
		/// </summary>
		private void DoWaveModeGameOver()
		{
			this.timerState.Stop();
			this.stateStep = 0;
			this.state = GameModeWave.WaveModeState.GameOverScreen;
			this.lastTween = Go.to(Globals.sp.menuAdminBehavior.TransformPanelRoundOver, 0.5f, new TweenConfig().scale(0f, false).setEaseType(EaseType.Linear).onComplete(new Action<AbstractTween>(this.WaveRoundFailedFinished)));
			this.zombieWinner = null;
			this.isFinished = true;
			this.DoStandardFinishingInstructions();
			Globals.sp.adminBehavior.HideGUI();
			Globals.sp.savegame.allGameStats.numWaveGamesPlayed++;
			GC.Collect();
		}

		/// <summary>
		/// If one-more-round is selected and unused, this consumes the equipment and shows its
		/// label briefly. It also moves the current state to stateStep 3 with a 1.2-second timer
		/// and lowers the requirement to 0. While the requirement is 0, further calls do nothing,
		/// so the game cannot end until StartRound begins the next round. In DoRound, step 3 then
		/// waits on that timer and moves on to the final spawning.
		/// </summary>
		public override void SetGameFinished(ZombieBehavior winner)
		{
			if ((Globals.sp.savegame.addonManager.selectionManager.IsSelected(Equipment.Type.OneMoreRound) && !this.hasUsedOneMoreRoundThisGame) || this.zombieKillReq == 0)
			{
				if (this.zombieKillReq > 0)
				{
					Go.to(this.labelOneMoreRound.transform, 0.7f, new TweenConfig().scale(Vector3.one, false).setEaseType(EaseType.SineOut).setDelay(0.5f));
					Go.to(this.labelOneMoreRound.transform, 0.7f, new TweenConfig().scale(Vector3.zero, false).setEaseType(EaseType.SineOut).setDelay(2.7f));
					this.stateStep = 3;
					this.timerState.Stop();
					this.timerState.Start(1.2f);
					Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.OneMoreRound);
					this.zombieKillReq = 0;
				}
			}
			else
			{
				base.SetGameFinished(winner);
			}
		}

		/// <summary>
		/// Counts one kill toward the current round; the summary compares this count with
		/// zombieKillReq and numZombiesInWave.
		/// </summary>
		public override void RegisterKill()
		{
			this.roundKillCount++;
		}

		public void WaveRoundFailedFinished(AbstractTween at)
		{
			NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelRoundOver.gameObject, false);
		}

		/// <summary>
		/// Section 0 is the opening burst, 1 the timed spawns and 2 the final wave. The final wave,
		/// and any timed spawn after a gap over 1.5 seconds, gives fast zombies. Otherwise a roll
		/// between 1 and roundNo picks the type: a roll of 1 gives a fatso when Random(0, 3) is 0,
		/// a roll of 2 gives a spawn when Random(0, 5) is 0, and every other case gives fast.
		/// </summary>
		private ZombieBehavior.ZombieType GetZombieType(int section)
		{
			if (section == 2)
			{
				return ZombieBehavior.ZombieType.fast;
			}
			if (section == 1 && this.lastTimerLength > 1.5f)
			{
				return ZombieBehavior.ZombieType.fast;
			}
			int typeRoll = kTools.sp.Random(1, this.roundNo);
			if (typeRoll == 1)
			{
				return (kTools.sp.Random(0, 3) == 0) ? ZombieBehavior.ZombieType.fatso : ZombieBehavior.ZombieType.fast;
			}
			if (typeRoll != 2)
			{
				return ZombieBehavior.ZombieType.fast;
			}
			return (kTools.sp.Random(0, 5) == 0) ? ZombieBehavior.ZombieType.spawn : ZombieBehavior.ZombieType.fast;
		}

		public override bool IsPositionWithinGoalArea(Vector3 pos)
		{
			return base.IsPositionWithinGoalArea(pos);
		}
	}
}
