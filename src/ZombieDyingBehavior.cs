/// <summary>
/// Plays a dead zombie's death effect: either a burning clip, or a blood-splat clip plus five
/// body-part sprites thrown outward and pulled down by gravity. Init must run first to create the
/// timer, cache clip ids and park the object. Activate copies the dying zombie's type and position,
/// picks sprites, speeds and spins, and starts a timer. Update then drives ProcessAnimations each
/// gameplay frame while active; it moves the parts, fires a one-time splat emitter once the remains
/// clip stops, and calls Deactivate when the timer ends, which resets everything for the next
/// Activate.
/// </summary>
public class ZombieDyingBehavior : Norvitia.NorvitiaMonoBehaviour
{
    public tk2dSprite spriteArm1;
    public tk2dSprite spriteArm2;
    public tk2dSprite spriteLeg1;
    public tk2dSprite spriteLeg2;
    public tk2dSprite spriteHead;

    public tk2dAnimatedSprite animRemains;
    public tk2dAnimatedSprite animBurningCurrent;

    public UnityEngine.Transform animRemainsTransform;
    public UnityEngine.Transform spriteArm1Transform;
    public UnityEngine.Transform spriteArm2Transform;
    public UnityEngine.Transform spriteLeg1Transform;
    public UnityEngine.Transform spriteLeg2Transform;
    public UnityEngine.Transform spriteHeadTransform;
    public UnityEngine.Transform animBurningTransform;

    /// <summary>
    /// Root transform of this object; Init and Deactivate park it at (-700, -800, -3) while idle.
    /// </summary>
    UnityEngine.Transform TheTransform;
    UnityEngine.Transform ZombieTransform;

    /// <summary>
    /// Remains clip that was last played, kept so pause and unpause can reach it; stays null until
    /// Activate plays a splat, which it skips when bloodType is 2.
    /// </summary>
    tk2dAnimatedSprite animRemainsCurrent;

    /// <summary>
    /// Clip ids looked up once by name in Init, so Activate can play clips by id.
    /// </summary>
    int animIdBloodSplat;
    int animIdBurnedNormal;
    int animIdBurnedFast;
    int animIdBurnedFatso;
    int animIdBurnedShield;
    int animIdBurnedSpawn;
    int animIdGreenBloodSplat;

    /// <summary>
    /// Per-part velocity in units per second; Activate rolls x and y, and ProcessAnimations adds
    /// gravity to y each frame.
    /// </summary>
    UnityEngine.Vector3 headSpeed = new UnityEngine.Vector3(0f, 0f, 0f);
    UnityEngine.Vector3 leg1Speed = new UnityEngine.Vector3(0f, 0f, 0f);
    UnityEngine.Vector3 leg2Speed = new UnityEngine.Vector3(0f, 0f, 0f);
    UnityEngine.Vector3 arm1Speed = new UnityEngine.Vector3(0f, 0f, 0f);
    UnityEngine.Vector3 arm2Speed = new UnityEngine.Vector3(0f, 0f, 0f);

    /// <summary>
    /// Degrees per Rotate call for four parts; leg2 has no spin value and is only moved, never
    /// rotated.
    /// </summary>
    float headRotationSpeed;
    float arm1RotationSpeed;
    float arm2RotationSpeed;
    float leg1RotationSpeed;

    /// <summary>
    /// Lifetime of one activation; created in Init, so Init must run before Activate or Update.
    /// </summary>
    Norvitia.kTimer timer;

    /// <summary>
    /// Makes the splat handoff in ProcessAnimations happen once per activation.
    /// </summary>
    bool hasCreatedSplat;

    ZombieBehavior.ZombieType type;
    /// <summary>
    /// Copy of the zombie's position taken in Activate, so the splat emitter is placed where the
    /// zombie died even though it fires frames later.
    /// </summary>
    UnityEngine.Vector3 zombiePosition;

    /// <summary>
    /// Added to each limb's y speed every second.
    /// </summary>
    public const float Gravity = -700f;

    /// <summary>
    /// Set to active by Activate and to idle by Deactivate; Update only moves parts while active.
    /// </summary>
    [System.NonSerialized]
    public ZombieDyingState state;

    /// <summary>
    /// Real time since startup at the last Activate, measured without time scale; Deactivate sets
    /// it back to 0.
    /// </summary>
    [System.NonSerialized]
    public float timeActive;

