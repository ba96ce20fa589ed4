using System;
using UnityEngine;
using Norvitia;

/// <summary>
/// Controls one rail: its signal light, the queued train request, and the row of fire segments the
/// train leaves behind.
/// </summary>
public class RailBehavior : MonoBehaviour
{
    //CACHED TRANSFORMS
    [NonSerialized]
    public Transform trans;
    [NonSerialized]
    public Collider railCollider;

    public tk2dSprite SpriteRail;
    public tk2dSprite SpriteRailB;
    private tk2dSprite spriteSignal;

    private int spriteIdSignalOn, spriteIdSignalOff;

    [NonSerialized]
    public GameObject train;
    [NonSerialized]
    public TrainBehavior trainBehavior;

    [NonSerialized]
    public bool signalIsGreen = true;

    private kTimer timerSignalDelay;

	//Static so each rail behavior can set/unset setting for others being used
    public static float redLightCounter = 0;
    private const float MaxRedLightCounter = 28.0f;
    private const float firePositionZ = -7f;

    private int animIdBurnHorizontal, animIdBurnVertical, animIdBurnOutHorizontal, animIdBurnOutVertical;

    private Transform fireTransform;
    private tk2dAnimatedSprite[] animSpriteFires;
    private Collider[] colliderFires;
    private kTimer[] fireTimers;

    private bool isFireOn;
    private bool deInitFlames;
    private bool queueTrainRide; //This is for when the player tries to order a train, but there is a train is in transit in the opposite direction

    public bool isHorizontal;

    void Awake()
    {
        trans = transform;
        railCollider = GetComponent<Collider>();
        timerSignalDelay = new kTimer();

        //Find specifics
        fireTransform = trans.FindChild("Fire");
        int totalFires = fireTransform.childCount;

        //Set up the fires
        animSpriteFires = new tk2dAnimatedSprite[totalFires];
        fireTimers = new kTimer[totalFires];
        colliderFires = new Collider[totalFires];

        //Setup fire objects
        for (int i = 0; i < totalFires; i++)
        {
            // Children must be named "Track Fire 1" upward with no gaps, or FindChild returns null
            // and this throws.
            animSpriteFires[i] = fireTransform.FindChild("Track Fire " + (i + 1)).transform.GetComponent<tk2dAnimatedSprite>();
            fireTimers[i] = new kTimer();
            colliderFires[i] = animSpriteFires[i].transform.FindChild("Fire Collider").gameObject.GetComponent<Collider>();
            colliderFires[i].enabled = false;
            // Fires start at zero scale so they are hidden until StartFire makes one visible.
            animSpriteFires[i].transform.localScale =  Globals.ZeroVector3;
            
        }

        //Set it off screen at first but not too far since the collider is also moved
        fireTransform.localPosition = new Vector3(-1000, -1000, firePositionZ);
        isFireOn = false;
        deInitFlames = false;

        //Get animation ids
        animIdBurnHorizontal = animSpriteFires[0].GetClipIdByName("Burn Horizontal");
        animIdBurnVertical = animSpriteFires[0].GetClipIdByName("Burn Vertical");
        animIdBurnOutHorizontal = animSpriteFires[0].GetClipIdByName("Burn Out Horizontal");
        animIdBurnOutVertical = animSpriteFires[0].GetClipIdByName("Burn Out Vertical");
    }

    //Gets called before object is destroyed, good for cleaning stuff up
    public void Clear()
    {
        queueTrainRide = false;
    }

    public void FadeOutAndClear()
    {
        //Fade out the rail
        Go.to(SpriteRail, .5f, new TweenConfig().
            colorProp("color", new Color(1, 1, 1, 0), false).
              onComplete(FadeOutComplete)
        );

        //Fade out the second rail sprite
        if (SpriteRailB != null )
        {
            // Each tween calls FadeOutComplete, so Destroy may be requested more than once; the
            // first call removes the object.
            Go.to(SpriteRailB, .5f, new TweenConfig().
              colorProp("color", new Color(1, 1, 1, 0), false).
                onComplete(FadeOutComplete)
            );
        }

        //Fade out the signal
        Go.to(spriteSignal, .5f, new TweenConfig().
            colorProp("color", new Color(1, 1, 1, 0), false).
              onComplete(FadeOutComplete)
        );
    }

    public void FadeOutComplete(AbstractTween at)
    {
        Destroy(transform.gameObject);
    }

