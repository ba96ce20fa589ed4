using UnityEngine;

public class OptionsBehaviour : MonoBehaviour
{
    public UICheckbox CheckboxGreenBlood;
    public UICheckbox CheckboxRedBlood;
    public UICheckbox CheckboxNoneBlood;
    public UICheckbox CheckboxBloodSplat;
    public UICheckbox CheckboxFacebook;
    public UISlider SliderMusic;
    public UISlider SliderSound;
    public UILabel LabelCredits;
    public UILabel LabelMessageBox;
    public GameObject PanelMessageBox;
    public GameObject GoButtonRateReview;
    public GameObject GoButtonResetStats;
    public GameObject GoButtonResetStatsNo;
    public UILabel LabelButtonLanguage;
    public bool shouldShow;
    public bool showingMessageBox;
    private string originalCreditsText = string.Empty;

    public OptionsBehaviour()
    {
        showingMessageBox = false;
    }

    private void Awake()
    {
        originalCreditsText = LabelCredits.text;
        if (global::Norvitia.NorvitiaPlatform.platformType == global::Norvitia.NorvitiaPlatform.PlatformType.PC || global::Norvitia.NorvitiaPlatform.platformType == global::Norvitia.NorvitiaPlatform.PlatformType.MacAppStore)
        {
            Object.Destroy(GoButtonRateReview);
        }
        if (global::Norvitia.NorvitiaPlatform.platformType == global::Norvitia.NorvitiaPlatform.PlatformType.Nook)
        {
            Object.Destroy(GoButtonRateReview);
            Object.Destroy(CheckboxRedBlood.gameObject);
            CheckboxRedBlood = null;
        }
    }

    public void Show()
    {
        HideMessageBox();
        SliderSound.sliderValue = global::Norvitia.Globals.sp.options.GetSoundVolume();
        SliderMusic.sliderValue = global::Norvitia.Globals.sp.options.musicVolume;
        CheckboxBloodSplat.isChecked = global::Norvitia.Globals.sp.options.showBloodSplats;
        CheckboxFacebook.isChecked = global::Norvitia.Globals.sp.options.enableFacebook;
        switch (global::Norvitia.Globals.sp.options.bloodType)
        {
            case 0:
                if (CheckboxRedBlood != null)
                {
                    CheckboxRedBlood.isChecked = true;
                }
                break;
            case 1:
                if (CheckboxGreenBlood != null)
                {
                    CheckboxGreenBlood.isChecked = true;
                }
                break;
            case 2:
                if (CheckboxNoneBlood != null)
                {
                    CheckboxNoneBlood.isChecked = true;
                }
                break;
        }
        LabelButtonLanguage.text = global::Norvitia.Globals.sp.GameTextCore.GetText("LANGUAGENAME");
    }

    public void HideMessageBox()
    {
        NGUITools.SetActive(PanelMessageBox, false);
    }

    public void Save()
    {
        if (CheckboxBloodSplat.isChecked != global::Norvitia.Globals.sp.options.showBloodSplats)
        {
            global::Norvitia.Globals.sp.options.allowAutoGfxChange = false;
        }
        global::Norvitia.Globals.sp.options.musicVolume = SliderMusic.sliderValue;
        global::Norvitia.Globals.sp.options.SetSoundVolume(SliderSound.sliderValue);
        global::Norvitia.Globals.sp.options.showBloodSplats = CheckboxBloodSplat.isChecked;
        if (CheckboxRedBlood != null && CheckboxRedBlood.isChecked)
        {
            global::Norvitia.Globals.sp.options.bloodType = 0;
        }
        else if (CheckboxGreenBlood != null && CheckboxGreenBlood.isChecked)
        {
            global::Norvitia.Globals.sp.options.bloodType = 1;
        }
        else if (CheckboxNoneBlood != null && CheckboxNoneBlood.isChecked)
        {
            global::Norvitia.Globals.sp.options.bloodType = 2;
        }
        global::Norvitia.Globals.sp.options.enableFacebook = CheckboxFacebook.isChecked;
        global::Norvitia.Globals.sp.options.Save();
    }

    public void ClickedBack()
    {
        if (showingMessageBox ||
            (global::Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentCloseTween != null
            && global::Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.state == TweenState.Running
            && (Transform)global::Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.target == global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelOptions))
        {
            return;
        }
        Save();
        global::Norvitia.Globals.sp.menuAdminBehavior.ClosePanel(global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelOptions, global::Norvitia.Globals.sp.menuAdminBehavior.positionHidden, 0f, 0.5f, EaseType.SineIn);
        global::Norvitia.Globals.sp.menuAdminBehavior.StartMainMenu(0f);
    }

