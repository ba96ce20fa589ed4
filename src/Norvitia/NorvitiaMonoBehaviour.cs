/*
 * MonoBehaviour base with empty pause and unpause hooks for subclasses to override.
 */
using UnityEngine;

namespace Norvitia
{
	public class NorvitiaMonoBehaviour : MonoBehaviour 
	{
		public virtual void OnGamePaused()
		{
			
		}
		
		public virtual void OnGameUnPaused()
		{
			
		}
	}
}
