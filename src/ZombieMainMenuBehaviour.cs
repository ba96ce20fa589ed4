using UnityEngine;
using System.Collections;
using PaperPlaneTools;
using Norvitia;

public class ZombieMainMenuBehaviour : MonoBehaviour 
{
	public tk2dAnimatedSprite AnimatedSprite;
	
	Transform TheTransform;
	float moveSpeed;
	
	bool isMoving;
	bool isHidden;
	bool hasRunSetup;
	
	float endPos;
	float startPos;
	
	

	public void Awake()
	{	
		TheTransform = transform;		
	}
	
	public void Start()
	{
		
		//NOTE:-Stores all the MainMenu Zomebies in a list so they can be managed from MenuAdminBehaviour
		Globals.sp.menuAdminBehavior.ListMainMenuZombies.Add(this);
		
		// Start and end points lie 150 world units beyond the screen edges, so walkers enter and
		// leave fully out of view.
		endPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x + 150;
		startPos = Camera.mainCamera.ScreenToWorldPoint(Vector3.zero).x - 150;

		StartCoroutine(ThreadSetup());
				
	}
	
	public void Hide()
	{
		isHidden = true;
		// Movement stops only when the fade completes, so the zombie keeps walking while it fades
		// out.
		Go.to(AnimatedSprite, 0.5f, new TweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0f)).onComplete(FadeOutComplete));
	}
	
	public void Show()
	{
		isHidden = false;
		
		//Make sure we're moving
		isMoving = true;
		
		//Play the animation
		AnimatedSprite.Play();
		
		//Turn on the sprite renderer
		NGUITools.SetActive(AnimatedSprite.gameObject, true);
		
		//Tween the alpha back to 1
		Go.to(AnimatedSprite, 0.5f, new TweenConfig().colorProp("color", Color.white));
	}

	IEnumerator ThreadSetup()
	{
		// The random delay of up to 15 seconds staggers the walkers so they do not all enter
		// together.
		yield return new WaitForSeconds(Random.Range(0f,15f));
		Setup ();
		

	}

	void Setup()
	{
		
		
		float randValYPos = Random.Range(0.0f,1f);		
		// y lies in the range -275 to 175, and z uses the same random value, so lower walkers are
		// drawn at a smaller z.
		TheTransform.position = new Vector3(startPos,-275+(350+100)*randValYPos,randValYPos);
		moveSpeed = Random.Range(40f,80f);				

		// A hidden zombie is repositioned but does not start moving until Show is called.
		if (isHidden == false)
		{
			AnimatedSprite.Play();
			isMoving = true;
		}

		hasRunSetup = true;
	}

	public void FadeOutComplete(AbstractTween at)
	{
		// Shown again before the fade ended: it keeps walking.
		if (isHidden == false)
			return;

		isMoving = false;	
		AnimatedSprite.Stop();

		// If Hide runs before the delayed Setup, this places the zombie so that Show can start it
		// from a valid spot.
		if (!hasRunSetup)
		{
			Setup ();
		}
				
		//Hide sprite renderer to save drawcalls
		NGUITools.SetActive(AnimatedSprite.gameObject, false);
	}
	
	void Update()
	{
		if(isMoving)
		{
			TheTransform.position = new Vector3(TheTransform.position.x + (Time.deltaTime * moveSpeed), 
			                                    TheTransform.position.y, 
			                                    TheTransform.position.z);
			
			if(TheTransform.position.x >= endPos)
			{
				isMoving = false;
				// When it reaches the end it jumps back to the start with a new lane and speed.
				Setup();
			}
		}
	}
}
