// Stand-in for Prime31 Etcetera (Android native alerts): nothing is shown; each alert is logged to stdout and
// kept in ShownAlerts for tests.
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
