/*
 * Runs the in-game side of a round: it keeps pools of zombies, dying effects, blood splats and
 * bonus items, and hands out entries by scanning each pool for a free one. The zombie,
 * dying-effect and blood-splat pools come from the children of named scene objects, while bonus
 * items are instantiated from a prefab. Start resets the per-type active counters and creates or
 * re-inits the game mode through StartNewGame, then fills the pools. During gameplay each frame is
 * forwarded to the current mode's Update. Clear empties every pool and resets the counters between
 * rounds.
 */
using UnityEngine;
using Norvitia;

using PaperPlaneTools;

public class ZombieEmitterBehavior : MonoBehaviour {

    [System.NonSerialized]
    public ZombieBehavior[] zombies;
    [System.NonSerialized]
    public int numZombies = 1;

    private ZombieDyingBehavior[] zombiesDying;
    [System.NonSerialized]
    public int numZombiesDying = 1;

    private BloodSplatBehavior[] bloodSplats;
    [System.NonSerialized]
    public int numBloodSplats = 1;

    private BonusItemBehavior[] bonusItems;
    [System.NonSerialized]
    public int numBonusItems = 1;

    public GameObject standardBonusItemPrefab;

    public GameObject standardRailPrefabLeft;
    public GameObject standardRailPrefabUp;

    public GameObject standardTrain;

    /// <summary>
    /// These counters are zeroed by ClearForNewGame and lowered here by SubtractZombieCount with no
    /// floor at zero, so each decrement has to pair with an earlier increment to keep them
    /// meaningful.
    /// </summary>
    public int numActiveZombiesNormal;
    public int numActiveZombiesFast;
    public int numActiveZombiesShield;
    public int numActiveZombiesSpawn;
    public int numActiveZombiesFatso;
    public int numActiveZombies;

    public Vector3 zombieDestination;

    public tk2dTextMesh LabelLevelText;
    public tk2dTextMesh LabelLevelTextBonus;

    public tk2dSprite SpriteWave1;
    public tk2dSprite SpriteWave2;
    public tk2dSprite SpriteWave3;

    /// <summary>
    /// Gets a value indicating whether this instance has existing bonus item.
    /// </summary>
    /// <value><c>true</c> if this instance has existing bonus item; otherwise, <c>false</c>.</value>
    public bool hasExistingBonusItem {
        get {
            // Only the first pooled bonus item is checked, so a waiting item at any other index
            // still reports false.
            return bonusItems[0].state == BonusItemBehavior.BonusState.WaitingForClick;
        }
    }

    void Start() {
        // The mode is created and initialised before the pools exist, and the pools are built
        // after it.
        StartNewGame(true);
        InitZombies();
        InitZombiesDying();
        InitBloodSplats();
        InitBonusItems();
    }

    public void StartNewGame(bool isStartingNewMode)  // game clicked from menu
    {
        ClearForNewGame();
        InitMode(isStartingNewMode);
    }

    void ClearForNewGame() {
        numActiveZombiesNormal = 0;
        numActiveZombiesFast = 0;
        numActiveZombiesShield = 0;
        numActiveZombiesSpawn = 0;
        numActiveZombiesFatso = 0;
        numActiveZombies = 0;
    }

    /// <summary>
    /// Clear level objects.
    /// </summary>
    /// <param name="aborting">If set to <c>true</c> aborting.</param>
    public void Clear(bool aborting) {
        for (int i = 0; i < numZombies; i++) {
            if (aborting) {
                // Aborting lets zombies and splats fade out; the normal path clears them at once
                // and re-inits each zombie with false, unlike the true passed when the pool is
                // built.
                zombies[i].FadeOutAndClear();
            } else {
                zombies[i].Clear();
                zombies[i].Init(false);
            }
        }

        for (int i = 0; i < numBonusItems; i++) {
            bonusItems[i].Clear();
        }

        for (int i = 0; i < numBloodSplats; i++) {
            if (aborting) {
                bloodSplats[i].FadeOutAndClear();
            } else {
                bloodSplats[i].Clear();
            }
        }

        for (int i = 0; i < numZombiesDying; i++) {
            // Dying effects are deactivated with true in both cases, and bonus items are cleared
            // the same way either way.
            zombiesDying[i].Deactivate(true);
        }

        ClearForNewGame();
    }

