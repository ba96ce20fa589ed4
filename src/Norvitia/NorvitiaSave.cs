using System;
using UnityEngine;

namespace Norvitia
{
	public class NorvitiaSave
	{
		public const string ICLOUD_PREFIX = "ic.";

		public NorvitiaSave()
		{
		}

		#region save store
		
		public void SetInt( string key, int value, bool saveToiCloud = true )
		{
			PlayerPrefs.SetInt( key, value );
		}

		public void SetFloat( string key, float value, bool saveToiCloud = true )
		{
			PlayerPrefs.SetFloat( key, value );
		}

		public void SetString( string key, string value, bool saveToiCloud = true )
		{
			PlayerPrefs.SetString( key, value);
		}

		/// <summary>
		/// Stored as three floats under key_x, key_y and key_z; GetVector3 reads the same suffixes.
		/// </summary>
		public void SetVector3( string key, Vector3 value )
		{
			SetFloat( key + "_x", value.x );
			SetFloat( key + "_y", value.y );
			SetFloat( key + "_z", value.z );
		}

		public void SetBool( string key, bool value, bool saveToiCloud = true )
		{
			int i = value ? 1 : 0;
			PlayerPrefs.SetInt( key, i );
		}
		
		public void SetQuaternion( string key, Quaternion value )
		{
			SetFloat( key + "_x", value.x );
			SetFloat( key + "_y", value.y );
			SetFloat( key + "_z", value.z );
			SetFloat( key + "_w", value.w );
		}
		
		/// <summary>
		/// A null timer writes nothing, so GetKTimer later returns its default.
		/// </summary>
		public void SetKTimer( string key, kTimer value )
		{
			if( value == null )
			{
				return;
			}
			
			float c;
			float l;
			bool s;
			bool p;
			value.SaveDataGet( out c, out l, out s, out p );
			SetFloat( key + "_c", c );
			SetFloat( key + "_l", l );
			SetBool( key + "_s", s );
			SetBool( key + "_p", p );

		}
		
		/// <summary>
		/// Position, local position and local scale are each stored as a Vector3 under their own
		/// suffix.
		/// </summary>
		public void SetTransform( string key, Transform trans )
		{
			SetVector3( key + "_pos", trans.position );
			SetVector3( key + "_lp", trans.localPosition );
			SetVector3( key + "_ls", trans.localScale );
		}
		
		/// <summary>
		/// Stored as seven ints, one per field; the DateTime kind is not kept.
		/// </summary>
		public void SetDateTime( string key, DateTime value )
		{
			SetInt( key + "_d", value.Day );
			SetInt( key + "_mo", value.Month );
			SetInt( key + "_y", value.Year );
			SetInt( key + "_mil", value.Millisecond );
			SetInt( key + "_s", value.Second );
			SetInt( key + "_min", value.Minute );
			SetInt( key + "_h", value.Hour );
		}

		
		#endregion
		
		
		#region get stored
		
		/// <summary>
		/// With checkIcloud, reads the local value first; if "ic." plus key exists, it is compared
		/// against the value stored there and the higher or lower is returned.
		/// </summary>
		public int GetInt( string key, int defaultValue = 0, bool checkIcloud = false, bool onCheckUseHighest = true, bool alwaysReturniCloud=false)
		{
			// this is a bool to check against Icloud or not.
			if( checkIcloud )
			{
				int localInt = GetInt( key, defaultValue, false, false, false ); // grab the value from the local player prefs, without icloud

				// check to see if icloud storeage has the data, if so, grab the high or low.
				if( HasKeyiCloud( ICLOUD_PREFIX + key ) )
				{
					int iCloudInt = PlayerPrefs.GetInt( ICLOUD_PREFIX + key );

					if( alwaysReturniCloud )
					{
						return iCloudInt;
					}
					// check to see if we should return higher, or lower.
					if( onCheckUseHighest )
					{
						return iCloudInt > localInt ? iCloudInt : localInt;
					}
					else
					{
						return iCloudInt < localInt ? iCloudInt : localInt;
					}
				}

				return localInt;
			}

			if (HasKey(key))
			{
				return PlayerPrefs.GetInt(key);
			}

			return defaultValue;
		}

		public float GetFloat( string key, float defaultValue = 0f, bool checkIcloud = false, bool onCheckUseHighest = true )
		{
			if( checkIcloud )
			{
				float localfloat = GetFloat( key, defaultValue, false, false );
				
				// check to see if icloud storeage has the data, if so, grab the high or low.
				if( HasKeyiCloud( ICLOUD_PREFIX + key ) )
				{
					float iCloudfloat = PlayerPrefs.GetFloat( ICLOUD_PREFIX + key );
					
					// check to see if we should return higher, or lower.
					if( onCheckUseHighest )
					{
						return iCloudfloat > localfloat ? iCloudfloat : localfloat;
					}
					else
					{
						return iCloudfloat < localfloat ? iCloudfloat : localfloat;
					}
				}

				return localfloat;
			}

			if (HasKey(key))
			{
				return PlayerPrefs.GetFloat(key);
			}

			return defaultValue;
		}