    public enum ZombieDyingState
    {
        idle,
        active,
    }

    /// <summary>
    /// Sprite ids shared by every instance and resolved lazily by GetTransforms; -1 means not yet
    /// looked up, so each name is searched once rather than on every death.
    /// </summary>
    public static int SPRITE_ID_NORMAL_ARM1 = -1;
    public static int SPRITE_ID_NORMAL_ARM2 = -1;
    public static int SPRITE_ID_NORMAL_LEG1 = -1;
    public static int SPRITE_ID_NORMAL_LEG2 = -1;
    public static int SPRITE_ID_NORMAL_HEAD = -1;

    public static int SPRITE_ID_FATSO_ARM1 = -1;
    public static int SPRITE_ID_FATSO_ARM2 = -1;
    public static int SPRITE_ID_FATSO_LEG1 = -1;
    public static int SPRITE_ID_FATSO_LEG2 = -1;
    public static int SPRITE_ID_FATSO_HEAD = -1;

    public static int SPRITE_ID_RUNNER_ARM1 = -1;
    public static int SPRITE_ID_RUNNER_ARM2 = -1;
    public static int SPRITE_ID_RUNNER_LEG1 = -1;
    public static int SPRITE_ID_RUNNER_LEG2 = -1;
    public static int SPRITE_ID_RUNNER_HEAD = -1;

    public static int SPRITE_ID_SHIELD_ARM1 = -1;
    public static int SPRITE_ID_SHIELD_ARM2 = -1;
    public static int SPRITE_ID_SHIELD_LEG1 = -1;
    public static int SPRITE_ID_SHIELD_LEG2 = -1;
    public static int SPRITE_ID_SHIELD_HEAD = -1;

    public static int SPRITE_ID_SPAWN_ARM1 = -1;
    public static int SPRITE_ID_SPAWN_ARM2 = -1;
    public static int SPRITE_ID_SPAWN_LEG1 = -1;
    public static int SPRITE_ID_SPAWN_LEG2 = -1;
    public static int SPRITE_ID_SPAWN_HEAD = -1;

    public void Init()
    {
        timer = new Norvitia.kTimer();
        // Starting with type none makes the GetTransforms call below pick the normal zombie
        // sprites.
        type = ZombieBehavior.ZombieType.none;

        animIdBurnedNormal = animBurningCurrent.GetClipIdByName("Burning Normal");
        animIdBurnedFast = animBurningCurrent.GetClipIdByName("Burning Fast");
        animIdBurnedFatso = animBurningCurrent.GetClipIdByName("Burning Fatso");
        animIdBurnedShield = animBurningCurrent.GetClipIdByName("Burning Shield");
        animIdBurnedSpawn = animBurningCurrent.GetClipIdByName("Burning Spawn");
        animIdBloodSplat = animRemains.GetClipIdByName("Splat");
        animIdGreenBloodSplat = animRemains.GetClipIdByName("Splat Green");

        GetTransforms();

        TheTransform = this.transform;
        // Idle parking position; Deactivate returns the object here as well.
        TheTransform.position = new UnityEngine.Vector3(-700f, -800f, -3f);
    }

    public override void OnGamePaused()
    {
        // disable animation in this class because on pause unpause animation freezes
        if (animRemainsCurrent != null)
        {
            animRemainsCurrent.Pause();
        }
    }

    /// <summary>
    /// Resumes only the remains clip; the burning clip is not paused or resumed by these handlers.
    /// </summary>
    public override void OnGameUnPaused()
    {
        if (animRemainsCurrent != null)
        {
            animRemainsCurrent.Resume();
        }
    }

    void SetSpriteId(tk2dSprite theSprite, int theId)
    {
        /*
         * using this because setting the sprites manually means there are no errors
         * when it has been destroyed
         */

        if (theSprite.spriteId != theId)
        {
            theSprite.spriteId = theId;
        }
    }