    public ZombieBehavior GetWinnerZombie() {
        foreach (ZombieBehavior zombie in zombies) {
            if (zombie.state == ZombieBehavior.ZombieState.won) {
                return zombie;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Inits the mode.
    /// </summary>
    public void InitMode(bool isStartingNewMode) {
        // use the currently selected game mode (checked from the buttons)
        if (isStartingNewMode) {
            // Only a new mode creates a fresh mode object; with false the existing
            // Globals.sp.currentGameMode is kept and only re-initialised below. An unknown value
            // falls back to Normal and raises an assert.
            switch (Globals.sp.gameMode) {
            case Globals.GameMode.Normal:
                Globals.sp.currentGameMode = new GameModeNormal();
                break;
            case Globals.GameMode.Wave:
                Globals.sp.currentGameMode = new GameModeWave();
                break;
            case Globals.GameMode.Crossing:
                Globals.sp.currentGameMode = new GameModeCrossing();
                break;
            case Globals.GameMode.Slaughter:
                Globals.sp.currentGameMode = new GameModeSlaughter();
                break;
            case Globals.GameMode.None:
                Globals.sp.currentGameMode = new GameModeNone();
                break;
            default:
                Globals.sp.currentGameMode = new GameModeNormal();
                kTools.sp.Assert("ZombieEmitterBehavior.InitMode: Invalid mode");
                break;
            }
        }
        Globals.sp.currentGameMode.Init(this, isStartingNewMode);
    }

    void Update() {
        // Outside the Gameplay state the game mode gets no Update at all.
        if (Globals.sp.adminBehavior.gameState != AdminBehavior.GameState.Gameplay)
            return;
        
        Globals.sp.currentGameMode.Update(false);
    }

    void InitBonusItems() {
        if (numBonusItems < 1) {
            kTools.sp.Assert("InitBonusItems() - numBonusItems error: " + numBonusItems);
            return;
        }
        // One extra instance, named as the currently active bonus, is placed at z -8 and scaled to
        // 0.8; every pooled item below gets a reference to it through currentlyActiveRef. Pooled
        // items sit at z -5, and all start 500 units past NorvitiaPlatform.ScreenEdgeX at
        // screen-height y.
        GameObject current = Instantiate(standardBonusItemPrefab) as GameObject;
        current.name = "Bonus - Currently Active";
        current.transform.position =  new Vector3(NorvitiaPlatform.ScreenEdgeX + 500, Screen.height, -8);
        current.transform.localScale *= 0.8f;
        bonusItems = new BonusItemBehavior[numBonusItems];
        for (int i = 0; i < numBonusItems; i++) {
            GameObject go = Instantiate(standardBonusItemPrefab) as GameObject;
            bonusItems[i] = go.GetComponent<BonusItemBehavior>();
            bonusItems[i].gameObject.transform.position =  new Vector3(NorvitiaPlatform.ScreenEdgeX + 500, Screen.height, -5);
            bonusItems[i].currentlyActiveRef = current.GetComponent<BonusItemBehavior>();
        }
    }

    void InitBloodSplats() {
        if (numBloodSplats < 1) {
            kTools.sp.Assert("InitBloodSplats() - numBloodSplats error: " + numBloodSplats);
            return;
        }
        GameObject go = GameObject.Find("Blood Splats");
        // The pool size is whatever the "Blood Splats" object holds; with no children the count
        // becomes 0 and GetFreeBloodSplat returns null, so ActivateBloodSplat does nothing.
        numBloodSplats = go.transform.childCount;
        bloodSplats = new BloodSplatBehavior[numBloodSplats];
        for (int i = 0; i < numBloodSplats; i++) {
            GameObject current = go.transform.GetChild(i).gameObject;
            bloodSplats[i] = current.GetComponent<BloodSplatBehavior>();
            bloodSplats[i].Clear();
        }
    }

    public void InitZombies() {
        if (numZombies < 1) {
            kTools.sp.Assert("InitZombies() - numZombies error: " + numZombies);
            return;
        }
        GameObject go = GameObject.Find("Zombies");
        // Child order under "Zombies" fixes the index order, and GetFreeZombie and GetWinnerZombie
        // scan in that order.
        numZombies = go.transform.childCount;
        zombies = new ZombieBehavior[numZombies];
        for (int i = 0; i < numZombies; i++) {
            GameObject current = go.transform.GetChild(i).gameObject;
            zombies[i] = current.GetComponent<ZombieBehavior>();
            zombies[i].Init(true);
        }
    }

    /// <summary>
    /// Inits the zombies dying.
    /// </summary>
    public void InitZombiesDying() {
        if (numZombiesDying < 1) {
            kTools.sp.Assert("InitZombiesDying() - numZombies error: " + numZombiesDying);
            return;
        }
        GameObject go = GameObject.Find("Zombie Dyings");
        numZombiesDying = go.transform.childCount;
        zombiesDying = new ZombieDyingBehavior[numZombiesDying];
        for (int i = 0; i < numZombiesDying; i++) {
            GameObject current = go.transform.GetChild(i).gameObject;
            zombiesDying[i] = current.GetComponent<ZombieDyingBehavior>();
            zombiesDying[i].Init();
        }
    }

    /// <summary>
    /// Gets a free zombie from the list.
    /// </summary>
    /// <returns>The free zombie.</returns>
    public ZombieBehavior GetFreeZombie() {
        foreach (ZombieBehavior zombie in zombies) {
            // The first idle zombie in array order wins; when none is idle the result is null,
            // which callers must handle.
            if (zombie.state == ZombieBehavior.ZombieState.idle)
                return zombie;
        }
        return null;
    }

    /// <summary>
    /// Gets a free zombie dying from the list, or replaces one after a few seconds.
    /// </summary>
    /// <returns>The free zombie dying.</returns>
    ZombieDyingBehavior GetFreeZombieDying() {
        // timeActive is when an effect started, so the fallback is the busy entry with the lowest
        // one: the oldest.
        float minTime = float.MaxValue;
        ZombieDyingBehavior zombieDyingExpire = null;
        foreach (ZombieDyingBehavior zombieDying in zombiesDying) {
            if (zombieDying.state == ZombieDyingBehavior.ZombieDyingState.idle)
                return zombieDying;
            else if (zombieDying.timeActive < minTime) {
                minTime = zombieDying.timeActive;
                zombieDyingExpire = zombieDying;
            }
        }
        // When every effect is busy, the oldest one is deactivated with false before reuse. For
        // example, timeActive values 4, 2 and 7 pick the entry with 2.
        zombieDyingExpire.Deactivate(false);
        return zombieDyingExpire;
    }

    public void ActivateZombieDying(ZombieBehavior zombie, bool killedByFire = false) {
        ZombieDyingBehavior zDying = GetFreeZombieDying();
        zDying.Activate(zombie, killedByFire);
    }

    public void SubtractZombieCount(ZombieBehavior zombie) {
        // Each type matches at most one branch; a type outside these five lowers only the total.
        if (zombie.type == ZombieBehavior.ZombieType.normal)
            numActiveZombiesNormal--;
        if (zombie.type == ZombieBehavior.ZombieType.fast)
            numActiveZombiesFast--;
        if (zombie.type == ZombieBehavior.ZombieType.shield)
            numActiveZombiesShield--;
        if (zombie.type == ZombieBehavior.ZombieType.spawn)
            numActiveZombiesSpawn--;
        if (zombie.type == ZombieBehavior.ZombieType.fatso)
            numActiveZombiesFatso--;
        numActiveZombies--;
    }

    public void ActivateBloodSplat(Vector3 pos) {
        BloodSplatBehavior bloodSplat = GetFreeBloodSplat();
        if (bloodSplat != null) {
            bloodSplat.Activate(pos);
        }
    }

    public void ActivateBonusItem() {
        if (Globals.sp.currentGameMode.AllowsBonusItem()) {
            // Nothing is activated unless the current game mode allows bonus items.
            GetFreeBonusItem().Activate();
        }
    }
    BonusItemBehavior GetFreeBonusItem() {
        float maxTime = -1;
        BonusItemBehavior bonusItemExpire = null;
        foreach (BonusItemBehavior bonusItem in bonusItems) {
            // An item counts as free when its GameObject is inactive, and the first such item is
            // returned.
            if (!NGUITools.GetActive(bonusItem.gameObject))
                return bonusItem;
            else if (bonusItem.timeActive > maxTime) {
                bonusItemExpire = bonusItem;
            }
        }
        return bonusItemExpire;
    }

    BloodSplatBehavior GetFreeBloodSplat() {
        if (numBloodSplats == 0) {
            return null;
        }
        float minTime = float.MaxValue;
        BloodSplatBehavior bloodSplatExpire = null;
        foreach (BloodSplatBehavior bloodSplat in bloodSplats) {
            // A timeActivated of zero or less marks a free splat. Otherwise the earliest-activated
            // splat is reused in place; for example, times 3.0, 1.5 and 2.2 pick the one at 1.5.
            if (bloodSplat.timeActivated <= 0)
                return bloodSplat;
            else if (bloodSplat.timeActivated < minTime) {
                bloodSplatExpire = bloodSplat;
                minTime = bloodSplat.timeActivated;
            }
        }
        return bloodSplatExpire;
    }

    /// <summary>
    /// Gets the random bonus location so that it is always visible.
    /// </summary>
    /// <returns>The random bonus location.</returns>
    public Vector3 GetRandomBonusLocation() {
        // The result is the fixed point (360, 215) at the same z of -5 as the pooled items.
        return new Vector3(360, 215, -5);
    }

    /// <summary>
    /// Checks the bonus item click.
    /// </summary>
    /// <param name="fingerPos">Finger position.</param>
    public void CheckBonusItemClick(Vector3 fingerPos) {
        // Taps are ignored while paused unless the power-up tutorial is running.
        if (Globals.sp.gamePaused && !Globals.sp.tutorialBehaviour.powerupTutorialActive)
            return;
        
        foreach (BonusItemBehavior bonusItem in bonusItems) {
            // A hit is a square of 60 units each way around the item. A finger at (400, 170)
            // against an item at (360, 215) gives dx 40 and dy 45, so it hits. Every item in range
            // is used, not just the first.
            if (Mathf.Abs(bonusItem.transform.position.x-fingerPos.x) < 60) {
                if (Mathf.Abs(bonusItem.transform.position.y-fingerPos.y) < 60) {
                    bonusItem.UseBonusItem();
                }
            }
        }
    }

    public void DoFinishedStep1() {
        foreach (ZombieBehavior zombie in zombies) {
            // Every zombie is paused and stopped, and every bonus item is deactivated; no zombie
            // is skipped here.
            zombie.OnGamePaused();
            zombie.StopMovement();
        }
        foreach (BonusItemBehavior bonus in bonusItems) {
            bonus.DeactivateOnGameFinished();
        }
    }

    public void DoFinishedStep2(bool calledFromLoad = false) {
        foreach (ZombieBehavior zombie in zombies) {
            // The mode's winner is skipped, and every other zombie starts its win animation with
            // calledFromLoad passed through.
            if (zombie != Globals.sp.currentGameMode.GetZombieWinner())
                zombie.StartWinAnimation(calledFromLoad);
        }
    }
}
