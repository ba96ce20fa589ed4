/*
 * Play tests for the game modes, equipment and power-ups, each from a fresh install, starting a
 * game and driving it frame by frame through EngineHost. Helpers act as the player. RailWithZombie
 * and SendTrainOverZombie find a green horizontal rail with a walking zombie on its line and send
 * its train. Defend taps each idle green rail among the first few whenever a zombie is near its
 * line, then steps one frame. Equip writes stock and slot picks into the save's addon manager
 * before StartGame, and Random.seed is fixed where an outcome depends on spawns or draws.
 */
using System.Linq;
using Norvitia;
using UnityEngine;
using Xunit;

public class PlayTests
{
	// Waits for a walking zombie on the line of a horizontal rail and sends that rail's train over it.
	static void SendTrainOverZombie(MainScene.Objects s)
	{
		int rail = -1;
		// The lambda stores the found index as a side effect, so it is still known after RunUntil
		// returns. Up to 2000 frames are allowed.
		Assert.True(EngineHost.RunUntil(() => (rail = RailWithZombie(s)) >= 0, 2000));
		MainScene.TapRail(rail);
		EngineHost.RunUntil(() => s.Train(rail).state == TrainBehavior.TrainState.idle, 200);
	}

	/// <summary>
	/// Returns the first index in Rails order whose rail is horizontal and green and has a walking
	/// zombie within 20 of the rail's y plus 8 and within 420 of x 0, or -1 if there is none.
	/// Example: a rail at y 100 accepts zombies with y between 88 and 128.
	/// </summary>
	static int RailWithZombie(MainScene.Objects s)
	{
		for (int r = 0; r < s.Rails.Length; r++)
			if (s.Rails[r].isHorizontal && s.Rails[r].signalIsGreen && s.Walking.Any(z => Mathf.Abs(z.transform.position.y - s.Rails[r].transform.position.y - 8) < 20 && Mathf.Abs(z.transform.position.x) < 420))
				return r;
		return -1;
	}

	// One frame of a player guarding the goal: one of the first rails' idle train is sent when a walking zombie is on its line.
	static void Defend(MainScene.Objects s, int rails, float dt = 1 / 30f)
	{
		// Horizontal rails watch a band of 40 around their y plus 8, and vertical rails a band of
		// 40 around their x. Every matching rail is tapped in the same frame, before one step of
		// dt.
		for (int r = 0; r < rails; r++)
		{
			RailBehavior rail = s.Rails[r];
			Vector3 p = rail.transform.position;
			if (s.Train(r).state == TrainBehavior.TrainState.idle && rail.signalIsGreen && s.Walking.Any(z => rail.isHorizontal ? Mathf.Abs(z.transform.position.y - p.y - 8) < 40 : Mathf.Abs(z.transform.position.x - p.x) < 40))
				MainScene.TapRail(r);
		}
		EngineHost.Step(dt);
	}

	/// <summary>
	/// Sets an equipment type's stock and puts it in the given selection slot. The tests later find
	/// these counts at 0 once a game has used them.
	/// </summary>
	static void Equip(Equipment.Type type, int count, int slot)
	{
		Globals.sp.savegame.addonManager.GetEquipment(type).count = count;
		Globals.sp.savegame.addonManager.SelectEquipment(slot, type);
	}

	/// <summary>
	/// True once any splat under "Blood Splats" has a positive timeActivated; only active splats
	/// are searched.
	/// </summary>
	static bool SplatShown() => GameObject.Find("Blood Splats").GetComponentsInChildren<BloodSplatBehavior>().Any(b => b.timeActivated > 0);

