// Stand-in for Prime31 Facebook (Android): never signed in unless a test calls FacebookAndroid.TestSignIn;
// then login opens a session and FQL graph requests and feed dialogs answer from that user and friends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public enum FacebookSessionDefaultAudience { Friends }

public enum HTTPVerb { GET }

public static class FacebookManager
{
    public static event Action sessionOpenedEvent;
    public static event Action<string> loginFailedEvent;
    public static event Action<string> dialogCompletedWithUrlEvent;
    public static event Action<string> dialogFailedEvent;
    public static event Action<object> graphRequestCompletedEvent;
    public static event Action<string> graphRequestFailedEvent;
    public static event Action<object> restRequestCompletedEvent;
    public static event Action<string> restRequestFailedEvent;
    public static event Action<bool> facebookComposerCompletedEvent;
    public static event Action<string> reauthorizationFailedEvent;
    public static event Action reauthorizationSucceededEvent;

    internal static void SessionOpened() { sessionOpenedEvent?.Invoke(); }
    internal static void LoginFailed(string error) { loginFailedEvent?.Invoke(error); }
    internal static void DialogCompleted(string url) { dialogCompletedWithUrlEvent?.Invoke(url); }
    internal static void DialogFailed(string error) { dialogFailedEvent?.Invoke(error); }
    internal static void ReauthorizationSucceeded() { reauthorizationSucceededEvent?.Invoke(); }
    internal static void ReauthorizationFailed(string error) { reauthorizationFailedEvent?.Invoke(error); }
}

public static class FacebookAndroid
{
    internal static Hashtable User;
    internal static List<Hashtable> Friends = new();
    internal static bool Open;
    static readonly List<object> permissions = new();
    static int posts;

    public static void TestSignIn(string uid, string name, params (string uid, string firstName, string picSquare)[] friends)
    {
        string[] names = name.Split(' ', 2);
        User = Row(uid, names[0], names.Length > 1 ? names[1] : "", "");
        Friends = friends.Select(f => Row(f.uid, f.firstName, "", f.picSquare)).ToList();
    }

    public static void TestSignOut()
    {
        logout();
        User = null;
        Friends.Clear();
    }

    static Hashtable Row(string uid, string first, string middle, string pic)
    {
        return new Hashtable { { "uid", uid }, { "first_name", first }, { "middle_name", middle }, { "pic_square", pic } };
    }

    public static void init() { Console.WriteLine("[Facebook] init"); }

    public static void login()
    {
        if (User == null)
        {
            Console.WriteLine("[Facebook] login failed: not signed in");
            FacebookManager.LoginFailed("not signed in");
            return;
        }
        Open = true;
        if (!permissions.Contains("basic_info")) permissions.Add("basic_info");
        FacebookManager.SessionOpened();
    }

    public static void logout()
    {
        Open = false;
        permissions.Clear();
    }

    public static bool isSessionValid() { return Open; }

    public static string getAccessToken() { return Open ? "stand-in-token-" + User["uid"] : string.Empty; }

    public static List<object> getSessionPermissions() { return new List<object>(permissions); }

    public static void reauthorizeWithPublishPermissions(string[] perms, FacebookSessionDefaultAudience audience)
    {
        if (!Open)
        {
            FacebookManager.ReauthorizationFailed("not signed in");
            return;
        }
        foreach (string p in perms)
            if (!permissions.Contains(p)) permissions.Add(p);
        FacebookManager.ReauthorizationSucceeded();
    }

    public static void showDialog(string name, Dictionary<string, string> p)
    {
        if (!Open)
        {
            FacebookManager.DialogFailed("not signed in");
            return;
        }
        // Nothing is shown: the dialog succeeds at once, and the post id is the user's uid, an
        // underscore and the count of posts so far (uid 42 posting twice gets 42_2).
        posts++;
        Console.WriteLine("[Facebook] " + name + " dialog posted: " + (p != null && p.TryGetValue("caption", out string c) ? c : ""));
        FacebookManager.DialogCompleted("fbconnect://success?post_id=" + User["uid"] + "_" + posts);
    }
}

public class Facebook
{
    public static readonly Facebook instance = new();

    public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> p, Action<string, object> completion)
    {
        if (!FacebookAndroid.Open)
        {
            completion?.Invoke("not signed in", null);
            return;
        }
        string q = path == "fql" && p != null && p.TryGetValue("q", out object v) ? v as string : null;
        // Unlike Facebook, which runs queries on its servers, only the FQL form SELECT ... FROM
        // user WHERE ... is answered, from the test data. A WHERE holding "uid1 = me()" yields the
        // friend rows, "uid = me()" the user row, and anything else no rows. Columns other than
        // uid, first_name, middle_name and pic_square are left out.
        Match m = q == null ? Match.Empty : Regex.Match(q, @"^\s*SELECT\s+(.+?)\s+FROM\s+user\s+WHERE\s+(.+)$", RegexOptions.IgnoreCase);
        if (!m.Success)
        {
            completion?.Invoke("unsupported graph request: " + path + " " + q, null);
            return;
        }
        string where = Regex.Replace(m.Groups[2].Value, @"\s+", " ");
        IEnumerable<Hashtable> rows = where.Contains("uid1 = me()") ? FacebookAndroid.Friends
            : where.Contains("uid = me()") ? new[] { FacebookAndroid.User } : Enumerable.Empty<Hashtable>();
        string[] columns = m.Groups[1].Value.Split(',').Select(c => c.Trim()).ToArray();
        var data = new ArrayList();
        foreach (Hashtable row in rows)
        {
            var r = new Hashtable();
            foreach (string c in columns)
                if (row.ContainsKey(c)) r[c] = row[c];
            data.Add(r);
        }
        completion?.Invoke(null, new Hashtable { { "data", data } });
    }
}
