/*
 * Plays the game's sound effects and music from audio sources looked up by object name once in
 * Awake, so every named object must be in the scene when this component wakes. Other code calls
 * the public Play methods; most skip the call while their source is still playing, while a few
 * restart the sound each time. LevelStart arms a half-second timer that Update polls before
 * playing the audience level-start sound. Music is started through PlayMusic at the options volume
 * and faded out by a shared coroutine that puts the original volume back after stopping.
 */
using UnityEngine;

using System;
using System.Collections;
using Norvitia;

public class AudioManager : MonoBehaviour {

	// Ambience Audio
	AudioSource audioAudienceAmbient2;
	AudioSource audioAudienceLevelStart;
	AudioSource audioAudienceCheer1;
	AudioSource audioAudienceBoo;
	AudioSource audioAudienceReaction1;

	// Gameplay Audio
	AudioSource[] audioZombieSplat;
	AudioSource audioBonusDeath;
	AudioSource audioZombieWins;
	AudioSource audioClockBeep;

	AudioSource audioTrainsCrash;

	AudioSource audioZombieHitShield;
	AudioSource audioZombieHitFatso;
	AudioSource audioZombieHitRandom1;
	AudioSource audioZombieHitRandom2;
	AudioSource audioZombieHitRandom3;
	AudioSource audioZombieHitRandom4;

	AudioSource audioCompletedWave;
	AudioSource audioEventKills;

	AudioSource audioTrainWrongClick;
	AudioSource audioRoundStart;
	AudioSource audioRoundStartCount;
	AudioSource audioFireTrainDrive;
	AudioSource audioFireTrainDrive2;
	AudioSource audioFireTrainDrive3;
	AudioSource audioFireTrainDrive4;
	AudioSource audioBonusSlowMotion;
	AudioSource audioBonusMultiplier;
	AudioSource audioWaveStart;
	AudioSource audioBonusFireTrain;
	AudioSource audioRoundFail;
	AudioSource audioKillsMilestone; // New, round ended due to kills

	AudioSource audioWindowIn;
	AudioSource audioShopBuy;
	AudioSource audioLevelUpCoins;

	// Slot machine
	AudioSource audioSlotSpin;
	AudioSource audioSlotStop;
	AudioSource audioSlotWon;
	AudioSource audioSlotGameover;

	// Cannon
	AudioSource audioCannonShoot;
	AudioSource audioCannonCrashTrain;

	// Music
	AudioSource musicGameOver1;
	AudioSource arenaMusic1;
	AudioSource arenaMusic2;
	AudioSource menuMusic;
	AudioSource fanfare1000Kills;
	AudioSource fanfareLevelUp;

	// Delays the audience level start sound
	kTimer startupTimer;

	/// <summary>
	/// Counts hit sounds from the four extra zombie-hit sources and is reset to zero by LevelStart,
	/// so the count covers one level.
	/// </summary>
	int numTimesPlayedStrangeSound;

