/*
 * Adapts the help pages to the running platform. Start destroys the control page that does not
 * apply: both on touch platforms, the PC page on Ouya and the Ouya page on PC and Mac. On PC and
 * Mac it also swaps the localized tap word for click in every grid label. Show numbers the
 * remaining pages and asks the grid to lay them out again.
 */
using UnityEngine;

using Norvitia;

public class HelpBehaviour : MonoBehaviour 
{
    public UIGrid TheUIGrid;

    public GameObject GoControlsPC;
    public GameObject GoControlsOuya;

	public UILabel LabelPageControlsPC;
    public UILabel LabelPageControlsOuya;
	public UILabel LabelPageHowToPlay;
	public UILabel LabelPagePowerUps;
	public UILabel LabelPageTips;
	public UILabel LabelPageModes;

    public GameObject GoButtonBack;

    public void Start()
    {
        switch(NorvitiaPlatform.platformType)
        {
            case NorvitiaPlatform.PlatformType.iPhone:
            case NorvitiaPlatform.PlatformType.iPad:
            case NorvitiaPlatform.PlatformType.GooglePlay:
            case NorvitiaPlatform.PlatformType.Amazon:
            case NorvitiaPlatform.PlatformType.Samsung:
            case NorvitiaPlatform.PlatformType.Nook:
                
                // Touch platforms keep only the four shared pages, so both control pages are
                // removed.
                Destroy(GoControlsPC);
                Destroy(GoControlsOuya);
                GoControlsPC = null;
                GoControlsOuya = null;

                break;

            case NorvitiaPlatform.PlatformType.Ouya:

                Destroy(GoControlsPC);
                GoControlsPC = null;

                break;

            case NorvitiaPlatform.PlatformType.PC:
            case NorvitiaPlatform.PlatformType.MacAppStore:

                Destroy(GoControlsOuya);
                GoControlsOuya = null;

                // Runs once in Start, so the replacement applies only to labels that exist at that
                // moment.
                UILabel [] labels = TheUIGrid.GetComponentsInChildren<UILabel>();

                foreach(UILabel label in labels)
                {
                    string text = label.text;
                    // The match is case-sensitive against the upper-cased localized word, so only
                    // upper-case occurrences are replaced.
                    text = text.Replace(Globals.sp.GameTextCore.GetText("TAP").ToUpper(), Globals.sp.GameTextCore.GetText("CLICK").ToUpper());
                    label.text = text;
                }

                break;
        }
    }

	public void Show()
	{
        switch(NorvitiaPlatform.platformType)
        {
            case NorvitiaPlatform.PlatformType.iPhone:
            case NorvitiaPlatform.PlatformType.iPad:
            case NorvitiaPlatform.PlatformType.GooglePlay:
            case NorvitiaPlatform.PlatformType.Amazon:
            case NorvitiaPlatform.PlatformType.Samsung:
            case NorvitiaPlatform.PlatformType.Nook:

                // Page counts match the pages left by Start: four on touch platforms, five where
                // one control page remains first.
                LabelPageHowToPlay.text = "1/4";
                LabelPagePowerUps.text = "2/4";
                LabelPageTips.text = "3/4";
                LabelPageModes.text = "4/4";

                break;

            case NorvitiaPlatform.PlatformType.Ouya:

                LabelPageControlsOuya.text = "1/5";
                LabelPageHowToPlay.text = "2/5";
                LabelPagePowerUps.text = "3/5";
                LabelPageTips.text = "4/5";
                LabelPageModes.text = "5/5";

                break;

            case NorvitiaPlatform.PlatformType.PC:
            case NorvitiaPlatform.PlatformType.MacAppStore:

                LabelPageControlsPC.text = "1/5";
                LabelPageHowToPlay.text = "2/5";
                LabelPagePowerUps.text = "3/5";
                LabelPageTips.text = "4/5";
                LabelPageModes.text = "5/5";

                break;
        }

        // Set after the labels change so the grid repositions its children and closes the gaps
        // left by destroyed pages.
        TheUIGrid.repositionNow = true;
	}	
}
