// Stand-in for the studio's servers: one program on 127.0.0.1 that answers the game's requests (reached through http_proxy).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

// Serves the game's HTTP endpoints through ASP.NET Core minimal routes and rereads the key=value
// settings file on each use, so edits apply without a restart. update.aspx rejects a Key that
// differs from a set update.key, else returns the non-empty option.* settings as name=value;
// pairs. req_social.aspx hands ReqType and ReqData to Social, and logerror.php appends each form
// as one JSON line.
var settings = new Settings(Environment.GetEnvironmentVariable("SERVER_SETTINGS") ?? Path.Combine(AppContext.BaseDirectory, "server.settings"));
var social = new Social(settings, Environment.GetEnvironmentVariable("SERVER_PLAYERS") ?? settings.PathOf("players.file", "players.json"));

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? settings.Get("urls") ?? "http://127.0.0.1:5080");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

app.MapGet("/", () => "OK");

app.MapPost("/update.aspx", async (HttpRequest req) =>
{
	var form = await req.ReadFormAsync();
	var s = settings.Read();
	if (s.TryGetValue("update.key", out string key) && key != form["Key"]) return Results.StatusCode(403);
	var sb = new StringBuilder();
	foreach (var kv in s.Where(kv => kv.Key.StartsWith("option.") && kv.Value.Length > 0))
		sb.Append(kv.Key.Substring(7)).Append('=').Append(kv.Value).Append(';');
	return Results.Text(sb.ToString());
});

app.MapPost("/req_social.aspx", async (HttpRequest req) =>
{
	var form = await req.ReadFormAsync();
	string reply = int.TryParse(form["ReqType"], out int type) ? social.Answer(type, form["ReqData"]) : null;
	return reply == null ? Results.BadRequest() : Results.Text(reply);
});

app.MapPost("/logerror.php", async (HttpRequest req) =>
{
	var form = await req.ReadFormAsync();
	var report = new Dictionary<string, string> { ["Received"] = DateTime.Now.ToString("s") };
	foreach (var kv in form) report[kv.Key] = kv.Value;
	string path = Environment.GetEnvironmentVariable("SERVER_ERRORLOG") ?? settings.PathOf("errorlog.file", "errors.log");
	lock (settings) File.AppendAllText(path, JsonSerializer.Serialize(report) + "\n");
	return "OK";
});

app.MapGet("/time.php", () =>
{
	string fixedTime = Environment.GetEnvironmentVariable("SERVER_TIME") ?? settings.Get("time.fixed");
	DateTime now = string.IsNullOrEmpty(fixedTime) ? DateTime.Now : DateTime.Parse(fixedTime, CultureInfo.InvariantCulture);
	return now.ToString("yyyy-MM-dd-H", CultureInfo.InvariantCulture);
});

app.MapGet("/feed/{os}/{file}", (string os, string file) =>
{
	var s = settings.Read();
	if ((os != "ios" && os != "android") || !file.EndsWith("_message.txt") || string.IsNullOrEmpty(s.GetValueOrDefault("promo.id"))) return Results.NotFound();
	return Results.Text(string.Join("\n", new[] { "promo.id", "promo.title", "promo.message", "promo.url" }.Select(k => s.GetValueOrDefault(k, ""))) + "\n");
});

app.MapFallback("{*path}", () => Results.NotFound());

app.Run();

public class Settings
{
	readonly string path;

	public Settings(string path) { this.path = path; }

	public Dictionary<string, string> Read()
	{
		var values = new Dictionary<string, string>();
		if (!File.Exists(path)) return values;
		foreach (string line in File.ReadAllLines(path))
		{
			int eq = line.IndexOf('=');
			if (line.TrimStart().StartsWith("#") || eq < 0) continue;
			values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
		return values;
	}

	public string PathOf(string key, string name) => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Get(key) ?? name);

	public string Get(string key)
	{
		string value = Read().GetValueOrDefault(key);
		return string.IsNullOrEmpty(value) ? null : value;
	}
}
