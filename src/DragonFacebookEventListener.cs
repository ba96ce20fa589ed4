/*
 * Relays Prime31 FacebookManager events to the game's facebookBehavior, reached through
 * Globals.sp, while this component is enabled. OnEnable subscribes the handlers and OnDisable
 * removes the same set, so the two lists must stay matched or the static events keep calling a
 * disabled or destroyed object. Session opened, login failure, dialog completion and the
 * reauthorization results are forwarded to the behavior; request, composer and dialog-failure
 * events are only logged.
 */
using Prime31;
using UnityEngine;
using Norvitia;

public class DragonFacebookEventListener : MonoBehaviour
{
		
	/// <summary>
	/// Every handler logs through here, so changing this one method redirects or silences all
	/// Facebook diagnostic output.
	/// </summary>
	private void CustomDebugLog (string text)
	{
		// print debug info
		Debug.Log (text);
	}


	/// <summary>
	/// Subscribing on enable keeps the handlers balanced with the removal in OnDisable across
	/// repeated enable and disable cycles.
	/// </summary>
	private void OnEnable()
	{
		// Listen to all Facebook events
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		// The URL-carrying completion event is the one handled; dialogCompletedEvent treats it as
		// a successful post.
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedEvent;
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
		FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
		// The handler name differs from the event name, so the matching removal in OnDisable must
		// name facebookCustomRequestFailed too.
		FacebookManager.graphRequestFailedEvent += facebookCustomRequestFailed;
		FacebookManager.restRequestCompletedEvent += restRequestCompletedEvent;
		FacebookManager.restRequestFailedEvent += restRequestFailedEvent;
		FacebookManager.facebookComposerCompletedEvent += facebookComposerCompletedEvent;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
	}


	/// <summary>
	/// Each subscription in OnEnable is removed here; a missing line would leave the static event
	/// holding this component.
	/// </summary>
	private void OnDisable()
	{
		// Remove all event handlers
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedEvent;
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
		FacebookManager.graphRequestCompletedEvent -= graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent -= facebookCustomRequestFailed;
		FacebookManager.restRequestCompletedEvent -= restRequestCompletedEvent;
		FacebookManager.restRequestFailedEvent -= restRequestFailedEvent;
		FacebookManager.facebookComposerCompletedEvent -= facebookComposerCompletedEvent;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
	}
	

	void sessionOpenedEvent()
	{
		CustomDebugLog("sessionOpenedEvent");
		Globals.sp.facebookBehavior.EventFacebookLoginComplete();
	}
	
	
	void loginFailedEvent( string error )
	{
		CustomDebugLog("loginFailedEvent");
		// Logout runs before the Login error is reported, so the error handler runs after the
		// session has been closed.
		Globals.sp.facebookBehavior.Logout ();
		Globals.sp.facebookBehavior.EventFacebookError(DragonFacebookBehavior.FacebookErrorType.Login, error);
	}
	
	
	void dialogCompletedEvent( string url )
	{
		CustomDebugLog("dialogCompletedEvent");
		// Only the dialog URL is passed on; the second argument is always null from this path.
		Globals.sp.facebookBehavior.EventFacebookPostSuccessfull(url, null);
	}
	
	
	void dialogFailedEvent( string error )
	{
		CustomDebugLog( "dialogFailedEvent: " + error );
	}
	

	void facebokDialogCompleted()
	{
		CustomDebugLog("facebokDialogCompleted");
	}
	
	
	void dialogDidNotCompleteEvent()
	{
		CustomDebugLog("facebookDialogDidntComplete");
	}
	
	
	void graphRequestCompletedEvent( object obj )
	{
		CustomDebugLog("graphRequestCompletedEvent");
		// The whole response object is dumped to the log and not passed on.
		Prime31.Utils.logObject( obj );
	}
	
	
	void facebookCustomRequestFailed( string error )
	{
		CustomDebugLog( "facebookCustomRequestFailed failed: " + error );
	}
	
	
	void restRequestCompletedEvent( object obj )
	{
		CustomDebugLog("restRequestCompletedEvent");
		Prime31.Utils.logObject( obj );
	}
	
	
	void restRequestFailedEvent( string error )
	{
		CustomDebugLog( "restRequestFailedEvent failed: " + error );
	}
	
	
	void facebookComposerCompletedEvent( bool didSucceed )
	{
		CustomDebugLog( "facebookComposerCompletedEvent did succeed: " + didSucceed );
	}
	
	
	void reauthorizationSucceededEvent()
	{
		CustomDebugLog("reauthorizationSucceededEvent");
		Globals.sp.facebookBehavior.EventFacebookReauthorizeWritePermissionsSuccessful();
	}
	
	
	void reauthorizationFailedEvent( string error )
	{
		CustomDebugLog("reauthorizationFailedEvent");
		// This uses the ReauthorizeWritePermissions error type, which keeps it apart from the
		// Login type used for login failures.
		Globals.sp.facebookBehavior.EventFacebookError(DragonFacebookBehavior.FacebookErrorType.ReauthorizeWritePermissions, error);
	}
	
}
