/*
 * Fetches the bytes at url with WWW in a coroutine that yields each frame until the download is
 * done, then fills isDownloaded and error, or bytes, for callers to poll.
 */
using System.Collections;
using UnityEngine;

namespace Norvitia
{
	// Downloads the picture at url (a friend's Facebook picture) and keeps what arrived.
	public class NorvitiaDownloadTexture : MonoBehaviour
	{
		public string url;

		public bool isDownloaded = false;
		public string error;
		public byte[] bytes;

		public void DownloadTexture()
		{
			// A null or empty url starts nothing and leaves the earlier state as it is.
			if (string.IsNullOrEmpty(url))
			{
				return;
			}
			StartCoroutine(Download(url));
		}

		IEnumerator Download(string address)
		{
			isDownloaded = false;
			error = null;

			WWW www = new WWW(address);
			while (!www.isDone)
			{
				yield return null;
			}

			error = www.error;
			if (error == null)
			{
				bytes = www.bytes;
				isDownloaded = true;
			}
			www.Dispose();
		}
	}
}
