/*
 * Shows and hides the buy panel through the menu admin, optionally hiding the mode-select and
 * play-screen back buttons while it is up and restoring only those it hid. Show does nothing while
 * the panel is active, and OnHideFinished deactivating the panel is what lets it show again.
 * ButtonBuy sends the player to the store page for the current platform type.
 */
using UnityEngine;

public class BuyBehaviour : MonoBehaviour {
	
	public UILabel LabelHeader;
	/// <summary>
	/// Record which back buttons Show hid, so Hide restores exactly those and resets the flags.
	/// </summary>
	bool didHideSelectModeBackButton = false;
	bool didHidePlayScreenBackButton = false;
		
	public void Show(string message, bool hideSelectModeBackButton, bool hidePlayScreenBackButton)
	{
		// Returning here also keeps a second Show from hiding buttons again or replaying the
		// slide-in.
		if (Norvitia.Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject.activeInHierarchy == true)
		{
			return;
		}
		
		if ( hideSelectModeBackButton == true )
		{
			NGUITools.SetActive(Norvitia.Globals.sp.modeSelectScreen.GoButtonBack, false);
			didHideSelectModeBackButton = true;
		}
		
		if ( hidePlayScreenBackButton == true )
		{
			NGUITools.SetActive(Norvitia.Globals.sp.playScreenBehavior.ButtonBack, false);
			didHidePlayScreenBackButton = true;
		}
		
		// Starts the panel at the hidden position with its own depth kept, so ShowPanel slides it
		// in from there.
		Norvitia.Globals.sp.menuAdminBehavior.TransformPanelBuy.localPosition = Norvitia.kTools.sp.GetVector3WithCustomZ(Norvitia.Globals.sp.menuAdminBehavior.positionHidden, Norvitia.Globals.sp.menuAdminBehavior.TransformPanelBuy.localPosition.z);
		
		NGUITools.SetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject, true);
		
		Norvitia.Globals.sp.menuAdminBehavior.ShowPanel(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelBuy, Norvitia.Globals.sp.menuAdminBehavior.positionShown, 0f, 1f, EaseType.SineOut);
		
		Norvitia.Globals.sp.audioManager.PlayWindowIn();
		
		LabelHeader.text = message;
	}
	
	public void Hide()
	{
		if ( didHideSelectModeBackButton == true )
		{
			NGUITools.SetActive(Norvitia.Globals.sp.modeSelectScreen.GoButtonBack, true);
			didHideSelectModeBackButton = false;
		}
		
		if ( didHidePlayScreenBackButton == true )
		{
			NGUITools.SetActive(Norvitia.Globals.sp.playScreenBehavior.ButtonBack, true);
			didHidePlayScreenBackButton = false;
		}
		
		Norvitia.Globals.sp.menuAdminBehavior.ClosePanel(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelBuy, Norvitia.Globals.sp.menuAdminBehavior.positionHidden, 0f, 0.5f, EaseType.SineIn);
		
		Norvitia.Globals.sp.audioManager.PlayWindowIn();
	}
	
	/// <summary>
	/// Deactivates the panel once closing is done; until then Show returns early.
	/// </summary>
	public void OnHideFinished() {
		NGUITools.SetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject, false);
	}
	
	public void ButtonBack()
	{
		Hide();
	}
	
	public void ButtonBuy()
	{
		// Platform types other than the four listed open nothing.
		if ( Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.iPad)
		{
			Application.OpenURL("itms-apps://itunes.apple.com/app/zombies-trains!-hd/id577971687?ls=1&mt=8");
		} else if ( Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.iPhone) {
			Application.OpenURL("itms-apps://itunes.apple.com/app/zombies-trains!/id577970918?ls=1&mt=8");
		} else if (Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.GooglePlay) {
			Application.OpenURL("market://details?id=com.mivera.android.zombiesandtrains");
		} else if (Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.Amazon) {
			Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.mivera.android.zombiesandtrains");
		}
		
		// The analytics event is logged only for the GooglePlay platform type.
		if (Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.GooglePlay)
		{			
			FlurryAndroid.logEvent("Tapped - Lite Version Buy - " + Norvitia.NorvitiaPlatform.platformType);	
		}
	}
}
