/*
 * Shared helpers reached through the lazily created sp instance, since the constructor is private:
 * random integers, numeric and alphanumeric string checks, vector rounding and formatting, an
 * exception-throwing assert and a screen-height test for NGUI pixel-perfect use. Its only state is
 * the one-time seeding flag and the assert switch.
 */
using System;
using UnityEngine;

namespace Norvitia
{
	internal class kTools
	{
	
		static kTools _sp;
		bool allowAssert = true;
		bool randomSeedSet;

		kTools()
		{
			if( _sp != null )
			{
				return;
			}
		}

		public static kTools sp
		{
			get
			{
				if( _sp == null )
				{
					_sp = new kTools();
				}
				else
				{
					return _sp;
				}
				return _sp;
			}
		}

		//random in between a range of numbers
		public int Random( int minInclusive, int maxInclusive )
		{
			// Seeds from the clock ticks, cast to int, on the first call only.
			if( randomSeedSet == false )
			{
				UnityEngine.Random.seed = ( int )DateTime.Now.Ticks;
				randomSeedSet = true;
			}
			// Range with int bounds excludes its maximum, so Random(1, 6) calls Range(1, 7) and
			// yields 1 through 6.
			return UnityEngine.Random.Range( minInclusive, maxInclusive + 1);
		}

		//check to see if the passed in received string is an integer
		public bool IsNumericInt( string text )
		{
			int result;
			return int.TryParse( text, out result );
		}

		//check to see if the passed in received string is a float
		public bool IsNumericFloat( string text )
		{
			float result;
			return float.TryParse( text, out result );
		}

		//Remove all non character and digit characters from a string
		public string CleanStringAlphaNum( string str )
		{
			string returnString = string.Empty;
			// Iterating a null str throws; "a-b 1!" yields "ab1".
			foreach (char c in str)
			{
				if (char.IsLetterOrDigit(c))
					returnString += c;
			}
			return returnString;
		}

		//throw exception with desired string
		public void Assert( string message)
		{
			// allowAssert starts true and nothing here changes it, so every call throws.
			if( allowAssert == true )
			{
				throw new Exception (message);
			}
		}

		public Vector3 RoundToIntVector3( Vector3 org )
		{
			return new Vector3( Mathf.RoundToInt(org.x ), Mathf.RoundToInt(org.y ), Mathf.RoundToInt(org.z ) );
		}

		public Vector4 RoundToIntVector4( Vector4 org )
		{
			return new Vector4( Mathf.RoundToInt(org.x ), Mathf.RoundToInt(org.y ), Mathf.RoundToInt(org.z ), Mathf.RoundToInt(org.w ) );
		}

		public bool UsePixelPerfectOnNgui()
		{
			// A height of 1080 returns true on these three platforms but false elsewhere, where
			// only 641 to 999 qualifies.
			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Ouya) {
				return (Screen.height > 640);
			} else {
				return (Screen.height > 640 && Screen.height < 1000);
			}
		}

		public Vector3 GetVector3WithCustomZ( Vector3 newPos, float newZ )
		{
			return new Vector3( newPos.x, newPos.y, newZ );
		}

		public string GetLogVector3( Vector3 theVector )
		{
			return "(" + theVector.x + ", " + theVector.y + ", " + theVector.z + ")";
		}
		
		public int GetLargest( int no1, int no2 )
		{
			return no1 > no2 ? no1 : no2;
		}
	}
}
