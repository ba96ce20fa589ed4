/*
 * Drives the screen-layout and UI helper components and checks the numbers they produce on a
 * 960x640 screen: edge anchoring, whole-pixel snapping of a scroll panel, device-dependent sprite
 * scale and collider size, one-entry-per-flick centering, an eased slide in and out, the
 * frame-rate label and the rate prompt. Each test starts from TestSupport.NewInstall, builds its
 * objects in a loaded scene, advances simulated time with Step, RunFor or RunUntil, and checks
 * that EngineHost recorded no exceptions.
 */
using Norvitia;
using UnityEngine;
using Xunit;

public class ScreenHelpersTests
{
	/// <summary>
	/// Creates a named GameObject, optionally under parent, and returns the component of type T
	/// added to it; a null parent leaves it at the scene root.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	[Fact]
	public void PlacementAnchorsObjectsToTheScreenEdges()
	{
		TestSupport.NewInstall();
		PositionPlacement scaled = null, world = null, plain = null;
		PositionPlacementNgui ngui = null;
		AdjustPosition adjusted = null;
		EngineHost.LoadScene("Scene Main", () =>
		{
			var cam = Add<Camera>("Camera");
			var uiCam = Add<Camera>("UI Camera");
			uiCam.orthographicSize = 1f;
			var root = new GameObject("UI Root").transform;
			root.localScale = new Vector3(2f, 2f, 1f);
			root.position = new Vector3(50f, 0f, 0f);
			scaled = Add<PositionPlacement>("Score", root);
			scaled.renderCamera = cam;
			scaled.horizontalAlignent = PositionPlacement.HORIZONTAL_ALIGN.SCREEN_RIGHT;
			// From the right edge, -10.4 gives 469.6, and the asserted local x of 235 means it is
			// rounded to 470 before halving; -20 from the top gives 300, halved to 150.
			scaled.offsetHorizontal = -10.4f;
			scaled.offsetVertical = -20f;
			scaled.convertToWorldPoint = true;
			world = Add<PositionPlacement>("Pause");
			world.transform.position = new Vector3(100f, 7f, 0f);
			world.renderCamera = cam;
			world.horizontalAlignent = PositionPlacement.HORIZONTAL_ALIGN.NONE;
			// Horizontal NONE keeps x at 100; bottom is -320, and 15.3 above it is -304.7, which
			// the assert expects rounded to -305.
			world.verticalAlignment = PositionPlacement.VERTICAL_ALIGN.SCREEN_BOTTOM;
			world.offsetVertical = 15.3f;
			world.convertToWorldPoint = true;
			world.useLocalPosition = false;
			plain = Add<PositionPlacement>("Coins");
			plain.renderCamera = cam;
			// No alignment set: the asserted (5, 630) shows the defaults anchor to the top left,
			// with offsets 5 and -10 added.
			plain.offsetHorizontal = 5f;
			plain.offsetVertical = -10f;
			ngui = Add<PositionPlacementNgui>("Back");
			ngui.transform.localPosition = new Vector3(0f, 0f, -3f);
			ngui.renderCamera = uiCam;
			ngui.verticalAlignment = PositionPlacementNgui.VERTICAL_ALIGN.SCREEN_BOTTOM;
			// An orthographic size of 1 puts 320 pixels in a unit, so 0.125 and 0.25 become 40 and
			// 80: -480 + 40 = -440 from the left, -320 + 80 = -240 above the bottom.
			ngui.offsetHorizontal = 0.125f;
			ngui.offsetVertical = 0.25f;
			adjusted = Add<AdjustPosition>("Train");
			adjusted.transform.localPosition = new Vector3(3f, 4f, 0f);
		});
		// One frame is enough for every placement to be applied before the asserts read it.
		EngineHost.Step();

		// 960x640 screen: top right is (480, 320); under a parent scaled 2 the local position is halved,
		// wherever the parent stands.
		Assert.Equal(new Vector3(235f, 150f, 0f), scaled.transform.localPosition);
		Assert.Equal(new Vector3(100f, -305f, 0f), world.transform.position);
		// Without world conversion the position is in screen pixels: top left is (0, 640).
		Assert.Equal(new Vector3(5f, 630f, 0f), plain.transform.localPosition);
		// NGUI units: offsets in world units before the 320 px-per-unit scale, z kept.
		Assert.Equal(new Vector3(-440f, -240f, -3f), ngui.transform.localPosition);
		// The half-pixel shift is for Windows only; the stand-in runs as Android.
		Assert.Equal(new Vector3(3f, 4f, 0f), adjusted.transform.localPosition);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DraggablePanelSnapsToWholePixelsOnlyWhenAtRest()
	{
		TestSupport.NewInstall();
		UIPanel panel = null;
		EngineHost.LoadScene("Scene Main", () =>
		{
			panel = Add<UIPanel>("Panel Items");
			panel.clipRange = new Vector4(120.4f, 0f, 400.6f, 300f);
			// Position and clip range both hold fractions, so rounding can be seen on each
			// component.
			panel.transform.localPosition = new Vector3(-120.4f, 0.6f, 0f);
			var adjust = panel.gameObject.AddComponent<AdjustDraggablePanel>();
			adjust.TheDraggablePanel = panel.gameObject.AddComponent<UIDraggablePanel>();
			adjust.ThePanel = panel;
			adjust.TheGameObjectTransform = panel.transform;
		});

		// With mouse button 0 held, nothing is rounded even after 0.6 s.
		EngineHost.SetMouseButton(0, true);
		EngineHost.RunFor(0.6f);
		Assert.Equal(new Vector3(-120.4f, 0.6f, 0f), panel.transform.localPosition);

		EngineHost.SetMouseButton(0, false);
		EngineHost.RunFor(0.3f);
		// After release each component goes to the nearest whole number: -120.4 to -120, 0.6 to 1,
		// and in the clip range 120.4 to 120 and 400.6 to 401.
		Assert.Equal(new Vector3(-120f, 1f, 0f), panel.transform.localPosition);
		Assert.Equal(new Vector4(120f, 0f, 401f, 300f), panel.clipRange);

		// Hidden and shown again, the panel keeps snapping.
		panel.gameObject.SetActive(false);
		// Moved to -7.7 while inactive, it ends at -8 after being enabled again.
		panel.transform.localPosition = new Vector3(-7.7f, 1f, 0f);
		panel.gameObject.SetActive(true);
		EngineHost.RunFor(0.3f);
		Assert.Equal(new Vector3(-8f, 1f, 0f), panel.transform.localPosition);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SpritesAndButtonsAreResizedForTheDevice()
	{
		TestSupport.NewInstall();
		tk2dSprite sprite = null, lowRes = null;
		tk2dAnimatedSprite animated = null;
		BoxCollider box = null;
		ModifyTk2dButton modify = null;
		try
		{
			// The platform is global, so the finally block restores "1x" for later tests even if
			// an assert fails.
			tk2dSystem.CurrentPlatform = "2x";
			EngineHost.LoadScene("Scene Main", () =>
			{
				sprite = Add<tk2dSprite>("Logo");
				sprite.gameObject.AddComponent<AdjustTk2dSpriteScale>();
				animated = Add<tk2dAnimatedSprite>("Zombie");
				animated.gameObject.AddComponent<AdjustTk2dSpriteScale>();
				// An adjuster with no sprite beside it, like the button below with no collider,
				// must not throw; the empty exception list at the end checks both.
				Add<AdjustTk2dSpriteScale>("No sprite");
				var button = Add<tk2dButton>("Button Play");
				box = button.gameObject.AddComponent<BoxCollider>();
				box.size = new Vector3(1f, 1f, 0.2f);
				modify = button.gameObject.AddComponent<ModifyTk2dButton>();
				modify.TheButton = button;
				modify.NewColliderSize = new Vector2(120f, 40f);
				Add<ModifyTk2dButton>("Button without collider").TheButton = Add<tk2dButton>("Bare button");
			});
			EngineHost.Step();
			// On "2x" both the static and the animated sprite take Globals.HD_SCALE; on "1x" the
			// scale stays one.
			Assert.Equal(Globals.HD_SCALE, sprite.scale);
			Assert.Equal(Globals.HD_SCALE, animated.scale);

			tk2dSystem.CurrentPlatform = "1x";
			EngineHost.LoadScene("Scene Main", () =>
			{
				lowRes = Add<tk2dSprite>("Logo 1x");
				lowRes.gameObject.AddComponent<AdjustTk2dSpriteScale>();
			});
			EngineHost.Step();
			Assert.Equal(Vector3.one, lowRes.scale);
		}
		finally { tk2dSystem.CurrentPlatform = "1x"; }

		// The button's collider takes its new size a second after start, keeping its depth.
		EngineHost.RunFor(0.8f);
		Assert.Equal(new Vector3(1f, 1f, 0.2f), box.size);
		EngineHost.RunFor(0.3f);
		Assert.Equal(new Vector3(120f, 40f, 0.2f), box.size);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CenterOnChildSnapsOneEntryPerFlickInNameOrder()
	{
		TestSupport.NewInstall();
		UIDraggablePanel drag = null;
		NorvitiaCenterOnChild center = null;
		EngineHost.LoadScene("Scene Main", () =>
		{
			var root = new GameObject("UI Root").transform;
			// Away from the world origin: the snap follows the flick, not where the panel stands.
			root.position = new Vector3(300f, 0f, 0f);
			drag = Add<UIDraggablePanel>("Panel Modes", root);
			// A drag scale of (1, 0, 0) limits movement to x, so the entries' y of 30 never moves
			// the panel, as the later y assert checks.
			drag.scale = new Vector3(1f, 0f, 0f);
			drag.gameObject.AddComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 300f, 200f);
			center = Add<NorvitiaCenterOnChild>("Grid", drag.transform);
			// Entries are created as Mode 2, Mode 0, Mode 1, so the first one centered is not the
			// first child.
			foreach (var (name, x) in new[] { ("Mode 2", 400f), ("Mode 0", 0f), ("Mode 1", 200f) })
			{
				var t = new GameObject(name).transform;
				t.parent = center.transform;
				t.localPosition = new Vector3(x, 30f, 0f);
			}
		});
		EngineHost.RunFor(1f);
		Assert.Equal("Mode 0", center.centeredObject.name);

		// Mimics a drag: moves the panel left by 50 per unit of momentum, shifts the clip range
		// right by the same amount, leaves the momentum for onDragFinished and lets the snap run
		// for 2 s.
		float Flick(float momentum)
		{
			var t = drag.transform;
			t.localPosition += new Vector3(-50f * momentum, 0f, 0f);
			var c = drag.panel.clipRange;
			drag.panel.clipRange = new Vector4(c.x + 50f * momentum, c.y, c.z, c.w);
			drag.currentMomentum = new Vector3(-momentum, 0f, 0f);
			drag.onDragFinished();
			EngineHost.RunFor(2f);
			return t.localPosition.x;
		}
		// From x 0, a flick of 1 moves the panel to -50 and the snap carries it to -200, where
		// Mode 1 at local x 200 is in view; the clip range x mirrors it at 200.
		Assert.Equal(-200f, Flick(1f), 2);
		Assert.Equal("Mode 1", center.centeredObject.name);
		Assert.Equal(200f, drag.panel.clipRange.x, 2);
		Assert.Equal(0f, drag.transform.localPosition.y);
		Assert.Equal(-400f, Flick(1f), 2);
		// Past the last entry it stays on the last one.
		Assert.Equal(-400f, Flick(1f), 2);
		Assert.Equal("Mode 2", center.centeredObject.name);
		// Negative momentum steps back one entry, from -400 to -200.
		Assert.Equal(-200f, Flick(-1f), 2);
		// A release with no momentum stays put.
		Assert.Equal(-200f, Flick(0f), 2);

		// Enabled before its entries are added, it snaps to the first once they are.
		var items = Add<UIDraggablePanel>("Panel Items", new GameObject("UI Root 2").transform);
		items.gameObject.AddComponent<UIPanel>();
		var empty = Add<NorvitiaCenterOnChild>("Items Grid", items.transform);
		// With no children yet, a frame leaves nothing centered.
		EngineHost.Step();
		Assert.Null(empty.centeredObject);
		new GameObject("Item 0").transform.parent = empty.transform;
		// Recenter is called after the child is added and then picks the only entry.
		empty.Recenter();
		Assert.Equal("Item 0", empty.centeredObject.name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TweenObjectSlidesInAndOutAndCanBeStopped()
	{
		TestSupport.NewInstall();
		var s = MainScene.Load();
		iTweenObjectBehavior slide = null;
		EngineHost.LoadScene("Scene Main", () => slide = Add<iTweenObjectBehavior>("Mode List"));
		// Deactivated first, so isActive turning true shows the slide's arrival switched it on.
		s.modeSelect.DeActivate();
		// Id 3 is the mode list: it takes swipes once it has slid in.
		slide.InitShow(new Vector3(0f, 100f, 0f), 0.5f, 0.2f, iTween.EaseType.easeOutSine, 3);
		slide.InitHide(new Vector3(-600f, 100f, 0f), 0.5f, 0f, iTween.EaseType.easeInSine);
		// SetHidePosition puts the object at the hide target before Show, which is why it is still
		// at (-600, 100, 0) after 0.15 s.
		slide.SetHidePosition();
		slide.Show();
		EngineHost.RunFor(0.15f);
		Assert.Equal(new Vector3(-600f, 100f, 0f), slide.transform.position);
		Assert.False(s.modeSelect.isActive);
		EngineHost.RunFor(0.7f);
		// Exact comparison with the position as message, so a miss prints where it ended.
		Assert.True(slide.transform.position == new Vector3(0f, 100f, 0f), slide.transform.position.ToString());
		Assert.True(s.modeSelect.isActive);

		slide.Hide();
		EngineHost.RunFor(0.25f);
		// Aborted 0.25 s into the hide: the position lies strictly between the two ends and stays
		// there for the next second.
		slide.Abort();
		float stoppedAt = slide.transform.position.x;
		EngineHost.RunFor(1f);
		Assert.InRange(stoppedAt, -599f, -1f);
		Assert.Equal(stoppedAt, slide.transform.position.x);
		// HideImmediate jumps straight to the hide target.
		slide.HideImmediate();
		Assert.Equal(new Vector3(-600f, 100f, 0f), slide.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FpsLabelAveragesEachHalfSecond()
	{
		TestSupport.NewInstall();
		FpsLabel fps = null;
		EngineHost.LoadScene("Scene Main", () => fps = Add<FpsLabel>("Panel Fps"));
		// The 0.6 s run completes one half-second window at 30 frames a second, shown with one
		// decimal.
		EngineHost.RunFor(0.6f);
		Assert.Equal(30f, fps.theFrameRate, 2);
		Assert.Equal("30.0", fps.sFPS);
		// Steps of 1/20 s for a second complete two windows at 20, replacing the label text.
		EngineHost.RunFor(1f, 1 / 20f);
		Assert.Equal("20.0", fps.sFPS);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RateBoxAsksAfterFiveGamesAndPaysNothingForAQuickReturn()
	{
		string prefs = TestSupport.NewInstall();
		var s = MainScene.Load();
		MessageBoxBehaviour box = s.menu.TheMessageBoxBehaviour;
		Options o = Globals.sp.options;
		// Three games already counted, so two AskRate(true) calls make five; the first leaves the
		// box hidden.
		o.askRateCount = 3;
		try
		{
			// showrating is static, so the finally block sets it back to 0 for later tests.
			OnlineOptions.showrating = 1;
			NorvitiaNetwork.Instance.AskRate(true);
			Assert.False(box.gameObject.activeInHierarchy);
			NorvitiaNetwork.Instance.AskRate(true);
		}
		finally { OnlineOptions.showrating = 0; }
		EngineHost.RunFor(1.1f);
		Assert.True(box.gameObject.activeInHierarchy);
		Assert.Equal("Enjoying the game? Rate it and get 5,000 coins!", box.LabelMessage.text);

		int coins = o.pengs;
		box.gameObject.SendMessage("ButtonYes");
		// Yes opens only the review URL.
		Assert.Equal(new[] { NorvitiaNetwork.Instance.GetUrlRateReview() }, EngineHost.OpenedUrls);
		EngineHost.ApplicationPause(true);
		EngineHost.Step();
		EngineHost.ApplicationPause(false);
		EngineHost.RunFor(1f);
		// A pause followed by a resume within about a second adds no coins, keeps showAskRate set
		// and closes the box.
		Assert.Equal(coins, o.pengs);
		Assert.True(o.showAskRate);
		Assert.False(box.gameObject.activeInHierarchy);

		box.Show();
		// Maybe closes the box as well.
		box.gameObject.SendMessage("ButtonMaybe");
		EngineHost.RunFor(1f);
		Assert.False(box.gameObject.activeInHierarchy);
		Assert.Empty(EngineHost.Exceptions);
		// A restart on the same prefs and a freshly loaded Options show what was saved: the count
		// back at 0 and showAskRate still true.
		TestSupport.Restart(prefs);
		var saved = new Options(new NorvitiaSave());
		saved.Load();
		Assert.Equal(0, saved.askRateCount);
		Assert.True(saved.showAskRate);
	}
}
