using UnityEngine;

namespace Norvitia
{
	// Moves a transform's position to a destination; the owner calls Update once per frame.
	public class kTween
	{
		public enum EasingType
		{
			Linear
		}

		public bool pause = false;
		public float modifyDelta = 1f;
		public bool useZombiePosition = false;
		public float zombiePositionZ = 0f;

		Transform trans;
		Vector3 startPosition;
		Vector3 destination;
		float moveTime;
		float delay;
		float elapsed;
		bool running = false;
		bool finished = false;

		public void Init(Transform t)
		{
			trans = t;
		}

		// Linear is the only easing there is.
		public void StartMoveTo(Vector3 dest, float time, float delaySeconds, EasingType e)
		{
			startPosition = trans.position;
			destination = dest;
			moveTime = time;
			delay = delaySeconds;
			elapsed = 0f;
			running = true;
			finished = false;
		}

		// Nothing moves while the tween or the game is paused. IsFinished is true only after the
		// Update in which the destination was reached.
		public void Update()
		{
			finished = false;
			if (!running || pause || Globals.sp.gamePaused)
			{
				return;
			}

			float delta = Time.deltaTime * modifyDelta;
			if (delay > 0f)
			{
				delay -= delta;
				if (delay > 0f)
				{
					return;
				}
				delta = -delay;
				delay = 0f;
			}

			elapsed += delta;
			float t = moveTime > 0f ? Mathf.Clamp(elapsed / moveTime, 0f, 1f) : 1f;
			Vector3 position = startPosition + (destination - startPosition) * t;
			if (useZombiePosition)
			{
				position.z = zombiePositionZ;
			}
			trans.position = position;

			if (t >= 1f)
			{
				running = false;
				finished = true;
			}
		}

		// 0 to 100 while moving; 0 before a start, during the delay, and once finished or stopped.
		public float GetPercent()
		{
			if (!running || moveTime <= 0f)
			{
				return 0f;
			}
			return Mathf.Clamp(elapsed / moveTime, 0f, 1f) * 100f;
		}

		public bool IsFinished()
		{
			return finished;
		}

		// Stops where it is; a stopped tween does not count as finished.
		public void Stop()
		{
			running = false;
			finished = false;
		}
	}
}
