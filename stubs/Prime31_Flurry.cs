// Stand-in for Prime31 Flurry (Android analytics): events are logged to stdout and kept in LoggedEvents for tests.
using System;
using System.Collections.Generic;
using System.Linq;

public static class FlurryAndroid
{
    public static readonly List<(string Name, Dictionary<string, string> Parameters)> LoggedEvents = new();

    public static void onStartSession(string apiKey, bool a, bool b) { Console.WriteLine("[Flurry] session start"); }

    public static void onEndSession() { Console.WriteLine("[Flurry] session end"); }

    public static void logEvent(string name) { logEvent(name, null); }

    public static void logEvent(string name, Dictionary<string, string> p)
    {
        LoggedEvents.Add((name, p == null ? null : new Dictionary<string, string>(p)));
        Console.WriteLine("[Flurry] " + name + (p == null ? "" : " {" + string.Join(", ", p.Select(kv => kv.Key + "=" + kv.Value)) + "}"));
    }
}