	[Fact]
	public void NormalGameTrainsKillZombiesAndAZombieAtTheGoalEndsIt()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		MainScene.StartGame(Globals.GameMode.Normal);
		// A normal game builds four rails in this order, each with an idle train.
		Assert.Equal(new[] { "Rail Left (1)", "Rail Left (2)", "Rail Up (1)", "Rail Up (2)" }, s.Rails.Select(r => r.name));
		Assert.All(s.Rails, r => Assert.Equal(TrainBehavior.TrainState.idle, r.trainBehavior.state));
		Assert.True(EngineHost.RunUntil(() => s.Walking.Length > 0, 300));

		SendTrainOverZombie(s);
		int kills = s.Game.numZombiesKilled;
		Assert.True(kills >= 1);
		// The score counts up, so up to 120 frames are given for it to reach at least ten per
		// kill. Once it does, the score and kill displays must match the game's numbers.
		Assert.True(EngineHost.RunUntil(() => s.Game.score >= 10 * kills, 120));
		Assert.Equal(s.Game.score.ToString(), Globals.sp.scoreBehavior.spriteText.text);
		Assert.Equal(kills.ToString(), Globals.sp.scoreBehaviorKills.spriteText.text);
		Assert.True(s.All.longestComboInCurrentMode >= 1);
		Assert.True(EngineHost.RunUntil(SplatShown, 120));
		// Each death effect that has ended is parked with its limbs unturned, ready to spin again.
		var dyings = GameObject.Find("Zombie Dyings").GetComponentsInChildren<ZombieDyingBehavior>();
		Assert.True(EngineHost.RunUntil(() => dyings.All(d => d.state == ZombieDyingBehavior.ZombieDyingState.idle), 120));
		Assert.All(dyings, d => Assert.Equal(Quaternion.identity, d.spriteHeadTransform.rotation));

