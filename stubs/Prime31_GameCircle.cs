// Stand-in for Prime31 Amazon GameCircle (leaderboards, achievements): never signed in, so init reports a
// failed sync and scores, achievements and overlays are only logged to stdout.
using System;

public static class GameCircle
{
    public static void init(bool a, bool b, bool c, bool d)
    {
        Console.WriteLine("[GameCircle] init: not signed in");
        GameCircleManager.SyncFailed("not signed in");
    }

    public static void submitScore(string leaderboardId, long score) { Console.WriteLine("[GameCircle] submitScore " + leaderboardId + " " + score); }

    public static void updateAchievementProgress(string achievementId, float percent) { Console.WriteLine("[GameCircle] achievement " + achievementId + " " + percent + "%"); }

    public static void showLeaderboardsOverlay() { Console.WriteLine("[GameCircle] showLeaderboardsOverlay: nothing shown"); }
}

public static class GameCircleManager
{
    public static event Action serviceReadyEvent;
    public static event Action<string> onSynchronizeFailureEvent;
    public static event Action onNewGameDataEvent;

    internal static void SyncFailed(string reason) { onSynchronizeFailureEvent?.Invoke(reason); }
}
