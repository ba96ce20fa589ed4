/*
 * Coordinates the main scene as a single controller that Awake stores in the Globals.sp singleton,
 * next to references to other scene objects that it finds by name. Update runs a four-state
 * machine: StartMenu and StartGameplay each do one frame of setup and then switch to Menu or
 * Gameplay, which run every frame. FingerGestures callbacks write shared finger fields; UpdateMenu
 * turns them into scroll deltas, and in gameplay taps are raycast to rails and bonus items.
 * Starting, restarting and aborting a game go through StartNewGame, PerformNewLevelCleanup and
 * ClearLevelData, which share the trains, rails and railBehaviors arrays. Kill, combo and round
 * events update saved statistics, and the achievement checks compare that progress with targets
 * after a game.
 */
using Norvitia;
using System;
using UnityEngine;

public class AdminBehavior : MonoBehaviour
{
    /// <summary>
    /// StartMenu and StartGameplay last one frame each: their Update handlers do setup and then set
    /// Menu or Gameplay, so the setup runs once per transition.
    /// </summary>
    public enum GameState
    {
        Menu,
        Gameplay,
        StartMenu,
        StartGameplay
    }

    /// <summary>
    /// Passed to RegisterZombieKill. MassDeath and Fire add to per-cause counters, Bullet adds to
    /// CannonBehavior.killCount, and Prize skips the general kill statistics. Train and KillBoost
    /// reach only the general statistics.
    /// </summary>
    public enum ZombieKillType
    {
        Train,
        MassDeath,
        Fire,
        Prize,
        KillBoost,
        Bullet
    }

    public string messageBoxId = string.Empty;
    /// <summary>
    /// One entry per rail, filled by GetTrains in the same order as rails. PerformNewLevelCleanup
    /// sets it to null.
    /// </summary>
    private GameObject[] trains;
    /// <summary>
    /// Objects tagged "Rail", collected by SetRails. GetTrains needs it to be non-null.
    /// </summary>
    private GameObject[] rails;
    /// <summary>
    /// Cached in Awake. UpdateStartGameplay tweens it to the shown position and HideGUI tweens it
    /// back to the hidden one.
    /// </summary>
    private Transform clock;
    /// <summary>
    /// Set by RestartGame. UpdateStartGameplay passes its negation to StartNewGame, so a restart
    /// keeps the existing rails and trains, and then the flag is reset to false.
    /// </summary>
    private bool isRestarting;
    public GameObject scoreAdderPrefab;
    /// <summary>
    /// Written only by the FingerGestures handlers and read each frame by UpdateMenu.
    /// </summary>
    private bool fingerDown;
    private Vector2 prevFrameFingerPos;
    private Vector2 currFingerPos;
    /// <summary>
    /// Only x is assigned in UpdateMenu. y stays at the zero set by the finger-down and finger-up
    /// handlers.
    /// </summary>
    private Vector2 deltaFingerPos;
    public GameObject prefabEquipForcefield1;
    public GameObject prefabEquipForcefield2;
    public CannonBehavior equipCannonBehaviorLeft;
    public CannonBehavior equipCannonBehaviorRight;
    public kScrollListBehavior ThekScrollListBehavior;
    public ScoreBehavior TheScoreBehavior;
    public ScoreBehavior TheScoreBehaviorKills;
    public tk2dTextMesh TheClock;
    public tk2dSprite ArenaBackground;
    public tk2dSprite TunnelTopLeft;
    public tk2dSprite TunnelTopRight;
    public GameObject CleanedObject;
    private GameState _gameState;
    /// <summary>
    /// Each id stays -1 until SetupArenaBackground looks it up by sprite name.
    /// </summary>
    public int spriteIdArenaNormal = -1;
    public int spriteIdArenaTemple = -1;
    public int spriteIdRailHorizontal1 = -1;
    public int spriteIdRailHorizontal2 = -1;
    public int spriteIdRailVertical1 = -1;
    public int spriteIdRailVertical2 = -1;
    public int spriteIdTunnelTopLeft1 = -1;
    public int spriteIdTunnelTopLeft2 = -1;
    public int spriteIdTunnelTopRight1 = -1;
    public int spriteIdTunnelTopRight2 = -1;
    public BonusItemBehavior ReadyBonusItem;
    public Camera GuiCamera;
    public GameObject PrefabSceneLogo;
    public UIFont FontArialUnicodeSD;
    public UIFont FontArialUnicodeHD;
    public Font FontArialUnicode;
    /// <summary>
    /// Stamped again each time the app pauses. On resume it decides whether at least five minutes
    /// have passed.
    /// </summary>
    public DateTime LastSessionTime = DateTime.Now;

    /// <summary>
    /// Holds rails in the same order as rails, one component per rail. UpdateGameplay and GetTrain
    /// index it directly, so the order from SetRails decides which rail each index means.
    /// </summary>
    public RailBehavior[] railBehaviors { get; set; }

    /// <summary>
    /// StartNewGame resets these three flags to false, and each turns true when a statistic beats
    /// its saved best during the game.
    /// </summary>
    public bool newRecordZombiesKilled { get; set; }

    public bool newRecordCombo { get; set; }

    public bool newRecordScore { get; set; }

    public GameState gameState
    {
        get
        {
            return _gameState;
        }
    }
    