		public string GetString( string key, string defaultValue = "", bool checkIcloud = false, bool onCheckUseHighest = true )
		{
			if( checkIcloud )
			{
				string localString = GetString( key, defaultValue, false, false );
				
				// check to see if icloud storeage has the data, if so, grab the high or low.
				if( HasKeyiCloud( ICLOUD_PREFIX + key ) )
				{
					// An empty local string gives back the one stored under "ic." plus key instead.
					string iCloudString = PlayerPrefs.GetString( ICLOUD_PREFIX + key );

					// if the local string is empty, fall back to the stored one.
					if( localString == String.Empty )
					{
						return iCloudString;
					}

					return localString;
				}

				return localString;
			}


			if (HasKey(key))
			{
				return PlayerPrefs.GetString(key);
			}

			return defaultValue;
		}

		public Vector3 GetVector3( string key )
		{
			return new Vector3( GetFloat( key + "_x" ), GetFloat( key + "_y" ), GetFloat( key + "_z" ) );
		}

		public bool GetBool( string key, bool defaultValue = false, bool checkIcloud = false, bool onCheckUseHighest = true )
		{
			if( checkIcloud )
			{
				bool localBool = GetBool( key, defaultValue, false, false );
				
				// check to see if icloud storeage has the data, if so, grab the high or low.
				if( HasKeyiCloud( ICLOUD_PREFIX + key ) )
				{
					bool iCloudBool = PlayerPrefs.GetInt( ICLOUD_PREFIX + key ) == 1;

					// check to see if we should return higher, or lower.
					if( onCheckUseHighest )
					{
						// Highest acts as OR and lowest as AND of the two values.
						return ( iCloudBool || localBool ) ? true : false;
					}
					else
					{
						return ( !iCloudBool || !localBool ) ? false : true;
					}
				}

				return localBool;
			}


			if (HasKey(key))
			{
				return PlayerPrefs.GetInt(key) == 1;
			}

			return defaultValue;
		}
		
		public Quaternion GetQuaternion( string key )
		{
			return new Quaternion( GetFloat( key + "_x", 0.0f , false, true), GetFloat( key + "_y", 0.0f , false, true), GetFloat( key + "_z" ,0.0f, false, true), GetFloat( key + "_w", 0.0f , false, true) );
		}

		public kTimer GetKTimer( string key, kTimer defaultValue = null )
		{
			// The _c key alone decides whether a saved timer exists.
			if( HasKey( key + "_c" ) == false )
			{
				return defaultValue;
			}

			kTimer newTimer = new kTimer();

			float c = GetFloat( key + "_c", 0.0f, false, true );
			float l = GetFloat( key + "_l", 0.0f, false, true );
			bool s = GetBool( key + "_s", false, false, true );
			bool p = GetBool( key + "_p", false, false, true );

			newTimer.SaveDataSet( c, l, s, p );

			return newTimer;
		}
		
		/// <summary>
		/// localPosition is applied after position, so its stored value decides where the object
		/// ends up.
		/// </summary>
		public Transform GetTransform( string key, Transform trans )
		{
			trans.position = GetVector3( key + "_pos" );
			trans.localPosition = GetVector3( key + "_lp" );
			trans.localScale = GetVector3( key + "_ls" );
			return trans;
		}
		
		public DateTime GetDateTime( string key )
		{			
			// Only _y is checked; if other parts are missing they read as 0, and a month or day of
			// 0 makes the DateTime constructor throw.
			if( HasKey( key + "_y" ) )
			{
				return new DateTime(
					GetInt( key + "_y", 0, false, true, false ),
					GetInt( key + "_mo" , 0, false, true, false ),
					GetInt( key + "_d", 0, false, true, false ),
					GetInt( key + "_h", 0, false, true, false ),
					GetInt( key + "_min", 0, false, true, false ),
					GetInt( key + "_s", 0, false, true, false ),
					GetInt( key + "_mil", 0, false, true, false )
					);			}

			// Ticks 0 equals DateTime.MinValue and marks "not saved".
			return new DateTime(0); 
		}
		
		public DateTime GetDateTime( string key, DateTime emptyValue )
		{			
			if( HasKey( key + "_y" ) )
			{
				return new DateTime(
					GetInt( key + "_y", 0, false, true, false ),
					GetInt( key + "_mo" , 0, false, true, false ),
					GetInt( key + "_d", 0, false, true, false ),
					GetInt( key + "_h", 0, false, true, false ),
					GetInt( key + "_min", 0, false, true, false ),
					GetInt( key + "_s", 0, false, true, false ),
					GetInt( key + "_mil", 0, false, true, false )
				);			}

			return emptyValue; 
		}
		
		#endregion  
		
		
		
		// check to see if we alrady have this key in our player prefs or not.
		bool HasKey( string key )
		{
			return PlayerPrefs.HasKey( key );
		}

		/// <summary>
		/// Looks up the prefixed key in the same local PlayerPrefs.
		/// </summary>
		bool HasKeyiCloud( string key )
		{
			return PlayerPrefs.HasKey( key );
		}
	}
}
