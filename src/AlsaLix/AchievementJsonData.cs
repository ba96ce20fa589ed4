/*
 * Matches one element of the achievement JSON array, which is deserialized into these fields by
 * name.
 */
using UnityEngine;

namespace AlsaLix
{
	public class AchievementJsonData
	{
		public string name;
		public string description;
		public int points;
		public string image;
		public string category;
		public string imageborder;
		public string id;
		public bool isInLiteVersion;
	}
	
}
