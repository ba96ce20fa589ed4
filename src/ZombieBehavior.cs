/*
 * Drives one pooled zombie through its life: climbing in, walking to a destination, hiding behind
 * a shield, reaching the goal, dying or fading out, then being reset for reuse. SetZombieReady
 * starts each life by resetting the sprites and starting a timed climb. Update then moves the
 * zombie through climbing, readyForNextWalk, walking, aboutToWin and won, using two kTween movers
 * and several kTimers. Trigger callbacks and the public Death methods end a life by reporting the
 * kill, moving the zombie off screen and stopping its tweens. A fatso's death pulls up to five
 * free zombies from the emitter and runs each through SetupFatsoSpawned, which throws it to a
 * landing point before it climbs like any other zombie. All zombies share the static slowMotion
 * factor that scales tween speed.
 */
using System;
using Norvitia;
using UnityEngine;

public class ZombieBehavior : NorvitiaMonoBehaviour {
    /// <summary>
    /// Climb duration bounds in milliseconds for normal, shield and fatso zombies; SetZombieReady
    /// divides by 1000, giving a 2.0 to 3.0 second climb.
    /// </summary>
    private const int ZombieClimbMinMillis = 2000;
    private const int ZombieClimbMaxMillis = 3000;
    /// <summary>
    /// How many spawned zombies FatsoExploded tries to place; a landing point inside the goal area
    /// does not count, so another free zombie is tried in its place.
    /// </summary>
    private const int NumZombiesSpawnedByFatso = 5;

    public enum ZombieType {
        none,
        normal,
        fast,
        fatso,
        shield,
        spawn
    }

    /// <summary>
    /// Also the threshold in IsShieldZombieNearActiveTracks: a train whose tween percent is still
    /// below this value counts as approaching.
    /// </summary>
    public const float ZombieStartDistanceFromScreen = 50f;

    /// <summary>
    /// One child sprite per zombie type. Init shows only the one matching type and parks the
    /// others.
    /// </summary>
    private tk2dAnimatedSprite tk2dNormal;
    private tk2dAnimatedSprite tk2dFatso;
    private tk2dAnimatedSprite tk2dFast;
    private tk2dAnimatedSprite tk2dSpawn;
    private tk2dAnimatedSprite tk2dShield;

    private int animIDNormalWalkLeft;
    private int animIDNormalWalkRight;
    private int animIDNormalWalkUp;
    private int animIDNormalWalkDown;
    private int animIDNormalClimb;
    private int animIDNormalWin;
    private int animIDFatsoWalkLeft;
    private int animIDFatsoWalkRight;
    private int animIDFatsoWalkUp;
    private int animIDFatsoWalkDown;
    private int animIDFatsoClimb;
    private int animIDFatsoWin;
    private int animIDSpawnWalkLeft;
    private int animIDSpawnWalkRight;
    private int animIDSpawnWalkUp;
    private int animIDSpawnWalkDown;
    private int animIDSpawnWin;
    private int animIDFastWalkLeft;
    private int animIDFastWalkRight;
    private int animIDFastWalkUp;
    private int animIDFastWalkDown;
    private int animIDFastClimb;
    private int animIDFastWin;
    private int animIDShieldWalkLeft;
    private int animIDShieldWalkRight;
    private int animIDShieldWalkUp;
    private int animIDShieldWalkDown;
    private int animIDShieldClimb;
    private int animIDShieldWin;
    private int animIDShieldHideLeft;
    private int animIDShieldHideRight;
    private int animIDShieldHideUp;
    private int animIDShieldHideDown;

    /// <summary>
    /// ktween carries the main walk. ktweenFatsoSpawn carries only the short throw of a spawned
    /// zombie to its landing point.
    /// </summary>
    private kTween ktween;
    private kTween ktweenFatsoSpawn;

    [NonSerialized]
    public Transform trans;
    [NonSerialized]
    public int direction;

    public ZombieType type;
    public ZombieState state = ZombieState.idle;

    /// <summary>
    /// Position used by Init on the first call so that a new zombie starts far below the play area.
    /// </summary>
    private static Vector3 HiddenPosition = new Vector3(0, -3000, 2.0f);

    /// <summary>
    /// Created lazily the first time a celebration starts; Init stops it if it exists, so a reset
    /// cancels any pending celebration reset.
    /// </summary>
    private kTimer timerLimitedCelebration;
    private Collider zombieCollider;
    private kTimer timerClimb;
    private StartWalk startWalk;
    /// <summary>
    /// Gates OnTriggerEnter, so trains and bullets are ignored until SetZombieReady enables it.
    /// Clear turns it off again.
    /// </summary>
    private bool trainCollisionEnabled;
    private SpawnedByFatso spawnedByFatsoObject;
    private kTimer timerAboutToWin;
    /// <summary>
    /// Non-null while FadeOutAndClear's color tween runs. Update and OnTriggerEnter return early
    /// during that time.
    /// </summary>
    private Tween TweenFadingOut = null;
    /// <summary>
    /// Shared by every zombie: Update multiplies each zombie's tween delta by it, so one call to
    /// InitSlowMotion slows them all.
    /// </summary>
    public static float slowMotion = 1.0f;

    public enum ZombieState {
        idle,
        walking,
        won,
        killed,
        readyForNextWalk,
        spawnedByFatso,
        climbing,
        aboutToWin
    }