    public void InitFireTrain()
    {
        fireTransform.localPosition = new Vector3(0, 20, firePositionZ);
        deInitFlames = false;
    }

    /// <summary>
    /// Flames still burning are left in place, and Update parks them once every timer has finished.
    /// </summary>
    public void DeInitFireTrain()
    {
        //Have to wait for current flame to burn out before deinitting flames otherwise
        //It looks like the fire goes out after a little bit
        if (isFireOn)
        {
            deInitFlames = true;
            return;
        }
        TurnOffFlames();
    }

    private void TurnOffFlames()
    {
        fireTransform.localPosition = new Vector3(-1000, -1000, firePositionZ);
    }

    //Called when a actual burning flame is to be spawned, without game science involved
    public void StartFire()
    {
        isFireOn = true;

        //Check if we are on the first rail or second rail
        if (trainBehavior.type == TrainBehavior.TrainType.horizontal)
        {
            if (trainBehavior.trans.position.x >= -1045)
            {
                //Calc position
                //x is between -1045 and -155
                float positionInterval = 890;
                //Normalize position and make positive numbers by adding
                float firePosition = (trainBehavior.trans.position.x+1045.0f) / positionInterval;
                //Spread values from 0 to size of fire array
                firePosition *= animSpriteFires.Length;


                // Positions past -155 give an index at or beyond the array length and are skipped,
                // so no fire is set there.
                if ((int)firePosition >= 0 && (int)firePosition < animSpriteFires.Length)
                {
                    //Make fire visible
                    animSpriteFires[(int)firePosition].transform.localScale = Vector3.one;

                    //Play animation
                    animSpriteFires[(int)firePosition].Play(animIdBurnHorizontal);

                    //Start timer
                    fireTimers[(int)firePosition].Start(BonusItemBehavior.FireTime);

                    //Setup fire
                    colliderFires[(int)firePosition].enabled = true;

                    // The segment behind the train is lit as well so the wide train leaves no gap.
                    if ((int)firePosition > 0)
                    {
                        //Make fire visible
                        animSpriteFires[((int)firePosition) - 1].transform.localScale = Vector3.one;

                        //Play animation
                        animSpriteFires[((int)firePosition) - 1].Play(animIdBurnHorizontal);

                        //Start timer
                        fireTimers[((int)firePosition) - 1].Start(BonusItemBehavior.FireTime);

                        //Setup fire
                        colliderFires[((int)firePosition) - 1].enabled = true;
                    }
                }
            }
        }
        else
        {
            //Match position of train against rail inverse
            //Max will be 0 and we want to add that amount to go to the bottom part of the rail
            //Min will be -535 and we want to get the positive size between 0 and the min number. so 0 - -535
            if (trainBehavior.trans.position.y <= 90)
            {
                //Calc position
                //y is between 90 and -445 (min)
                float positionInterval = -535;
                //Normalize position
                //Want bypass length of rail (90), so adding -90 to compare it correctly to our min position
                float firePosition = Mathf.Abs(trainBehavior.trans.position.y - 90f) / Mathf.Abs(positionInterval);
                //Spread values from 0 to size of fire array
                firePosition *= animSpriteFires.Length;


                //Check bounds of array
                if ((int)firePosition >= 0 && (int)firePosition < animSpriteFires.Length)
                {
                    //Make fire visible
                    animSpriteFires[(int)firePosition].transform.localScale = Vector3.one;

                    //Play animation
                    animSpriteFires[(int)firePosition].Play(animIdBurnVertical);

                    //Start timer
                    fireTimers[(int)firePosition].Start(BonusItemBehavior.FireTime);

                    //Setup fire
                    colliderFires[(int)firePosition].enabled = true;

                    //Play the previous fire at the same time because the train is so wide, it looks like there is a gap
                    //in the fire it sets down. This fixes that problem
                    if ((int)firePosition > 0)
                    {
                        //Make fire visible
                        animSpriteFires[((int)firePosition) - 1].transform.localScale = Vector3.one;

                        //Play animation
                        animSpriteFires[((int)firePosition) - 1].Play(animIdBurnVertical);

                        //Start timer
                        fireTimers[((int)firePosition) - 1].Start(BonusItemBehavior.FireTime);

                        //Setup fire
                        colliderFires[((int)firePosition) - 1].enabled = true;
                    }
                }
            }
        }
    }
			
