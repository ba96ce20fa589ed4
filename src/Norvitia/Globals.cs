/*
 * Globals.sp is one shared instance holding the game mode, the language, the save-backed data
 * objects and references to the current scene's behaviours. Init builds the save-backed objects in
 * a fixed order over one NorvitiaSave: the save game, then the options, then the language (which
 * reads the options), then the text, the achievements, the platform and the online options.
 * PauseGame and UnPauseGame flip gamePaused and pass the change on to the current game mode, the
 * ingame buttons and the pooled zombies and dying zombies. kTween reads the flag directly. Scene
 * references are null-checked wherever they are used here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvitia
{
	public class Globals
	{
		public enum GameMode
		{
			None, Normal, Wave, Crossing, Slaughter
		}

		public enum GAME_LANGUAGE_TYPE
		{
			LANGUAGE_ENGLISH, LANGUAGE_NORWEGIAN
		}

		/// <summary>
		/// Static, so its state survives scene loads.
		/// </summary>
		public static Globals sp = new Globals();

		public static Vector3 ZeroVector3 = new Vector3(0f, 0f, 0f);

		// Sprites on the "2x" tk2d platform are drawn at double scale, as SceneLogo does for its logo.
		public static Vector3 HD_SCALE = new Vector3(2f, 2f, 2f);

		/// <summary>
		/// Set to false only at the very end of Init.
		/// </summary>
		public bool firstInit = true;
		public bool gamePaused = false;
		public bool hasStartedMenuMusic = false;
		public int size = 0;

		/// <summary>
		/// Under None, the AllGameStats records for the current mode read as 0.
		/// </summary>
		public GameMode gameMode = GameMode.None;
		public GameModeBase currentGameMode;

		public GAME_LANGUAGE_TYPE GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
		public TextCore GameTextCore;
		public List<LocalizeText> ListLocalizeText = new List<LocalizeText>();

		public SaveGame savegame;
		public Options options;
		public AchievementManager achievementManager;
		public AchievementRegistry achievementRegistry;
		public NorvitiaPlatform currentPlatform;

		// Scene references, assigned by the scene's own behaviours.
		public SceneLogo sceneLogo;
		public AdminBehavior adminBehavior;
		public Camera cameraMain;
		public MenuAdminBehavior menuAdminBehavior;
		public ScoreBehavior scoreBehavior;
		public ScoreBehavior scoreBehaviorKills;
		public tk2dTextMesh gameClock;
		public ZombieEmitterBehavior zombieEmitterBehavior;
		public IngameButtonsBehavior ingameButtonBehavior;
		public AudienceBehavior audienceBehavior;
		public AudioManager audioManager;
		public kScrollListBehavior modeSelectScreen;
		public PlayScreenBehavior playScreenBehavior;
		public TutorialBehaviour tutorialBehaviour;
		public DragonFacebookBehavior facebookBehavior;

		public int numBloodSplats
		{
			// 0 when no emitter is assigned, as outside the game scene.
			get { return zombieEmitterBehavior != null ? zombieEmitterBehavior.numBloodSplats : 0; }
		}

		// Needs sceneLogo set first: the platform instantiates its prefab from it.
		public void Init()
		{
			// One store shared by the save game, the options and the achievements, so all their
			// keys go through the same object.
			NorvitiaSave save = new NorvitiaSave();

			savegame = new SaveGame(save);
			// false: the local values are read without the cloud check.
			savegame.Load(false);

			options = new Options(save);
			options.Load();

			// Must follow options.Load, since it reads options.language; with no options set it
			// falls back to English.
			SetGameLanguage();
			GameTextCore = new TextCore(string.Empty);

			achievementManager = new AchievementManager(save);
			achievementRegistry = new AchievementRegistry();
			achievementRegistry.Init(achievementManager);
			achievementManager.SetupAchs();

			currentPlatform = new NorvitiaPlatform();

			OnlineOptions.Load();

			firstInit = false;
		}

		public string GetLanguageString()
		{
			// Every value except Norwegian gives "English".
			switch (GameLanguage)
			{
			case GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN:
				return "Norwegian";
			default:
				return "English";
			}
		}

		public void SetGameLanguage()
		{
			// An exact, case-sensitive match: "norwegian" or any other string selects English.
			if (options != null && options.language == "Norwegian")
			{
				GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN;
			}
			else
			{
				GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
			}
		}

		public void UpdateAllLocalizedText()
		{
			foreach (LocalizeText text in ListLocalizeText)
			{
				// Destroyed labels stay in the list and compare equal to null.
				if (text != null)
				{
					text.SetLocalizedText();
				}
			}
		}

		public bool HasBelowLion()
		{
			// Mac OS X below 10.7 (Lion), e.g. "Mac OS X 10.6.8".
			string os = SystemInfo.operatingSystem;
			// Takes the first match. For example, "Mac OS X 10.10.5" gives a minor version of 10,
			// so the result is false, and "Mac OS X 10." followed by no digit gives i = 0, which
			// is also false.
			int index = os.IndexOf("Mac OS X 10.");
			if (index < 0)
			{
				return false;
			}

			string rest = os.Substring(index + "Mac OS X 10.".Length);
			int minor = 0;
			int i = 0;
			while (i < rest.Length && char.IsDigit(rest[i]))
			{
				minor = minor * 10 + (rest[i] - '0');
				i++;
			}
			return i > 0 && minor < 7;
		}

		// onlyFlag sets gamePaused without telling the game mode and the paused behaviours;
		// keepPauseMenuHidden leaves the ingame buttons out, so no pause panel shows (tutorial pause).
		public void PauseGame(bool onlyFlag, bool keepPauseMenuHidden = false)
		{
			// A repeated call is a no-op, so listeners hear OnGamePaused once per pause.
			if (gamePaused)
			{
				return;
			}

			gamePaused = true;

			if (onlyFlag)
			{
				return;
			}

			if (currentGameMode != null)
			{
				currentGameMode.OnGamePaused();
			}
			if (ingameButtonBehavior != null && !keepPauseMenuHidden)
			{
				ingameButtonBehavior.OnGamePaused();
			}
			foreach (NorvitiaMonoBehaviour behaviour in GetPausedBehaviours())
			{
				if (behaviour != null)
				{
					behaviour.OnGamePaused();
				}
			}
		}

		/// <summary>
		/// Takes no keepPauseMenuHidden, so the ingame buttons always hear of the unpause, even
		/// after a tutorial pause that hid them.
		/// </summary>
		public void UnPauseGame(bool onlyFlag)
		{
			if (!gamePaused)
			{
				return;
			}

			// Only the flag records the pause, so a pause made with onlyFlag can be ended with
			// full notification, and a full pause can be ended with the flag only.
			gamePaused = false;

			if (onlyFlag)
			{
				return;
			}

			if (currentGameMode != null)
			{
				currentGameMode.OnGameUnPaused();
			}
			if (ingameButtonBehavior != null)
			{
				ingameButtonBehavior.OnGameUnPaused();
			}
			foreach (NorvitiaMonoBehaviour behaviour in GetPausedBehaviours())
			{
				if (behaviour != null)
				{
					behaviour.OnGameUnPaused();
				}
			}
		}

		// The zombies and the dying zombies, the pooled children of "Zombies" and "Zombie Dyings".
		List<NorvitiaMonoBehaviour> GetPausedBehaviours()
		{
			// Built anew on each call, so an unpause reaches the zombies as they are at that
			// moment, not as they were at the pause.
			List<NorvitiaMonoBehaviour> list = new List<NorvitiaMonoBehaviour>();
			if (zombieEmitterBehavior != null && zombieEmitterBehavior.zombies != null)
			{
				list.AddRange(zombieEmitterBehavior.zombies);
			}

			// GameObject.Find returns only active objects, so an inactive "Zombie Dyings" holder
			// adds none.
			GameObject dyings = GameObject.Find("Zombie Dyings");
			if (dyings != null)
			{
				for (int i = 0; i < dyings.transform.childCount; i++)
				{
					// Children without a ZombieDyingBehavior are skipped.
					ZombieDyingBehavior dying = dyings.transform.GetChild(i).gameObject.GetComponent<ZombieDyingBehavior>();
					if (dying != null)
					{
						list.Add(dying);
					}
				}
			}
			return list;
		}
	}
}