    /// <summary>
    /// Caches child sprites and clip ids once so the animation methods can switch clips by id. If a
    /// named child is missing, the FindChild(...).gameObject chain throws, because FindChild
    /// returns null.
    /// </summary>
    private void Awake() {
        trans = transform;

        ktween = new kTween();
        ktween.Init (transform);
        // Lets Update feed its computed zombiePositionZ into the walk tween. ktweenFatsoSpawn does
        // not get this.
        ktween.useZombiePosition = true;
        
        ktweenFatsoSpawn = new kTween();
        ktweenFatsoSpawn.Init (transform);

        tk2dNormal = trans.FindChild ("Normal").gameObject.GetComponent<tk2dAnimatedSprite> ();
        tk2dFatso = trans.FindChild ("Fatso").gameObject.GetComponent<tk2dAnimatedSprite> ();
        tk2dFast = trans.FindChild ("Fast").gameObject.GetComponent<tk2dAnimatedSprite> ();
        tk2dShield = trans.FindChild ("Shield").gameObject.GetComponent<tk2dAnimatedSprite> ();
        tk2dSpawn = trans.FindChild ("Spawn").gameObject.GetComponent<tk2dAnimatedSprite> ();

        animIDNormalWalkLeft = tk2dNormal.anim.GetClipIdByName ("Zombie Normal Walk Left");
        animIDNormalWalkRight = tk2dNormal.anim.GetClipIdByName ("Zombie Normal Walk Right");
        animIDNormalWalkDown = tk2dNormal.anim.GetClipIdByName ("Zombie Normal Walk Down");
        animIDNormalWalkUp = tk2dNormal.anim.GetClipIdByName ("Zombie Normal Walk Up");
        animIDNormalClimb = tk2dNormal.anim.GetClipIdByName ("Zombie Normal Climb");
        // Each sprite's celebration clip is looked up by the same name, "Win", within its own
        // animation library.
        animIDNormalWin = tk2dNormal.anim.GetClipIdByName ("Win");
        animIDFatsoWalkLeft = tk2dFatso.anim.GetClipIdByName ("Zombie Fatso Walk Left");
        animIDFatsoWalkRight = tk2dFatso.anim.GetClipIdByName ("Zombie Fatso Walk Right");
        animIDFatsoWalkDown = tk2dFatso.anim.GetClipIdByName ("Zombie Fatso Walk Down");
        animIDFatsoWalkUp = tk2dFatso.anim.GetClipIdByName ("Zombie Fatso Walk Up");
        animIDFatsoClimb = tk2dFatso.anim.GetClipIdByName ("Zombie Fatso Climb");
        animIDFatsoWin = tk2dFatso.anim.GetClipIdByName ("Win");
        animIDShieldWalkLeft = tk2dShield.anim.GetClipIdByName ("Zombie Shield Walk Left");
        animIDShieldWalkRight = tk2dShield.anim.GetClipIdByName ("Zombie Shield Walk Right");
        animIDShieldWalkDown = tk2dShield.anim.GetClipIdByName ("Zombie Shield Walk Down");
        animIDShieldWalkUp = tk2dShield.anim.GetClipIdByName ("Zombie Shield Walk Up");
        animIDShieldClimb = tk2dShield.anim.GetClipIdByName ("Zombie Shield Climb");
        animIDShieldWin = tk2dShield.anim.GetClipIdByName ("Win");
        animIDFastWalkLeft = tk2dFast.anim.GetClipIdByName ("Zombie Fast Walk Left");
        animIDFastWalkRight = tk2dFast.anim.GetClipIdByName ("Zombie Fast Walk Right");
        animIDFastWalkDown = tk2dFast.anim.GetClipIdByName ("Zombie Fast Walk Down");
        animIDFastWalkUp = tk2dFast.anim.GetClipIdByName ("Zombie Fast Walk Up");
        animIDFastClimb = tk2dFast.anim.GetClipIdByName ("Zombie Fast Climb");
        animIDFastWin = tk2dFast.anim.GetClipIdByName ("Win");
        animIDSpawnWalkLeft = tk2dSpawn.anim.GetClipIdByName ("Zombie Spawn Walk Left");
        animIDSpawnWalkRight = tk2dSpawn.anim.GetClipIdByName ("Zombie Spawn Walk Right");
        animIDSpawnWalkDown = tk2dSpawn.anim.GetClipIdByName ("Zombie Spawn Walk Down");
        animIDSpawnWalkUp = tk2dSpawn.anim.GetClipIdByName ("Zombie Spawn Walk Up");
        animIDSpawnWin = tk2dSpawn.anim.GetClipIdByName ("Win");
        animIDShieldHideLeft = tk2dShield.anim.GetClipIdByName ("Zombie Shield Hide Left");
        animIDShieldHideRight = tk2dShield.anim.GetClipIdByName ("Zombie Shield Hide Right");
        animIDShieldHideDown = tk2dShield.anim.GetClipIdByName ("Zombie Shield Hide Down");
        animIDShieldHideUp = tk2dShield.anim.GetClipIdByName ("Zombie Shield Hide Up");

        zombieCollider = GetComponent<Collider> ();
        // Every zombie starts as normal. SetZombieReady and SetupFatsoSpawned overwrite this
        // before use.
        type = ZombieType.normal;

        spawnedByFatsoObject = new SpawnedByFatso(this);
        startWalk = new StartWalk (this);
        timerClimb = new kTimer ();
        timerAboutToWin = new kTimer ();
    }

    /// <summary>
    /// Example: at 0.6, a normal zombie early in the game gets a delta factor of 0.6 * 1.3 = 0.78
    /// instead of 1.3.
    /// </summary>
    public static void InitSlowMotion () {
        slowMotion = 0.6f;
    }

    public static void DeInitSlowMotion () {
        slowMotion = 1.0f;
    }

    /// <summary>
    /// Detaches the zombie from play: type none makes Update return at once and makes a following
    /// Init show no sprite. It also puts the shared slowMotion back to 1.0 for every zombie.
    /// </summary>
    public void Clear() {
        type = ZombieType.none;
        ktween.Stop ();
        ktweenFatsoSpawn.Stop();
        startWalk.Clear();
        trainCollisionEnabled = false;
        spawnedByFatsoObject.Clear();
        slowMotion = 1.0f;
    }

