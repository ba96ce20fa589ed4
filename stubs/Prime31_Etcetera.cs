// Stand-in for Prime31 Etcetera (Android native alerts): nothing is shown; each alert is logged to stdout and
// kept in ShownAlerts for tests. The host side answers the last shown alert with EtceteraAndroidManager.TestAnswerAlert.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
    public static readonly List<(string Title, string Message, string PositiveButton, string NegativeButton)> ShownAlerts = new();

    public static void showAlert(string title, string message, string positiveButton)
    {
        showAlert(title, message, positiveButton, null);
    }

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        ShownAlerts.Add((title, message, positiveButton, negativeButton));
        Console.WriteLine("[Etcetera] alert: " + title + " | " + message + " [" + positiveButton + (negativeButton != null ? "/" + negativeButton : "") + "]");
    }
}

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;

    // Host side: the player presses one of the last shown alert's buttons.
    public static void TestAnswerAlert(string button)
    {
        var alert = EtceteraAndroid.ShownAlerts[EtceteraAndroid.ShownAlerts.Count - 1];
        if (button != alert.PositiveButton && button != alert.NegativeButton)
            throw new ArgumentException("the shown alert has no button " + button);
        Console.WriteLine("[Etcetera] alert answered: " + button);
        alertButtonClickedEvent?.Invoke(button);
    }
}
