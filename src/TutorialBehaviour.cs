/*
 * Runs three one-time in-game hints (tapping the rails, using a powerup and a message after
 * dying), shown on tk2d labels and animated with iTween and Go tweens. Each hint is gated by a
 * flag in Globals.sp.options and saves that flag once the player has seen or acted on it. The
 * railroad hint runs in a coroutine, the powerup hint pauses the game until DisableTutorialPowerup
 * undoes its changes, and the death hint is driven by repeated calls to ActivateTutorialDied.
 * Update commits labels while their color tweens exist, and Reset hides every hint.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Norvitia;
using JsonFx.Json;

public class TutorialBehaviour : MonoBehaviour {
	
	public tk2dTextMesh LabelTutorialRailroad;
	public tk2dTextMesh LabelTutorialPowerup;
	[NonSerializedAttribute]
	public bool powerupTutorialActive;
	public tk2dTextMesh LabelTutorialDied;
	public tk2dTextMesh LabelTutorialPowerup2;
	/// <summary>
	/// Seconds the railroad coroutine waits before showing its hint.
	/// </summary>
	public float WAIT_RAILROAD_TIME = 5f;
	/// <summary>
	/// The five PowerupHide objects are scaled to zero while the powerup tutorial runs and restored
	/// to full scale only when DisableTutorialPowerup gets true.
	/// </summary>
	public GameObject PowerupHide1;
	public GameObject PowerupHide2;
	public GameObject PowerupHide3;
	public GameObject PowerupHide4;
	public GameObject PowerupHide5;

	/// <summary>
	/// Set by ClickedRailroad so a still-waiting railroad coroutine skips showing its label.
	/// </summary>
	bool tappedRailroad;
	kTimer TimerTutorialDied;
	bool showingTutorialDied;
	Tween tweenRailroadScale;
	Tween tweenPowerupScale;
	Tween tweenRailroadColor;
	Tween tweenDiedColorIn;
	Tween tweenDiedColorOut;
	TweenChain tweenChainDied;
	/// <summary>
	/// Gates ClickedRailroad; true from Start if the rails hint was already saved, otherwise set by
	/// the coroutine one second after its hint step.
	/// </summary>
	bool shownTapRailsMessage;
	public Transform blackBackground;

	public void Start () {
		if(blackBackground == null) {
			Debug.Log("Could not find tutorial: Black Background");
		} else {
			NGUITools.SetActive(blackBackground.gameObject, false);
		}

		if(Globals.sp.options.shownTutorialRails == true) {
			shownTapRailsMessage = true;
		}

	}

	/// <summary>
	/// tk2d text meshes rebuild only on Commit, so labels whose color is being tweened are
	/// committed every frame while the matching tween field is set.
	/// </summary>
	public void Update () {
		if(tweenRailroadColor != null) {
			LabelTutorialRailroad.Commit();
		}
		if(tweenDiedColorIn != null) {
			LabelTutorialDied.Commit();
		}
		if(tweenDiedColorOut != null) {
			LabelTutorialDied.Commit();
		}
		if(tweenRailroadColor != null) {
			LabelTutorialPowerup2.Commit();
		}
	}

	/// <summary>
	/// With the default 5 s wait, taps before about 6 s are ignored, because shownTapRailsMessage
	/// is set only after the wait plus one second.
	/// </summary>
	public void ClickedRailroad() {
		if(shownTapRailsMessage == false) {
			return;
		}
		tappedRailroad = true;
		// The hint stays visible for two more seconds before it is hidden.
		Invoke("DisableTutorialRailroad", 2f);

		Globals.sp.options.shownTutorialRails = true;
		Globals.sp.options.Save();
	}

	public void ActivateTutorialRailroad() {
		if(Globals.sp.options.shownTutorialRails == false) {
			tappedRailroad = false;

			StartCoroutine(ThreadTutorialRailroad());
		}
	}

	/// <summary>
	/// Returns true when it starts the tutorial; once shownTutorialPowerup is saved it returns
	/// false and changes nothing.
	/// </summary>
	public bool ActivateTutorialPowerup() {
		if(Globals.sp.options.shownTutorialPowerup == false) {
			powerupTutorialActive = true;
			Globals.sp.PauseGame(false, true);

			if(blackBackground != null) {
				NGUITools.SetActive(blackBackground.gameObject, true);
				// Centers the dimming background; DisableTutorialPowerup moves it back out to x =
				// 2000.
				blackBackground.localPosition = new Vector3(0f, 0f, blackBackground.localPosition.z);
			}

			PowerupHide1.transform.localScale = Globals.ZeroVector3;
			PowerupHide2.transform.localScale = Globals.ZeroVector3;
			PowerupHide3.transform.localScale = Globals.ZeroVector3;
			PowerupHide4.transform.localScale = Globals.ZeroVector3;
			PowerupHide5.transform.localScale = Globals.ZeroVector3;

			string text = Globals.sp.GameTextCore.GetText("tutorial tap powerup");
			// PC and Mac App Store builds use the "click" wording, and every other platform uses
			// "tap".
			if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
			   NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore) {
				text = Globals.sp.GameTextCore.GetText("tutorial click powerup");
			}
			LabelTutorialPowerup.text = text;
			LabelTutorialPowerup.Commit();
			NGUITools.SetActive(LabelTutorialPowerup.gameObject, true);
			LabelTutorialPowerup.transform.localPosition = new Vector3(0f, 20f, LabelTutorialPowerup.transform.localPosition.z);

			// Pulses between the current scale and 1.16 every 0.5 s each way; ignoretimescale lets
			// it animate independently of Time.timeScale.
			iTween.ScaleTo(LabelTutorialPowerup.gameObject, iTween.Hash(
				"scale", Vector3.one * 1.16f,
				"time", 0.5f,
				"looptype", iTween.LoopType.pingPong,
				"easetype", iTween.EaseType.easeInOutSine,
				"ignoretimescale", true)
			);

			// The second label starts at zero scale and grows to full size in 0.4 s.
			LabelTutorialPowerup2.transform.localScale = Globals.ZeroVector3;
			LabelTutorialPowerup2.text = Globals.sp.GameTextCore.GetText("tutorial got powerup");
			LabelTutorialPowerup2.Commit();
			NGUITools.SetActive(LabelTutorialPowerup2.gameObject, true);
			LabelTutorialPowerup2.transform.localPosition = new Vector3(0f, 0f, LabelTutorialPowerup2.transform.localPosition.z);

			iTween.ScaleTo(LabelTutorialPowerup2.gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.4f,
				"easetype", iTween.EaseType.easeOutSine,
				"ignoretimescale", true)
			);

			return true;
		}
		return false;
	}

	public void ShowTapPowerupText() {
		// Stops showing the reminder once the player has used more than seven bonus items, for
		// example at eight.
		if(Globals.sp.savegame.allGameStats.numBonusItemsUsed > 7) {
			return;
		}

		string text = Globals.sp.GameTextCore.GetText("tutorial tap powerup");
		if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
		   NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore) {
			text = Globals.sp.GameTextCore.GetText("tutorial click powerup");
		}
		LabelTutorialPowerup.text = text;
		LabelTutorialPowerup.Commit();
		NGUITools.SetActive(LabelTutorialPowerup.gameObject, true);
		LabelTutorialPowerup.transform.localPosition = new Vector3(0f, 20f, LabelTutorialPowerup.transform.localPosition.z);

		iTween.ScaleTo(LabelTutorialPowerup.gameObject, iTween.Hash(
			"scale", Vector3.one * 1.16f,
			"time", 0.5313f,
			"looptype", iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.easeInOutSine,
			"ignoretimescale", true)
		);
	}

	public void HideTapPowerupText() {
		NGUITools.SetActive(LabelTutorialPowerup.gameObject, false);
	}

	/// <summary>
	/// Meant to be called repeatedly: the first call starts a 6.5 s timer and returns true, and
	/// later calls advance the timer. When it finishes, the call hides the label, saves the flag,
	/// ends the tweens and returns false. The chain lasts 0.25 s fade-in plus 12 × 0.5 s bounce
	/// plus 0.25 s fade-out, which is 6.5 s and matches the timer.
	/// </summary>
	public bool ActivateTutorialDied() {
		if(Globals.sp.options.shownTutorialDied == false) {
			if(showingTutorialDied) {
				if(TimerTutorialDied != null) {
					TimerTutorialDied.Update();
					if(TimerTutorialDied.done) {
						NGUITools.SetActive(LabelTutorialDied.gameObject, false);
						showingTutorialDied = false;
						TimerTutorialDied = null;

						Globals.sp.options.shownTutorialDied = true;
						Globals.sp.options.Save();

						if(tweenChainDied != null) {
							// complete() before destroy() brings each tween to its end state
							// before it is released.
							tweenChainDied.complete();
							tweenChainDied.destroy();
							tweenChainDied = null;
						}
						if(tweenDiedColorIn != null) {
							tweenDiedColorIn.complete();
							tweenDiedColorIn.destroy();
							tweenDiedColorIn = null;
						}
						if(tweenDiedColorOut != null) {
							tweenDiedColorOut.complete();
							tweenDiedColorOut.destroy();
							tweenDiedColorOut = null;
						}
					}
				}
			} else {
				TimerTutorialDied = new kTimer();
				TimerTutorialDied.Start(6.5f);
				showingTutorialDied = true;
				LabelTutorialDied.text = Globals.sp.GameTextCore.GetText("tutorial message zombies");
				// Starts as fully transparent yellow so the first tween fades the alpha from 0 to
				// 1.
				LabelTutorialDied.color = new Color(1f, 1f, 0f, 0f);
				LabelTutorialDied.Commit();
				NGUITools.SetActive(LabelTutorialDied.gameObject, true);

				tweenChainDied = new TweenChain();
				tweenDiedColorIn = new Tween(LabelTutorialDied, 0.25f,
				                             new TweenConfig().colorProp("color", Color.yellow, false)
				                            );
				Tween tweenBounce = new Tween(LabelTutorialDied.gameObject.transform, 0.5f,
				                              new TweenConfig().scale(Vector3.one * 1.1f, false)
				                              .setEaseType(EaseType.SineInOut).setIterations(12, LoopType.PingPong)
				                             );
				tweenDiedColorOut = new Tween(LabelTutorialDied, 0.25f,
				                              new TweenConfig().colorProp("color", new Color(1f, 1f, 0f, 0f), false)
				                             );
				tweenChainDied.append(tweenDiedColorIn);
				tweenChainDied.append(tweenBounce);
				tweenChainDied.append(tweenDiedColorOut);
				tweenChainDied.play();
			}

			return showingTutorialDied;
		}
		return false;
	}

	/// <summary>
	/// Always unpauses. Passing false, as Reset does, leaves the PowerupHide objects at zero scale
	/// and the flag unsaved, so the tutorial can run again.
	/// </summary>
	public void DisableTutorialPowerup(bool clickedBonusItem) {
		Globals.sp.UnPauseGame(false);
		powerupTutorialActive = false;
		LabelTutorialPowerup2.transform.localScale = Globals.ZeroVector3;
		LabelTutorialPowerup2.text = string.Empty;
		LabelTutorialPowerup2.Commit();
		NGUITools.SetActive(LabelTutorialPowerup2.gameObject, false);

		if(blackBackground != null) {
			// Moves the background off-screen as well as deactivating it.
			blackBackground.localPosition = new Vector3(2000f, 0f, blackBackground.localPosition.z);
			NGUITools.SetActive(blackBackground.gameObject, false);
		}

		NGUITools.SetActive(LabelTutorialPowerup.gameObject, false);
		if(tweenPowerupScale != null) {
			tweenPowerupScale.complete();
			tweenPowerupScale.destroy();
			tweenPowerupScale = null;
		}

		if(clickedBonusItem == true) {
			PowerupHide1.transform.localScale = Vector3.one;
			PowerupHide2.transform.localScale = Vector3.one;
			PowerupHide3.transform.localScale = Vector3.one;
			PowerupHide4.transform.localScale = Vector3.one;
			PowerupHide5.transform.localScale = Vector3.one;

	        Globals.sp.options.shownTutorialPowerup = true;
    	    Globals.sp.options.Save();			
		}
	}

	/// <summary>
	/// Hides the rails hint and ends its endless scale tween; the color tween reference is left in
	/// place.
	/// </summary>
	public void DisableTutorialRailroad() {
		NGUITools.SetActive(LabelTutorialRailroad.gameObject, false);
		if(tweenRailroadScale != null) {
			tweenRailroadScale.complete();
			tweenRailroadScale.destroy();
			tweenRailroadScale = null;
		}
	}

	/// <summary>
	/// After the wait, shows the hint only if no tap has been recorded. It fades the label in over
	/// 0.25 s and pulses it to 1.2 scale indefinitely (-1 iterations). Whether or not the hint was
	/// shown, it then waits one more second and enables ClickedRailroad.
	/// </summary>
	IEnumerator ThreadTutorialRailroad() {
		yield return new WaitForSeconds(WAIT_RAILROAD_TIME);
		if(tappedRailroad == false) {
			string theText = Globals.sp.GameTextCore.GetText("tutorial tap rails");
			if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
			   NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore) {
				theText = Globals.sp.GameTextCore.GetText("tutorial click rails");
			}

			// Starts transparent so the color tween fades it in to opaque yellow.
			LabelTutorialRailroad.color = new Color(1f, 1f, 0f, 0f);
			LabelTutorialRailroad.text = theText;
			LabelTutorialRailroad.Commit();
			NGUITools.SetActive(LabelTutorialRailroad.gameObject, true);

			tweenRailroadColor = Go.to(LabelTutorialRailroad, 0.25f,
			                           new TweenConfig().colorProp("color", Color.yellow, false)
			                           );

			tweenRailroadScale = Go.to(LabelTutorialRailroad.gameObject.transform, 1f,
			                           new TweenConfig().scale(Vector3.one * 1.2f, false).setEaseType(EaseType.SineInOut)
			                           .setIterations(-1, LoopType.PingPong)
			                           );
		}
		yield return new WaitForSeconds(1f);
		shownTapRailsMessage = true;
	}

	/// <summary>
	/// The death chain is destroyed without being completed, and showingTutorialDied is cleared, so
	/// the next ActivateTutorialDied call starts the message again from the beginning.
	/// </summary>
	public void Reset() {
		NGUITools.SetActive(LabelTutorialDied.gameObject, false);
		DisableTutorialPowerup(false);
		DisableTutorialRailroad();

		if(tweenChainDied != null) {
			tweenChainDied.destroy();
			tweenChainDied = null;
		}
		showingTutorialDied = false;
	}
}