    /// <summary>
    /// Returns the sprite matching type. A type of none falls back to the normal sprite.
    /// </summary>
    public tk2dAnimatedSprite GetCurrentAnimation() {
        switch(type) {
            case ZombieType.fast:   return tk2dFast; 
            case ZombieType.normal: return tk2dNormal; 
            case ZombieType.spawn:  return tk2dSpawn; 
            case ZombieType.fatso:  return tk2dFatso;
            case ZombieType.shield: return tk2dShield;
            default: return tk2dNormal;
        }
    }

    /// <summary>
    /// All five sprites are paused, not just the visible one. If one call throws, the exception is
    /// logged and the calls after it in the block are not made.
    /// </summary>
    public override void OnGamePaused() {
        try {
            tk2dNormal.Pause();
            tk2dFatso.Pause();
            tk2dFast.Pause();
            tk2dSpawn.Pause();
            tk2dShield.Pause();
        } catch(Exception e) {
            Debug.Log ("Zombie.OnGamePaused() - Caught exception: " + e.ToString());
        }
    }

    public override void OnGameUnPaused() {
        try {
            tk2dNormal.Resume();
            tk2dFatso.Resume();
            tk2dFast.Resume();
            tk2dSpawn.Resume();
            tk2dShield.Resume();
        } catch(Exception e) {
            Debug.Log ("Zombie.OnGamePaused() - Caught exception: " + e.ToString());
        }
    }

    /// <summary>
    /// Parks the sprite 3000 units to the side of the zombie's transform, then deactivates its
    /// GameObject.
    /// </summary>
    private void Hide(tk2dAnimatedSprite animationToHide) {
        animationToHide.transform.localPosition = new Vector3 (3000.0f, 0.0f, 0.0f);
        NGUITools.SetActive(animationToHide.gameObject, false);
    }

    /// <summary>
    /// Puts the sprite back at the zombie's own origin and activates it.
    /// </summary>
    private void Show(tk2dAnimatedSprite animationToShow) {
        animationToShow.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
        NGUITools.SetActive(animationToShow.gameObject, true);
    }

    /// <summary>
    /// Resets to idle with every sprite stopped and hidden and its color back to opaque white,
    /// which undoes the alpha fade from FadeOutAndClear. Then it shows only the sprite matching
    /// type; none shows nothing. The collider is switched off until a walk or climb turns it back
    /// on.
    /// </summary>
    public void Init(bool firstTime = false) {
        state = ZombieState.idle;
        if (timerLimitedCelebration != null) {
            timerLimitedCelebration.Stop();
        }

        tk2dNormal.Stop ();
        tk2dFast.Stop ();
        tk2dFatso.Stop ();
        tk2dShield.Stop ();
        tk2dSpawn.Stop ();

        Hide(tk2dNormal);
        Hide(tk2dFatso);
        Hide(tk2dFast);
        Hide(tk2dSpawn);
        Hide(tk2dShield);

        tk2dNormal.color = Color.white;
        tk2dFatso.color = Color.white;
        tk2dFast.color = Color.white;
        tk2dSpawn.color = Color.white;
        tk2dShield.color = Color.white;

        switch (type) {
            case ZombieType.fatso: 
                Show(tk2dFatso);
                break;
            case ZombieType.normal:
                Show (tk2dNormal);
                break;
            case ZombieType.fast:
                Show (tk2dFast);
                break;
            case ZombieType.shield:
                Show (tk2dShield);
                break;
            case ZombieType.spawn:
                Show (tk2dSpawn);
                break;
        }

        // A spawn zombie keeps its position, because SetupFatsoSpawned has already placed it at
        // the fatso before calling Init. Every other type is moved out of view, keeping its z.
        if (type != ZombieType.spawn) {
            trans.position = new Vector3 (-2000f, -2000f, trans.position.z);
        }

        // Layer 2 is Unity's built-in Ignore Raycast layer. The first call also overrides the
        // position above with HiddenPosition.
        if (firstTime) {
            gameObject.layer = 2;
            trans.position = HiddenPosition;
        }

        zombieCollider.enabled = false;
    }

    /// <summary>
    /// Works out speed bounds and a destination for the current mode, hands them to startWalk, and
    /// starts the walk clip for direction.
    /// </summary>
    private void StartWalking() {
        int minSpeed;
        int maxSpeed;
        float cutoffPoint = Globals.sp.currentGameMode.CutoffPoint;
        float maxDifficulty = Globals.sp.currentGameMode.MaxDifficultyLimit;
        float minDifficultyModifier = Globals.sp.currentGameMode.MinDifficultyModifier;

        Globals.sp.currentGameMode.GetZombieSpeed(type, out minSpeed, out maxSpeed);

        // After cutoffPoint kills, both speed values are scaled down. Example: cutoff 100, max
        // 200, 150 kills gives diff = 1 - 50 / (100 * 2) = 0.75, so 1000 becomes 750. The factor
        // never goes below minDifficultyModifier or above 1.
        if (Globals.sp.savegame.currentGameStats.numZombiesKilled >= cutoffPoint) {
            float diff = Globals.sp.savegame.currentGameStats.numZombiesKilled - cutoffPoint;
            diff /= (maxDifficulty - cutoffPoint) * 2;
            diff = 1 - diff;
            diff = Mathf.Clamp(diff, minDifficultyModifier, 1.0f);

            // The cast to int truncates, so 999 * 0.75 = 749.25 becomes 749.
            minSpeed = (int) (minSpeed * diff);
            maxSpeed = (int) (maxSpeed * diff);
        }

        Vector3 tempDestination = Globals.sp.zombieEmitterBehavior.zombieDestination;
        // Normal and Wave jitter the shared destination by up to 40 on x and 15 on y, so zombies
        // do not stack on one point. Slaughter walks straight up or down from the zombie's current
        // x. Crossing keeps x and takes the emitter's y and z. Any other mode uses the emitter
        // destination unchanged.
        if (Globals.sp.gameMode == Globals.GameMode.Normal || Globals.sp.gameMode == Globals.GameMode.Wave) {
            tempDestination.x += kTools.sp.Random (-40, 40);
            tempDestination.y += kTools.sp.Random (-15, 15);
        } else if (Globals.sp.gameMode == Globals.GameMode.Slaughter) {
            if (direction == 3) {
                tempDestination = new Vector3(trans.position.x, 200f, Globals.sp.zombieEmitterBehavior.zombieDestination.z);
            } else {
                tempDestination = new Vector3(trans.position.x, -260f, Globals.sp.zombieEmitterBehavior.zombieDestination.z);
            }
        } else if (Globals.sp.gameMode == Globals.GameMode.Crossing) {
            tempDestination = new Vector3(trans.position.x, tempDestination.y, tempDestination.z);
        }

        startWalk.SetVariables (minSpeed, maxSpeed, type, tempDestination);

        switch (direction) {
            case 0:
                StartAnimRight ();
                break;
            case 1:
                StartAnimLeft ();
                break;
            case 2:
                StartAnimDown ();
                break;
            case 3:
                StartAnimUp ();
                break;
        }
    }