    void GetTransforms()
    {
        // Each case fills its type's five cached ids if still -1, then applies them. Ids are
        // looked up through spriteArm1 for every part, and paired parts reuse one id, so both arms
        // or both legs show the same sprite, except that shield arm1 and arm2 get separate
        // sprites.
        switch (type)
        {
            case ZombieBehavior.ZombieType.fatso:

                if (SPRITE_ID_FATSO_ARM1 == -1)
                {
                    SPRITE_ID_FATSO_ARM1 = spriteArm1.GetSpriteIdByName("Zombie_Fatso_Dead_Arm");
                }

                if (SPRITE_ID_FATSO_ARM2 == -1)
                {
                    SPRITE_ID_FATSO_ARM2 = SPRITE_ID_FATSO_ARM1;
                }

                if (SPRITE_ID_FATSO_LEG1 == -1)
                {
                    SPRITE_ID_FATSO_LEG1 = spriteArm1.GetSpriteIdByName("Zombie_Fatso_Dead_Leg");
                }

                if (SPRITE_ID_FATSO_LEG2 == -1)
                {
                    SPRITE_ID_FATSO_LEG2 = SPRITE_ID_FATSO_LEG1;
                }

                if (SPRITE_ID_FATSO_HEAD == -1)
                {
                    SPRITE_ID_FATSO_HEAD = spriteArm1.GetSpriteIdByName("Zombie_Fatso_Dead_Head");
                }

                SetSpriteId(spriteArm1, SPRITE_ID_FATSO_ARM1);
                SetSpriteId(spriteArm2, SPRITE_ID_FATSO_ARM2);
                SetSpriteId(spriteLeg1, SPRITE_ID_FATSO_LEG1);
                SetSpriteId(spriteLeg2, SPRITE_ID_FATSO_LEG2);
                SetSpriteId(spriteHead, SPRITE_ID_FATSO_HEAD);
                break;

            case ZombieBehavior.ZombieType.fast:

                if (SPRITE_ID_RUNNER_ARM1 == -1)
                {
                    SPRITE_ID_RUNNER_ARM1 = spriteArm1.GetSpriteIdByName("Zombie_Fast_Dead_Arm");
                }

                if (SPRITE_ID_RUNNER_ARM2 == -1)
                {
                    SPRITE_ID_RUNNER_ARM2 = SPRITE_ID_RUNNER_ARM1;
                }

                if (SPRITE_ID_RUNNER_LEG1 == -1)
                {
                    SPRITE_ID_RUNNER_LEG1 = spriteArm1.GetSpriteIdByName("Zombie_Fast_Dead_Leg");
                }

                if (SPRITE_ID_RUNNER_LEG2 == -1)
                {
                    SPRITE_ID_RUNNER_LEG2 = SPRITE_ID_RUNNER_LEG1;
                }

                if (SPRITE_ID_RUNNER_HEAD == -1)
                {
                    SPRITE_ID_RUNNER_HEAD = spriteArm1.GetSpriteIdByName("Zombie_Fast_Dead_Head");
                }

                SetSpriteId(spriteArm1, SPRITE_ID_RUNNER_ARM1);
                SetSpriteId(spriteArm2, SPRITE_ID_RUNNER_ARM2);
                SetSpriteId(spriteLeg1, SPRITE_ID_RUNNER_LEG1);
                SetSpriteId(spriteLeg2, SPRITE_ID_RUNNER_LEG2);
                SetSpriteId(spriteHead, SPRITE_ID_RUNNER_HEAD);
                break;

            case ZombieBehavior.ZombieType.shield:

                if (SPRITE_ID_SHIELD_ARM1 == -1)
                {
                    SPRITE_ID_SHIELD_ARM1 = spriteArm1.GetSpriteIdByName("Zombie_Shield_Dead_Shield");
                }

                if (SPRITE_ID_SHIELD_ARM2 == -1)
                {
                    SPRITE_ID_SHIELD_ARM2 = spriteArm1.GetSpriteIdByName("Zombie_Shield_Dead_Arm");
                }

                if (SPRITE_ID_SHIELD_LEG1 == -1)
                {
                    SPRITE_ID_SHIELD_LEG1 = spriteArm1.GetSpriteIdByName("Zombie_Shield_Dead_Leg");
                }

                if (SPRITE_ID_SHIELD_LEG2 == -1)
                {
                    SPRITE_ID_SHIELD_LEG2 = SPRITE_ID_SHIELD_LEG1;
                }

                if (SPRITE_ID_SHIELD_HEAD == -1)
                {
                    SPRITE_ID_SHIELD_HEAD = spriteArm1.GetSpriteIdByName("Zombie_Shield_Dead_Head");
                }

                SetSpriteId(spriteArm1, SPRITE_ID_SHIELD_ARM1);
                SetSpriteId(spriteArm2, SPRITE_ID_SHIELD_ARM2);
                SetSpriteId(spriteLeg1, SPRITE_ID_SHIELD_LEG1);
                SetSpriteId(spriteLeg2, SPRITE_ID_SHIELD_LEG2);
                SetSpriteId(spriteHead, SPRITE_ID_SHIELD_HEAD);
                break;

            case ZombieBehavior.ZombieType.spawn:

                if (SPRITE_ID_SPAWN_ARM1 == -1)
                {
                    SPRITE_ID_SPAWN_ARM1 = spriteArm1.GetSpriteIdByName("Zombie_Spawn_Dead_Arm");
                }

                if (SPRITE_ID_SPAWN_ARM2 == -1)
                {
                    SPRITE_ID_SPAWN_ARM2 = SPRITE_ID_SPAWN_ARM1;
                }

                if (SPRITE_ID_SPAWN_LEG1 == -1)
                {
                    SPRITE_ID_SPAWN_LEG1 = spriteArm1.GetSpriteIdByName("Zombie_Spawn_Dead_Leg");
                }

                if (SPRITE_ID_SPAWN_LEG2 == -1)
                {
                    SPRITE_ID_SPAWN_LEG2 = SPRITE_ID_SPAWN_LEG1;
                }

                if (SPRITE_ID_SPAWN_HEAD == -1)
                {
                    SPRITE_ID_SPAWN_HEAD = spriteArm1.GetSpriteIdByName("Zombie_Spawn_Dead_Head");
                }

                SetSpriteId(spriteArm1, SPRITE_ID_SPAWN_ARM1);
                SetSpriteId(spriteArm2, SPRITE_ID_SPAWN_ARM2);
                SetSpriteId(spriteLeg1, SPRITE_ID_SPAWN_LEG1);
                SetSpriteId(spriteLeg2, SPRITE_ID_SPAWN_LEG2);
                SetSpriteId(spriteHead, SPRITE_ID_SPAWN_HEAD);
                break;

            // none shares the normal sprites, so Init has a valid set before any zombie type is
            // known.
            case ZombieBehavior.ZombieType.none:
            case ZombieBehavior.ZombieType.normal:

                if (SPRITE_ID_NORMAL_ARM1 == -1)
                {
                    SPRITE_ID_NORMAL_ARM1 = spriteArm1.GetSpriteIdByName("Zombie1_Dead_Arm");
                }

                if (SPRITE_ID_NORMAL_ARM2 == -1)
                {
                    SPRITE_ID_NORMAL_ARM2 = SPRITE_ID_NORMAL_ARM1;
                }

                if (SPRITE_ID_NORMAL_LEG1 == -1)
                {
                    SPRITE_ID_NORMAL_LEG1 = spriteArm1.GetSpriteIdByName("Zombie1_Dead_Leg");
                }

                if (SPRITE_ID_NORMAL_LEG2 == -1)
                {
                    SPRITE_ID_NORMAL_LEG2 = SPRITE_ID_NORMAL_LEG1;
                }

                if (SPRITE_ID_NORMAL_HEAD == -1)
                {
                    SPRITE_ID_NORMAL_HEAD = spriteArm1.GetSpriteIdByName("Zombie1_Dead_Head");
                }

                SetSpriteId(spriteArm1, SPRITE_ID_NORMAL_ARM1);
                SetSpriteId(spriteArm2, SPRITE_ID_NORMAL_ARM2);
                SetSpriteId(spriteLeg1, SPRITE_ID_NORMAL_LEG1);
                SetSpriteId(spriteLeg2, SPRITE_ID_NORMAL_LEG2);
                SetSpriteId(spriteHead, SPRITE_ID_NORMAL_HEAD);
                break;
        }
    }

