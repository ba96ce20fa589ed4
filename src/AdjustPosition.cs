/*
 * Moves a transform half a unit left and up, but only on the Windows player, web player or editor;
 * Start applies this to its own transform.
 */
using UnityEngine;
using Norvitia;

public class AdjustPosition : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		AdjustPositionOn( transform );
	}

	public static void AdjustPositionOn( Transform target )
	{
		
	    bool isWindows = Application.platform == RuntimePlatform.WindowsPlayer
	        || Application.platform == RuntimePlatform.WindowsWebPlayer
	        || Application.platform == RuntimePlatform.WindowsEditor;
       
	    if( isWindows )
	    {
	        target.localPosition += new Vector3( -0.5f, 0.5f, 0f );
	    }
		
	}
}
