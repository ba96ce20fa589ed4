/*
 * Moves this object between a stored show position and a stored hidden position with iTween. The
 * positions and tween settings come from the inspector or from InitShow and InitHide. When a move
 * ends, iTween calls OnShowComplete or OnHideComplete by name. These pass OnCompleteID to the menu
 * admin and the in-game button handler, whichever currently exist.
 */
using UnityEngine;
using PaperPlaneTools;
using Norvitia;

public class iTweenObjectBehavior : MonoBehaviour 
{
	public Vector3 ShowPosition;
	public float ShowTime;
	public float ShowDelay;
	public iTween.EaseType ShowType;
	
	public Vector3 HiddenPosition;
	public float HideTime;
	public float HideDelay;
	public iTween.EaseType HideType;
	
	public Transform trans;
	public int OnCompleteID;
	
	public bool autoSetImageSize = true;
	
	void Awake()
	{
		trans = transform;		
		iTween.Init(gameObject);
	}
	
	public void SetShowPosition()
	{
		trans.position = ShowPosition;
	}
	
	public void SetHidePosition()
	{
		trans.position = HiddenPosition;
	}
	
	public void InitShow(Vector3 pos, float time, float delay, iTween.EaseType easeType, int id = 0)
	{
		ShowPosition 	= pos;
		ShowTime 		= time;
		ShowDelay 		= delay;
		ShowType 		= easeType;
		OnCompleteID	= id;
	}
	
	public void InitHide(Vector3 pos, float time, float delay, iTween.EaseType easeType)
	{
		HiddenPosition 	= pos;
		HideTime 		= time;
		HideDelay 		= delay;
		HideType 		= easeType;
	}
	
	public void Show()
	{
		// The oncomplete strings must match the method names below, or the completion callbacks
		// are never called.
		iTween.MoveTo(gameObject, iTween.Hash("position", ShowPosition, "time", ShowTime, "delay", ShowDelay, "easetype", ShowType, "oncomplete", "OnShowComplete"));
	}
	
	public void Hide()
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", HiddenPosition, "time", HideTime, "delay", HideDelay, "easetype", HideType, "oncomplete", "OnHideComplete"));
	}
	
	public void HideImmediate()
	{
		trans.position = HiddenPosition;
	}
	
	public void Abort()
	{
		iTween.Stop(gameObject);
	}
	
	void OnShowComplete()
	{
		if (Globals.sp.menuAdminBehavior != null)
		{
			Globals.sp.menuAdminBehavior.OniTweenObjectShowComplete(OnCompleteID);		
		}
		if (Globals.sp.ingameButtonBehavior != null)
		{
			Globals.sp.ingameButtonBehavior.OniTweenObjectShowComplete(OnCompleteID);
		}
	}
	
	/// <summary>
	/// InitHide sets no id, so hide completion reports the OnCompleteID from the last InitShow call
	/// or the inspector.
	/// </summary>
	void OnHideComplete()
	{
		
		if (Globals.sp.menuAdminBehavior != null)
		{
			Globals.sp.menuAdminBehavior.OniTweenObjectHideComplete(OnCompleteID);
		}
		if (Globals.sp.ingameButtonBehavior != null)
		{
			Globals.sp.ingameButtonBehavior.OniTweenObjectHideComplete(OnCompleteID);
		}
	}
}
