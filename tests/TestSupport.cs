using System;
using System.IO;
using Norvitia;
using UnityEngine;
using Xunit;

// The engine stand-in and Globals are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestSupport
{
	// A new install: no objects, no save, a fresh Globals, saves going to a file of this test.
	public static string NewInstall()
	{
		EngineHost.Reset();
		string prefs = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
		Directory.CreateDirectory(Path.GetDirectoryName(prefs));
		EngineHost.PrefsPath = prefs;
		PlayerPrefs.DeleteAll();
		Globals.sp = new Globals();
		return prefs;
	}

	// The next run of the game on the same install: objects and Globals are gone, the save file stays.
	public static void Restart(string prefs)
	{
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		EngineHost.PrefsPath = prefs;
		Globals.sp = new Globals();
	}

	// "Scene Logo" as the start loads it: SceneLogo with the Google Play platform prefab.
	public static SceneLogo LoadSceneLogo()
	{
		SceneLogo logo = null;
		EngineHost.LoadScene("Scene Logo", () =>
		{
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject platform = new GameObject("Platform Google Play");
			platform.transform.parent = prefabs.transform;
			platform.AddComponent<PlatformGooglePlayBehavior>();
			logo = new GameObject("Scene Logo").AddComponent<SceneLogo>();
			logo.googlePlayPrefab = platform;
		});
		return logo;
	}
}
