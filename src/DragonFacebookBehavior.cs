/*
 * Drives the Facebook social bar: it logs in through the Android Facebook plugin, fetches the
 * player and the friends who use the app with two FQL queries, merges them into one friends array,
 * asks the game server through DragonConnection for each entry's stored scores, and ranks the rows
 * in an NGUI grid by the current mode's kill count. The two FQL callbacks can finish in either
 * order, so each sets its own loaded flag, and whichever ends second does the merge or the single
 * login retry. Until server registration sets options.currentPlayerDID above -1, a new score is
 * only kept as a pending upload, and the friend rows are built after registration instead of after
 * the merge. It also posts kill counts to the feed, handles invite codes and their pending
 * rewards, and caches the friends list in the save under SocialList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Norvitia;
using JsonFx.Json;
using System.Security.Cryptography;
using Prime31;

public class DragonFacebookBehavior : MonoBehaviour
{
    /// <summary>
    /// Sources passed to EventFacebookError; only Login changes the UI there, and the other types
    /// are only logged.
    /// </summary>
    public enum FacebookErrorType
    {
        Login,
        GetCurrentPlayer,
        GetFriends,
        StartFacebookUpdate,
        ReauthorizeWritePermissions,        
    }
    /// <summary>
    /// Facebook permission name that is both requested when reauthorizing for posting and searched
    /// for in the session permissions.
    /// </summary>
    public const string PUBLISH_ACTIONS = "publish_actions";
    /// <summary>
    /// Exact length an invite code must have before ButtonValidateCode sends it to the server.
    /// </summary>
    public const int InviteIDLength = 6;

    #region "Variables"
    /// <summary>
    /// Local positions the social bar is tweened to when shown and hidden; the hidden one lies 140
    /// units lower, and the plus button reuses their x and y while keeping its own z.
    /// </summary>
    Vector3 showPositionFacebookBar = new Vector3(0f, 0f, 0f);
    Vector3 hidePositionFacebookBar = new Vector3(0f, -140f, 0f);

    /// <summary>
    /// Player's own entry; after MergePlayerAndFriendsList the same object also sits in friends, so
    /// a score set through either reference is seen through both.
    /// </summary>
    FacebookFriend currentPlayer = null;
    /// <summary>
    /// Friends who use the app plus the player. It is restored from the save in Start, rebuilt by
    /// the friends FQL callback, and indexed by position in the server's score replies.
    /// </summary>
    FacebookFriend[] friends = null;
    /// <summary>
    /// Holds DateTime.MinValue until FriendsListUpdated sets it, so the first check finds a friends
    /// refresh due.
    /// </summary>
    DateTime timeOfLastFriendsListUpdate;
    /// <summary>
    /// Set at the start of each FQL callback whether or not the query succeeded; the callback that
    /// finds the other flag already set finishes the join.
    /// </summary>
    bool currentPlayerLoaded = false;
    bool friendsLoaded = false;
    /// <summary>
    /// Stops the merge from running twice in one refresh; EventFacebookLoginComplete clears it
    /// together with the two loaded flags.
    /// </summary>
    bool hasMergedLists = false;
    /// <summary>
    /// Set by a Login error so that the next ShowFacebookBar probes the server before trying
    /// Facebook; cleared once a login path goes ahead.
    /// </summary>
    bool checkInternetConnection = false;
    bool retriedInternet = false;
    /// <summary>
    /// EventFacebookLoginComplete starts the FQL fetches only when this is true; Login and
    /// UpdateFacebook set it.
    /// </summary>
    bool facebookLoggedinActionShowSocialBar = false;
    /// <summary>
    /// Allows one logout-and-login retry for each opening of the bar; ShowFacebookBar resets it.
    /// </summary>
    bool retriedLogin = false;
    #endregion
    public GameObject prefabFacebookFriend;
    public UIGrid gridScrollFriends;
    public Transform panelSocialBar2;
    [NonSerialized]
    public Transform panelSocialBarPlusButton;
    /// <summary>
    /// Spinning star and its tweens; a non-null tweenLoadingStar also makes ButtonConnectToFacebook
    /// ignore presses until StopLoadingStar clears it.
    /// </summary>
    Transform transLoadingStar;
    Tween tweenLoadingStar;
    Tween tweenLoadingStarColor;
    [NonSerialized]
    public Transform panelInvite;
    UILabel labelInviteText;
    UILabel labelYourCode;
    UILabel labelInviteUserInput;
    UIInput inputInvite;
    public Transform panelSocialConnectToFacebook;
    public Transform panelSocialConnectToFacebookInner;
    public Transform panelSocialBar;
    public UILabel labelSocialBarError;

    /// <summary>
    /// Registers this component in the shared globals and caches the loading star and the plus
    /// button, which ShowFacebookBar and the login callbacks use.
    /// </summary>
    void Awake()
    {
        Norvitia.Globals.sp.facebookBehavior = this;
        transLoadingStar = panelSocialBar2.FindChild("SpriteLoadingStar");
        panelSocialBarPlusButton = panelSocialBar.FindChild("AnchorBottomRight").FindChild("PanelPlusButton");
    }

    #region "START"
    /// <summary>
    /// Restores the cached friends list first, so ShowFacebookBar can hide the old rows and a
    /// refresh can carry their scores over. The invite panel is found under the play screen and
    /// shrunk to 0.001 scale, which hides it until ShowInviteBar grows it to 1.
    /// </summary>
    void Start()
    {
        LoadSocialData();

        panelInvite = Norvitia.Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.FindChild("PanelInviteMessageBox");
        panelInvite.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

        labelInviteText = panelInvite.FindChild("LabelInviteText").GetComponent<UILabel>();
        labelYourCode = panelInvite.FindChild("LabelHeading").GetComponent<UILabel>();

        inputInvite = panelInvite.FindChild("InputInvite").GetComponent<UIInput>();
        labelInviteUserInput = inputInvite.transform.FindChild("Label").GetComponent<UILabel>();
        labelInviteUserInput.text = string.Empty;
    }
    #endregion

    #region "Facebook Share Kills"
    /// <summary>
    /// When publish_actions is already granted the feed dialog is built at once; otherwise
    /// reauthorization for that permission is requested with a friends audience, and no dialog is
    /// opened from here in that case.
    /// </summary>
    public void FacebookPostShareKills(string message)
    {
        if (HasFacebookWritePermissions())
        {
            EventFacebookReauthorizeWritePermissionsSuccessful();
        }
        else
        {      
            FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { PUBLISH_ACTIONS }, FacebookSessionDefaultAudience.Friends);
        }
    }
    #endregion

    #region "Show Facebook Bar"
    /// <summary>
    /// Opens the bar and starts a refresh: the plus button stays hidden until internet is
    /// confirmed, the panel slides in over 0.5 s, and the star fades in over 3 s after a 0.5 s
    /// delay while it spins without end. Returns at once when allowFB is 0 or Facebook is off in
    /// the options.
    /// </summary>
    void ShowFacebookBar()
    {
        if (OnlineOptions.allowFB == 0 || !Norvitia.Globals.sp.options.enableFacebook) return;

        // A fresh opening earns a new single retry in JointPlayerFriendsErrorChecking.
        retriedLogin = false;
        NGUITools.SetActive(panelSocialBar.gameObject, true);
        // Made transparent here so EventInternetAvailable can fade it in.
        this.panelSocialBarPlusButton.FindChild("Button").FindChild("Background").GetComponent<UISlicedSprite>().color = new Color(1f, 1f, 1f, 0f);
        NGUITools.SetActive(panelSocialBarPlusButton.gameObject, false);
        labelSocialBarError.text = string.Empty;

        Go.to(panelSocialBar2, 0.5f, new TweenConfig().localPosition(this.showPositionFacebookBar, false).setEaseType(EaseType.SineOut));
        Go.to(panelSocialBarPlusButton, 0.5f, new TweenConfig().localPosition(new Vector3(this.showPositionFacebookBar.x, this.showPositionFacebookBar.y, panelSocialBarPlusButton.localPosition.z), false).setEaseType(EaseType.SineOut));
        
        tweenLoadingStarColor = Go.to(transLoadingStar.GetComponent<UISprite>(), 3f, new TweenConfig().colorProp("color", new Color(1f, 1f, 1f, 1f), false).setDelay(0.5f));
        transLoadingStar.localRotation = new Quaternion(0f, 0f, 0f, 1f);
        // The old spin tween is destroyed before a new one replaces it, so repeated openings do
        // not stack rotations; -1 iterations loops until StopLoadingStar ends it.
        if (tweenLoadingStar != null) tweenLoadingStar.destroy();
        tweenLoadingStar = Go.to(transLoadingStar, 0.9f, new TweenConfig().localRotation(new Vector3(0f, 0f, 360f),false).setIterations(-1, LoopType.RestartFromBeginning));        


        // After a failed login the server is probed first; otherwise the login goes ahead
        // directly.
        if (checkInternetConnection)
        {
            DragonConnection.CheckServerConnection(new System.Action(EventInternetAvailable), new System.Action<bool>(EventInternetUnavailable));
        }
        else
        {
            EventInternetAvailable();
        }

        // Existing rows are shrunk to 0.001 so stale rankings stay hidden until SortFriendsList
        // sets them back to full scale.
        if (friends != null)
        {
            foreach (FacebookFriend f in friends)
            {
                if (f != null && f.listObject != null)
                {
                    f.listObject.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
                }
            }
        }
    }

    /// <summary>
    /// Shows the plus button, fades its background to opaque over 0.3 s, and goes on to the
    /// Facebook login or fetch.
    /// </summary>
    void EventInternetAvailable()
    {
        NGUITools.SetActive(panelSocialBarPlusButton.gameObject, true);
        Go.to(panelSocialBarPlusButton.FindChild("Button").FindChild("Background").GetComponent<UISlicedSprite>(), 0.3f, new TweenConfig().colorProp("color", new Color(1f, 1f, 1f, 1f), false));

        UpdateFacebook();
    }

    /// <summary>
    /// Reported as a Login error, so the bar shows the standard message, the star stops, and the
    /// next opening probes the server again.
    /// </summary>
    void EventInternetUnavailable(bool failedOnImmediateCheck)
    {
        EventFacebookError(FacebookErrorType.Login, "Manual error ShowFacebookBar No internet: " + failedOnImmediateCheck);
    }
    #endregion

    #region "Hide Facebbok Bar"
    /// <summary>
    /// Slides the bar and the plus button down to the hidden position; panelSocialBar is
    /// deactivated only when the bar's tween completes.
    /// </summary>
    void HideFacebookBar()
    {
        Go.to(panelSocialBar2, 0.5f, new TweenConfig().localPosition(this.hidePositionFacebookBar, false).setEaseType(EaseType.SineIn).onComplete(new System.Action<AbstractTween>(EventPanelHideCompleteSocialBar)));
        Go.to(panelSocialBarPlusButton, 0.5f, new TweenConfig().localPosition(new Vector3(this.hidePositionFacebookBar.x, this.hidePositionFacebookBar.y, panelSocialBarPlusButton.localPosition.z), false).setEaseType(EaseType.SineIn));         
    }
      
    #endregion

    #region "Social Bar Connect To Facebook"
    /// <summary>
    /// Slides the connect prompt down 100 units over 0.4 s and deactivates its outer panel when the
    /// slide ends.
    /// </summary>
    void HideSocialBarConnectToFacebook()
    {        
        Go.to(panelSocialConnectToFacebookInner, 0.4f, new TweenConfig().localPosition(new Vector3(0f, -100f, panelSocialConnectToFacebookInner.localPosition.z), false).setEaseType(EaseType.SineOut).onComplete(new System.Action<AbstractTween>(OnCompleteHidePanelConnectToFacebook)));
    }

    /// <summary>
    /// Tween callback; deactivating only after the slide keeps the prompt visible while it moves.
    /// </summary>
    public void OnCompleteHidePanelConnectToFacebook(AbstractTween at)
    {
        NGUITools.SetActive(panelSocialConnectToFacebook.gameObject, false);
    }    

    public void EventPanelHideCompleteSocialBar(AbstractTween at)
    {
        NGUITools.SetActive(panelSocialBar.gameObject, false);
    }
    #endregion

    #region "ButtonConnectToFacebook"

    /// <summary>
    /// A non-null spin tween means a refresh is still running, so the press is ignored; otherwise
    /// the connect prompt is dismissed and the bar opens.
    /// </summary>
    public void ButtonConnectToFacebook()
    {
        if (tweenLoadingStar != null) return;

        HideSocialBarConnectToFacebook();
        ShowFacebookBar();        
    }
    #endregion

    #region "Update Highscore"
    /// <summary>
    /// Stores the new best on currentPlayer, and uploads it when the player is registered and
    /// Facebook is allowed; otherwise it is only kept as the pending upload for
    /// CheckUnfinishedScoreUpload. Nothing happens at all while no player entry exists.
    /// </summary>
    public void UpdateHighscore(int newHighscore, DragonCommon.ScoreType scoreType)
    {
        bool setUnfinished = false;
        if (currentPlayer == null) return; //Bad!

        switch (scoreType)
        {
            case DragonCommon.ScoreType.ArcadeKills:
                currentPlayer.arcadeKills = newHighscore;
                setUnfinished = true;
                break;
            case DragonCommon.ScoreType.ArcadeScore:
                currentPlayer.arcadeScore = newHighscore;
                break;
            case DragonCommon.ScoreType.WaveKills:
                currentPlayer.waveKills = newHighscore;
                setUnfinished = true;
                break;
            case DragonCommon.ScoreType.WaveScore:
                currentPlayer.waveScore = newHighscore;
                break;
            case DragonCommon.ScoreType.CrossingKills:
                currentPlayer.crossingKills = newHighscore;
                setUnfinished = true;
                break;
            case DragonCommon.ScoreType.CrossingScore:
                currentPlayer.crossingScore = newHighscore;
                break;
            case DragonCommon.ScoreType.SlaughterKills:
                currentPlayer.slaughterKills = newHighscore;
                setUnfinished = true;
                break;
            case DragonCommon.ScoreType.SlaughterScore:
                currentPlayer.slaughterScore = newHighscore;
                break;
        }


        // IsFacebookEnabledOnDevice only means that a server DID exists; without one there is no
        // player to upload for.
        if (!IsFacebookEnabledOnDevice() || OnlineOptions.allowFB == 0 || !Norvitia.Globals.sp.options.enableFacebook)
        {
            Norvitia.Globals.sp.options.unfinishedScoreUpload_Score = newHighscore;
            Norvitia.Globals.sp.options.unfinishedScoreUpload_Type = scoreType;
        }
        else
        {
            UploadNewHighscore(newHighscore, scoreType, setUnfinished);
        }
    }

    /// <summary>
    /// Pending fields are written before sending, so a failed or timed-out upload is retried later.
    /// Only one pending score is kept, so a newer call replaces an older one of any type;
    /// EventDragonResponseScoreUploaded clears it on success.
    /// </summary>
    void UploadNewHighscore(int newHighscore, DragonCommon.ScoreType scoreType, bool setUnfinished = true)
    {
        Norvitia.Globals.sp.options.unfinishedScoreUpload_Score = newHighscore;
        Norvitia.Globals.sp.options.unfinishedScoreUpload_Type = scoreType;

        if (OnlineOptions.allowFB == 0 || !Norvitia.Globals.sp.options.enableFacebook) return;

        DragonConnection connection = new DragonConnection(new System.Action<string, bool>(EventDragonResponseScoreUploaded));
        connection.RequestUploadScore(newHighscore, scoreType, Norvitia.Globals.sp.options.currentPlayerDID);
    }
    #endregion

    #region "Check Pend Invs"
    /// <summary>
    /// Asks the server how many invites are pending; this needs a registered DID and runs each time
    /// ShowInviteBar opens the panel.
    /// </summary>
    public void CheckPendInvs()
    {
        if (OnlineOptions.allowFB == 0 || !Norvitia.Globals.sp.options.enableFacebook) return;
        if (!IsFacebookEnabledOnDevice()) return;

        DragonConnection connection = new DragonConnection(new System.Action<string, bool>(EventDragonResponsePendInvs));
        connection.RequestCheckInvite();
    }
    #endregion

    #region "Update Facebook"
    /// <summary>
    /// With a valid session the fetch starts at once; otherwise Login runs, which sets the same
    /// flag, so a later EventFacebookLoginComplete call carries on with the fetch.
    /// </summary>
    void UpdateFacebook()
    {
        if (OnlineOptions.allowFB == 0 || !Norvitia.Globals.sp.options.enableFacebook) return;

        if (!IsSessionValid())
        {
            Login(true);
        }
        else
        {
            facebookLoggedinActionShowSocialBar = true;
            EventFacebookLoginComplete();
        }
    }
    #endregion

    #region "EventFacebookLoginComplete"
    /// <summary>
    /// Starts the player query and the query for friends with is_app_user = 1. Both run at the same
    /// time, and their callbacks meet through the loaded flags.
    /// </summary>
    public void EventFacebookLoginComplete()
    {
        // Cleared before the flag check, so any completed login keeps the next opening from
        // probing the server first.
        checkInternetConnection = false;

        if (!facebookLoggedinActionShowSocialBar) return;

        // Reset so that a refresh after an earlier one waits for both new results before merging.
        currentPlayerLoaded = false;
        friendsLoaded = false;
        hasMergedLists = false;
        labelSocialBarError.text = string.Empty;
        labelSocialBarError.MarkAsChanged();

        // One column list for both queries, so ParseFacebookUserInfo reads both replies the same
        // way.
        string baseQuery = "SELECT uid, first_name, middle_name, pic_square FROM user ";
        // IsItTimeToGetPlayersPersonalFacebookDetails returns true, so the player row is fetched
        // on every refresh.
        if (IsItTimeToGetPlayersPersonalFacebookDetails())
        {
            FacebookFQLRequest(baseQuery + "WHERE uid = me()", EventFacebookCurrentPlayerFetched);
        }
        else
        {
            currentPlayerLoaded = true;
        }

        // Within two minutes of the last recorded update the cached friends array is reused and
        // marked as loaded, so the player callback alone triggers the merge.
        if (IsItTimeToUpdateFriendsList())
        {            
            FacebookFQLRequest(baseQuery + "WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me()) AND is_app_user = 1", EventFacebookFriendListFetched);
        }
        else
        {
            friendsLoaded = true;
        }

    }

    /// <summary>
    /// Handles the player query: on success the parsed entry replaces currentPlayer but keeps its
    /// row object, takes the locally stored bests, and is registered on the server when no DID
    /// exists yet. If the friends query has already ended, the merge (or, on failure, the retry)
    /// runs here.
    /// </summary>
    public void EventFacebookCurrentPlayerFetched(string error, object result)
    {
        // Set before any check, so the friends callback knows this query has ended even when it
        // failed.
        currentPlayerLoaded = true;

        if (result == null)
        {
            EventFacebookError(FacebookErrorType.GetCurrentPlayer, error);
            
            if (friendsLoaded)
            {
                JointPlayerFriendsErrorChecking(error);
            }
            return;
        }

        // An empty reply gives an empty array and more than one row gives null; both fall to the
        // error branch below.
        FacebookFriend[] parsedPlayer = this.ParseFacebookUserInfo(result, true);

        if (parsedPlayer != null && parsedPlayer.Length > 0 && parsedPlayer[0] != null)
        {
            #region "Update current player listObject"
            // Carrying the old row over keeps CreateFriendListGameObject from adding a second row
            // for the same player.
            GameObject tempOldListObject = null;

            if (currentPlayer != null)
            {
                if (currentPlayer.listObject != null) tempOldListObject = currentPlayer.listObject;
            }

            currentPlayer = null;
            currentPlayer = parsedPlayer[0];
            parsedPlayer[0] = null;
            parsedPlayer = null;

            if (tempOldListObject != null)
                currentPlayer.listObject = tempOldListObject;
            #endregion            

            LoadStoredScoresForCurrentPlayer();

            // -1 means not yet registered; EventDragonReponseNewPlayer then builds the rows and
            // fetches scores, since MergePlayerAndFriendsList skips those steps while the DID is
            // -1.
            if (Norvitia.Globals.sp.options.currentPlayerDID == -1)
            {
                DragonConnection connection = new DragonConnection(new System.Action<string, bool>(EventDragonReponseNewPlayer));
                connection.RequestRegisterPlayer(currentPlayer.uid);
            }                       

            // When friends ended first the merge runs here; otherwise the friends callback does
            // it.
            if (!hasMergedLists && friendsLoaded) MergePlayerAndFriendsList();
        }
        else
        {
            EventFacebookError(FacebookErrorType.GetCurrentPlayer, error);
            if (friendsLoaded)
            {
                JointPlayerFriendsErrorChecking(error);
            }
        }
    }

    void EventFacebookCurrentPlayerFetched_PC_TEST(string error, object result)
    {
    }

    /// <summary>
    /// Handles the friends query. A first load takes the parsed array directly; a refresh builds a
    /// new array and copies scores and row objects from old entries with the same uid, so rows are
    /// reused and known scores stay until the server reply raises them. The parsed array ends with
    /// one spare null slot for the player.
    /// </summary>
    void EventFacebookFriendListFetched(string error, object result)
    {
        friendsLoaded = true;

        // A null reply counts as a failure; if the player query has already ended, the retry runs
        // now.
        if (result == null)
        {
            EventFacebookError(FacebookErrorType.GetFriends, error);

            if (currentPlayerLoaded)
            {
                JointPlayerFriendsErrorChecking(error);
            }

            return;
        }

        //WORKAROUND: WE MUST ONLY SET THE FRIENDS LIST ONCE WE ACQUIRE IT, OTHERWISE WE'LL GET OUT OF RANGE ERROR       
        if (friends == null || friends.Length == 0)
        {
            if ((friends = this.ParseFacebookUserInfo(result, false)) == null)
            {
                EventFacebookError(FacebookErrorType.GetFriends, error);

                if (currentPlayerLoaded)
                {
                    JointPlayerFriendsErrorChecking(error);
                }

                return;
            }
        }
        else
        {
            FacebookFriend[] tempFriends = this.ParseFacebookUserInfo(result, false);
            if (tempFriends == null)
            {
                EventFacebookError(FacebookErrorType.GetFriends, error);

                if (currentPlayerLoaded)
                {
                    JointPlayerFriendsErrorChecking(error);
                }

                return;
            }

            // Example: old friends A (uid 1, 50 kills) and B, new reply A and C: the new A gets 50
            // kills and the old row, C starts at zero with no row, and B is not in the new array.
            FacebookFriend[] tempFacebookFriends = friends;

            friends = tempFriends;

            // Matches every old entry against every new one by uid and copies all eight score
            // fields and listObject for each match.
            for (int hh = 0; hh < tempFacebookFriends.Length; hh++)
            {
                for (int ii = 0; ii < friends.Length; ii++)
                {
                    if (tempFacebookFriends[hh] != null && friends[ii] != null && tempFacebookFriends[hh].uid == friends[ii].uid)
                    {
                        friends[ii].arcadeKills = tempFacebookFriends[hh].arcadeKills;
                        friends[ii].arcadeScore = tempFacebookFriends[hh].arcadeScore;

                        friends[ii].waveKills = tempFacebookFriends[hh].waveKills;
                        friends[ii].waveScore = tempFacebookFriends[hh].waveScore;

                        friends[ii].crossingKills = tempFacebookFriends[hh].crossingKills;
                        friends[ii].crossingScore = tempFacebookFriends[hh].crossingScore;

                        friends[ii].slaughterKills = tempFacebookFriends[hh].slaughterKills;
                        friends[ii].slaughterScore = tempFacebookFriends[hh].slaughterScore;

                        friends[ii].listObject = tempFacebookFriends[hh].listObject;
                    }
                }
            }

            tempFacebookFriends = null;

            
            tempFriends = null;
        }

        //We moved this from in the if-statement to outside it because we can't guarantee that we're getting the correct friends list here
        //The getCurrentPlayer method might finish exectution sometime between the if check and here => crash (if no score friend datadown was properly copied)
        // A failed player fetch that ended first leaves no player to merge; its retry runs here.
        if (!hasMergedLists && currentPlayerLoaded && currentPlayer == null)
            JointPlayerFriendsErrorChecking(error);
        else if (!hasMergedLists && currentPlayerLoaded)
            MergePlayerAndFriendsList();
    }
    #endregion

    #region "JointPlayerFriendsErrorChecking"
    /// <summary>
    /// First failure in an opening: log out and run UpdateFacebook again, which goes through Login
    /// when the session is not valid. Second failure: write a crash log entry, show the standard
    /// error and stop the star.
    /// </summary>
    public void JointPlayerFriendsErrorChecking(string error)
    {
        if (!retriedLogin)
        {
            Debug.Log("Failed retrieving player/friends. Re-trying login once.");
            retriedLogin = true;
            Logout();
            UpdateFacebook();
        }
        else
        {
            //We already retried once. 
            NorvitiaExceptionHandler.Instance.CrashLog(error, "Manual Error Handling at: JointPlayerFriendsErrorChecking");            
            labelSocialBarError.text = GetStandardFacebookConnectionErrorMessage();
            labelSocialBarError.MarkAsChanged();
            StopLoadingStar();
        }
    }
    #endregion

    #region "EventFacebookError"
    /// <summary>
    /// Logs the error with a prefix for its type. Only Login errors touch the UI; player and
    /// friends failures get their UI handling from JointPlayerFriendsErrorChecking instead.
    /// </summary>
    public void EventFacebookError(FacebookErrorType errorType, string message)
    {
        string error = string.Empty;

        switch (errorType)
        {
            case FacebookErrorType.Login:
                error = "Login error. ";
                break;
            case FacebookErrorType.GetFriends:
                error = "GetFriends error. ";
                break;
            case FacebookErrorType.GetCurrentPlayer:
                error = "GetCurrentPlayer error. ";
                break;
            case FacebookErrorType.StartFacebookUpdate:
                error = "StartFacebookUpdate error. ";
                break;
            case FacebookErrorType.ReauthorizeWritePermissions:
                error = "ReauthorizeWritePermissions error.";
                break;
        }

        UnityEngine.Debug.Log("EventFacebookError: " + error + message);

        if (errorType == FacebookErrorType.Login)
        {
            #region "Recheck after some time"
            StopLoadingStar();
            labelSocialBarError.text = GetStandardFacebookConnectionErrorMessage();
            labelSocialBarError.MarkAsChanged();
            // The next ShowFacebookBar will call CheckServerConnection before trying Facebook
            // again.
            checkInternetConnection = true;
            #endregion
        }
    }
    #endregion

    #region "EventFacebookReauthorizeWritePermissionsSuccessful"
    /// <summary>
    /// Builds and shows the feed dialog for the last kill count; the mode name comes from localized
    /// texts, with the game title for any other mode.
    /// </summary>
    public void EventFacebookReauthorizeWritePermissionsSuccessful()
    {
        string kMode = string.Empty;

        switch (Norvitia.Globals.sp.playScreenBehavior.gameMode)
        {
            case Globals.GameMode.Normal:
                kMode = Norvitia.Globals.sp.GameTextCore.GetText("arcade mode fb");//"Arcade Mode";
                break;
            case Globals.GameMode.Crossing:
                kMode = Norvitia.Globals.sp.GameTextCore.GetText("crossing mode fb");//"Crossing Mode";
                break;
            case Globals.GameMode.Wave:
                kMode = Norvitia.Globals.sp.GameTextCore.GetText("wave mode fb");//"Wave Mode";
                break;
            case Globals.GameMode.Slaughter:
                kMode = Norvitia.Globals.sp.GameTextCore.GetText("slaughter mode fb");//"Slaughter Mode";
                break;
            default:
                kMode = "Zombies & Trains!";
                break;
        }

        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Link and picture point to fixed web addresses; name and description are fixed strings.
        dict.Add("link", "http://www.game-site.example/");
        dict.Add("picture", "http://www.game-site.example/images/icon2.png");
        // The caption replaces # in the localized template with the kills label text, upper-cased,
        // with its white colour tag removed and trimmed, and $ with the mode name; for example a
        // label of [FFFFFF]1,234 becomes 1,234.
        dict.Add("caption", Norvitia.Globals.sp.GameTextCore.GetText("FB Share Desc").Replace("#", Norvitia.Globals.sp.playScreenBehavior.spriteTextKills.text.ToUpper().Replace("[FFFFFF]", string.Empty).Trim()).Replace("$", kMode));
        dict.Add("name", "Zombies & Trains!");        
        dict.Add("description", "www.game-site.example");

        FacebookAndroid.showDialog("feed", dict);
    }
    #endregion

    #region EventFacebookPostSuccessfull
    /// <summary>
    /// Counts the callback as a successful post only when text is non-null and longer than 21
    /// characters, then runs the play screen's SentTwitter step and hides the share box.
    /// </summary>
    public void EventFacebookPostSuccessfull(string text, object ob)
    {
        if (text != null && text.Length > 21)
        {
            Norvitia.Globals.sp.playScreenBehavior.SentTwitter();
            Norvitia.Globals.sp.playScreenBehavior.HideShareMessagebox();
        }
    }
    #endregion

    #region "Friend Scores Updated"
    /// <summary>
    /// Re-ranks the rows by kills for the play screen's mode, or for Normal when the play screen is
    /// not set.
    /// </summary>
    private void EventFriendScoresUpdated()
    {
        Globals.GameMode gamemode = Globals.GameMode.Normal;

        if (Norvitia.Globals.sp.playScreenBehavior != null)
        {
            gamemode = Norvitia.Globals.sp.playScreenBehavior.gameMode;
        }

        SortFriendsList(this.GetScoreTypeFromGamemode(gamemode, true));
    }
    #endregion

    #region "EventDragonReponseNewPlayer"
    /// <summary>
    /// Handles the registration reply: the first usable entry fills in the DID, userrr, invite
    /// code, invited flag and pending invites, then rows are built and scores fetched and uploaded.
    /// Pending invite rewards are announced, and the connect reward is credited when unreg is 1.
    /// </summary>
    public void EventDragonReponseNewPlayer(string response, bool isError)
    {
        if (isError)
        {
            UnityEngine.Debug.Log("EventDragonReponseNewPlayer error: " + response);            
            return;
        }

        // Replies shorter than two characters hold no data.
        if (response == null || response.Length < 2)
        {
            UnityEngine.Debug.Log("EventDragonReponseNewPlayer: No data received");            
            return;
        }

        if (isError && response == "TIMEOUT")
        {
            UnityEngine.Debug.Log("EventDragonReponseNewPlayer timed out");
            return;
        }

        DragonCommon.DragonDBIDDataDown[] datadown = null;

        //Wrap deserialization in try-catch because sometimes we get erroneous replies, especially from php parsing
        try
        {
            datadown = JsonReader.Deserialize<DragonCommon.DragonDBIDDataDown[]>(response);            
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("EventDragonReponseNewPlayer - Error: " + e.Message + ". Response: "+ response);
            return;
        }
        #region "Code"
        // Stays 0 unless this reply set the DID with unreg equal to 1, so the reward is credited
        // once per registration and not once per reply.
        int rewardUponCompletion = 0;
        if (datadown != null)
        {
            // Only the first non-null entry with a did of -1 or more is used; the break follows it
            // whether or not the DID was set.
            foreach (DragonCommon.DragonDBIDDataDown d in datadown)
            {
                if (d == null) continue;
                if (d.did < -1) continue;

                // A DID that is already set, as with a duplicate reply, skips all assignments and
                // the follow-up requests.
                if (Norvitia.Globals.sp.options.currentPlayerDID < 0)
                {
                    rewardUponCompletion = d.unreg;
                    Norvitia.Globals.sp.options.currentPlayerDID = d.did;                    
                    Norvitia.Globals.sp.options.userrr = d.ur;
                    Norvitia.Globals.sp.options.inviteCode = d.invite;
                    Norvitia.Globals.sp.options.is_invited = d.is_invited;
                    Norvitia.Globals.sp.options.pendInvs = d.pend_inv;

                    // The reward read from the online settings is clamped to 0..100000 before it
                    // is credited below, e.g. 250000 becomes 100000.
                    if (d.unreg == 1)
                    {
                        if (OnlineOptions.rewardConnectFB < 0) OnlineOptions.rewardConnectFB = 0; //Dont allow the server to alter this value to < 0 in the settings
                        if (OnlineOptions.rewardConnectFB > 100000) OnlineOptions.rewardConnectFB = 100000;
                    }

                    // These are the steps MergePlayerAndFriendsList leaves out until a DID exists.
                    // The rows are created here synchronously, before the asynchronous scores
                    // reply can reach SortFriendsList, which needs every listObject.
                    UpdateFriendScores();
                    CreateFriendListGameObject(prefabFacebookFriend);
                    UploadAllScores();
                }

                break;
            }

            // Runs for every parsed reply, even a duplicate; the message shows the total times
            // inv_value, e.g. 3 pending at a value of 500 shows 1,500.
            int totalpend = Globals.sp.adminBehavior.UpdatePendInvs();

            if (totalpend > 0)
            {
                Norvitia.Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Norvitia.Globals.sp.GameTextCore.GetText("reward pending").Replace("#", (totalpend * OnlineOptions.inv_value).ToString("#,##0")));
            }

            if(rewardUponCompletion == 1)
                Norvitia.Globals.sp.options.pengs += OnlineOptions.rewardConnectFB;

            // Saved after the reward so the DID and the credited coins are stored together.
            Norvitia.Globals.sp.options.Save();
            
            if (rewardUponCompletion == 1)
            {
                // Format ###,###,###0 groups thousands, e.g. 1234567 shows as 1,234,567.
                Norvitia.Globals.sp.playScreenBehavior.spriteTextPengs.text = Norvitia.Globals.sp.options.pengs.ToString("###,###,###0").Trim();
                Norvitia.Globals.sp.playScreenBehavior.spriteTextPengs.MarkAsChanged();
            }
        }
        #endregion
    }
    #endregion    

    #region "UploadAllScores"
    /// <summary>
    /// Asks the server for every stored best of this player; the reply is merged into the local
    /// stats.
    /// </summary>
    private void UploadAllScores()
    {
        DragonConnection connection = new DragonConnection(new System.Action<string, bool>(EventDragonResponseUpdateAllScores));
        connection.RequestUpdateAllScores();
    }

    /// <summary>
    /// TIMEOUT is tested first, so it is logged as a timeout even when isError is set. Each server
    /// best replaces the local one only when it is higher, e.g. local arcade kills 40 and server 55
    /// gives 55, while 60 and 55 keeps 60. An exception or null reply falls through to the final
    /// log.
    /// </summary>
    public void EventDragonResponseUpdateAllScores(string response, bool isError)
    {
        if (response == "TIMEOUT")
        {
            UnityEngine.Debug.Log("EventDragonResponseUpdateAllScores timed out");
            return;
        }

        if (isError)
        {
            UnityEngine.Debug.Log("EventDragonResponseUpdateAllScores error: " + response);
            return;
        }

        DragonCommon.DragonAllScoresUpdateDown jsonData = null;

        try
        {
            jsonData = JsonReader.Deserialize<DragonCommon.DragonAllScoresUpdateDown>(response);

            if (jsonData != null)
            {
                if (Norvitia.Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound < jsonData.ak) Norvitia.Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound = jsonData.ak;
                if (Norvitia.Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame < jsonData.ars) Norvitia.Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame = jsonData.ars;

                if (Norvitia.Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound < jsonData.wk) Norvitia.Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound = jsonData.wk;
                if (Norvitia.Globals.sp.savegame.allGameStats.waveModeScoreInOneGame < jsonData.ws) Norvitia.Globals.sp.savegame.allGameStats.waveModeScoreInOneGame = jsonData.ws;

                if (Norvitia.Globals.sp.savegame.allGameStats.crossingModeZombiesKilledInOneRound < jsonData.ck) Norvitia.Globals.sp.savegame.allGameStats.crossingModeZombiesKilledInOneRound = jsonData.ck;
                if (Norvitia.Globals.sp.savegame.allGameStats.crossingModeScoreInOneGame < jsonData.cs) Norvitia.Globals.sp.savegame.allGameStats.crossingModeScoreInOneGame = jsonData.cs;

                if (Norvitia.Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound < jsonData.sk) Norvitia.Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound = jsonData.sk;
                if (Norvitia.Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame < jsonData.ss) Norvitia.Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame = jsonData.ss;

                Norvitia.Globals.sp.savegame.allGameStats.Save();

                #region "Update scoreboard"
                // Refreshes the play screen labels only when that screen is active. The
                // current-mode stats are read while Globals.sp.gameMode holds the play screen's
                // mode, and the old mode is put back afterwards; errors here are ignored, so the
                // stats already saved stand.
                try
                {
                    if (Norvitia.Globals.sp.playScreenBehavior.gameObject.activeSelf)
                    {
                        Globals.GameMode oldgm = Globals.sp.gameMode;
                        Globals.sp.gameMode = Norvitia.Globals.sp.playScreenBehavior.gameMode;
                        // Kills use ###,###0 and the score ###,###,###0, each behind a white
                        // colour tag.
                        Norvitia.Globals.sp.playScreenBehavior.spriteTextKills.text = "[FFFFFF]" + Norvitia.Globals.sp.savegame.allGameStats.zombieKillsInCurrentMode.ToString("###,###0").Trim();
                        Norvitia.Globals.sp.playScreenBehavior.spriteTextTotalScore.text = "[FFFFFF]" + Norvitia.Globals.sp.savegame.allGameStats.scoreInCurrentMode.ToString("###,###,###0").Trim();
                        Norvitia.Globals.sp.playScreenBehavior.spriteTextKills.MarkAsChanged();
                        Norvitia.Globals.sp.playScreenBehavior.spriteTextTotalScore.MarkAsChanged();
                        Norvitia.Globals.sp.gameMode = oldgm;
                    }
                }
                catch { }
                #endregion

                return;
            }
        }
        catch { }

        UnityEngine.Debug.Log("EventDragonResponseUpdateAllScores: invalid jsonData: " + response);
    }
    #endregion

    #region "Score Uploaded"
    /// <summary>
    /// A reply with errorCode 0 sets the pending score to 0, which stops CheckUnfinishedScoreUpload
    /// from sending it again; any other reply, error or timeout leaves it pending.
    /// </summary>
    public void EventDragonResponseScoreUploaded(string response, bool isError)
    {
        if (response == "TIMEOUT")
        {
            UnityEngine.Debug.Log("EventDragonResponseScoreUploaded timed out");
            return;
        }

        if (isError)
        {
            UnityEngine.Debug.Log("EventDragonResponseScoreUploaded error: " + response);
            return;
        }

        DragonCommon.DragonScoreUploadDown jsonData = null;

        try
        {
            jsonData = JsonReader.Deserialize<DragonCommon.DragonScoreUploadDown>(response);

            //Remove the unfinished upload flag on success
            if (jsonData != null && jsonData.errorCode == 0)
            {
                Norvitia.Globals.sp.options.unfinishedScoreUpload_Score = 0;
                Norvitia.Globals.sp.options.Save();
                return;
            }
        }
        catch { }

        UnityEngine.Debug.Log("EventDragonResponseScoreUploaded: invalid jsonData: " + response);
    }
    #endregion

    #region "Load Stored Scores For Current Player"
    /// <summary>
    /// Copies the eight local bests into currentPlayer. In Crossing mode, while a game has no
    /// zombie winner and its kill count exceeds the stored current-mode kills, that stored value is
    /// raised first.
    /// </summary>
    private void LoadStoredScoresForCurrentPlayer()
    {
        if (this.currentPlayer == null || Globals.sp.savegame == null) return;

        if(Norvitia.Globals.sp.gameMode == Globals.GameMode.Crossing && Norvitia.Globals.sp.currentGameMode != null && Norvitia.Globals.sp.currentGameMode.GetZombieWinner() == null && Norvitia.Globals.sp.savegame.currentGameStats.numZombiesKilled > Norvitia.Globals.sp.savegame.allGameStats.zombieKillsInCurrentMode)
        {
            Norvitia.Globals.sp.savegame.allGameStats.zombieKillsInCurrentMode = Norvitia.Globals.sp.savegame.currentGameStats.numZombiesKilled;
        }

        this.currentPlayer.arcadeKills = Norvitia.Globals.sp.savegame.allGameStats.arcadeModeZombiesKilledInOneRound;
        this.currentPlayer.arcadeScore = Norvitia.Globals.sp.savegame.allGameStats.arcadeModeScoreInOneGame;

        this.currentPlayer.waveKills = Norvitia.Globals.sp.savegame.allGameStats.waveModeZombiesKilledInOneRound;
        this.currentPlayer.waveScore = Norvitia.Globals.sp.savegame.allGameStats.waveModeScoreInOneGame;

        this.currentPlayer.crossingKills = Norvitia.Globals.sp.savegame.allGameStats.crossingModeZombiesKilledInOneRound;
        this.currentPlayer.crossingScore = Norvitia.Globals.sp.savegame.allGameStats.crossingModeScoreInOneGame;

        this.currentPlayer.slaughterKills = Norvitia.Globals.sp.savegame.allGameStats.slaughterModeZombiesKilledInOneRound;
        this.currentPlayer.slaughterScore = Norvitia.Globals.sp.savegame.allGameStats.slaughterModeScoreInOneGame;
    }
    #endregion

    #region "Get Error Messages"
    /// <summary>
    /// Localized message shown on the bar for login and fetch failures.
    /// </summary>
    string GetStandardFacebookConnectionErrorMessage()
    {
        return Norvitia.Globals.sp.GameTextCore.GetText("std fb error");
    }

    string GetStandardInternetConnectionErrorMessage()
    {
        return "Unable to connect to Internet server. You may need to turn on internet access, or restart the game.";
    }
    #endregion

    #region "Fix Person Name"
    /// <summary>
    /// Names longer than 18 characters are cut to their first 11 plus ..., so a 20-character name
    /// becomes 14 characters; names of 18 or fewer stay as they are. Running it again on a cut name
    /// changes nothing.
    /// </summary>
    string FixPersonName(string name)
    {
        if (name.Length > 18)
        {
            name = name.Substring(0, 11);
            name += "...";
        }

        return name;
    }
    #endregion

    #region "Merge PLayer And Friends List"
    /// <summary>
    /// Puts currentPlayer into the first empty slot or into the slot holding its uid, taking over
    /// that slot's row, then shortens every name and, when the player is registered, requests
    /// server scores and builds the rows. hasMergedLists is set first.
    /// </summary>
    void MergePlayerAndFriendsList()
    {
        hasMergedLists = true;

        #region "Place Current Player"
        bool hasPlacedPlayer = false;
        for (int slot = 0; slot < friends.Length; slot++)
        {
            // Only the first matching slot is replaced; a later slot with the same uid is left as
            // it is.
            if (!hasPlacedPlayer)
            {
                if (friends[slot] == null)
                {
                    if (currentPlayer != null)
                    {
                        friends[slot] = currentPlayer;
                        hasPlacedPlayer = true;
                    }
                }
                else if (friends[slot].uid == currentPlayer.uid)
                {
                    if (friends[slot].listObject != null)
                    {
                        currentPlayer.listObject = friends[slot].listObject;
                    }

                    friends[slot] = currentPlayer;
                    hasPlacedPlayer = true;
                }
            }

            friends[slot].name = FixPersonName(friends[slot].name);
        }
        #endregion

        // Before registration these steps come from EventDragonReponseNewPlayer instead.
        if (Norvitia.Globals.sp.options.currentPlayerDID > -1)
        {
            UpdateFriendScores();
            CreateFriendListGameObject(prefabFacebookFriend);
        }
    }
    #endregion

    #region "Update Friend Scores"
    /// <summary>
    /// The reply names friends by index (riq) into this array, so its order and length must not
    /// change until EventDragonResponseFriendsIdAndScores runs.
    /// </summary>
    private void UpdateFriendScores()
    {
        DragonConnection connection = new DragonConnection(new System.Action<string, bool>(EventDragonResponseFriendsIdAndScores));
        connection.RequestFriendsIdAndScores(this.friends);
    }
    #endregion

    #region "Get Processed Friend Name"
    /// <summary>
    /// Shortens the name until its printed width times the label's x scale is below lineWidth. Each
    /// pass measures the current text and, when it is too wide, drops one more character and adds
    /// ..., then measures again; e.g. Alexandra becomes Alexandr..., then Alexand..., until one
    /// fits. A name that already fits comes back unchanged after one pass.
    /// </summary>
    string GetProcessedFriendName(FacebookFriend f, UILabel label)
    {
        int nameLength = f.name.Length;
        string newFriendName = string.Empty;
        Vector2 textSize;
        Vector3 localScale;
        Vector2 textSize2;
        Vector3 localScale2;
        float width2;

        do
        {
            if (nameLength < f.name.Length)
                newFriendName = f.name.Substring(0, nameLength) + "...";
            else
                newFriendName = f.name.Substring(0, nameLength);

            textSize = label.font.CalculatePrintedSize(newFriendName, false, UIFont.SymbolStyle.Colored);

            float width = textSize.x;
            localScale = label.cachedTransform.localScale;

            if (width * localScale.x >= label.lineWidth)
            {
                nameLength--;
                newFriendName = f.name.Substring(0, nameLength) + "...";
            }

            textSize2 = label.font.CalculatePrintedSize(newFriendName, false, UIFont.SymbolStyle.Colored);

            width2 = textSize2.x;
            localScale2 = label.cachedTransform.localScale;
        } while (width2 * localScale2.x >= label.lineWidth);

        return newFriendName;
    }
    #endregion

    #region "CreateFriendListGameObject"
    /// <summary>
    /// Adds a row under the grid for each entry without one, with the shortened name, a zero kills
    /// line and a profile picture downloaded from pic_square. Every row, old or new, is shrunk to
    /// 0.001 so it stays hidden until SortFriendsList ranks it. Errors are logged, and the finally
    /// block sizes the clipping and repositions the grid in every case.
    /// </summary>
    void CreateFriendListGameObject(GameObject prefab)
    {
        try
        {
            #region "Code"
            if (this.friends != null)
            {
                foreach (FacebookFriend f in this.friends)
                {
                    if (f.listObject == null)
                    {
                        GameObject go = NGUITools.AddChild(gridScrollFriends.gameObject, prefab);
                        go.transform.localScale = Vector3.one;
                        UILabel nTextUiElement_NAME = go.transform.FindChild("Friend Name").GetComponent<UILabel>();
                        nTextUiElement_NAME.text = GetProcessedFriendName(f, nTextUiElement_NAME) + "\n" + Norvitia.Globals.sp.GameTextCore.GetText("friends kills label") + "0";
                        nTextUiElement_NAME.MarkAsChanged();
                        go.transform.FindChild("Friend Image").GetComponent<NorvitiaDownloadTexture>().url = f.pic_square;
                        go.transform.FindChild("Friend Image").GetComponent<NorvitiaDownloadTexture>().DownloadTexture();
                        f.listObject = go;
                    }
                    f.listObject.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
                }
            }

            return;
            #endregion
        }
        catch(Exception e)
        {
            UnityEngine.Debug.Log(MethodBase.GetCurrentMethod().Name + ": Error setting up friends list: " + e.Message);
        }
        finally
        {
            // Clip width is the screen width in UI units but never below 960, with a fixed height
            // of 100.
            float width = GetScreenWidth();
            gridScrollFriends.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, width < 960f ? 960f : width, 100f);
            gridScrollFriends.Reposition();
        }
    }
    #endregion

    #region "CalculateScale"
    /// <summary>
    /// Returns 2 divided by a reference height: 768 when height/width is exactly 0.75, otherwise
    /// 640, or the real screen height when pixel-perfect NGUI is used, never below 2. For example a
    /// 1024x768 screen without pixel-perfect gives 2/768.
    /// </summary>
    float CalculateScale()
    {
        bool pixelPerfectEnabled = false;
        float activeHeight = Screen.height;

        if (((float)Screen.height) / ((float)Screen.width) == .75f)
        {
            activeHeight = 768f;
        }
        else
        {
            activeHeight = 640f;
        }

        if (Norvitia.kTools.sp.UsePixelPerfectOnNgui())
        {
            pixelPerfectEnabled = true;
        }

        activeHeight = Mathf.Max(2f, pixelPerfectEnabled == true ? Screen.height : activeHeight);
        return 2f / activeHeight;
    }
    #endregion

    #region "GetScreenWidth"
    /// <summary>
    /// Pixel-perfect UI roots use the camera's pixel width. Otherwise the world x of the screen
    /// point (0,0) is converted to UI units with the inverse of CalculateScale, doubled and
    /// negated; e.g. x = -1.5 at scale 2/640 gives 1.5 × 320 × 2 = 960.
    /// </summary>
    float GetScreenWidth()
    {
        if (Norvitia.Globals.sp.menuAdminBehavior.TheUiRoot.scalingStyle == UIRoot.Scaling.PixelPerfect)
        {
            return Norvitia.Globals.sp.adminBehavior.GuiCamera.pixelWidth;
        }
        else
        {
            float uiUnitsPerWorldUnit = 1f / this.CalculateScale();
            return -(Norvitia.Globals.sp.adminBehavior.GuiCamera.ScreenToWorldPoint(Vector3.zero).x * uiUnitsPerWorldUnit * 2f);
        }        
    }
    #endregion

    #region "GetScoreTypeFromGamemode"
    /// <summary>
    /// Maps a mode to its kills or score type; unknown modes are logged and fall back to
    /// SlaughterScore.
    /// </summary>
    public DragonCommon.ScoreType GetScoreTypeFromGamemode(Globals.GameMode gamemode, bool isKills)
    {
        switch (gamemode)
        {
            case Globals.GameMode.Normal:
                return isKills ? DragonCommon.ScoreType.ArcadeKills : DragonCommon.ScoreType.ArcadeScore;
            case Globals.GameMode.Wave:
                return isKills ? DragonCommon.ScoreType.WaveKills : DragonCommon.ScoreType.WaveScore;
            case Globals.GameMode.Crossing:
                return isKills ? DragonCommon.ScoreType.CrossingKills : DragonCommon.ScoreType.CrossingScore;
            case Globals.GameMode.Slaughter:
                return isKills ? DragonCommon.ScoreType.SlaughterKills : DragonCommon.ScoreType.SlaughterScore;
            default:
                UnityEngine.Debug.Log("GetScoreTypeFromGamemode: Invalid scoretype");
                return DragonCommon.ScoreType.SlaughterScore;
        }
    }
    #endregion

    #region "Sort Friends List"
    /// <summary>
    /// Ranks rows by repeated passes: each pass labels the running maximum among values below the
    /// previous pass's top value, and the next pass uses that top as its ceiling. Lower values met
    /// earlier in a pass may be labelled too, but a later pass overwrites them. Example with 5, 9,
    /// 7: pass one ends with 9 at rank 1, pass two with 7 at rank 2, pass three with 5 at rank 3,
    /// and pass four labels nothing and stops. Equal values share a rank, and the next rank follows
    /// with no gap.
    /// </summary>
    private void SortFriendsList(DragonCommon.ScoreType scoreType)
    {
        int lastHighestValue = 0;
        int highestHighscore = int.MaxValue; //Some arbitary value above any potential score
        int rank = 1;
        bool bail = true;

        int loopCounter = 0;
        do
        {
            bail = true;
            lastHighestValue = 0;
            for (int cc = 0; cc < friends.Length; cc++)
            {
                FacebookFriend f = friends[cc];
                int value = 0;

                switch (scoreType)
                {
                    case DragonCommon.ScoreType.ArcadeKills:
                        value = f.arcadeKills;
                        break;
                    case DragonCommon.ScoreType.ArcadeScore:
                        value = f.arcadeScore;
                        break;
                    case DragonCommon.ScoreType.WaveKills:
                        value = f.waveKills;
                        break;
                    case DragonCommon.ScoreType.WaveScore:
                        value = f.waveScore;
                        break;
                    case DragonCommon.ScoreType.CrossingKills:
                        value = f.crossingKills;
                        break;
                    case DragonCommon.ScoreType.CrossingScore:
                        value = f.crossingScore;
                        break;
                    case DragonCommon.ScoreType.SlaughterKills:
                        value = f.slaughterKills;
                        break;
                    case DragonCommon.ScoreType.SlaughterScore:
                        value = f.slaughterScore;
                        break;
                }

                // Friends with no score are relabelled on every pass with the current rank and a
                // plain f-item name, so they end with the rank after the last scored friend, e.g.
                // 2 when one friend has a score.
                if (value == 0)
                {
                    #region "ValueOkay=False"
                    f.listObject.transform.localScale = Vector3.one;

                    f.listObject.name = "f-item";
                    UILabel nTextUiElement_NAME = f.listObject.transform.FindChild("Friend Name").GetComponent<UILabel>();
                    nTextUiElement_NAME.text = GetProcessedFriendName(f, nTextUiElement_NAME) + "\n" + Norvitia.Globals.sp.GameTextCore.GetText("friends kills label") + "0";
                    nTextUiElement_NAME.MarkAsChanged();

                    f.listObject.transform.FindChild("Rank").GetComponent<UILabel>().text = "[FFFF00]" + rank.ToString() + ".";
                    f.listObject.transform.FindChild("Rank").GetComponent<UILabel>().MarkAsChanged();
                    #endregion
                }
                else
                {
                    // Skips values below this pass's running maximum and values at or above the
                    // previous pass's top, which were ranked already.
                    if (value < lastHighestValue || value >= highestHighscore) continue;

                    #region "Else"
                    //If we got here then we're ok!
                    f.listObject.transform.localScale = Vector3.one;

                    // The zero-padded rank in the object name, e.g. 0003. f-item, makes name order
                    // follow rank order.
                    f.listObject.name = rank.ToString("0000") + ". f-item";
                    UILabel nTextUiElement_NAME = f.listObject.transform.FindChild("Friend Name").GetComponent<UILabel>();
                    nTextUiElement_NAME.text = GetProcessedFriendName(f, nTextUiElement_NAME) + "\n" + Norvitia.Globals.sp.GameTextCore.GetText("friends kills label") + value.ToString();
                    nTextUiElement_NAME.MarkAsChanged();

                    f.listObject.transform.FindChild("Rank").GetComponent<UILabel>().text = "[FFFF00]" + rank.ToString() + ".";
                    f.listObject.transform.FindChild("Rank").GetComponent<UILabel>().MarkAsChanged();
                    lastHighestValue = value;
                    bail = false;
                    #endregion
                }
            } //end for

            // The rank only advances after a pass that labelled someone.
            if (!bail)
            {
                rank++;
            }

            // The top value of this pass becomes the ceiling for the next one.
            highestHighscore = lastHighestValue;
            loopCounter++;

            // Each distinct score needs one pass, so more than ten passes per entry ends the loop
            // as a safeguard and is logged.
            if (loopCounter > friends.Length * 10)
            {
                bail = true;
                UnityEngine.Debug.Log("Error, sectest caused loop exit: " + loopCounter + ", " + friends.Length);
            }
        } while (!bail);

        // Every row is shown at full scale once ranking ends, including rows the loop skipped.
        foreach (FacebookFriend f in this.friends)
        {
            f.listObject.transform.localScale = Vector3.one;
        }                

        // Scrolls the list back to its start before the grid is laid out again.
        gridScrollFriends.transform.parent.localPosition = new Vector3(0f, 0f, gridScrollFriends.transform.parent.localPosition.z);
        gridScrollFriends.Reposition();

        // Old SpringPanel components are removed and a fresh one added, so the panel springs to x
        // = 65 minus half the screen width, e.g. -415 for a width of 960. Destroy takes effect at
        // the end of the frame, and the new component is not among those collected here.
        SpringPanel[] springsToRemove = gridScrollFriends.transform.parent.GetComponent<UIDraggablePanel>().gameObject.GetComponents<SpringPanel>();
        if (springsToRemove != null)
        {
            foreach (SpringPanel s in springsToRemove)
            {
                GameObject.Destroy(s);
            }
        }

        SpringPanel refreshPanel = gridScrollFriends.transform.parent.GetComponent<UIDraggablePanel>().gameObject.AddComponent(typeof(SpringPanel)) as SpringPanel;
        refreshPanel.target = new Vector3(-(GetScreenWidth()/2f) + 65f, 0f, gridScrollFriends.transform.parent.GetComponent<UIDraggablePanel>().gameObject.transform.localPosition.z);
        refreshPanel.enabled = true;

        // Ending the spin here lets ButtonConnectToFacebook accept presses again.
        StopLoadingStar();
    }
    #endregion

    #region "StopLoadingStar"
    /// <summary>
    /// Acts only while the spin tween is running: both tweens are destroyed, the reference is
    /// cleared, and the star fades to transparent over 0.3 s.
    /// </summary>
    void StopLoadingStar()
    {
        if (tweenLoadingStar != null && tweenLoadingStar.state == TweenState.Running)
        {
            tweenLoadingStar.destroy();

            tweenLoadingStar = null;
            if (tweenLoadingStarColor != null)
            {
                tweenLoadingStarColor.destroy();
                tweenLoadingStarColor = null;
            }

            Go.to(transLoadingStar.GetComponent<UISprite>(), 0.3f, new TweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0f), false));            
        }
    }
    #endregion

    #region "EventDragonResponsePendInvs"
    /// <summary>
    /// An error reply is logged but still parsed, and only a positive integer counts. The count is
    /// capped at 500, stored, totalled by UpdatePendInvs and, when that total is positive,
    /// announced with the coin label refreshed; options are saved for any positive count.
    /// </summary>
    public void EventDragonResponsePendInvs(string response, bool isError)
    {
        if (isError)
        {
            UnityEngine.Debug.Log("EventDragonResponsePendInvs: error: " + response);             
        }

        int newPendVal = 0;
        if (int.TryParse(response, out newPendVal))
        {
            if (newPendVal > 0)
            {
                if (newPendVal > 500)
                {
                    newPendVal = 500; //Maximum pend val is 500
                }

                Norvitia.Globals.sp.options.pendInvs = newPendVal;

                int totalpend = Globals.sp.adminBehavior.UpdatePendInvs();

                if (totalpend > 0)
                {
                    Norvitia.Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Norvitia.Globals.sp.GameTextCore.GetText("reward pending").Replace("#", (totalpend * OnlineOptions.inv_value).ToString("#,##0")));
                    Norvitia.Globals.sp.playScreenBehavior.spriteTextPengs.text = Norvitia.Globals.sp.options.pengs.ToString("###,###,###0").Trim();
                    Norvitia.Globals.sp.playScreenBehavior.spriteTextPengs.MarkAsChanged();
                }

                Norvitia.Globals.sp.options.Save();
            }
        }
    }
    #endregion

    #region "EventDragonResponseFriendsIdAndScores"
    /// <summary>
    /// Merges the server scores into the friends array by riq index, storing each DID and keeping
    /// the larger of the local and server values. IDOURCN resets the DID to -1, so the player is
    /// registered again on the next fetch, and returns before saving; every other path, even an
    /// error, saves the list and re-sorts the rows.
    /// </summary>
    public void EventDragonResponseFriendsIdAndScores(string response, bool isError)
    {
        if (response == null || response.Length < 3 || isError)
        {
            if (isError)
            {
                UnityEngine.Debug.Log("EventDragonResponseFriendsIdAndScoreserror: " + (response == null ? "response = null. " : response));
            }
            else
            {
                UnityEngine.Debug.Log("EventDragonResponseFriendsIdAndScores: received no response");
            }
        }
        //handle error messages below
        else if (response.Contains("IDOURCN"))
        {            
            Norvitia.Globals.sp.options.currentPlayerDID = -1;
            Norvitia.Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, "An error occured while connecting to the internet. Please force close the game and restart to try again.");
            return;            
        }
        else if (response == "TIMEOUT")
        {
            UnityEngine.Debug.Log("EventDragonResponseFriendsIdAndScores: request timed out");            
        }
        else
        {
            DragonCommon.DragonDBGetScoresDown[] datadown = null;

            try
            {
                datadown = JsonReader.Deserialize<DragonCommon.DragonDBGetScoresDown[]>(response);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("EventDragonResponseFriendsIdAndScores - Exception: " + e.Message + ". Response: " + response);
            }
            finally //Normally we wouldn't need "finally" here, but we're dealing with UI objects so they must be created on main thread
            {
                // Reached after a parse error too; a null datadown is only logged, and the list is
                // still saved and sorted below.
                if (datadown == null)
                {
                    UnityEngine.Debug.Log("EventDragonResponseFriendsIdAndScores - datadown is null: " + response);
                }
                else
                {
                    if (this.friends == null)
                    {
                        UnityEngine.Debug.Log("EventDragonResponseFriendsIdAndScores - friends = null");
                    }
                    else
                    {
                        foreach (DragonCommon.DragonDBGetScoresDown dataDown in datadown)
                        {
                            if (dataDown == null) continue;

                            // riq is a position in the array that UpdateFriendScores sent.
                            if (friends[dataDown.riq] == null)
                            {
                                UnityEngine.Debug.Log("EventDragonResponseFriendsIdAndScores - friends[" + dataDown.riq + "] = error");
                            }
                            else
                            {
                                friends[dataDown.riq].did = dataDown.did;

                                friends[dataDown.riq].arcadeKills = kTools.sp.GetLargest(friends[dataDown.riq].arcadeKills, dataDown.arcadeKills); //Will always take highest, wont overwrite high values with low values
                                friends[dataDown.riq].arcadeScore = kTools.sp.GetLargest(friends[dataDown.riq].arcadeScore, dataDown.arcadeScore);

                                friends[dataDown.riq].waveKills = kTools.sp.GetLargest(friends[dataDown.riq].waveKills, dataDown.waveKills);
                                friends[dataDown.riq].waveScore = kTools.sp.GetLargest(friends[dataDown.riq].waveScore, dataDown.waveScore);
                                
                                friends[dataDown.riq].crossingKills = kTools.sp.GetLargest(friends[dataDown.riq].crossingKills, dataDown.crossingKills);
                                friends[dataDown.riq].crossingScore = kTools.sp.GetLargest(friends[dataDown.riq].crossingScore, dataDown.crossingScore);

                                friends[dataDown.riq].slaughterKills = kTools.sp.GetLargest(friends[dataDown.riq].slaughterKills, dataDown.slaughterKills);
                                friends[dataDown.riq].slaughterScore = kTools.sp.GetLargest(friends[dataDown.riq].slaughterScore, dataDown.slaughterScore);
                            }

                        }
                    }
                }
            }
        }

        // Runs after every branch except IDOURCN, so the ranking is redrawn even when the reply
        // carried nothing.
        SaveSocialData();
        EventFriendScoresUpdated();
    }
    #endregion

    #region "SaveSocialData"
    /// <summary>
    /// Writes the whole friends array, player entry and scores included, as JSON under SocialList;
    /// a null list leaves the stored copy untouched.
    /// </summary>
    private void SaveSocialData()
    {
        if (this.friends == null)
        {
            return;
        }

        string jsonText = JsonWriter.Serialize(this.friends);
        Norvitia.Globals.sp.savegame.save.SetString("SocialList", jsonText, true);
    }
    #endregion

    #region "LoadSocialData"
    /// <summary>
    /// Reads SocialList back; texts of one character or less are ignored, and a failed parse is
    /// logged, leaving friends as it was.
    /// </summary>
    private void LoadSocialData()
    {
        try
        {
            string jsonText = Norvitia.Globals.sp.savegame.save.GetString("SocialList", string.Empty, false, true);

            if (jsonText != null && jsonText.Length > 1)
                this.friends = JsonReader.Deserialize<FacebookFriend[]>(jsonText);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("LoadSocialData, exception: " + e.Message);
        }
    }
    #endregion

    #region "CleanString"
    /// <summary>
    /// Encrypts text with Rijndael: the key is the SHA-256 hash (32 bytes) and the IV the MD5 hash
    /// (16 bytes) of the ASCII name of adminBehavior.CleanedObject, and the cipher text is returned
    /// as Base64. Text is encoded as ASCII, so non-ASCII characters become question marks first.
    /// Empty text or any exception gives an empty string; the object name is read before the empty
    /// check, so that object must exist even then.
    /// </summary>
    public string CleanString(string text)
    {
        string cleaned = string.Empty, objectName = Norvitia.Globals.sp.adminBehavior.CleanedObject.name;
        if (text.Length == 0) return string.Empty;

        try
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            byte[] objectNameData = Encoding.ASCII.GetBytes(objectName);

            var sha256 = new SHA256Managed();
            byte[] key = sha256.ComputeHash(objectNameData);

            var md5 = new MD5CryptoServiceProvider();
            byte[] vector = md5.ComputeHash(objectNameData);

            var algorithm = Rijndael.Create();
            cleaned = Convert.ToBase64String(algorithm.CreateEncryptor(key, vector).TransformFinalBlock(data, 0, data.Length));
        }
        catch (Exception)
        {
            return string.Empty;
        }

        return cleaned;
    }
    #endregion

    #region "ParseFacebookUserInfo"
    /// <summary>
    /// Reads the plugin's reply: a Hashtable whose values must each be an ArrayList of Hashtable
    /// rows, else null. For the player query more than one row gives null; for friends the array
    /// gets one extra null slot, so 3 rows fill indices 0 to 2 and leave 3 empty for
    /// MergePlayerAndFriendsList to fill with the player. With several keys, the last list read
    /// replaces the earlier ones.
    /// </summary>
    FacebookFriend[] ParseFacebookUserInfo(object result, bool isGettingCurrentPlayer)
    {
        if (!(result is Hashtable))
        {
            UnityEngine.Debug.Log(MethodBase.GetCurrentMethod().Name + ": Received unknown data type: " + result.GetType());
            return null;
        }

        FacebookFriend[] facebookFriends = null;

        foreach (DictionaryEntry kvp in result as Hashtable)
        {
            if (!(kvp.Value is ArrayList))
            {
                UnityEngine.Debug.Log(MethodBase.GetCurrentMethod().Name + ": Received unknown data type (II): " + kvp.Value.GetType());
                return null;
            }

            if (isGettingCurrentPlayer)
            {
                if ((kvp.Value as ArrayList).Count > 1)
                {
                    return null;
                }

                facebookFriends = new FacebookFriend[(kvp.Value as ArrayList).Count];
            }
            else
            {
                facebookFriends = new FacebookFriend[(kvp.Value as ArrayList).Count + 1];
            }

            int i = 0;

            foreach (object userData in kvp.Value as ArrayList)
            {
                if (!(userData is Hashtable))
                {
                    UnityEngine.Debug.Log(MethodBase.GetCurrentMethod().Name + ": Received unknown data type (III): " + userData.GetType());
                    return null;
                }

                if (i < facebookFriends.Length)
                {
                    facebookFriends[i] = new FacebookFriend();
                    string firstName = string.Empty, middleName = string.Empty;

                    foreach (DictionaryEntry kvp2 in userData as Hashtable)
                    {
                        // Only string and number values are read; other values are logged and
                        // skipped without failing the row.
                        if (kvp2.Value is string || kvp2.Value is double || kvp2.Value is int || kvp2.Value is float)
                        {
                            switch (kvp2.Key.ToString())
                            {
                                case "first_name":
                                    firstName = kvp2.Value.ToString();
                                    break;
                                case "middle_name":
                                    middleName = kvp2.Value.ToString();
                                    break;
                                case "uid":
                                    facebookFriends[i].uid = kvp2.Value.ToString();
                                    break;
                                case "pic_square":
                                    facebookFriends[i].pic_square = kvp2.Value.ToString();
                                    break;
                                default:
                                    UnityEngine.Debug.Log(MethodBase.GetCurrentMethod().Name + ": Unknown field key: " + kvp2.Key.ToString());
                                    break;
                            }
                        }
                        else
                        {
                            UnityEngine.Debug.Log(MethodBase.GetCurrentMethod().Name + ": Received unknown data field type (IV): " + kvp2.GetType() + ". Operation is not aborted.");
                        }
                    }

                    // The name is the first name, plus a space and the middle name when there is
                    // one.
                    facebookFriends[i].name = firstName;
                    // Globals.sp.size is appended to every uid parsed here, so cached and fresh
                    // uids both carry it and compare equal in the uid matches of the merge and the
                    // refresh.
                    facebookFriends[i].uid += Globals.sp.size.ToString();

                    if (middleName.Length >= 1)
                    {
                        facebookFriends[i].name += " " + middleName;
                    }

                    i++;
                }
            }
        }

        return facebookFriends;
    }
    #endregion

    #region "FriendsListUpdated"
    /// <summary>
    /// Records the time that IsItTimeToUpdateFriendsList compares against.
    /// </summary>
    private void FriendsListUpdated()
    {
        this.timeOfLastFriendsListUpdate = DateTime.Now;
    }
    #endregion

    #region "IsItTimeToUpdateFriendsList"
    /// <summary>
    /// True once at least two minutes have passed since that time, e.g. 1:59 after it gives false
    /// and 2:00 gives true.
    /// </summary>
    private bool IsItTimeToUpdateFriendsList()
    {
        TimeSpan timeBeforeNeedingToUpdateList = new TimeSpan(0, 2, 0); //2 Minutes

        return DateTime.Now.Subtract(this.timeOfLastFriendsListUpdate).CompareTo(timeBeforeNeedingToUpdateList) >= 0;
    }
    #endregion

    #region "IsItTimeToGetPlayersPersonalFacebookDetails"
    /// <summary>
    /// Returns true, so the player query runs on every fetch.
    /// </summary>
    bool IsItTimeToGetPlayersPersonalFacebookDetails()
    {
        return true;
    }
    #endregion

    #region "Logout"
    /// <summary>
    /// Ends the Facebook session through the plugin; JointPlayerFriendsErrorChecking calls it
    /// before its single retry.
    /// </summary>
    public void Logout()
    {
        UnityEngine.Debug.Log("Logout Facebook");
        FacebookAndroid.logout();
    }
    #endregion

    #region "Login"
    /// <summary>
    /// Stores whether a later login completion should run the fetch. A valid session only clears
    /// the server probe; otherwise the plugin is initialised and checked again, and only if there
    /// is still no session is FacebookAndroid.login called.
    /// </summary>
    public void Login(bool isShowingSocialbarNow = true)
    {
        if (OnlineOptions.allowFB == 0 || !Norvitia.Globals.sp.options.enableFacebook) return;

        this.facebookLoggedinActionShowSocialBar = isShowingSocialbarNow;

        if (IsSessionValid() == true)
        {
            checkInternetConnection = false;
        }
        else
        {
            FacebookAndroid.init();

            if (IsSessionValid())
            {
                checkInternetConnection = false;
            }
            else
            {
                FacebookAndroid.login();
            }
        }
    }
    #endregion

    #region "IsSessionValid"
    public bool IsSessionValid()
    {
        return FacebookAndroid.isSessionValid();
    }
    #endregion

    #region "GetAccessToken"
    public string GetAccessToken()
    {
        return FacebookAndroid.getAccessToken();
    }
    #endregion

    #region "HasFacebookWritePermissions"
    /// <summary>
    /// Looks for publish_actions among the session permissions; a null list counts as not granted.
    /// </summary>
    public bool HasFacebookWritePermissions()
    {
        List<object> permissions = null;

        permissions = FacebookAndroid.getSessionPermissions();

        if (permissions != null)
        {
            if (permissions.Contains(PUBLISH_ACTIONS))
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region "FacebookFQLRequest"
    /// <summary>
    /// Sends the query to the Graph fql endpoint as the q parameter with GET. Without a valid
    /// session it returns without calling the handler, so that query's loaded flag stays false for
    /// this fetch.
    /// </summary>
    void FacebookFQLRequest(string query, System.Action<string, object> completionHandler)
    {
        if (IsSessionValid() == false)
        {
            return;
        }

        var parameters = new Dictionary<string, object> { { "q", query } };

        Facebook.instance.graphRequest("fql", HTTPVerb.GET, parameters, completionHandler);
    }
    #endregion
    
    #region "Show Invite Bar"
    /// <summary>
    /// Does nothing while the item, store, achievement, goals or themes panel is active, or while
    /// the daily share panel is active at full scale. Otherwise it grows the invite panel to full
    /// size, fills in the reward and code texts with the code in yellow, and checks for pending
    /// invites.
    /// </summary>
    void ShowInviteBar()
    {
        if (NGUITools.GetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelItemsSelect.gameObject)) return;
        if (NGUITools.GetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelStoreItems.gameObject)) return;
        if (NGUITools.GetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelAchievementList.gameObject)) return;
        if (NGUITools.GetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelGoals.gameObject)) return;
        if (NGUITools.GetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelThemes.gameObject)) return;
        if (NGUITools.GetActive(Norvitia.Globals.sp.playScreenBehavior.PanelShareDaily) && Norvitia.Globals.sp.playScreenBehavior.PanelShareDaily.transform.localScale == Vector3.one) return;

        Go.to(panelInvite.transform, 0.3f, new TweenConfig().scale(1f, false).setEaseType(EaseType.SineOut));
        labelInviteText.text = Norvitia.Globals.sp.GameTextCore.GetText("give invite").Replace("#", OnlineOptions.inv_value.ToString("##,##0"));
        labelYourCode.text = Norvitia.Globals.sp.GameTextCore.GetText("your invite code").Replace("#", "[FFFF00]" + Norvitia.Globals.sp.options.inviteCode);
        labelInviteText.MarkAsChanged();
        labelYourCode.MarkAsChanged();

        CheckPendInvs();
    }
    #endregion

    #region "OnInputSubmitInvite"
    /// <summary>
    /// Updates the label 0.2 s later through Invoke, which finds UpdateInviteLabel by its name, so
    /// the two names must stay in step.
    /// </summary>
    public void OnInputSubmitInvite()
    {
        this.Invoke("UpdateInviteLabel", 0.2f);
    }
    #endregion

    #region "UpdateInviteLabel"
    /// <summary>
    /// Upper-cases and trims what the player typed.
    /// </summary>
    public void UpdateInviteLabel()
    {
        labelInviteUserInput.text = labelInviteUserInput.text.ToUpper().Trim();
        labelInviteUserInput.MarkAsChanged();
    }
    #endregion
     
    #region "ButtonValidateCode"
    /// <summary>
    /// Sends the code only when the label holds exactly six characters; the length is tested on the
    /// text as shown, while the value sent is upper-cased and trimmed.
    /// </summary>
    public void ButtonValidateCode()
    {
        if (labelInviteUserInput.text != null)
        {
            if (labelInviteUserInput.text.Length == InviteIDLength)
            {
                DragonConnection connection = new DragonConnection(new System.Action<string, bool>(EventDragonResponseInvite));
                connection.RequestEnterInvite(labelInviteUserInput.text.ToUpper().Trim());
            }
        }
    }

    /// <summary>
    /// Upper-cases every typed character, so codes are entered in capitals.
    /// </summary>
    public char InputValidator(string str, char chr)
    {
        return chr.ToString().ToUpper()[0];
    }

    /// <summary>
    /// Checks the server reply for an entered code; its did field carries a status. 0 credits
    /// inv_value coins and saves, 1 shows the already-invited message, and 2 shows the verify
    /// error; other values show nothing. Errors, bad JSON and null replies show the verify error.
    /// </summary>
    public void EventDragonResponseInvite(string response, bool isError)
    {
        if (isError)
        {
            Norvitia.Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Norvitia.Globals.sp.GameTextCore.GetText("error verify invite"));
            UnityEngine.Debug.Log("EventDragonResponseInvite error: " + response); 
            return;
        }

        DragonCommon.DragonInviteDown datadown = null;
        try
        {
            datadown = JsonReader.Deserialize<DragonCommon.DragonInviteDown>(response);
        }
        catch
        {
            Norvitia.Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Norvitia.Globals.sp.GameTextCore.GetText("error verify invite"));
            UnityEngine.Debug.Log("EventDragonResponseInvite deserialize error: "+response);
            return;
        }

        if (datadown == null)
        {
            Norvitia.Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Norvitia.Globals.sp.GameTextCore.GetText("error verify invite"));
            UnityEngine.Debug.Log("EventDragonResponseInvite null error: " + response);
            return;
        }

        if (datadown.did == 0)
        {
            Norvitia.Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Norvitia.Globals.sp.GameTextCore.GetText("invite is verified").Replace("#", OnlineOptions.inv_value.ToString("#,##0")));
            Norvitia.Globals.sp.options.pengs += OnlineOptions.inv_value;
            Norvitia.Globals.sp.options.Save();

            if (Norvitia.Globals.sp.playScreenBehavior.gameObject.activeSelf)
            {
                Norvitia.Globals.sp.playScreenBehavior.spriteTextPengs.text = Norvitia.Globals.sp.options.pengs.ToString("###,###,###0").Trim();
                Norvitia.Globals.sp.playScreenBehavior.spriteTextPengs.MarkAsChanged();
            }
        }
        else if (datadown.did == 1)
        {
            Norvitia.Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Norvitia.Globals.sp.GameTextCore.GetText("already invited").Replace("#", OnlineOptions.inv_value.ToString("#,##0")));
            return;
        }
        else if (datadown.did == 2)
        {
            Norvitia.Globals.sp.currentPlatform.ShowOSMessageBox(string.Empty, Norvitia.Globals.sp.GameTextCore.GetText("error verify invite"));
            UnityEngine.Debug.Log("EventDragonResponseInvite parameter error: " + response);
            return;
        }
    }
    #endregion

    #region "ButtonClickSocialPlus"
    public void ButtonClickSocialPlus()
    {
        ShowInviteBar();
    }
    #endregion

    #region "ButtonCloseInvite"
    /// <summary>
    /// Shrinks the invite panel back to 0.001 over 0.3 s, the size Start gives it while it is
    /// hidden.
    /// </summary>
    public void ButtonCloseInvite()
    {
        Go.to(panelInvite.transform, 0.3f, new TweenConfig().scale(0.001f, false).setEaseType(EaseType.SineIn));
    }
    #endregion

    #region "ShowFacebookWindow"
    /// <summary>
    /// Registered players (DID above -1) get the social bar at once; others get the connect prompt,
    /// with the connect reward in its text, slid up to y 0 over 0.4 s, and reach the bar through
    /// ButtonConnectToFacebook.
    /// </summary>
    public void ShowFacebookWindows()
    {
        if (OnlineOptions.allowFB == 0 || !Norvitia.Globals.sp.options.enableFacebook) return;

        if (IsFacebookEnabledOnDevice())
        {
            ShowFacebookBar();
        }
        else
        {
            NGUITools.SetActive(panelSocialConnectToFacebook.gameObject, true);
            UILabel labelGetCoins = panelSocialConnectToFacebookInner.FindChild("2. LabelGetCoins").GetComponent<UILabel>();
            labelGetCoins.text = Norvitia.Globals.sp.GameTextCore.GetText("facebook login tease 2").Replace("#", OnlineOptions.rewardConnectFB.ToString("#,##0"));
            labelGetCoins.MarkAsChanged();
            Go.to(panelSocialConnectToFacebookInner, 0.4f, new TweenConfig().localPosition(new Vector3(0f, 0f, panelSocialConnectToFacebookInner.localPosition.z), false).setEaseType(EaseType.SineOut));
        }
    }
    #endregion
    #region "IsFacebookEnabledOnDevice"
    /// <summary>
    /// Only tests for a server DID above -1; it does not check the Facebook session.
    /// </summary>
    public bool IsFacebookEnabledOnDevice()
    {
        return Norvitia.Globals.sp.options.currentPlayerDID > -1;
    }
    #endregion

    #region "HideFacebookWindows"
    /// <summary>
    /// Hides both the bar and the connect prompt, whichever one is showing.
    /// </summary>
    public void HideFacebookWindows()
    {
        HideFacebookBar();
        HideSocialBarConnectToFacebook();
    }
    #endregion

    #region "Check UnfinishedScoreUpload"
    /// <summary>
    /// Resends the stored pending score when Facebook is allowed, the player is registered and the
    /// score is above 0; the type sent is the stored one.
    /// </summary>
    public void CheckUnfinishedScoreUpload()
    {
        if (OnlineOptions.allowFB == 0 || !Norvitia.Globals.sp.options.enableFacebook) return;
        if (!IsFacebookEnabledOnDevice()) return;

        if (Norvitia.Globals.sp.options.unfinishedScoreUpload_Score > 0)
        {
            UploadNewHighscore(Norvitia.Globals.sp.options.unfinishedScoreUpload_Score, Norvitia.Globals.sp.options.unfinishedScoreUpload_Type, true);
        }
    }
    #endregion
}
