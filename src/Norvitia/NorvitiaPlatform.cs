/*
 * Holds the platform setup and screen layout values for each store, and routes purchases, message
 * boxes, analytics and achievements to the store in use. The static platformType decides which
 * init path the constructor runs. Android stores and the Mac App Store instantiate a store prefab
 * and keep its NorvitiaPlatformMonobehavior. Amazon and Google Play also start ChartBoost, and
 * Amazon starts GameCircle too. The constructor then opens the Flurry session, derives half-screen
 * sizes and layout constants, and enables payment events. InitMainScene and InitScreenEdge read
 * Globals.sp.cameraMain, so it must be set before they run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvitia
{
    public class NorvitiaPlatform
    {
        //
        // Platform Defines
        //
        public enum PlatformType
        {
            iPhone, iPad, GooglePlay, Amazon, Samsung, Nook, PC, MacAppStore, Ouya, None
        };

        /// <summary>
        /// Static, so every caller reads the same store; it defaults to Google Play.
        /// </summary>
        public static PlatformType platformType = PlatformType.GooglePlay;

        /// <summary>
        /// Design resolution of 960x640; the half values below are derived in the constructor after
        /// the init path has run.
        /// </summary>
        public float OriginalScreenWidth = 960;
        public float OriginalScreenHeight = 640;
        public float OriginalScreenHalfWidth;
        public float OriginalScreenHalfHeight;

        /// <summary>
        /// Half the visible width in design units, set by InitScreenEdge.
        /// </summary>
        public static float ScreenEdgeX { get; private set; }

        public static float ScorePositionShowY;
        public static float ScorePositionHiddenY;
        public Vector3 pauseButtonPositionShown;
        public Vector3 pauseButtonPositionHidden;
        public float modeSelectScreenXHidden;

        /// <summary>
        /// Guards StartFlurryLogging and EndFlurryLogging so a session is not started or ended
        /// twice in a row.
        /// </summary>
        bool flurrySessionOn = false;

        /// <summary>
        /// Store component from the instantiated prefab. It stays null when no prefab or component
        /// exists, and also for iPhone, iPad and plain PC, whose init paths set none.
        /// </summary>
        NorvitiaPlatformMonobehavior platformBehavior;

        public NorvitiaPlatform()
        {
            OriginalScreenWidth = 960;
            OriginalScreenHeight = 640;

            // An unset platform falls back to Google Play before dispatch.
            if (platformType == PlatformType.None)
                platformType = PlatformType.GooglePlay;

            // Do platform specific init
            switch (platformType)
            {
                case PlatformType.iPhone:
                    InitIphone();
                    break;

                case PlatformType.iPad:
                    InitIpad();
                    break;

                case PlatformType.GooglePlay:
                case PlatformType.Amazon:
                case PlatformType.Samsung:
                case PlatformType.Nook:
                case PlatformType.Ouya:
                    InitAndroid();
                    break;

                case PlatformType.PC:
                case PlatformType.MacAppStore:
                    InitPC();
                    break;

                case PlatformType.None:
                    kTools.sp.Assert("Wrong NorvitiaPlatform type.");
                    break;
            }

            // Opens the analytics session once the store setup has run.
            OnApplicationStart();

            // The half sizes are taken after the init path so they use its width and height;
            // 960x640 gives 480x320.
            OriginalScreenHalfWidth = OriginalScreenWidth / 2;
            OriginalScreenHalfHeight = OriginalScreenHeight / 2;
            ScorePositionShowY = -15;
            ScorePositionHiddenY = -100;
            pauseButtonPositionShown = new Vector3(0, 0, 0);
            pauseButtonPositionHidden = new Vector3(0, 170, 0);

            // Relies on platformBehavior from the init path; nothing happens when it is null.
            EnablePaymentEvents();
        }

        public void InitMainScene()
        {
            // Unity's orthographic size is half the view height, so the camera shows 640 design
            // units vertically.
            Globals.sp.cameraMain.orthographicSize = OriginalScreenHalfHeight;

            if(platformType == PlatformType.Nook)
            {
                // On Nook every upgrade is set to its top level, numLevels - 1; an upgrade with 5
                // levels gets count 4.
                if (Globals.sp.savegame.addonManager.upgrades != null)
                {
                    foreach (Upgrade upgrade in Globals.sp.savegame.addonManager.upgrades)
                    {
                        upgrade.count = upgrade.numLevels - 1;
                    }
                }
            }
        }

        public void InitScreenEdge()
        {
            // Visible width in design units is the aspect ratio × 640, halved. A 1136x640 screen
            // gives 1136/640 × 640 / 2 = 568; a 1024x768 screen gives about 426.7.
            ScreenEdgeX = ((float)Globals.sp.cameraMain.pixelWidth / Globals.sp.cameraMain.pixelHeight * OriginalScreenHeight) / 2;
        }

        //
        // Platform Init Functions
        //
        void InitIphone()
        {
        }
        void InitIpad()
        {
        }
        void InitAndroid()
        {
            OriginalScreenWidth = 960;
            OriginalScreenHeight = 640;

            pauseButtonPositionShown = new Vector3(70, -68, 0);
            pauseButtonPositionHidden = new Vector3(70, 68, 0);
            modeSelectScreenXHidden = 1100;

            // Amazon instantiates its prefab and hooks the GameCircle ready, sync-failure and
            // new-data events to the log handlers below. It then starts GameCircle and ChartBoost.
            if (platformType == PlatformType.Amazon)
            {
                GameObject go = null;
                // A missing prefab or component leaves platformBehavior null.
                if (Globals.sp.sceneLogo.amazonPrefab != null)
                    go = UnityEngine.Object.Instantiate(Globals.sp.sceneLogo.amazonPrefab) as GameObject;

                if (go != null)
                    platformBehavior = go.GetComponent<PlatformAmazonBehavior>();

                GameCircleManager.serviceReadyEvent += AmazonGameCircleServiceReadyHandler;
                GameCircleManager.onSynchronizeFailureEvent += AmazonGameCircleSyncFailHandler;
                GameCircleManager.onNewGameDataEvent += AmazonGameCircleNewGameDataHandler;

                Debug.Log("Initializing GameCircle");
                GameCircle.init(false, true, true, false);

                ChartBoostAndroid.init(
                "AMAZON_CHARTBOOST_APP_ID",
                "AMAZON_CHARTBOOST_APP_SIGNATURE");

                // ChartBoost is started, and its more-apps content cached, right after init.
                ChartBoostAndroid.onStart();
                ChartBoostAndroid.cacheMoreApps();
            }
            else if (platformType == PlatformType.GooglePlay)
            {
                GameObject go = null;
                if (Globals.sp.sceneLogo.googlePlayPrefab != null)
                    go = UnityEngine.Object.Instantiate(Globals.sp.sceneLogo.googlePlayPrefab) as GameObject;

                if (go != null)
                    platformBehavior = go.GetComponent<PlatformGooglePlayBehavior>();

                ChartBoostAndroid.init(
                "GOOGLEPLAY_CHARTBOOST_APP_ID",
                "GOOGLEPLAY_CHARTBOOST_APP_SIGNATURE");

                ChartBoostAndroid.onStart();
                ChartBoostAndroid.cacheMoreApps();
            }
            else if (platformType == PlatformType.Samsung)
            {
                // Samsung, Nook and Ouya only instantiate their prefab; no ad or game-service SDK
                // is started.
                GameObject go = null;
                if (Globals.sp.sceneLogo.samsungPrefab != null)
                    go = UnityEngine.Object.Instantiate(Globals.sp.sceneLogo.samsungPrefab) as GameObject;

                if (go != null)
                    platformBehavior = go.GetComponent<PlatformSamsungBehavior>();
            }
            else if (platformType == PlatformType.Nook)
            {
                GameObject go = null;
                if (Globals.sp.sceneLogo.nookPrefab != null)
                    go = UnityEngine.Object.Instantiate(Globals.sp.sceneLogo.nookPrefab) as GameObject;

                if (go != null)
                    platformBehavior = go.GetComponent<PlatformNookBehavior>();
            }
            else if (platformType == PlatformType.Ouya)
            {
                GameObject go = null;
                if (Globals.sp.sceneLogo.ouyaPrefab != null)
                    go = UnityEngine.Object.Instantiate(Globals.sp.sceneLogo.ouyaPrefab) as GameObject;

                if (go != null)
                    platformBehavior = go.GetComponent<PlatformOuyaBehavior>();
            }
        }

        void InitPC()
        {
            OriginalScreenWidth = 960;
            OriginalScreenHeight = 640;

            pauseButtonPositionShown = new Vector3(70, -68, 0);
            pauseButtonPositionHidden = new Vector3(70, 68, 0);
            modeSelectScreenXHidden = 1100;

			// Only the Mac App Store build gets a store component; plain PC leaves
			// platformBehavior null.
			if (platformType == PlatformType.MacAppStore) 
			{
				GameObject go = null;
				if (Globals.sp.sceneLogo.macAppStorePrefab != null)
					go = UnityEngine.Object.Instantiate(Globals.sp.sceneLogo.macAppStorePrefab) as GameObject;
				
				if (go != null)
					platformBehavior = go.GetComponent<PlatformMacAppStoreBehavior>();

				InitGameCenterOSX();
			} 

        }

        void InitGameCenterIOS()
        {
        }

        void InitGameCenterOSX()
        {
        }



        /// <summary>
        /// Start and unpause open the analytics session, while end and pause close it. The
        /// flurrySessionOn guard makes repeated calls do nothing.
        /// </summary>
        public void OnApplicationStart()
        {
            StartFlurryLogging();
        }

        public void OnApplicationEnd()
        {
            EndFlurryLogging();
        }

        public void OnApplicationUnpaused()
        {
            StartFlurryLogging();
        }

        public void OnApplicationPaused()
        {
            EndFlurryLogging();
        }


        void StartFlurryLogging()
        {
            if (flurrySessionOn == true)
                return;

            // The flag flips on every platform, but only Google Play talks to Flurry.
            flurrySessionOn = true;
            if (platformType == PlatformType.GooglePlay)
            {
                FlurryAndroid.onStartSession("FLURRY_API_KEY", false, false);
            }
        }
        void EndFlurryLogging()
        {
            if (flurrySessionOn == false)
                return;

            flurrySessionOn = false;
            if (platformType == PlatformType.GooglePlay)
            {
                FlurryAndroid.onEndSession();
            }
        }


        /// <summary>
        /// Requires platformBehavior to be set by the init path (Android stores or the Mac App
        /// Store).
        /// </summary>
        public void StartIAPurchase()
        {
            platformBehavior.StartIAPurchase();
        }
        public void EnablePaymentEvents()
        {
            // This forward is called by the constructor on every platform, so it only runs when a
            // store component exists.
            if (platformBehavior != null) // mac
                platformBehavior.EnableIAPEvents();
        }
        public void DisablePaymentEvents()
        {
            platformBehavior.DisableIAPEvents();
        }
        public void RestorePurchases()
        {
            platformBehavior.RestorePurchases();
        }
        public void ShowOSMessageBox(string title, string message)
        {
            platformBehavior.ShowOSMessageBox(title, message);
        }
        public void ReportAchievement(string id, int percentComplete)
        {
            if (platformType == PlatformType.Amazon)
            {
                // GameCircle ids have dots replaced by underscores, so x.y.z becomes x_y_z.
                GameCircle.updateAchievementProgress(id.Replace(".", "_"), percentComplete);
            }

            // The analytics payload is built on every call, but only Google Play sends it.
            Dictionary<string, string> flurryReports = new Dictionary<string, string>();
            flurryReports.Add("Achievement", id);

            if (platformType == PlatformType.GooglePlay)
            {
                FlurryAndroid.logEvent("Got Achievement", flurryReports);
            }
        }

        /// <summary>
        /// The GameCircle event handlers only write to the log.
        /// </summary>
        public void AmazonGameCircleServiceReadyHandler()
        {
            Debug.Log("AmazonGameCircleServiceReadyHandler");
        }
        public void AmazonGameCircleSyncFailHandler(string text)
        {
            Debug.Log("AmazonGameCircleSyncFailHandler: " + text);
        }
        public void AmazonGameCircleNewGameDataHandler()
        {
            Debug.Log("AmazonGameCircleNewGameDataHandler");
        }
        public NorvitiaPlatformMonobehavior GetPlatformBehavior()
        {
            return platformBehavior;
        }
    }
}
