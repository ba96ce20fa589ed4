using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Norvitia;
using UnityEngine;
using Xunit;

// The jobs that talk to the studio's servers, against the servers' stand-in (ServerFixture).
[Collection("Server")]
public class ServerTests : IDisposable
{
	const string Ann = "100004471183290", Ben = "100002573391790";
	readonly ServerFixture server;

	public ServerTests(ServerFixture server)
	{
		this.server = server;
		EtceteraAndroid.ShownAlerts.Clear();
		FlurryAndroid.LoggedEvents.Clear();
	}

	// The server's settings and the online values the tests change go back to the defaults (the same on both sides).
	public void Dispose()
	{
		server.ResetSettings();
	}

	static string Text(string key) => Globals.sp.GameTextCore.GetText(key);

	JObject Player(int did) => JArray.Parse(File.ReadAllText(server.PlayersPath)).Cast<JObject>().Single(p => (int)p["did"] == did);

	// The social bar's friend list: a clipped scroll panel with a grid, and the row prefab it fills it with.
	static void FriendList(DragonFacebookBehavior fb)
	{
		var scroll = new GameObject("Scroll Friends");
		scroll.transform.parent = fb.panelSocialBar2;
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<UIDraggablePanel>();
		fb.gridScrollFriends = new GameObject("Grid Friends").AddComponent<UIGrid>();
		fb.gridScrollFriends.transform.parent = scroll.transform;
		var prefabs = new GameObject("Social Prefabs");
		prefabs.SetActive(false);
		fb.prefabFacebookFriend = new GameObject("f-item");
		fb.prefabFacebookFriend.transform.parent = prefabs.transform;
		foreach (string label in new[] { "Friend Name", "Rank" })
		{
			var l = new GameObject(label).AddComponent<UILabel>();
			l.transform.parent = fb.prefabFacebookFriend.transform;
			l.font = new GameObject("Font").AddComponent<UIFont>();
			l.lineWidth = 200;
		}
		new GameObject("Friend Image").AddComponent<NorvitiaDownloadTexture>().transform.parent = fb.prefabFacebookFriend.transform;
	}

	// Scene Main, then Normal mode's play screen opened from the title screen as a player does.
	static MainScene.Objects PlayScreen()
	{
		var s = MainScene.Load();
		FriendList(Globals.sp.facebookBehavior);
		EngineHost.RunUntil(() => s.admin.gameState == AdminBehavior.GameState.Menu, 100);
		s.menu.ClickedPlay();
		EngineHost.RunFor(1.1f);
		MainScene.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		EngineHost.RunFor(1.5f);
		return s;
	}

	// The leaderboard as shown, left to right: rank and name label of each row.
	static string[] Rows()
	{
		Transform grid = Globals.sp.facebookBehavior.gridScrollFriends.transform;
		return grid.Cast<Transform>().Where(r => r.localScale == Vector3.one).OrderBy(r => r.localPosition.x)
			.Select(r => r.FindChild("Rank").GetComponent<UILabel>().text + " " + r.FindChild("Friend Name").GetComponent<UILabel>().text).ToArray();
	}

	// Signed in to Facebook, the play screen's "connect" button, stepped until the leaderboard shows everyone.
	static void Connect(string uid, string name, params (string, string, string)[] friends)
	{
		FacebookAndroid.TestSignIn(uid, name, friends);
		Globals.sp.facebookBehavior.ButtonConnectToFacebook();
		Assert.True(EngineHost.RunUntil(() => Rows().Length == friends.Length + 1));
	}

