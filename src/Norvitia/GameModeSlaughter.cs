using UnityEngine;

namespace Norvitia
{
	// Slaughter: kill as many zombies as possible before the countdown runs out. Zombies walk across
	// the whole arena; one reaching the far side does not end the game (ZombieBehavior counts it in
	// numZombiesReachedGoal, which ACH_SLAUGHTER_KILLALL needs to stay 0). The clock reaching zero
	// ends the game.
	public class GameModeSlaughter : GameModeTimed
	{
		public GameModeSlaughter() : base(120f, 20f, 0.2f, "KILL ALL ZOMBIES")
		{
		}

		// Three horizontal rails: top, bottom and middle ("Horizontal Middle Train" is rail 2).
		protected override void AddModeRails()
		{
			AddRails("Left (1)", new Vector3(0f, 65f, 10f));
			AddRails("Left (2)", new Vector3(0f, -120f, 10f));
			AddRails("Left (3)", new Vector3(0f, -27f, 10f));
		}

		protected override int MaxActiveZombies()
		{
			return System.Math.Min(zeb.numZombies - 2, 20 + 2 * gameProgress);
		}

		protected override ZombieBehavior.ZombieType NextZombieType()
		{
			return kTools.sp.Random(0, 3) == 0 ? ZombieBehavior.ZombieType.fast : ZombieBehavior.ZombieType.normal;
		}
	}
}
