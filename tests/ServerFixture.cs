using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The servers' stand-in (stubs/Server, built with the tests) run on 127.0.0.1 for the tests of the "Server" collection,
// with its own settings, players and error log in a temp folder. The game's URLs stay as they are: every HTTP request of
// this process goes through Proxy, which points at the server while it runs and at a closed port on 127.0.0.1 otherwise.
public sealed class ServerFixture : IDisposable
{
	public static readonly Uri Closed = ClosedPort();
	public static readonly WebProxy Proxy = new WebProxy(Closed);

	[ModuleInitializer]
	internal static void UseProxy() => HttpClient.DefaultProxy = Proxy;

	static Uri ClosedPort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return new Uri("http://127.0.0.1:" + port);
	}

	readonly Process server;
	readonly string settings;
	public readonly string Dir, SettingsPath, PlayersPath, ErrorLogPath;
	public readonly Uri Url;

	public ServerFixture()
	{
		string dll = typeof(ServerFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "ServerDll").Value;
		Dir = Directory.CreateTempSubdirectory("game-server-").FullName;
		SettingsPath = Path.Combine(Dir, "server.settings");
		PlayersPath = Path.Combine(Dir, "players.json");
		ErrorLogPath = Path.Combine(Dir, "errors.log");
		settings = File.ReadAllText(Path.Combine(Path.GetDirectoryName(dll), "server.settings"));
		File.WriteAllText(SettingsPath, settings);
		var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
		foreach (string a in new[] { dll, "--urls", "http://127.0.0.1:0" }) psi.ArgumentList.Add(a);
		psi.Environment["SERVER_SETTINGS"] = SettingsPath;
		psi.Environment["SERVER_PLAYERS"] = PlayersPath;
		psi.Environment["SERVER_ERRORLOG"] = ErrorLogPath;
		var listening = new TaskCompletionSource<Uri>();
		server = Process.Start(psi);
		server.OutputDataReceived += (_, e) =>
		{
			Match m = Regex.Match(e.Data ?? "", @"Now listening on: (http://127\.0\.0\.1:\d+)");
			if (m.Success) listening.TrySetResult(new Uri(m.Groups[1].Value));
		};
		server.ErrorDataReceived += (_, e) => { if (e.Data != null) Console.Error.WriteLine("[server] " + e.Data); };
		server.BeginOutputReadLine();
		server.BeginErrorReadLine();
		if (!listening.Task.Wait(TimeSpan.FromSeconds(60)))
		{
			Dispose();
			throw new InvalidOperationException("the server stand-in did not start: " + dll);
		}
		Url = listening.Task.Result;
		Proxy.Address = Url;
		using var client = new HttpClient();
		if (client.GetStringAsync("http://game-server.example/").Result != "OK") throw new InvalidOperationException("the server stand-in does not answer");
	}

	// Sets one key of the server's settings (read again on every request).
	public void Set(string key, string value)
	{
		var lines = File.ReadAllLines(SettingsPath).Where(l => !l.StartsWith(key + "=")).Append(key + "=" + value);
		File.WriteAllLines(SettingsPath, lines);
	}

	public void ResetSettings() => File.WriteAllText(SettingsPath, settings);

	public void Dispose()
	{
		Proxy.Address = Closed;
		if (!server.HasExited) server.Kill(true);
		server.WaitForExit();
		Directory.Delete(Dir, true);
	}
}

[CollectionDefinition("Server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }
