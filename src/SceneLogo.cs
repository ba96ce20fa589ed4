/*
 * Awake runs only on first initialization: it picks the "1x" or "2x" tk2d platform from screen
 * height and platform, points the Main NGUI atlas and fonts at SD or HD sets, adds the splash logo
 * sprite and calls Globals.sp.Init. Start then loads numbered logo textures from Resources and
 * begins loading "Scene Main" asynchronously. Logos are shown one after another only on Nook.
 * Update advances a phased fade timer and OnGUI draws the logo under a black overlay whose alpha
 * follows that timer.
 */
using System.Collections;
using Norvitia;
using UnityEngine;

public class SceneLogo : MonoBehaviour
{
    private const string LOGO_PATH = "/Data/logos/";
    private const string LOGO_PATH_PREFIX = "logo-";
    private ArrayList logoList = new ArrayList();

    private const float FADE_PHASE_1 = 0.0f;
    private const float FADE_PHASE_2 = 1.5f;
    private const float FADE_PHASE_3 = 0.0f;
    
    public GameObject amazonPrefab;
    public GameObject samsungPrefab;

    public GameObject googlePlayPrefab;
    public GameObject iOSPrefab;
    public GameObject nookPrefab;
    public GameObject ouyaPrefab;
    public GameObject macAppStorePrefab;

    public Texture blackTexture;

    public UISprite SpriteLoader;

    public UIAtlas GuiAtlasMain;
    public UIAtlas GuiAtlasHD;
    public UIAtlas GuiAtlasSD;
    public UIFont FontKozuka30Main;
    public UIFont FontKozuka30HD;
    public UIFont FontKozuka30SD;
    public UIFont FontKozuka50Main;
    public UIFont FontKozuka50HD;
    public UIFont FontKozuka50SD;
    public UIFont FontArialUnicodeMain;
    public UIFont FontArialUnicodeHD;
    public UIFont FontArialUnicodeSD;

    public GameObject PrefabSpriteLogo;
    public GameObject GoPanelSpriteLogo;

    private int logoIndex;
    private Texture2D currentLogo;
    private Timer fadeTimer;
    private bool hasResetInput = false;
	
	private bool dontStart = false;

    void Awake()
    {
		// When Globals.sp.firstInit is false, no setup runs here, and dontStart makes Start skip
		// the logo scan and the level load too.
		if(!Globals.sp.firstInit)
		{
			dontStart = true;
			return;
		}

		// Screens taller than 770 pixels use "2x" only on the four listed platforms. Every other
		// case uses "1x": a 1536-high iPad gets "2x", a 1080-high phone or a 768-high PC gets
		// "1x".
		if (Screen.height > 770)
		{
			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iPad ||
			    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
			    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
			    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Ouya)
			{
				tk2dSystem.CurrentPlatform = "2x";
			}
			else
			{
				tk2dSystem.CurrentPlatform = "1x";
			}
		}
		else
		{
			//Some ipads don't count or standard XHDPI...  using SD to most compatible game wide
			tk2dSystem.CurrentPlatform = "1x";
		}