    public void ClickedCredits()
    {
        if (showingMessageBox ||
            (global::Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentShowTween != null
            && global::Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentShowTween.state == TweenState.Running
            && (Transform)global::Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentShowTween.target == global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits))
        {
            return;
        }
        Save();
        shouldShow = false;
        LabelCredits.text = originalCreditsText;
        LabelCredits.text = LabelCredits.text.Replace("#DEVELOPEDBY#", global::Norvitia.Globals.sp.GameTextCore.GetText("DEVELOPED BY"));
        LabelCredits.text = LabelCredits.text.Replace("#ARTBY#", global::Norvitia.Globals.sp.GameTextCore.GetText("ART BY"));
        LabelCredits.text = LabelCredits.text.Replace("#MUSICBY#", global::Norvitia.Globals.sp.GameTextCore.GetText("MUSIC BY"));
        LabelCredits.text = LabelCredits.text.Replace("#THANKSTO#", global::Norvitia.Globals.sp.GameTextCore.GetText("SPECIAL THANKS TO"));
        LabelCredits.text = LabelCredits.text.Replace("#THANKSPLAYING#", global::Norvitia.Globals.sp.GameTextCore.GetText("THANKS FOR PLAYING"));
        LabelCredits.text = LabelCredits.text.Replace("#VERSION#", "V1.30");
		global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits.localPosition = new Vector3(global::Norvitia.Globals.sp.menuAdminBehavior.positionHidden.x, global::Norvitia.Globals.sp.menuAdminBehavior.positionHidden.y, global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits.localPosition.z);
		NGUITools.SetActive(global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits.gameObject, true);
		global::Norvitia.Globals.sp.menuAdminBehavior.ShowPanel(global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits, global::Norvitia.Globals.sp.menuAdminBehavior.positionShown + new Vector3(0f, 0f, -2f), 0f, 1, EaseType.SineOut);
		global::Norvitia.Globals.sp.audioManager.PlayWindowIn();
    }

    private void OnSliderMusicChange()
    {
        global::Norvitia.Globals.sp.audioManager.ChangeVolume(SliderMusic.sliderValue);
    }

    private void OnSliderSoundChange()
    {
        global::Norvitia.Globals.sp.options.SetSoundVolume(SliderSound.sliderValue);
    }

    public void OnHideFinished()
    {
        NGUITools.SetActive(global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelOptions.gameObject, false);
    }

    public void ClickedWebsite()
    {
        if (showingMessageBox)
        {
            return;
        }
        Application.OpenURL("http://www.website.example/");
        if (global::Norvitia.NorvitiaPlatform.platformType == global::Norvitia.NorvitiaPlatform.PlatformType.GooglePlay)
        {
            FlurryAndroid.logEvent("Tapped - Website");
        }
    }

    public void ClickedRateReview()
    {
        if (showingMessageBox)
        {
            return;
        }
        if (global::Norvitia.NorvitiaPlatform.platformType == global::Norvitia.NorvitiaPlatform.PlatformType.Samsung)
        {
            Application.OpenURL("samsungapps://ProductDetail/YOUR_PACKAGE_NAME");
        }
        else
        {
            NorvitiaNetwork.Instance.OpenRateReview();
        }
        if (global::Norvitia.NorvitiaPlatform.platformType == global::Norvitia.NorvitiaPlatform.PlatformType.GooglePlay)
        {
            FlurryAndroid.logEvent("Tapped - Rate Review");
        }
    }

    public void ClickedResetStats()
    {
        if (showingMessageBox)
        {
            return;
        }
        showingMessageBox = true;
        LabelMessageBox.text = global::Norvitia.Globals.sp.GameTextCore.GetText("MESSAGE RESET STATS");
        NGUITools.SetActive(PanelMessageBox, true);
    }

    public void ButtonMessageBoxYes()
    {
        showingMessageBox = false;
        NGUITools.SetActive(PanelMessageBox, false);
        global::Norvitia.Globals.sp.achievementManager.ResetAchievementData();
        global::Norvitia.Globals.sp.savegame.ClearCurrentStats();
        global::Norvitia.Globals.sp.savegame.ClearAllGameStats();
        global::Norvitia.Globals.sp.savegame.Save(true);
    }

    public void ButtonMessageBoxNo()
    {
        showingMessageBox = false;
        NGUITools.SetActive(PanelMessageBox, false);
    }

    public void ButtonLanguage()
    {
        global::Norvitia.Globals.GAME_LANGUAGE_TYPE languageType = global::Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
        switch (global::Norvitia.Globals.sp.GameLanguage)
        {
            case global::Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH:
                languageType = global::Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN;
                break;
            case global::Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN:
                languageType = global::Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
                break;
		}
		global::Norvitia.Globals.sp.GameLanguage = languageType;
        global::Norvitia.Globals.sp.options.language = global::Norvitia.Globals.sp.GetLanguageString();
        global::Norvitia.Globals.sp.SetGameLanguage();
        global::Norvitia.Globals.sp.GameTextCore = new TextCore(string.Empty);
        LabelButtonLanguage.text = global::Norvitia.Globals.sp.GameTextCore.GetText("LANGUAGENAME");
        global::Norvitia.Globals.sp.UpdateAllLocalizedText();
    }
}