    /// <summary>
    /// Single access point for the remains clip, used by Activate and ProcessAnimations.
    /// </summary>
    tk2dAnimatedSprite GetCurrentRemains()
    {
        return animRemains;
    }

    public void Activate(ZombieBehavior zombie, bool killedByFire = false )
    {
        state = ZombieDyingState.active;
        type = zombie.type;
        zombiePosition = zombie.trans.position;
        // Cleared so the new activation gets its own splat handoff.
        hasCreatedSplat = false;

        // With blood splats off, the limb sprites keep whatever set they had and are neither
        // positioned here nor moved in ProcessAnimations.
        if (Norvitia.Globals.sp.options.showBloodSplats)
        {
            GetTransforms();
        }

        if (killedByFire)
        {
            // The burning clip sits at z 7 over the zombie's x and y; no limbs or remains are
            // thrown in this path, and type none matches no case, so nothing plays for it.
            animBurningTransform.position = new UnityEngine.Vector3(zombie.trans.position.x, zombie.trans.position.y, 7f);

            switch (zombie.type)
            {
                case ZombieBehavior.ZombieType.fast:
                    animBurningCurrent.Play(animIdBurnedFast);
                    break;

                case ZombieBehavior.ZombieType.normal:
                    animBurningCurrent.Play(animIdBurnedNormal);
                    break;

                case ZombieBehavior.ZombieType.fatso:
                    animBurningCurrent.Play(animIdBurnedFatso);
                    break;

                case ZombieBehavior.ZombieType.shield:
                    animBurningCurrent.Play(animIdBurnedShield);
                    break;

                case ZombieBehavior.ZombieType.spawn:
                    animBurningCurrent.Play(animIdBurnedSpawn);
                    break;
            }
        }
        else
        {
            // Moves the burning clip to (1000, 1000), keeping its z, away from the spot used by
            // this death.
            animBurningTransform.position = new UnityEngine.Vector3(1000f, 1000f, animBurningTransform.position.z);
            animRemainsTransform.position = new UnityEngine.Vector3(zombie.trans.position.x, zombie.trans.position.y, -3f);

            if (Norvitia.Globals.sp.options.showBloodSplats)
            {
                spriteArm1Transform.position = new UnityEngine.Vector3(zombie.trans.position.x, zombie.trans.position.y, -3f);
                spriteArm2Transform.position = new UnityEngine.Vector3(zombie.trans.position.x, zombie.trans.position.y, -3f);
                spriteLeg1Transform.position = new UnityEngine.Vector3(zombie.trans.position.x, zombie.trans.position.y, -3f);
                spriteLeg2Transform.position = new UnityEngine.Vector3(zombie.trans.position.x, zombie.trans.position.y, -3f);
                spriteHeadTransform.position = new UnityEngine.Vector3(zombie.trans.position.x, zombie.trans.position.y, -3f);
            }

            // bloodType 2 plays no remains clip, 1 plays the green splat and any other value the
            // red one.
            if (Norvitia.Globals.sp.options.bloodType != 2)
            {
                animRemainsCurrent = GetCurrentRemains();
                animRemainsCurrent.Play(Norvitia.Globals.sp.options.bloodType == 1 ? animIdGreenBloodSplat : animIdBloodSplat);
            }

            // Each part gets its own random launch: x in the -400 to 400 range, so left or right,
            // and y in the 200 to 500 range, so always upward at first.
            int minSpeedX = -400;
            int maxSpeedX = 400;
            int minSpeedY = 200;
            int maxSpeedY = 500;

            headSpeed.x = Norvitia.kTools.sp.Random(minSpeedX, maxSpeedX);
            headSpeed.y = Norvitia.kTools.sp.Random(minSpeedY, maxSpeedY);

            leg1Speed.x = Norvitia.kTools.sp.Random(minSpeedX, maxSpeedX);
            leg1Speed.y = Norvitia.kTools.sp.Random(minSpeedY, maxSpeedY);

            leg2Speed.x = Norvitia.kTools.sp.Random(minSpeedX, maxSpeedX);
            leg2Speed.y = Norvitia.kTools.sp.Random(minSpeedY, maxSpeedY);

            arm1Speed.x = Norvitia.kTools.sp.Random(minSpeedX, maxSpeedX);
            arm1Speed.y = Norvitia.kTools.sp.Random(minSpeedY, maxSpeedY);

            arm2Speed.x = Norvitia.kTools.sp.Random(minSpeedX, maxSpeedX);
            arm2Speed.y = Norvitia.kTools.sp.Random(minSpeedY, maxSpeedY);

            // Spawn parts all spin the same way at a magnitude in the 10 to 16 range; other types
            // roll independent spins in the -5 to 5 range.
            if (zombie.type == ZombieBehavior.ZombieType.spawn)
            {
                if (Norvitia.kTools.sp.Random(1, 2) == 1)
                {
                    headRotationSpeed = Norvitia.kTools.sp.Random(-16, -10);
                    arm1RotationSpeed = Norvitia.kTools.sp.Random(-16, -10);
                    arm2RotationSpeed = Norvitia.kTools.sp.Random(-16, -10);
                    leg1RotationSpeed = Norvitia.kTools.sp.Random(-16, -10);
                }
                else
                {
                    headRotationSpeed = Norvitia.kTools.sp.Random(10, 16);
                    arm1RotationSpeed = Norvitia.kTools.sp.Random(10, 16);
                    arm2RotationSpeed = Norvitia.kTools.sp.Random(10, 16);
                    leg1RotationSpeed = Norvitia.kTools.sp.Random(10, 16);
                }
            }
            else
            {
                headRotationSpeed = Norvitia.kTools.sp.Random(-5, 5);
                arm1RotationSpeed = Norvitia.kTools.sp.Random(-5, 5);
                arm2RotationSpeed = Norvitia.kTools.sp.Random(-5, 5);
                leg1RotationSpeed = Norvitia.kTools.sp.Random(-5, 5);
            }

            // A roll of 1 or -1 becomes 0, so that part does not spin; the doubling below then
            // turns, for example, 3 into 6 and -5 into -10 degrees per Rotate call.
            if (headRotationSpeed == 1 || headRotationSpeed == -1)
            {
                headRotationSpeed = 0;
            }

            if (arm1RotationSpeed == 1 || arm1RotationSpeed == -1)
            {
                arm1RotationSpeed = 0;
            }

            if (arm2RotationSpeed == 1 || arm2RotationSpeed == -1)
            {
                arm2RotationSpeed = 0;
            }

            if (leg1RotationSpeed == 1 || leg1RotationSpeed == -1)
            {
                leg1RotationSpeed = 0;
            }

            headRotationSpeed *= 2;
            arm1RotationSpeed *= 2;
            arm2RotationSpeed *= 2;
            leg1RotationSpeed *= 2;
        }

        // Effect length is 2 seconds divided by slowMotion, for example 4 seconds when slowMotion
        // is 0.5; ProcessAnimations reads this length to decide whether to slow the parts.
        timer.Start(2f * (1f / ZombieBehavior.slowMotion));
        timeActive = UnityEngine.Time.realtimeSinceStartup;
    }