    public static float redLightDownwardCounterModifier = 2.0f;
	
    void Update()
    {
        //Update warning signal. If it's red (not green), count up the "time" we are on red
        //This counter is used when checking later if the train had stayed on red too long, then delay turning it green
        if (!signalIsGreen)
        {
            // Past 60 kills the red counter grows at 80% of real time, so signals are delayed less
            // often in busy play.
            if (Globals.sp.savegame.currentGameStats.numZombiesKilled > 60)
            {
                redLightCounter += Time.deltaTime*0.8f;
            }
            else
            {
                redLightCounter += Time.deltaTime;
            }

            // The counter is capped at 28, just above the 25 threshold, so recovery after heavy
            // use stays bounded.
            if (redLightCounter > MaxRedLightCounter)
            {
                redLightCounter = MaxRedLightCounter;
            }
        }
        //If the light is green, slowly decrease warning light bar amount
        else
        {
            // On green the counter drains at the modifier rate, 2 by default, so it falls faster
            // than it rises.
            redLightCounter -= Time.deltaTime*redLightDownwardCounterModifier;
            if (redLightCounter < 0)
            {
                redLightCounter = 0;
            }
        }

        timerSignalDelay.Update();
        // The delay only ends while the timer is running, so a stopped timer never turns the
        // signal green again.
        if(timerSignalDelay.IsRunning() && timerSignalDelay.done)
        {
            signalIsGreen = true;
            timerSignalDelay.Stop();
            spriteSignal.spriteId = spriteIdSignalOn;
            if (queueTrainRide)
            {
                queueTrainRide = false;
                MouseClickedRail(trans.position);
            }
        }

        //The more zombies killed, the faster the warning light bar goes down
        if (Globals.sp.savegame.currentGameStats.numZombiesKilled > 600)
        {
            // These tiers only raise the rate; it stays at its last value until SetupRail resets
            // it to 2.
            redLightDownwardCounterModifier = 2.7f;
        }else if (Globals.sp.savegame.currentGameStats.numZombiesKilled > 400)
        {
            redLightDownwardCounterModifier = 2.5f;
        }
        else if (Globals.sp.savegame.currentGameStats.numZombiesKilled > 300)
        {
            redLightDownwardCounterModifier = 2.3f;
        }

        //Burning fire effect at rail
        if (isFireOn)
        {
            //Update fire timers and visibility; isFireOn is set again by each fire still burning
            isFireOn = false;
            for (int i = 0; i < fireTimers.Length; i++)
            {
                fireTimers[i].Update();

                //Check if the fire is on and it's timer has finished, so we can stop it's effect
                if (fireTimers[i].IsRunning())
                {
                    if (fireTimers[i].done)
                    {
                        fireTimers[i].Stop();

                        //Get the correct animation
                        if (trainBehavior.type == TrainBehavior.TrainType.horizontal)
                        {
                            //Play the correct burning animation
                            animSpriteFires[i].Play(animIdBurnOutHorizontal);
                        }
                        else
                        {
                            //Play the correct burning animation
                            animSpriteFires[i].Play(animIdBurnOutVertical);
                        }
                        colliderFires[i].enabled = false;
                    }
                    else
                    {
                        isFireOn = true;
                    }
                }
            }

            //If all the fires are out, and we are to kill the whole set, do it
            if (false == isFireOn)
            {
                // Parking the flames waits until no timer is left running, so a burning fire is
                // never cut off early.
                if (deInitFlames)
                {
                    TurnOffFlames();
                    deInitFlames = false;
                }
            }
        }
    }