	/// <summary>
	/// GameObject.Find only returns active objects, so a renamed or inactive audio object makes its
	/// GetComponent call throw here.
	/// </summary>
	void Awake() {

		// Ambience Audio
		audioAudienceAmbient2 = GameObject.Find("Audio - Audience Ambient Loop 2").GetComponent<AudioSource>();
		audioAudienceLevelStart = GameObject.Find("Audio - Audience Level Start").GetComponent<AudioSource>();
		audioAudienceCheer1 = GameObject.Find("Audio - Audience Cheer 1").GetComponent<AudioSource>();
		audioBonusDeath = GameObject.Find("Audio - Bonus Death").GetComponent<AudioSource>();
		audioAudienceBoo = GameObject.Find("Audio - Audience Boo").GetComponent<AudioSource>();
		audioZombieWins = GameObject.Find("Audio - Zombie Wins").GetComponent<AudioSource>();
		audioTrainsCrash = GameObject.Find("Audio - Trains Crash").GetComponent<AudioSource>();
		audioAudienceReaction1 = GameObject.Find("Audio - Audience Reaction 1").GetComponent<AudioSource>();

		// Gameplay Audio
		audioZombieHitShield = GameObject.Find("Audio - Zombie Hit Shield").GetComponent<AudioSource>();
		audioZombieHitFatso = GameObject.Find("Audio - Zombie Hit Fatso").GetComponent<AudioSource>();
		audioZombieHitRandom1 = GameObject.Find("Audio - Zombie Hit Random 1").GetComponent<AudioSource>();
		audioZombieHitRandom2 = GameObject.Find("Audio - Zombie Hit Random 2").GetComponent<AudioSource>();
		audioZombieHitRandom3 = GameObject.Find("Audio - Zombie Hit Random 3").GetComponent<AudioSource>();
		audioZombieHitRandom4 = GameObject.Find("Audio - Zombie Hit Random 4").GetComponent<AudioSource>();
		audioEventKills = GameObject.Find("Audio - Final Wave Complete").GetComponent<AudioSource>();
		audioTrainWrongClick = GameObject.Find("Audio - Trains Wrong Click").GetComponent<AudioSource>();
		audioRoundStart = GameObject.Find("Audio - Round Start").GetComponent<AudioSource>();
		audioRoundStartCount = GameObject.Find("Audio - Round Start Count").GetComponent<AudioSource>();
		audioFireTrainDrive = GameObject.Find("Audio - Fire Train Drive 1").GetComponent<AudioSource>();
		audioFireTrainDrive2 = GameObject.Find("Audio - Fire Train Drive 2").GetComponent<AudioSource>();
		audioFireTrainDrive3 = GameObject.Find("Audio - Fire Train Drive 3").GetComponent<AudioSource>();
		audioFireTrainDrive4 = GameObject.Find("Audio - Fire Train Drive 4").GetComponent<AudioSource>();
		audioBonusSlowMotion = GameObject.Find("Audio - Bonus Slow Motion").GetComponent<AudioSource>();
		audioBonusMultiplier = GameObject.Find("Audio - Bonus Multiplier").GetComponent<AudioSource>();
		audioCompletedWave = GameObject.Find("Audio - Completed Wave").GetComponent<AudioSource>();
		audioWaveStart = GameObject.Find("Audio - Final Wave Start").GetComponent<AudioSource>();
		audioBonusFireTrain = GameObject.Find("Audio - Bonus Fire Train").GetComponent<AudioSource>();
		audioRoundFail = GameObject.Find("Audio - Round Fail").GetComponent<AudioSource>();
		audioKillsMilestone = GameObject.Find("Audio - Kills Milestone").GetComponent<AudioSource>();

		// Window in
		audioWindowIn = GameObject.Find("Audio - Window In").GetComponent<AudioSource>();

		// Shop buy
		audioShopBuy = GameObject.Find("Audio - Shop Buy").GetComponent<AudioSource>();

		// Clock beep
		audioClockBeep = GameObject.Find("Audio - Clock Beep").GetComponent<AudioSource>();

		// Level complete coins
		audioLevelUpCoins = GameObject.Find("Audio - Level Up Coins").GetComponent<AudioSource>();

		// Slot machine sounds
		audioSlotSpin = GameObject.Find("Audio - Slot Spin").GetComponent<AudioSource>();
		audioSlotStop = GameObject.Find("Audio - Slot Stop").GetComponent<AudioSource>();
		audioSlotWon = GameObject.Find("Audio - Slot Won").GetComponent<AudioSource>();
		audioSlotGameover = GameObject.Find("Audio - Slot Gameover").GetComponent<AudioSource>();

		// Cannon sounds
		audioCannonCrashTrain = GameObject.Find("Audio - Cannon Crash Train").GetComponent<AudioSource>();
		audioCannonShoot = GameObject.Find("Audio - Cannon Shoot").GetComponent<AudioSource>();

		// Music
		musicGameOver1 = GameObject.Find("Music - Game Over 1").GetComponent<AudioSource>();
		arenaMusic1 = GameObject.Find("Music - Arena Music 1").GetComponent<AudioSource>();
		arenaMusic2 = GameObject.Find("Music - Arena Music 2").GetComponent<AudioSource>();
		menuMusic = GameObject.Find("Music - Menu Music").GetComponent<AudioSource>();
		fanfare1000Kills = GameObject.Find("Fanfare - 1000 Kills").GetComponent<AudioSource>();
		fanfareLevelUp = GameObject.Find("Fanfare - Level Up").GetComponent<AudioSource>();

		// Random various audio arrays
		audioZombieSplat = new AudioSource[4];
		audioZombieSplat[0] = GameObject.Find("Audio - Zombie Splat 1").GetComponent<AudioSource>();
		audioZombieSplat[1] = GameObject.Find("Audio - Zombie Splat 2").GetComponent<AudioSource>();
		audioZombieSplat[2] = GameObject.Find("Audio - Zombie Splat 3").GetComponent<AudioSource>();
		audioZombieSplat[3] = GameObject.Find("Audio - Zombie Splat 4").GetComponent<AudioSource>();

		// Startup timer
		startupTimer = new kTimer();

		// Music ignores the listener volume
		arenaMusic1.ignoreListenerVolume = true;
		arenaMusic2.ignoreListenerVolume = true;
		musicGameOver1.ignoreListenerVolume = true;
		menuMusic.ignoreListenerVolume = true;

	}

