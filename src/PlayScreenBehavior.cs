using Norvitia;
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;



public class PlayScreenBehavior : MonoBehaviour 
{
    public const string LB_GRP = "grp.";
    public const string LB_ARCADE = "arcade.";
    public const string LB_WAVE = "wave.";
    public const string LB_CROSSING = "crossing.";
    public const string LB_SLAUGHTER = "slaughter.";
    public const string LB_KILLS = "kills";
    public const string LB_SCORE = "score";

    public const string LB_ARCADE_SCORE = "grp.arcade.score";
    public const string LB_ARCADE_KILLS = "grp.arcade.kills";
    public const string LB_WAVE_SCORE = "grp.wave.score";
    public const string LB_WAVE_KILLS = "grp.wave.kills";
    public const string LB_CROSSING_SCORE = "grp.crossing.score";
    public const string LB_CROSSING_KILLS = "grp.crossing.kills";
    public const string LB_SLAUGHTER_SCORE = "grp.slaughter.score";
    public const string LB_SLAUGHTER_KILLS = "grp.slaughter.kills";
    public const string screenshotFilename = "zat_share_image.png";
    private GameObject screenPlayScreen;
    public UILabel spriteTextKills;
    public UILabel spriteTextTotalScore;
    public UILabel spriteTextPengs;
    public UILabel spriteTextTotalScoreLabel;
    public UILabel spriteTextKillsLabel;
    public UISlicedSprite spriteBlackBackground;
    public Globals.GameMode gameMode;
    private int countTotals = 0;
    private int totalsZombiesKilled = 0;
    private int gameScore = 0;
    private int comboBonus = 0;
    private int newPengs = 0;
    private int rankBonus = 0;
    private int totalScore = 0;
    private Vector3 screenHidePosition = new Vector3(0.0f, 900.0f, -1f);
    private kTimer timerGameOver = new kTimer();
    private kTimer timerGameOverMusic;
    private bool isGameOverFinished = true;
    private bool temporarilyStopForNewRank = false;
    private bool itsGameOver = false;
    private bool clickedPlay = false;
    private bool abortHidingLevelUpWindow = false;
    private bool playerClickedPlayBeforeCountingWasDone = false;
	
		public GameObject GoButtonTwitter;
		public GameObject GoButtonFacebook;
		public GameObject PanelShareDaily;
		public Transform transformTwitterButton;
		private Tween tweenClosingShareMessagebox;

    public GameObject ButtonBack;
    public GoalsBehaviour TheGoalsBehaviour;
    public AchievementListBehaviour TheAchievementListBehaviour;
    public StoreItemsBehaviour TheStoreItemsBehaviour;
    public ItemsSelectBehaviour TheItemsSelectBehaviour;
    public UILabel LabelItems;
    public GameObject ButtonItem1;
    public GameObject ButtonItem2;
    public GameObject ButtonItem3;
    public GameObject ButtonFriends;
    public UILabel LabelButtonAchievements;
    public Transform NewBestScore;
    public Transform NewBestKills;
    public GameObject PanelMessageBox;
    public UILabel ButtonPlayLabel;
    public UILabel LabelTips;
    public UILabel LabelMessageBox;
    public UISprite SpriteSlot1;
    public UISprite SpriteSlot2;
    public UISprite SpriteSlot3;
    public UILabel labelCrossingYouWon;
    public Transform transformStoreButton;
    public bool shouldShow;
    public GameObject GoCoinsParent;
    public GameObject GoButtonPlay;
    public UILabel LabelMessageBoxOK;
    public GameObject PanelMessageBoxOK;
    public bool showingMessageBoxOK;
    public bool hasCachedAd;
    public LevelUpBehavior levelUpBehavior;



    public void Start()
    {
        screenPlayScreen = this.gameObject;

        iTween.Init(screenPlayScreen);
        screenPlayScreen.transform.position = screenHidePosition;

        timerGameOverMusic = new kTimer();
        itsGameOver = false;
        Clear();

				PanelShareDaily.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);


        if (NorvitiaPlatform.platformType != NorvitiaPlatform.PlatformType.Amazon)
        {
            LabelButtonAchievements.text = Globals.sp.GameTextCore.GetText("ACHIEVEMENTS");
            LabelButtonAchievements.MarkAsChanged();
            LabelButtonAchievements.MakePositionPerfect();

            LocalizeText lt = LabelButtonAchievements.GetComponent<LocalizeText>();
            if (lt != null)
            {
                lt.TextID = "ACHIEVEMENTS";
            }
        }

        HideMessageBox();
        CloseMessageBoxOK();

