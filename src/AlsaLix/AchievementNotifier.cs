using UnityEngine;
using System.Collections;

namespace AlsaLix
{
	/// <summary>
	/// Shows one unlock pop-up at a time. Unlocks that arrive while one is showing wait in a FIFO
	/// queue.
	/// </summary>
	public class AchievementNotifier
	{
		
		Transform achievementPopup;
		UISprite icon;
		UILabel achievementPopupName;
		
		float timeToShow;
		Queue queue;
		Vector3 showLocation, hideLocation;
		
		// Variables
		Achievement current;
		
		public AchievementNotifier( AchievementDatabase database, float timeToShow )
		{
			this.timeToShow = timeToShow;
		}
		
		/// <summary>
		/// Must run before any AddToQueue or UpdatePosition call, since they use achievementPopup.
		/// </summary>
		public void Setup()
		{			
			// Get the variables
			achievementPopup = Norvitia.Globals.sp.menuAdminBehavior.TransformPanelAchievement;
			achievementPopupName = achievementPopup.FindChild( "Achievement Name" ).GetComponent<UILabel>();
			icon = achievementPopup.FindChild( "Icon" ).GetComponent<UISprite>();
		}
		
		public void UpdatePosition( Vector3 shown, Vector3 hidden )
		{
			showLocation = shown;
			hideLocation = hidden;
			achievementPopup.localPosition = hideLocation;
		}
		
		public void AddToQueue( Achievement a )
		{
			// if we're currently on, add to queue
			if( current != null )
			{
				
				// Create the queue if it doesn't already exist
				if( queue == null )
				{
					queue = new Queue( 10 );
				}
				
				// Add
				queue.Enqueue( a );
				
			}
			else
			{
				
				// Reset the location to top
				achievementPopup.localPosition = hideLocation;
				
				// Begin showing the next one if there are any
				StartNewMessage( a );
			}
		}
		
		void StartNewMessage( Achievement a )
		{			
			// Save the current achievement
			current = a;
			
			// Begin Coroutine
			Norvitia.Globals.sp.adminBehavior.StartCoroutine( UpdatePopups() );

		}

		
		void CleanUpShownMessage()
		{
			
			// Clear the current
			current = null;

		}
		
		/// <summary>
		/// Each pop-up takes 0.3 s to slide in, stays for timeToShow, and takes 0.3 s to slide out.
		/// With the default of 4 s that is 4.6 s, plus a 0.15 s gap before the next queued one.
		/// </summary>
		IEnumerator UpdatePopups()
		{

			// Reset the location
			achievementPopup.localPosition = hideLocation;
			NGUITools.SetActive( achievementPopup.gameObject, true );
			
			// Update the values
			achievementPopupName.text = current.name.ToUpper();
			icon.spriteName = current.imageName;
			icon.MakePixelPerfect();

			// Bring Down
			float t = 0.3f;
			Go.to( achievementPopup, t, new TweenConfig().localPosition( showLocation ).setEaseType( EaseType.SineOut ) );
			yield return new WaitForSeconds( t + timeToShow );

			// Bring It Up
			t = 0.3f;
			Go.to( achievementPopup, t, new TweenConfig().localPosition( hideLocation ).setEaseType( EaseType.SineIn ) );
			yield return new WaitForSeconds( t );

			// Clean Up The Shown Message; with more queued, current stays set through the gap so a new one queues behind them
			if( queue == null || queue.Count == 0 ) CleanUpShownMessage();
			NGUITools.SetActive( achievementPopup.gameObject, false );

			// Show another if needed
			if( queue != null && queue.Count > 0 )
			{
				yield return new WaitForSeconds( 0.15f ); // Give a moment to process
				StartNewMessage( queue.Dequeue() as Achievement );

			}
			
		}
		
	}
}
