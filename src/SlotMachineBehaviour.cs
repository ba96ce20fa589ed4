/*
 * Runs a three-reel slot machine panel that pays out coins or equipment. Each reel is three
 * stacked strips (bottom, center, top) that Show sets to random offsets and keeps scrolling down
 * one cell at a time. StartSpin tweens a reel one cell, and the center tween's callback runs
 * ThreadSpinFinishedCenter, which wraps the strips and starts the next cell. ButtonSpin fixes the
 * outcome up front by choosing the code each reel must halt on, and the reels then halt left to
 * right as their targets reach the centre line. Update waits until all three have halted, pays out
 * or reports a loss, logs the result and clears the shared round state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Norvitia;

public class SlotMachineBehaviour : MonoBehaviour
{
    /// <summary>
    /// Height of one item cell in local units; every reel step moves exactly one cell.
    /// </summary>
    public const int CELL_HEIGHT = 140;

    public Transform TransformSlotItems1Bottom;
    public Transform TransformSlotItems1Top;
    public Transform TransformSlotItems1Center;
    public Transform TransformSlotItems2Bottom;
    public Transform TransformSlotItems2Top;
    public Transform TransformSlotItems2Center;
    public Transform TransformSlotItems3Bottom;
    public Transform TransformSlotItems3Top;
    public Transform TransformSlotItems3Center;
    public UILabel LabelResult;
    public GameObject GoButtonSpin;

    /// <summary>
    /// Height of a full strip: reel 1's center child count times CELL_HEIGHT, so 10 items give
    /// 1400.
    /// </summary>
    public int totalSlotItemsHeight;

    /// <summary>
    /// A reel halts on an item whose name ends in the code chosen from this list.
    /// </summary>
    private string[] PRIZES = new string[]
    {
        "SA",   // spin again
        "C1",   // 250
        "ZB",   // blocker
        "MR",   // mini robot
        "CA",   // ca side gun
        "C2",   // 500
        "FT",   // 5 pix fire
        "W2",   // double firemine
        "SP",   // shield pack
        "C3",   // 1000
    };

    /// <summary>
    /// isActive gates the spin loop and the back button; isStopping marks that a result has been
    /// chosen; slotStoppedN records which reels have halted; stopOnSlotN holds each reel's target
    /// code and is empty while none is chosen.
    /// </summary>
    private bool isActive;
    private bool isStopping;
    private bool slotStopped1;
    private bool slotStopped2;
    private bool slotStopped3;
    private string stopOnSlot1 = string.Empty;
    private string stopOnSlot2 = string.Empty;
    private string stopOnSlot3 = string.Empty;

    private void Awake()
    {
        totalSlotItemsHeight = TransformSlotItems1Center.childCount * CELL_HEIGHT;
    }

    public void Show()
    {
        // Set before the early return, so a repeated Show while the panel is active re-enables the
        // loop but does not reset or restart the reels.
        isActive = true;

        if (Globals.sp.menuAdminBehavior.TransformPanelSlotMachine.gameObject.activeInHierarchy)
            return;

        // Starts the panel at the hidden position, keeping its z, before activating it, so it
        // slides in over one second.
        Globals.sp.menuAdminBehavior.TransformPanelSlotMachine.localPosition = kTools.sp.GetVector3WithCustomZ(Globals.sp.menuAdminBehavior.positionHidden, Globals.sp.menuAdminBehavior.TransformPanelSlotMachine.localPosition.z);
        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelSlotMachine.gameObject, true);
        Globals.sp.menuAdminBehavior.ShowPanel(Globals.sp.menuAdminBehavior.TransformPanelSlotMachine, Globals.sp.menuAdminBehavior.positionShown, 0f, 1f, EaseType.QuadOut);


        Globals.sp.audioManager.PlayWindowIn();


        // Clears any outcome left from the previous session before the reels restart.
        slotStopped1 = false;
        slotStopped2 = false;
        slotStopped3 = false;
        isStopping = false;
        stopOnSlot1 = string.Empty;
        stopOnSlot2 = string.Empty;
        stopOnSlot3 = string.Empty;

        SetToRandomSlotPositions();

        NGUITools.SetActive(GoButtonSpin, true);

        LabelResult.text = string.Empty;

        // The reels spin continuously from here, and none halts until ButtonSpin picks targets.
        StartSpinAll();
    }

    public void Hide()
    {
        // Clearing isActive ends the spin loop: each reel's next tween callback returns without
        // scheduling another step.
        isActive = false;
        Globals.sp.menuAdminBehavior.ClosePanel(Globals.sp.menuAdminBehavior.TransformPanelSlotMachine, Globals.sp.menuAdminBehavior.positionHidden, 0f, 0.5f, EaseType.QuadIn);
        Globals.sp.audioManager.PlayWindowIn();
        Globals.sp.playScreenBehavior.Show(Globals.sp.gameMode, true);
    }

    public void OnHideFinished()
    {
        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelSlotMachine.gameObject, false );
    }

    public void OnShowFinished()
    {
        // Unless the play screen flagged that it should stay visible, its panel is deactivated;
        // the flag is cleared after one use.
        if (!Globals.sp.playScreenBehavior.shouldShow)
            NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, false);
        else
            Globals.sp.playScreenBehavior.shouldShow = false;
    }

    public void ButtonBack()
    {
        // Ignored while inactive, so the delayed ButtonBack from Update does nothing if the panel
        // was already closed.
        if (!isActive)
            return;

        Hide();
    }

    void ButtonSpin()
    {
        // One outcome per round; further presses are ignored until Update or NewSpin clears
        // isStopping.
        if (isStopping)
            return;

        LabelResult.text = string.Empty;

        isStopping = true;

        Globals.sp.audioManager.PlaySlotSpin();

        float gamesPlayed = Globals.sp.savegame.allGameStats.numArcadeGamesPlayed;

        // Average kills per arcade game, with zero games treated as one so the division is
        // defined.
        float killsAvg = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInTotal / ( gamesPlayed == 0 ? 1 : gamesPlayed );

        float odds = 0.5f;

        string prize = string.Empty;

        // Win chance is certain with at most one arcade game played, then 40%, 30%, 25%, 20% or
        // 10% as the average passes 100, 200, 300 and 400 kills; a 250 average gives 25%, and more
        // than 30 games forces 10%.
        if ( Globals.sp.savegame.allGameStats.numArcadeGamesPlayed <= 1 )
        {
            odds = 1f;
        }
        else if ( killsAvg < 100 ) 
        {
            odds = 0.4f;
        }
        else if (killsAvg < 200)
        {
            odds = 0.3f;
        }
        else if (killsAvg < 300)
        {
            odds = 0.25f;
        }
        else if (killsAvg < 400)
        {
            odds = 0.2f;
        }
        else
        {
            odds = 0.1f;
        }

        if ( Globals.sp.savegame.allGameStats.numArcadeGamesPlayed > 30 )
        {
            odds = 0.1f;
        }
        
        // The float overload of Random.Range includes 1, so odds of 1 always win; the integer
        // overload excludes its max, giving indices 0 to PRIZES.Length-1.
        if ( Random.Range( 0f, 1f ) <= odds )
        {
            prize = PRIZES[Random.Range(0, PRIZES.Length)];
        }

        // A win lines up one code on all reels. A loss picks each reel independently, which can
        // still match by chance (1 in 100 with ten codes), and Update pays that out like a win.
        if (prize != string.Empty)
        {
            stopOnSlot1 = prize;
            stopOnSlot2 = prize;
            stopOnSlot3 = prize;
        }
        else
        {
            stopOnSlot1 = PRIZES[Random.Range(0, PRIZES.Length)];
            stopOnSlot2 = PRIZES[Random.Range(0, PRIZES.Length)];
            stopOnSlot3 = PRIZES[Random.Range(0, PRIZES.Length)];
        }
    }

    void StartSpinAll()
    {
        StartSpin(0);
        StartSpin(1);
        StartSpin(2);
    }

    void ResetSpinsAll()
    {
        ResetSpins(0);
        ResetSpins(1);
        ResetSpins(2);
    }

    /// <summary>
    /// Moves every strip of one reel up by a full strip height; slot values outside 0 to 2 do
    /// nothing.
    /// </summary>
    public void ResetSpins(int slot)
    {
        switch (slot)
        {
            case 0:
                TransformSlotItems1Bottom.localPosition = TransformSlotItems1Bottom.localPosition + new Vector3(0, totalSlotItemsHeight, 0);
                TransformSlotItems1Top.localPosition = TransformSlotItems1Top.localPosition + new Vector3(0, totalSlotItemsHeight, 0);
                TransformSlotItems1Center.localPosition = TransformSlotItems1Center.localPosition + new Vector3(0, totalSlotItemsHeight, 0);
                break;
            case 1:
                TransformSlotItems2Bottom.localPosition = TransformSlotItems2Bottom.localPosition + new Vector3(0, totalSlotItemsHeight, 0);
                TransformSlotItems2Top.localPosition = TransformSlotItems2Top.localPosition + new Vector3(0, totalSlotItemsHeight, 0);
                TransformSlotItems2Center.localPosition = TransformSlotItems2Center.localPosition + new Vector3(0, totalSlotItemsHeight, 0);
                break;
            case 2:
                TransformSlotItems3Bottom.localPosition = TransformSlotItems3Bottom.localPosition + new Vector3(0, totalSlotItemsHeight, 0);
                TransformSlotItems3Top.localPosition = TransformSlotItems3Top.localPosition + new Vector3(0, totalSlotItemsHeight, 0);
                TransformSlotItems3Center.localPosition = TransformSlotItems3Center.localPosition + new Vector3(0, totalSlotItemsHeight, 0);
                break;
        }
    }

    public void StartSpin(int slot)
    {
        switch (slot)
        {
            case 0:
                StartSpinsOnSlot(TransformSlotItems1Bottom, TransformSlotItems1Top, TransformSlotItems1Center, OnSpinFinishedCenter1);
                break;
            case 1:
                StartSpinsOnSlot(TransformSlotItems2Bottom, TransformSlotItems2Top, TransformSlotItems2Center, OnSpinFinishedCenter2);
                break;
            case 2:
                StartSpinsOnSlot(TransformSlotItems3Bottom, TransformSlotItems3Top, TransformSlotItems3Center, OnSpinFinishedCenter3);
                break;
        }
    }

    public void StartSpinsOnSlot(Transform transformBottom, Transform transformTop, Transform transformCenter, System.Action<AbstractTween> onCenterComplete )
    {
        // All three strips move down one cell in 0.1 s; only the center tween reports completion,
        // and that drives the next step.
        Go.to(transformBottom, 0.1f, new TweenConfig().localPosition(transformBottom.localPosition + new Vector3(0, -CELL_HEIGHT, 0)));
        Go.to(transformTop, 0.1f, new TweenConfig().localPosition(transformTop.localPosition + new Vector3(0, -CELL_HEIGHT, 0)));
        Go.to(transformCenter, 0.1f, new TweenConfig().localPosition(transformCenter.localPosition + new Vector3(0, -CELL_HEIGHT, 0)).onComplete(onCenterComplete));
    }

    public void OnSpinFinishedCenter1(AbstractTween at)
    {
        // Once hidden, the reel stops after its current step.
        if (!isActive)
            return;

        StartCoroutine(ThreadSpinFinishedCenter(TransformSlotItems1Center, 0));
    }

    public void OnSpinFinishedCenter2(AbstractTween at)
    {
        if (!isActive)
            return;

        StartCoroutine(ThreadSpinFinishedCenter(TransformSlotItems2Center, 1));
    }

    public void OnSpinFinishedCenter3(AbstractTween at)
    {
        if (!isActive)
            return;

        StartCoroutine(ThreadSpinFinishedCenter(TransformSlotItems3Center, 2));
    }

    IEnumerator ThreadSpinFinishedCenter(Transform transformCenter, int slot)
    {
        yield return new WaitForEndOfFrame();

        string stopValue = string.Empty;
        Transform transformCenterSlot = null;
        bool didStop = false;

        // Reel 1 may halt whenever a target exists, reel 2 only after reel 1 and reel 3 only after
        // reel 2, so the reels halt left to right; an empty stopValue keeps the reel spinning.
        switch(slot)
        {
            case 0:
                stopValue = stopOnSlot1;
                transformCenterSlot = TransformSlotItems1Center;
                break;
            case 1:
                if (slotStopped1)
                {
                    stopValue = stopOnSlot2;
                    transformCenterSlot = TransformSlotItems2Center;
                }
                break;
            case 2:
                if (slotStopped2)
                {
                    stopValue = stopOnSlot3;
                    transformCenterSlot = TransformSlotItems3Center;
                }
                break;
        }

        if ( stopValue != string.Empty )
        {
            // Compares the last two characters of the item on the centre line with the target; no
            // item there yields an empty string and no halt.
            string spinResult = FindSpinResult(transformCenterSlot);
            string prize = spinResult.Length >= 2 ? spinResult.Substring(spinResult.Length - 2) : string.Empty;         // Get the last two letters to determine the prize
            if (prize != string.Empty && prize == stopValue)
            {
                didStop = true;

                Globals.sp.audioManager.PlaySlotStop();

                switch (slot)
                {
                    case 0:
                        slotStopped1 = true;
                        break;
                    case 1:
                        slotStopped2 = true;
                        break;
                    case 2:
                        slotStopped3 = true;
                        break;
                }
            }
        }


        // Strip positions stay multiples of CELL_HEIGHT, and the ±10 absorbs float drift. When the
        // center strip reaches about 0, all three strips jump up one strip height so scrolling can
        // go on, even on the step where the reel halts.
        if (transformCenter.localPosition.y >= -10 && transformCenter.localPosition.y <= 10)
        {
            ResetSpins(slot);

            if (!didStop)
                StartSpin(slot);
        }
        else
        {
            if (!didStop)
                StartSpin(slot);
        }
    }
        
    void Update()
    {
        // Runs once per round: the state is cleared at the end of this block, or by NewSpin for a
        // spin-again result.
        if (isStopping && slotStopped1 && slotStopped2 && slotStopped3)
        {
            string loggedResult = string.Empty;
            if (stopOnSlot1 != string.Empty && stopOnSlot1 == stopOnSlot2 && stopOnSlot1 == stopOnSlot3)
            {
                string prizeWon = stopOnSlot1.Substring(stopOnSlot1.Length - 2);
                string result = string.Empty;
                int amount = 0;
                loggedResult = prizeWon;

                switch (prizeWon)
                {
                    // Returns before the logging and the shared reset, which NewSpin does itself.
                    case "SA":      // spin again
                        NewSpin();
                        return;
                    case "C1":      // 250 coins
                        amount = 250;
                        Globals.sp.options.pengs += amount;
                        // The # in the localized text is replaced by the amount in a grouped
                        // number format, so 1000 shows as 1,000 in cultures that group with
                        // commas.
                        result = Globals.sp.GameTextCore.GetText("slot machine won coins").Replace("#", amount.ToString("###,###,###0").Trim());
                        break;
                    case "C2":      // 500 coins
                        amount = 500;
                        Globals.sp.options.pengs += amount;
                        result = Globals.sp.GameTextCore.GetText("slot machine won coins").Replace("#", amount.ToString("###,###,###0").Trim());
                        break;
                    case "C3":      // 1000 coins
                        amount = 1000;
                        Globals.sp.options.pengs += amount;
                        result = Globals.sp.GameTextCore.GetText("slot machine won coins").Replace("#", amount.ToString("###,###,###0").Trim());
                        break;
                    default:      // equipment
                        // Any other code is looked up as equipment; an unknown code adds no item
                        // and leaves the result text empty.
                        Equipment.Type equipmentType = Equipment.GetTypeFromString(prizeWon);
                        Equipment equipment = null;

                        if (equipmentType != Equipment.Type.None)
                        {
                            equipment = Globals.sp.savegame.addonManager.GetEquipment(equipmentType);
                            equipment.count++;

                            string equipmentName = Globals.sp.GameTextCore.GetText(equipment.name);
                            result = Globals.sp.GameTextCore.GetText("slot machine won item").Replace("#", equipmentName.Trim());
                        }
                        break;
                }

                LabelResult.text = result;

                // The spin button stays hidden so no further round can start, and ButtonBack
                // closes the panel after 2.5 s.
                NGUITools.SetActive(GoButtonSpin, false);

                Globals.sp.audioManager.PlaySlotWon();

                Invoke("ButtonBack", 2.5f);
            }
            else
            {
                loggedResult = "Nothing";
                LabelResult.text = Globals.sp.GameTextCore.GetText("slot machine game over");

                NGUITools.SetActive(GoButtonSpin, false);

                Globals.sp.audioManager.PlaySlotGameover();

                Invoke("ButtonBack", 2.5f);
            }

            // The analytics event carries the code won or Nothing, and is sent only on the Google
            // Play platform.
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("Result", loggedResult);        
            
            if ( NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay )
                FlurryAndroid.logEvent("Slot Machine", eventParams);

            // Clears the round so this block does not run again on the next frame.
            slotStopped1 = false;
            slotStopped2 = false;
            slotStopped3 = false;
            isStopping = false;
            stopOnSlot1 = string.Empty;
            stopOnSlot2 = string.Empty;
            stopOnSlot3 = string.Empty;
        }
    }

    private string FindSpinResult(Transform theSpinTransform)
    {
        // A child's offset within the strip plus the strip's own local offset gives its height
        // relative to the reel's centre line; the int cast accepts anything strictly between -1
        // and 1.
        foreach (Transform child in theSpinTransform)
        {
            Vector3 localPosition = theSpinTransform.InverseTransformPoint(child.position);

            Vector3 actualPosition = theSpinTransform.localPosition + localPosition;

            if ((int)actualPosition.y == 0)
            {
                return child.name;    // This is the prize one has won
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Clears the round, shows a message and hides the spin button for two seconds, then restarts
    /// the halted reels from fresh random positions.
    /// </summary>
    private void NewSpin()
    {
        slotStopped1 = false;
        slotStopped2 = false;
        slotStopped3 = false;
        isStopping = false;
        stopOnSlot1 = string.Empty;
        stopOnSlot2 = string.Empty;
        stopOnSlot3 = string.Empty;

        LabelResult.text = Globals.sp.GameTextCore.GetText("slot machine new spin");

        NGUITools.SetActive(GoButtonSpin, false);

        StartCoroutine(ThreadStartNewSpin());
    }

    IEnumerator ThreadStartNewSpin()
    {
        yield return new WaitForSeconds(2f);

        NGUITools.SetActive(GoButtonSpin, true);
        SetToRandomSlotPositions();
        StartSpinAll();
    }

    private void SetToRandomSlotPositions()
    {
        // Randomising needs more than three items on reel 1; otherwise the reels keep their
        // positions. All reels use reel 1's item count.
        if (TransformSlotItems1Center.childCount > 3)
        {
            // Each reel's strips sit at 0, H and 2H, shifted down by k cells for a random k in [0,
            // count); H 1400 and k 3 give -420, 980 and 2380 for bottom, center and top.
            Vector3 spinStart = new Vector3(0, CELL_HEIGHT * Random.Range(0, TransformSlotItems1Center.childCount), 0);

            TransformSlotItems1Bottom.localPosition = Vector3.zero - spinStart;
            TransformSlotItems1Center.localPosition = new Vector3(0, totalSlotItemsHeight * 1, 0) - spinStart;
            TransformSlotItems1Top.localPosition = new Vector3(0, totalSlotItemsHeight * 2, 0) - spinStart;

            Vector3 previousSpinStart = spinStart;

            // Rerolls until reel 2's offset differs from reel 1's, and below reel 3's from reel
            // 2's; reel 3 may still equal reel 1.
            while ( spinStart == previousSpinStart )
            {
                spinStart = new Vector3(0, CELL_HEIGHT * Random.Range(0, TransformSlotItems1Center.childCount), 0);
            }

            TransformSlotItems2Bottom.localPosition = Vector3.zero - spinStart;
            TransformSlotItems2Center.localPosition = new Vector3(0, totalSlotItemsHeight * 1, 0) - spinStart;
            TransformSlotItems2Top.localPosition = new Vector3(0, totalSlotItemsHeight * 2, 0) - spinStart;

            previousSpinStart = spinStart;

            while (spinStart == previousSpinStart)
            {
                spinStart = new Vector3(0, CELL_HEIGHT * Random.Range(0, TransformSlotItems1Center.childCount), 0);
            }

            TransformSlotItems3Bottom.localPosition = Vector3.zero - spinStart;
            TransformSlotItems3Center.localPosition = new Vector3(0, totalSlotItemsHeight * 1, 0) - spinStart;
            TransformSlotItems3Top.localPosition = new Vector3(0, totalSlotItemsHeight * 2, 0) - spinStart;
        }
    }
}