        if (LabelTips != null)
        {
            LabelTips.transform.localScale = Globals.ZeroVector3;
        }
    }

    public bool HasBelowIos5()
    {
        string iosString = SystemInfo.operatingSystem;

        if (iosString.Contains("iPhone OS 1") == true)
        {
            return true;
        }
        if (iosString.Contains("iPhone OS 2") == true)
        {
            return true;
        }
        if (iosString.Contains("iPhone OS 3") == true)
        {
            return true;
        }
        if (iosString.Contains("iPhone OS 4") == true)
        {
            return true;
        }

        return false;
    }

    public bool HasBelowIos6()
    {
        string iosString = SystemInfo.operatingSystem;

        if (iosString.Contains("iPhone OS 1") == true)
        {
            return true;
        }
        if (iosString.Contains("iPhone OS 2") == true)
        {
            return true;
        }
        if (iosString.Contains("iPhone OS 3") == true)
        {
            return true;
        }
        if (iosString.Contains("iPhone OS 4") == true)
        {
            return true;
        }
        if (iosString.Contains("iPhone OS 5") == true)
        {
            return true;
        }

        return false;
    }

    private void Clear()
    {
        this.countTotals = 0;
        this.totalsZombiesKilled = 0;
        this.gameScore = 0;
        this.comboBonus = 0;
        this.rankBonus = 0;
        this.totalScore = 0;

        temporarilyStopForNewRank = false;
        clickedPlay = false;

        spriteTextKillsLabel.text = Globals.sp.GameTextCore.GetText("KILLS FIELD");
        spriteTextKills.text = "[FFFFFF]0";

        spriteTextTotalScore.text = "0";
        if (Globals.sp.gameMode == Globals.GameMode.Crossing && Globals.sp.currentGameMode.GetZombieWinner() != null)
        {
            spriteTextTotalScore.text = "[888888]" + Globals.sp.GameTextCore.GetText("FAILED");
        }
    }

    private void HideMessageBox()
    {
        NGUITools.SetActive(PanelMessageBox, false);
    }

    private void ShowMessageBox()
    {
        int pengs = (Globals.sp.options.pengs / 1000) * 1000;
        LabelMessageBox.text = Globals.sp.GameTextCore.GetText("YOU HAVE COINS").Replace("#", pengs.ToString ("###,###,###0").Trim ());

        NGUITools.SetActive(PanelMessageBox, true);
    }

    public Globals.GameMode GetGameMode()
    {
        return gameMode;
    }

    public string GetGameModeLeaderBoardsString()
    {
        string result = PlayScreenBehavior.LB_GRP;
        switch (this.GetGameMode())
        {
            case Globals.GameMode.Normal:
                result += PlayScreenBehavior.LB_ARCADE;
                break;
            case Globals.GameMode.Wave:
                result += PlayScreenBehavior.LB_WAVE;
                break;
            case Globals.GameMode.Crossing:
                result += PlayScreenBehavior.LB_CROSSING;
                break;
            case Globals.GameMode.Slaughter:
                result += PlayScreenBehavior.LB_SLAUGHTER;
                break;
        }
        return result;
    }

    public void InitForShowing()
    {
        
    }

    public void ButtonClickPlayGame()
    {
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelItemsSelect.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelAchievementList.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelGoals.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelThemes.gameObject))
        {
            return;
        }
				if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject))
				{
					return;
				}

        if (!isGameOverFinished)
        {
            playerClickedPlayBeforeCountingWasDone = true;
            return;
        }
        else
        {
            playerClickedPlayBeforeCountingWasDone = false;
        }
        
        
        if (clickedPlay)
        {
            return;
        }

        if (Globals.sp.menuAdminBehavior.PanelCurrentCloseTween != null && Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.state == TweenState.Running && Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.target == Globals.sp.menuAdminBehavior.TransformPanelPlayScreen)
        {
            return;
        }

        this.clickedPlay = true;
        this.Hide();

        Globals.sp.audioManager.PlayWindowIn();
        Globals.sp.menuAdminBehavior.HideMainMenuZombies();
    }

    public void ButtonClickExitToMenu()
    {
        if (this.clickedPlay)
        {
            return;
        }
        if (!isGameOverFinished)
        {
            return;
        }

        if (Globals.sp.menuAdminBehavior.PanelCurrentCloseTween != null && Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.state == TweenState.Running && Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.target == Globals.sp.menuAdminBehavior.TransformPanelPlayScreen)
        {
            return;
        }

        Globals.sp.adminBehavior.HideGUI();
        this.clickedPlay = false;
        this.Hide();

        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelSelectMode.gameObject, true);
        Globals.sp.menuAdminBehavior.ShowPanel(Globals.sp.menuAdminBehavior.TransformPanelSelectMode, Globals.sp.menuAdminBehavior.positionShown, 0f, 1f, EaseType.SineOut);
        Globals.sp.modeSelectScreen.SetShowHideTween(Globals.sp.menuAdminBehavior.PanelCurrentShowTween);
        Globals.sp.modeSelectScreen.Activate();
        Globals.sp.audioManager.PlayWindowIn();
        Globals.sp.menuAdminBehavior.ShowMainMenuZombies();
        Globals.sp.menuAdminBehavior.CheckShowChartBoostAd();
    }

    public void ButtonCloseShare()
    {
			if (tweenClosingShareMessagebox != null) 
			{
				if (tweenClosingShareMessagebox.state != TweenState.Running)
				{
					tweenClosingShareMessagebox = Go.to(PanelShareDaily.transform, 0.3f, new TweenConfig().scale(0.001f, false).setEaseType(EaseType.SineIn));
				}
			}
			else
			{
				tweenClosingShareMessagebox = Go.to(PanelShareDaily.transform, 0.3f, new TweenConfig().scale(0.001f, false).setEaseType(EaseType.SineIn));
			}
			
			transformTwitterButton.localScale = Vector3.one;
    }

    public void ButtonDailyShare()
    {
        if (AbortShare() == true)
        {
            return;
        }

        bool isUnityEditor = false;

#if UNITY_EDITOR
        isUnityEditor = true;
#endif

        if (!ButtonDailyShareAndroid(isUnityEditor))
        {
            return;
        }

        Go.to(PanelShareDaily.transform, 0.3f, new TweenConfig().scale(1.0f).setEaseType(EaseType.SineOut).setDelay(0.2f));
    }

    private bool ButtonDailyShareAndroid(bool isUnityEditor)
    {
        if (OnlineOptions.allowFB == 0)
        {
            return false;
        }
        if (Globals.sp.options.enableFacebook == false)
        {
            return false;
        }
        if (Globals.sp.facebookBehavior.IsFacebookEnabledOnDevice() == false && isUnityEditor == false)
        {
            Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Globals.sp.GameTextCore.GetText("need fb for share"));
            return false;
        }
        if (Globals.sp.facebookBehavior.IsSessionValid() == false && isUnityEditor == false)
        {
            Globals.sp.facebookBehavior.Login(true);
            return false;
        }
				
				
				
				PanelShareDaily.transform.FindChild("LabelHeading").GetComponent<UILabel>().text = Globals.sp.GameTextCore.GetText("daily share heading facebook");
				PanelShareDaily.transform.FindChild("LabelHeading").GetComponent<UILabel>().MarkAsChanged();
				Transform shareButton = PanelShareDaily.transform.FindChild("ButtonShare").transform;
				shareButton.localPosition = new Vector3(0f, 0f, shareButton.localPosition.z);
				PanelShareDaily.transform.FindChild("ButtonFacebook").transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
				PanelShareDaily.transform.FindChild("ButtonTwitter").transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

        return true;
    }

    private bool ButtonDailyShareIOS(bool isUnityEditor)
    {
        return false;
    }

    public void HideShareMessagebox()
    {
        ButtonCloseShare();
    }

    public void ButtonShareToFacebook()
    {
        if (!Globals.sp.facebookBehavior.IsFacebookEnabledOnDevice())
        {
            Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Globals.sp.GameTextCore.GetText("need fb for share"));
            return;
        }
        if (Globals.sp.facebookBehavior.IsSessionValid() == false)
        {
            Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Globals.sp.GameTextCore.GetText("need fb for share"));
                return;
            
        }

        string text = Globals.sp.GameTextCore.GetText("tweet message").Replace("#", spriteTextKills.text.ToUpper().Replace("[FFFFFF]", string.Empty).Trim());
        Globals.sp.facebookBehavior.FacebookPostShareKills(text);
    }
	
	public void ButtonShareToTwitter()
	{
	}	

    private bool AbortShare()
    {
        if (isGameOverFinished == false)
        {
            return true;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelGoals.gameObject))
        {
            return true;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject))
        {
            return true;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelAchievementList.gameObject))
        {
            return true;
        }
        return false;
    }

    public void ButtonClickStore()
    {
        if (this.clickedPlay)
        {
            return;
        }

        if (!isGameOverFinished)
        {
            return;
        }
			if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject))
			{
        return;
			}
			if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelAchievementList.gameObject))
			{
                return;
			}
			if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelThemes.gameObject))
			{
				return;
			}
			if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelGoals.gameObject))
			{
				return;
			}
        if (Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.localPosition.x != Globals.sp.menuAdminBehavior.positionShownPlayScreen.x ||
            Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.localPosition.y != Globals.sp.menuAdminBehavior.positionShownPlayScreen.y ||
            !NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject))
        {
            return;
        }
				
				Globals.sp.zombieEmitterBehavior.Clear(true);

        shouldShow = false;

        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject, true);
        Globals.sp.menuAdminBehavior.TransformPanelStoreItems.localPosition = kTools.sp.GetVector3WithCustomZ(Globals.sp.menuAdminBehavior.positionHidden, Globals.sp.menuAdminBehavior.TransformPanelStoreItems.localPosition.z);
        Globals.sp.menuAdminBehavior.ShowPanel(Globals.sp.menuAdminBehavior.TransformPanelStoreItems, Globals.sp.menuAdminBehavior.positionShown, 0f, 1f, EaseType.SineOut);
        TheStoreItemsBehaviour.Show();
        NGUITools.SetActive(ButtonBack, false);
				Globals.sp.audioManager.PlayWindowIn();
    }

    public void ButtonClickAchievements()
    {
        if (this.clickedPlay)
        {
            return;
        }

        if (!isGameOverFinished)
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelAchievementList.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelGoals.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelThemes.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject))
        {
            return;
        }
        if (Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.localPosition.x != Globals.sp.menuAdminBehavior.positionShownPlayScreen.x ||
            Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.localPosition.y != Globals.sp.menuAdminBehavior.positionShownPlayScreen.y ||
            !NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject))
        {
            return;
        }

				Globals.sp.zombieEmitterBehavior.Clear(true);

        shouldShow = false;

        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelAchievementList.gameObject, true);
        Globals.sp.menuAdminBehavior.TransformPanelAchievementList.localPosition = kTools.sp.GetVector3WithCustomZ(Globals.sp.menuAdminBehavior.positionHidden, Globals.sp.menuAdminBehavior.TransformPanelAchievementList.localPosition.z);
        Globals.sp.menuAdminBehavior.ShowPanel(Globals.sp.menuAdminBehavior.TransformPanelAchievementList, Globals.sp.menuAdminBehavior.positionShown, 0f, 1f, EaseType.SineOut);
        TheAchievementListBehaviour.Show();

        NGUITools.SetActive(ButtonBack, false);

        Globals.sp.audioManager.PlayWindowIn();
    }

    public void ButtonClickGoals()
    {
        if (this.clickedPlay)
        {
            return;
        }

        if (!isGameOverFinished)
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelGoals.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelThemes.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelAchievementList.gameObject))
        {
            return;
        }
        if (Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.localPosition.x != Globals.sp.menuAdminBehavior.positionShownPlayScreen.x ||
            Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.localPosition.y != Globals.sp.menuAdminBehavior.positionShownPlayScreen.y ||
            !NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject))
        {
            return;
        }   
				
				
				Globals.sp.zombieEmitterBehavior.Clear(true);

        shouldShow = false;

        TheGoalsBehaviour.GoContents.transform.localPosition = kTools.sp.GetVector3WithCustomZ(Vector3.zero, TheGoalsBehaviour.GoContents.transform.localPosition.z);

        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelGoals.gameObject, true);
        Globals.sp.menuAdminBehavior.ShowPanel(TheGoalsBehaviour.GoContents.transform, -Globals.sp.menuAdminBehavior.positionHidden, 0f, 1f, EaseType.SineOut);
        TheGoalsBehaviour.Show();

        NGUITools.SetActive(ButtonBack, false);

        Globals.sp.audioManager.PlayWindowIn();
    }
		
		public void ButtonClickThemes()
		{
			Globals.sp.zombieEmitterBehavior.Clear(true);
			Globals.sp.menuAdminBehavior.TheThemesBehaviour.Show(true);
		}

    public void ButtonEquipItem1()
    {
        OpenEquipItem(0);
    }
		
		public void ButtonEquipItem2()
		{
			OpenEquipItem(1);
		}
		
		public void ButtonEquipItem3()
		{
			OpenEquipItem(2);
		}
		
		public void OpenSlotMachine()
		{
			

			Globals.sp.zombieEmitterBehavior.Clear(true);

			Globals.sp.menuAdminBehavior.TheSlotMachineBehaviour.Show();

		}

    public void ShowMessageBoxOK(string message)
    {
        LabelMessageBoxOK.text = message.ToUpper();
        showingMessageBoxOK = true;
        NGUITools.SetActive(PanelMessageBoxOK, true);
    }

    public void CloseMessageBoxOK()
    {
        showingMessageBoxOK = false;
        NGUITools.SetActive(PanelMessageBoxOK, false);
    }

    public void ButtonMessageBoxOKClose()
    {
        CloseMessageBoxOK();
    }
		
		public void SentTwitter()
		{
			StartCoroutine(CheckForrigeGang());
		}
		
		private IEnumerator CheckForrigeGang()
		{
			string theResult = "Failed";
			
			WWW www = new WWW("http://www.game-time.example/time.php");
			yield return www;

				
			if (www != null && www.text != string.Empty)						
			{
				try
				{
					string[] values = www.text.Split ('-');
					www.Dispose();
					www = null;
					
					string theGang = values[0] + values[1] + values[2];
					int theMini = int.Parse(values[3]);
					
					int theHours = 24 - theMini;
					
					if (Globals.sp.options.forrigeGang != theGang)
					{
						theResult = "Got Daily Bonus";
						Globals.sp.options.forrigeGang = theGang;
						
						Globals.sp.options.pengs = Globals.sp.options.pengs + OnlineOptions.rewardShareDaily;
						Globals.sp.options.Save();
						
						spriteTextPengs.text = Globals.sp.options.pengs.ToString ("###,###,###0").Trim ();
						
						
						Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Globals.sp.GameTextCore.GetText("thanks sharing message").Replace("#", theHours.ToString()).Replace("$", OnlineOptions.rewardShareDaily.ToString("0,000")));
					}
					else
					{
						theResult = "No Daily Bonus";
						Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Globals.sp.GameTextCore.GetText("thanks sharing message nobonus").Replace("#", theHours.ToString()));
					}
				}
				catch(Exception e)
				{
					
				}
			}
			else if (www != null) www.Dispose();
			
			Dictionary<string,string> event_params = new Dictionary<string,string>();
			event_params.Add("Result", theResult);
			
			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay)
			{
				FlurryAndroid.logEvent("Sent Twitter - Kills", event_params);
			}

			yield return null;

		}
		
		private IEnumerator TwitterScreenshot()

		{
			transformTwitterButton.localScale = Globals.ZeroVector3;
			GoCoinsParent.transform.localScale = Globals.ZeroVector3;
			Vector3 socialpos = Globals.sp.facebookBehavior.panelSocialBar.localPosition; 
			Globals.sp.facebookBehavior.panelSocialBar.localPosition = new Vector3(2000f, 2000f, 0f);
			
			yield return new WaitForEndOfFrame();
			base.StartCoroutine(TakeScreenshotAndroid(screenshotFilename));
			yield return new WaitForSeconds(1.0f);
				
			transformTwitterButton.localScale = Vector3.one;
			GoCoinsParent.transform.localScale = Vector3.one;
			Globals.sp.facebookBehavior.panelSocialBar.localPosition = socialpos;
			
			yield return new WaitForEndOfFrame();

			yield return null;

			Go.to(PanelShareDaily.transform, 0.3f, new TweenConfig().scale(1.0f).setEaseType(EaseType.SineOut).setDelay(0.2f));
		}
		
		private IEnumerator TakeScreenshotAndroid(string filename)
		{
			yield return new WaitForEndOfFrame();
			int width = UnityEngine.Screen.width;
			int height = UnityEngine.Screen.height;
			Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
			tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
			tex.Apply ();
			byte[] bytes = tex.EncodeToPNG ();
			UnityEngine.Object.Destroy (tex);
			File.WriteAllBytes (Application.persistentDataPath + "/" + filename, bytes);
		}

    public void OpenEquipItem(int theItem)
    {
        if (this.clickedPlay)
        {
            return;
        }

        if (!isGameOverFinished)
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelItemsSelect.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelGoals.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelThemes.gameObject))
        {
            return;
        }
        if (NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject))
        {
            return;
        }
        if (Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.localPosition.x != 0f ||
            Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.localPosition.y != 0f ||
            !NGUITools.GetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject))
        {
            return;
        }
				
        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelItemsSelect.gameObject, true);
        Globals.sp.menuAdminBehavior.TransformPanelItemsSelect.localPosition = kTools.sp.GetVector3WithCustomZ(Globals.sp.menuAdminBehavior.positionHidden, Globals.sp.menuAdminBehavior.TransformPanelItemsSelect.localPosition.z);
        Globals.sp.menuAdminBehavior.ShowPanel(Globals.sp.menuAdminBehavior.TransformPanelItemsSelect, Globals.sp.menuAdminBehavior.positionShown, 0f, 1f, EaseType.SineOut);
        TheItemsSelectBehaviour.Show(theItem);

        NGUITools.SetActive(ButtonBack, false);

        Globals.sp.audioManager.PlayWindowIn();
    }

    private void PrepareMenuShowing()
    {
    }

    private void PrepareGameOverShowing()
    {
    }

    void Update()
    {
        UpdateGameOver();
    }

    public void AddExtra(int extra)
    {
        StartCoroutine(AddUpExtra(extra));
    }

    private IEnumerator AddUpExtra(int extra)
    {
        float delta = 0.0f;
        float bonus = 0.0f;

        if (delta < 1.0f)
        {
            delta = 1.0f;
        }

        float realSec = Time.realtimeSinceStartup;

        while(bonus < extra)
        {
            delta = (Time.realtimeSinceStartup - realSec) / 1.0f;

            bonus = delta * extra;

            spriteTextPengs.text = (Globals.sp.options.pengs + (int)(bonus)).ToString("###,###,###0").Trim();

            if(bonus < extra)
            {
                yield return null;
            }
            else
            {
                bonus = extra;
                break;
            }
        }

        Globals.sp.options.pengs += extra;

        spriteTextPengs.text = Globals.sp.options.pengs.ToString("###,###,###0").Trim();
    }

    private void UpdateGameOver()
    {
        this.timerGameOverMusic.Update();
        if (this.timerGameOverMusic.IsRunning() && timerGameOverMusic.done)
        {
            this.timerGameOverMusic.Stop();
        }
        if (this.countTotals == 0)
        {
            return;
        }
        if (this.temporarilyStopForNewRank)
        {
            this.playerClickedPlayBeforeCountingWasDone = false;
					
					UIPanel thePanel = levelUpBehavior.gameObject.GetComponent<UIPanel>();
					
					foreach (UIWidget widget in thePanel.widgets)
					{
						widget.MarkAsChanged();
					}
            return;
        }
        bool crossingFailed = false;
        if (Globals.sp.gameMode == Globals.GameMode.Crossing && Globals.sp.currentGameMode.GetZombieWinner() != null)
        {
            crossingFailed = true;
        }
        this.timerGameOver.Update();
        if (this.countTotals == 1)
        {
						if (Globals.sp.menuAdminBehavior.hasCachedAd == false)
			      {
								ChartBoostAndroid.cacheInterstitial(null);
						}
            this.Clear();
            this.countTotals = 3;
            this.timerGameOverMusic.Start(0.3f);
        }
        else if (this.countTotals == 3)
        {
            float totalGameScore = Globals.sp.savegame.currentGameStats.score;
            this.gameScore = (int)totalGameScore;
            this.countTotals = 4;
            Globals.sp.savegame.currentGameStats.comboBonus = Globals.sp.savegame.currentGameStats.CalculateComboBonus();
        }
        else if (this.countTotals == 4)
        {
            int scoreBoostLevel = Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.FinalScoreBoost);
            if (scoreBoostLevel == 0)
            {
                this.countTotals = 5;
            }
            else
            {
                float bonus = (float)(this.comboBonus + this.gameScore) * ((float)scoreBoostLevel * 10f / 100f);
                int roundingStep = 10;
                if (bonus > 0.0f)
                {	
                    bonus = (float)((int)bonus / roundingStep);
                    bonus = (float)Mathf.RoundToInt(bonus);
                    bonus *= (float)roundingStep;
                }
                this.rankBonus = (int)bonus;
                this.countTotals = 5;
            }
        }
        else if (this.countTotals == 5)
        {
            if (crossingFailed)
            {
                this.spriteTextTotalScore.text = "[888888]" + Globals.sp.GameTextCore.GetText("FAILED");
                this.countTotals = 6;
            }
            else
            {
                float targetScore = (float)(this.gameScore + this.rankBonus);
                float step = (float)((int)(targetScore * (Time.deltaTime * 2f)));
                if (step < 1.0f)
                {
                    step = 1.0f;
                }
                this.totalScore = (int)targetScore;
                if ((float)this.totalScore >= targetScore)
                {
                    this.totalScore = (int)targetScore;
                    Globals.sp.savegame.currentGameStats.scoreInCurrentMode = this.totalScore;
                    if (Globals.sp.savegame.allGameStats.scoreInCurrentMode < this.totalScore)
                    {
                        Globals.sp.savegame.allGameStats.scoreInCurrentMode = this.totalScore;
                        Globals.sp.adminBehavior.newRecordScore = true;
                    }
                    this.countTotals = 6;
                }
                
                this.spriteTextTotalScore.text = this.totalScore.ToString ("###,###,###0").Trim();
                if(this.totalScore == 0)
                {
                	this.spriteTextTotalScore.text = "0";
                }
                
            }
        }
        else if (this.countTotals == 6)
        {
            float targetKills = (float)Globals.sp.savegame.currentGameStats.numZombiesKilled;
            float countSpeed = (targetKills > 600f) ? 2 : 1;
            countSpeed = (targetKills < 300f) ? 2 : countSpeed;

            
            
            if(playerClickedPlayBeforeCountingWasDone)
            {
                countSpeed = 6;
            }

            float step = (float)((int)(targetKills * (Time.deltaTime * countSpeed)));
            if (step < 1.0f)
            {
                step = 1.0f;
            }
            this.totalsZombiesKilled += (int)step;
            if ((float)totalsZombiesKilled >= targetKills)
            {
                this.totalsZombiesKilled = (int)targetKills;
                this.countTotals = 7;
            }

            spriteTextKillsLabel.text = Globals.sp.GameTextCore.GetText("KILLS FIELD");
            spriteTextKills.text = "[FFFFFF]" + this.totalsZombiesKilled.ToString ("###,###0").Trim();
            if(this.totalsZombiesKilled == 0)
            {
            	spriteTextKillsLabel.text = Globals.sp.GameTextCore.GetText("KILLS FIELD");
            	spriteTextKills.text = "[FFFFFF]0";
            }
        }
        else if (this.countTotals == 7)
        {
            this.newPengs = this.totalsZombiesKilled;
            if (this.totalsZombiesKilled == 0)
            {
                this.countTotals = 10;
            }
            else
            {
                int doubleCoinsLevel = Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.DoubleCoins);

                if (doubleCoinsLevel == 1)
                {
                    if (this.totalsZombiesKilled > 1000)
                    {
                        this.newPengs += this.totalsZombiesKilled - 1000;
                    }
                }
                else if (doubleCoinsLevel == 2)
                {
                    if (this.totalsZombiesKilled > 800)
                    {
                        this.newPengs += this.totalsZombiesKilled - 800;
                    }
                }
                else if (doubleCoinsLevel == 3)
                {
                    if (this.totalsZombiesKilled > 600)
                    {
                        this.newPengs += this.totalsZombiesKilled - 600;
                    } 
                }
                
                this.countTotals = 8;
            }
        }
        else if (this.countTotals == 8)
        {
            if(playerClickedPlayBeforeCountingWasDone)
            {
                timerGameOver.Start(0.30f);
            }
            else
            {
               this.timerGameOver.Start(0.6f);
            }
            this.countTotals = 9;
        }
        else if (this.countTotals == 9)
        {
            if (this.timerGameOver.IsRunning() && timerGameOver.done)
            {
                this.countTotals = 10;
            }
            else
            {
                spriteTextPengs.text = (Globals.sp.options.pengs + newPengs * timerGameOver.GetProgress()).ToString("###,###,###0").Trim();
            }
        }
        else if (this.countTotals == 10)
        {
            if (this.newPengs > 50000)
            {
                this.newPengs = 50000;
            }

            Globals.sp.options.pengs += this.newPengs;
            spriteTextPengs.text = Globals.sp.options.pengs.ToString("###,###,###0").Trim();

            this.isGameOverFinished = true;
            
            this.countTotals = 0;
            bool checkRecords = true;

            if (Globals.sp.gameMode == Globals.GameMode.Crossing && crossingFailed)
            {
                checkRecords = false;
            }

            if (Globals.sp.gameMode == Globals.GameMode.Normal &&
                Globals.sp.savegame.currentGameStats.numBonusItemsUsed == 0
                && Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups <= totalsZombiesKilled)
            {
                Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRoundNoPowerups = totalsZombiesKilled;
            }
        	if (checkRecords)
            {
                if (Globals.sp.savegame.allGameStats.zombieKillsInCurrentMode <= totalsZombiesKilled)
                {
                    if (Globals.sp.gameMode == Globals.GameMode.Crossing)
                    {
                        Globals.sp.savegame.allGameStats.zombieKillsInCurrentMode = Globals.sp.savegame.currentGameStats.numZombiesKilled;
                        Globals.sp.adminBehavior.newRecordZombiesKilled = true;
                    }

                    NGUITools.SetActive(NewBestKills.gameObject, true);
                    Vector3 originalKillsScale = NewBestKills.localScale;
                    NewBestKills.localScale = new Vector3(NewBestKills.localScale.x * 1.5f, NewBestKills.localScale.y * 1.5f, NewBestKills.localScale.z);
                    Go.to(NewBestKills, 0.25F, new TweenConfig()
                     .scale(originalKillsScale, false)
                     .setEaseType(EaseType.BackIn));

                    if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon)
                    {
                        GameCircle.submitScore((GetGameModeLeaderBoardsString() + LB_KILLS).Replace(".", "_"), this.totalsZombiesKilled);
                    }

                    Globals.sp.facebookBehavior.UpdateHighscore(totalsZombiesKilled, Globals.sp.facebookBehavior.GetScoreTypeFromGamemode(Globals.sp.gameMode, true));
                }

                if (Globals.sp.savegame.allGameStats.scoreInCurrentMode <= this.totalScore)
                {
                    NGUITools.SetActive(NewBestScore.gameObject, true);
                    Vector3 originalScoreScale = NewBestScore.localScale;
                    NewBestScore.localScale = new Vector3(NewBestScore.localScale.x * 1.5f, NewBestScore.localScale.y * 1.5f, NewBestScore.localScale.z);
                    Go.to(NewBestScore, 0.25F, new TweenConfig()
                     .scale(originalScoreScale, false)
                     .setEaseType(EaseType.BackIn));

                    if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon)
                    {
                        GameCircle.submitScore((GetGameModeLeaderBoardsString() + LB_SCORE).Replace(".", "_"), this.totalScore);
                    }

                    Globals.sp.facebookBehavior.UpdateHighscore(totalScore, Globals.sp.facebookBehavior.GetScoreTypeFromGamemode(Globals.sp.gameMode, false));
                }
            }


            Globals.sp.adminBehavior.CheckAchievements_AfterGame();

            string gameMode = string.Empty;
            switch (GetGameMode())
            {
                case Globals.GameMode.Normal:
                gameMode = "Arcade";
                break;
                case Globals.GameMode.Wave:
                gameMode = "Wave";
                break;
                case Globals.GameMode.Crossing:
                gameMode = "Crossing";
                break;
                case Globals.GameMode.Slaughter:
                gameMode = "Slaughter";
                break;
            }

            Dictionary<string,string> event_params = new Dictionary<string,string>();

            int kills = totalsZombiesKilled;
            if(kills < 200)
            {
                kills = (totalsZombiesKilled / 10) * 10;
            }
            else
            {
                kills = (totalsZombiesKilled / 100) * 100;
            }

            event_params.Add("Kills", kills.ToString());
            event_params.Add("Score", (totalScore / 1000) * 1000 +"");
            event_params.Add ("Time", ((int)(Globals.sp.currentGameMode.levelTimer.GetSeconds() / 10) * 10) + "");
            event_params.Add("Power-Ups Used", Globals.sp.savegame.currentGameStats.numBonusItemsUsed.ToString());
            if (GetGameMode() == Globals.GameMode.Wave)
            {
                event_params.Add("Reached Round", Globals.sp.currentGameMode.GetCurrentRound().ToString());
            }

            if (GetGameMode() == Globals.GameMode.Crossing)
            {
                event_params.Add("Completed Crossing", (crossingFailed) ? false.ToString () : true.ToString ());
            }

            if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay)
            {
                FlurryAndroid.logEvent(gameMode + " Round Finished", event_params);
            }

            if (GetGameMode() == Globals.GameMode.Normal)
            {
                if (Globals.sp.savegame.allGameStats.numArcadeGamesPlayed == 10
                    || Globals.sp.savegame.allGameStats.numArcadeGamesPlayed == 20
                    || Globals.sp.savegame.allGameStats.numArcadeGamesPlayed == 50)
                {
                    event_params = new Dictionary<string, string>();
                    event_params.Add("Result", Globals.sp.options.hasSelectedDifferentArena.ToString());
                    if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay)
                    {
                        FlurryAndroid.logEvent("Selected Different Arena - " + Globals.sp.savegame.allGameStats.numArcadeGamesPlayed.ToString(), event_params);
                    }

                    event_params = new Dictionary<string, string>();
                    event_params.Add("Result", Globals.sp.options.hasSelectedDifferentTrain.ToString());
                    if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay)
                    {
                        FlurryAndroid.logEvent("Selected Different Train - " + Globals.sp.savegame.allGameStats.numArcadeGamesPlayed.ToString(), event_params);
                    }
                }
            }

            bool showGoalsAfterGame = false;
            Globals.sp.savegame.playerGoalLevel.CheckCompletedGoals();


            if ( Globals.sp.savegame.playerGoalLevel.HaveCompletedAnyCurrentGoals())
            {
                showGoalsAfterGame = true;
                ButtonClickGoals();
            }


            bool abort = false;


            if (showGoalsAfterGame == false)
            {
                if (!Globals.sp.options.visitedShop)
                {
                    if (Globals.sp.options.pengs >= OnlineOptions.rewardUser + 2000)
                    {
                        if (Globals.sp.gameMode == Globals.GameMode.Normal || Globals.sp.gameMode == Globals.GameMode.Wave)
                        {
                            abort = true;
                            ShowMessageBox();
                            Globals.sp.options.visitedShop = true;
                            Globals.sp.options.Save();

                            playerClickedPlayBeforeCountingWasDone = false;
                        }
                    }
                }
            }

            if (totalsZombiesKilled >= 150)
            {
                if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
                    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
                    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iPad ||
                    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iPhone)
                {
                    NorvitiaNetwork.Instance.AskRate(!playerClickedPlayBeforeCountingWasDone && !abort && !showGoalsAfterGame);
                }
            }

            Globals.sp.savegame.Save(false);
            
            if (!showGoalsAfterGame)
            {
                if (playerClickedPlayBeforeCountingWasDone)
                {
                    playerClickedPlayBeforeCountingWasDone = false;
                    ButtonClickPlayGame();
                }
            }
        }
    }

    public void LevelUpWindowFinished()
    {
        this.temporarilyStopForNewRank = false;
        this.levelUpBehavior.trans.localPosition = new Vector3(0f, 5000f, this.levelUpBehavior.trans.localPosition.z);
        base.Invoke("DeactivateLevelUpWindow", 0.25f);
    }

    private void DeactivateLevelUpWindow()
    {
        if (this.abortHidingLevelUpWindow)
        {
            this.abortHidingLevelUpWindow = false;
        }
        else
        {
            NGUITools.SetActive(this.levelUpBehavior.gameObject, false);
            this.spriteBlackBackground.transform.localPosition =  new Vector3(0f, 5000f, this.spriteBlackBackground.transform.localPosition.z);
            this.abortHidingLevelUpWindow = false;
        }
    }

    public void Show(Globals.GameMode selectedGameMode, bool isGameOver = false, float delay = 0.0f)
    {
        this.Clear();
        this.itsGameOver = isGameOver;
        this.gameMode = selectedGameMode;
        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, true);
        Globals.sp.menuAdminBehavior.ShowPanel(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen, Globals.sp.menuAdminBehavior.positionShownPlayScreen, 0f, 1f, EaseType.SineOut);
        
        switch (Globals.sp.adminBehavior.gameState)
        {
            case AdminBehavior.GameState.Menu:
            this.PrepareMenuShowing();
            break;
            case AdminBehavior.GameState.Gameplay:
            this.PrepareGameOverShowing();
            break;
        }

        bool crossingWon = false;
        if (this.itsGameOver)
        {
            this.isGameOverFinished = false;
            this.spriteTextTotalScoreLabel.text = Globals.sp.GameTextCore.GetText("SCORE");
            this.spriteTextKillsLabel.text = Globals.sp.GameTextCore.GetText("KILLS FIELD");
            this.spriteTextKills.text = "[FFFFFF]0";
            this.ButtonPlayLabel.text = Globals.sp.GameTextCore.GetText("PLAY AGAIN");
            if (Globals.sp.gameMode == Globals.GameMode.Crossing)
            {
                if (Globals.sp.currentGameMode.GetZombieWinner() != null)
                {
                    this.spriteTextTotalScore.text = "[888888]" + Globals.sp.GameTextCore.GetText("FAILED");
                }
                else
                {
                    crossingWon = true;
                }
            }
        }
        else
        {
            this.isGameOverFinished = true;
            this.spriteTextTotalScoreLabel.text = Globals.sp.GameTextCore.GetText("HIGHSCORE");
            this.spriteTextKillsLabel.text = Globals.sp.GameTextCore.GetText("TOP KILLS");
            this.spriteTextKills.text = "[FFFFFF]";
            this.ButtonPlayLabel.text = Globals.sp.GameTextCore.GetText("PLAY");

            switch (selectedGameMode)
            {
                case Globals.GameMode.Normal:
                this.spriteTextTotalScore.text = Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame.ToString("###,###,###0").Trim();
                this.spriteTextKills.text = Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound.ToString("###,###,###0").Trim();
                break;
                case Globals.GameMode.Wave:
                this.spriteTextTotalScore.text = Globals.sp.savegame.allGameStats.waveModeScoreInOneGame.ToString("###,###,###0").Trim();
                this.spriteTextKills.text = Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound.ToString("###,###,###0").Trim();
                break;
                case Globals.GameMode.Crossing:
                this.spriteTextTotalScore.text = Globals.sp.savegame.allGameStats.crossingModeScoreInOneGame.ToString("###,###,###0").Trim();
                this.spriteTextKills.text = Globals.sp.savegame.allGameStats.crossingModeZombiesKilledInOneRound.ToString("###,###,###0").Trim();
                break;
                case Globals.GameMode.Slaughter:
                this.spriteTextTotalScore.text = Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame.ToString("###,###,###0").Trim();
                this.spriteTextKills.text = Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound.ToString("###,###,###0").Trim();
                break;
            }
        }

        if (gameMode == Globals.GameMode.Normal ||
            gameMode == Globals.GameMode.Wave)
        {
            transformStoreButton.localScale = Vector3.one;
        }
        else
        {
            transformStoreButton.localScale = Globals.ZeroVector3;
        }

        if (crossingWon)
        {
            this.labelCrossingYouWon.transform.localScale = new Vector3(50.0f, 50.0f, 1f);
        }
        else
        {
            this.labelCrossingYouWon.transform.localScale = Globals.ZeroVector3;
        }
        UpdateSelectedItems();

        NGUITools.SetActive(NewBestScore.gameObject, false);
        NGUITools.SetActive(NewBestKills.gameObject, false);

        Globals.sp.audioManager.PlayWindowIn();
				
				Globals.sp.facebookBehavior.ShowFacebookWindows() ;
				
						if (OnlineOptions.allowFB == 0 || Globals.sp.facebookBehavior.IsFacebookEnabledOnDevice() == false || Globals.sp.options.enableFacebook == false)
						{
							transformTwitterButton.localScale = new Vector3(0.001f, 0.001f, 0.001f);
						}
						else
						{
							transformTwitterButton.localScale = Vector3.one;
							
							
							transformTwitterButton.FindChild("Label").GetComponent<UILabel>().text = Globals.sp.GameTextCore.GetText("daily twitter").Replace("#", OnlineOptions.rewardShareDaily.ToString ("0,000"));
							transformTwitterButton.FindChild("Label").GetComponent<UILabel>().MarkAsChanged();
							
							Globals.sp.facebookBehavior.CheckUnfinishedScoreUpload();
						}

    }


    public string GetRandomTip()
    {
    	return TIPS[kTools.sp.Random(0, TIPS.GetUpperBound(0))];
    }
    
    private string[] TIPS = {
		"TIP: USE MULTIPLE FINGERS! EASIER TO SEND MORE TRAINS!",
        "TIP: SEND 2 HORIZONTAL TRAINS, THEN 2 VERTICAL TRAINS,\nRINSE & REPEAT!",
        "TIP: YOU CAN SEND SEVERAL TRAINS AT THE SAME TIME!",
		"TIP: WHILE PLAYING, DON'T FORGET TO USE THE POWER-UPS!",
		"TIP: SAVE THE MASS-DEATH POWER-UP UNTIL YOU NEED IT!",
        "TIP: UNLOCKING PERMANENT UPGRADES IN THE STORE\nREALLY HELPS!",
        "TIP: USE EQUIPMENT FROM THE STORE,\nIT REALLY HELPS RACKING UP KILLS!",
        "TIP: BIGGER COMBO KILLS GIVES MORE POWER-UPS!",
        "TIP: AVOID TAPPING RAILS IN THE CENTER\nTO AVOID HITTING THE WRONG RAIL!"
    };

    public string GetRandomTweetSuffix()
    {
        return TWEET_SUFFIX[kTools.sp.Random(0, TWEET_SUFFIX.GetUpperBound(0))];
    }

    private string[] TWEET_SUFFIX = {
		"Beat that!",
		"Any challengers?",
		"Oh yeah!",
		"Still millions left!",
		"Kabam!",
		"Doing my part!"
    };

    public void UpdateSelectedItems()
    {
        this.HideMessageBox();
        this.CloseMessageBoxOK();
        this.spriteTextPengs.text = Globals.sp.options.pengs.ToString("###,###,###0").Trim();

        if (gameMode == Globals.GameMode.Crossing || gameMode == Globals.GameMode.Slaughter)
        {
            NGUITools.SetActive(this.ButtonItem1, false);
            NGUITools.SetActive(this.SpriteSlot1.gameObject, false);
            NGUITools.SetActive(this.ButtonItem2, false);
            NGUITools.SetActive(this.SpriteSlot2.gameObject, false);
            NGUITools.SetActive(this.ButtonItem3, false);
            NGUITools.SetActive(this.SpriteSlot3.gameObject, false);
            NGUITools.SetActive(this.LabelItems.gameObject, false);

            return;
        }

        Equipment.Type type = Globals.sp.savegame.addonManager.selectionManager.selected[0];
        if (type != Equipment.Type.None)
        {
            Equipment equipment = Globals.sp.savegame.addonManager.GetEquipment(type);
            if (equipment == null)
            {
                Globals.sp.savegame.addonManager.SelectEquipment(0, Equipment.Type.None);
                this.SpriteSlot1.transform.localScale = Globals.ZeroVector3;
            }
            else
            {
                this.SpriteSlot1.spriteName = equipment.spriteName;
                this.SpriteSlot1.MakePixelPerfect();
            }
        }
        else
        {
            this.SpriteSlot1.transform.localScale = Globals.ZeroVector3;
        }

        type = Globals.sp.savegame.addonManager.selectionManager.selected[1];
        if (type != Equipment.Type.None)
        {
            Equipment equipment2 = Globals.sp.savegame.addonManager.GetEquipment(type);
            if (equipment2 == null)
            {
                Globals.sp.savegame.addonManager.SelectEquipment(1, Equipment.Type.None);
                this.SpriteSlot2.transform.localScale = Globals.ZeroVector3;
            }
            else
            {
                this.SpriteSlot2.spriteName = equipment2.spriteName;
                this.SpriteSlot2.MakePixelPerfect();
            }
        }
        else
        {
            this.SpriteSlot2.transform.localScale = Globals.ZeroVector3;
        }

        if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.EquipmentSlot) >= 1)
        {
            type = Globals.sp.savegame.addonManager.selectionManager.selected[2];
            if (type != Equipment.Type.None)
            {
                Equipment equipment3 = Globals.sp.savegame.addonManager.GetEquipment(type);
                if (equipment3 == null)
                {
                    Globals.sp.savegame.addonManager.SelectEquipment(2, Equipment.Type.None);
                    this.SpriteSlot3.transform.localScale = Globals.ZeroVector3;
                }
                else
                {
                    this.SpriteSlot3.spriteName = equipment3.spriteName;
                    this.SpriteSlot3.MakePixelPerfect();
                }
            }
            else
            {
                this.SpriteSlot3.transform.localScale = Globals.ZeroVector3;
            }

            this.LabelItems.text = Globals.sp.GameTextCore.GetText("EQUIPPED ITEMS");
            NGUITools.SetActive(this.ButtonItem1, true);
            NGUITools.SetActive(this.SpriteSlot1.gameObject, true);
            NGUITools.SetActive(this.ButtonItem2, true);
            NGUITools.SetActive(this.SpriteSlot2.gameObject, true);
            NGUITools.SetActive(this.ButtonItem3, true);
            NGUITools.SetActive(this.SpriteSlot3.gameObject, true);
            this.ButtonItem1.transform.localPosition = new Vector3(-102f, this.ButtonItem1.transform.localPosition.y, this.ButtonItem1.transform.localPosition.z);
            this.SpriteSlot1.gameObject.transform.localPosition = new Vector3(-102f, this.SpriteSlot1.gameObject.transform.localPosition.y, this.SpriteSlot1.gameObject.transform.localPosition.z);
            this.ButtonItem2.transform.localPosition = new Vector3(12f, this.ButtonItem2.transform.localPosition.y, this.ButtonItem2.transform.localPosition.z);
            this.SpriteSlot2.gameObject.transform.localPosition = new Vector3(12f, this.SpriteSlot2.gameObject.transform.localPosition.y, this.SpriteSlot2.gameObject.transform.localPosition.z);
            this.ButtonItem3.transform.localPosition = new Vector3(126f, this.ButtonItem3.transform.localPosition.y, this.ButtonItem3.transform.localPosition.z);
            this.SpriteSlot3.gameObject.transform.localPosition = new Vector3(126f, this.SpriteSlot3.gameObject.transform.localPosition.y, this.SpriteSlot3.gameObject.transform.localPosition.z);
            return;
        }
        if (Globals.sp.savegame.addonManager.GetUpgradeLevel(Upgrade.Type.EquipmentSlot) == 0)
        {
            this.LabelItems.text = Globals.sp.GameTextCore.GetText("EQUIPPED ITEMS");
            NGUITools.SetActive(this.ButtonItem1, true);
            NGUITools.SetActive(this.SpriteSlot1.gameObject, true);
            NGUITools.SetActive(this.ButtonItem2, true);
            NGUITools.SetActive(this.SpriteSlot2.gameObject, true);
            NGUITools.SetActive(this.ButtonItem3, false);
            NGUITools.SetActive(this.SpriteSlot3.gameObject, false);
            this.ButtonItem1.transform.localPosition = new Vector3(-88f, this.ButtonItem1.transform.localPosition.y, this.ButtonItem1.transform.localPosition.z);
            this.SpriteSlot1.gameObject.transform.localPosition = new Vector3(-88f, this.SpriteSlot1.gameObject.transform.localPosition.y, this.SpriteSlot1.gameObject.transform.localPosition.z);
            this.ButtonItem2.transform.localPosition = new Vector3(108f, this.ButtonItem2.transform.localPosition.y, this.ButtonItem2.transform.localPosition.z);
            this.SpriteSlot2.gameObject.transform.localPosition = new Vector3(108f, this.SpriteSlot2.gameObject.transform.localPosition.y, this.SpriteSlot2.gameObject.transform.localPosition.z);
            return;
        }
    }



    public void Show(int selectedGameMode, float delay)
    {
        switch (selectedGameMode)
        {
            case 0:
            this.Show(Globals.GameMode.Normal, false, delay);
            return;
            case 1:
            this.Show(Globals.GameMode.Wave, false, delay);
            return;
            case 2:
            this.Show(Globals.GameMode.Crossing, false, delay);
            return;
            case 3:
            this.Show(Globals.GameMode.Slaughter, false, delay);
            return;
        }
        this.Show(Globals.GameMode.Normal, false, delay);
    }
    
    public void Hide()
    {
        Globals.sp.menuAdminBehavior.ClosePanel(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen, Globals.sp.menuAdminBehavior.positionHidden, 0f, 0.5f, EaseType.SineIn);
        
        Globals.sp.facebookBehavior.HideFacebookWindows();
    }

    public void OnShowFinished()
    {
        if (this.itsGameOver)
        {
            this.countTotals = 1;
        }
        this.shouldShow = false;
    }

    public void OnHideFinished()
    {
        if (this.clickedPlay)
        {
            Globals.sp.menuAdminBehavior.TransformPanelGame.localPosition = Globals.sp.menuAdminBehavior.positionShown;
            Globals.sp.gameMode = this.gameMode;
            if (this.itsGameOver)
            {
                Globals.sp.audioManager.StopGameOverMusic();
                if (Globals.sp.gamePaused)
                {
                    Globals.sp.UnPauseGame(false);
                }
                Globals.sp.adminBehavior.RestartGame();
                this.Clear();
            }
            Globals.sp.adminBehavior.SetGameState(AdminBehavior.GameState.StartGameplay);
        }
        else
        {
            Globals.sp.audioManager.StopGameOverMusic();
            Globals.sp.adminBehavior.AbortCurrentGame(false);
        }
				NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, false);
    }

    public void ButtonMessageBoxOK()
    {
        HideMessageBox();
    }

    public void ButtonMessageBoxShop()
    {
        HideMessageBox();
        ButtonClickStore();
    }
}