    /// <summary>
    /// Each StartAnim method plays the matching clip for type, with normal as the fallback. It
    /// calls Resume after Play so the clip also runs if the sprite was paused.
    /// </summary>
    public void StartAnimLeft() {
        switch(type) {
            case ZombieType.fast: 
                tk2dFast.Play (animIDFastWalkLeft); 
                tk2dFast.Resume(); 
                break;
            case ZombieType.normal: 
                tk2dNormal.Play (animIDNormalWalkLeft); 
                tk2dNormal.Resume(); 
                break;
            case ZombieType.spawn: 
                tk2dSpawn.Play (animIDSpawnWalkLeft); 
                tk2dSpawn.Resume(); 
                break;
            case ZombieType.fatso: 
                tk2dFatso.Play (animIDFatsoWalkLeft); 
                tk2dFatso.Resume(); 
                break;
            case ZombieType.shield: 
                tk2dShield.Play (animIDShieldWalkLeft); 
                tk2dShield.Resume(); 
                break;
            default:
                tk2dNormal.Play (animIDNormalWalkLeft); 
                tk2dNormal.Resume(); 
                break;
        }
    }

    public void StartAnimUp() {
        switch(type) {
            case ZombieType.fast: 
                tk2dFast.Play (animIDFastWalkUp); 
                tk2dFast.Resume(); 
                break;
            case ZombieType.normal: 
                tk2dNormal.Play (animIDNormalWalkUp); 
                tk2dNormal.Resume(); 
                break;
            case ZombieType.spawn: 
                tk2dSpawn.Play (animIDSpawnWalkUp); 
                tk2dSpawn.Resume(); 
                break;
            case ZombieType.fatso: 
                tk2dFatso.Play (animIDFatsoWalkUp); 
                tk2dFatso.Resume(); 
                break;
            case ZombieType.shield: 
                tk2dShield.Play (animIDShieldWalkUp); 
                tk2dShield.Resume(); 
                break;
            default:
                tk2dNormal.Play (animIDNormalWalkUp); 
                tk2dNormal.Resume(); 
                break;
        }
    }

    public void StartAnimDown() {
        switch(type) {
            case ZombieType.fast: 
                tk2dFast.Play (animIDFastWalkDown); 
                tk2dFast.Resume(); 
                break;
            case ZombieType.normal: 
                tk2dNormal.Play (animIDNormalWalkDown); 
                tk2dNormal.Resume(); 
                break;
            case ZombieType.spawn: 
                tk2dSpawn.Play (animIDSpawnWalkDown); 
                tk2dSpawn.Resume(); 
                break;
            case ZombieType.fatso: 
                tk2dFatso.Play (animIDFatsoWalkDown); 
                tk2dFatso.Resume(); 
                break;
            case ZombieType.shield: 
                tk2dShield.Play (animIDShieldWalkDown); 
                tk2dShield.Resume(); 
                break;
            default:
                tk2dNormal.Play (animIDNormalWalkDown); 
                tk2dNormal.Resume(); 
                break;
        }
    }

    public void StartAnimRight() {
        switch(type) {
            case ZombieType.fast: 
                tk2dFast.Play (animIDFastWalkRight); 
                tk2dFast.Resume(); 
                break;
            case ZombieType.normal: 
                tk2dNormal.Play (animIDNormalWalkRight); 
                tk2dNormal.Resume(); 
                break;
            case ZombieType.spawn: 
                tk2dSpawn.Play (animIDSpawnWalkRight); 
                tk2dSpawn.Resume(); 
                break;
            case ZombieType.fatso: 
                tk2dFatso.Play (animIDFatsoWalkRight); 
                tk2dFatso.Resume(); 
                break;
            case ZombieType.shield: 
                tk2dShield.Play (animIDShieldWalkRight); 
                tk2dShield.Resume(); 
                break;
            default:
                tk2dNormal.Play (animIDNormalWalkRight); 
                tk2dNormal.Resume(); 
                break;
        }
    }

