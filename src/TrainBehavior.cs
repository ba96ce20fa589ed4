/*
 * Drives one train along its rail. SetupTrain picks the rail and direction from the object's name
 * and the selected train model, places the train off-screen and parks its collider.
 * NotifyStartTrain tweens it toward a destination while zombie hits build a combo and score.
 * Reaching the end, or a crash followed by a timer, snaps it back to its start. DriveTrain holds
 * the start, destination and collider and calls the Fsm methods back. The speed and the bonus
 * threshold are static, so all trains share them.
 */
using System;
using Norvitia;
using UnityEngine;

public class TrainBehavior : MonoBehaviour {
	public enum TrainState {
		idle, driving, chrashed
	}
	
	public enum TrainType {
		horizontal, vertical
	}
	
	/// <summary>
	/// The audience starts cheering at exactly the 4th hit of one run.
	/// </summary>
	private const int ComboCountCheer = 4;
	/// <summary>
	/// This static combo threshold for a bonus item is shared by every train, and Clear and
	/// SetupTrain put it back to 8.
	/// </summary>
	public static int ComboCountBonusItem = 8;
	/// <summary>
	/// Horizontal trains drive 2150 units to the right of their start x.
	/// </summary>
	private const float HorizontalDriveLength = 2150.0f;
	/// <summary>
	/// Vertical trains end 400 units below -OriginalScreenHeight.
	/// </summary>
	private const float VerticalDriveLengthPastScreen = 400.0f;

	public tk2dAnimatedSprite AnimTrainSmoke;


	
	/// <summary>
	/// The per-model value chosen for speed is 2.4 for model 1 and 1.6 for model 2. Model 0, an
	/// unknown model or missing options give 2.0.
	/// </summary>
	public static float RegularSpeed {
		get {
			if (Globals.sp.options != null) {
				switch (Globals.sp.options.selectedTrain) {
				case 0:
					return 2.0f;
				case 1:
					return 2.4f;
				case 2: 
					return 1.6f;
				}
			}
			return 2.0f;
		}
	}
	
	/// <summary>
	/// Uses the same per-model choice as RegularSpeed with smaller values: 1.5, 1.9 and 1.3.
	/// Missing options or an unknown model give 1.5.
	/// </summary>
	public static float FasterTrainsSpeed {
		get {
			if (Globals.sp.options != null) {
				switch (Globals.sp.options.selectedTrain) {
				case 0:
					return 1.5f;
				case 1:
					return 1.9f;
				case 2: 
					return 1.3f;
				}
			}
			return 1.5f;
		}
	}
	
	[NonSerialized]
	public kTween ktween = null;
	[NonSerialized]
	public TrainType type;
	[NonSerialized]
	public TrainState state;
	[NonSerialized]
	public GameObject rails = null; // rails that train is attached to
	[NonSerialized]
	public RailBehavior railBehavior;
	[NonSerialized]
	public Transform trans = null;
	[NonSerialized]
	public ScoreAdderBehavior scoreAdder = null;
	private int comboCount;
	private DriveTrain driveTrain;
	/// <summary>
	/// Being static, one speed is shared by every train. Its initializer reads RegularSpeed once,
	/// when the class is first used, and this value is passed to every drive tween.
	/// </summary>
	public static float speed = TrainBehavior.RegularSpeed;
	/// <summary>
	/// DriveTrain.Start sets this true and ResetTrainPosition sets it false, so train-train hits
	/// count only while a run is in progress.
	/// </summary>
	private bool enableTrainTrainCollision;
	/// <summary>
	/// Delays the crash reset: a collision starts it, and when it finishes Update calls
	/// DoTrainTrainCrash.
	/// </summary>
	private kTimer crashTimer;
	
	private bool isOnFire = false;
	/// <summary>
	/// A fire request for the next start, which FsmCallTrainStarted turns into TurnOnFireTrain.
	/// </summary>
	private bool initFireTrain = false;
	/// <summary>
	/// Marks a fire removal requested mid-drive, completed when the train stops.
	/// </summary>
	private bool deInitFireTrain = false;
	/// <summary>
	/// Set at a fire start so the fire drive sound plays once, at 3 on the tween percent.
	/// </summary>
	private bool playFireEffect = false;
	
