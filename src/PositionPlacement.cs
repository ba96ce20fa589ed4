using UnityEngine;

/// <summary>
/// An easy way to reposition a sprite onscreen, anchored at a set screen position.
/// The viewport goes from 0 to 1 in each axis.
/// </summary>
public class PositionPlacement : MonoBehaviour
{
	public enum HORIZONTAL_ALIGN
	{
		NONE,
		SCREEN_LEFT,
		SCREEN_RIGHT,
		SCREEN_CENTER,
	}

	public enum VERTICAL_ALIGN
	{
		NONE,
		SCREEN_TOP,
		SCREEN_BOTTOM,
		SCREEN_CENTER,
	}
	
	/// <summary>
	/// The camera that will be used to render this.
	/// </summary>
	public Camera renderCamera;
	
	/// <summary>
	/// Horizontal alignment parameters.
	/// </summary>
	public HORIZONTAL_ALIGN  horizontalAlignent = HORIZONTAL_ALIGN.SCREEN_LEFT;
	
	/// <summary>
	/// Vertical alignment parameters.
	/// </summary>
	public VERTICAL_ALIGN verticalAlignment = VERTICAL_ALIGN.SCREEN_TOP;
	
	/// <summary>
	/// Offset added to the position on the x axis
	/// </summary>
	public float offsetHorizontal = 0;

	/// <summary>
	/// Offset added to the position on the y axis
	/// </summary>
	public float offsetVertical = 0;

	/// <summary>
	/// Cached transform of the object
	/// </summary>
	private Transform TheTransform = null;
	
	/// <summary>
	/// If we are using local positions, which helps us for when local scale is changed in a parent
	/// </summary>
	public bool useLocalPosition = true;
	
	/// <summary>
	/// If we snap to an integer position every time
	/// </summary>
	public bool roundPositionToInt = true;

	/// <summary>
	/// If we move the object using the world point instead of the scaled screen position
	/// </summary>
	public bool convertToWorldPoint = false;

	/// <summary>
	/// Placement runs once in Awake, so later resolution or camera changes do not move the object.
	/// </summary>
	void Awake()
	{
		TheTransform = transform;
		
		//Get original screen position
		Vector3 originalScreenPosition = renderCamera.WorldToScreenPoint(TheTransform.position);
		//Initial alignment position before offsets applied
		Vector3 newPos = Vector3.zero;
		
		//Get screen size information
		Vector2 screenSize = new Vector2(renderCamera.pixelWidth, renderCamera.pixelHeight);
		
		//This code gives us the proper alignment but without offsets applied yet
		
		switch (horizontalAlignent)
		{
			// NONE keeps the object's current screen x, so only the offset moves it on this axis.
			case HORIZONTAL_ALIGN.NONE:
				newPos.x = originalScreenPosition.x;
				break;
			case HORIZONTAL_ALIGN.SCREEN_CENTER:
				newPos.x = screenSize.x * 0.5f;
				break;
			case HORIZONTAL_ALIGN.SCREEN_LEFT:
				newPos.x = 0;
				break;
			case HORIZONTAL_ALIGN.SCREEN_RIGHT:
				newPos.x = screenSize.x;
				break;
		}
		
		//Vertical alignment
		switch (verticalAlignment)
		{
			case VERTICAL_ALIGN.NONE:
				newPos.y = originalScreenPosition.y;
				break;
			case VERTICAL_ALIGN.SCREEN_CENTER:
				newPos.y = screenSize.y * 0.5f;
				break;
			case VERTICAL_ALIGN.SCREEN_BOTTOM:
				newPos.y = 0;
				break;
			case VERTICAL_ALIGN.SCREEN_TOP:
				newPos.y = screenSize.y;
				break;
		}
		
		//Set final position
		Vector3 newScreenPos = renderCamera.ScreenToWorldPoint(newPos);
		
		if(convertToWorldPoint)
		{
			// This recomputes the same value already assigned above, so the world point from
			// ScreenToWorldPoint is what gets used.
			newScreenPos = renderCamera.ScreenToWorldPoint(newPos);
		}
		else
		{
			// Without world conversion, the aligned screen position in pixels is used, e.g. the
			// centre of a 1024-wide camera gives x 512.
			newScreenPos = new Vector3( newPos.x, newPos.y, 0f);
		}

		//Apply offset
		newScreenPos.x += offsetHorizontal;
		newScreenPos.y += offsetVertical;

		//NGUI abstract way, very clean
		if(convertToWorldPoint && useLocalPosition)
		{
			// Dividing by lossyScale cancels parent scaling, so a parent scaled by 2 gets local x
			// 256 for a world x of 512.
			TheTransform.localPosition = new Vector3(newScreenPos.x * (1f/TheTransform.lossyScale.x), newScreenPos.y * (1f/TheTransform.lossyScale.y), 0f);
		}

		//NGUI abstract way, very clean
		if(!convertToWorldPoint && useLocalPosition)
		{
			// Only one of the three placements applies: scaled local, plain local, or world.
			TheTransform.localPosition = newScreenPos;
		}
		else if(!useLocalPosition)
		{
			//Regular way that results in weird behavior when local scale is changed in parent, like minigames
			TheTransform.position = newScreenPos;
			
			//Some scnes require a value to be at an int location, or to prevent some weird floating
			//results from occuring, so you can round the position to a non-decimal here.
			if(roundPositionToInt)
			{
				// This rounding happens only on the world-position path; the localPosition
				// rounding below runs on the local paths.
				TheTransform.position = Norvitia.kTools.sp.RoundToIntVector3(TheTransform.position);
				
			}
		}


		if(roundPositionToInt && useLocalPosition)
		{
			// The world-position branch was rounded above; rounding its localPosition again would
			// shift it under a scaled parent.
			TheTransform.localPosition = Norvitia.kTools.sp.RoundToIntVector3(TheTransform.localPosition);
		}
	}
}
