using UnityEngine;

using Norvitia;

public class AudienceBehavior : MonoBehaviour {

	public tk2dAnimatedSprite animAudience;

	kTimer cheerCounter;
	int animIdAudienceIdle;
	int animIdAudienceCheer;

	void Awake() {

		// Audience ids
		animIdAudienceIdle = animAudience.GetClipIdByName("Idle");
		animIdAudienceCheer = animAudience.GetClipIdByName("Cheer");

		// Audience starts out
		animAudience.Play(animIdAudienceIdle);

		// Auto no cheer timer
		cheerCounter = new kTimer();

	}

	// Update is called once per frame
	void Update () {

		// Cheer loop
		cheerCounter.Update();
		// The timer runs only after StartCheering, so an idle audience is never re-stopped each
		// frame; once the timer is done the audience returns to idle.
		if(cheerCounter.IsRunning() && cheerCounter.done) { StopCheering(); }

	}

	public void StartCheering() {

		animAudience.Play(animIdAudienceCheer);

		// Cheer sound
		Globals.sp.audioManager.PlayAudienceCheer();

		// Calling this again while cheering restarts the three seconds, so repeated kills keep the
		// crowd cheering.
		cheerCounter.Start(3.0f); // Cheer for three seconds then calm down

	}

	public void StopCheering() {

		// Stopping first makes Play restart the idle clip even if the cheer clip is mid-loop.
		animAudience.Stop();
		animAudience.Play(animIdAudienceIdle);
		cheerCounter.Stop();

	}

}
