using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Norvitia;
using UnityEngine;

// "Scene Main" as the tests build it: the objects the code finds by name, with the behaviours and children it
// expects, and the prefabs it instantiates (score adder, rails, train, bonus item). Blank fields get placeholders.
public static class MainScene
{
	public class Objects
	{
		public AdminBehavior admin;
		public MenuAdminBehavior menu;
		public ZombieEmitterBehavior emitter;
		public PlayScreenBehavior playScreen;
		public IngameButtonsBehavior ingame;
		public TutorialBehaviour tutorial;
		public kScrollListBehavior modeSelect;
		public Camera camera;
		/// <summary>
		/// These read the live scene on each access, so a test sees the state after its last step
		/// rather than a snapshot.
		/// </summary>
		public RailBehavior[] Rails => admin.railBehaviors;
		public TrainBehavior Train(int rail) => admin.railBehaviors[rail].trainBehavior;
		public ZombieBehavior[] Zombies => emitter.zombies;
		/// <summary>
		/// Only zombies in the walking state; idle or dying ones from the pool are left out.
		/// </summary>
		public ZombieBehavior[] Walking => emitter.zombies.Where(z => z.state == ZombieBehavior.ZombieState.walking).ToArray();
		public GameModeBase Mode => Globals.sp.currentGameMode;
		public CurrentGameStats Game => Globals.sp.savegame.currentGameStats;
		public AllGameStats All => Globals.sp.savegame.allGameStats;
	}

	public static Objects Current;
	public const int NumZombies = 40, NumDyings = 20, NumSplats = 20, NumFires = 8;

	static readonly string[] Audio = {
		"Audio - Audience Ambient Loop 2", "Audio - Audience Boo", "Audio - Audience Cheer 1", "Audio - Audience Level Start",
		"Audio - Audience Reaction 1", "Audio - Bonus Death", "Audio - Bonus Fire Train", "Audio - Bonus Multiplier",
		"Audio - Bonus Slow Motion", "Audio - Cannon Crash Train", "Audio - Cannon Shoot", "Audio - Clock Beep",
		"Audio - Completed Wave", "Audio - Final Wave Complete", "Audio - Final Wave Start", "Audio - Fire Train Drive 1",
		"Audio - Fire Train Drive 2", "Audio - Fire Train Drive 3", "Audio - Fire Train Drive 4", "Audio - Kills Milestone",
		"Audio - Level Up Coins", "Audio - Round Fail", "Audio - Round Start", "Audio - Round Start Count", "Audio - Shop Buy",
		"Audio - Slot Gameover", "Audio - Slot Spin", "Audio - Slot Stop", "Audio - Slot Won", "Audio - Trains Crash",
		"Audio - Trains Wrong Click", "Audio - Window In", "Audio - Zombie Hit Fatso", "Audio - Zombie Hit Random 1",
		"Audio - Zombie Hit Random 2", "Audio - Zombie Hit Random 3", "Audio - Zombie Hit Random 4", "Audio - Zombie Hit Shield",
		"Audio - Zombie Splat 1", "Audio - Zombie Splat 2", "Audio - Zombie Splat 3", "Audio - Zombie Splat 4", "Audio - Zombie Wins",
		"Music - Arena Music 1", "Music - Arena Music 2", "Music - Game Over 1", "Music - Menu Music",
		"Fanfare - 1000 Kills", "Fanfare - Level Up" };

