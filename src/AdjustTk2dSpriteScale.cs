/*
 * Waits until the end of the first frame. If tk2d's current platform is "2x", it then sets the
 * shared HD scale on this object's tk2dSprite, or on its tk2dAnimatedSprite when there is no
 * tk2dSprite.
 */
using UnityEngine;
using System.Collections;

public class AdjustTk2dSpriteScale : MonoBehaviour
{
	
	private tk2dSprite TheSprite;
	private tk2dAnimatedSprite TheAnimatedSprite;

	void Start()
	{
		StartCoroutine( ThreadLater() );
	}

	IEnumerator ThreadLater()
	{

		yield return new WaitForEndOfFrame();

		TheSprite = GetComponent<tk2dSprite>();
		
		if( tk2dSystem.CurrentPlatform == "2x" )
		{

			if( TheSprite != null )
			{
				TheSprite.scale = Norvitia.Globals.HD_SCALE;
			}
			else
			{
				
				TheAnimatedSprite = GetComponent<tk2dAnimatedSprite>();
				if( TheAnimatedSprite != null )
				{
					TheAnimatedSprite.scale = Norvitia.Globals.HD_SCALE;
				}
				
			}

		}

	}

}
