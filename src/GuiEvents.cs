/*
 * On an NGUI click, sends the named method to the target object by SendMessage; clicks do nothing
 * when no target is set.
 */
using UnityEngine;

public class GuiEvents : MonoBehaviour 
{
	public GameObject targetToCall;
	public string methodToCall = string.Empty;
	
	
	void OnClick() 
	{	
		if (targetToCall)
        {
			targetToCall.SendMessage(methodToCall);
		}
		
	}
}
