/*
 * Runs a sequence of up to 50 timed phases, moving to the next one as each Update call adds
 * Unity's frame time. The constructor sets the first phase and AddPhase appends more. Start must
 * run before Update counts anything, and Finished turns true once the last phase ends or End is
 * called. IsFirstTimeInPhase lets callers run entry code once per phase until Start clears the
 * flags.
 */
using UnityEngine;

namespace Norvitia
{
	public class Timer
	{
		private const int MAX_PHASES = 50;
		public float[] Phases;
		public bool[] FirstTimeInPhases;

		public int TotalPhases;
		public int CurrentPhase;

		public bool Active;
		public bool Finished;

		public float ElapsedTime;
		
		public Timer(float theLength)
		{
			Phases = new float[MAX_PHASES];
			FirstTimeInPhases = new bool[MAX_PHASES];
			Phases[TotalPhases] = theLength;
			++TotalPhases;
		}

		public void AddPhase(float theLength)
		{
			Phases[TotalPhases] = theLength;
			FirstTimeInPhases[TotalPhases] = false;
			++TotalPhases;
		}

		public void ResetFirstTimeInPhases()
		{
			if(FirstTimeInPhases != null){FirstTimeInPhases = new bool[MAX_PHASES];}
		}

		public bool IsFirstTimeInPhase(int thePhase)
		{
			if(FirstTimeInPhases[thePhase] == false)
			{
				FirstTimeInPhases[thePhase] = true;
				return true;
			}

			return false;
		}
		
		public float GetCurrentPhaseLength()
		{
			return Phases[CurrentPhase];
		}
		
		/// <summary>
		/// A zero-length phase gives Infinity or NaN, read as 1; after the last phase, CurrentPhase
		/// points at an unused zero slot, so 0/0 also reads 1.
		/// </summary>
		public float GetPercentage()
		{
			float aPercentage = ElapsedTime/Phases[CurrentPhase];
			if(float.IsInfinity(aPercentage) || float.IsNaN(aPercentage)){aPercentage = 1.0f;}
			return aPercentage;
		}
		
		public float GetPercentageInv()
		{
			float aPercentage = 1.0f - GetPercentage();
			if(float.IsInfinity(aPercentage) || float.IsNaN(aPercentage)){aPercentage = 0.0f;}
			return aPercentage;
		}

		public void NextPhase()
		{
			++CurrentPhase;
			ElapsedTime = 0;

			if(TotalPhases <= CurrentPhase)
			{
				Active = false;
				Finished = true;
			}
		}

		public void Update()
		{
			if(Active)
			{
				ElapsedTime += Time.deltaTime;
				
				// Any overshoot past the phase length is dropped because NextPhase zeroes
				// ElapsedTime, and at most one phase advances per frame.
				if(ElapsedTime >= Phases[CurrentPhase])
				{
					NextPhase();
				}
			}
		}

		public void Start()
		{
			Active = true;
			Finished = false;

			CurrentPhase = 0;
			ElapsedTime  = 0.0f;

			ResetFirstTimeInPhases();
		}

		public void End()
		{
			CurrentPhase = TotalPhases;
			Active = false;
			Finished = true;
		}
	}
}
