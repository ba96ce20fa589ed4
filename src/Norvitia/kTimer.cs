using UnityEngine;

namespace Norvitia
{
	public class kTimer
	{
		//current time
		float counter;

		//timer length
		float length;

		//did the timer officially start
		bool started;

		//is the timer paused?
		bool timerPaused;

		//did the timer complete its length
		public bool done;

		public kTimer()
		{
			Clear();
		}

		/// <summary>
		/// Exposes the private state so NorvitiaSave can store it and restore it through
		/// SaveDataSet.
		/// </summary>
		public void SaveDataGet( out float count, out float len, out bool start, out bool paused )
		{
			count = counter;
			len = length;
			start = started;
			paused = timerPaused;
		}

		public void SaveDataSet( float count, float len, bool start, bool paused )
		{
			counter = count;
			length = len;
			started = start;
			timerPaused = paused;
		}

		//get length of the timer
		public float GetLength()
		{
			return length;
		}

		//reset everything
		void Clear()
		{
			counter = 0.0f;
			length = 0.0f;
			started = false;
			done = false;
			timerPaused = false;
			
		}

		//start the timer
		public void Start( float lengthSeconds = 0 )
		{
			// Start clears everything first, so done is reset and counting restarts from zero.
			Stop();
			timerPaused = false;

			length = lengthSeconds;

			started = true;
		}

		//gets progress
		public float GetProgress()
		{
			if( IsRunning() == true )
			{
				// A length of 0 means no end, so progress stays 0.
				if( length == 0.0f )
				{
					return 0.0f;
				} else
				{
					return counter/length;
				}
			}
			
			return 0.0f;
		}

		//stop the timer
		public void Stop()
		{
			Clear();
		}

		//update and call each frame
		public void Update()
		{
			//stop timer if game is paused
			if( Globals.sp.gamePaused == true || timerPaused == true )
			{
				return;
			}

			if( started == true )
			{
				//get elapsed time between frames
				counter += Time.deltaTime;

				//if we are at the timers end then stop everything
				if( length > 0.0f && counter >= length )
				{
					// On completion counter and length are zeroed and done is set, but started
					// stays true, so IsRunning still reports true and counting goes on with no
					// length.
					Clear();
					done = true;
					started = true;
				}
			}
		}

		//get time elapsed
		public float GetSeconds()
		{
			if( started == true )
			{
				return counter;
			} 

			return 0.0f;
		}

		//check to see if this timer is currently active
		public bool IsRunning()
		{
			return started;
		}

		//Return time elapsed in the format "0:00" or "0:00:000"
		public string GetClockString(bool reverse = false, bool includeMilliseconds = false, bool includeHours = false, bool padMinutes = true, bool roundUp = false)
		{
			float tempSeconds = counter;
			if (reverse == true)
			{
				tempSeconds = length - tempSeconds;
			}

			// Example: 3725 s gives hours 1, minutes 62, seconds 5; with includeHours minutes
			// becomes 2, giving "1:02:05".
			int hours = (int)(tempSeconds / 3600);
			int minutes = (int)(tempSeconds / 60);
			int seconds = (int)(tempSeconds % 60);

			if (roundUp == true)
			{
				// Any fractional part rounds the time up, e.g. 4.2 s shows as 5 and 59.5 s as 1:00.
				if ((tempSeconds % 60) > seconds)
				{
					tempSeconds = (int)tempSeconds + 1;
					hours = (int)(tempSeconds / 3600);
					minutes = (int)(tempSeconds / 60);
					seconds = (int)(tempSeconds % 60);
				}
			}

			string hoursString = string.Empty;
			string minutePadString = string.Empty;

			if (padMinutes == true)
			{
				minutePadString = "00";
			}

			if (includeHours)
			{
				hoursString = hours + ":";
				minutes = minutes % 60;
			}

			if (!includeMilliseconds)
			{
				return hoursString + minutes.ToString(minutePadString) + ":" + seconds.ToString("00");
			}
			else
			{
				// Fraction of a second scaled to ms, e.g. 1.25 s gives 250.
				float milliseconds = tempSeconds - (int)tempSeconds;

				milliseconds *= 1000;

				return hoursString + minutes.ToString(minutePadString) + ":" + seconds.ToString("00") + ":" + ((int)milliseconds).ToString("000");
			}
		}
		
		public void Pause()
		{
			timerPaused = true;
		}

		public void UnPause()
		{
			timerPaused = false;
		}
	}
}