    void Update()
    {
        // Outside gameplay or while paused, neither the effect nor its timer advances, so a paused
        // death resumes with the time it had left.
        if (Norvitia.Globals.sp.adminBehavior.gameState != AdminBehavior.GameState.Gameplay)
        {
            return;
        }

        if (Norvitia.Globals.sp.gamePaused)
        {
            return;
        }

        switch (state)
        {
            case ZombieDyingState.active:
                ProcessAnimations();
                break;
        }

        timer.Update();
    }

    void ProcessAnimations()
    {
        // End of lifetime resets the effect before any further motion this frame.
        if (timer.done)
        {
            Deactivate();
            return;
        }

        // Once the remains clip is no longer playing, it is stopped and moved 500 beyond
        // ScreenEdgeX, and the blood splat emitter gets one chance to fire at the saved position.
        if (!GetCurrentRemains().Playing && !hasCreatedSplat)
        {
            GetCurrentRemains().Stop();

            animRemainsTransform.position = new UnityEngine.Vector3(Norvitia.NorvitiaPlatform.ScreenEdgeX + 500, UnityEngine.Screen.height, 0f);
          
            // numBloodSplats at 0 suppresses the emitter, and so does a burning clip that is still
            // playing.
            if (Norvitia.Globals.sp.numBloodSplats > 0)
            {
                if (!animBurningCurrent.Playing)
                {
                    // dont spawn blood splat emitter if killed by fire
                    Norvitia.Globals.sp.zombieEmitterBehavior.ActivateBloodSplat(zombiePosition);
                }
            }

            hasCreatedSplat = true;
        }

        // Parts move by frame time; when the timer is longer than 2 seconds, which happens when
        // slowMotion is below 1, the step is scaled by slowMotion, so with slowMotion 0.5 and 1/60
        // s frames each step covers 1/120 s.
        float scaledDelta = UnityEngine.Time.deltaTime;

        if (timer.GetLength() > 2f)
        {
            scaledDelta *= ZombieBehavior.slowMotion;
        }

        if (Norvitia.Globals.sp.options.showBloodSplats)
        {
            // Gravity is applied after each position step, so a part's y speed drops by 700 per
            // second of scaled time; a part launched at y 500 stops rising after about 0.71 s.
            float gravity = ZombieDyingBehavior.Gravity * scaledDelta;

            spriteHeadTransform.position += headSpeed * scaledDelta;
            headSpeed.y += gravity;

            spriteLeg1Transform.position += leg1Speed * scaledDelta;
            leg1Speed.y += gravity;

            spriteLeg2Transform.position += leg2Speed * scaledDelta;
            leg2Speed.y += gravity;

            spriteArm1Transform.position += arm1Speed * scaledDelta;
            arm1Speed.y += gravity;

            spriteArm2Transform.position += arm2Speed * scaledDelta;
            arm2Speed.y += gravity;

            // Rotation alternates by frame: leg1 and arm1 turn on even frames, head and arm2 on
            // odd ones. Rotate steps are per call and not scaled by time, so spin speed follows
            // frame rate.
            if (UnityEngine.Time.frameCount % 2 == 0)
            {
                if (leg1RotationSpeed != 0)
                {
                    spriteLeg1Transform.Rotate(0, 0, leg1RotationSpeed);
                }

                if (arm1RotationSpeed != 0)
                {
                    spriteArm1Transform.Rotate(0, 0, arm1RotationSpeed);
                }
            }
            else
            {
                if (headRotationSpeed != 0)
                {
                    spriteHeadTransform.Rotate(0, 0, headRotationSpeed);
                }

                if (arm2RotationSpeed != 0)
                {
                    spriteArm2Transform.Rotate(0, 0, arm2RotationSpeed);
                }
            }
        }
    }

