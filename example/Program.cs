// The start: does the host's (Unity's) part and no more. It sets the engine stand-in's settings, loads the first
// scene, "Scene Logo", steps frames until the game asks for "Scene Main", and prints what the running game holds.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Norvitia;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = args.Length > 0 ? args[0] : Path.Combine(EngineHost.PersistentDataPath, "playerprefs.json");
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));
		EngineHost.PrefsPath = prefs;
		// The game's URLs reach the servers' stand-in on this machine (README), never the network.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:5080");
		EngineHost.ScreenWidth = 960;
		EngineHost.ScreenHeight = 640;

		EngineHost.LoadScene("Scene Logo", () =>
		{
			// Prefabs are assets, not scene objects: they wait under an inactive holder until instantiated.
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject platform = new GameObject("Platform Google Play");
			platform.transform.parent = prefabs.transform;
			platform.AddComponent<PlatformGooglePlayBehavior>();
			GameObject spriteLogo = new GameObject("Sprite Logo");
			spriteLogo.transform.parent = prefabs.transform;
			spriteLogo.AddComponent<tk2dSprite>();

			// Objects that stay for the whole run (DontDestroyOnLoad): the error reporter, and the promo messages with
			// the listener for the answers to their alerts.
			new GameObject("Norvitia Exception Handler").AddComponent<NorvitiaExceptionHandler>();
			GameObject network = new GameObject("Norvitia Network");
			network.AddComponent<NorvitiaNetwork>();
			network.AddComponent<NorvitiaEtceteraEventListener>();
			SceneLogo logo = new GameObject("Scene Logo").AddComponent<SceneLogo>();
			logo.googlePlayPrefab = platform;
			logo.PrefabSpriteLogo = spriteLogo;
		});

		bool asked = EngineHost.RunUntil(() => EngineHost.RequestedLevels.Contains("Scene Main"), 600);
		EngineHost.Step(30);

		Globals g = Globals.sp;
		int obtained = g.achievementManager.db.achievements.Count(a => a.obtained);
		Console.WriteLine("language:      " + g.GetLanguageString() + " (" + g.GameTextCore.GetText("LANGUAGENAME") + ")");
		Console.WriteLine("coins:         " + g.options.pengs);
		Console.WriteLine("player level:  " + g.savegame.playerLevel.GetCurrentLevel());
		Console.WriteLine("achievements:  " + g.achievementManager.db.achievements.Length + " loaded, " + obtained + " obtained");
		Console.WriteLine("platform:      " + NorvitiaPlatform.platformType + " (" + g.currentPlatform.GetPlatformBehavior() + ")");
		Console.WriteLine("scene asked:   " + (asked ? "Scene Main" : "none"));
		Console.WriteLine("errors:        " + EngineHost.Exceptions.Count);
		EngineHost.ApplicationQuit();
		return asked && EngineHost.Exceptions.Count == 0 ? 0 : 1;
	}
}