	// Update is called once per frame
	void Update () {

		// Update timer
		startupTimer.Update();
		// Begin startup once timer completed
		if(startupTimer.IsRunning() && startupTimer.done) {

			// Ambience + audience
			audioAudienceLevelStart.Play();

			// Stop timer
			startupTimer.Stop();

		}

	}

	public void RestartLevel() {

	}

	/// <summary>
	/// Returns early when the track is stopped or already silent, so no fade coroutine runs for
	/// nothing.
	/// </summary>
	public void FadeOutArenaMusic() {

		if(!arenaMusic1.isPlaying || arenaMusic1.volume == 0f) { return; }

		StartCoroutine(FadeOutMusic(arenaMusic1));

	}

	/// <summary>
	/// Lowers the volume each frame until it reaches zero, then stops the source and restores its
	/// starting volume.
	/// </summary>
	IEnumerator FadeOutMusic(AudioSource music) {

		float originalVolume = music.volume;
		// The step is the starting volume times each frame's deltaTime, doubled. For example,
		// volume 0.8 at 60 fps gives 0.8 * 0.0167 * 2 = 0.0267 per frame, about 30 frames or half
		// a second. At a time scale of zero deltaTime is 0, so the volume holds until time runs
		// again.
		float amount = music.volume * 2;

		// A source already at volume zero skips the loop and is stopped straight away.
		while(music.volume > 0f) {
			music.volume -= amount * Time.deltaTime;
			if(music.volume <= 0f) {
				// Helps setting to exact zero
				music.volume = 0f;
				break;
			} else {
				yield return null; // Wait a frame
			}
		}
		
		// Restoring the volume after Stop leaves the source ready to be heard at its old level the
		// next time it plays.
		music.Stop();
		music.volume = originalVolume;

	}

	/// <summary>
	/// Plays nothing if the clip is still sounding, so rapid repeat calls do not restart it; most
	/// of the Play methods below follow this pattern.
	/// </summary>
	public void PlayLastZombieKilled() {

		if(!audioEventKills.isPlaying) { audioEventKills.Play(); }

	}

	public void PlayKillsMilestone() {

		if(!audioKillsMilestone.isPlaying) { audioKillsMilestone.Play(); }

	}

	public void PlayRoundFail() {

		if(!audioRoundFail.isPlaying) { audioRoundFail.Play(); }

	}

	public void PlayFanfare1000Kills() {

		if(!fanfare1000Kills.isPlaying) { fanfare1000Kills.Play(); }

	}

	public void PlayFanfareLevelUp() {

		if(!fanfareLevelUp.isPlaying) { fanfareLevelUp.Play(); }

	}

	public void PlayWaveStart() {

		if(!audioWaveStart.isPlaying) { audioWaveStart.Play(); }

	}

	public void PlayBonusFireTrain() {

		if(!audioBonusFireTrain.isPlaying) { audioBonusFireTrain.Play(); }

	}

	public void PlayCannonShoot() {

		if(!audioCannonShoot.isPlaying) { audioCannonShoot.Play(); }

	}

	public void PlayCannonCrashTrain() {

		if(!audioCannonCrashTrain.isPlaying) { audioCannonCrashTrain.Play(); }

	}

	public void PlayClockBeep() {

		if(!audioClockBeep.isPlaying) { audioClockBeep.Play(); }

	}

	public void PlayLevelUpCoins() {

		if(!audioLevelUpCoins.isPlaying) { audioLevelUpCoins.Play(); }

	}

	/// <summary>
	/// Invoke finds the method by its name string, so renaming PlayRoundStart stops this delayed
	/// call from finding it.
	/// </summary>
	public void PlayRoundStartDelay(float delay) {

		Invoke("PlayRoundStart", delay);

	}

	public void PlayMenuMusic() {

		PlayMusic(menuMusic);

	}

	/// <summary>
	/// Uses the same guard and fade as FadeOutArenaMusic, applied to the menu track.
	/// </summary>
	public void StopMenuMusic() {
		
		if(!menuMusic.isPlaying || menuMusic.volume == 0f) { return; }
		
		StartCoroutine(FadeOutMusic(menuMusic));
		
	}