    /// <summary>
    /// Resets the effect so Activate can use it again; isLevelCleanup additionally places the
    /// burning clip at (0, 0, 7).
    /// </summary>
    public void Deactivate(bool isLevelCleanup = false)
    {
        // This zero position is overwritten by the parking position near the end of the method.
        TheTransform.position = UnityEngine.Vector3.zero;

        state = ZombieDyingState.idle;

        // While the burning clip still plays, only it is stopped and moved; limb positions,
        // rotations and speeds are reset only when it is not playing.
        if (!animBurningCurrent.Playing)
        {
            spriteHeadTransform.position = UnityEngine.Vector3.zero;
            spriteLeg1Transform.position = UnityEngine.Vector3.zero;
            spriteLeg2Transform.position = UnityEngine.Vector3.zero;
            spriteArm1Transform.position = UnityEngine.Vector3.zero;
            spriteArm2Transform.position = UnityEngine.Vector3.zero;
            animRemainsTransform.position = UnityEngine.Vector3.zero;

            spriteHeadTransform.rotation = UnityEngine.Quaternion.identity;
            spriteLeg1Transform.rotation = UnityEngine.Quaternion.identity;
            spriteLeg2Transform.rotation = UnityEngine.Quaternion.identity;
            spriteArm1Transform.rotation = UnityEngine.Quaternion.identity;
            spriteArm2Transform.rotation = UnityEngine.Quaternion.identity;

            headSpeed.x = 0f;
            headSpeed.y = 0f;
            headSpeed.z = 0f;
            leg1Speed.x = 0f;
            leg1Speed.y = 0f;
            leg1Speed.z = 0f;
            leg2Speed.x = 0f;
            leg2Speed.y = 0f;
            leg2Speed.z = 0f;
            arm1Speed.x = 0f;
            arm1Speed.y = 0f;
            arm1Speed.z = 0f;
            arm2Speed.x = 0f;
            arm2Speed.y = 0f;
            arm2Speed.z = 0f;
        }
        else
        {
            animBurningCurrent.Stop();
            animBurningTransform.position = UnityEngine.Vector3.zero;
        }

        // Level cleanup places the burning clip at (0, 0, 7) whichever branch ran above.
        if (isLevelCleanup)
        {
            animBurningTransform.position = new UnityEngine.Vector3(0f, 0f, 7f);
        }

        // Parks the root at the same idle position set by Init.
        TheTransform.position = new UnityEngine.Vector3(-700f, -800f, -3f);

        timeActive = 0f;

        // Timer and saved position are cleared before the next Activate.
        timer.Stop();
        zombiePosition = UnityEngine.Vector3.zero;
    }
}