	/// <summary>
	/// Every component added through Add, so FillAll can reach it. Cleared on each Load so only the
	/// current build is filled.
	/// </summary>
	static readonly List<Component> made = new List<Component>();

	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		var c = go.AddComponent<T>();
		made.Add(c);
		return c;
	}

	static T Child<T>(Transform parent, string name, float x = 0, float y = 0) where T : Component => Add<T>(Obj(name, parent, x, y));

	/// <summary>
	/// This sets the layer of the whole object, so the default 0 overwrites any layer set before.
	/// </summary>
	static BoxCollider Box(GameObject go, float w, float h, float d, int layer = 0)
	{
		var b = go.AddComponent<BoxCollider>();
		b.size = new Vector3(w, h, d);
		go.layer = layer;
		return b;
	}

	// Placeholders for every blank field, then for the blank fields of the placeholder behaviours.
	static void FillAll()
	{
		// seen keeps a behaviour reached through several fields from joining the list twice, so
		// the walk ends.
		var seen = new HashSet<Component>(made);
		// Indexed because the list grows while it is walked; a foreach would throw on the change.
		for (int i = 0; i < made.Count; i++)
		{
			// Engine components such as Camera or BoxCollider are skipped; only the game's own
			// behaviours get placeholders.
			if (!(made[i] is MonoBehaviour) || made[i].GetType().Assembly == typeof(Object).Assembly) continue;
			EngineHost.FillPlaceholders(made[i]);
			// Behaviours found in public fields, including fresh placeholders, are queued so their
			// own blank fields get filled too.
			foreach (var f in made[i].GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(made[i]) is MonoBehaviour mb && seen.Add(mb)) made.Add(mb);
		}
	}

	// Scene Logo as the start runs it, then Scene Main built and its Start run.
	// build adds to the scene before it wakes.
	public static Objects Load(bool skipTutorials = true, System.Action<Objects> build = null)
	{
		SceneLogo logo = TestSupport.LoadSceneLogo();
		// The logo scene runs until it asks for Scene Main, with at most 300 steps.
		EngineHost.RunUntil(() => EngineHost.RequestedLevels.Contains("Scene Main"), 300);
		Object.DestroyImmediate(logo.gameObject);
		// The flags are set before Scene Main is built, so its Start already sees the tutorials as
		// shown.
		if (skipTutorials)
		{
			Options o = Globals.sp.options;
			o.shownMainTutorial = o.shownTutorialRails = o.shownTutorialPowerup = o.shownTutorialDied = true;
		}
		var s = new Objects();
		made.Clear();
		EngineHost.LoadScene("Scene Main", () => { Build(s); build?.Invoke(s); }, false);
		// The bonus item made while loading is removed and the field cleared, so each test starts
		// with no ready bonus item.
		Object.DestroyImmediate(s.admin.ReadyBonusItem.gameObject);
		s.admin.ReadyBonusItem = null;
		EngineHost.Step(3);
		return Current = s;
	}

	static void Build(Objects s)
	{
		// The prefab root is inactive, so the templates under it never wake or update; copies made
		// from them are active.
		var prefabs = Obj("Scene Main Prefabs", null, 0, 0, false).transform;
		s.admin = Add<AdminBehavior>(Obj("Admin"));
		s.camera = Add<Camera>(Obj("Camera (Main)"));
		// The tag lets Camera.main find this camera.
		s.camera.tag = "MainCamera";
		// At z -100 the camera looks at the game objects at z 0, which ScreenPoint and the raycast
		// in TapRail depend on.
		s.camera.transform.position = new Vector3(0, 0, -100);
		s.admin.GuiCamera = Add<Camera>(Obj("Camera (GUI)"));

		s.menu = Add<MenuAdminBehavior>(Obj("Main Menu"));
		var ui = s.menu.transform;
		// Each TransformPanel field gets a child named without the 9-letter "Transform" prefix,
		// e.g. "TransformPanelGoals" gives "PanelGoals". Only the title screen, game and
		// achievement panels start active.
		foreach (var f in typeof(MenuAdminBehavior).GetFields().Where(f => f.Name.StartsWith("TransformPanel")))
			f.SetValue(s.menu, Obj(f.Name.Substring(9), ui, 0, 0, f.Name.EndsWith("TitleScreen") || f.Name.EndsWith("Game") || f.Name.EndsWith("Achievement")).transform);
		Child<UILabel>(s.menu.TransformPanelAchievement, "Achievement Name");
		Child<UISprite>(s.menu.TransformPanelAchievement, "Icon");
		Add<UIPanel>(s.menu.TransformPanelRoundOver.gameObject);
		s.menu.sceneCode = Child<tk2dSprite>(ui, "Scene Code").transform;
		s.menu.TheSlotMachineBehaviour = Add<SlotMachineBehaviour>(s.menu.TransformPanelSlotMachine.gameObject);
		s.menu.TheMessageBoxBehaviour = Add<MessageBoxBehaviour>(s.menu.TransformPanelMessageBox.gameObject);
		s.menu.TheOptionsBehaviour = Add<OptionsBehaviour>(s.menu.TransformPanelOptions.gameObject);

		s.modeSelect = s.admin.ThekScrollListBehavior = Child<kScrollListBehavior>(s.menu.TransformPanelSelectMode, "Mode Scroll List");
		var items = Obj("Items", s.modeSelect.transform).transform;
		var bar = Obj("Slider Bar", s.modeSelect.transform, 0, -250).transform;
		var spots = Obj("Knob Spots", bar).transform;
		Obj("Knob Image", bar);
		for (int i = 1; i <= 4; i++)
		{
			Obj("Item " + i, items);
			Child<UISprite>(spots, "Knob Spot " + i);
		}

		// The play screen is its own panel; it must be active when AdminBehavior.Awake finds it.
		Object.DestroyImmediate(s.menu.TransformPanelPlayScreen.gameObject);
		s.playScreen = Add<PlayScreenBehavior>(Obj("Play Screen", ui));
		s.menu.TransformPanelPlayScreen = s.playScreen.transform;
		var invite = Obj("PanelInviteMessageBox", s.playScreen.transform).transform;
		Child<UILabel>(invite, "LabelInviteText");
		Child<UILabel>(invite, "LabelHeading");
		Child<UILabel>(Child<UIInput>(invite, "InputInvite").transform, "Label");
		s.playScreen.transformTwitterButton = Obj("Button Twitter", s.playScreen.transform).transform;
		Child<UILabel>(s.playScreen.transformTwitterButton, "Label");
		s.playScreen.levelUpBehavior = Add<LevelUpBehavior>(Obj("Level Up", ui, 0, 0, false));
		Add<UIPanel>(s.playScreen.levelUpBehavior.gameObject);
		s.playScreen.TheGoalsBehaviour = Add<GoalsBehaviour>(s.menu.TransformPanelGoals.gameObject);
		s.playScreen.TheStoreItemsBehaviour = Add<StoreItemsBehaviour>(s.menu.TransformPanelStoreItems.gameObject);
		s.playScreen.TheItemsSelectBehaviour = Add<ItemsSelectBehaviour>(s.menu.TransformPanelItemsSelect.gameObject);
		s.playScreen.TheAchievementListBehaviour = Add<AchievementListBehaviour>(s.menu.TransformPanelAchievementList.gameObject);

		var fb = Obj("Dragon Facebook Behavior");
		var dfb = Add<DragonFacebookBehavior>(fb);
		Add<DragonFacebookEventListener>(fb);
		dfb.panelSocialBar2 = Obj("Social Bar 2", ui).transform;
		Child<UISprite>(dfb.panelSocialBar2, "SpriteLoadingStar");
		dfb.panelSocialBar = Obj("Social Bar", ui).transform;
		Child<UISlicedSprite>(Obj("Button", Obj("PanelPlusButton", Obj("AnchorBottomRight", dfb.panelSocialBar).transform).transform).transform, "Background");
		dfb.panelSocialConnectToFacebook = Obj("Social Connect", ui).transform;
		dfb.panelSocialConnectToFacebookInner = Obj("Social Connect Inner", dfb.panelSocialConnectToFacebook).transform;
		Child<UILabel>(dfb.panelSocialConnectToFacebookInner, "2. LabelGetCoins");

		s.ingame = Add<IngameButtonsBehavior>(Obj("Ingame Menu"));
		Add<AudienceBehavior>(Obj("Arena Audience"));
		s.tutorial = Add<TutorialBehaviour>(Obj("Tutorial"));
		var audio = Add<AudioManager>(Obj("Audio Manager")).transform;
		// One child per clip name, each with its own AudioSource.
		foreach (string name in Audio) Obj(name, audio).AddComponent<AudioSource>();

		s.admin.TheScoreBehavior = Add<ScoreBehavior>(Obj("Score", null, -300, 300));
		s.admin.TheScoreBehaviorKills = Add<ScoreBehavior>(Obj("Kills", null, 300, 300));
		foreach (var sb in new[] { s.admin.TheScoreBehavior, s.admin.TheScoreBehaviorKills })
		{
			sb.spriteText = Child<tk2dTextMesh>(sb.transform, "Text");
			sb.TransformScoreAdders = Obj("Score Adders", sb.transform).transform;
		}
		s.admin.TheClock = Child<tk2dTextMesh>(null, "Clock");
		var cannon = s.admin.equipCannonBehaviorLeft = Add<CannonBehavior>(Obj("Cannon Left", null, 0, -60));
		cannon.transBullet = Obj("Bullet", cannon.transform).transform;
		Box(cannon.transBullet.gameObject, 40, 40, 20, 11);
		s.admin.prefabEquipForcefield2 = Obj("Forcefield 2", null, 0, 0, false);

		var adder = Add<ScoreAdderBehavior>(Obj("Score Adder", prefabs));
		adder.ScoreLabel = Child<tk2dTextMesh>(adder.transform, "ScoreLabel");
		adder.ScoreLevel = Child<tk2dSprite>(adder.transform, "ScoreLevel");
		adder.ScoreLevelTransform = adder.ScoreLevel.transform;
		s.admin.scoreAdderPrefab = adder.gameObject;

		s.emitter = Add<ZombieEmitterBehavior>(Obj("Zombie Emitter"));
		s.emitter.standardRailPrefabLeft = Rail(prefabs, true);
		s.emitter.standardRailPrefabUp = Rail(prefabs, false);
		s.emitter.standardTrain = Train(prefabs);
		var bonus = Obj("Bonus Item", prefabs);
		Add<tk2dAnimatedSprite>(bonus);
		Add<BonusItemBehavior>(bonus);
		s.emitter.standardBonusItemPrefab = bonus;

		var zombies = Obj("Zombies").transform;
		// Each zombie holds all five kinds of sprite plus a collider before its ZombieBehavior is
		// added.
		for (int i = 0; i < NumZombies; i++)
		{
			var z = Obj("Zombie " + i, zombies);
			foreach (string part in new[] { "Normal", "Fatso", "Fast", "Shield", "Spawn" }) Child<tk2dAnimatedSprite>(z.transform, part);
			Box(z, 40, 60, 20);
			Add<ZombieBehavior>(z);
		}
		var dyings = Obj("Zombie Dyings").transform;
		for (int i = 0; i < NumDyings; i++) Child<ZombieDyingBehavior>(dyings, "Zombie Dying " + i);
		var splats = Obj("Blood Splats").transform;
		for (int i = 0; i < NumSplats; i++)
		{
			var b = Child<BloodSplatBehavior>(splats, "Blood Splat " + i);
			b.TheSprite = Add<tk2dSprite>(b.gameObject);
		}
		Obj("Zombie Goal");
		FillAll();
	}

	static GameObject Rail(Transform prefabs, bool left)
	{
		var rail = Obj(left ? "Rail Left" : "Rail Up", prefabs);
		rail.tag = "Rail";
		Box(rail, left ? 960 : 60, left ? 60 : 640, 2);
		var rb = Add<RailBehavior>(rail);
		rb.SpriteRail = Child<tk2dSprite>(rail.transform, "Rail");
		rb.SpriteRailB = Child<tk2dSprite>(rail.transform, "Rail B");
		Child<tk2dSprite>(rail.transform, "Signal");
		var fire = Obj("Fire", rail.transform).transform;
		for (int i = 0; i < NumFires; i++)
		{
			// Fires sit at the centres of eight equal cells. On the 960-wide left rail x runs from
			// -420 (0.0625 along) to 420. On the 640-tall up rail y runs from 262.5 down to
			// -262.5.
			float along = (i + 0.5f) / NumFires;
			var f = Child<tk2dAnimatedSprite>(fire, "Track Fire " + (i + 1), left ? -480 + 960 * along : 0, left ? 0 : 300 - 600 * along);
			var c = Obj("Fire Collider", f.transform);
			c.tag = "F";
			// Layer 2 is Unity's Ignore Raycast layer, which a raycast with the default mask
			// passes through. So fire colliders never block the hit test in TapRail.
			Box(c, left ? 120 : 60, left ? 60 : 75, 20, 2);
		}
		return rail;
	}

	// The engines sit on the rail line: horizontal trains start 267 below their rail and 525 left of a vertical one.
	static GameObject Train(Transform prefabs)
	{
		var train = Obj("Train", prefabs);
		var tb = Add<TrainBehavior>(train);
		tb.AnimTrainSmoke = Child<tk2dAnimatedSprite>(train.transform, "Smoke");
		var h = Obj("Horizontal", train.transform, 0, 267).transform;
		Child<tk2dAnimatedSprite>(h, "Engine Left", 500);
		// The collider sits at the same x of 500 as the left engine sprite.
		Box(Obj("Collider Left", h, 500), 1, 1, 5, 9);
		var v = Obj("Vertical", train.transform, 525, 0).transform;
		Child<tk2dAnimatedSprite>(v, "Engine Up");
		Box(Obj("Collider Up", v), 1, 1, 5, 9);
		return train;
	}

	public static Vector2 ScreenPoint(Vector3 world)
	{
		// Screen z is dropped; a tap only needs the pixel position.
		Vector3 p = Current.camera.WorldToScreenPoint(world);
		return new Vector2(p.x, p.y);
	}

	// A touch at a screen point as FingerGestures reports it.
	public static void Tap(Vector2 screen, float held = 0.1f)
	{
		FingerGestures.RaiseFingerDown(0, screen);
		EngineHost.Step();
		FingerGestures.RaiseFingerUp(0, screen, held);
		EngineHost.Step();
	}

	// A tap on a free spot of the rail (no zombie or other collider in front of it).
	public static void TapRail(int index)
	{
		RailBehavior rail = Current.Rails[index];
		Bounds b = rail.railCollider.bounds;
		// Samples run from 5% to 95% along the rail. The first point whose ray hits the rail
		// collider first is used.
		for (float t = 0.05f; t < 1f; t += 0.05f)
		{
			var world = rail.isHorizontal ? new Vector3(b.min.x + b.size.x * t, b.center.y, 0) : new Vector3(b.center.x, b.min.y + b.size.y * t, 0);
			Vector2 screen = ScreenPoint(world);
			if (Physics.Raycast(Current.camera.ScreenPointToRay(screen), out RaycastHit hit) && hit.collider == rail.railCollider)
			{
				// Down and up go in before a single step, unlike Tap, which steps after each.
				FingerGestures.RaiseFingerDown(0, screen);
				FingerGestures.RaiseFingerUp(0, screen, 0.1f);
				EngineHost.Step();
				return;
			}
		}
		// Every sampled point is covered by another collider.
		throw new System.Exception("no free spot on rail " + index);
	}

	// The key bound to a rail, as AdminBehavior reads it ("Horizontal Top Train", "Vertical Left Train", ...).
	public static void PressRailKey(string button)
	{
		EngineHost.PressButton(button);
		EngineHost.Step();
	}

	// Title screen play button, the mode list's arrow buttons and a tap on the shown mode, then the play screen's play
	// button: as a player starts a game from the menu.
	public static void StartGame(Globals.GameMode mode)
	{
		OpenPlayScreen(mode);
		PlayAgain();
	}

	// Title screen play button, the mode list's arrow buttons and a tap on the shown mode: the mode's play screen.
	public static void OpenPlayScreen(Globals.GameMode mode)
	{
		Objects s = Current;
		// Waits at most 100 steps for the menu state.
		EngineHost.RunUntil(() => s.admin.gameState == AdminBehavior.GameState.Menu, 100);
		s.menu.ClickedPlay();
		EngineHost.RunFor(1.1f);
		// Modes count from 1: the first needs no arrow press, and mode 3 needs two.
		for (int i = 1; i < (int)mode; i++)
		{
			s.modeSelect.ButtonArrowRight();
			EngineHost.RunFor(0.6f);
		}
		// The centre of the screen is where the mode list shows its current item.
		Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		EngineHost.RunFor(1.5f);
	}

	// The play screen's play button (also "play again" after a game), stepped until the game runs.
	public static void PlayAgain()
	{
		Current.playScreen.ButtonClickPlayGame();
		// Waits at most 100 steps for gameplay, then two more steps so the first gameplay frames
		// have run.
		EngineHost.RunUntil(() => Current.admin.gameState == AdminBehavior.GameState.Gameplay, 100);
		EngineHost.Step(2);
	}
}