    /// <summary>
    /// The order matters: the controller registers itself in Globals first, then caches every scene
    /// reference, and only then runs code that reads those globals. Each GameObject.Find must find
    /// an object with exactly that name; otherwise calling GetComponent on the null result throws
    /// and the rest of Awake does not run.
    /// </summary>
    private void Awake()
    {
        kTools.sp.Random(1, 10);
        Globals.sp.adminBehavior = this;         
        Globals.sp.cameraMain = GameObject.Find("Camera (Main)").GetComponent<Camera>();
        Globals.sp.menuAdminBehavior = GameObject.Find("Main Menu").GetComponent<MenuAdminBehavior>();
        Globals.sp.scoreBehavior = TheScoreBehavior;
        Globals.sp.scoreBehaviorKills = TheScoreBehaviorKills;
        Globals.sp.gameClock = TheClock;
        Globals.sp.zombieEmitterBehavior = GameObject.Find("Zombie Emitter").GetComponent<ZombieEmitterBehavior>();
        Globals.sp.ingameButtonBehavior = GameObject.Find("Ingame Menu").GetComponent<IngameButtonsBehavior>();
        Globals.sp.audienceBehavior = GameObject.Find("Arena Audience").GetComponent<AudienceBehavior>();
        Globals.sp.audioManager = GameObject.Find("Audio Manager").GetComponent<AudioManager>();
        Globals.sp.modeSelectScreen = ThekScrollListBehavior;
        Globals.sp.playScreenBehavior = GameObject.Find("Play Screen").GetComponent<PlayScreenBehavior>();
        Globals.sp.tutorialBehaviour = GameObject.Find("Tutorial").GetComponent<TutorialBehaviour>();
        Globals.sp.facebookBehavior = GameObject.Find("Dragon Facebook Behavior").GetComponent<DragonFacebookBehavior>();
        clock = TheClock.gameObject.transform;
        // Gives currentGameMode an object before any mode is chosen. The first UpdateStartMenu
        // therefore calls CleanupForMenu on it, not on null.
        Globals.sp.currentGameMode = new GameModeNone();
        // The first Update frame runs UpdateStartMenu, which brings up the main menu.
        SetGameState(GameState.StartMenu);
        Globals.sp.achievementManager.db.notifier.Setup();
        Globals.sp.currentPlatform.InitMainScene();
        SceneLogo.SetHardwareMouse();
        SetupArenaBackground();
        equipCannonBehaviorLeft.Init(true);
        
        // A saved profile that is not on its first launch but has no stored
        // "s.options.isOldVersion" key is marked as old-version. For example, if firstLaunch is
        // false and the key is missing, isOldVersion becomes true and both interstitial checks
        // below are skipped from then on.
        if (!PlayerPrefs.HasKey("s.options.isOldVersion") && !Globals.sp.options.firstLaunch)
        {
            Globals.sp.options.isOldVersion = true;
        }

        // A launch interstitial is shown only when all of these hold: it is not the first launch,
        // the profile is not old-version, no coins have been bought, and the remote flag showad1
        // equals 1.
        if (!Globals.sp.options.firstLaunch && !Globals.sp.options.isOldVersion && !Globals.sp.options.haveBoughtCoins && OnlineOptions.showad1 == 1)
        {
            ChartBoostAndroid.showInterstitial(null);
        }

        // firstLaunch is cleared only after both checks above. If it were cleared earlier, a fresh
        // install would pass the old-version test and be marked old.
        if (Globals.sp.options.firstLaunch)
        {
            Globals.sp.options.firstLaunch = false;
        }

        // Both the SD and HD UI fonts render through the same dynamic font.
        FontArialUnicodeSD.dynamicFont = FontArialUnicode;
        FontArialUnicodeHD.dynamicFont = FontArialUnicode;
    }

    /// <summary>
    /// Start runs after every Awake, so the Globals references set above are in place here. Remote
    /// options are refreshed and a message check starts at launch.
    /// </summary>
    private void Start()
    {
        Globals.sp.currentPlatform.InitScreenEdge();
        Globals.sp.audioManager.PlayAudienceAmbient();
        OnlineOptions.Update();
        NorvitiaNetwork.Instance.CheckForNewMessage();
    }

     //////////////
    /// ARENA ///
    /////////////
    private void SetupArenaBackground()
    {
        //GET SPRITE IDS
        spriteIdArenaNormal = ArenaBackground.GetSpriteIdByName("Background1");
        // Every id is looked up by name on the background sprite's collection, and SetTheme then
        // picks from them.
        spriteIdArenaTemple = ArenaBackground.GetSpriteIdByName("Background2");
        spriteIdRailHorizontal1 = ArenaBackground.GetSpriteIdByName("Railtrack_Left");
        spriteIdRailHorizontal2 = ArenaBackground.GetSpriteIdByName("Railtrack_Left2");
        spriteIdRailVertical1 = ArenaBackground.GetSpriteIdByName("Railtrack_Up");
        spriteIdRailVertical2 = ArenaBackground.GetSpriteIdByName("Railtrack_Up2");
        spriteIdTunnelTopLeft1 = ArenaBackground.GetSpriteIdByName("TunnelTopLeft");
        spriteIdTunnelTopLeft2 = ArenaBackground.GetSpriteIdByName("TunnelTopLeft2");
        spriteIdTunnelTopRight1 = ArenaBackground.GetSpriteIdByName("TunnelTopRight");
        spriteIdTunnelTopRight2 = ArenaBackground.GetSpriteIdByName("TunnelTopRight2");
        SetTheme();
    }

