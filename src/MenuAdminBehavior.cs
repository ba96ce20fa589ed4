/*
 * Runs the menu UI. At startup it puts every panel off-screen, then slides panels in and out with
 * tweens and passes each tween's completion to the behaviour that owns that panel. ShowPanel and
 * ClosePanel store the latest tween, so the click handlers can ignore input while the title,
 * select-mode, credits or help panel is still closing. Each frame, Update reads the Escape and Q
 * keys. While in the menu state it also averages the frame rate during the select-mode intro to
 * set blood effects once, and hands a chosen mode to the play screen. A panel counts as on-screen
 * only when it is active and sits at local x and y of exactly zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Norvitia;

public class MenuAdminBehavior : MonoBehaviour
{
	public Transform TransformPanelTitleScreen = null;
	public Transform TransformPanelSelectMode = null;
	public Transform TransformPanelPlayScreen = null;
	public Transform TransformPanelGame = null;
	public Transform TransformPanelPaused = null;
	public Transform TransformPanelRoundOver = null;
	public Transform TransformPanelCredits = null;
	public Transform TransformPanelOptions = null;
	public Transform TransformPanelAchievementList = null;
	public Transform TransformPanelAchievement = null;
	public Transform TransformPanelHelp = null;
	public Transform TransformPanelStoreCoins = null;
	public Transform TransformPanelStoreItems = null;
	public Transform TransformPanelItemsSelect = null;
	public Transform TransformPanelFps = null;
	public Transform TransformPanelGoals = null;
	public Transform TransformPanelBuy = null;
	public Transform TransformPanelThemes = null;
	public Transform TransformPanelSlotMachine = null;
	public Transform TransformPanelMessageBox = null;
	
	public OptionsBehaviour TheOptionsBehaviour;
	public HelpBehaviour TheHelpBehaviour;
	
	public GameObject ButtonGamePause;
	public UILabel LabelButtonMoreGames;
	public BuyBehaviour TheBuyBehaviour;
	public ThemesBehaviour TheThemesBehaviour;
	public SlotMachineBehaviour TheSlotMachineBehaviour;
	public MessageBoxBehaviour TheMessageBoxBehaviour;
	
	public UIRoot TheUiRoot;
	public UISprite spriteBarEmpty;
	public UIFilledSprite spriteBarFull;
	public UILabel spriteTextNumKills;
	public UILabel spriteTextTips;
	public tk2dTextMesh labelOneMoreRound;
	public UILabel labelPerfect;
	public UILabel labelRoundOverHeading;
	
	public FpsLabel TheFpsLabel;
	public ButtonManagerBehavior TheButtonManagerBehavior;
	
	/// <summary>
	/// Off-screen target above the view. SetupDisplay sets it to (0, height + 50, 0), so a panel
	/// resting there is fully past the top edge.
	/// </summary>
	[NonSerialized]
	public Vector3 positionHidden = Vector3.zero;
	/// <summary>
	/// Mirror of positionHidden, below the view at (0, -(height + 50), 0).
	/// </summary>
	[NonSerialized]
	public Vector3 positionHiddenBottom = Vector3.zero;
	/// <summary>
	/// Target for a shown panel. Because it starts at zero, the key handlers can test a panel's
	/// local x and y against 0 to see whether it is fully shown.
	/// </summary>
	[NonSerialized]
	public Vector3 positionShown = Vector3.zero;
	[NonSerialized]
	public Vector3 positionShownPlayScreen = new Vector3(0,0,0);
	
	/// <summary>
	/// Decor zombies on the title screen. They are shown or hidden as a group, and
	/// showingMainMenuZombies tracks which state they are in so repeated calls do nothing.
	/// </summary>
	public List<ZombieMainMenuBehaviour> ListMainMenuZombies = new List<ZombieMainMenuBehaviour>();
	public bool showingMainMenuZombies = true;
	
	/// <summary>
	/// Frames-per-second threshold. If the averaged rate during the select-mode intro falls below
	/// 35, blood splats are turned off.
	/// </summary>
	private const float FRAMERATE_LIMIT_AUTOSET_BLOODSPLATS = 35.0f;
	/// <summary>
	/// True while Update should add frame-rate samples. StartSelectMode sets it, and the
	/// select-mode show completion clears it, which ends the measuring window.
	/// </summary>
	private bool recordFps = false;
	/// <summary>
	/// Running sum of frame-rate samples. Once recording stops it is divided by fpsFramecount to
	/// get the average.
	/// </summary>
	private float averageFps = 0;
	private float fpsFramecount = 0;
	
	public Transform sceneCode = null;
	
	/// <summary>
	/// Guard so the hand-off from mode select to the play screen runs once per selection, even
	/// though Update sees the selection on many frames.
	/// </summary>
	private bool hasStartedHidingBackButton = false;
	
	/// <summary>
	/// Most recent show tween. Each ShowPanel call overwrites it.
	/// </summary>
	public Tween PanelCurrentShowTween;
	/// <summary>
	/// Most recent close tween. Handlers compare its target and running state to ignore clicks
	/// while a given panel is still sliding away.
	/// </summary>
	public Tween PanelCurrentCloseTween;
	
	public UITiledSprite SpriteFadeOut;
	
	public UISprite TitleScreenBackgroundTop1;
	public GameObject GoButtonPlay;

	public bool hasCachedAd = false;
	
	// Use this for initialization
	void Awake ()
	{
		// Must run first, because positionHidden and the popup positions below depend on the UI
		// height it settles.
		SetupDisplay();
		
		// The popup rests 70 units below the top edge and hides 50 units above it, measured from
		// the centre. With a height of 768 that gives y = 314 shown and y = 434 hidden, keeping
		// the achievement panel's own z.
		Globals.sp.achievementManager.SetPopupLocation(new Vector3(
			0,
			GetNGUIHeight()/2.0f-70,
			Globals.sp.menuAdminBehavior.TransformPanelAchievement.localPosition.z
			),
			new Vector3(
			0,
			GetNGUIHeight()/2.0f+50,
			Globals.sp.menuAdminBehavior.TransformPanelAchievement.localPosition.z
			)
		);
		
		// Moves every panel to the hidden position but keeps each panel's own z, so draw order is
		// unchanged and only x and y differ.
		TransformPanelTitleScreen.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelTitleScreen.localPosition.z);
		TransformPanelSelectMode.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelSelectMode.localPosition.z);
		TransformPanelPlayScreen.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelPlayScreen.localPosition.z);
		TransformPanelPaused.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelPaused.localPosition.z);
		TransformPanelRoundOver.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelRoundOver.localPosition.z);
		TransformPanelCredits.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelCredits.localPosition.z);
		TransformPanelOptions.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelOptions.localPosition.z);
		TransformPanelAchievementList.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelAchievementList.localPosition.z);
		TransformPanelHelp.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelHelp.localPosition.z);
		TransformPanelStoreCoins.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelStoreCoins.localPosition.z);
		TransformPanelStoreItems.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelStoreItems.localPosition.z);
		TransformPanelItemsSelect.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelItemsSelect.localPosition.z);
		TransformPanelGoals.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelGoals.localPosition.z);
		TransformPanelBuy.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelBuy.localPosition.z);
		TransformPanelThemes.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelThemes.localPosition.z);
		TransformPanelSlotMachine.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelSlotMachine.localPosition.z);
		TransformPanelMessageBox.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelMessageBox.localPosition.z);
		
		if(labelOneMoreRound != null){
			// A zero scale keeps the label invisible until other code scales it back up.
			labelOneMoreRound.transform.localScale = Globals.ZeroVector3;
		}
		
		GameObject.Destroy(TransformPanelFps.gameObject);
		
		// On desktop and Ouya builds, the more-games button becomes an exit button. Its
		// localization ID is switched too, so that localized text does not overwrite the label.
		if(	NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC
		|| NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore
		|| NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Ouya)
		{
			LabelButtonMoreGames.text = "EXIT";
			
			LocalizeText localizer = LabelButtonMoreGames.GetComponent<LocalizeText>();
			if(localizer != null){
				localizer.TextID = "exit";
			}
		}
		
		// IntParse truncates the sprite's half-width and doubles it. For example, an extent of
		// 12.7 becomes 12, then 24, and 24 is added to the shared size.
		Globals.sp.size += IntParse(sceneCode.GetComponent<tk2dSprite>().GetBounds().extents.x);
		
		TitleScreenBackgroundTop1.MakePixelPerfect();
	}
	
	// Use this for initialization
	void Start ()
	{	

	}
	
	/// <summary>
	/// Returns the virtual UI height: the screen height when the root scales automatically,
	/// otherwise its manual height, and never less than 2. For example, a manual height of 768
	/// places hidden panels at y = 818.
	/// </summary>
	public float GetNGUIHeight(){
		return Mathf.Max(2, TheUiRoot.automatic ? Screen.height : TheUiRoot.manualHeight );
	}
	
	public void ShowMainMenuZombies(){
		if(!showingMainMenuZombies){
			showingMainMenuZombies = true;
			
			foreach(ZombieMainMenuBehaviour zombie in ListMainMenuZombies){
				zombie.Show();
			}
		}
	}
	
	public void HideMainMenuZombies(){
		if(showingMainMenuZombies){
			showingMainMenuZombies = false;
			
			foreach(ZombieMainMenuBehaviour zombie in ListMainMenuZombies){
				zombie.Hide();
			}
		}
	}
	
	/// <summary>
	/// Chooses the UI root scaling, then derives the hidden positions from the resulting height.
	/// That is why it runs before any panel is positioned.
	/// </summary>
	private void SetupDisplay(){
		
		if(kTools.sp.UsePixelPerfectOnNgui()){
			TheUiRoot.scalingStyle = UIRoot.Scaling.PixelPerfect;
		}else{
			TheUiRoot.scalingStyle = UIRoot.Scaling.FixedSize;
			// Make layout iPad friendly!
			if((float)Screen.height / (float)Screen.width == 0.75f){
				TheUiRoot.manualHeight = 768;
			}
		}
		
		positionHidden = new Vector3(0,GetNGUIHeight()+50,0);
		positionHiddenBottom = new Vector3(0,-(GetNGUIHeight()+50),0);
	}
	
	/// <summary>
	/// Tweens only x and y toward the target and keeps the panel's current z. The default is a
	/// one-second overshooting ease-out, and completion is passed to ShowPanelFinished.
	/// </summary>
	public void ShowPanel(Transform panel, Vector3 toPosition, float delay = 0, float duration = 1.0f, EaseType easeType = EaseType.BackOut){
		PanelCurrentShowTween = Go.to(
			panel,duration,
			new TweenConfig()
			.localPosition(
			new Vector3(
			toPosition.x,
			toPosition.y,
			panel.localPosition.z
			),false)
			.setDelay(delay)
			.setEaseType(easeType)
			.onComplete(this.ShowPanelFinished)
			);
	}
	
	/// <summary>
	/// Runs when a show tween ends and dispatches on which panel arrived. For overlay panels it
	/// deactivates the panel underneath unless that panel's shouldShow flag was set. If the flag
	/// was set, it is reset to false and the lower panel stays active, so the flag covers one
	/// transition only.
	/// </summary>
	public void ShowPanelFinished(AbstractTween at){
		var tween = at as Tween;
		Transform targetTransform = tween.target as Transform;
		
		if(targetTransform == TransformPanelSelectMode){
			// The select-mode intro has finished, so frame-rate sampling stops. The next
			// menu-state Update then computes the average.
			recordFps = false;
			
			Globals.sp.modeSelectScreen.StartModeAnimFinished();
		}
		else if(targetTransform == TransformPanelPlayScreen){
			Globals.sp.playScreenBehavior.OnShowFinished();
		}
		else if(targetTransform == TransformPanelTitleScreen){
			this.MainMenuShowFinished();
		}
		else if(targetTransform == TransformPanelStoreItems){
			if(!Globals.sp.playScreenBehavior.shouldShow){
				NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, false);
			}else{
				Globals.sp.playScreenBehavior.shouldShow = false;
			}
		}
		else if(targetTransform == TransformPanelStoreCoins){
			// The coin store sits above both the item store and the play screen, so each gets its
			// own shouldShow check.
			if(!Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.shouldShow){
				NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject, false);
			}else{
				Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.shouldShow = false;
			}

			if(!Globals.sp.playScreenBehavior.shouldShow){
				NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, false);
			}else{
				Globals.sp.playScreenBehavior.shouldShow = false;
			}
		}
		else if(targetTransform == TransformPanelItemsSelect){
			if(!Globals.sp.playScreenBehavior.shouldShow){
				NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, false);
			}else{
				Globals.sp.playScreenBehavior.shouldShow = false;
			}
		}
		else if(targetTransform == TransformPanelAchievementList){
			if(!Globals.sp.playScreenBehavior.shouldShow){
				NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, false);
			}else{
				Globals.sp.playScreenBehavior.shouldShow = false;
			}
		}
		else if(targetTransform == TransformPanelThemes){
			if(!Globals.sp.playScreenBehavior.shouldShow){
				NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, false);
			}else{
				Globals.sp.playScreenBehavior.shouldShow = false;
			}
		}
		else if(targetTransform == TransformPanelSlotMachine){
			Globals.sp.menuAdminBehavior.TheSlotMachineBehaviour.OnShowFinished();
		}
		else if(targetTransform == TransformPanelMessageBox){
			Globals.sp.menuAdminBehavior.TheMessageBoxBehaviour.OnShowFinished();
		}
		else if(targetTransform == TransformPanelCredits){
			// When Credits is up, Options is deactivated underneath it unless Options was flagged
			// to stay.
			if(!Globals.sp.menuAdminBehavior.TheOptionsBehaviour.shouldShow){
				NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelOptions.gameObject, false);
			}else{
				Globals.sp.menuAdminBehavior.TheOptionsBehaviour.shouldShow = false;
			}
		}
		else if(targetTransform == TransformPanelGoals){
			// Goals only consumes the play-screen flag and never deactivates the play screen.
			if(Globals.sp.playScreenBehavior.shouldShow){
				Globals.sp.playScreenBehavior.shouldShow = false;
			}
		}
	}
	
	/// <summary>
	/// Mirror of ShowPanel, with a shorter half-second ease-in by default. Completion is passed to
	/// ClosePanelFinished.
	/// </summary>
	public void ClosePanel(Transform panel, Vector3 toPosition, float delay = 0, float duration = 0.5f, EaseType easeType = EaseType.BackIn){
		PanelCurrentCloseTween = Go.to(
			panel,duration,
			new TweenConfig()
			.localPosition(
			new Vector3(
			toPosition.x,
			toPosition.y,
			panel.localPosition.z
			),false)
			.setDelay(delay)
			.setEaseType(easeType)
			.onComplete(this.ClosePanelFinished));
	}
	
	
	/// <summary>
	/// Runs when a close tween ends. It either deactivates the panel that slid away or lets the
	/// owning behaviour finish its own hide.
	/// </summary>
	public void ClosePanelFinished(AbstractTween at){
		var tween = at as Tween;
		Transform targetTransform = tween.target as Transform;
		
		if(targetTransform == TransformPanelSelectMode){
			Globals.sp.modeSelectScreen.Reset();
		}
		else if(targetTransform == TransformPanelPlayScreen){
			Globals.sp.playScreenBehavior.OnHideFinished();
		}
		else if(targetTransform == TransformPanelOptions){
			Globals.sp.menuAdminBehavior.TheOptionsBehaviour.OnHideFinished();
		}
		else if(targetTransform == TransformPanelCredits){
			NGUITools.SetActive(TransformPanelCredits.gameObject,false);
		}
		else if(targetTransform == TransformPanelAchievementList){
			Globals.sp.playScreenBehavior.TheAchievementListBehaviour.OnHideFinished();
		}
		else if(targetTransform == TransformPanelTitleScreen){
			NGUITools.SetActive(TransformPanelTitleScreen.gameObject,false);
		}
		else if(targetTransform == TransformPanelPaused){
			NGUITools.SetActive(TransformPanelPaused.gameObject,false);
		}
		else if(targetTransform == TransformPanelHelp){
			NGUITools.SetActive(TransformPanelHelp.gameObject,false);
		}
		else if(targetTransform == TransformPanelStoreItems){
			NGUITools.SetActive(TransformPanelStoreItems.gameObject,false);
		}
		else if(targetTransform == TransformPanelStoreCoins){
			NGUITools.SetActive(TransformPanelStoreCoins.gameObject,false);
		}
		else if(targetTransform == TransformPanelItemsSelect){
			NGUITools.SetActive(TransformPanelItemsSelect.gameObject,false);
		}
		else if(targetTransform == TransformPanelGoals
		|| targetTransform == Globals.sp.playScreenBehavior.TheGoalsBehaviour.GoContents.transform
		){
			Globals.sp.playScreenBehavior.TheGoalsBehaviour.OnHideFinished();
		}
		else if(targetTransform == TransformPanelBuy){
			Globals.sp.menuAdminBehavior.TheBuyBehaviour.OnHideFinished();
		}
		else if(targetTransform == TransformPanelThemes){
			Globals.sp.menuAdminBehavior.TheThemesBehaviour.OnHideFinished();
		}
		else if(targetTransform == TransformPanelSlotMachine){
			Globals.sp.menuAdminBehavior.TheSlotMachineBehaviour.OnHideFinished();
		}
		else if(targetTransform == TransformPanelMessageBox
		|| targetTransform == Globals.sp.menuAdminBehavior.TheMessageBoxBehaviour.GoContents.transform
		){
			Globals.sp.menuAdminBehavior.TheMessageBoxBehaviour.OnHideFinished();
		}
	}
	
	private void MainMenuShowFinished(){
		Globals.sp.facebookBehavior.CheckPendInvs();
	}
	
	/// <summary>
	/// Clears the game mode before showing the title screen, so menu code sees that no mode is
	/// chosen.
	/// </summary>
	public void StartMainMenu(float delay = 0){
		Globals.sp.gameMode = Globals.GameMode.None;
		ShowMainMenu(delay);
	}
	
	private void ShowMainMenu(float delay){
		// The panel must be active before tweening in, or it would slide while invisible.
		NGUITools.SetActive(TransformPanelTitleScreen.gameObject,true);
		ShowPanel(TransformPanelTitleScreen,positionShown,delay,1.0f,EaseType.BackOut);
		
		Globals.sp.audioManager.PlayWindowIn();
		
		// Menu music starts only the first time the menu appears, using the shared flag, so
		// returning to the menu does not restart the track.
		if(!Globals.sp.hasStartedMenuMusic){
			Globals.sp.hasStartedMenuMusic = true;
			Globals.sp.audioManager.PlayMenuMusic();
		}
		
		CheckShowChartBoostAd();
	}

	/// <summary>
	/// Shows an interstitial only when all three hold: not the old version, no coins bought, and
	/// the remote flag equal to 1. It also needs an ad to be cached, either through the local flag
	/// or the SDK check. The local flag is cleared after showing, so the next show depends on the
	/// SDK's cache.
	/// </summary>
	public void CheckShowChartBoostAd(){
		if(!Globals.sp.options.isOldVersion && !Globals.sp.options.haveBoughtCoins &&  OnlineOptions.showad3 == 1){
			if(hasCachedAd || ChartBoostAndroid.hasCachedInterstitial(null)){
				ChartBoostAndroid.showInterstitial(null);
				hasCachedAd = false;
			}
		}
	}
	
	private void StartSelectMode(){
		// Ignores the click while the buy panel is open.
		if(TransformPanelBuy.gameObject.activeInHierarchy){
			return;
		}
		
		// Also ignores it while the title screen is still closing, so a double tap cannot start a
		// second transition.
		if(Globals.sp.menuAdminBehavior.PanelCurrentCloseTween != null
		&& Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.state == TweenState.Running
		&& (Transform)Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.target == Globals.sp.menuAdminBehavior.TransformPanelTitleScreen
		){
			return;
		}
		
		// Activates the select panel, swaps the title out for it, and gives its show tween to the
		// mode screen so the screen can follow the intro. Frame-rate recording starts here and
		// stops when that show tween completes.
		NGUITools.SetActive(TransformPanelSelectMode.gameObject,true);
		ClosePanel(TransformPanelTitleScreen,positionHidden,0,0.5f,EaseType.BackIn);
		ShowPanel(TransformPanelSelectMode,positionShown,0,1.0f,EaseType.BackOut);
		Globals.sp.modeSelectScreen.SetShowHideTween(PanelCurrentShowTween);
		
		Globals.sp.audioManager.PlayWindowIn();
		
		recordFps = true;
		
		Globals.sp.modeSelectScreen.Activate();
		
		Globals.sp.menuAdminBehavior.CheckShowChartBoostAd();
	}
	
	/// <summary>
	/// Deactivates the mode screen before sliding it up, so it stops taking input during the close.
	/// </summary>
	private void HideSelectMode(){
		Globals.sp.modeSelectScreen.DeActivate();
		ClosePanel(TransformPanelSelectMode,positionHidden,0,0.5f,EaseType.BackIn);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Keys are read before the game-state check, so Escape still works during gameplay, for
		// example to pause.
		UpdateKeys ();
		
		if(Globals.sp.adminBehavior.gameState != AdminBehavior.GameState.Menu){
			return;
		}
		
		// One-shot graphics tuning. Samples are summed while recording, and on the first menu
		// frame after recording stops the average is applied. For example, 1200 summed over 40
		// frames gives 30, which is below 35, so blood splats are disabled. The auto-change flag
		// is then cleared so this never runs again.
		if(Globals.sp.options.allowAutoGfxChange){
			if(recordFps){
				averageFps += TheFpsLabel.theFrameRate;
				fpsFramecount++;
			}else{
				if(fpsFramecount > 0){
					averageFps = averageFps / fpsFramecount;
					
					if(averageFps  < FRAMERATE_LIMIT_AUTOSET_BLOODSPLATS){
						Globals.sp.options.showBloodSplats = false;
						Debug.Log("Low FPS. Disabling Blood Effects");
					}else{
						Globals.sp.options.showBloodSplats = true;
					}
					
					Globals.sp.options.allowAutoGfxChange = false;
					fpsFramecount = 0;
				}
			}
		}
		
		// A value above -1 means a mode has been chosen on the select screen.
		if(Globals.sp.modeSelectScreen.CheckLastSelection() > -1){
			if(!hasStartedHidingBackButton){
				int selectedMode = Globals.sp.modeSelectScreen.CheckLastSelection();
				
				// Set before the transition so later frames skip it. The select panel closes, and
				// the play screen shows for the chosen mode after a 0.4-second delay.
				hasStartedHidingBackButton = true;
				HideSelectMode();
				Globals.sp.playScreenBehavior.Show(selectedMode,0.4f);
				Globals.sp.playScreenBehavior.InitForShowing();
				Globals.sp.modeSelectScreen.DeActivate();
			}
			
			// Once the select screen reports that the selection has finished, the selection is
			// queried again with true. The guard is then cleared so a later selection can
			// transition again.
			if(Globals.sp.modeSelectScreen.CheckFinishedSelected(true)){
				
				Globals.sp.modeSelectScreen.CheckLastSelection(true);
				
				hasStartedHidingBackButton = false;
			}
		}
	}

	/// <summary>
	/// Destroys the named scene objects immediately, unloads unused assets and forces a collection.
	/// It then fades a full-screen sprite from transparent to white over one second, waits that
	/// second, and quits.
	/// </summary>
	IEnumerator QuitGame(){
		GameObject go = GameObject.Find("Zombies");
		UnityEngine.GameObject.DestroyImmediate(go);
		
		go = GameObject.Find("Zombie Dyings");
		UnityEngine.GameObject.DestroyImmediate(go);
		
		go = GameObject.Find("Audio Manager");
		UnityEngine.GameObject.DestroyImmediate(go);
		
		go = GameObject.Find("Blood Splats");
		UnityEngine.GameObject.DestroyImmediate(go);
		
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		SpriteFadeOut.color = new Color(1,1,1,0);
		NGUITools.SetActive(SpriteFadeOut.gameObject,true);
		Go.to(SpriteFadeOut,1.0f,new TweenConfig().colorProp("color",Color.white));

		yield return new WaitForSeconds(1.0f);

		Application.Quit();
	}
	
	private void UpdateKeys(){
			
		if(Input.GetKeyUp(KeyCode.Escape)){
			UpdateKeyEscape();
		}
		
		if(Input.GetKeyUp(KeyCode.Menu)){
			
		}
			
		// With Q, a shortcut acts on the first fully shown panel in this order. On the title it
		// presses Play, and on mode select it goes back. On the play screen it starts the game,
		// but only when no store, item or achievement overlay is active and the invite panel is
		// scaled to 0.1 or less, which this treats as closed.
		if(Input.GetKeyUp(KeyCode.Q)){
			if(TransformPanelTitleScreen.localPosition.x == 0){
				if(TransformPanelTitleScreen.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelTitleScreen.gameObject)){
					TheButtonManagerBehavior.ClickPlay();
					return;
				}
			}
		}
			
			if(TransformPanelSelectMode.localPosition.x == 0){
				if(TransformPanelSelectMode.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelSelectMode.gameObject)){
					TheButtonManagerBehavior.ClickBack();
					return;
				}
			}
		}
			
			if(TransformPanelPlayScreen.localPosition.x == 0){
				if(TransformPanelPlayScreen.localPosition.y == 0){
					if(NGUITools.GetActive(TransformPanelPlayScreen.gameObject)
					&& !NGUITools.GetActive(TransformPanelStoreItems.gameObject)
					&& !NGUITools.GetActive(TransformPanelStoreCoins.gameObject)
					&& !NGUITools.GetActive(TransformPanelItemsSelect.gameObject)
					&& !NGUITools.GetActive(TransformPanelAchievementList.gameObject)
					){
						if(Globals.sp.facebookBehavior.panelInvite.transform.localScale.x <= 0.1f){
							Globals.sp.playScreenBehavior.ButtonClickPlayGame();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Escape checks panels in priority order, and the first fully shown, active one handles it and
	/// returns. On the title it quits unless the buy panel is open. On every other panel it acts as
	/// that panel's back button.
	/// </summary>
	private void UpdateKeyEscape(){
		
		if(TransformPanelTitleScreen.localPosition.x == 0){
			if(TransformPanelTitleScreen.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelTitleScreen.gameObject) && !NGUITools.GetActive(TransformPanelBuy.gameObject)){
					StartCoroutine(QuitGame());
					return;
				}
			}
		}
		
		if(TransformPanelSelectMode.localPosition.x == 0){
			if(TransformPanelSelectMode.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelSelectMode.gameObject) && !NGUITools.GetActive(TransformPanelBuy.gameObject)){
					TheButtonManagerBehavior.ClickBack();
					return;
				}
			}
		}
		
		// Leaving the play screen for the menu needs every overlay panel inactive. It also needs
		// the invite and daily-share panels not at full scale, because a scale of exactly one
		// marks them as open.
		if(TransformPanelPlayScreen.localPosition.x == 0){
			if(TransformPanelPlayScreen.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelPlayScreen.gameObject)
				&& !NGUITools.GetActive(TransformPanelStoreItems.gameObject)
				&& !NGUITools.GetActive(TransformPanelStoreCoins.gameObject)
				&& !NGUITools.GetActive(TransformPanelItemsSelect.gameObject)
				&& !NGUITools.GetActive(TransformPanelAchievementList.gameObject)
				&& !NGUITools.GetActive(TransformPanelGoals.gameObject)
				&& !NGUITools.GetActive(TransformPanelBuy.gameObject)
				&& !NGUITools.GetActive(TransformPanelThemes.gameObject)
				&& !NGUITools.GetActive(TransformPanelSlotMachine.gameObject)
				&& !NGUITools.GetActive(TransformPanelMessageBox.gameObject)
				&& Globals.sp.facebookBehavior.panelInvite.transform.localScale != Vector3.one
				&& Globals.sp.playScreenBehavior.PanelShareDaily.transform.localScale != Vector3.one
				){
					Globals.sp.playScreenBehavior.ButtonClickExitToMenu();
					return;
				}
			}
		}
		
		if(TransformPanelOptions.localPosition.x == 0){
			if(TransformPanelOptions.localPosition.y == 0){
				// Options yields to Credits when both are active, so Escape closes the top panel
				// first.
				if(NGUITools.GetActive(TransformPanelOptions.gameObject) && !NGUITools.GetActive(TransformPanelCredits.gameObject)){
					TheOptionsBehaviour.ClickedBack();
					return;
				}
			}
		}
		
		if(TransformPanelCredits.localPosition.x == 0){
			if(TransformPanelCredits.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelCredits.gameObject)){
					TheButtonManagerBehavior.ClickCreditsBack();
					return;
				}
			}
		}
		
		if(TransformPanelStoreItems.localPosition.x == 0){
			if(TransformPanelStoreItems.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelStoreItems.gameObject)){
					Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.ButtonClickBack();
					return;
				}
			}
		}
		
		if(TransformPanelStoreCoins.localPosition.x == 0){
			if(TransformPanelStoreCoins.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelStoreCoins.gameObject)){
					Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.ButtonClickBack();
					return;
				}
			}
		}
		
		if(TransformPanelItemsSelect.localPosition.x == 0){
			if(TransformPanelItemsSelect.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelItemsSelect.gameObject)){
					Globals.sp.playScreenBehavior.TheItemsSelectBehaviour.ButtonClickBack();
					return;
				}
			}
		}
		
		if(TransformPanelAchievementList.localPosition.x == 0){
			if(TransformPanelAchievementList.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelAchievementList.gameObject)){
					Globals.sp.playScreenBehavior.TheAchievementListBehaviour.ButtonBack();
			
					return;
				}
			}
		}
		
		// Goals is checked by active state alone, without position, so Escape closes it even
		// mid-tween.
		if(NGUITools.GetActive(TransformPanelGoals.gameObject)){
			Globals.sp.playScreenBehavior.TheGoalsBehaviour.ButtonBack();
			return;
		}
		
		if(TransformPanelHelp.localPosition.x == 0){
			if(TransformPanelHelp.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelHelp.gameObject)){
					TheButtonManagerBehavior.ClickHelpBack();
					return;
				}
			}
		}
		
		if(TransformPanelBuy.localPosition.x == 0){
			if(TransformPanelBuy.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelBuy.gameObject)){
					TheBuyBehaviour.ButtonBack();
					return;
				}
			}
		}
		
		if(TransformPanelThemes.localPosition.x == 0){
			if(TransformPanelThemes.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelThemes.gameObject)){
					TheThemesBehaviour.ButtonBack();
					return;
				}
			}
		}
		
		if(TransformPanelSlotMachine.localPosition.x == 0){
			if(TransformPanelSlotMachine.localPosition.y == 0){
				if(NGUITools.GetActive(TransformPanelSlotMachine.gameObject)){
					TheSlotMachineBehaviour.ButtonBack();
					return;
				}
			}
		}
		
		// If no panel claimed the key, close an open invite or share popup. Failing that, pause
		// when in gameplay.
		if(Globals.sp.facebookBehavior.panelInvite.transform.localScale == Vector3.one){
			Globals.sp.facebookBehavior.ButtonCloseInvite();
		}
		else if(Globals.sp.playScreenBehavior.PanelShareDaily.transform.localScale == Vector3.one){
			Globals.sp.playScreenBehavior.ButtonCloseShare();
		}
		else if(Globals.sp.adminBehavior.gameState == AdminBehavior.GameState.Gameplay){
			Globals.sp.ingameButtonBehavior.ButtonClickPause();
		}
	}
	
	public void OniTweenObjectShowComplete(int id){
		switch(id){
		case 0:
			break;
		case 1:
			break;
		case 2:
			break;
		case 3:
			Globals.sp.modeSelectScreen.Activate();
			break;
		}
	}
	
	public void OniTweenObjectHideComplete(int id){
		switch(id){
		case 0:
			break;
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		}
	}
	
	void OnApplicationPause(bool paused) {
		if (paused)
		{
		}
		else
		{
		}
	}
	
	/// <summary>
	/// The buyer bonus check runs even when StartSelectMode ignores the click.
	/// </summary>
	public void ClickedPlay(){
		StartSelectMode();
		
		Globals.sp.adminBehavior.CheckBuyerBonus();
	}
	
	public void ClickedBack(){
		// Ignores the click while the select panel is already closing from an earlier back press.
		if(Globals.sp.menuAdminBehavior.PanelCurrentCloseTween != null
		&& Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.state == TweenState.Running
		&& (Transform)Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.target == Globals.sp.menuAdminBehavior.TransformPanelSelectMode
		){
			return;
		}
		
		HideSelectMode();
		ShowMainMenu(0);
		// Reset so that the next mode chosen after returning to the menu triggers the play-screen
		// hand-off again.
		hasStartedHidingBackButton = false;
	}
	
	/// <summary>
	/// Same guards as StartSelectMode. Options is snapped to the hidden spot before activation, so
	/// it always slides in from the top.
	/// </summary>
	public void ClickedOptions(){
		if(TransformPanelBuy.gameObject.activeInHierarchy){
			return;
		}
		
		if(Globals.sp.menuAdminBehavior.PanelCurrentCloseTween != null
		&& Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.state == TweenState.Running
		&& (Transform)Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.target == Globals.sp.menuAdminBehavior.TransformPanelTitleScreen
		){
			return;
		}
		
		TransformPanelOptions.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelOptions.localPosition.z);
		NGUITools.SetActive(TransformPanelOptions.gameObject,true);
		TheOptionsBehaviour.Show();
		ClosePanel(TransformPanelTitleScreen,positionHidden,0,0.5f,EaseType.BackIn);
		ShowPanel(TransformPanelOptions,positionShown,0,1.0f,EaseType.BackOut);
		Globals.sp.audioManager.PlayWindowIn();
	}
	
	/// <summary>
	/// Same guards and snap as ClickedOptions. The help behaviour is told to show after the tweens
	/// start.
	/// </summary>
	public void ClickedHelp(){
		if(TransformPanelBuy.gameObject.activeInHierarchy){
			return;
		}
		
		if(Globals.sp.menuAdminBehavior.PanelCurrentCloseTween != null
		&& Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.state == TweenState.Running
		&& (Transform)Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.target == Globals.sp.menuAdminBehavior.TransformPanelTitleScreen
		){
			return;
		}
		
		TransformPanelHelp.localPosition = kTools.sp.GetVector3WithCustomZ(positionHidden,TransformPanelHelp.localPosition.z);
		NGUITools.SetActive(TransformPanelHelp.gameObject,true);
		ClosePanel(TransformPanelTitleScreen,positionHidden,0,0.5f,EaseType.BackIn);
		ShowPanel(TransformPanelHelp,positionShown,0,1.0f,EaseType.BackOut);
		Globals.sp.audioManager.PlayWindowIn();
		TheHelpBehaviour.Show();
	}
	
	/// <summary>
	/// Truncates toward zero, then doubles. For example, 7.9 gives 14 and -3.5 gives -6.
	/// </summary>
	int IntParse(float theFloat){
		int theInt = (int)theFloat;
		return theInt*2;
	}
	
	/// <summary>
	/// Ignores repeat presses while Credits is closing. Otherwise it flags Options to stay, makes
	/// Options active again underneath, and slides Credits away, and ClosePanelFinished then
	/// deactivates Credits.
	/// </summary>
	public void ClickCreditsBack(){
		if(Globals.sp.menuAdminBehavior.PanelCurrentCloseTween != null
		&& Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.state == TweenState.Running
		&& (Transform)Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.target == Globals.sp.menuAdminBehavior.TransformPanelCredits
		){
			return;
		}
		
		Globals.sp.menuAdminBehavior.TheOptionsBehaviour.shouldShow = true;
		NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelOptions.gameObject,true);
		Globals.sp.menuAdminBehavior.TheOptionsBehaviour.HideMessageBox();
		Globals.sp.menuAdminBehavior.ClosePanel(Globals.sp.menuAdminBehavior.TransformPanelCredits,Globals.sp.menuAdminBehavior.positionHidden,0,0.5f,EaseType.BackIn);
		
		Globals.sp.audioManager.PlayWindowIn();
	}
	
	/// <summary>
	/// Slides Help away and brings the title back through StartMainMenu, which also clears the game
	/// mode.
	/// </summary>
	public void ClickHelpBack(){
		if(PanelCurrentCloseTween != null
		&& PanelCurrentCloseTween.state == TweenState.Running
		&& (Transform)PanelCurrentCloseTween.target == TransformPanelHelp
		){
			return;
		}
		
		ClosePanel(TransformPanelHelp,positionHidden,0,0.5f,EaseType.BackIn);
		StartMainMenu();
	}

	/// <summary>
	/// Opens the game's Facebook page, and on Google Play builds also logs the tap to analytics.
	/// </summary>
	public void ClickFacebookLink(){
		Application.OpenURL("http://facebook.com/zombiesandtrains");

		if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay){
			FlurryAndroid.logEvent("Tapped - Facebook");
		}
	}
	
	/// <summary>
	/// The buy screen opens with its full header text, and not while it is already open or while
	/// the title is still closing.
	/// </summary>
	public void ClickBuy(){
		if(TransformPanelBuy.gameObject.activeInHierarchy){
			return;
		}
		
		if(PanelCurrentCloseTween != null
		&& PanelCurrentCloseTween.state == TweenState.Running
		&& (Transform)PanelCurrentCloseTween.target == TransformPanelTitleScreen
		){
			return;
		}
		
		TheBuyBehaviour.Show(Globals.sp.GameTextCore.GetText("buy header full"),false,false);
	}
	
	/// <summary>
	/// Ouya quits here, because the button was relabelled as exit in Awake. Without internet it
	/// shows an alert instead. Otherwise it opens the store page that matches the build's platform.
	/// </summary>
	public void ClickMoreGames(){
		if(TransformPanelBuy.gameObject.activeInHierarchy){
			return;
		}
		
		if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Ouya){
			Application.Quit();
		}else if(Application.internetReachability == NetworkReachability.NotReachable){
			EtceteraAndroid.showAlert(Globals.sp.GameTextCore.GetText("internet unavailable"),string.Empty,Globals.sp.GameTextCore.GetText("OK"));
		}else if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay){
			Application.OpenURL ("market://search?q=pub:\"Norvitia Games\"");
		}else if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon){
			Application.OpenURL("amzn://apps/android?p=com.dragonhead.android.zombiesandtrains&showAll=1");
		}else if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung){
			Application.OpenURL("samsungapps://SellerDetail/ger69kwtfu");
		}else if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook){
			// For Nook, the Unity player's current activity is fetched and passed to a Java
			// more-games helper. Both Java handles are released by their using blocks.
			AndroidJavaObject activity;
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			}
			using(AndroidJavaObject moreGames = new AndroidJavaObject("com.toystudio.moregames.MoreGames", activity) )
			{
				moreGames.Call("showMoreGamesPage");
			}
		}
		
		// Only Google Play builds log the tap, and they log it whichever branch above ran.
		if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay){
			FlurryAndroid.logEvent("Tapped - More Games");
		}
	}
}
