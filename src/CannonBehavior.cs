/*
 * Fires a cannonball across the screen for each cannon. FireCannon tweens the ball from start to
 * stop over 1.5 seconds, and five seconds after each shot ends a restart timer fires again. A
 * train hit cuts the shot short through a 0.05 second crash timer, after which the ball returns to
 * its start and the same five second wait begins. Both timers advance only while the cannon is
 * active.
 */
using UnityEngine;
using Norvitia;

public class CannonBehavior : MonoBehaviour 
{
	public const int MaxKillsTotal = int.MaxValue;
	
	/// <summary>
	/// Static, so it is shared by all cannons and reset whenever any one is activated.
	/// </summary>
	public static int killCount = 0;
	
	public Transform transBullet;
	
	private bool isLeft;
	private bool isActive;
	
	private Vector3 posBulletStart;
	private Vector3 posBulletStop;
	
	private float zPos;
	
	private Tween tweenBullet;
	
	private kTimer timerBulletRestart;
	private kTimer timerBulletCrash;
	
	public void Init(bool isItLeft)
	{
		zPos = transform.localPosition.z;
		
		isLeft = isItLeft;
		
		transBullet.localPosition = new Vector3(-2000, -2000, transBullet.localPosition.z);
		isActive = false;
		
		timerBulletRestart = new kTimer();
		timerBulletCrash = new kTimer();
		
		tweenBullet = null;
		
		// The left cannon's ball travels from x 1000 to -1000 and the right one's from 60 to 1000,
		// at the cannon's depth.
		if (isLeft)
		{
			posBulletStart = new Vector3(1000, 0, zPos);
			posBulletStop = new Vector3(-1000, 0, zPos);
		} else {
			posBulletStart = new Vector3(60, 0, zPos);
			posBulletStop = new Vector3(1000, 0, zPos);
		}
	}
	
	private void Update()
	{
		if (isActive)
		{
			timerBulletRestart.Update();
			timerBulletCrash.Update();
			
			// Each branch destroys and nulls the tween first, because FireCannon does nothing
			// while a tween is held.
			if (timerBulletRestart.IsRunning() && timerBulletRestart.done)
			{
				timerBulletRestart.Stop();
				timerBulletCrash.Stop();
				
				if (tweenBullet != null)
				{
					tweenBullet.destroy();
					tweenBullet = null;
				}
				
				FireCannon();
			} else if (timerBulletCrash.IsRunning() && timerBulletCrash.done) {
				
				// Place cannonball at start
				timerBulletRestart.Stop();
				timerBulletCrash.Stop();
				
				transBullet.position = posBulletStart;

				if (tweenBullet != null)
				{
					tweenBullet.destroy();
					tweenBullet = null;
				}
				// Reuses the normal end-of-shot path to schedule the next shot.
				OnBulletComplete(null);
			}
		}
	}
	
	private void FireCannon()
	{
		if (tweenBullet != null)
			return;

		transBullet.localPosition = posBulletStart;
		tweenBullet =  Go.to(transBullet, 1.5f, new TweenConfig().localPosition(posBulletStop, false).onComplete(OnBulletComplete));
		Globals.sp.audioManager.PlayCannonShoot();
		timerBulletRestart.Stop();
	}
	
	private void OnBulletComplete(AbstractTween at)
	{
		// 5 seconds after it stops, it will fire again
		timerBulletRestart.Start(5f);
		
		// Past MaxKillsTotal kills, the cannon is flagged -1 in the game stats, stopped and its
		// object deactivated.
		if (Globals.sp.savegame.currentGameStats.numZombiesKilled > MaxKillsTotal)
		{
			Globals.sp.savegame.currentGameStats.equipCannonsActive = -1;
			DeactivateCannon();
			NGUITools.SetActive(gameObject, false);
		}
	}
	
	public void ActivateCannon()
	{
		isActive = true;
		
		killCount = 0;
		
		FireCannon();
	}
	
	public void DeactivateCannon()
	{
		isActive = false;
		
		timerBulletRestart.Stop();
		timerBulletCrash.Stop();
		
		if (tweenBullet != null)
			tweenBullet.destroy();
		tweenBullet = null;
	}
	
	/// <summary>
	/// Ignored when no shot is in flight; the short timer lets Update end the shot on a later
	/// frame.
	/// </summary>
	public void CrashWithTrain()
	{
		if (tweenBullet != null)
		{
			timerBulletCrash.Start(0.05f);
			Globals.sp.audioManager.PlayCannonCrashTrain();
		}
	}
}