    /// <summary>
    /// Starts the win clip at a random frame, so zombies celebrating together are not in step.
    /// Random.Range with int arguments excludes the upper bound, giving 0 to Length - 1.
    /// </summary>
    public void StartAnimWin() {
        switch(type) {
            case ZombieType.fast: 
                tk2dFast.PlayFromFrame (animIDFastWin, UnityEngine.Random.Range (0, tk2dFast.anim.clips[animIDFastWin].frames.Length)); 
                tk2dFast.Resume(); 
                break;
            case ZombieType.normal: 
                tk2dNormal.PlayFromFrame (animIDNormalWin, UnityEngine.Random.Range (0, tk2dNormal.anim.clips[animIDNormalWin].frames.Length)); 
                tk2dNormal.Resume(); 
                break;
            case ZombieType.spawn: 
                tk2dSpawn.PlayFromFrame (animIDSpawnWin, UnityEngine.Random.Range (0, tk2dSpawn.anim.clips[animIDSpawnWin].frames.Length)); 
                tk2dSpawn.Resume(); 
                break;
            case ZombieType.fatso: 
                tk2dFatso.PlayFromFrame (animIDFatsoWin, UnityEngine.Random.Range (0, tk2dFatso.anim.clips[animIDFatsoWin].frames.Length)); 
                tk2dFatso.Resume(); 
                break;
            case ZombieType.shield: 
                tk2dShield.PlayFromFrame (animIDShieldWin, UnityEngine.Random.Range (0, tk2dShield.anim.clips[animIDShieldWin].frames.Length)); 
                tk2dShield.Resume(); 
                break;
            default:
                tk2dNormal.PlayFromFrame (animIDNormalWin, UnityEngine.Random.Range (0, tk2dNormal.anim.clips[animIDNormalWin].frames.Length)); 
                tk2dNormal.Resume(); 
                break;
        }
    }

    /// <summary>
    /// Starts the linear walk tween toward startWalk.destination over startWalk.moveTime and
    /// enables the collider so triggers fire while walking.
    /// </summary>
    public void FsmCallStartedWalking() {
        state = ZombieState.walking;
        ktween.StartMoveTo (startWalk.destination, startWalk.moveTime, 0.0f, kTween.EasingType.Linear);

        zombieCollider.enabled = true;
    }

    public void FsmCallEndedWalk() {
        // A zombie that has already won keeps the won state. Any other state drops to idle, which
        // Update then ignores.
        if (state != ZombieState.won) {
            state = ZombieState.idle;
        }
        // Balances the counter increments done in SetZombieReady.
        Globals.sp.zombieEmitterBehavior.SubtractZombieCount(this);

        zombieCollider.enabled = false;
    }

    /// <summary>
    /// Starts a zombie's life in a fixed order: set type, reset sprites with Init, let the game
    /// mode place it, then start the climb. Init must come first because it hides sprites and moves
    /// the zombie off screen, which the placement then overrides.
    /// </summary>
    public void SetZombieReady(ZombieType t) {
        type = t;
        Init (false);

        if (Globals.sp.currentGameMode != null) {
            Globals.sp.currentGameMode.SetupZombieStartingPosition (this);
        }

        state = ZombieState.climbing;
        switch(type) {
            case ZombieType.normal:
                tk2dNormal.Play (animIDNormalClimb);
                tk2dNormal.Resume ();
                Globals.sp.zombieEmitterBehavior.numActiveZombiesNormal++;

                // Example: a random 2500 ms becomes a 2.5 second climb. Fast zombies climb for 1.0
                // to 1.2 seconds and spawns for 0.4 to 0.8.
                timerClimb.Start (kTools.sp.Random(ZombieClimbMinMillis, ZombieClimbMaxMillis) / 1000.0f);
                break;
            case ZombieType.fast:
                tk2dFast.Play (animIDFastClimb);
                tk2dFast.Resume ();
                Globals.sp.zombieEmitterBehavior.numActiveZombiesFast++;

                timerClimb.Start (kTools.sp.Random(1000, 1200) / 1000.0f);
                break;
            case ZombieType.shield:
                tk2dShield.Play (animIDShieldClimb);
                tk2dShield.Resume ();
                Globals.sp.zombieEmitterBehavior.numActiveZombiesShield++;

                timerClimb.Start (kTools.sp.Random(ZombieClimbMinMillis, ZombieClimbMaxMillis) / 1000.0f);
                break;
            // No climb clip is played for spawns; the walk clip started in SetupFatsoSpawned keeps
            // running.
            case ZombieType.spawn:
                Globals.sp.zombieEmitterBehavior.numActiveZombiesSpawn++;

                timerClimb.Start (kTools.sp.Random(400, 800) / 1000.0f);
                break;
            case ZombieType.fatso:
                tk2dFatso.Play(animIDFatsoClimb);
                tk2dFatso.Resume();
                Globals.sp.zombieEmitterBehavior.numActiveZombiesFatso++;

                timerClimb.Start (kTools.sp.Random(ZombieClimbMinMillis, ZombieClimbMaxMillis) / 1000.0f);
                break;
        }
        // The total rises for every call, including a type of none, where no per-type counter is
        // touched.
        Globals.sp.zombieEmitterBehavior.numActiveZombies++;

        zombieCollider.enabled = true;
        SetAllowTrainCollision (true);
        // Sets z from the placed y, since the walk tween that normally updates depth is not
        // running during the climb.
        UpdateZPosition ();
    }

