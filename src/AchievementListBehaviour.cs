using UnityEngine;

/// <summary>
/// Screen that lists every achievement. It builds the item rows once, then refreshes text, icons
/// and sort names each time it is shown.
/// </summary>
public class AchievementListBehaviour : MonoBehaviour
{
	public UIGrid ListAchievements;
	public UIDraggablePanel PanelListAchievements;
	public GameObject PrefabAchievementItem;
	public GameObject GoButtonLeaderboards;
	
	public bool hasBuilt;

	public UILabel LabelMessageBox;
	public GameObject PanelMessageBox;
	public bool showingMessageBox;
	
	void Awake()
	{

		// Turn on the button for now
		NGUITools.SetActive( GoButtonLeaderboards, true );

		// Hide the message box (since we may not need it)
		CloseMessageBox();
				
		// Only show Leaderboards button on Amazon
		if( Norvitia.NorvitiaPlatform.platformType != Norvitia.NorvitiaPlatform.PlatformType.Amazon )
		{
			Destroy( GoButtonLeaderboards );
		}
	}
	
	/// <summary>
	/// Creates one row per achievement and stores the row, description label and "Completed" marker
	/// on the achievement so UpdateList can reach them later.
	/// </summary>
	void BuildList()
	{
		foreach( AlsaLix.Achievement a in Norvitia.Globals.sp.achievementManager.db.achievements )
		{
			
			GameObject goItem = NGUITools.AddChild( ListAchievements.gameObject, PrefabAchievementItem );
			Transform itemTransform = goItem.transform;
			a.goListItem = goItem;
			
			// Progress bar if needed
			string strProgress = string.Empty;
			// A target of zero means the achievement has no counter, so no progress line is added.
			if( a.ach.target != 0 )
			{
				// The format groups digits and always prints at least one digit, so zero shows as
				// "0" rather than an empty string.
				strProgress = "\n" + Norvitia.Globals.sp.GameTextCore.GetText("progress") + ":  " + a.ach.GetCurrentProgress().ToString( "###,###,###,###0" ).Trim() + " / " + a.ach.target.ToString( "###,###,###,###0" ).Trim();
			}

			a.LabelDescription = itemTransform.FindChild("LabelDescription").GetComponent<UILabel>();
			a.LabelDescription.text = Norvitia.Globals.sp.GameTextCore.GetText( a.id ) + strProgress;
			itemTransform.FindChild("LabelName").GetComponent<UILabel>().text = a.name;
			itemTransform.FindChild("IconBorder").GetComponent<UISprite>().spriteName = a.imageBorderName;
			itemTransform.FindChild("IconBorder").GetComponent<UISprite>().MakePixelPerfect();
			// Locked achievements show a placeholder icon until they are obtained.
			itemTransform.FindChild("Icon").GetComponent<UISprite>().spriteName = a.obtained ? a.imageName : "achievement-icon-question";
			itemTransform.FindChild("Icon").GetComponent<UISprite>().MakePixelPerfect();
			itemTransform.localPosition = new Vector3(0f, 0f, -1f);
			a.goObtained = itemTransform.FindChild("Completed").gameObject;
			NGUITools.SetActive( a.goObtained, a.obtained );
			
		}

	}
	
	/// <summary>
	/// Refreshes each row and renames it so the grid's name-based ordering puts the least finished
	/// entries first and obtained ones last.
	/// </summary>
	void UpdateList()
	{
		int i = 0;
		foreach( AlsaLix.Achievement a in Norvitia.Globals.sp.achievementManager.db.achievements )
		{

			// The default of 100 sorts counter-less achievements as if they had no progress.
			int sortOrder = 100;

			// Check if obtained
			if( a.goObtained != null )
			{
				NGUITools.SetActive( a.goObtained, a.obtained );
				if( a.obtained && a.goListItem != null )
				{
					a.goListItem.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = a.imageName;
					a.goListItem.transform.FindChild("Icon").GetComponent<UISprite>().MakePixelPerfect();
				}
			}
			
			// Progress bar if needed
			string strProgress = string.Empty;			
			if( a.ach.target != 0 )
			{
				strProgress = "\n" + Norvitia.Globals.sp.GameTextCore.GetText("progress") + ":  " + a.ach.GetCurrentProgress().ToString( "###,###,###,###0" ).Trim() + " / " + a.ach.target.ToString( "###,###,###,###0" ).Trim();
				// Progress percent is inverted so that more progress sorts earlier. For example 30
				// of 120 gives 25%, so the order is 75. Progress above the target gives a negative
				// value.
				sortOrder = 100 - (int)(   ((float)a.ach.GetCurrentProgress() / (float)a.ach.target) * (float)100   );
			}
			if( a.LabelDescription != null )
			{
				a.LabelDescription.text = Norvitia.Globals.sp.GameTextCore.GetText( a.id ) + strProgress;
			}

			// Get the sortOrder for sorting
			if( a.goListItem != null )
			{
				// Move Obtained ones to the bottom
				if( a.obtained )
				{
					// 999 is higher than any progress order, which keeps completed entries at the
					// bottom.
					sortOrder = 999;
				}

				// Both parts are padded to three digits so that string order matches number order.
				// For example order 75 at index 4 gives "Item-075-004".
				a.goListItem.name = "Item-" + sortOrder.ToString().PadLeft( 3, '0' ) + "-" + i.ToString().PadLeft( 3, '0' );
			}

			i++;

		}
		
		// Even though those of us on Android and Windows 8 only have 7 achievements right now,
		// we still need to reposition them since things may get out of whack from time to time.
		// During BuildList(), all of the UImaterials get hidden somehow and Reposition() doesn't get to them in time.
		ListAchievements.repositionNow = true;
		// A new SpringPanel is added on every update. Show() destroys the old ones before the next
		// update, so they do not stack up.
		SpringPanel sp = PanelListAchievements.gameObject.AddComponent( typeof( SpringPanel ) ) as SpringPanel;
		// Springs the list back to its top scroll position.
		sp.target = new Vector3( 0f, 144f, PanelListAchievements.gameObject.transform.localPosition.z );
		sp.enabled = true;
	}
	