        // The SD atlas and fonts are the default, and only an iPad taller than 1000 pixels
        // switches to the HD set.
        UIAtlas GuiAtlasCurrent = GuiAtlasSD;
        UIFont FontKozuka30Current = FontKozuka30SD;
        UIFont FontKozuka50Current = FontKozuka50SD;
        UIFont FontArialUnicodeCurrent = FontArialUnicodeSD;


        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iPad && Screen.height > 1000)
        {
            GuiAtlasCurrent = GuiAtlasHD;
            FontKozuka30Current = FontKozuka30HD;
            FontKozuka50Current = FontKozuka50HD;
            FontArialUnicodeCurrent = FontArialUnicodeHD;
        }

        // Widgets that reference the Main atlas and fonts pick up whichever set was chosen above
        // through these replacement links.
        GuiAtlasMain.replacement = GuiAtlasCurrent;
        FontKozuka30Main.replacement = FontKozuka30Current;
        FontKozuka50Main.replacement = FontKozuka50Current;
        FontArialUnicodeMain.replacement = FontArialUnicodeCurrent;


        //Add the splash screen logo sprite

        GameObject splashPanelObject = NGUITools.AddChild(GoPanelSpriteLogo, PrefabSpriteLogo);


        // The logo sprite is doubled in scale only for "2x" on iPad.
        if (tk2dSystem.CurrentPlatform == "2x" && NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iPad)
        {
            tk2dSprite spriteLogo = splashPanelObject.GetComponent<tk2dSprite>();
            spriteLogo.scale = Vector3.one*2;

        }

        SetHardwareMouse();

        Globals.sp.sceneLogo = this;
        Globals.sp.Init();
    }


    public void Start()
    {
		if(dontStart)
		{
			return;
		}

        ScanForLogos();

        // Only Nook steps through logos; NextLogo shows the first one and Update chains the rest.
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook)
        {
            NextLogo();
        }

        // The main scene starts loading right away, while any logo display is still running.
        Application.LoadLevelAsync("Scene Main");
    }

    public static void SetHardwareMouse()
    {
    }

    public void OnGUI()
    {
        if (currentLogo != null)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), currentLogo);
        }

        if (fadeTimer != null)
        {
            Color backup = GUI.color;

            // The timer is built from FADE_PHASE_1, FADE_PHASE_2 and FADE_PHASE_3, so it is given
            // 0 s for phase 0, 1.5 s for the clear phase 1 and 0 s for phase 2.
            switch (fadeTimer.CurrentPhase)
            {
                case 0:
                    GUI.color = new Color(0, 0, 0, fadeTimer.GetPercentageInv());
                    break;

                case 1:
                    GUI.color = new Color(0, 0, 0, 0);
                    break;

                case 2:
                    GUI.color = new Color(0, 0, 0, fadeTimer.GetPercentage());
                    break;
            }

            // The black texture is tinted by the phase colour above, and GUI.color is then
            // restored so later GUI drawing is not tinted.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);

            GUI.color = backup;
        }
    }

    public void Update()
    {
        // Only the first left click of this object's life resets all input axes, so that press is
        // not passed on.
        if (!hasResetInput && Input.GetMouseButtonDown(0))
        {
            Input.ResetInputAxes();
            hasResetInput = true;

        }

		if (fadeTimer != null)
		{
			fadeTimer.Update();
			if (fadeTimer != null && fadeTimer.Finished)
			{
				// After the last logo, NextLogo nulls fadeTimer and currentLogo, which stops both
				// updating and drawing.
				NextLogo();
			}
		}
    }

    private void NextLogo()
    {
        if (logoList.Count == 0 || logoIndex >= logoList.Count)
        {
            fadeTimer = null;
            currentLogo = null;
            return;
        }

        LogoPart part = (LogoPart)logoList[logoIndex];
        currentLogo = part.texture;

        fadeTimer = new Timer(FADE_PHASE_1);
        fadeTimer.AddPhase(FADE_PHASE_2);
        fadeTimer.AddPhase(FADE_PHASE_3);
        fadeTimer.Start();

        // The index advances after use: with three logos, calls show 0, 1 and 2, and the fourth
        // call clears everything.
        logoIndex++;
    }

    private void ScanForLogos()
    {
        int index = 0;
        bool noMoreLogos = false;
        // The scan stops at the first missing index: if logo-0 and logo-1 load but logo-2 does
        // not, the list holds two entries and logo-3 is never tried.
        while (!noMoreLogos)
        {
            LogoPart part = new LogoPart();

            noMoreLogos = true;
            part.texture = Resources.Load("logos/" + LOGO_PATH_PREFIX + index) as Texture2D;
            if (part.texture != null)
            {
                noMoreLogos = false;
                logoList.Add(part);
            }

            ++index;
        }
    }
}

/// <summary>
/// Wraps one loaded logo texture as an entry in logoList.
/// </summary>
public class LogoPart
{
    public Texture2D texture;
}