	[Fact]
	public void FacebookFriendsScoresAndInvitesGoThroughTheGameServer()
	{
		// Ann plays on her phone first: connecting registers her and sends her bests.
		string annPrefs = TestSupport.NewInstall();
		PlayScreen().All.arcadeModeZombiesKilledInOneRound = 120;
		Connect(Ann, "Ann");
		int annDid = Globals.sp.options.currentPlayerDID;
		string annCode = Globals.sp.options.inviteCode;
		EngineHost.ApplicationQuit();

		// Ben, her Facebook friend, on his phone: registered with the connect reward, Ann ranked above him.
		TestSupport.NewInstall();
		var s = PlayScreen();
		s.All.arcadeModeZombiesKilledInOneRound = 80;
		s.All.waveModeZombiesKilledInOneRound = 40;
		int pengs = Globals.sp.options.pengs;
		Connect(Ben, "Ben Hart", (Ann, "Ann", ""));
		int benDid = Globals.sp.options.currentPlayerDID;
		Assert.NotEqual(annDid, benDid);
		Assert.Equal(pengs + 5000, Globals.sp.options.pengs);
		string kills = Text("friends kills label");
		Assert.Equal(new[] { "[FFFF00]1. Ann\n" + kills + "120", "[FFFF00]2. Ben Hart\n" + kills + "80" }, Rows());

		// A new best is uploaded; the server also holds the bests Ben had when he connected.
		Globals.sp.facebookBehavior.UpdateHighscore(300, DragonCommon.ScoreType.ArcadeKills);
		Assert.True(EngineHost.RunUntil(() => Globals.sp.options.unfinishedScoreUpload_Score == 0));
		Assert.Equal(300, (int)Player(benDid)["arcadeKills"]);
		Assert.Equal(40, (int)Player(benDid)["waveKills"]);

		// Ben types Ann's invite code: with the server out of reach the game tells him it could not verify it; then it
		// gives him the invite reward and Ann a pending invite.
		Globals.sp.facebookBehavior.ButtonClickSocialPlus();
		UILabel input = s.playScreen.transform.FindChild("PanelInviteMessageBox").FindChild("InputInvite").FindChild("Label").GetComponent<UILabel>();
		input.text = annCode.ToLowerInvariant();
		Globals.sp.facebookBehavior.OnInputSubmitInvite();
		EngineHost.RunFor(0.3f);
		pengs = Globals.sp.options.pengs;
		ServerFixture.Proxy.Address = ServerFixture.Closed;
		try
		{
			Globals.sp.facebookBehavior.ButtonValidateCode();
			Assert.True(EngineHost.RunUntil(() => EtceteraAndroid.ShownAlerts.Count > 0));
			Assert.Equal(Text("error verify invite"), EtceteraAndroid.ShownAlerts.Last().Message);
		}
		finally { ServerFixture.Proxy.Address = server.Url; }
		Globals.sp.facebookBehavior.ButtonValidateCode();
		Assert.True(EngineHost.RunUntil(() => EtceteraAndroid.ShownAlerts.Count > 1));
		Assert.Equal(Text("invite is verified").Replace("#", "5,000"), EtceteraAndroid.ShownAlerts.Last().Message);
		Assert.Equal(pengs + 5000, Globals.sp.options.pengs);
		Assert.Equal(1, (int)Player(annDid)["pend_inv"]);
		Assert.Empty(EngineHost.Exceptions);

		// Ann's game back from the background: the server's pending invite becomes coins.
		TestSupport.Restart(annPrefs);
		MainScene.Load();
		pengs = Globals.sp.options.pengs;
		EngineHost.ApplicationPause(true);
		EngineHost.ApplicationPause(false);
		Assert.True(EngineHost.RunUntil(() => Globals.sp.options.pengs == pengs + 5000));
		Assert.Equal(0, Globals.sp.options.pendInvs);
		Assert.Equal(0, (int)Player(annDid)["pend_inv"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OnlineOptionsFromTheServerAreSetAndSaved()
	{
		TestSupport.NewInstall();
		server.Set("option.inv_value", "750");
		server.Set("option.rewardConnectFB", "1234");
		server.Set("option.newFeature", "1");
		MainScene.Load();
		Assert.True(EngineHost.RunUntil(() => OnlineOptions.inv_value == 750));
		Assert.Equal(1234, OnlineOptions.rewardConnectFB);
		Assert.Equal(750, PlayerPrefs.GetInt("s.ooptions.inv_value"));
		Assert.Equal(1234, PlayerPrefs.GetInt("s.ooptions.rewardConnectFB"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnOptionsReplyWithNoPairsKeepsTheValuesAndSavesThem()
	{
		TestSupport.NewInstall();
		foreach (string line in File.ReadAllLines(server.SettingsPath).Where(l => l.StartsWith("option.")))
			server.Set(line.Split('=')[0], "");
		MainScene.Load();
		Assert.True(EngineHost.RunUntil(() => PlayerPrefs.HasKey("s.ooptions.inv_value")));
		Assert.Equal(5000, PlayerPrefs.GetInt("s.ooptions.inv_value"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Two requests on one connection are each answered; a friends list whose first slot is empty is still sent.
	[Fact]
	public void EachRequestOfAConnectionIsAnswered()
	{
		TestSupport.NewInstall();
		MainScene.Load();
		var failed = new System.Collections.Generic.List<bool>();
		var connection = new DragonConnection((text, error) => failed.Add(error));
		connection.RequestFriendsIdAndScores(new[] { null, new FacebookFriend { uid = Ann, did = -1 } });
		connection.RequestUpdateAllScores();
		Assert.True(EngineHost.RunUntil(() => failed.Count == 2));
		Assert.Equal(new[] { false, false }, failed);
		Assert.Empty(EngineHost.Exceptions);
	}

	class Faulty : MonoBehaviour
	{
		public string message;
		void Update() { if (message != null) throw new InvalidOperationException(message); }
	}

	[Fact]
	public void ExceptionsReachTheErrorLogOnceEachUpToTheLimit()
	{
		TestSupport.NewInstall();
		TestSupport.LoadSceneLogo();
		// Complete lines only: the server may be appending one.
		JObject[] Reports() => File.Exists(server.ErrorLogPath) ? File.ReadAllText(server.ErrorLogPath).Split('\n').SkipLast(1).Select(JObject.Parse).ToArray() : new JObject[0];
		int before = Reports().Length;
		var faulty = new GameObject("Faulty").AddComponent<Faulty>();
		for (int i = 0; i < 7; i++)
		{
			faulty.message = "boom " + i;
			EngineHost.Step(2);
		}
		faulty.message = null;
		Assert.Equal(14, EngineHost.Exceptions.Count);
		Assert.True(EngineHost.RunUntil(() => Reports().Length == before + NorvitiaExceptionHandler.LIMIT_CRASHES));
		EngineHost.RunFor(1f);
		JObject[] sent = Reports().Skip(before).ToArray();
		Assert.Equal(Enumerable.Range(0, 5).Select(i => "InvalidOperationException: boom " + i), sent.Select(r => (string)r["Error"]).Order());
		Assert.Contains("Faulty.Update", (string)sent[0]["StackTrace"]);
		Assert.Equal("Scene Logo", (string)sent[0]["LoadedLevelName"]);
	}

	[Fact]
	public void ASharedPostEarnsTheDailyRewardOncePerServerDate()
	{
		TestSupport.NewInstall();
		var s = PlayScreen();
		Connect("100003318845512", "Cara");
		server.Set("time.fixed", "2026-03-01T10:00");
		int pengs = Globals.sp.options.pengs;
		void Share(int alerts)
		{
			s.playScreen.ButtonShareToFacebook();
			Assert.True(EngineHost.RunUntil(() => EtceteraAndroid.ShownAlerts.Count == alerts));
		}
		Share(1);
		Assert.Equal(pengs + 2000, Globals.sp.options.pengs);
		Assert.Equal(Text("thanks sharing message").Replace("#", "14").Replace("$", "2,000"), EtceteraAndroid.ShownAlerts.Last().Message);
		Assert.Equal("Got Daily Bonus", FlurryAndroid.LoggedEvents.Last(e => e.Name == "Sent Twitter - Kills").Parameters["Result"]);
		server.Set("time.fixed", "2026-03-01T23:00");
		Share(2);
		Assert.Equal(pengs + 2000, Globals.sp.options.pengs);
		Assert.Equal(Text("thanks sharing message nobonus").Replace("#", "1"), EtceteraAndroid.ShownAlerts.Last().Message);
		server.Set("time.fixed", "2026-03-02T08:00");
		Share(3);
		Assert.Equal(pengs + 4000, Globals.sp.options.pengs);
		Assert.Equal("20260302", Globals.sp.options.forrigeGang);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void APromoShowsOncePerIdAndTheRateAndMoreGamesLinksOpenTheStore()
	{
		TestSupport.NewInstall();
		server.Set("promo.id", "Spring26");
		server.Set("promo.title", "New arena!");
		server.Set("promo.message", "The temple is open.\\nPlay now?");
		server.Set("promo.url", "market://details?id=com.example.temple");
		server.Set("option.showrating", "1");
		var s = MainScene.Load();
		NorvitiaNetwork network = NorvitiaNetwork.Instance;
		Assert.True(EngineHost.RunUntil(() => OnlineOptions.showrating == 1));

		// This start made the first check; the fourth asks the feed. The message shows, "Yes" opens its link, and it
		// shows not again within the hour nor later with the same id. A new id shows; "No" opens nothing.
		Assert.Equal(1, PlayerPrefs.GetInt(NorvitiaNetwork.PROMOUSAGE_KEY));
		for (int i = 0; i < 3; i++) network.CheckForNewMessage();
		Assert.True(EngineHost.RunUntil(() => EtceteraAndroid.ShownAlerts.Count == 1));
		Assert.Equal(("New arena!", "The temple is open.\nPlay now?", "Yes", "No"), EtceteraAndroid.ShownAlerts[0]);
		EtceteraAndroidManager.TestAnswerAlert("Yes");
		network.CheckForNewMessage();
		PlayerPrefs.SetString(NorvitiaNetwork.LASTSHOWN_PROMOUSAGE_KEY, DateTime.Now.AddHours(-2).Ticks.ToString());
		network.CheckForNewMessage();
		EngineHost.RunFor(3f);
		Assert.Single(EtceteraAndroid.ShownAlerts);
		server.Set("promo.id", "Summer26");
		network.CheckForNewMessage();
		Assert.True(EngineHost.RunUntil(() => EtceteraAndroid.ShownAlerts.Count == 2));
		EtceteraAndroidManager.TestAnswerAlert("No");
		Assert.Equal(new[] { "market://details?id=com.example.temple" }, EngineHost.OpenedUrls);

		// The fifth finished game asks for a rating; "yes" opens the store page. "More games" opens the studio's list.
		for (int i = 0; i < 5; i++) network.AskRate(true);
		Assert.True(s.menu.TransformPanelMessageBox.gameObject.activeInHierarchy);
		s.menu.TheMessageBoxBehaviour.gameObject.SendMessage("ButtonYes");
		s.menu.ClickMoreGames();
		Assert.Equal(new[] { "market://details?id=com.example.temple", NorvitiaNetwork.ASKRATE_URL_ANDROID, NorvitiaNetwork.MOREGAMES_URL_ANDROID }, EngineHost.OpenedUrls);
		Assert.Equal("Tapped - More Games", FlurryAndroid.LoggedEvents.Last().Name);
		Assert.Empty(EngineHost.Exceptions);
	}
}