	public void ButtonBack()
	{
		Hide();
	}

	public void ButtonLeaderboards()
	{

		if( Norvitia.NorvitiaPlatform.platformType == Norvitia.NorvitiaPlatform.PlatformType.Amazon )
		{
			GameCircle.showLeaderboardsOverlay();			
		} 
	}
	
	/// <summary>
	/// The achievement checks run before the list is built, so that any unlock they grant is
	/// already drawn in the rows.
	/// </summary>
	public void Show()
	{
		
		// Repair Achievements if needed
		Norvitia.Globals.sp.adminBehavior.CheckAchievements_General();
		Norvitia.Globals.sp.adminBehavior.CheckAchievements_AfterGame_Arcade();
		Norvitia.Globals.sp.adminBehavior.CheckAchievements_AfterGame_Wave();
		Norvitia.Globals.sp.adminBehavior.CheckAchievements_AfterGame_Crossing();
		Norvitia.Globals.sp.adminBehavior.CheckAchievements_AfterGame_Slaughter();
		
		// Destroy spring panel if it's there
		SpringPanel[] springPanels = PanelListAchievements.GetComponents<SpringPanel>();
		if( springPanels != null )
		{
			foreach( SpringPanel sp in springPanels )
			{
				Destroy( sp );	
			}
		}
		
		
		// Simpler way to do it in this version
		if( ! hasBuilt )
		{
			BuildList();	
			hasBuilt = true;
		}		
		UpdateList();
		
	}
	
	/// <summary>
	/// Returns to the play screen. It does nothing while the message box is open.
	/// </summary>
	private void Hide()
	{
		if( showingMessageBox )
		{
			// We don't want to hide until the MessageBox has been ok'd
			return;	
		}
		
		// Remind the PlayScreen to show again
		Norvitia.Globals.sp.playScreenBehavior.shouldShow = true;
		
		// Turn PlayScreen back on
		NGUITools.SetActive( Norvitia.Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, true );
		Norvitia.Globals.sp.playScreenBehavior.UpdateSelectedItems();

		// Hide AchievementList and turn off on finish
		Norvitia.Globals.sp.menuAdminBehavior.ClosePanel( Norvitia.Globals.sp.menuAdminBehavior.TransformPanelAchievementList, Norvitia.Globals.sp.menuAdminBehavior.positionHidden, 0f, 0.5f );
		
		// Turn on PlayScreen buttons
		NGUITools.SetActive( Norvitia.Globals.sp.playScreenBehavior.ButtonBack, true );
		
		Norvitia.Globals.sp.audioManager.PlayWindowIn();
		
		// Show Store button only on Arcade and Wave modes
		if( Norvitia.Globals.sp.playScreenBehavior.gameMode == Norvitia.Globals.GameMode.Normal || Norvitia.Globals.sp.playScreenBehavior.gameMode == Norvitia.Globals.GameMode.Wave )
		{
			Norvitia.Globals.sp.playScreenBehavior.transformStoreButton.localScale = Vector3.one;
		}
		else
		{
			// Zero scale hides the Store button without turning it off, so it still exists for the
			// other modes.
			Norvitia.Globals.sp.playScreenBehavior.transformStoreButton.localScale = Norvitia.Globals.ZeroVector3;
		}
		
	}

	public void OnHideFinished()
	{
		// Hide the panel
		NGUITools.SetActive( Norvitia.Globals.sp.menuAdminBehavior.TransformPanelAchievementList.gameObject, false );
	}
	
	public void ShowMessageBox( string message )
	{
		LabelMessageBox.text = message.ToUpper();
		showingMessageBox = true;
		NGUITools.SetActive( PanelMessageBox, true );
	}
	
	public void CloseMessageBox()
	{
		showingMessageBox = false;
		NGUITools.SetActive( PanelMessageBox, false );
	}
	
	public void ButtonMessageBoxOK()
	{
		CloseMessageBox();
	}
	
}
