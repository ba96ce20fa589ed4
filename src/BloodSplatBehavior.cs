/*
 * Places, tints and fades a pooled blood splat on the ground, following the player's blood
 * options. The sprite IDs are static and looked up once across all instances, with -1 meaning not
 * yet found.
 */
using UnityEngine;

using Norvitia;

public class BloodSplatBehavior : MonoBehaviour {

	public tk2dSprite TheSprite;

	[HideInInspector] public float timeActivated;
	[HideInInspector] public Transform TheTransform;

	public static int SPRITEID_BLOOD_RED = -1;
	public static int SPRITEID_BLOOD_GREEN = -1;

	void Awake() {
	
		// IDs
		if(SPRITEID_BLOOD_RED == -1) { SPRITEID_BLOOD_RED = TheSprite.GetSpriteIdByName("Zombie1_Squashed_Ground"); }
		if(SPRITEID_BLOOD_GREEN == -1) { SPRITEID_BLOOD_GREEN = TheSprite.GetSpriteIdByName("Zombie1_Squashed_Green_Ground"); }

		// Startup
		TheTransform = transform;

	}

	/// <summary>
	/// Resets the colour first so a splat faded out earlier is visible again when it is reused.
	/// </summary>
	public void Activate(Vector3 pos) {

		// Restore view state
		TheSprite.color = Color.white;

		// Place
		pos.z = 5.0f;
		// Real time since startup is not affected by Time.timeScale, so slow motion does not
		// change this timestamp.
		timeActivated = Time.realtimeSinceStartup;

		// Options
		if(Globals.sp.options.showBloodSplats) {
			// bloodType 2 hides the splat, 1 picks the green sprite and any other value the red
			// one.
			if(Globals.sp.options.bloodType == 2) {
				// 'No Blood' option
				NGUITools.SetActive(gameObject, false);
			} else {
				int spriteid = Globals.sp.options.bloodType == 1 ? SPRITEID_BLOOD_GREEN : SPRITEID_BLOOD_RED;
				if(TheSprite.spriteId != spriteid) { TheSprite.spriteId = spriteid; }
				TheTransform.position = pos;
				// Rounds the local position to whole units.
				TheTransform.localPosition = NGUITools.Round(TheTransform.localPosition);
				NGUITools.SetActive(gameObject, true);
			}
		} else {
			NGUITools.SetActive(gameObject, false);
		}

	}

	/// <summary>
	/// Zero timeActivated, together with the off-screen position, leaves the splat ready to be
	/// activated again.
	/// </summary>
	public void Clear() {

		// Restore lifetime duration (to be recyclable)
		timeActivated = 0.0f;

		// Move off screen
		TheTransform.position = new Vector3(NorvitiaPlatform.ScreenEdgeX + 500.0f, Screen.height, 5.0f);

	}

	public void FadeOutAndClear() {

		// Fades alpha to zero over half a second, then clears the splat in the completion
		// callback.
		Go.to(TheSprite, 0.5f, new TweenConfig().colorProp("color", new Color(1.0f, 1.0f, 1.0f, 0.0f), false).onComplete(FadeOutComplete));

	}

	public void FadeOutComplete(AbstractTween at) {

		Clear();

	}

}
