using UnityEngine;
using PaperPlaneTools;
using System;
using Norvitia;


public class kScrollListBehavior : MonoBehaviour
{
	[NonSerialized]
	public int knobWidth = 20;
	[NonSerialized]
	public int knobHeight = 20;
	[NonSerialized]
	public int sliderWidth = 260;
	
	[NonSerialized]
	public float moveTime = 0.5f;
	[NonSerialized]
	public EaseType moveEasing = EaseType.SineOut;
	

	public const float SPACING = 1200; // the x distance between items	
	public UISprite ImageButtonLeft;
	public UISprite ImageButtonRight;
	
	public GameObject GoButtonBack;

	private Transform[] items;
	private Transform list;
	private int numItems; // total items
	private float spacing;
	private int currentItem;
	private Tween tweenList;
	private Tween tweenKnob;
	public bool isActive;
	private int lastSelected = -1;
	private Vector3 startPositionList;
	private UISprite[] knobSpotsSprites;
	private Transform sliderBar;
	private Transform knob;
	private float movedBeyondEdge = 0;
	
	private Tween modeTween;
	
	bool finishedSelected = false;
	
	void Awake()
	{
		// Items are laid out SPACING apart, and list x = -index * spacing centres item index.
		spacing = SPACING;
		
		//Get the list of items for the ScrollBar
		list = transform.FindChild("Items");
		numItems = list.transform.childCount;
		currentItem = 0;
		isActive = false;
		finishedSelected = false;
		lastSelected = -1;
		movedBeyondEdge = 0;
		
		if(numItems > 0)
		{
			//Setup the Item lists			
			items = new Transform[numItems];
			for(int i = 0; i < numItems; i++)
			{
				// Children must be named "Item 1" through "Item N", or that slot is null.
				items[i] = list.transform.FindChild("Item "+(i+1));
			}

			//NOTE - SPACING INFO
			for(int i = 0; i < numItems; i++)
			{
				items[i].localPosition = new Vector3(items[i].localPosition.x + (spacing * i), 
				                                     items[i].localPosition.y, 
				                                     items[i].localPosition.z);
			}

			//Cache a reference to the SliderBar
			sliderBar = transform.FindChild("Slider Bar");

			//Cache a reference to the knob
			Transform transKnobSpots = sliderBar.FindChild("Knob Spots");
			knob = sliderBar.FindChild("Knob Image");
			
			//Make sure we have some knob spots
			if(transKnobSpots.childCount == numItems)
			{
				//Setup the references for the knobs
				knobSpotsSprites = new UISprite[numItems];				
				
				//Calculate the space between each knob				
				float knobSpacing = (float)sliderWidth / (numItems + 1);
				
				//Now position the sprites
				for(int i = 0; i < numItems; i++)
				{
					knobSpotsSprites[i] = transKnobSpots.transform.GetChild(i).GetComponent<UISprite>();					
					knobSpotsSprites[i].transform.localPosition = new Vector3(((knobSpacing * (i+1)) - (sliderWidth/2)), 
					                                                          knobSpotsSprites[i].transform.localPosition.y, 
					                                                          knobSpotsSprites[i].transform.localPosition.z);
				}
				
				//Snap the knob to the first knob spot
				knob.localPosition = new Vector3(knobSpotsSprites[0].transform.localPosition.x, 
				                                 knobSpotsSprites[0].transform.localPosition.y, 
				                                 knob.localPosition.z);
			}
			else
			{
				Debug.Log("Warning: Different number of items and knob spots in Mode Scroll List");
			}
		}

        //setting this to snap to the x position with an offset in the y to make sure the knob hides behind both sides
        if (knobSpotsSprites != null)
        knob.localPosition = new Vector3(knobSpotsSprites[0].transform.localPosition.x,
                                         knobSpotsSprites[0].transform.localPosition.y + 1,
                                         knob.localPosition.z);

		//Store the original position of our list
		startPositionList = list.localPosition;		
		
		//Set the arrows
		UpdateArrows();
	}

	public int CheckLastSelection(bool reset = false)
	{
		int selection = lastSelected;
		
		if (reset)
		{
			lastSelected = -1;
		}
		
		// While the buy panel is open, the pending selection is discarded and -1 is returned.
		if (Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject.activeInHierarchy)
		{
			lastSelected = -1;
			finishedSelected = false;
			return -1;
		}
		
		return selection;
	}

	public bool CheckFinishedSelected(bool reset = false)
	{
		bool finished = finishedSelected;
		
		if (reset)
		{
			finishedSelected = false;
		}
		
		return finished;
	}