	private tk2dAnimatedSprite animVerticalTrain;
	private tk2dAnimatedSprite animHorizontalTrain;
	private int animIdEngineHorizontal;
	private int animIdEngineHorizontalFire;
	private int animIdEngineVertical;
	private int animIdEngineVerticalFire;

	/// <summary>
	/// Non-null while the fade-out runs, and then Update and OnTriggerEnter do nothing.
	/// </summary>
	private Tween TweenFadingOut;
	
	private void Awake() {
		trans = transform;
		ktween = new kTween();
		ktween.Init(trans);
		driveTrain = new DriveTrain(this);
		crashTimer = new kTimer();
		
		// The prefab must have Horizontal/Engine Left and Vertical/Engine Up children, because the
		// lookups are chained without checks.
		animHorizontalTrain = trans.FindChild("Horizontal").transform.FindChild("Engine Left").gameObject.GetComponent<tk2dAnimatedSprite>();
		animVerticalTrain = trans.FindChild("Vertical").transform.FindChild("Engine Up").gameObject.GetComponent<tk2dAnimatedSprite>();
		
		string trainString = string.Empty;
		// Model 0 uses the base clip names, and models 1 and 2 append "2" and "3". For example,
		// model 2 uses "Train Engine Vertical3".
		switch (Globals.sp.options.selectedTrain) {
		case 0:
			trainString = string.Empty;
			break;
		case 1:
			trainString = "2";
			break;
		case 2:
			trainString = "3";
			break;
		}
		animIdEngineHorizontal = animHorizontalTrain.GetClipIdByName("Train Engine Horizontal" + trainString);
		animIdEngineHorizontalFire = animHorizontalTrain.GetClipIdByName("Train Engine Horizontal" + trainString);
		animIdEngineVertical = animVerticalTrain.GetClipIdByName("Train Engine Vertical" + trainString);
		animIdEngineVerticalFire = animVerticalTrain.GetClipIdByName("Train Engine Vertical" + trainString);
		
		BoxCollider colliderHorizontal = trans.FindChild("Horizontal").FindChild("Collider Left").GetComponent<BoxCollider>();
		BoxCollider colliderVertical = trans.FindChild("Vertical").FindChild("Collider Up").GetComponent<BoxCollider>();

		// Collider size and horizontal offset are set per model, and an unknown model keeps the
		// prefab's values.
		switch (Globals.sp.options.selectedTrain) {
		case 0:
			colliderHorizontal.size = new Vector3(420, 85, 5);
			colliderVertical.size = new Vector3(85, 380, 5);
			colliderHorizontal.center = new Vector3(255, 8, 0);
			break;
		case 1:
			colliderHorizontal.size = new Vector3(600, 95, 5);
			colliderVertical.size = new Vector3(85, 550, 5);
			colliderHorizontal.center = new Vector3(240, 8, 0);
			break;
		case 2:
			colliderHorizontal.size = new Vector3(330, 70, 5);
			colliderVertical.size = new Vector3(70, 300, 5);
			colliderHorizontal.center = new Vector3(265, 8, 0);
			break;
		}
		
		// Smoke starts hidden and is switched on only by a crash.
		NGUITools.SetActive(AnimTrainSmoke.gameObject, false);
	}
	
	public void Clear() {
		// comboCount is zeroed before ResetTrainPosition. As a result, the FsmCallTrainStopped it
		// triggers records a combo of 0 rather than the interrupted run.
		comboCount = 0;
		ktween.Stop();
		crashTimer.Stop();
		driveTrain.ResetTrainPosition();
		scoreAdder.Clear(true);
		TrainBehavior.ComboCountBonusItem = 8;
		// ResetTrainPosition has just set state to idle. So if the train is on fire,
		// DeInitFireTrain restores the normal clips and the rail at once, and the flags below are
		// forced off either way.
		DeInitFireTrain();
		isOnFire = false;
		initFireTrain = false;
		playFireEffect = false;
	}