    /// <summary>
    /// selectedArena 0 picks the first sprite set, and any other value picks the second. For
    /// example, 1 gives spriteIdArenaTemple, spriteIdTunnelTopLeft2 and spriteIdTunnelTopRight2.
    /// SetSprite is called only when the sprite actually changes, so calling SetTheme again with
    /// the same option does nothing.
    /// </summary>
    public void SetTheme()
    {
        int id = Globals.sp.options.selectedArena == 0 ? spriteIdArenaNormal : spriteIdArenaTemple;
        if (ArenaBackground.spriteId != id)
            ArenaBackground.SetSprite(id); 

        id = Globals.sp.options.selectedArena == 0 ? spriteIdTunnelTopLeft1 : spriteIdTunnelTopLeft2;
        if (TunnelTopLeft.spriteId != id)
            TunnelTopLeft.SetSprite(id); 

        id = Globals.sp.options.selectedArena == 0 ? spriteIdTunnelTopRight1 : spriteIdTunnelTopRight2;
        if (TunnelTopRight.spriteId != id)
            TunnelTopRight.SetSprite(id); 
    }

    /// <summary>
    /// Only stores the state. The matching Update handler runs on the next frame, not immediately.
    /// </summary>
    public void SetGameState(GameState newState)
    {
        _gameState = newState;
    }

