/*
 * Backs the options screen. Show copies the stored options into the sliders and checkboxes, and
 * Save writes them back and persists them. Back saves and returns to the main menu, and Credits
 * saves and slides in a credits panel with localized text. The reset-stats confirmation sets
 * showingMessageBox, which blocks most other buttons until Yes or No clears it. The language
 * button switches the game between two languages and refreshes every label.
 */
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
    /// <summary>
    /// The credits label's original text with its #...# placeholders, captured in Awake; each
    /// replacement overwrites them, so ClickedCredits starts again from this copy.
    /// </summary>
    private string originalCreditsText = string.Empty;

    public OptionsBehaviour()
    {
        showingMessageBox = false;
    }

    private void Awake()
    {
        originalCreditsText = LabelCredits.text;
        if (Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.PC || Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.MacAppStore)
        {
            Object.Destroy(GoButtonRateReview);
        }
        // Nook loses the rate button and the red blood option; the field is set to null so Show
        // and Save skip it.
        if (Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.Nook)
        {
            Object.Destroy(GoButtonRateReview);
            Object.Destroy(CheckboxRedBlood.gameObject);
            CheckboxRedBlood = null;
        }
    }

    public void Show()
    {
        HideMessageBox();
        SliderSound.sliderValue = Norvitia.Globals.sp.options.GetSoundVolume();
        SliderMusic.sliderValue = Norvitia.Globals.sp.options.musicVolume;
        CheckboxBloodSplat.isChecked = Norvitia.Globals.sp.options.showBloodSplats;
        CheckboxFacebook.isChecked = Norvitia.Globals.sp.options.enableFacebook;
        // 0 = red, 1 = green, 2 = none; any other value leaves every blood checkbox as it is.
        switch (Norvitia.Globals.sp.options.bloodType)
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
        LabelButtonLanguage.text = Norvitia.Globals.sp.GameTextCore.GetText("LANGUAGENAME");
    }

    public void HideMessageBox()
    {
        NGUITools.SetActive(PanelMessageBox, false);
    }

    public void Save()
    {
        // Compared before showBloodSplats is overwritten below; a manual change to splats turns
        // off automatic graphics changes.
        if (CheckboxBloodSplat.isChecked != Norvitia.Globals.sp.options.showBloodSplats)
        {
            Norvitia.Globals.sp.options.allowAutoGfxChange = false;
        }
        Norvitia.Globals.sp.options.musicVolume = SliderMusic.sliderValue;
        Norvitia.Globals.sp.options.SetSoundVolume(SliderSound.sliderValue);
        Norvitia.Globals.sp.options.showBloodSplats = CheckboxBloodSplat.isChecked;
        // Red, then green, then none is checked; if none is checked, bloodType keeps its old
        // value.
        if (CheckboxRedBlood != null && CheckboxRedBlood.isChecked)
        {
            Norvitia.Globals.sp.options.bloodType = 0;
        }
        else if (CheckboxGreenBlood != null && CheckboxGreenBlood.isChecked)
        {
            Norvitia.Globals.sp.options.bloodType = 1;
        }
        else if (CheckboxNoneBlood != null && CheckboxNoneBlood.isChecked)
        {
            Norvitia.Globals.sp.options.bloodType = 2;
        }
        Norvitia.Globals.sp.options.enableFacebook = CheckboxFacebook.isChecked;
        Norvitia.Globals.sp.options.Save();
    }

    public void ClickedBack()
    {
        // Back is ignored while the confirmation is open or while the options panel's close tween
        // is still running, so repeated taps cannot close it twice.
        if (showingMessageBox ||
            (Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentCloseTween != null
            && Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.state == TweenState.Running
            && (Transform)Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentCloseTween.target == Norvitia.Globals.sp.menuAdminBehavior.TransformPanelOptions))
        {
            return;
        }
        Save();
        Norvitia.Globals.sp.menuAdminBehavior.ClosePanel(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelOptions, Norvitia.Globals.sp.menuAdminBehavior.positionHidden, 0f, 0.5f, EaseType.SineIn);
        Norvitia.Globals.sp.menuAdminBehavior.StartMainMenu(0f);
    }

    public void ClickedCredits()
    {
        // The same guard as Back, using the show tween of the credits panel.
        if (showingMessageBox ||
            (Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentShowTween != null
            && Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentShowTween.state == TweenState.Running
            && (Transform)Norvitia.Globals.sp.menuAdminBehavior.PanelCurrentShowTween.target == Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits))
        {
            return;
        }
        Save();
        shouldShow = false;
        // The template is restored first so the placeholders exist again on every visit, even
        // after a language change.
        LabelCredits.text = originalCreditsText;
        LabelCredits.text = LabelCredits.text.Replace("#DEVELOPEDBY#", Norvitia.Globals.sp.GameTextCore.GetText("DEVELOPED BY"));
        LabelCredits.text = LabelCredits.text.Replace("#ARTBY#", Norvitia.Globals.sp.GameTextCore.GetText("ART BY"));
        LabelCredits.text = LabelCredits.text.Replace("#MUSICBY#", Norvitia.Globals.sp.GameTextCore.GetText("MUSIC BY"));
        LabelCredits.text = LabelCredits.text.Replace("#THANKSTO#", Norvitia.Globals.sp.GameTextCore.GetText("SPECIAL THANKS TO"));
        LabelCredits.text = LabelCredits.text.Replace("#THANKSPLAYING#", Norvitia.Globals.sp.GameTextCore.GetText("THANKS FOR PLAYING"));
        LabelCredits.text = LabelCredits.text.Replace("#VERSION#", "V1.30");
		// The credits panel is placed at the hidden position before it is activated, so it slides
		// from there to the shown position, 2 units nearer on z.
		Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits.localPosition = new Vector3(Norvitia.Globals.sp.menuAdminBehavior.positionHidden.x, Norvitia.Globals.sp.menuAdminBehavior.positionHidden.y, Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits.localPosition.z);
		NGUITools.SetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits.gameObject, true);
		Norvitia.Globals.sp.menuAdminBehavior.ShowPanel(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelCredits, Norvitia.Globals.sp.menuAdminBehavior.positionShown + new Vector3(0f, 0f, -2f), 0f, 1, EaseType.SineOut);
		Norvitia.Globals.sp.audioManager.PlayWindowIn();
    }

    private void OnSliderMusicChange()
    {
        // Music changes only the live volume; musicVolume in the options is stored only when Save
        // runs.
        Norvitia.Globals.sp.audioManager.ChangeVolume(SliderMusic.sliderValue);
    }

    private void OnSliderSoundChange()
    {
        // Unlike music, the sound slider writes to the options at once, though it is written to
        // disk only by Save.
        Norvitia.Globals.sp.options.SetSoundVolume(SliderSound.sliderValue);
    }

    public void OnHideFinished()
    {
        NGUITools.SetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelOptions.gameObject, false);
    }

    public void ClickedWebsite()
    {
        if (showingMessageBox)
        {
            return;
        }
        Application.OpenURL("http://www.website.example/");
        // The analytics event is logged only on Google Play, after the page has been opened.
        if (Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.GooglePlay)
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
        // Samsung opens its store through a URL scheme, and every other platform hands the request
        // to NorvitiaNetwork.
        if (Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.Samsung)
        {
            Application.OpenURL("samsungapps://ProductDetail/YOUR_PACKAGE_NAME");
        }
        else
        {
            NorvitiaNetwork.Instance.OpenRateReview();
        }
        if (Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.GooglePlay)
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
        // The flag is set before the panel appears, so the other buttons are blocked while the
        // confirmation is visible.
        showingMessageBox = true;
        LabelMessageBox.text = Norvitia.Globals.sp.GameTextCore.GetText("MESSAGE RESET STATS");
        NGUITools.SetActive(PanelMessageBox, true);
    }

    public void ButtonMessageBoxYes()
    {
        showingMessageBox = false;
        NGUITools.SetActive(PanelMessageBox, false);
        // Clears achievements, the current stats and all game stats, then saves with the flag set
        // to true.
        Norvitia.Globals.sp.achievementManager.ResetAchievementData();
        Norvitia.Globals.sp.savegame.ClearCurrentStats();
        Norvitia.Globals.sp.savegame.ClearAllGameStats();
        Norvitia.Globals.sp.savegame.Save(true);
    }

    public void ButtonMessageBoxNo()
    {
        showingMessageBox = false;
        NGUITools.SetActive(PanelMessageBox, false);
    }

    public void ButtonLanguage()
    {
        // Toggles English to Norwegian and back; any other current language falls through to the
        // English default.
        Norvitia.Globals.GAME_LANGUAGE_TYPE languageType = Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
        switch (Norvitia.Globals.sp.GameLanguage)
        {
            case Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH:
                languageType = Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN;
                break;
            case Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN:
                languageType = Norvitia.Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
                break;
		}
		Norvitia.Globals.sp.GameLanguage = languageType;
        // Order matters: the language is set and stored, SetGameLanguage runs, the text core is
        // rebuilt, and only then are the labels refreshed with the new text.
        Norvitia.Globals.sp.options.language = Norvitia.Globals.sp.GetLanguageString();
        Norvitia.Globals.sp.SetGameLanguage();
        Norvitia.Globals.sp.GameTextCore = new TextCore(string.Empty);
        LabelButtonLanguage.text = Norvitia.Globals.sp.GameTextCore.GetText("LANGUAGENAME");
        Norvitia.Globals.sp.UpdateAllLocalizedText();
    }
}
