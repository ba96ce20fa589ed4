using UnityEngine;
using Norvitia;

/// <summary>
/// An easy way to reposition a sprite onscreen, anchored at a set screen position.
/// The viewport goes from 0 to 1 in each axis.
/// </summary>
public class PositionPlacementNgui : MonoBehaviour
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
	/// If we snap to an integer position every time
	/// </summary>
	public bool roundPositionToInt = true;
	
	/// <summary>
	/// If the offsets are applied before scaling instead of as pixel offsets after scaling
	/// </summary>
	public bool usePercentagesOnOffsets = true;

    /// <summary>
    /// This returns the factor that maps pixels to world units; callers invert it to turn world
    /// positions back into pixels.
    /// </summary>
    private float CalculateScale()
    {
        bool isPixelPerfect = false;
        // Heights default to 640, and only an exact 4:3 aspect ratio switches to 768.
        float preferredHeight = 640f;
        if ((float)Screen.height/(float)Screen.width == 768f/1024f)
        {
            preferredHeight = 768f;
        }
        
        if (kTools.sp.UsePixelPerfectOnNgui())
        {
            isPixelPerfect = true;
        }
        // Mathf.Max keeps the divisor at least 2, so the scale never exceeds 1 even on a
        // zero-height screen.
        preferredHeight = Mathf.Max(2f, isPixelPerfect ? (float)Screen.height : preferredHeight);
        // This is world units per pixel for a 2-unit-tall view, e.g. 2/640 = 0.003125.
        return 2f/preferredHeight;
    }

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
				newPos.x = screenSize.x*1.0f;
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
				newPos.y = screenSize.y*1.0f;
				break;
		}
		
		//Set final position
		Vector3 newScreenPos = renderCamera.ScreenToWorldPoint(newPos);

        //Based off the local transform. offset is pixels relative to screen
        if (usePercentagesOnOffsets)
        {
            newScreenPos.x += offsetHorizontal;
            newScreenPos.y += offsetVertical;

            float scale = 1f / CalculateScale();

            newPos = new Vector3(
                newScreenPos.x  * scale,
                newScreenPos.y  * scale,
                TheTransform.localPosition.z );
        }
        else
        {
            float scale = 1f / CalculateScale();

            newPos = new Vector3(
                newScreenPos.x * scale,
                newScreenPos.y * scale,
                TheTransform.localPosition.z);

            // Here offsets are added after scaling, so they act as plain pixels.
            newPos.x += offsetHorizontal;
            newPos.y += offsetVertical;
        }
		
        TheTransform.localPosition = newPos;
	
		if(roundPositionToInt)
		{
			// Rounding happens after offsets so the final local position lands on whole pixels.
			TheTransform.localPosition = kTools.sp.RoundToIntVector3(TheTransform.localPosition);
		}
	}
}
