using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Security.Cryptography;
using JsonFx.Json;
using System.Collections.Generic;
using Norvitia;
using static DragonCommon;

// defines the class DragonConnection which can process IDs and Scores and send them to the server
public class DragonConnection {

	#region Constants

	public const string TimeoutError = "TIMEOUT";
	private const string RequestSite = "http://game-server.example";
	private const string RequestURL = "http://game-server.example/req_social.aspx";

	#endregion Constants

	#region Fields

	/// <summary>
	/// delegate for the EventHandler that will be set to handle incoming responses from the server
	/// </summary>
	private Action<string, bool> responseHandler;

	/// <summary>
	/// private global instance of WWW that makes the web requests
	/// </summary>
	private WWW www;

	/// <summary>
	/// static page for connection tests
	/// </summary>
	private static WWW wwwTestConnection;

	private static Action InternetAvailableMethod;
	private static Action<bool> InternetUnavailableMethod;

	#endregion Fields

	#region Constructors

	public DragonConnection(Action<string, bool> theResultHandler) {
		this.responseHandler = theResultHandler;
		this.reqType = RequestType.None;
	}

	#endregion Constructors

	#region Properties

	public RequestType reqType { get; private set; }
	public DateTime timeLastRequestSent { get; private set; }

	#endregion Properties

	#region Methods

	/// <summary>
	/// requests did id, dragonspree score(reaching score) and dragonslayer score(killing score) of facebook friends
	/// </summary>
	/// <param name="friends"></param>
	public void RequestFriendsIdAndScores(FacebookFriend[] friends) {
		// reqType is set before the empty check, so it changes even when nothing is sent.
		reqType = RequestType.GetDBidAndScores;
		if (friends != null && friends.Length > 0) {
			DragonDBIDDataUp[] input = new DragonDBIDDataUp[friends.Length];
			for (int i = 0; i < friends.Length; i++) {
				if (friends[i] == null) continue;
				input[i] = new DragonDBIDDataUp();
				FacebookFriend friend = friends[i];
				// A negative did means the friend has no server id yet, so the parsed uid is sent
				// in its place.
				if (friend.did < 0) {
					input[i].uid = ParseUid(friend.uid, 3, 3);
					input[i].did = -1;
				} else {
					input[i].uid = string.Empty;
					input[i].did = friend.did;
				}
				input[i].ur = 0;
				input[i].cdid = 0;
				// riq records the friend's position in the input array.
				input[i].riq = i;
				input[i].gid = Globals.sp.menuAdminBehavior.sceneCode.name;
			}
			// The first element carries the sender's ur and cdid for the whole batch, so it is
			// created even when friends[0] was null. Other null friends stay null in the
			// serialized array.
			if (input[0] == null) input[0] = new DragonDBIDDataUp();
			input[0].ur = Globals.sp.options.userrr;
			input[0].cdid = Globals.sp.options.currentPlayerDID;
			string jsonString = JsonWriter.Serialize(input);
			SendRequest(jsonString);
		}
	}

	/// <summary>
	/// registers a player with a uid, requesting ir from the server
	/// </summary>
	/// <param name="uid"></param>
	public void RequestRegisterPlayer(string uid) {
		reqType = RequestType.RegisterNewPlayer;
		if (uid != null && uid.Length > 0) {
			DragonDBIDDataUp input = new DragonDBIDDataUp();
			input.did = -1;
			input.uid = ParseUid(uid, 3, 3);
			input.riq = 0;
			input.ur = 0;
			input.gid = Globals.sp.menuAdminBehavior.sceneCode.name;
			input.cdid = 0;
			string jsonString = JsonWriter.Serialize(input);
			SendRequest(jsonString);
		}
	}

	/// <summary>
	/// sends a score to the server to be saved.
	/// </summary>
	public void RequestUploadScore(int score, ScoreType scoreType, int playerDID) {
		reqType = RequestType.UploadScore;
		DragonScoreUploadUp input = new DragonScoreUploadUp();
		input.did = playerDID;
		input.scoreType = scoreType;
		input.score = score;
		input.ur = Globals.sp.options.userrr;
		input.gid = Globals.sp.menuAdminBehavior.sceneCode.name;
		string jsonString = JsonWriter.Serialize(input);
		SendRequest(jsonString);
	}

