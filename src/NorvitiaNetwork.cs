/*
 * Provides store-dependent links and a promo message feature. CheckForNewMessage counts calls in
 * PlayerPrefs. From the fourth call on, it downloads a text file, but only if no message was shown
 * in the last hour. WaitForDownload polls the shared downloadingFile each second and passes the
 * text to ProcessNewMessage. That method shows a yes/no alert for an id not yet seen and records
 * the id. AskRate counts uses toward a rating prompt. The GetUrl methods pick URLs by platformType
 * and return an empty string for other stores. The object persists across scenes and is found
 * lazily through Instance.
 */
using System;
using System.Collections;
using UnityEngine;

public class NorvitiaNetwork : MonoBehaviour
{
    public const string PROMO_URL_IPHONE = "http://www.studio.example/feed/ios/iphone_zombiesandtrains_message.txt";
    public const string PROMO_URL_IPAD = "http://www.studio.example/feed/ios/ipad_zombiesandtrains_message.txt";
    public const string PROMO_URL_AMAZON = "http://www.studio.example/feed/android/amazon_zombiesandtrains_message.txt";
    public const string PROMO_URL_ANDROID = "http://www.studio.example/feed/android/android_zombiesandtrains_message.txt";
    /// <summary>
    /// Calls to CheckForNewMessage, counted across sessions, before the feed is fetched; calls 1 to
    /// 3 only increment the count.
    /// </summary>
    public const int PROMO_COUNT = 4;

    public const string ASKRATE_URL_IPHONE = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=IPHONE_APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
    public const string ASKRATE_URL_IPAD = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=IPAD_APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
    public const string ASKRATE_URL_ANDROID = "market://details?id=com.mivera.android.zombiesandtrains";
    public const string ASKRATE_URL_AMAZON = "http://www.amazon.com/gp/mas/dl/android?p=com.mivera.android.zombiesandtrains";
    public const string LITE_ASKRATE_URL_IPHONE = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=LITE_IPHONE_APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
    public const string LITE_ASKRATE_URL_IPAD = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=LITE_IPAD_APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
    public const string LITE_ASKRATE_URL_ANDROID = "market://details?id=com.mivera.android.zombiesandtrainslite";
    public const string LITE_ASKRATE_URL_AMAZON = "http://www.amazon.com/gp/mas/dl/android?p=com.mivera.android.zombiesandtrainslite";
    /// <summary>
    /// askRateCount value from which AskRate shows the prompt.
    /// </summary>
    public const int ASKRATE_COUNT = 5;

    public const string MOREGAMES_URL_IPHONE = "itms-apps://itunes.com/apps/norvitiagames/";
    public const string MOREGAMES_URL_IPAD = "itms-apps://itunes.com/apps/norvitiagames/";
    public const string MOREGAMES_URL_AMAZON = "http://www.amazon.com/gp/mas/dl/android?p=com.mivera.android.zombiesandtrains&showAll=1";
    public const string MOREGAMES_URL_ANDROID = "market://search?q=pub:\"Norvitia Games\"";

    public const string FACEBOOK_URL = "http://www.facebook.com/pages/Studio-Games/000000000000000";

    /// <summary>
    /// PlayerPrefs keys for the call count, the ticks of the last shown message, and the "|"-joined
    /// ids of messages already shown.
    /// </summary>
    public const string PROMOUSAGE_KEY = "PromoUsage";
    public const string LASTSHOWN_PROMOUSAGE_KEY = "LastShownPromoUsage";
    public const string ALREADYSHOWN_KEY = "AlreadyShownPromos";

    /// <summary>
    /// Set by DownloadFile, then polled and cleared by WaitForDownload.
    /// </summary>
    WWW downloadingFile = null;

