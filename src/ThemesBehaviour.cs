/*
 * Runs the train and arena picker panel. Show slides the panel in, suspends the play screen and,
 * after a short delay, sets two scrollbars from the saved train and arena choices. Hide reads the
 * scrollbars back into the options and saves them. It then reapplies the theme, aborts the running
 * game, brings the play screen back and slides the panel out. Two radio checkboxes swap which
 * scrollbar and item group is visible. didHidePlayScreenBackButton carries from Show to Hide
 * whether the back button must be restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Norvitia;

public class ThemesBehaviour : MonoBehaviour {

	public GameObject GoPanelItemsTrains;
	public GameObject GoPanelItemsThemes;
	
	public UICheckbox CheckboxTrains;
	public UICheckbox CheckboxThemes;

	public UIPanel PanelTrains;
	public UIPanel PanelThemes;
	public UIDraggablePanel DraggablePanelTrains;
	public UIDraggablePanel DraggablePanelThemes;
	public UIScrollBar ScrollbarTrains;
	public UIScrollBar ScrollbarThemes;

	public Vector3 PositionShow = new Vector3(0f,0f,0f);
	/// <summary>
	/// The inactive item group is parked 5000 units up rather than deactivated, and the radio
	/// methods swap it with PositionShow.
	/// </summary>
	public Vector3 PositionHidden = new Vector3(0f,5000f,0f);

	/// <summary>
	/// Set only when Show hid the play screen's back button, so Hide re-enables the button only in
	/// that case.
	/// </summary>
	private bool didHidePlayScreenBackButton = false;


	public void Show(bool hidePlayScreenBackButton) {
		// An already active themes panel makes Show return without replaying the slide-in or
		// resetting the tabs and scrollbars.
		if (Globals.sp.menuAdminBehavior.TransformPanelThemes.gameObject.activeInHierarchy)
			return;
			
		Globals.sp.playScreenBehavior.shouldShow = false;

		if (hidePlayScreenBackButton) {
			NGUITools.SetActive(Globals.sp.playScreenBehavior.ButtonBack, false);
			didHidePlayScreenBackButton = true;
		}

		var panel = Globals.sp.menuAdminBehavior.TransformPanelThemes;
		// The panel jumps to the hidden position, keeping its own z, so ShowPanel moves it from
		// off-screen to the shown position.
		panel.localPosition = kTools.sp.GetVector3WithCustomZ(Globals.sp.menuAdminBehavior.positionHidden, panel.localPosition.z);
		NGUITools.SetActive(panel.gameObject, true);
		Globals.sp.menuAdminBehavior.ShowPanel(panel, Globals.sp.menuAdminBehavior.positionShown, 0, 1.0f, EaseType.SineOut);
		Globals.sp.audioManager.PlayWindowIn();
		
		// The trains tab is always selected on open. RadioCheckboxTrains is called directly so its
		// scrollbar and item group are shown.
		CheckboxTrains.isChecked = true;
		RadioCheckboxTrains();
		StartCoroutine(ThreadSetValues());
	}

	IEnumerator ThreadSetValues() {
		// The scroll values are written 0.2 seconds after Show starts this coroutine.
		yield return new WaitForSeconds(0.2f);
		
		// Train 0, 1 and 2 map to scroll 0, 0.5 and 1, the values Hide maps back to the same
		// train. Any other index leaves the scrollbar unchanged.
		switch (Globals.sp.options.selectedTrain) {
		case 0:
			ScrollbarTrains.scrollValue = 0;
			break;
		case 1:
			ScrollbarTrains.scrollValue = 0.5f;
			break;
		case 2:
			ScrollbarTrains.scrollValue = 1;
			break;
		}
		
		// Arena 0 or 1 maps to the scrollbar's two ends, and any other value leaves it unchanged.
		switch (Globals.sp.options.selectedArena) {
		case 0:
			ScrollbarThemes.scrollValue = 0;
			break;
		case 1:
			ScrollbarThemes.scrollValue = 1;
			break;
		}
		
		yield break;
	}

	public void Hide() {
		// The scrollbar is cut into thirds and the first matching branch wins. For example, 0.2
		// gives train 0, 0.5 gives train 1 and 0.9 gives train 2, while exactly 0.33 gives 0 and
		// exactly 0.66 gives 1.
		if (ScrollbarTrains.scrollValue <= 0.33f) {
			Globals.sp.options.selectedTrain = 0;
		}
		else if (ScrollbarTrains.scrollValue >= 0.33f && ScrollbarTrains.scrollValue <= 0.66f) {
			Globals.sp.options.selectedTrain = 1;
		}
		else if (ScrollbarTrains.scrollValue >= 0.66f && ScrollbarTrains.scrollValue <= 1f) {
			Globals.sp.options.selectedTrain = 2;
		}

		// The split is at the midpoint: 0.5 or below is arena 0, and anything above is arena 1.
		if (ScrollbarThemes.scrollValue <= 0.5f) {
			Globals.sp.options.selectedArena = 0;
		}
		else {
			Globals.sp.options.selectedArena = 1;
		}
		
		// Hide only ever sets these two flags, so once a non-default choice is saved they stay
		// true here.
		if (Globals.sp.options.selectedArena != 0) {
			Globals.sp.options.hasSelectedDifferentArena = true;
		}

		if (Globals.sp.options.selectedTrain != 0) {
			Globals.sp.options.hasSelectedDifferentTrain = true;
		}

		Globals.sp.options.Save();

		Globals.sp.adminBehavior.SetTheme();
		// After saving, the current game is aborted and the play screen is shown, re-initialised
		// and refreshed with the newly selected items.
		Globals.sp.adminBehavior.AbortCurrentGame(false);
		Globals.sp.playScreenBehavior.Show(Globals.sp.playScreenBehavior.gameMode, false, 0.4f);
		Globals.sp.playScreenBehavior.InitForShowing();
		NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, true);
		Globals.sp.playScreenBehavior.UpdateSelectedItems();
		if (didHidePlayScreenBackButton) {
			NGUITools.SetActive(Globals.sp.playScreenBehavior.ButtonBack, true);
			didHidePlayScreenBackButton = false;
		}
		// Undoes the shouldShow = false that Show set.
		Globals.sp.playScreenBehavior.shouldShow = true;

		// ClosePanel moves the panel to the hidden position over 0.5 seconds. The object is
		// deactivated separately, by OnHideFinished.
		Globals.sp.menuAdminBehavior.ClosePanel(Globals.sp.menuAdminBehavior.TransformPanelThemes, Globals.sp.menuAdminBehavior.positionHidden, 0, 0.5f, EaseType.SineIn);
		Globals.sp.audioManager.PlayWindowIn();
	}

	public void OnHideFinished() {
		NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelThemes.gameObject, false);
	}

	public void ButtonBack() {
		// Leaving through Back always runs Hide, so whatever the scrollbars show is saved.
		Hide();
	}

	public void RadioCheckboxTrains() {
		// Only one scrollbar is active at a time, and the other tab's item group is moved to
		// PositionHidden.
		NGUITools.SetActive(ScrollbarTrains.gameObject, true);
		NGUITools.SetActive(ScrollbarThemes.gameObject, false);
		GoPanelItemsTrains.transform.localPosition = PositionShow;
		GoPanelItemsThemes.transform.localPosition = PositionHidden;
	}
	
	public void RadioCheckboxThemes() {
		NGUITools.SetActive(ScrollbarTrains.gameObject, false);
		NGUITools.SetActive(ScrollbarThemes.gameObject, true);
		GoPanelItemsTrains.transform.localPosition = PositionHidden;
		GoPanelItemsThemes.transform.localPosition = PositionShow;
	}
	
}
