/*
 * Catches Unity log messages through a registered callback and posts errors and exceptions to a
 * remote logging endpoint. Each post is a form carrying device and build details. Each distinct
 * error-plus-stack pair is sent once, at most five per session, and only while the network is
 * reachable. The object survives scene loads, and Instance looks it up in the scene on first use.
 * The last message, stack and upload result are kept in public fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NorvitiaExceptionHandler : MonoBehaviour
{
    public const int LIMIT_CRASHES = 5;
    /// <summary>
    /// Keys are the error plus "-" plus the stack; their count caps the uploads per session.
    /// </summary>
    private List<string> LoggedExceptions = new List<string>();

    private static NorvitiaExceptionHandler s_Instance = null;
    public static NorvitiaExceptionHandler Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(NorvitiaExceptionHandler)) as NorvitiaExceptionHandler;
                if (s_Instance == null) //check to be certain
                    if (Application.isEditor)
                        Debug.LogError("Could not locate a NorvitiaExceptionHandler object. You have to have exactly one NorvitiaExceptionHandler in the scene.");
            }

            return s_Instance;
        }
    }

    public string output = string.Empty;
    public string stack = string.Empty;
    public string result = string.Empty;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        LoggedExceptions.Clear();
    }

    void OnEnable()
    {
        // Registering on enable and clearing on disable ties the callback to the time this
        // component is active.
        Application.RegisterLogCallback(HandleLog);
    }

    void OnDisable()
    {
        Application.RegisterLogCallback(null);
    }

    // This would be if you caught any exceptions yourself (within a try-catch)
    // We use this to debug errors that would crash the app if not caught.
    public void CrashLog(string error, string stackTrace)
    {
        HandleLog(error, stackTrace, LogType.Error);
    }
    void HandleLog(string error, string stackTrace, LogType type)
    {
        // output and stack record the latest message before any filter, so they also show messages
        // that are not sent.
        output = type.ToString() + ": " + error;
        stack = stackTrace;
        result = string.Empty;

        // Once five distinct errors are stored, nothing more is sent for the session.
        if (LoggedExceptions.Count >= LIMIT_CRASHES)
            return; // we limit max 5 crashes per session.

        // Warnings, asserts and plain logs are ignored.
        if (type != LogType.Exception && type != LogType.Error)
            return;

        if (LoggedExceptions.Contains(error + "-" + stackTrace))
            return; // we don't need more than 1.

        // The key is stored before the reachability check, so an error raised while offline is not
        // sent later either.
        LoggedExceptions.Add(error + "-" + stackTrace);

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            StartCoroutine(ThreadLogError(error, stackTrace));
        }
    }

    IEnumerator ThreadLogError(string error, string stackTrace)
    {
        WWWForm form = new WWWForm();
        form.AddField("Error", error);
        form.AddField("StackTrace", stackTrace);
        form.AddField("Key", "ERROR_LOG_KEY");
        form.AddField("Product", "Zombies & Trains! - " + Norvitia.NorvitiaPlatform.platformType.ToString());
        form.AddField("Version", "1.30");
        form.AddField("DeviceModel", SystemInfo.deviceModel);
        form.AddField("DeviceType", SystemInfo.deviceType.ToString());
        form.AddField("LoadedLevelName", Application.loadedLevelName);
        form.AddField("MaxTextureSize", "Unknown");
        form.AddField("OperatingSystem", SystemInfo.operatingSystem);
        form.AddField("Platform", Application.platform.ToString());
        form.AddField("SystemMemorySize", SystemInfo.systemMemorySize);
        form.AddField("UnityVersion", Application.unityVersion);
        form.AddField("DeviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier);
        form.AddField("SystemLanguage", Application.systemLanguage.ToString());

        WWW www = new WWW("http://www.studio.example/logerror.php", form);

        yield return www;

        // result is set only on a successful post; a failed one leaves it empty.
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            result = "Logged! " + www.text;
        }
    }
}
