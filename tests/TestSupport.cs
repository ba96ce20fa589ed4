using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Norvitia;
using UnityEngine;
using Xunit;

// The engine stand-in and Globals are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestSupport
{
	// The game's static fields as a new run of the program starts with them.
	static readonly List<(FieldInfo field, object value)> statics = typeof(Globals).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, f.GetValue(null))).ToList();

	static void NewRun()
	{
		EngineHost.Reset();
		foreach (var (field, value) in statics)
			field.SetValue(null, value);
	}

	// A new install: no objects, no save, a fresh Globals, saves going to a file of this test; signed out of
	// Facebook and owning nothing in the app store.
	public static string NewInstall()
	{
		NewRun();
		FacebookAndroid.TestSignOut();
		GoogleIABManager.TestClearPurchases();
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
		NewRun();
		PlayerPrefs.DeleteAll();
		EngineHost.PrefsPath = prefs;
		Globals.sp = new Globals();
	}

	// "Scene Logo" as the start loads it: SceneLogo with a prefab per store platform (NorvitiaPlatform picks one),
	// and the objects that stay for the whole run.
	public static SceneLogo LoadSceneLogo()
	{
		SceneLogo logo = null;
		EngineHost.LoadScene("Scene Logo", () =>
		{
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject Prefab(string name, System.Type platform)
			{
				GameObject go = new GameObject(name);
				go.transform.parent = prefabs.transform;
				go.AddComponent(platform);
				return go;
			}
			new GameObject("Norvitia Exception Handler").AddComponent<NorvitiaExceptionHandler>();
			GameObject network = new GameObject("Norvitia Network");
			network.AddComponent<NorvitiaNetwork>();
			network.AddComponent<NorvitiaEtceteraEventListener>();
			logo = new GameObject("Scene Logo").AddComponent<SceneLogo>();
			logo.googlePlayPrefab = Prefab("Platform Google Play", typeof(PlatformGooglePlayBehavior));
			logo.amazonPrefab = Prefab("Platform Amazon", typeof(PlatformAmazonBehavior));
		});
		return logo;
	}
}