    public void SetupRail()
    {
        //Rail Up not need to move, automatically in the correct spot
        
        if (name.Contains("Left"))
        {
            isHorizontal = true;
            // Horizontal rails sit at z 9 and vertical at 10, which sets their draw depth relative
            // to each other.
            trans.position = new Vector3(trans.position.x, trans.position.y, 9);
        }
        else
        {
            isHorizontal = false;
            trans.position = new Vector3(trans.position.x, trans.position.y, 10);
        }

        spriteSignal = trans.FindChild("Signal").gameObject.GetComponent<tk2dSprite>();
        spriteIdSignalOn = spriteSignal.GetSpriteIdByName("Signal_On");
        spriteIdSignalOff = spriteSignal.GetSpriteIdByName("Signal_Off");

        //Make sure all components are visible since I may have toggled their colors in the editor for usability
        //when setting up all the rails that come at timed intervals, can really screw you up otherwise
        SpriteRail.color = Color.white;
        spriteSignal.color = Color.white;

        //The signal symbol doesn't look right being in the corner, so we will place it up closer to the edge
        if (name.Contains("Left"))
        {
            // The signal is pushed so its right edge touches the screen edge, using half its
            // bounds width.
            spriteSignal.transform.position = new Vector3(NorvitiaPlatform.ScreenEdgeX - spriteSignal.GetBounds().extents.x, spriteSignal.transform.position.y, spriteSignal.transform.position.z);
        }

        //Set up respectrively based on which rail this is

        switch (name)
        {
            case "Rail Left (1)":
                train = GameObject.Find("Train Left (1)");
                break;
            case "Rail Left (2)":
                train = GameObject.Find("Train Left (2)");
                break;
            case "Rail Left (3)":
                train = GameObject.Find("Train Left (3)");
                break;


                // Vertical rails
            case "Rail Up (1)":
                train = GameObject.Find("Train Up (1)");
                break;
            case "Rail Up (2)":
                train = GameObject.Find("Train Up (2)");
                break;
            default:
                kTools.sp.Assert("RailBehavior.Start(): Invalid rails name. Use correct name or update switch(name) in Start()");
                break;
        }

        //Make sure the train was verified
        if (train == null)
        {
            kTools.sp.Assert("RailBehavior.Start(): Train was not set for '" + name + "'. Update code in Start(), or add correct train to scene.");
        }

        trainBehavior = train.GetComponent<TrainBehavior>();

        //Start by setting correct signal
        FsmCallTurnOnSignal();

        // This resets the static rate shared by all rails, so setting up any rail lowers it for
        // every other rail.
        redLightDownwardCounterModifier = 2f;

    }

	
    private void FsmCallTurnOffSignal()
    {
        spriteSignal.spriteId = spriteIdSignalOff;
		
        signalIsGreen = false;
    }

    private void FsmCallTurnOnSignal()
    {
        // Modes without signal delay clear the shared counter, so the delay branch below never
        // fires.
        if (Globals.sp.currentGameMode.allowSignalDelay == false)
        {
            //reset the counter
            redLightCounter = 0;
        }


        float TimeDelayBeforeSignalIsOn = 25f;




        // Past 25 seconds of shared red time the signal stays red for 0.35 more seconds and the
        // counter drops to 60%, e.g. 28 becomes 16.8.
        if (redLightCounter > TimeDelayBeforeSignalIsOn)
        {
            //Delay taking the train off the rail
            timerSignalDelay.Start(.35f);
            redLightCounter *= .6f;
        }
        else
        {
            //The train can now get off the rail
            signalIsGreen = true;
            spriteSignal.spriteId = spriteIdSignalOn;

            //Private var, used when a user makes a request but another train is on it's way at the same time
            if (queueTrainRide)
            {
                queueTrainRide = false;
                // A queued request is replayed when the signal turns green, here or later through
                // the delay timer in Update.
                MouseClickedRail(trans.position);
            }
        }
    }

    public void MouseClickedRail(Vector2 fingerPos)
    {
        if (Globals.sp.currentGameMode.allowClickOnTracks == false)
        {
            return;
        }

        //Tutorial stuff
        if (!Globals.sp.options.shownTutorialRails)
        {
            Globals.sp.tutorialBehaviour.ClickedRailroad(); //show descriptive text for gui window
        }

        // Determine if train can be moved right away
        if (signalIsGreen)
        {
            trainBehavior.NotifyStartTrain();

            FsmCallTurnOffSignal();
        }
        // If there is a train that is just pulling in, queue the request
        else if (trainBehavior.ktween.GetPercent() > 85)
        {
            //Private var, used when a user makes a request but another train is on it's way at the same time
            queueTrainRide = true;
        }
        // If there is a train that is on it's way, and the player wants another, then no power for you. Keep Clicking
        else if (trainBehavior.ktween.GetPercent() > 25)
        {
            //Do nothing
        }
    }

    //Called from fsm when a train completed it's fire animation
    public void NotifyTrainIsReady()
    {
        FsmCallTurnOnSignal();
    }

    public void NotifyTrainReset()
    {

    }
}
