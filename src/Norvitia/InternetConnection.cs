/*
 * Holds one Unity WWW request, created when StartConnection runs as a coroutine; the other methods
 * poll it and return false or empty until it exists.
 */
using UnityEngine;

namespace Norvitia
{
	public class InternetConnection
	{
		private WWW www;
		public InternetConnection()
		{
		}
		
		public System.Collections.IEnumerator StartConnection( string url)
		{
			www = new WWW(url);
			yield return www;
		}
		
		public bool IsDone()
		{
			if (www != null)
			{
				return www.isDone;
			}
			else
			{
				return false;
			}
		}
		
		public string GetError()
		{
			if( www != null)
			{
				if( www.error != null)
				{
					return www.error;
				}
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Empty text can also mean a failed request, which GetError reports.
		/// </summary>
		public string GetTextData()
		{
			if( www != null)
			{
				if( www.error == null)
				{
					return www.text;
				}
			}
			return string.Empty;
		}
	}
}