		// Nobody defends after the first train, so a zombie reaches the goal and the mode finishes
		// with a zombie winner. The stats are checked once the mode reaches FinishedStep7.
		Assert.True(EngineHost.RunUntil(() => s.Mode.isFinished, 3000));
		Assert.NotNull(s.Mode.GetZombieWinner());
		Assert.True(EngineHost.RunUntil(() => s.Mode.modeState == GameModeBase.ModeState.FinishedStep7, 300));
		// The install starts at zero, so one arcade game is counted and its kills equal both the
		// one-round record and the total.
		Assert.Equal(1, s.All.numArcadeGamesPlayed);
		Assert.Equal(s.Game.numZombiesKilled, s.All.arcadeModeZombiesKilledInOneRound);
		Assert.Equal(s.Game.numZombiesKilled, s.All.numZombiesKilled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WaveRoundsEndAndAdvanceAndTheHighestRoundIsRecorded()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		// One More Round goes in slot 0 and Wave Boost 1 in slot 1, each with a stock of one.
		Equip(Equipment.Type.OneMoreRound, 1, 0);
		Equip(Equipment.Type.WaveBoost1, 1, 1);
		MainScene.StartGame(Globals.GameMode.Wave);

		// Wave Boost 1 skips round 1: its 30 kills are counted up and round 2 comes first.
		EngineHost.RunFor(2.5f);
		Assert.Equal("30", Globals.sp.scoreBehaviorKills.spriteText.text);
		Assert.Equal(0, Globals.sp.savegame.addonManager.GetEquipment(Equipment.Type.WaveBoost1).count);
		Assert.True(EngineHost.RunUntil(() => s.Mode.GetCurrentRound() == 2, 600));

		// Zombies reach the goal in round 2: One More Round saves it, the round ends and round 3 starts.
		Assert.True(EngineHost.RunUntil(() => s.Mode.GetCurrentRound() == 3, 9000));
		Assert.False(s.Mode.isFinished);
		Assert.Equal(0, Globals.sp.savegame.addonManager.GetEquipment(Equipment.Type.OneMoreRound).count);
		// The highest round is 3 as soon as round 3 begins, and it stays 3 after that round is
		// lost.
		Assert.Equal(3, s.All.waveModeHighestRound);

		// Nothing saves round 3.
		Assert.True(EngineHost.RunUntil(() => s.Mode.isFinished, 9000));
		Assert.True(EngineHost.RunUntil(() => s.playScreen.ButtonPlayLabel.text == Globals.sp.GameTextCore.GetText("PLAY AGAIN"), 600));
		Assert.Equal(1, s.All.numWaveGamesPlayed);
		Assert.Equal(3, s.All.waveModeHighestRound);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Crossing is lost when a zombie reaches the goal, and won when the trains keep every zombie off it until the clock ends.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CrossingIsLostAtTheGoalAndWonWhenTheClockRunsOut(bool defend)
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		// Seed 1 fixes the spawns for both cases. Defending taps rails 0 and 1 at 15 frames a
		// second; otherwise frames pass untouched, for at most 6000 frames.
		Random.seed = 1;
		MainScene.StartGame(Globals.GameMode.Crossing);
		for (int i = 0; i < 6000 && !s.Mode.isFinished; i++)
			if (defend) Defend(s, 2, 1 / 15f); else EngineHost.Step();
		Assert.True(s.Mode.isFinished);
		// There is no zombie winner exactly when the player defended.
		Assert.Equal(defend, s.Mode.GetZombieWinner() == null);
		Assert.True(EngineHost.RunUntil(() => s.Mode.modeState == GameModeBase.ModeState.FinishedStep7, 300));
		if (defend)
		{
			// 50 kills or more bring the slot machine first; its back button leads to the play screen.
			EngineHost.RunFor(1f);
			s.menu.TheSlotMachineBehaviour.ButtonBack();
		}
		// After the results, a win sets crossingModeHasBeaten to 1, shows the you-won label (scale
		// x above zero) and writes the kill and score records. A loss puts the localized FAILED
		// into the score text.
		EngineHost.RunFor(3f);
		Assert.Equal(defend ? 1 : 0, s.All.crossingModeHasBeaten);
		Assert.Equal(1, s.All.numCrossingGamesPlayed);
		Assert.Equal(defend, s.playScreen.labelCrossingYouWon.transform.localScale.x > 0);
		if (defend)
		{
			Assert.Equal(s.Game.numZombiesKilled, s.All.crossingModeZombiesKilledInOneRound);
			Assert.Equal(s.Game.score, s.All.crossingModeScoreInOneGame);
			// The format groups thousands; for example, 12345 shows as 12,345.
			Assert.Equal(s.Game.score.ToString("###,###,###0"), s.playScreen.spriteTextTotalScore.text);
		}
		else
			Assert.Contains(Globals.sp.GameTextCore.GetText("FAILED"), s.playScreen.spriteTextTotalScore.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SlaughterRunsUntilTheClockEndsItWhateverReachesTheFarSide()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		MainScene.StartGame(Globals.GameMode.Slaughter);
		// Slaughter uses three rails. A zombie reaching the far side does not end it; only the
		// clock does, and it ends with no zombie winner.
		Assert.Equal(3, s.Rails.Length);
		Assert.True(EngineHost.RunUntil(() => s.Game.numZombiesReachedGoal > 0, 3000));
		Assert.False(s.Mode.isFinished);
		Assert.True(EngineHost.RunUntil(() => s.Mode.isFinished, 6000));
		Assert.Null(s.Mode.GetZombieWinner());
		Assert.True(EngineHost.RunUntil(() => s.Mode.modeState == GameModeBase.ModeState.FinishedStep7, 300));
		Assert.Equal(1, s.All.numSlaughterGamesPlayed);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The power-up that Startup Power-Up drops at the start, tapped: each of the four types (as BonusItemBehavior draws
	// them with kTools' Random(0, 3)) takes effect and its kills count under its own kind. The seed makes every draw
	// before the drop give that type.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void ATappedPowerUpTakesEffectAndCountsItsKills(int type)
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		// Opening the play screen first lets the seed be set just before PlayAgain starts the game
		// that drops the power-up.
		Globals.sp.savegame.allGameStats.numArcadeGamesPlayed = 2;
		Equip(Equipment.Type.StartupPowerup, 1, 0);
		MainScene.OpenPlayScreen(Globals.GameMode.Normal);
		// Tries seeds 1, 2 and so on until six Range(0, 4) draws in a row all equal type, then
		// sets that seed again so the game replays those draws. Example: if a seed's first draw
		// differs, n stops at 0 and the next seed is tried.
		for (int seed = 1, n = 0; n < 6; seed++)
		{
			Random.seed = seed;
			for (n = 0; n < 6 && Random.Range(0, 4) == type; n++) { }
			if (n == 6) Random.seed = seed;
		}
		MainScene.PlayAgain();
		Assert.Equal(0, Globals.sp.savegame.addonManager.GetEquipment(Equipment.Type.StartupPowerup).count);
		Assert.True(EngineHost.RunUntil(() => s.Walking.Length >= 2, 600));
		var item = GameObject.Find("Bonus Item").GetComponent<BonusItemBehavior>();
		Assert.Equal(BonusItemBehavior.BonusState.WaitingForClick, item.state);
		// The zombies on the field at the tap are those neither idle nor won. Type 0 must kill
		// exactly these.
		var active = s.Zombies.Where(z => z.state != ZombieBehavior.ZombieState.idle && z.state != ZombieBehavior.ZombieState.won).ToArray();
		MainScene.Tap(MainScene.ScreenPoint(item.transform.position));
		EngineHost.Step(2);
		// Type 0 shows an empty bonus text. Types 1 to 3 show the localized "fire train", "double
		// score" and "slow motion".
		string[] labels = { null, "fire train", "double score", "slow motion" };
		Assert.Equal(type == 0 ? "" : Globals.sp.GameTextCore.GetText(labels[type]), s.emitter.LabelLevelTextBonus.text);
		if (type == 0)
		{
			Assert.Equal(active.Length, s.Game.numZombiesKilled);
			Assert.Equal(active.Length, s.All.numZombiesKilledByMassDeath);
		}
		else if (type == 1)
		{
			// A horizontal rail's train is sent when a zombie is 60 to 100 short of the flames it leaves (20 above the rail).
			for (int i = 0; i < 360 && s.All.numZombiesKilledByBurning == 0; i++)
			{
				// Only rails 0 and 1 are tried. Example: a rail at y 0 is sent for a zombie with y
				// between 80 and 120 or between -80 and -40.
				for (int r = 0; r < 2; r++)
					if (s.Train(r).state == TrainBehavior.TrainState.idle && s.Walking.Any(z => Mathf.Abs(Mathf.Abs(z.transform.position.y - s.Rails[r].transform.position.y - 20) - 80) < 20))
						MainScene.TapRail(r);
				EngineHost.Step();
			}
			Assert.True(s.All.numZombiesKilledByBurning > 0);
		}
		else
		{
			SendTrainOverZombie(s);
			int kills = s.Game.numZombiesKilled;
			if (type == 2)
			{
				// With double score, once the count-up ends the score equals 20 × kills². Example:
				// 3 kills give 180.
				EngineHost.RunFor(3f);
				Assert.Equal(20 * kills * kills, s.Game.score);
			}
			else
				Assert.Equal(kills, s.All.numZombiesKilledInSlowMotion);
			Assert.True(kills > 0);
		}
		Assert.Equal(1, s.All.numBonusItemsUsed);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EquipmentPickedBeforeANormalGameActsInItAndIsUsedUp()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		Equip(Equipment.Type.KillBoost1, 1, 0);
		Equip(Equipment.Type.Cannon, 1, 1);
		Equip(Equipment.Type.FasterTrains, 1, 2);
		Globals.sp.savegame.addonManager.GetUpgrade(Upgrade.Type.SlowMotion).count = 1;
		Globals.sp.savegame.addonManager.GetUpgrade(Upgrade.Type.FireTrain).count = 2;
		MainScene.StartGame(Globals.GameMode.Normal);
		Assert.True(EngineHost.RunUntil(() => s.Walking.Length > 0, 600));
		// Kill Boost 1 gives at least 100 kills before any train is sent, and the kill counter
		// shows them.
		Assert.True(s.Game.numZombiesKilled >= 100);
		Assert.Equal(s.Game.numZombiesKilled.ToString(), Globals.sp.scoreBehaviorKills.spriteText.text);
		Assert.True(s.admin.equipCannonBehaviorLeft.gameObject.activeSelf);
		// Faster trains cross in 1.5 s instead of 2.
		MainScene.TapRail(0);
		float sent = Time.time;
		Assert.True(EngineHost.RunUntil(() => s.Train(0).state == TrainBehavior.TrainState.idle, 100));
		// The window from 1.4 to 1.6 seconds around 1.5 allows for frame steps.
		Assert.InRange(Time.time - sent, 1.4f, 1.6f);
		Assert.Equal(0, Globals.sp.savegame.addonManager.GetEquipment(Equipment.Type.KillBoost1).count);
		Assert.Equal(0, Globals.sp.savegame.addonManager.GetEquipment(Equipment.Type.Cannon).count);
		Assert.Equal(0, Globals.sp.savegame.addonManager.GetEquipment(Equipment.Type.FasterTrains).count);
		// Every selection slot is emptied once its equipment has been used.
		Assert.All(Globals.sp.savegame.addonManager.selectionManager.selected, t => Assert.Equal(Equipment.Type.None, t));
		// Both limits are read with the upgrade counts set above: slow motion 1 and fire train 2.
		Assert.Equal(19f, BonusItemBehavior.SlowMotionTimeLimit);
		Assert.Equal(23f, BonusItemBehavior.FireTrainTimeLimit);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Zombie Bomb saves the game once when a zombie reaches the goal (every zombie on the field dies); Kills Bonus pays
	// 25,000 points at 250 kills. The player guards the goal with all four rails.
	[Fact]
	public void ZombieBombAndKillsBonusActInANormalGame()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		Equip(Equipment.Type.KillBoost1, 1, 0);
		Equip(Equipment.Type.KillsBonus250, 1, 1);
		Equip(Equipment.Type.ZBomb, 1, 2);
		Random.seed = 1;
		MainScene.StartGame(Globals.GameMode.Normal);
		// The test uses prefabEquipForcefield2 to follow the bomb: it is active while the bomb is
		// armed.
		var bomb = s.admin.prefabEquipForcefield2;
		Assert.True(bomb.activeSelf);
		Assert.Equal(0, Globals.sp.savegame.addonManager.GetEquipment(Equipment.Type.KillsBonus250).count);
		// Runs up to 3000 frames of four-rail defence until 250 kills. Whenever the bomb goes from
		// armed to off within one frame, no zombie may still be walking.
		for (int i = 0; i < 3000 && s.Game.numZombiesKilled < 250; i++)
		{
			bool armed = bomb.activeSelf;
			Defend(s, 4);
			if (armed && !bomb.activeSelf)
				Assert.Empty(s.Walking);
		}
		Assert.False(bomb.activeSelf);
		Assert.False(s.Mode.isFinished);
		Assert.Equal(0, Globals.sp.savegame.addonManager.GetEquipment(Equipment.Type.ZBomb).count);
		int score = s.Game.score;
		// The 25,000 bonus is counted up, so up to 300 frames are allowed for it.
		Assert.True(EngineHost.RunUntil(() => s.Game.score >= score + 25000, 300));
		Assert.Equal("250 KILLS!", Globals.sp.ingameButtonBehavior.labelKillsMilestone.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The menu button during the score's count-up books the points still pending, in the game's record as well.
	[Fact]
	public void LeavingMidCountUpKeepsTheWholeScoreInTheRecord()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		MainScene.StartGame(Globals.GameMode.Normal);
		int rail = -1;
		Assert.True(EngineHost.RunUntil(() => (rail = RailWithZombie(s)) >= 0, 2000));
		MainScene.TapRail(rail);
		Assert.True(EngineHost.RunUntil(() => s.Game.score > 0, 200));
		// Here score holds only the counted part. ButtonClickMenu books the rest, so the total
		// ends above it and equals the one-game record.
		int counted = s.Game.score;
		s.ingame.ButtonClickMenu();
		Assert.True(s.All.score > counted);
		Assert.Equal(s.All.score, s.All.arcadeModeScoreInOneGame);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PauseStopsTheGameAndRetryAndMenuLeaveIt()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		MainScene.StartGame(Globals.GameMode.Normal);
		Assert.True(EngineHost.RunUntil(() => s.Walking.Length > 0, 600));
		s.ingame.ButtonClickPause();
		Assert.True(Globals.sp.gamePaused);
		Assert.True(s.menu.TransformPanelPaused.gameObject.activeSelf);
		// A zombie's position and the clock text are recorded to show that nothing moves while
		// paused. A rail tap while paused sends no train.
		var zombie = s.Walking[0];
		Vector3 at = zombie.transform.position;
		string clock = Globals.sp.gameClock.text;
		MainScene.TapRail(0);
		EngineHost.RunFor(2f);
		Assert.Equal(at, zombie.transform.position);
		Assert.Equal(clock, Globals.sp.gameClock.text);
		Assert.Equal(TrainBehavior.TrainState.idle, s.Train(0).state);

		// A second pause click resumes the game. After ten steps the panel is gone, and half a
		// second later the zombie has moved.
		s.ingame.ButtonClickPause();
		EngineHost.Step(10);
		Assert.False(Globals.sp.gamePaused);
		Assert.False(s.menu.TransformPanelPaused.gameObject.activeSelf);
		EngineHost.RunFor(0.5f);
		Assert.NotEqual(at, zombie.transform.position);

		// Retry reaches Gameplay within 10 frames with no active zombies, four rails and a score
		// of zero.
		s.ingame.ButtonClickRetry();
		Assert.True(EngineHost.RunUntil(() => s.admin.gameState == AdminBehavior.GameState.Gameplay, 10));
		EngineHost.Step(2);
		Assert.Equal(0, s.emitter.numActiveZombies);
		Assert.Equal(4, s.Rails.Length);
		Assert.Equal("0", Globals.sp.scoreBehavior.spriteText.text);

		// Menu returns to the title screen with game mode None and the rails removed from the
		// scene.
		s.ingame.ButtonClickMenu();
		EngineHost.RunFor(1f);
		Assert.Equal(AdminBehavior.GameState.Menu, s.admin.gameState);
		Assert.Equal(Globals.GameMode.None, Globals.sp.gameMode);
		Assert.True(s.menu.TransformPanelTitleScreen.gameObject.activeSelf);
		Assert.Null(GameObject.Find("Rail Left (1)"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Two goals of the level are done; this game's 100 kills (Kill Boost) complete the third (100 kills in an arcade
	// game), so after the results the goals window raises the level and pays its coins.
	[Fact]
	public void GameOverAddsUpTheResultsSavesThemGrantsAchievementsAndLevelsUp()
	{
		string prefs = TestSupport.NewInstall();
		var s = MainScene.Load();
		// Total kills are set one below the achievement's target, so this game's first kill
		// obtains it.
		var ach = Globals.sp.achievementRegistry.ACH_GENERAL_KILLS1;
		s.All.numZombiesKilled = ach.target - 1;
		var goals = Globals.sp.savegame.playerGoalLevel;
		goals.LevelProgress = 2;
		goals.CurrentGoalListIndex2 = goals.CurrentGoalListIndex3 = 1;
		Equip(Equipment.Type.KillBoost1, 1, 0);
		MainScene.StartGame(Globals.GameMode.Normal);
		// Coins are read after the start. The results add one coin per kill, then the level-up
		// pays 1000 more. Example: 120 coins and 100 kills show 220, then 1,220.
		int coins = Globals.sp.options.pengs;
		SendTrainOverZombie(s);
		Assert.True(EngineHost.RunUntil(() => s.Mode.modeState == GameModeBase.ModeState.FinishedStep7, 6000));
		int kills = s.Game.numZombiesKilled, score = s.Game.score;
		// 50 kills or more bring the slot machine first; its back button leads to the results.
		EngineHost.RunFor(1f);
		s.menu.TheSlotMachineBehaviour.ButtonBack();
		Assert.True(EngineHost.RunUntil(() => Globals.sp.options.pengs == coins + kills, 600));
		EngineHost.RunFor(1f);
		// The kills text carries a white colour tag ahead of the number.
		Assert.Equal("[FFFFFF]" + kills, s.playScreen.spriteTextKills.text);
		Assert.Equal(score.ToString(), s.playScreen.spriteTextTotalScore.text);
		Assert.Equal((coins + kills).ToString("###,###,###0").Trim(), s.playScreen.spriteTextPengs.text);
		Assert.True(Globals.sp.achievementManager.db.achievements[ach.index].obtained);

		Assert.True(s.menu.TransformPanelGoals.gameObject.activeSelf);
		Assert.True(EngineHost.RunUntil(() => goals.PlayerLevel == 1, 600));
		Assert.True(EngineHost.RunUntil(() => Globals.sp.options.pengs == coins + kills + 1000, 600));
		EngineHost.RunFor(2f);
		Assert.Equal("1", s.playScreen.TheGoalsBehaviour.LabelHeaderLevel.text);
		Assert.Equal((coins + kills + 1000).ToString("###,###,###0"), s.playScreen.spriteTextPengs.text);

		// After a restart through the logo scene, which then requests the main scene, the coins,
		// level 1 with progress 0, the records and the achievement are all read back.
		TestSupport.Restart(prefs);
		TestSupport.LoadSceneLogo();
		EngineHost.RunUntil(() => EngineHost.RequestedLevels.Contains("Scene Main"), 300);
		Assert.Equal(coins + kills + 1000, Globals.sp.options.pengs);
		Assert.Equal(1, Globals.sp.savegame.playerGoalLevel.PlayerLevel);
		Assert.Equal(0, Globals.sp.savegame.playerGoalLevel.LevelProgress);
		Assert.Equal(score, Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame);
		Assert.Equal(kills, Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound);
		Assert.True(Globals.sp.achievementManager.db.achievements[ach.index].obtained);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PausingOrQuittingTheAppSavesForTheNextStart()
	{
		string prefs = TestSupport.NewInstall();
		var s = MainScene.Load();
		MainScene.StartGame(Globals.GameMode.Normal);
		SendTrainOverZombie(s);
		int kills = s.All.numZombiesKilled;
		Globals.sp.options.pengs = 777;
		// Pausing the app saves, and the game is still paused after resuming. The next start reads
		// the 777 coins and the kills.
		EngineHost.ApplicationPause(true);
		EngineHost.ApplicationPause(false);
		Assert.True(Globals.sp.gamePaused);

		TestSupport.Restart(prefs);
		s = MainScene.Load();
		Assert.Equal(777, Globals.sp.options.pengs);
		Assert.Equal(kills, s.All.numZombiesKilled);
		// Quitting saves too: 888 is back after the next start through the logo scene.
		Globals.sp.options.pengs = 888;
		EngineHost.ApplicationQuit();

		TestSupport.Restart(prefs);
		TestSupport.LoadSceneLogo();
		EngineHost.Step();
		Assert.Equal(888, Globals.sp.options.pengs);
		Assert.Empty(EngineHost.Exceptions);
	}
}