    /// <summary>
    /// Runs only during gameplay for an active, non-idle zombie that is not fading out. The
    /// aboutToWin and climbing branches come first; the rest of the method runs for walking, won,
    /// spawnedByFatso and readyForNextWalk, and for a climb that ends on this frame.
    /// </summary>
    private void Update() {
        if (TweenFadingOut != null) return;
        if (type == ZombieType.none) return;
        if (state == ZombieState.idle) return;
        if (Globals.sp.adminBehavior.gameState != AdminBehavior.GameState.Gameplay) return;

        // A zombie that reached the goal waits 0.5 seconds here before it wins. Only the first
        // zombie to finish calls SetGameFinished. If the game already finished, the timer is
        // stopped and the state stays aboutToWin.
        if (state == ZombieState.aboutToWin) {
            timerAboutToWin.Update();
            if (timerAboutToWin.IsRunning() && timerAboutToWin.done) {
                timerAboutToWin.Stop();
                if (!Globals.sp.currentGameMode.isFinished) {
                    Globals.sp.currentGameMode.SetGameFinished(this);
                    state = ZombieState.won;
                    startWalk.ZombieDied();
                    // If a Wave game goes on after this win, the zombie celebrates for 4 seconds
                    // and then Init resets it, further down in this method.
                    if (Globals.sp.gameMode == Globals.GameMode.Wave && !Globals.sp.currentGameMode.isFinished) {
                        if (timerLimitedCelebration == null) {
                            timerLimitedCelebration = new kTimer();
                        }
                        timerLimitedCelebration.Start(4);
                    }
                } else {
                    state = ZombieState.aboutToWin;
                }
            }
        } else if (state == ZombieState.climbing) {

            // When the game ends mid-climb, the zombie switches straight to celebrating instead of
            // walking.
            if (Globals.sp.currentGameMode.isFinished) {
                StartWinAnimation(false);
                return;
            }
            timerClimb.Update ();
            // IsRunning guards against a stale done flag; stopping the timer after StartWalking
            // keeps this branch from firing again.
            if (timerClimb.done && timerClimb.IsRunning()) {
                state = ZombieState.readyForNextWalk;
                StartWalking ();
                timerClimb.Stop ();
            } else {
                // Still climbing: skip movement and collision checks for this frame.
                return;
            }
        }

        if (state == ZombieState.readyForNextWalk) {
            startWalk.Start ();
        }

        if (Globals.sp.gameMode == Globals.GameMode.Wave || Globals.sp.gameMode == Globals.GameMode.Slaughter) {
            if (timerLimitedCelebration != null) {
                timerLimitedCelebration.Update();
                if (timerLimitedCelebration.IsRunning() && timerLimitedCelebration.done) {
                    timerLimitedCelebration.Stop();
                    Init(false);
                }
            }
        }

        // A shield zombie near a track with an approaching train freezes its walk tween and plays
        // the hide clip. The clip changes only on the frame the pause state flips, so a clip is
        // not restarted on every frame.
        if (type == ZombieType.shield) {
            if (IsShieldZombieNearActiveTracks ()) {
                if (!ktween.pause) {
                    switch(direction) {
                        case 0: tk2dShield.Play (animIDShieldHideRight); break;
                        case 1: tk2dShield.Play (animIDShieldHideLeft); break;
                        case 2: tk2dShield.Play (animIDShieldHideDown); break;
                        case 3: tk2dShield.Play (animIDShieldHideUp); break;
                    }
                }
                ktween.pause = true;
            } else {
                if (ktween.pause) {
                    switch(direction) {
                        case 0: StartAnimRight (); break;
                        case 1: StartAnimLeft (); break;
                        case 2: StartAnimDown (); break;
                        case 3: StartAnimUp (); break;
                    }
                }
                ktween.pause = false;
            }
        }

        // Early normal zombies move 30 percent faster; every tween speed is also scaled by the
        // shared slowMotion.
        if (type == ZombieType.normal && Globals.sp.currentGameMode.gameProgress < 5 ) {
            ktween.modifyDelta = slowMotion * 1.3f;
        } else {
            ktween.modifyDelta = slowMotion;
        }
        // Depth follows screen height: z = 2 + y / OriginalScreenHalfHeight. With a height value of
        // 320, y = -260 gives z = 1.1875 and y = 200 gives z = 2.625, so lower zombies sit at a
        // smaller z. This is set on every frame while the tween moves, and UpdateZPosition applies
        // the same formula when the zombie is not moving.
        ktween.zombiePositionZ = 2.0f + trans.position.y / Globals.sp.currentPlatform.OriginalScreenHalfHeight;
        ktween.Update ();
        ktweenFatsoSpawn.Update ();
        

        // The walk has ended at its destination. A pending ZBomb kills every zombie instead of
        // letting this one win.
        if (ktween.IsFinished ()) {
            if (!ProcessBonusEquipment()) {
                // In Slaughter, reaching the goal counts toward numZombiesReachedGoal and starts a
                // 4 second celebration, without the aboutToWin delay or a call to SetGameFinished.
                if (Globals.sp.gameMode == Globals.GameMode.Slaughter) {
                    if (timerLimitedCelebration == null) {
                        timerLimitedCelebration = new kTimer();
                    }
                    timerLimitedCelebration.Start(4);
                    state = ZombieState.won;
                    Globals.sp.savegame.currentGameStats.numZombiesReachedGoal++;
                    startWalk.ZombieDied();
                } else {
                    state = ZombieState.aboutToWin;
                    timerAboutToWin.Start(0.5f);
                }
                StartAnimWin ();
                UpdateZPosition ();
            }   
        }

        // The throw of a spawned zombie has landed; End hands control back to
        // spawnedByFatsoObject.
        if (ktweenFatsoSpawn.IsFinished ()) {
            spawnedByFatsoObject.End();
        }
    } 


    /// <summary>
    /// Applies the same depth formula that Update feeds to the walk tween, for times when that
    /// tween is not moving the zombie.
    /// </summary>
    private void UpdateZPosition() {
        trans.position = new Vector3 (trans.position.x, trans.position.y, 2.0f + trans.position.y / Globals.sp.currentPlatform.OriginalScreenHalfHeight);
    }