	/// <summary>
	/// Wave mode gets its arena track and an audience cheer here, while the other modes start their
	/// music through LevelGameplayStart.
	/// </summary>
	public void PlayRoundStart() {

		// Audio
		if(!audioRoundStart.isPlaying) { audioRoundStart.Play(); }
		if(Globals.sp.gameMode == Globals.GameMode.Wave) {
			if(!arenaMusic2.isPlaying) { PlayMusic(arenaMusic2); }
			PlayAudienceCheer();
		}

	}

	public void PlayRoundStartCountDelay(float delay) {

		Invoke("PlayRoundStartCount", delay);

	}

	public void PlayRoundStartCount() {

		// Audio
		if(!audioRoundStartCount.isPlaying) { audioRoundStartCount.Play(); }

	}

	public void PlayBonusSlowMotion() {

		// Audio
		if(!audioBonusSlowMotion.isPlaying) { audioBonusSlowMotion.Play(); }

	}

	public void PlayBonusMultiplier() {

		// Audio
		if(!audioBonusMultiplier.isPlaying) { audioBonusMultiplier.Play(); }

	}

	public void PlayCompletedWave() {

		// Audio
		if(!audioCompletedWave.isPlaying) { audioCompletedWave.Play(); }

	}

	/// <summary>
	/// Uses the first of four drive sources that is idle, so up to four drives overlap; a fifth
	/// call while all four play makes no sound.
	/// </summary>
	public void PlayFireTrainDrive() {

		// Audio - Round through sounds
		if(!audioFireTrainDrive.isPlaying) { audioFireTrainDrive.Play(); } else
		if(!audioFireTrainDrive2.isPlaying) { audioFireTrainDrive2.Play(); } else
		if(!audioFireTrainDrive3.isPlaying) { audioFireTrainDrive3.Play(); } else
		if(!audioFireTrainDrive4.isPlaying) { audioFireTrainDrive4.Play(); }

	}

	/// <summary>
	/// Arms the half-second delay that Update waits on before the audience level-start sound, and
	/// resets the per-level hit-sound count.
	/// </summary>
	public void LevelStart() {

		// Startup timer
		startupTimer.Start(0.5f);

		// Reset
		numTimesPlayedStrangeSound = 0;
	}

	/// <summary>
	/// Normal, Crossing and Slaughter modes start the first arena track after 0.2 seconds through
	/// Invoke; Wave mode starts its own music in PlayRoundStart.
	/// </summary>
	public void LevelGameplayStart() {

		if(Globals.sp.gameMode == Globals.GameMode.Normal || Globals.sp.gameMode == Globals.GameMode.Crossing || Globals.sp.gameMode == Globals.GameMode.Slaughter) {
			Invoke("StartMusic1", 0.2f);
		}

	}

	public void PlayAudienceAmbient() {

		if(!audioAudienceAmbient2.isPlaying) { audioAudienceAmbient2.Play(); }

	}

	void StartMusic1() {

		if(!arenaMusic1.isPlaying) { PlayMusic(arenaMusic1); }

	}

	/// <summary>
	/// With true both arena tracks cut off at once; otherwise each playing track fades through
	/// FadeOutMusic.
	/// </summary>
	public void AbortedGameplay(bool abortMusicImmediately = false) {

		if(abortMusicImmediately) {
			arenaMusic1.Stop();
			arenaMusic2.Stop();
		} else {
			if(arenaMusic1.isPlaying) { StartCoroutine(FadeOutMusic(arenaMusic1)); }
			if(arenaMusic2.isPlaying) { StartCoroutine(FadeOutMusic(arenaMusic2)); }
		}

	}
    
	/// <summary>
	/// Music sources ignore the listener volume, so this assignment from the options is what sets
	/// their loudness.
	/// </summary>
	void PlayMusic(AudioSource music) {

		music.volume = Globals.sp.options.musicVolume;
		music.Play();

	}

	/// <summary>
	/// Only the menu track follows this call; the other music takes the options volume when
	/// PlayMusic next starts it.
	/// </summary>
	public void ChangeVolume(float musicVolume) {

		// Make adjustment to volume
		menuMusic.volume = musicVolume;

	}

	public void PlayGameOverMusic() {

		PlayMusic(musicGameOver1);

	}

