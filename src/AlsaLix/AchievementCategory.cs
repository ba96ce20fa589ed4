/*
 * Holds a category name and its place in the category order.
 */
using UnityEngine;

namespace AlsaLix
{	
	public class AchievementCategory
	{		
		public string name;
		public int sortOrder;		
	}
}
