using UnityEngine;

namespace Norvitia
{
	// The menu state: no round is played. Init only sets up what CleanupForMenu uses, so the
	// base Init's equipment and upgrades (which it applies for every mode but Crossing and
	// Slaughter) are neither applied nor used up while the menu shows.
	public class GameModeNone : GameModeBase
	{
		public override void Init(ZombieEmitterBehavior ze, bool isStartingNewMode)
		{
			zeb = ze;
			zombieGoal = GameObject.Find("Zombie Goal").transform;
			levelTimer = new kTimer();
			timerState = new kTimer();
			labelLevelText1 = ze.LabelLevelText;
			labelLevelText1Transform = labelLevelText1.transform;
			imageWaveStart1 = ze.SpriteWave1;
			imageWaveStart2 = ze.SpriteWave2;
			imageWaveStart3 = ze.SpriteWave3;
		}
	}
}
