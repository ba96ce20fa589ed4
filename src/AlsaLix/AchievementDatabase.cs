using UnityEngine;
using System.Collections;

namespace AlsaLix
{
	
	/// <summary>
	/// Holds the achievement and category arrays and keeps each achievement's obtained flag in the
	/// save under the key "ach." followed by its id.
	/// </summary>
	public class AchievementDatabase
	{
		
		// Data
		public Achievement[] achievements;
		public AchievementCategory[] categories;
		public AchievementNotifier notifier;
		public AchievementManager manager;
		
		Norvitia.NorvitiaSave save;
		public int totalPoints;
		
		// State
		public bool allOK;
			
		public AchievementDatabase( AchievementManager man, Norvitia.NorvitiaSave saveManager )
		{
			save = saveManager;
			allOK = false;
			manager = man;
			// Uses manager.timeToShowAchievement, so the manager must be constructed before the
			// database.
			notifier = new AchievementNotifier( this, manager.timeToShowAchievement );
		}
		
		public void LoadData( bool checkIcloud )
		{
			if( achievements != null )
			{
				// Loop
				foreach( Achievement a in achievements )
				{
					a.obtained = save.GetBool( "ach." + a.id, false, checkIcloud, true );
				}
				
			}
			
		}
		
		public void SaveData()
		{
			if( achievements != null )
			{
				// Loop
				foreach( Achievement a in achievements )
				{
					save.SetBool( "ach." + a.id, a.obtained, true );
				}
				
			}
		}
		
		public void ResetData()
		{
			if( achievements != null )
			{
				// Loop
				foreach( Achievement a in achievements )
				{
					a.obtained = false;
					save.SetBool( "ach." + a.id, a.obtained, true );
				}
				
			}
		}		
		
		// UTILITY - OBTAIN ACHIEVEMENTS
		
		public void RegisterAndShow( int index )
		{
			
			// An index out of range throws here. Calling it again for an achievement already
			// obtained does nothing, so an unlock is never shown, saved or reported twice.
			if( achievements[ index ] != null && ! achievements[ index ].obtained )
			{
				
				// Mark it as obtained
				achievements[ index ].obtained = true;
				
				// Queue up the notifier
				notifier.AddToQueue( achievements[ index ] );
				
				// Save it
				save.SetBool( "ach." + achievements[ index ].id, true, true );

				// Report it
				Norvitia.Globals.sp.currentPlatform.ReportAchievement( achievements[ index ].id, 100 );
				
			}
		}
		
		// UTILITY - GET INFORMATION
		
		public Achievement GetAchievement( string name )
		{
			
			if( achievements != null )
			{
				foreach( Achievement a in achievements )
				{
					if( name == a.name )
					{
						return a;
					}
				}
			}
			
			return null;
		}
		
		public AchievementCategory FindCategory( string name )
		{
			
			if( categories != null )
			{
				foreach( AchievementCategory c in categories )
				{
					if( name == c.name )
					{
						return c;
					}
				}
			}
			
			return null;
		}
		
		
		public Achievement[] GetAchievementsInCategory( string categoryName )
		{
			
			if( achievements != null )
			{
				
				// Count how many there are in this category
				int count = 0;
				foreach( Achievement a in achievements )
				{
					// An achievement whose category was not found has a null category, so this
					// line would throw on it.
					if( a.category.name == categoryName )
					{
						count++;
					}
				}
				
				// Create array and add
				if( count > 0 )
				{
					
					Achievement[] inCategory = new Achievement[ count ];
					int i = 0;
					foreach( Achievement a in achievements )
					{
						if( a.category.name == categoryName )
						{
							inCategory[i] = a;
							i++;
						}
					}
					
					return inCategory;
					
				}
				
			}
			
			return null;
			
		}
		
		/// <summary>
		/// Finds the category by its sortOrder value, not by its position in the array.
		/// </summary>
		public Achievement[] GetAchievementsInCategory( int categorySortOrder )
		{
			
			if( categories != null )
			{
				
				// Find the category
				foreach( AchievementCategory c in categories )
				{
					if( c.sortOrder == categorySortOrder )
					{
						return GetAchievementsInCategory( c.name );
					}
				}
				
				
			}
			
			return null;
			
		}		
		
		/**
		 * Typically used after load for if they modify the sortOrder programmatically.
		 * This Sorts the categories in order so that when you want to grab them by index
		 * within the categories array, you grab them in the same order they appear in the
		 * achievements.
		 */
		public void ArrangeCategoriesBySortOrder()
		{
			
			if( categories != null && categories.Length > 0 )
			{
				
				// Resort them
				int catCount = categories.Length;
				AchievementCategory[] arr = new AchievementCategory[ catCount ];
				int countSorted = 0;
				for( int i = 0; i < catCount; i++ )
				{
					for( int j = 0; j < catCount; j++ )
					{
						if( categories[ j ].sortOrder == i )
						{
							arr[ i ] = categories[ j ];
							countSorted++;
							break;
						}
					}
				}
				
				// Double Check
				if( countSorted == catCount )
				{
					categories = arr;
				}
				else
				{
					Debug.Log( "Error in ArrangeCategoriesBySortOrder(): countSorted does not equal number of categories" );
				}
				
			}
			
		}
		
	}
}