    /// <summary>
    /// On pause, the savegame is written and the time is stamped. On resume, a running, unpaused
    /// and unfinished game opens its pause state, and the menu checks pending invites and
    /// unfinished score uploads. If the pause lasted at least five minutes, remote options are
    /// refreshed and an interstitial may follow.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Globals.sp.savegame.Save(true);
            Globals.sp.currentPlatform.OnApplicationPaused();
            LastSessionTime = DateTime.Now;
        }
        else
        {
            if (gameState == GameState.Gameplay)
            {
                // The game is paused only if it is not already paused and not finished, so a
                // resume over the results or pause screen leaves it as it is.
                if (Globals.sp.currentGameMode != null && !Globals.sp.gamePaused && !Globals.sp.currentGameMode.isFinished)
                {
                    Globals.sp.PauseGame(false);
                }
            }
            else if (gameState == GameState.Menu)
            {
				Globals.sp.facebookBehavior.CheckPendInvs();
                Globals.sp.facebookBehavior.CheckUnfinishedScoreUpload();
            }
            Globals.sp.currentPlatform.OnApplicationUnpaused();
            // Measured from the last pause stamp. For example, a pause followed seven minutes
            // later by a resume gives TotalMinutes 7, which passes the check below.
            TimeSpan timeSinceLastSession = (DateTime.Now).Subtract(LastSessionTime);
            if (timeSinceLastSession.TotalMinutes >= 5)
            {
                OnlineOptions.Update();

                // Unlike the launch check, this one does not look at firstLaunch and uses the
                // separate remote flag showad2.
                if (!Globals.sp.options.isOldVersion && !Globals.sp.options.haveBoughtCoins && OnlineOptions.showad2 == 1)
                {
                    ChartBoostAndroid.showInterstitial(null);
                }
            }
        }

    }

    /// <summary>
    /// The savegame is written on quit as well as on pause, so progress survives either way of
    /// leaving.
    /// </summary>
    private void OnApplicationQuit()
    {
        Globals.sp.savegame.Save(true);

        Globals.sp.currentPlatform.OnApplicationEnd();
    }

    /// <summary>
    /// Exactly one handler runs per frame, chosen by the current state.
    /// </summary>
    private void Update()
    {
        switch (gameState)
        {
            case GameState.Gameplay:
                UpdateGameplay();
                break;
            case GameState.Menu:
                UpdateMenu();
                break;
            case GameState.StartGameplay:
                UpdateStartGameplay();
                break;
            case GameState.StartMenu:
                UpdateStartMenu();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The delta is the previous x minus the current x. For example, going from 200 to 180 gives
    /// +20, so dragging left gives a positive delta. Copying current into previous afterwards makes
    /// each frame's delta the motion since the last frame, so a resting finger gives 0.
    /// </summary>
    private void UpdateMenu()
    {
        if (fingerDown)
        {
            deltaFingerPos.x = prevFrameFingerPos.x - currFingerPos.x;
            Globals.sp.modeSelectScreen.UpdatePosition(deltaFingerPos);
            prevFrameFingerPos = currFingerPos;
        }
    }

    /// <summary>
    /// Hides the in-game GUI, resets the buttons and cleans up the current mode, then starts the
    /// menu. Switching to Menu at the end keeps this from running again on the next frame.
    /// </summary>
    private void UpdateStartMenu()
    {
        HideGUI();
        Globals.sp.ingameButtonBehavior.InitForMainMenu();
        if (Globals.sp.currentGameMode != null)
        {
            Globals.sp.currentGameMode.CleanupForMenu();
        }
        Globals.sp.menuAdminBehavior.StartMainMenu(0.1f);
        SetGameState(GameState.Menu);
    }

    /// <summary>
    /// The clock is snapped to the hidden Y and tweened to the shown Y over 0.8 s after a 0.2 s
    /// delay. StartNewGame rebuilds rails and trains unless this is a restart. neverUsedBonus is
    /// set only after StartNewGame has cleared the current stats, and the wave no-bonus achievement
    /// reads it.
    /// </summary>
    private void UpdateStartGameplay()
    {
        Globals.sp.scoreBehavior.ShowPoints();
        Globals.sp.scoreBehaviorKills.ShowPoints();
        Globals.sp.playScreenBehavior.InitForShowing();
        Globals.sp.ingameButtonBehavior.InitForGameplay();
        clock.transform.localPosition = new Vector3(clock.transform.localPosition.x, NorvitiaPlatform.ScorePositionHiddenY, clock.transform.localPosition.z);
        Go.to(clock, 0.8f, new TweenConfig().localPosition(new Vector3(clock.localPosition.x, NorvitiaPlatform.ScorePositionShowY, clock.localPosition.z), false).setEaseType(EaseType.SineOut).setDelay(0.2f));
        SetGameState(GameState.Gameplay);
        StartNewGame(!isRestarting);
        isRestarting = false;
        Globals.sp.savegame.currentGameStats.neverUsedBonus = true;
        Globals.sp.ingameButtonBehavior.LateInitForGameplay();      
        Globals.sp.audioManager.StopMenuMusic();
    }

    /// <summary>
    /// The game timer advances only while the mode is unfinished. Each named input button calls
    /// MouseClickedRail with Vector2.zero on the rail at a fixed index, so railBehaviors must be
    /// non-null and have at least four entries. Which rail an index means depends on the order
    /// SetRails got.
    /// </summary>
    private void UpdateGameplay()
    {
        if (!Globals.sp.currentGameMode.isFinished)
        {
            Globals.sp.savegame.currentGameStats.gameTimer.Update();
        }
        if (Input.GetButtonDown("Horizontal Top Train"))
        {
            railBehaviors[0].MouseClickedRail(Vector2.zero);
        }
        if (Input.GetButtonDown("Horizontal Bottom Train"))
        {
            railBehaviors[1].MouseClickedRail(Vector2.zero);
        }
        if (Input.GetButtonDown("Horizontal Middle Train"))
        {
            railBehaviors[2].MouseClickedRail(Vector2.zero);
        }
        if (Input.GetButtonDown("Vertical Left Train"))
        {
            railBehaviors[2].MouseClickedRail(Vector2.zero);
        }
        if (Input.GetButtonDown("Vertical Right Train"))
        {
            railBehaviors[3].MouseClickedRail(Vector2.zero);
        }
    }

    /// <summary>
    /// ClearLevelData runs before PerformNewLevelCleanup because the cleanup nulls trains, and
    /// after that ClearLevelData would skip them. Both are called with aborting true, so objects
    /// fade out instead of being destroyed. The state goes straight to Menu, so UpdateStartMenu
    /// does not run for this return.
    /// </summary>
    public void AbortCurrentGame(bool abortMusicImmediately = false)
    {
        Globals.sp.audioManager.AbortedGameplay(abortMusicImmediately);
        Globals.sp.scoreBehavior.AddUpAborted();
        Globals.sp.adminBehavior.ClearLevelData(true);        
        PerformNewLevelCleanup(true);
        SetGameState(GameState.Menu);
    }
    
    /// <summary>
    /// General achievements are always checked first. A mode without a case here gets only the
    /// general checks.
    /// </summary>
    public void CheckAchievements_AfterGame()
    {
        CheckAchievements_General();
        switch (Globals.sp.gameMode)
        {
            case Globals.GameMode.Normal:
                CheckAchievements_AfterGame_Arcade();
                break;
            case Globals.GameMode.Wave:
                CheckAchievements_AfterGame_Wave();
                break;
            case Globals.GameMode.Crossing:
                CheckAchievements_AfterGame_Crossing();
                break;
            case Globals.GameMode.Slaughter:
                CheckAchievements_AfterGame_Slaughter();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The coins achievement is checked by itself, with the same obtained, progress and target test
    /// as the lists below.
    /// </summary>
    public void CheckAchievementSpent()
    {    
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_COINS.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_COINS.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_COINS.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_COINS.index);
        }

    }

    /// <summary>
    /// Each achievement is skipped once obtained and is registered when its progress reaches or
    /// passes its target. For example, progress 1000 against target 1000 registers it. Every entry
    /// is tested in one call, so several can be awarded at once.
    /// </summary>
    public void CheckAchievements_General()
    {
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_KILLS1.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_KILLS1.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_KILLS1.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_KILLS1.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_KILLS2.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_KILLS2.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_KILLS2.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_KILLS2.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_KILLS3.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_KILLS3.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_KILLS3.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_KILLS3.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_CRASHES.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_CRASHES.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_CRASHES.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_CRASHES.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_BONUS.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_BONUS.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_BONUS.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_BONUS.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_FATSOS.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_FATSOS.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_FATSOS.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_FATSOS.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_SHIELDS.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_SHIELDS.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_SHIELDS.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_SHIELDS.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_MASSDEATH.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_MASSDEATH.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_MASSDEATH.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_MASSDEATH.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_BURN.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_BURN.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_BURN.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_BURN.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_SLOWMOTION.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_SLOWMOTION.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_SLOWMOTION.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_SLOWMOTION.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_SCORE1.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_SCORE1.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_SCORE1.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_SCORE1.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_GENERAL_SCORE2.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_GENERAL_SCORE2.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_GENERAL_SCORE2.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_GENERAL_SCORE2.index);
        }
    }

    /// <summary>
    /// Arcade kill and score tiers, each checked like the general list.
    /// </summary>
    public void CheckAchievements_AfterGame_Arcade()
    {
        if (!Globals.sp.achievementRegistry.ACH_ARCADE_KILL1.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_ARCADE_KILL1.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_ARCADE_KILL1.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_ARCADE_KILL1.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_ARCADE_KILL2.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_ARCADE_KILL2.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_ARCADE_KILL2.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_ARCADE_KILL2.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_ARCADE_KILL3.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_ARCADE_KILL3.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_ARCADE_KILL3.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_ARCADE_KILL3.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_ARCADE_KILL4.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_ARCADE_KILL4.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_ARCADE_KILL4.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_ARCADE_KILL4.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_ARCADE_KILL5.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_ARCADE_KILL5.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_ARCADE_KILL5.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_ARCADE_KILL5.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_ARCADE_SCORE1.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_ARCADE_SCORE1.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_ARCADE_SCORE1.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_ARCADE_SCORE1.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_ARCADE_SCORE2.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_ARCADE_SCORE2.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_ARCADE_SCORE2.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_ARCADE_SCORE2.index);
        }
    }

    /// <summary>
    /// Wave achievements, checked like the general list except the no-bonus one.
    /// </summary>
    public void CheckAchievements_AfterGame_Wave()
    {
        if (!Globals.sp.achievementRegistry.ACH_WAVE_KILLS1.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_WAVE_KILLS1.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_WAVE_KILLS1.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_WAVE_KILLS1.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_WAVE_ROUND1.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_WAVE_ROUND1.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_WAVE_ROUND1.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_WAVE_ROUND1.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_WAVE_ROUND2.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_WAVE_ROUND2.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_WAVE_ROUND2.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_WAVE_ROUND2.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_WAVE_ROUND3.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_WAVE_ROUND3.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_WAVE_ROUND3.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_WAVE_ROUND3.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_WAVE_SCORE1.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_WAVE_SCORE1.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_WAVE_SCORE1.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_WAVE_SCORE1.index);
        }
        // This one ignores GetCurrentProgress and needs both no bonus used this game and the
        // current round at or above the target. For example, with target 10, round 10 and no bonus
        // it is awarded, but round 9 is not.
        if (!Globals.sp.achievementRegistry.ACH_WAVE_NOBONUS.obtained)
        {
            if (Globals.sp.savegame.currentGameStats.neverUsedBonus && Globals.sp.currentGameMode.GetCurrentRound() >= Globals.sp.achievementRegistry.ACH_WAVE_NOBONUS.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_WAVE_NOBONUS.index);
        }
    }

    /// <summary>
    /// Crossing achievements, checked like the general list.
    /// </summary>
    public void CheckAchievements_AfterGame_Crossing()
    {
        if (!Globals.sp.achievementRegistry.ACH_CROSSING_BEAT.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_CROSSING_BEAT.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_CROSSING_BEAT.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_CROSSING_BEAT.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_CROSSING_KILLS.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_CROSSING_KILLS.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_CROSSING_KILLS.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_CROSSING_KILLS.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_CROSSING_SCORE.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_CROSSING_SCORE.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_CROSSING_SCORE.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_CROSSING_SCORE.index);
        }
    }

    public void CheckAchievements_AfterGame_Slaughter()
    {
        // Unlike the others, this needs progress exactly equal to the target, plus a Slaughter
        // score above zero. For example, with target 5, progress 5 awards it and progress 6 does
        // not.
        if (!Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLALL.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLALL.GetCurrentProgress() == Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLALL.target && Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame > 0)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLALL.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_SLAUGHTER_ONERIDEPOINTS.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_SLAUGHTER_ONERIDEPOINTS.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_SLAUGHTER_ONERIDEPOINTS.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_SLAUGHTER_ONERIDEPOINTS.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS.index);
        }
        if (!Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS2.obtained)
        {
            if (Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS2.GetCurrentProgress() >= Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS2.target)
                Globals.sp.achievementManager.RegisterAndShow(Globals.sp.achievementRegistry.ACH_SLAUGHTER_KILLS2.index);
        }
    }
    
    /// <summary>
    /// The counterpart of the show tween in UpdateStartGameplay: the clock moves to the hidden Y
    /// over 0.7 s with SineIn, and both score displays hide.
    /// </summary>
    public void HideGUI()
    {
        Globals.sp.scoreBehavior.HidePoints();
        Globals.sp.scoreBehaviorKills.HidePoints();
        clock.localPositionTo(0.7f, new Vector3(clock.localPosition.x, NorvitiaPlatform.ScorePositionHiddenY, clock.localPosition.z), false).easeType = EaseType.SineIn;
    }

    /// <summary>
    /// Moves to StartGameplay with isRestarting set, so the next Update calls StartNewGame(false)
    /// and keeps the existing rails. Each current train is told to restart right away.
    /// </summary>
    public void RestartGame()
    {
        isRestarting = true;
        SetGameState(GameState.StartGameplay);
        if (trains != null)
        {
            for (int i = 0; i < trains.Length; i++)
            {
                trains[i].GetComponent<TrainBehavior>().RestartGame();
            }
        }
    }

    /// <summary>
    /// A new mode first removes the old trains and rails, then clears level data and starts the
    /// emitter. Because PerformNewLevelCleanup nulls rails and GetTrains reads rails.Length, rails
    /// must be refilled by SetRails before GetTrains. The only call in between is the emitter's
    /// StartNewGame. A restart skips both the cleanup and GetTrains and reuses the current arrays.
    /// </summary>
    private void StartNewGame(bool isStartingNewMode)
    {
        newRecordZombiesKilled = false;
        newRecordCombo = false;
        newRecordScore = false;

        if (isStartingNewMode)
        {
            PerformNewLevelCleanup();
        }

        ClearLevelData();
        Globals.sp.zombieEmitterBehavior.StartNewGame(isStartingNewMode);

        if (isStartingNewMode)
        {
            GetTrains();
        }

        // The timer is created the first time it is needed, then restarted from 0 for every game.
        if (Globals.sp.savegame.currentGameStats.gameTimer == null)
        {
            Globals.sp.savegame.currentGameStats.gameTimer = new kTimer();
        }
        Globals.sp.savegame.currentGameStats.gameTimer.Start(0f);
        Globals.sp.savegame.currentGameStats.ResetComboCounter();
        Globals.sp.tutorialBehaviour.Reset();
        Globals.sp.tutorialBehaviour.ActivateTutorialRailroad();
    }

    /// <summary>
    /// With aborting, trains and rails fade out; otherwise they are destroyed at once. Every slot
    /// and then every array is nulled, so ClearLevelData skips trains, GetTrain returns null, and
    /// the next new mode must refill rails through SetRails.
    /// </summary>
    private void PerformNewLevelCleanup(bool aborting = false)
    {
        if (trains != null)
        {
            for (int i = 0; i < trains.Length; i++)
            {
                if (aborting)
                {
                    trains[i].GetComponent<TrainBehavior>().FadeOutAndClear();
                }
                else
                {
                    Destroy(trains[i]);
                }
                trains[i] = null;
            }
        }
        if (rails != null)
        {
            for (int j = 0; j < rails.Length; j++)
            {
                if (aborting)
                {
                    rails[j].GetComponent<RailBehavior>().FadeOutAndClear();
                }
                else
                {
                    Destroy(rails[j]);
                }
                rails[j] = null;
            }
        }
        rails = null;
        trains = null;
        railBehaviors = null;
    }

    /// <summary>
    /// Clears scores, current stats and zombies, then clears or fades each train. The empty catch
    /// swallows any exception from the train loop; such an exception ends the loop at that train,
    /// but the audio restart and pause-button hiding below still run.
    /// </summary>
    public void ClearLevelData(bool aborting = false)
    {
        Globals.sp.scoreBehavior.Clear();
        Globals.sp.scoreBehaviorKills.Clear();
        Globals.sp.savegame.ClearCurrentStats();
        Globals.sp.zombieEmitterBehavior.Clear(aborting);
        if (trains != null)
        {
            try
            {
                foreach (GameObject train in trains)
                {
                    if (aborting)
                    {
                        train.GetComponent<TrainBehavior>().FadeOutAndClear();
                    }
                    else
                    {
                        train.GetComponent<TrainBehavior>().Clear();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        Globals.sp.audioManager.RestartLevel();
        Globals.sp.ingameButtonBehavior.HidePauseButton();
    }

    /// <summary>
    /// Subscriptions are paired with OnDisable, so a disabled object gets no finger events and
    /// re-enabling does not add the handlers twice.
    /// </summary>
    private void OnEnable()
    {
        FingerGestures.OnFingerDown+= FingerGestures_OnFingerDown;
        FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
        FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
    }

    private void OnDisable()
    {
        FingerGestures.OnFingerDown-= FingerGestures_OnFingerDown;
        FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
        FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
    }

    /// <summary>
    /// Only records the position. UpdateMenu consumes it once per frame. fingerIndex is ignored, so
    /// every finger writes the same field.
    /// </summary>
    void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        currFingerPos = fingerPos;
    }

    /// <summary>
    /// The scroll list is told about the release in every game state, and then all finger fields
    /// return to zero for the next touch.
    /// </summary>
    void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeld)
    {
        Globals.sp.modeSelectScreen.ReleasedFinger(timeHeld, fingerPos);
        fingerDown = false;
        deltaFingerPos = Vector2.zero;
        prevFrameFingerPos = Vector2.zero;
        currFingerPos = Vector2.zero;
    }
	
	/// <summary>
	/// Setting previous and current to the same point makes the first UpdateMenu delta zero. In
	/// gameplay, a physics raycast from Camera.main finds the rail whose object was hit and passes
	/// it the screen position. An unfinished mode also checks bonus items at the world point of the
	/// main camera. In the menu, the tap goes to the scroll list through GuiCamera.
	/// </summary>
	void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
        deltaFingerPos = Vector2.zero;
        currFingerPos = fingerPos;
        prevFrameFingerPos = fingerPos;
        fingerDown = true;        
        if (Globals.sp.adminBehavior.gameState == GameState.Gameplay)
        {
			Ray ray = Camera.main.ScreenPointToRay(fingerPos);
			RaycastHit hit;

			// CHECK RAILS FOR RAIL BEHAVIOR
			if (Physics.Raycast(ray, out hit))
			{
				foreach (RailBehavior behavior in railBehaviors)
				{
					if (behavior.gameObject == hit.collider.gameObject)
					{
						behavior.MouseClickedRail(fingerPos);
					}
				}
			}
			// CHECK BONUS ITEM CLICK
			if (!Globals.sp.currentGameMode.isFinished)
			{
                Vector3 pos = new Vector3(fingerPos.x, fingerPos.y, 0);
                Globals.sp.zombieEmitterBehavior.CheckBonusItemClick(Globals.sp.cameraMain.ScreenToWorldPoint(pos));
			}
        }
        else if (Globals.sp.adminBehavior.gameState == GameState.Menu)
        {
            Vector3 pos = new Vector3(fingerPos.x, fingerPos.y, 0);
            Globals.sp.modeSelectScreen.ClickedLocation(GuiCamera.ScreenToWorldPoint(pos));
        }
	}


    /// <summary>
    /// railBehaviors is built in the same order as rails, one component per tagged object. If no
    /// rails are found, railBehaviors is not reassigned and keeps its earlier value.
    /// </summary>
    public void SetRails()
    {        
        rails = GameObject.FindGameObjectsWithTag("Rail");
        if (rails == null)
        {
            kTools.sp.Assert("AdminBehavior - GetRails() Error: No rails found");
        }
        if (rails.Length > 0)
        {
            this.railBehaviors = new RailBehavior[rails.Length];
            int index = 0;
            foreach (GameObject rail in rails)
            {
                this.railBehaviors[index] = rail.GetComponent<RailBehavior>();
                index++;
            }
        }
    }

    /// <summary>
    /// trains[i] is the train of rail i, so one index lines up across rails, railBehaviors and
    /// trains.
    /// </summary>
    private void GetTrains()
    {
        trains = new GameObject[this.rails.Length];
        int index = 0;
        foreach (GameObject rail in rails)
        {            
            trains[index] = rail.GetComponent<RailBehavior>().train;
            index++;
        }
    }

    /// <summary>
    /// The kill display count and the train hit happen even after the mode has finished; the
    /// statistics do not. For example, a Fire kill during play adds to the burning counter and runs
    /// StatsZombieKilled, but the same kill after the finish only counts on screen and hits the
    /// train.
    /// </summary>
    public void RegisterZombieKill(TrainBehavior trainBehavior, ZombieKillType killType, ZombieBehavior.ZombieType type)
    {
        Globals.sp.scoreBehaviorKills.CountZombie();
        if (trainBehavior != null)
        {
            trainBehavior.HitZombie();
        }
        bool skipStats = false;
        if (Globals.sp.currentGameMode.isFinished)
        {
            skipStats = true;
        }
        if (!skipStats)
        {
            switch (killType)
            {
                case ZombieKillType.Train:
                    break;
                case ZombieKillType.MassDeath:
                    Globals.sp.savegame.allGameStats.numZombiesKilledByMassDeath++;
                    break;
                case ZombieKillType.Fire:
                    Globals.sp.savegame.allGameStats.numZombiesKilledByBurning++;
                    break;
                case ZombieKillType.Prize:
                    // Prize kills skip StatsZombieKilled below.
                    skipStats = true;
                    break;
                case ZombieKillType.Bullet:
                    CannonBehavior.killCount++;
                    break;
                default:
                    break;
            }
        }

        if (!skipStats)
        {
            StatsZombieKilled(type);
        }
    }

    /// <summary>
    /// Per-game and lifetime kills always rise. Rank kills count only in Normal and Wave, and the
    /// per-mode record is kept in every mode except Crossing. The fanfare needs an exact multiple
    /// of 1000 kills: at 2000 it plays whatever the value of KillBoostAmount, and at 1000 only when
    /// KillBoostAmount is below 600.
    /// </summary>
    private void StatsZombieKilled(ZombieBehavior.ZombieType type)
    {
        Globals.sp.savegame.currentGameStats.numZombiesKilled++; 
        Globals.sp.savegame.allGameStats.numZombiesKilled++;
        Globals.sp.ingameButtonBehavior.CheckZombieKillMilestone();
        if ((Globals.sp.gameMode == Globals.GameMode.Normal) || (Globals.sp.gameMode == Globals.GameMode.Wave))
        {
            Globals.sp.savegame.allGameStats.numZombiesKilledForRank++;
        }
        if ((Globals.sp.savegame.currentGameStats.numZombiesKilled > Globals.sp.savegame.allGameStats.zombieKillsInCurrentMode) && (Globals.sp.gameMode != Globals.GameMode.Crossing))
        {
            Globals.sp.savegame.allGameStats.zombieKillsInCurrentMode = Globals.sp.savegame.currentGameStats.numZombiesKilled;
            newRecordZombiesKilled = true;
        }

        if (Globals.sp.savegame.currentGameStats.numZombiesKilled % 1000 == 0)
        {
            if ((AddonManager.KillBoostAmount < 600) || (Globals.sp.savegame.currentGameStats.numZombiesKilled > 1000))
                Globals.sp.audioManager.PlayFanfare1000Kills();
        }

        Globals.sp.currentGameMode.RegisterKill();
        if (Globals.sp.gameMode == Globals.GameMode.Normal)
        {
            Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInTotal++;
        }
        switch (type)
        {
            case ZombieBehavior.ZombieType.normal:
              Globals.sp.savegame.allGameStats.numNormalKilled++;
              break;
            case ZombieBehavior.ZombieType.spawn:
                Globals.sp.savegame.allGameStats.numSpawnKilled++;
                break;
            case ZombieBehavior.ZombieType.fast:
                Globals.sp.savegame.allGameStats.numFastKilled++;
                break;
            case ZombieBehavior.ZombieType.fatso:
                Globals.sp.savegame.allGameStats.numFatsosKilled++;
                break;
            case ZombieBehavior.ZombieType.shield:
                Globals.sp.savegame.allGameStats.numShieldZombiesKilled++;
                break;
            default:
                break;
        }
        // Any slowMotion factor below 1 counts the kill as a slow-motion kill.
        if (ZombieBehavior.slowMotion < 1f)
        {
            Globals.sp.savegame.allGameStats.numZombiesKilledInSlowMotion++;
        }
    }

    /// <summary>
    /// The lifetime record is tested only after the per-game best is beaten. For example, with a
    /// game best of 4 and a saved best of 7, a combo of 8 updates both and sets newRecordCombo,
    /// while a combo of 5 updates only the game best.
    /// </summary>
    public void StatsCombo(int comboLength)
    {
        if (comboLength > Globals.sp.savegame.currentGameStats.longestComboInCurrentMode)
        {
            Globals.sp.savegame.currentGameStats.longestComboInCurrentMode = comboLength;
            if (comboLength > Globals.sp.savegame.allGameStats.longestComboInCurrentMode)
            {
                Globals.sp.savegame.allGameStats.longestComboInCurrentMode = comboLength;
                newRecordCombo = true;
            }
        }
    }

    /// <summary>
    /// Stores the round plus one. For example, passing 4 records 5 if the saved highest round is
    /// below 5.
    /// </summary>
    public void StatsWaveModeRound(int currentRound)
    {
        currentRound++;
        if (currentRound > Globals.sp.savegame.allGameStats.waveModeHighestRound)
        {
            Globals.sp.savegame.allGameStats.waveModeHighestRound = currentRound;
        }
    }

    /// <summary>
    /// Returns null before SetRails and after cleanup, and also for an index at or past the end. A
    /// negative index is not checked and throws.
    /// </summary>
    public TrainBehavior GetTrain(int index)
    {
        if ((this.railBehaviors != null) && (index < this.railBehaviors.Length))
        {
            return this.railBehaviors[index].trainBehavior;
        }
        return null;
    }

    /// <summary>
    /// Converts pending invites into currency at the remote rate inv_value, clamped to 0 through
    /// 1,000,000, and returns how many invites were converted. For example, 3 invites at 500 each
    /// add 1500, reset pendInvs to 0 and return 3. A negative or overflowed product is clamped to
    /// 0, but the invites are still consumed.
    /// </summary>
    public int UpdatePendInvs()
    {
        int invitesConverted = 0;
        if (Globals.sp.options.pendInvs > 0)
        {
            int pengs = Globals.sp.options.pendInvs * OnlineOptions.inv_value;
            if (pengs > 1000000)
            {
                pengs = 1000000;
            }
            else if (pengs < 0)
            {
                pengs = 0;
            }
            invitesConverted = Globals.sp.options.pendInvs;
            Globals.sp.options.pendInvs = 0;
            Globals.sp.options.pengs += pengs;
        }
        return invitesConverted;
    }

    /// <summary>
    /// Runs its body only while buyerBonus is 0 and sets it to 1 first, so the reward is granted
    /// once. Players with at least one arcade kill in a round get rewardBuyer and a message where
    /// "#" becomes the formatted amount, such as 2500 shown as "2,500". Everyone else gets
    /// rewardUser without a message. Both amounts are clamped to 0 through 100000 in OnlineOptions
    /// itself before being added.
    /// </summary>
    public void CheckBuyerBonus()
    {
        if (Globals.sp.options.buyerBonus == 0)
        {
            Globals.sp.options.buyerBonus = 1;

            if (Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound > 0)
            {
                if (OnlineOptions.rewardBuyer < 0)
                {
                    OnlineOptions.rewardBuyer = 0;
                }
                else if (OnlineOptions.rewardBuyer > 100000)
                {
                    OnlineOptions.rewardBuyer = 100000;
                }
                Globals.sp.options.pengs += OnlineOptions.rewardBuyer;
                Globals.sp.currentPlatform.ShowOSMessageBox(Globals.sp.GameTextCore.GetText("customer thanks"), Globals.sp.GameTextCore.GetText("customer reward").Replace("#", OnlineOptions.rewardBuyer.ToString("0,000")));
            }
            else
            {
                if (OnlineOptions.rewardUser < 0)
                {
                    OnlineOptions.rewardUser = 0;
                }
                else if (OnlineOptions.rewardUser > 100000)
                {
                    OnlineOptions.rewardUser = 100000;
                }
                Globals.sp.options.pengs += OnlineOptions.rewardUser;
            }
            // Saves the options so the updated buyerBonus and currency are stored.
            Globals.sp.options.Save();
        }
    }
}