	public void PlayEventKills() {

		if(!audioEventKills.isPlaying) { audioEventKills.Play(); }

	}
	
	public void PlayAudienceCheer() {
		
		// Audio
		if(!audioAudienceCheer1.isPlaying) { audioAudienceCheer1.Play(); }

	}

	/// <summary>
	/// Plays a splat, then a hit sound that depends on the zombie type.
	/// </summary>
	public void PlayZombieSplat(ZombieBehavior zombie) {

		// Round through sounds
		int i = 0;
		// On exit, i is the index of the splat source started, or equals the array length when all
		// four were busy.
		for(; i < audioZombieSplat.Length; i++) {
			if(!audioZombieSplat[i].isPlaying) {
				audioZombieSplat[i].Play();
				break;
			}
		}

		// Shield and fatso zombies have fixed hit sounds; every other type may get one of the
		// random extra sounds.
		if(zombie.type == ZombieBehavior.ZombieType.shield) {
			if(!audioZombieHitShield.isPlaying) { audioZombieHitShield.Play(); }
		} else if(zombie.type == ZombieBehavior.ZombieType.fatso) {
			if(!audioZombieHitFatso.isPlaying) { audioZombieHitFatso.Play(); }
		} else {
			
			// The chance bound for the last two extras; Slaughter mode raises it from 30 to 40,
			// which makes them rarer.
			int numOutOf = 30;
			if(Globals.sp.gameMode == Globals.GameMode.Slaughter) { numOutOf = 40; }

			// "Funny" sounds
			if(kTools.sp.Random(1, 2000) == 1) {
				audioZombieHitRandom1.Play(); numTimesPlayedStrangeSound++;
			} else if(kTools.sp.Random(1, 2600) == 1) {
				audioZombieHitRandom2.Play(); numTimesPlayedStrangeSound++;
			} else if(i == audioZombieSplat.Length) {
				if(kTools.sp.Random(1, numOutOf) == 1) {
					audioZombieHitRandom3.Play(); numTimesPlayedStrangeSound++;
				} else if(kTools.sp.Random(1, numOutOf) == 1) {
					audioZombieHitRandom4.Play(); numTimesPlayedStrangeSound++;
				}
			}

		}
		
	}
	
	public void PlayBonusDeath() {
		
		// Audio
		if(!audioBonusDeath.isPlaying) { audioBonusDeath.Play(); }

	}

	public void PlayBonusBoo() {

		if(!audioAudienceBoo.isPlaying) { audioAudienceBoo.Play(); }

	}

	/// <summary>
	/// These unguarded calls restart their sound from the start on every call.
	/// </summary>
	public void PlayShopBuy() {

		audioShopBuy.Play();

	}

	public void PlaySlotSpin() {

		audioSlotSpin.Play();

	}

	public void PlaySlotStop() {

		audioSlotStop.Play();

	}

	public void PlaySlotWon() {

		audioSlotWon.Play();

	}

	public void PlaySlotGameover() {

		audioSlotGameover.Play();

	}

	public void PlayTrackBusy() {

		audioTrainWrongClick.Play();

	}

	public void PlayCrossingPlayerWin() {

		if(!audioEventKills.isPlaying) { audioEventKills.Play(); }

	}

	public void PlayZombieWins() {

		// 'ZOMBIES WIN' Audio
		if(!audioZombieWins.isPlaying) { audioZombieWins.Play(); }

	}

	public void PlayTrainsCrash() {

		if(!audioTrainsCrash.isPlaying) { audioTrainsCrash.Play(); }

	}

	public void StopGameOverMusic() {

		// 'GAME OVER' Music
		musicGameOver1.Stop();

	}
	
	public void PlayAudienceOhh() {
		
		// Audio
		if(!audioAudienceReaction1.isPlaying) { audioAudienceReaction1.Play(); }
		
	}

	/// <summary>
	/// Also uses Invoke with a method name, so PlayAudienceOhh must keep its name.
	/// </summary>
	public void PlayAudienceOhhDelay(float delay) {
		
		Invoke("PlayAudienceOhh", delay);

	}
	
	/// <summary>
	/// Plays the reaction only when Random(1, 3) returns 1, so most calls make no sound.
	/// </summary>
	public void PlayAudienceReaction() {

		// Randomised
		if(kTools.sp.Random(1, 3) == 1) { PlayAudienceOhh(); }

	}
	
	public void PlayWindowIn() {

		if(!audioWindowIn.isPlaying) { audioWindowIn.Play(); }

	}

}
