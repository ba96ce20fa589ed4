using UnityEngine;



/// <summary>
/// Loads the achievement definitions from a JSON resource into an AchievementDatabase and then
/// applies the saved unlocked state.
/// </summary>
public class AchievementManager
{
	public AlsaLix.AchievementDatabase db;
	
	Norvitia.NorvitiaSave save;
	public int totalPoints;
	
	public float timeToShowAchievement = 4.0f;
	
	/// <summary>
	/// If the resource is missing or empty, db stays null, and every member that uses db would then
	/// fail.
	/// </summary>
	public AchievementManager( Norvitia.NorvitiaSave saveManager, bool generateCustomCode = false, string jsonFilename = "Achievement_Data", int maxNumCategories = 100 )
	{		
		save = saveManager;

		// Load the JSON file
		TextAsset jsonText = (TextAsset)Resources.Load( jsonFilename );			
		if( jsonText != null )
		{				
			
			// Deserialize
			AlsaLix.AchievementJsonData[] jsonStorage = JsonFx.Json.JsonReader.Deserialize< AlsaLix.AchievementJsonData[] >( jsonText.text );

			// Configure
			if( jsonStorage != null && jsonStorage.Length > 0 )
			{

				// Reset
				totalPoints = 0;
				
				// Allocate memory
				db = new AlsaLix.AchievementDatabase( this, save ); 
				db.achievements = new AlsaLix.Achievement[ jsonStorage.Length ];
				
				// Categories
				string[] cats = new string[ maxNumCategories ];
				// Categories are gathered in order of first appearance. Each one's index becomes
				// its sortOrder. More than maxNumCategories distinct categories would overflow the
				// cats array.
				int numCats = 0;
				for( int i = 0; i < jsonStorage.Length; i++ )
				{
					
					// First one gets added no matter what
					if( numCats == 0 )
					{
						cats[0] = jsonStorage[i].category;
						numCats++;
					} 
					else 
					{
						
						// Check if already added.  If now, add it
						bool exists = false;
						for( int j = 0; j < numCats; j++ )
						{
							if( jsonStorage[i].category == cats[j] )
							{
								exists = true;
								break;
							}
						}
						
						if( ! exists )
						{
							cats[ numCats ] = jsonStorage[i].category;
							numCats++;
						}						
						
					}
					
				}
				
				// Loop through and create categories
				db.categories = new AlsaLix.AchievementCategory[ numCats ];
				for( int j = 0; j < numCats; j++ )
				{
					db.categories[j] = new AlsaLix.AchievementCategory();
					db.categories[j].name = cats[j];
					db.categories[j].sortOrder = j;
				}

								
				// Loop through and create achievements
				for( int i = 0; i < jsonStorage.Length; i++ )
				{
					
					db.achievements[i] = new AlsaLix.Achievement();
					
					db.achievements[i].name = jsonStorage[i].name;
					db.achievements[i].description = jsonStorage[i].description;
					db.achievements[i].points = jsonStorage[i].points;
					db.achievements[i].obtained = false;
					// Categories must be created before this line, because FindCategory searches
					// db.categories.
					db.achievements[i].category = db.FindCategory( jsonStorage[i].category );
					db.achievements[i].index = i;
					db.achievements[i].imageName = jsonStorage[i].image;
					db.achievements[i].imageBorderName = jsonStorage[i].imageborder;
					db.achievements[i].id = jsonStorage[i].id;
					db.achievements[i].isInLiteVersion = jsonStorage[i].isInLiteVersion;
					
					// Count total possible points
					totalPoints += db.achievements[i].points;
					
				}
				
				// Saved data is loaded only when both arrays are non-empty, so that allOK is true
				// just for a usable database.
				if( db.categories.Length > 0 && db.achievements.Length > 0 )
				{
					
					// Allow for saving
					db.allOK = true;
					
					// Load the saved data
					LoadSavedAchievementData( false );
					
					if( generateCustomCode )
					{
						GenerateCustomCode( jsonStorage );
					}
					
				}
				
			}
			
		}
		
	}
	
	public void SetPopupLocation( Vector3 shown, Vector3 hidden )
	{
		db.notifier.UpdatePosition( shown, hidden );
	}
	
	public void RegisterAndShow( int index )
	{
		db.RegisterAndShow( index );
	}
	
	public int GetAchievementIndex( string name )
	{
		
		AlsaLix.Achievement a = db.GetAchievement( name );
		if( a != null )
		{
			return a.index;
		}
		
		return -1;
	}
	
	public bool IsAchievementObtained( int index )
	{
		// Nothing good to do here
		return false;
	}	
	
	
	/**
	 * Once Initialized and the achievement registry is created, this maps
	 * the registry's achievement object to each achievement by name.
	 */
	public void SetupAchs()
	{
		
		// Loop some
		foreach( AlsaLix.Achievement a in db.achievements )
		{
			// Map the ACH if exists
			a.ach = Norvitia.Globals.sp.achievementRegistry.FindAchievement( a.name );			
		}
		
	}
	
	
	// NOTE: The following three are just shortcuts to the methods within the database.
	
	public void LoadSavedAchievementData( bool checkIcloud )
	{
		db.LoadData( checkIcloud );
	}
	
	public void SaveAchievementData()
	{
		db.SaveData();
	}
	
	public void ResetAchievementData()
	{
		db.ResetData();
	}
	
	private void GenerateCustomCode( AlsaLix.AchievementJsonData[] jdata )
	{
	}	
		
}