    /// <summary>
    /// Consumes a ZBomb armed by equipForceField2Active == 1. Setting the flag to -1 first means
    /// only the first zombie to reach the goal fires it. The return value tells Update to skip the
    /// win.
    /// </summary>
    private bool ProcessBonusEquipment() {
        if (Globals.sp.savegame.currentGameStats.equipForceField2Active == 1) {
            Globals.sp.savegame.currentGameStats.equipForceField2Active = -1;
            Globals.sp.currentGameMode.KillAllZombies(true);
            Globals.sp.currentGameMode.DisableEquipmentBonus(Equipment.Type.ZBomb);
            Globals.sp.savegame.addonManager.ConsumeEquipment(Equipment.Type.ZBomb);
            Globals.sp.audioManager.PlayBonusDeath();

            // Shakes the main camera for one second with GoKit, by up to 10 on x and 7 on y,
            // easing out.
            Go.to(Camera.mainCamera.transform, 1.0f, new TweenConfig().shake(new Vector3(10f, 7f, 0f)).setEaseType(EaseType.SineOut));
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Tests each rail whose signal is not green and whose train tween percent is below
    /// ZombieStartDistanceFromScreen. The zombie point takes the rail collider's center z, so only
    /// x and y decide the test, and the box is grown by 1.5 times; a half-width of 100 becomes 150.
    /// With no rails it returns false.
    /// </summary>
    public bool IsShieldZombieNearActiveTracks() {
        for (int i = 0; i < Globals.sp.adminBehavior.railBehaviors.Length; i++) {
            if (!Globals.sp.adminBehavior.railBehaviors[i].signalIsGreen && 
                Globals.sp.adminBehavior.railBehaviors[i].trainBehavior.ktween.GetPercent () < ZombieStartDistanceFromScreen) {
                Vector3 zombiePoint = trans.position;
                zombiePoint.z = Globals.sp.adminBehavior.railBehaviors[i].railCollider.bounds.center.z;
                Bounds newBounds = Globals.sp.adminBehavior.railBehaviors[i].railCollider.bounds;
                newBounds.extents = newBounds.extents * 1.5f;
                if (newBounds.Contains(zombiePoint)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The three Death methods differ only in kill type. Each reports the kill with no train, moves
    /// the zombie to (-700, -700, 2), marks it killed, and stops both tweens so Update cannot move
    /// it back.
    /// </summary>
    public void DeathByForcefield() {
        Globals.sp.zombieEmitterBehavior.ActivateZombieDying(this, false);
        Globals.sp.adminBehavior.RegisterZombieKill(null, AdminBehavior.ZombieKillType.Train, type);
        trans.position = new Vector3 (-700f, -700f, 2.0f);
        state = ZombieState.killed;
        startWalk.ZombieDied();
        ktween.Stop();
        ktweenFatsoSpawn.Stop();
    }

    public void DeathByPrize() {
        Globals.sp.zombieEmitterBehavior.ActivateZombieDying(this, false);
        Globals.sp.adminBehavior.RegisterZombieKill(null, AdminBehavior.ZombieKillType.Prize, type);
        trans.position = new Vector3 (-700f, -700f, 2.0f);
        state = ZombieState.killed;
        startWalk.ZombieDied();
        ktween.Stop();
        ktweenFatsoSpawn.Stop();
    }

    public void DeathByItem() {
        Globals.sp.zombieEmitterBehavior.ActivateZombieDying(this, false);
        Globals.sp.adminBehavior.RegisterZombieKill(null, AdminBehavior.ZombieKillType.MassDeath, type);
        trans.position = new Vector3 (-700f, -700f, 2.0f);
        state = ZombieState.killed;
        startWalk.ZombieDied();
        ktween.Stop();
        ktweenFatsoSpawn.Stop();
    }

    /// <summary>
    /// Only a driving train kills. A fatso explodes and the splat plays on any contact reaching
    /// here, including a train that is not driving. The caller stops the walk tween and notifies
    /// startWalk.
    /// </summary>
    public void CollisionWithTrain(TrainBehavior train = null) {
        if (state != ZombieState.killed) {
            bool deathIsLegal = true;

            if (train.state == TrainBehavior.TrainState.driving) {
                deathIsLegal = true;
            } else {
                deathIsLegal = false;
            }

            if (type == ZombieType.fatso) {
                FatsoExploded(train);
            }

            Globals.sp.audioManager.PlayZombieSplat(this);
            if (deathIsLegal) {
                Globals.sp.zombieEmitterBehavior.ActivateZombieDying(this, false);
                Globals.sp.adminBehavior.RegisterZombieKill(train, AdminBehavior.ZombieKillType.Train, type);
                trans.position = new Vector3 (-700f, -700f, 2.0f);
                state = ZombieState.killed;
            }
        }
    }

    /// <summary>
    /// No state check on the source: a bullet hit always kills. A fatso scatters its spawns before
    /// its own kill is reported.
    /// </summary>
    private void CollisionWithBullet() {
        if (state != ZombieState.killed) {
            if (type == ZombieType.fatso) {
                FatsoExploded(null);
            }
            Globals.sp.audioManager.PlayZombieSplat(this);
            Globals.sp.zombieEmitterBehavior.ActivateZombieDying(this, false);
            Globals.sp.adminBehavior.RegisterZombieKill(null, AdminBehavior.ZombieKillType.Bullet, type);
            trans.position = new Vector3 (-700f, -700f, 2.0f);
            state = ZombieState.killed;
        }
    }

    /// <summary>
    /// Spawns come from the emitter's free pool. A null result skips that slot. A failed placement
    /// decrements i, so another free zombie is tried and the count of placed spawns can still reach
    /// five.
    /// </summary>
    private void FatsoExploded(TrainBehavior trainBehavior) {
        for (int i = 0; i < NumZombiesSpawnedByFatso; i++) {
            ZombieBehavior spawn = Globals.sp.zombieEmitterBehavior.GetFreeZombie();
            if (spawn != null) {
                bool placed = spawn.SetupFatsoSpawned(this, trainBehavior);
                if (!placed) {
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Turns this pooled zombie into a spawn at the fatso's position and facing. It returns false,
    /// leaving the zombie idle, if the landing point falls in the goal area.
    /// </summary>
    public bool SetupFatsoSpawned(ZombieBehavior fatso, TrainBehavior trainBehavior = null) {
        type = ZombieType.spawn;
        direction = fatso.direction;
        trans.position = fatso.trans.position;
        Vector3 landingPosition = Vector3.zero;
        switch (direction) {
        case 0:
            StartAnimRight ();
            break;
        case 1:
            StartAnimLeft ();
            break;
        case 2:
            StartAnimDown ();
            break;
        case 3:
            StartAnimUp ();
            break;
        default:
            break;
        }

        float modifierX = 0f;
        float modifierY = 0f;
        // The landing point moves 70 to 120 units back against the walk direction and sideways by
        // that distance times this factor. Example: walking right with a factor of 0.5 and a
        // distance of 100 lands 100 to the left and 50 above.
        float modifierOrthogonalDistance = kTools.sp.Random(-7, 7) / 10.0f;
        switch (direction) {
        case 0:
            modifierX = -1;
            modifierY = modifierOrthogonalDistance;
            break;
        case 1:
            modifierX = 1;
            modifierY = modifierOrthogonalDistance;
            break;
        case 2:
            modifierY = 1;
            modifierX = modifierOrthogonalDistance;
            break;
        case 3:
            modifierY = -1;
            modifierX = modifierOrthogonalDistance;
            break;
        default:
            break;
        }

        landingPosition = new Vector3(trans.position.x + kTools.sp.Random (70, 120) * modifierX, trans.position.y + kTools.sp.Random (70, 120) * modifierY, 2.0f);
        // Caps the landing height at y = 210.
        if (landingPosition.y > 210f) {
            landingPosition.y = 210f;
        }

        if (Globals.sp.currentGameMode.IsPositionWithinGoalArea(landingPosition)) {
            state = ZombieState.idle;
            Debug.Log("Aborted zombie: " + name);
            return false;
        }

        // Init keeps a spawn-type zombie at the fatso's position, so the throw starts from there.
        Init (false);

        if (Globals.sp.currentGameMode != null) {
            Globals.sp.currentGameMode.SetupZombieStartingPosition(this);
        }

        state = ZombieState.spawnedByFatso;
        spawnedByFatsoObject.Start (landingPosition);
        return true;
    }

    public void FsmCallSpawnedZombieReady() {
        SetZombieReady(type);
    }

    /// <summary>
    /// Starts the 0.3 second throw to the landing point; Update calls spawnedByFatsoObject.End when
    /// it finishes.
    /// </summary>
    public void FsmCallStartFatsoSpawn() {
        ktweenFatsoSpawn.StartMoveTo(spawnedByFatsoObject.spawnDestination, 0.3f, 0.0f, kTween.EasingType.Linear);
    }

    /// <summary>
    /// The only kill path that passes true to ActivateZombieDying.
    /// </summary>
    private void CollisionWithFire() {
        if (state != ZombieState.killed) {
            Globals.sp.zombieEmitterBehavior.ActivateZombieDying(this, true);
            Globals.sp.adminBehavior.RegisterZombieKill(null, AdminBehavior.ZombieKillType.Fire, type);
            trans.position = new Vector3(-700f, -700f, 2.0f);
            state = ZombieState.killed;
        }
    }

    /// <summary>
    /// Runs on every physics step while overlapping, and is not gated by trainCollisionEnabled. The
    /// killed check in CollisionWithFire keeps a kill from being counted twice. Idle zombies are
    /// skipped.
    /// </summary>
    private void OnTriggerStay(Collider c) {
        if (state == ZombieState.idle) return;
        
        if (c.gameObject.layer == 2 && c.tag == "F") {
            ktween.Stop ();
            CollisionWithFire ();
            startWalk.ZombieDied ();
        }
    }

    /// <summary>
    /// Layer 9 objects are read as trains through the TrainBehavior on their root; layer 11 hits
    /// count as bullets. Stopping the tween before the kill keeps it from moving the zombie back
    /// from its off-screen spot.
    /// </summary>
    private void OnTriggerEnter(Collider c) {
        if (TweenFadingOut != null) return;
        if (trainCollisionEnabled) {
            if (c.gameObject.layer == 9) {
                TrainBehavior trainBehavior = c.transform.root.gameObject.GetComponent < TrainBehavior > ();
                if (trainBehavior.state == TrainBehavior.TrainState.driving) {
                    ktween.Stop();
                    CollisionWithTrain(trainBehavior);
                    startWalk.ZombieDied();
                }
            }
            else if (c.gameObject.layer == 11) {
                    ktween.Stop ();
                    CollisionWithBullet();
                    startWalk.ZombieDied ();
            }
        }
    }

    public void SetAllowTrainCollision(bool enableTrainCollision) {
        trainCollisionEnabled = enableTrainCollision;
    }

    /// <summary>
    /// The argument is not read; both callers get the same celebration.
    /// </summary>
    public void StartWinAnimation(bool calledFromLoad = false) {
        StartAnimWin();
        state = ZombieState.won;
    }

    public void StopMovement() {
        ktween.Stop();
    }

    /// <summary>
    /// Fades the visible sprite to transparent over 0.5 seconds. Update and OnTriggerEnter return
    /// early while the fade runs, and FadeOutComplete then clears and resets the zombie.
    /// </summary>
    public void FadeOutAndClear() {
        TweenFadingOut = Go.to(GetCurrentAnimation(), 0.5f, new TweenConfig().colorProp("color", new Color(1,1,1,0)).onComplete(FadeOutComplete));
    }

    /// <summary>
    /// Clear runs before Init, so type is none and no sprite is shown, while Init restores every
    /// sprite's alpha for the next use.
    /// </summary>
    public void FadeOutComplete(AbstractTween at) {
        TweenFadingOut = null;
        Clear();
        Init(false);
    }
}