    private static NorvitiaNetwork s_Instance = null;
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    public static NorvitiaNetwork Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(NorvitiaNetwork)) as NorvitiaNetwork;
                if (s_Instance == null) //check to be certain
                    if (Application.isEditor)
                        Debug.LogError("Could not locate a NorvitiaNetwork object. You have to have exactly one NorvitiaNetwork in the scene.");
            }

            return s_Instance;
        }
    }

    public void CheckForNewMessage()
    {
        int promoUsage = PlayerPrefs.GetInt(PROMOUSAGE_KEY);
        promoUsage++;
        PlayerPrefs.SetInt(PROMOUSAGE_KEY, promoUsage);
        if (promoUsage >= PROMO_COUNT)
        {
            // Stored as DateTime ticks in a string; -1 means no message was shown yet, so the hour
            // check is skipped.
            long lastShownTicks = long.Parse(PlayerPrefs.GetString(LASTSHOWN_PROMOUSAGE_KEY, "-1"));
            if (lastShownTicks != -1)
            {
                DateTime lastShown = new DateTime(lastShownTicks);
                if ((DateTime.Now - lastShown).TotalHours < 1)
                {
                    // display message box no more than 1 per hour
                    return;
                }
            }

            // DownloadFile runs to its first yield inside StartCoroutine, so downloadingFile is
            // already set when WaitForDownload starts polling.
            StartCoroutine(DownloadFile(GetUrlPromoMessageBox()));
            StartCoroutine(WaitForDownload());
        }
    }

    /// <summary>
    /// URL of the last shown message, opened by OpenPromoURL.
    /// </summary>
    private string openUrl = string.Empty;
    public void ProcessNewMessage(string fileContents)
    {
        // The file is read as lines: id, title, message and URL. At least four lines are needed,
        // since GetUpperBound of 3 means index 3 exists.
        if (fileContents != string.Empty)
        {
            fileContents = fileContents.Replace("\n\n", "\n");
            // Line endings are normalised to "\n", so "a\r\nb" becomes "a\nb".
            fileContents = fileContents.Replace("\r\n", "\n");
            fileContents = fileContents.Replace("\r", "\n");
            string[] split = fileContents.Split(new string[] { "\n" }, StringSplitOptions.None);

            if (split.GetUpperBound(0) >= 3)
            {
                string alreadyOpened = PlayerPrefs.GetString(ALREADYSHOWN_KEY);

                // Ids are compared lowercased, so "Promo7" and "promo7" count as the same message.
                string id = split[0].ToLower();
                if (Array.IndexOf(alreadyOpened.Split('|'), id) == -1)
                {
                    // show if not seen before
                    openUrl = split[3];

                    ShowMessageBoxYesNo(split[1], split[2]);

                    // Each shown id is appended with a leading "|", growing the list from
                    // "|promo7" to "|promo7|promo8".
                    alreadyOpened = alreadyOpened + "|" + id;
                    PlayerPrefs.SetString(ALREADYSHOWN_KEY, alreadyOpened); // don't show again
                    PlayerPrefs.SetString(LASTSHOWN_PROMOUSAGE_KEY, DateTime.Now.Ticks.ToString()); // don't show again until 1 hour
                }
            }
        }
    }

    IEnumerator DownloadFile(string file)
    {
        downloadingFile = new WWW(file);
        yield return downloadingFile;
    }

    IEnumerator WaitForDownload()
    {
        bool finished = false;
        while (!finished)
        {
            if (downloadingFile != null)
            {
                // Checks once a second whether the request has finished.
                yield return new WaitForSeconds(1);

                if (downloadingFile.isDone == true)
                {
                    // The text is used only when there is no error and no "internal server error"
                    // text; either way the download is cleared and polling stops.
                    if (downloadingFile.error == null && downloadingFile.text.ToLower().Contains("internal server error") == false)
                        ProcessNewMessage(downloadingFile.text);
                    finished = true;
                    downloadingFile = null;
                }
            }
        }
    }


    public void ShowMessageBoxYesNo(string theTitle, string theMessage)
    {
        // Literal \n sequences in the message become real line breaks, and the alert is shown
        // through the Android plugin with Yes and No buttons.
        EtceteraAndroid.showAlert(theTitle, theMessage.Replace("\\n", "\n"), "Yes", "No");
    }
    public void OpenPromoURL()
    {
        Application.OpenURL(openUrl);
    }


    /// <summary>
    /// Counts a use only while showAskRate is on, and saves the options each time. The prompt shows
    /// once the count reaches 5, the online rating flag is 1 and showMessage is true. It shows
    /// again on every later call while those conditions hold.
    /// </summary>
    public void AskRate(bool showMessage)
    {
        if(Norvitia.Globals.sp.options.showAskRate == true)
        {
            Norvitia.Globals.sp.options.askRateCount++;
            Norvitia.Globals.sp.options.Save();

            if (Norvitia.Globals.sp.options.askRateCount >= ASKRATE_COUNT && OnlineOptions.showrating == 1 && showMessage == true)
            {   // ready to bother user with message
                Norvitia.Globals.sp.menuAdminBehavior.TheMessageBoxBehaviour.Show();
            }
        }
    }

    public void OpenFacebook()
    {
        Application.OpenURL(FACEBOOK_URL);
    }
    public void OpenMoreGames()
    {
        Application.OpenURL(GetUrlMoreGames());
    }
    public void OpenRateReview()
    {
        Application.OpenURL(GetUrlRateReview());
    }

    /// <summary>
    /// Only iPhone, iPad, Amazon and Google Play are mapped; any other platform gets an empty
    /// string, as in the two methods below.
    /// </summary>
    public string GetUrlRateReview()
    {
        string url = string.Empty;
        switch (Norvitia.NorvitiaPlatform.platformType)
        {
            case Norvitia.NorvitiaPlatform.PlatformType.iPhone:
                url = ASKRATE_URL_IPHONE;
                break;
            case Norvitia.NorvitiaPlatform.PlatformType.iPad:
                url = ASKRATE_URL_IPAD;
                break;
            case Norvitia.NorvitiaPlatform.PlatformType.Amazon:
                url = ASKRATE_URL_AMAZON;
                break;
            case Norvitia.NorvitiaPlatform.PlatformType.GooglePlay:
                url = ASKRATE_URL_ANDROID;
                break;
        }

        return url;
    }
    public string GetUrlMoreGames()
    {
        string url = string.Empty;
        switch (Norvitia.NorvitiaPlatform.platformType)
        {
            case Norvitia.NorvitiaPlatform.PlatformType.iPhone:
                url = MOREGAMES_URL_IPHONE;
                break;
            case Norvitia.NorvitiaPlatform.PlatformType.iPad:
                url = MOREGAMES_URL_IPAD;
                break;
            case Norvitia.NorvitiaPlatform.PlatformType.GooglePlay:
                url = MOREGAMES_URL_ANDROID;
                break;
            case Norvitia.NorvitiaPlatform.PlatformType.Amazon:
                url = MOREGAMES_URL_AMAZON;
                break;
        }

        return url;
    }

    public string GetUrlPromoMessageBox()
    {
        string url = string.Empty;
        switch (Norvitia.NorvitiaPlatform.platformType)
        {
            case Norvitia.NorvitiaPlatform.PlatformType.iPhone:
                url = PROMO_URL_IPHONE;
                break;
            case Norvitia.NorvitiaPlatform.PlatformType.iPad:
                url = PROMO_URL_IPAD;
                break;
            case Norvitia.NorvitiaPlatform.PlatformType.GooglePlay:
                url = PROMO_URL_ANDROID;
                break;
            case Norvitia.NorvitiaPlatform.PlatformType.Amazon:
                url = PROMO_URL_AMAZON;
                break;
        }

        return url;
    }
}