	public void FadeOutAndClear() {
		// Only the horizontal sprite's tween is kept in TweenFadingOut, which freezes Update and
		// the trigger. Each of the three 0.5 second fades ends in FadeOutComplete, which destroys
		// the train object.
		TweenFadingOut = Go.to(animHorizontalTrain, 0.5f, new TweenConfig().colorProp("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).onComplete(FadeOutComplete));
		Go.to(animVerticalTrain, 0.5f, new TweenConfig().colorProp("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).onComplete(FadeOutComplete));
		Go.to(AnimTrainSmoke, 0.5f, new TweenConfig().colorProp("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).onComplete(FadeOutComplete));
	}

	public void FadeOutComplete(AbstractTween at) {
		TweenFadingOut = null;
		Destroy(trans.gameObject);
	}
	
	public void RestartGame() {
		NGUITools.SetActive(AnimTrainSmoke.gameObject, false);
	}
	
	void Update() {
		if (TweenFadingOut != null)
			return;
		
		// cater for shot crash
		if (crashTimer.IsRunning()) {
			crashTimer.Update();
			if (crashTimer.done) {
				DoTrainTrainCrash();
				crashTimer.Stop();
			}
		}
		
		// cater for driving
		ktween.Update();
		// Arriving ends the run through ResetTrainPosition, which puts the train back at its start
		// and calls FsmCallTrainStopped.
		if (ktween.IsFinished()) { // arrive at end of driving
			driveTrain.ResetTrainPosition();
		}
		
		if (ktween.GetPercent() > 0) {
			// From 60 on the tween percent, an idle score adder is sent flying. The idle check
			// keeps it from being restarted every frame.
			if (ktween.GetPercent() >= 60) {
				if (scoreAdder.state == ScoreAdderBehavior.ScoreAdderState.idle) {
					scoreAdder.StartFlying(this, false, new Vector3(), 0);
				}
			}
			
			if (isOnFire) {
				if (playFireEffect && ktween.GetPercent() >= 3) {
					Globals.sp.audioManager.PlayFireTrainDrive();
					playFireEffect = false;
				}
				
				// The rail's StartFire is called on every frame of a fire drive, not only once.
				railBehavior.StartFire();
			}
		}
	}
	
	/// <summary>
	/// Must run before a drive. It restores the alpha a fade-out leaves at zero, links rail and
	/// direction, takes a free score adder and resets the combo and fire flags. initFireTrain is
	/// not cleared, so a pending fire request survives setup.
	/// </summary>
	public void SetupTrain() {
		animHorizontalTrain.color = Color.white;
		animVerticalTrain.color = Color.white;
		AnimTrainSmoke.color = Color.white;
		
		state = TrainState.idle;
		comboCount = 0;
		trans.position = new Vector3(trans.position.x, trans.position.y, 1);
		SetupRailConnection();
		SetupTrainType();
		scoreAdder = Globals.sp.scoreBehavior.GetFreeScoreAdder();
		TrainBehavior.ComboCountBonusItem = 8;
		
		isOnFire = false;
		deInitFireTrain = false;
		playFireEffect = false;
	}
	
	public void SetupRailConnection() {
		// The object's name chooses rail and direction, and only these five names are recognised.
		// Any other name triggers the assert and sets neither rails nor type.
		switch (name) {
		case "Train Left (1)":
			rails = GameObject.Find("Rail Left (1)");
			type = TrainType.horizontal;
			trans.position = new Vector3(GetHorizontalTrainStartPositionX(), GetHorizontalTrainStartPositionY(), 0);
			// z is 2 plus the engine sprite's world y over half the screen height, so lower trains
			// get a smaller z. For example, y = -384 with a half height of 384 gives z = 1.
			trans.position = new Vector3(trans.position.x, trans.position.y, 2 + animHorizontalTrain.gameObject.transform.position.y / Globals.sp.currentPlatform.OriginalScreenHalfHeight);
			break;
		case "Train Left (2)":
			rails = GameObject.Find("Rail Left (2)");
			type = TrainType.horizontal;
			trans.position = new Vector3(GetHorizontalTrainStartPositionX(), GetHorizontalTrainStartPositionY(), 0);
			trans.position = new Vector3(trans.position.x, trans.position.y, 2 + animHorizontalTrain.gameObject.transform.position.y / Globals.sp.currentPlatform.OriginalScreenHalfHeight);
			break;
		case "Train Left (3)":
			rails = GameObject.Find("Rail Left (3)");
			type = TrainType.horizontal;
			trans.position = new Vector3(GetHorizontalTrainStartPositionX(), GetHorizontalTrainStartPositionY(), 0);
			trans.position = new Vector3(trans.position.x, trans.position.y, 2 + animHorizontalTrain.gameObject.transform.position.y / Globals.sp.currentPlatform.OriginalScreenHalfHeight);
			break;
		case "Train Up (1)":
			rails = GameObject.Find("Rail Up (1)");
			type = TrainType.vertical;
			// Vertical trains sit 525 units left of their rail's x, with z fixed at 1.
			trans.position = new Vector3(rails.transform.position.x - 525, GetVerticalTrainStartPositionY(), 1);
			break;
		case "Train Up (2)":
			rails = GameObject.Find("Rail Up (2)");
			type = TrainType.vertical;
			trans.position = new Vector3(rails.transform.position.x - 525, GetVerticalTrainStartPositionY(), 1);
			break;
		default:
			kTools.sp.Assert("TrainBehavior.Start(): Invalid train name. Use correct name or update switch(name) in Start()");
			break;
		}

		AdjustPosition.AdjustPositionOn(trans);
		
		if (rails == null) {
			kTools.sp.Assert("TrainBehavior.Start(): Rails was not set for '" + name + "'. Update code in Start(), or add correct rails to scene."); 
		}
		railBehavior = rails.GetComponent<RailBehavior>();
	}

	/// <summary>
	/// The start x lies left of the screen edge by a per-model amount: 1025, 1130 or 980. Unknown
	/// models use 1025.
	/// </summary>
	private float GetHorizontalTrainStartPositionX() {
		switch (Globals.sp.options.selectedTrain) {
		case 0:
			return -NorvitiaPlatform.ScreenEdgeX - 1025;
		case 1:
			return -NorvitiaPlatform.ScreenEdgeX - 1130;
		case 2:
			return -NorvitiaPlatform.ScreenEdgeX - 980;
		default:
			return -NorvitiaPlatform.ScreenEdgeX - 1025;
		}
	}

	/// <summary>
	/// The start y sits below the rail by 256 for model 1 and by 267 for every other model.
	/// </summary>
	private float GetHorizontalTrainStartPositionY() {
		switch (Globals.sp.options.selectedTrain) {
		case 0:
			return rails.transform.position.y - 267;
		case 1:
			return rails.transform.position.y - 256;
		case 2:
			return rails.transform.position.y - 267;
		default:
			return rails.transform.position.y - 267;
		}
	}

	/// <summary>
	/// Vertical trains start above their rail by 550, 650 or 520 depending on the model, with 550
	/// for unknown models.
	/// </summary>
	private float GetVerticalTrainStartPositionY() {
		switch (Globals.sp.options.selectedTrain) {
		case 0:
			return rails.transform.position.y + 550;
		case 1:
			return rails.transform.position.y + 650;
		case 2:
			return rails.transform.position.y + 520;
		default:
			return rails.transform.position.y + 550;
		}
	}
	
	/// <summary>
	/// Enables one direction child, disables the other and gives DriveTrain that direction's
	/// collider and destination. SetVariables stores the current position as the start, so this
	/// must follow SetupRailConnection.
	/// </summary>
	public void SetupTrainType() { // set used train arrays
		GameObject activeDirection = null;
		switch (type) {
		case TrainType.horizontal:
			activeDirection = trans.FindChild("Horizontal").gameObject;
			NGUITools.SetActive(activeDirection, true);
			if (activeDirection == null) {
				Debug.Log("activeDirection null");
			}
			// The horizontal destination keeps y and z and moves 2150 units right. For example, a
			// start x of -2000 ends at 150.
			driveTrain.SetVariables(activeDirection.transform.FindChild("Collider Left").gameObject, rails.GetComponent<RailBehavior>(),
				new Vector3(trans.position.x + HorizontalDriveLength, base.gameObject.transform.position.y, base.gameObject.transform.position.z));
			NGUITools.SetActive(trans.FindChild("Vertical").gameObject, false);
			
			animHorizontalTrain.Play(animIdEngineHorizontal);
			
			AnimTrainSmoke.transform.localPosition = new Vector3(937, 403, -2);
			
			break;
		case TrainType.vertical:
			activeDirection = trans.FindChild("Vertical").gameObject;
			NGUITools.SetActive(activeDirection, true);
			// The vertical destination keeps x and z and goes to y = -OriginalScreenHeight - 400,
			// whatever the start y.
			driveTrain.SetVariables(activeDirection.transform.FindChild("Collider Up").gameObject, rails.GetComponent<RailBehavior>(),
				new Vector3(base.gameObject.transform.position.x, -Globals.sp.currentPlatform.OriginalScreenHeight - VerticalDriveLengthPastScreen, base.gameObject.transform.position.z));
			NGUITools.SetActive(trans.FindChild("Horizontal").gameObject, false);
			
			animVerticalTrain.Play(animIdEngineVertical);
							
			AnimTrainSmoke.transform.localPosition = new Vector3(524, -10, -2);
			
			break;
		}
	}
	
	public void InitFireTrain() {
		// This only records the request; the fire clips switch on at the next FsmCallTrainStarted.
		initFireTrain = true;
		deInitFireTrain = false;
	}
	
	/// <summary>
	/// The only caller uses the default, so the rail's fire is always set up with the train's.
	/// </summary>
	private void TurnOnFireTrain(bool initFireRail = true) {
		isOnFire = true;
		
		switch (type) {
		case TrainType.horizontal:
			animHorizontalTrain.Stop();
			animHorizontalTrain.Play(animIdEngineHorizontalFire);
			break;
		case TrainType.vertical:
			animVerticalTrain.Stop();
			animVerticalTrain.Play(animIdEngineVerticalFire);
			break;
		}
		
		if (initFireRail)
			railBehavior.InitFireTrain();
	}
	
	public void DeInitFireTrain() {
		// Cancels a pending request. If the train is already burning, an idle train switches back
		// now and a moving one defers to FsmCallTrainStopped.
		initFireTrain = false;
		
		if (!isOnFire)
			return;
		
		if (state == TrainState.idle) {
			DeActivateFireGraphics();
		} else {
			deInitFireTrain = true;
		}
	}
	
	private void DeActivateFireGraphics() {
		switch (type) {
		case TrainType.horizontal:
			animHorizontalTrain.Stop();
			animHorizontalTrain.Play(animIdEngineHorizontal);
			break;
		case TrainType.vertical:
			animVerticalTrain.Stop();
			animVerticalTrain.Play(animIdEngineVertical);
			break;
		}
		
		deInitFireTrain = false;
		isOnFire = false;
		railBehavior.DeInitFireTrain();
	}
	
	/// <summary>
	/// Returns current combo zombie count
	/// </summary>
	/// <returns>Number of zombies.</returns>
	public int HitZombie() {
		comboCount++;

		if (comboCount == TrainBehavior.ComboCountCheer) {
			Globals.sp.audienceBehavior.StartCheering();
		}
		
		// A bonus item needs the combo at the static threshold, no bonus item already present and
		// the game mode's consent. With the threshold at 8, the 8th hit is the first that can
		// spawn one.
		if (comboCount >= ComboCountBonusItem && !Globals.sp.zombieEmitterBehavior.hasExistingBonusItem && Globals.sp.currentGameMode.ShouldGetBonusItemNow(comboCount)) {
			Globals.sp.zombieEmitterBehavior.ActivateBonusItem();
		}
		
		// This 8 is fixed and separate from ComboCountBonusItem.
		if (comboCount == 8) {
			Globals.sp.audioManager.PlayAudienceReaction();
		}
		
		// Score is added with the running count, so later hits in one combo pass larger values.
		scoreAdder.AddZombieScore(comboCount);
						
		return comboCount;
	}
	
	/// <summary>
	/// Combo count was interrupted by train collision
	/// </summary>

	public void NotifyCrash() {
		// The train that was hit resets after 1.0 second, while the one that detected the
		// collision waits 1.2. Passing null keeps the notice from bouncing back.
		crashTimer.Start(1.0f);
		FsmCallTrainCrashed(null);
	}
	
	/// <summary>
	/// External states are mirrored always using these functions
	/// </summary>
	public void FsmCallTrainStarted() {
		// A pending fire request is applied before the drive, so isOnFire is already true when
		// playFireEffect is decided below.
		if (initFireTrain)
			TurnOnFireTrain();

		state = TrainState.driving;
		ktween.StartMoveTo(driveTrain.destination, speed, 0, kTween.EasingType.Linear);
		if (isOnFire) {
			playFireEffect = true;
		}
	}
	
	public void FsmCallTrainStopped() {
		// In Slaughter mode, a run of 25 or more hits also counts as a big combo, before
		// comboCount is zeroed.
		if (Globals.sp.gameMode == Globals.GameMode.Slaughter && comboCount >= 25) {
			Globals.sp.savegame.currentGameStats.numBigCombos++;
		}
		Globals.sp.savegame.currentGameStats.CountCombo(comboCount);
		
		state = TrainState.idle;
		comboCount = 0;
		
		// Completes a fire removal that DeInitFireTrain deferred while the train was moving.
		if (deInitFireTrain) {
			DeActivateFireGraphics();
		}
	}
	
	public void FsmCallTrainCrashed(GameObject otherTrain) {
		// Smoke fades in over 0.25 seconds only on the first crash. A repeat call while crashed
		// skips that but still stops the tween and zeroes the combo.
		if (state != TrainState.chrashed) {
			AnimTrainSmoke.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			Go.to(AnimTrainSmoke, 0.25f, new TweenConfig().colorProp("color", Color.white));
			AnimTrainSmoke.Play();
			NGUITools.SetActive(AnimTrainSmoke.gameObject, true);
		}
		
		state = TrainState.chrashed;
		comboCount = 0;
		ktween.Stop();
		
		if (otherTrain != null)
			otherTrain.GetComponent<TrainBehavior>().NotifyCrash();
	}
	
	public void SetAllowTrainTrainCollision(bool enable)
	{
		enableTrainTrainCollision = enable;
	}
	
	private void OnTriggerEnter(Collider c) {
		if (TweenFadingOut != null)
			return;

		// train-train
		if (enableTrainTrainCollision && c.gameObject.layer == 9) {
			Globals.sp.savegame.allGameStats.numTrainCrashes++;
			Globals.sp.audioManager.PlayTrainsCrash();
			crashTimer.Start(1.2f);
			FsmCallTrainCrashed(c.transform.root.gameObject);
		}
		
		// train-missile
		if (c.gameObject.layer == 11) {
			// A layer 11 missile hit is passed to the left cannon whether or not train collision
			// is enabled.
			Globals.sp.adminBehavior.equipCannonBehaviorLeft.CrashWithTrain();
		}
	}
	
	public void DoTrainTrainCrash() {
		// When the crash timer ends, the score is reset rather than banked, then the train returns
		// to its start and the smoke is hidden.
		scoreAdder.ResetScore();
		driveTrain.ResetTrainPosition();
		NGUITools.SetActive(AnimTrainSmoke.gameObject, false);
		AnimTrainSmoke.Stop();
	}
	
	public void NotifyStartTrain() {
		driveTrain.Start();
	}
	
	public GameObject GetColliderObject() {
		return driveTrain.collider;
	}
}

/// <summary>
/// Keeps one train's start, destination and collider. It moves the collider between its driving
/// position and a parking spot at (2000, -2000).
/// </summary>
public class DriveTrain {
	public GameObject collider { get; set; }
	public Vector3 destination { get; set; }
	
	private TrainBehavior train;
	private Vector3 originalColliderPosition;
	public Vector3 startPosition;
	private RailBehavior rail;
	private Transform colliderTransform;

	public DriveTrain(TrainBehavior t) {
		train = t;
	}
	
	public void SetVariables(GameObject coll, RailBehavior r, Vector3 dest) {
		destination = dest;
		collider = coll;
		colliderTransform = collider.transform;
		// The collider's current world position becomes its driving position before it is parked,
		// so the collider must be at its driving spot when this is called.
		originalColliderPosition = colliderTransform.position;
		colliderTransform.position = new Vector3(2000, -2000, originalColliderPosition.z);
		
		// The train's position at this moment is where ResetTrainPosition returns it.
		startPosition = train.trans.position;
		rail = r;
	}
	
	public void Start() {
		// Collision is enabled and the drive started before the collider is moved back to its
		// driving position.
		train.SetAllowTrainTrainCollision(true);
		train.FsmCallTrainStarted();
		
		colliderTransform.position = originalColliderPosition;
	}
	
	public void ResetTrainPosition() {
		// The train moves back and collision goes off before FsmCallTrainStopped runs. Afterwards
		// the collider is parked and the rail is notified.
		train.gameObject.transform.position = startPosition;
		train.SetAllowTrainTrainCollision(false);
		train.FsmCallTrainStopped();
		colliderTransform.position = new Vector3(2000, -2000, originalColliderPosition.z);
        rail.NotifyTrainReset();
		rail.NotifyTrainIsReady();
	}
}