	/// <summary>
	/// sends all scores
	/// </summary>
	public void RequestUpdateAllScores() {
		reqType = RequestType.UpdateAllScores;
		DragonAllScoresUpdateUp input = new DragonAllScoresUpdateUp();
		input.did = Globals.sp.options.currentPlayerDID;
		AllGameStats stats = Globals.sp.savegame.allGameStats;
		input.ak = stats.arcadeModeZombiesKilledInOneRound;
		input.ars = stats.arcadeModeScoreInOneGame;
		input.wk = stats.waveModeZombiesKilledInOneRound;
		input.ws = stats.waveModeScoreInOneGame;
		input.ck = stats.crossingModeZombiesKilledInOneRound;
		input.cs = stats.crossingModeScoreInOneGame;
		input.sk = stats.slaughterModeZombiesKilledInOneRound;
		input.ss = stats.slaughterModeScoreInOneGame;
		input.ur = Globals.sp.options.userrr;
		input.gid = Globals.sp.menuAdminBehavior.sceneCode.name;
		string jsonString = JsonWriter.Serialize(input);
		SendRequest(jsonString);
	}

	public void RequestEnterInvite(string inviteID) {
		reqType = RequestType.EnterInvite;
		// inviteID must not be null. Without a player id or a full-length invite, no request is
		// sent and the handler is not called.
		if (Globals.sp.options.currentPlayerDID == -1 || inviteID.Length < InviteIdLength) return;
		DragonInviteUp input = new DragonInviteUp();
		input.did = Globals.sp.options.currentPlayerDID;
		input.inviteID = inviteID;
		input.ur = Globals.sp.options.userrr;
		input.gid = Globals.sp.menuAdminBehavior.sceneCode.name;
		string jsonString = JsonWriter.Serialize(input);
		SendRequest(jsonString);
	}

	public void RequestCheckInvite() {
		reqType = RequestType.CheckInvite;
		if (Globals.sp.options.currentPlayerDID == -1) return;
		DragonCheckInviteUp input = new DragonCheckInviteUp();
		input.did = Globals.sp.options.currentPlayerDID;
		input.ur = Globals.sp.options.userrr;
		input.gid = Globals.sp.menuAdminBehavior.sceneCode.name;
		string jsonString = JsonWriter.Serialize(input);
		SendRequest(jsonString);
	}

	/// <summary>
	/// private method to set up the server request and add all of the required data to the request
	/// also starts the web request and response checker
	/// </summary>
	/// <param name="jsonString"> data in a json formatted string </param>
	private void SendRequest(string jsonString) {
		WWWForm form = new WWWForm();
		jsonString = Globals.sp.facebookBehavior.CleanString(jsonString);
		// An empty cleaned string aborts silently, and responseHandler is never called for this
		// request.
		if (jsonString == string.Empty)
			return;
		form.AddField(KeyNameReqType, (int)reqType);
		form.AddField(KeyNameReqData, jsonString);
		www = new WWW(RequestURL, form);
		// WaitForResponse measures its timeout from this timestamp.
		timeLastRequestSent = DateTime.Now;
		Globals.sp.adminBehavior.StartCoroutine(WaitForResponse(www));
	}

	/// <summary>
	/// Parses id to uint format.
	/// </summary>
	/// <param name="uid"></param>
	/// <returns></returns>
	private string ParseUid(string uid, int first, int second) {
		// Takes the last "first" characters (reading "second" of them), parses them and the rest
		// as numbers, and returns rest + tail * second - 184, plus 2659 when first and second
		// differ. With 3, 3 and "1234567890": 1234567 + 890 * 3 - 184 = 1237053. uid must hold at
		// least "first" characters, or Substring throws.
		string sCC = uid.Substring(uid.Length - first, second);
		uid = uid.Remove(uid.Length - first, second);
		long iC = 0;
		int iC1 = 0;
		// A failed parse leaves its value at 0 rather than throwing.
		long.TryParse(uid, out iC);
		int.TryParse(sCC, out iC1);
		iC += iC1 * second;
		iC -= 184;
		if (first == second)
			uid = iC.ToString();
		else
			uid = (iC + 2659).ToString();
		return uid;
	}

