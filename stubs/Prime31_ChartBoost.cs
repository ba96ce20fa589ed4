// Stand-in for Prime31 ChartBoost (Android ads): no ad is ever loaded or shown; calls are logged to stdout and the
// interstitials asked for are counted for tests.
using System;

public static class ChartBoostAndroid
{
    public static void init(string appId, string appSignature) { Console.WriteLine("[ChartBoost] init " + appId); }

    public static void onStart() { Console.WriteLine("[ChartBoost] onStart"); }

    public static void cacheMoreApps() { Console.WriteLine("[ChartBoost] cacheMoreApps: nothing cached"); }

    public static void cacheInterstitial(string location) { Console.WriteLine("[ChartBoost] cacheInterstitial: nothing cached"); }

    public static bool hasCachedInterstitial(string location) { return false; }

    // Host side: how many interstitials the game asked for (none is shown).
    public static int InterstitialsAsked;

    public static void showInterstitial(string location) { InterstitialsAsked++; Console.WriteLine("[ChartBoost] showInterstitial: nothing shown"); }
}
