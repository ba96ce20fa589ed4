using UnityEngine;

namespace AlsaLix
{
	/// <summary>
	/// One achievement definition, its obtained state, and references to its list row.
	/// </summary>
	public class Achievement
	{
		
		// Information
		public string name;
		public string description; // OBSOLETE USE id
		public int points;
		public bool obtained;
		public AchievementCategory category;
		public int index;
		public string imageName; // full image you get from JSON
		public string imageBorderName; // border only (partial image from JSON)
		public string id;
		public bool isInLiteVersion;
		
		// UI Variables
		public GameObject goObtained;
		public GameObject goListItem;
		public UILabel LabelDescription;
		
		/// <summary>
		/// Stays null until SetupAchs runs. The list screen reads ach.target, so it depends on
		/// SetupAchs having run first.
		/// </summary>
		public ACH ach;
		
	}
	
}