	/// <summary>
	/// responder function that checks for a responses from the servers
	/// </summary>
	private IEnumerator WaitForResponse(WWW www) {
		// Polls every 0.15 s and gives up after 10 s, reporting TimeoutError as an error.
		TimeSpan timeout = new TimeSpan(0, 0, 10);
		while (true) {
			// if the www connection comes back
			if (www != null && www.isDone) {
				// if there was an error with the connection, report it
				if (www.error != null)
					responseHandler(www.error, true);
				else
					responseHandler(OpenResponse(www.text, "RESPONSE_KEY_PLACEHOLDER"), false);	// decrypt the server response and send it to the handler method
				// clean up.
				www.Dispose();
				www = null;
				break;
			}
			// if the timeout period has been exceeded
			else if (DateTime.Now - timeLastRequestSent > timeout) {
				www.Dispose();
				www = null;
				responseHandler(TimeoutError, true);
				break;
			}
			// wait a little.
			yield return new WaitForSeconds(0.15f);
		}
	}

	/// <summary>
	/// method to decrypt the server response and format it for input into jsonString
	/// </summary>
	/// <param name="text"></param>
	/// <param name="passPhrase"></param>
	/// <returns></returns>
	public string OpenResponse(string text, string passPhrase) {
		string returned = string.Empty;
		// text must not be null. Any failure below also yields an empty string, so callers cannot
		// tell a bad response from an empty one.
		if (text.Length == 0) return string.Empty;
		try {
			byte[] encrypted = Convert.FromBase64String(text);
			// The key and IV come from the same passphrase-plus-salt bytes. SHA-256 gives a
			// 32-byte key, and MD5 gives a 16-byte IV matching Rijndael's default 128-bit block.
			byte[] input = Encoding.ASCII.GetBytes(passPhrase + "SALT_PLACEHOLDER");
			SHA256Managed sha = new SHA256Managed();
			byte[] pass = sha.ComputeHash(input);
			MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
			byte[] IV = md5Hasher.ComputeHash(input);
			Rijndael rm = Rijndael.Create();
			returned = Encoding.ASCII.GetString(rm.CreateDecryptor(pass, IV).TransformFinalBlock(encrypted, 0, encrypted.Length));
		} catch (Exception) {
			return string.Empty;
		}
		return returned;
	}

	/// <summary>
	/// Returns false only when a test is already running, and the new callbacks are then ignored.
	/// With no network at all, InternetUnavailable(true) runs at once; a failed or timed-out test
	/// passes false instead.
	/// </summary>
	public static bool CheckServerConnection(Action InternetAvailable, Action<bool> InternetUnavailable) {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			InternetUnavailable(true);
			return true;
		}
		if (wwwTestConnection != null) return false;
		InternetAvailableMethod = InternetAvailable;
		InternetUnavailableMethod = InternetUnavailable;
		wwwTestConnection = new WWW(RequestSite);
		Globals.sp.adminBehavior.StartCoroutine(TestConnectionWaitForResponse());
		return true;
	}

	/// <summary>
	/// responder function that checks for a responses from the servers
	/// </summary>
	private static IEnumerator TestConnectionWaitForResponse() {
		// The wait grows by 0.01 s per pass up to 0.08 s, and the test fails after 5 s.
		TimeSpan timeout = new TimeSpan(0, 0, 5);
		DateTime timeStart = DateTime.Now;
		float counter = 0;
		while (true) {
			// if the www connection comes back
			if (wwwTestConnection != null && wwwTestConnection.isDone) {
				// if there was an error with the connection, report it
				if (wwwTestConnection.error != null) {
					InternetUnavailableMethod(false);
				} else {
					InternetAvailableMethod();
				}
				wwwTestConnection.Dispose();
				wwwTestConnection = null;
				break;
			}
			// if the timeout period has been exceeded
			else if (DateTime.Now - timeStart > timeout) {
				wwwTestConnection.Dispose();
				wwwTestConnection = null;
				InternetUnavailableMethod(false);
				break;
			}
			// wait a little. wait progressively longer in lag situations so that the game performance isnt slowed more.
			if (counter < 8) counter++;
			yield return new WaitForSeconds(0.01f * counter);
		}
	}

	#endregion Methods
}