	//Easy access to Reset settings
	public void Reset()
	{
		//Deactivate it so that it will no longer allow movement
		DeActivate();
		//NOTE: Kill any movement tweens
		if(tweenList != null)
		{
			tweenList.destroy();
			tweenList = null;
		}
		
		//fix mode screen scaling
		list.localScale = Vector3.one;
		transform.localScale = Vector3.one;
		
		//Reset scale
		for(int i = 0; i < numItems; i++)
		{
			items[i].transform.localScale = Vector3.one;
		}
		
		//Reset values used
		lastSelected = -1;
		finishedSelected = false;
		movedBeyondEdge = 0;
		
		//Turn off the mode backdrop in case we are currently rebuying or something strange 
		NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelSelectMode.gameObject, false);			
	}
	
	public void Activate()
	{
		isActive = true;
	}
	
	public void DeActivate()
	{
		isActive = false;
	}
	
	public void SetShowHideTween(Tween theTween)
	{
		modeTween = theTween;
	}

	//NOTE - BUTTON RELEASE
	public void ReleasedFinger(float timeHeld, Vector2 fingerPos)
	{
		// NOTE - Still uses setting the currentitem 
		if(isActive==false)
		{
			return;
		}
		
		if (modeTween != null && modeTween.state == TweenState.Running)
		{
			// mode needs to be visible
			if ((modeTween.totalElapsedTime / modeTween.totalDuration) < 0.8f)
				return;
		}
		
		float loc = -(currentItem*SPACING);
		
		// A drag of more than 20 units from the snapped position counts as a swipe to the
		// neighbouring item.
		if(Mathf.Abs(loc - list.localPosition.x) > 20)
		{
			//Set the new scroll pane
			if((list.localPosition.x) < loc)
			{
				if (currentItem >= numItems)
				{
					ScrollTo(currentItem);
				}
				NextMode();
			}
			else
			{
				
				if(currentItem <= 0)
				{
					ScrollTo(currentItem);
				}
				PreviousMode();					
			}
		}
		else
		{
			if(loc != list.localPosition.x)
			{
				ScrollTo(currentItem);
			}
			
			//Make sure it hasn't been held too long
			if (movedBeyondEdge > 5 || timeHeld > 0.75f || Mathf.Abs(loc - list.localPosition.x) > 5)
			{
				movedBeyondEdge = 0;
				return;
			}
			
			movedBeyondEdge = 0;
			
			// The tap must land inside a 450x520 box, shifted 40 units down, around this list in
			// its parent's space.
			Bounds tapArea = new Bounds(this.transform.localPosition,new Vector3(450,520,0));
			tapArea.center += new Vector3(0,-40);
			
			Vector3 fingerPosInWorld = Globals.sp.adminBehavior.GuiCamera.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 0f));
			Vector3 localFingerPos = this.transform.parent.InverseTransformPoint(fingerPosInWorld);
			
			if (!tapArea.Contains(localFingerPos))
				return;
			
			//Otherwise we clicked
			Clicked();
		}
	}
	
	//NOTE - CALLED BY MENUADMINBEHAHIOUR
	public void UpdatePosition(Vector3 delta)
	{
		if(isActive==false)
		{
			return;
		}
		
		if (modeTween != null && modeTween.state == TweenState.Running)
		{
			return;
		}
		
		if (Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject.activeInHierarchy)
		{
			return;
		}
		
		//Ensure that we have not moved the list beyond the allowable scope
		if(list.localPosition.x - delta.x > 0)
		{
			movedBeyondEdge += Mathf.Abs(delta.x);
			return;
		}
		
		if(list.localPosition.x - delta.x < -(spacing * (numItems -1)))
		{
			movedBeyondEdge += Mathf.Abs(delta.x);
			return;
		}
		
		//Move the Mode List
		list.localPosition -= delta;
	}

	public void NextMode()
	{
		movedBeyondEdge = 0;		
		
		//Can't scroll past the end
		if(currentItem >= numItems - 1)
		{
			return;
		}
		
		//If there is already a tween playing then we don't want to try and scroll
		if((tweenList != null) && tweenList.state == TweenState.Running)
		{			
			return;
		}	
		
		//Save the current item
		currentItem++;
		
		//Start the Scroll of the List and Arrows
		tweenList = list.localPositionTo(moveTime, new Vector3(-(currentItem) * spacing, list.localPosition.y, list.localPosition.z));
		tweenList.easeType = moveEasing;

		if(currentItem >= 0 && currentItem < knobSpotsSprites.Length)
		{		
			// The knob finishes sooner, at 60% of the list time, and sits 1 unit higher to hide
			// behind the spot sprites.
			tweenKnob = knob.localPositionTo(moveTime * 0.6f, new Vector3(knobSpotsSprites[currentItem].transform.localPosition.x, 
		                                                              knobSpotsSprites[currentItem].transform.localPosition.y + 1, 
		                                                              knob.localPosition.z));
			tweenKnob.easeType = moveEasing;
		}
		
		//Update the arrows
		UpdateArrows();
	}

	public void PreviousMode()
	{		
		movedBeyondEdge = 0;
		
		//Can't scroll past the end
		if(currentItem <= 0)
		{
			return;
		}
		
		//If there is already a tween playing then we don't want to try and scroll
		if((tweenList != null) && tweenList.state == TweenState.Running)
		{			
			return;
		}
		
	
		//Save the current item
		currentItem--;
		
		//Start the Scroll of the List and Arrows
		tweenList = list.localPositionTo(moveTime, new Vector3(-(currentItem) * spacing, list.localPosition.y, list.localPosition.z));
		tweenList.easeType = moveEasing;
		
		if(currentItem >= 0 && currentItem < knobSpotsSprites.Length)
		{
			tweenKnob = knob.localPositionTo(moveTime * 0.6f, new Vector3(knobSpotsSprites[currentItem].transform.localPosition.x, 
		                                                              knobSpotsSprites[currentItem].transform.localPosition.y + 1, 
		                                                              knob.localPosition.z));
			tweenKnob.easeType = moveEasing;
		}
		
		//Update the arrows
		UpdateArrows();
	}

	//NOTE - ALSO CALLED FROM DEMO BUTTON LOCK
	public void UpdateArrows()
	{
		if(currentItem >= numItems - 1)
		{
			ImageButtonRight.color = new Color(1f, 1f, 1f, 0.25f);
			ImageButtonLeft.color = new Color(1f, 1f, 1f, 1f);
		}
		else if(currentItem <= 0)
		{
			ImageButtonRight.color = new Color(1f, 1f, 1f, 1f);
			ImageButtonLeft.color = new Color(1f, 1f, 1f, 0.25f);
		}
		else
		{			
			ImageButtonRight.color = new Color(1f, 1f, 1f, 1f);
			ImageButtonLeft.color = new Color(1f, 1f, 1f, 1f);
		}
	}
	
	/// <summary>
	/// Scrolls to the item at the specified index.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public void ScrollTo(int index)
	{
		movedBeyondEdge = 0;
		
		// This is true only when there is a single item or none.
		if(currentItem <= 0 && currentItem >= numItems - 1)
		{
			return;
		}
		
		//If there is already a tween playing then we don't want to try and scroll
		if((tweenList != null) && tweenList.state == TweenState.Running)
		{			
			return;
		}	
		
		//Save the current item
		currentItem = index;
		
		//Start the Scroll of the List and Arrows
		tweenList = list.localPositionTo(moveTime, new Vector3(startPositionList.x - (spacing * currentItem), startPositionList.y, startPositionList.z));
		tweenList.easeType = moveEasing;

		if(currentItem >= 0 && currentItem < knobSpotsSprites.Length)
		{
			tweenKnob = knob.localPositionTo(moveTime * 0.6f, new Vector3(knobSpotsSprites[currentItem].transform.localPosition.x, 
		                                                              knobSpotsSprites[currentItem].transform.localPosition.y + 1, 
		                                                              knob.localPosition.z));
			tweenKnob.easeType = moveEasing;
		}
		
		//Update the arrows
		UpdateArrows();
	}
	
	public void Clicked()
	{
		if(numItems == 0)
		{
			lastSelected = -1;
		}
		else
		{
			lastSelected = currentItem;
		}
	}

	//NOTE - MAME CAlled from MenuAdminBehaviour
	public void StartModeAnimFinished()
	{
		finishedSelected = true;
	}
	
	public void ClickedLocation(Vector2 fingerPos)
	{
		if(isActive == true)
		{
			if (Globals.sp.menuAdminBehavior.TransformPanelBuy.gameObject.activeInHierarchy)
			{
				return;
			}
			
			Transform knobPosition;
			//Go through each knob in the scroll bar just like the items
			for(int i = 0; i < numItems; i++)
			{	
				//Ignore the Sprite that is the current selected item
				if(currentItem == i)
					continue;
			
				//Get a reference to the knob
				knobPosition = knobSpotsSprites[i].transform;					
				
				// fingerPos is passed without any camera conversion, so it must already be in
				// world space.
				Vector3 localFingerPos = knobPosition.parent.InverseTransformPoint(fingerPos.x, fingerPos.y, 0f);		
			
				//Check to see if the x position of the press is within the knob
				if(localFingerPos.x > (knobPosition.localPosition.x - (knobWidth * 1.5f)))
				{
					if(localFingerPos.x < (knobPosition.localPosition.x + (knobWidth * 1.5f)))
					{
						//Check to see if the y position of the press is within the knob
						if(localFingerPos.y > (knobPosition.localPosition.y - (knobHeight * 1.8f)))
						{
							if(localFingerPos.y < (knobPosition.localPosition.y + (knobHeight * 1.8f)))
							{
								ScrollTo(i);
								return;
							}
						}
					}
				}
			}
		}
	}
	
	public void ButtonArrowLeft()
	{
		PreviousMode();
	}
	
	public void ButtonArrowRight()
	{
		NextMode();
	}
}
