using UnityEngine;

namespace Norvitia
{
	// Crossing: keep every zombie from reaching the goal line until the countdown runs out. One
	// zombie at the goal ends the game as lost (ZombieBehavior calls SetGameFinished with itself);
	// the clock reaching zero ends it as won (SetGameFinished(null), PlayCrossingPlayerWin).
	public class GameModeCrossing : GameModeTimed
	{
		public GameModeCrossing() : base(180f, 30f, 0.4f, "ZOMBIES STOP THEM")
		{
		}

		protected override void AddModeRails()
		{
			AddRails("Left (1)", new Vector3(0f, 65f, 10f));
			AddRails("Left (2)", new Vector3(0f, -120f, 10f));
			AddRails("Up (1)", new Vector3(-179f, -16f, 10f));
			AddRails("Up (2)", new Vector3(179f, -16f, 10f));
		}

		protected override int MaxActiveZombies()
		{
			return 5 + 2 * gameProgress;
		}

		// Later progress brings more fast zombies, then shields (from 2) and fatsos (from 3).
		protected override ZombieBehavior.ZombieType NextZombieType()
		{
			int roll = kTools.sp.Random(0, 9);
			if (roll < gameProgress)
				return ZombieBehavior.ZombieType.fast;
			if (roll == 9 && gameProgress >= 3)
				return ZombieBehavior.ZombieType.fatso;
			if (roll == 8 && gameProgress >= 2)
				return ZombieBehavior.ZombieType.shield;
			return ZombieBehavior.ZombieType.normal;
		}

		public override void SetGameFinished(ZombieBehavior winner)
		{
			base.SetGameFinished(winner);
			if (winner == null)
				Globals.sp.savegame.allGameStats.crossingModeHasBeaten = 1;
		}
	}
}
