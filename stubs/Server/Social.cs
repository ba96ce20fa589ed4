// Stand-in for the studio's servers: the social server behind req_social.aspx (players, scores, invites) and its encoding.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Answer base64-decodes and AES-decrypts ReqData with a key and IV hashed from the request key,
/// dispatches the JSON by RequestType to one handler under a lock on the player list, and encrypts
/// the reply with the response key. A decryption, base64 or JSON failure, or an unknown type,
/// yields null. Players are found by did together with the ur number handed out at registration, so
/// a request with a wrong ur counts as an unknown player. Each change is written back to the
/// players file at once. Scores only rise: an upload keeps the larger of old and new. An entered
/// invite code marks the player invited once and adds one pending invite to the code's owner, which
/// Register or CheckInvite reports and resets to zero.
/// </summary>
public enum RequestType { None = 0, GetDBidAndScores = 1, RegisterNewPlayer = 3, UploadScore = 4, EnterInvite = 5, CheckInvite = 6, UpdateAllScores = 7 }
public enum ScoreType { ArcadeKills, ArcadeScore, WaveKills, WaveScore, CrossingKills, CrossingScore, SlaughterKills, SlaughterScore }
public enum DragonError { None = 0, ErrorStoringUploadedScore = 1 }

public class DragonDBIDDataUp { public int riq; public int did; public string uid; public string gid; public int ur; public int cdid; }
public class DragonDBIDDataDown { public int riq; public int did; public string invite; public int ur; public int is_invited; public int pend_inv; public int unreg; }
public class DragonAllScoresUpdateUp { public int did; public int ur; public string gid; public int ak; public int ars; public int wk; public int ws; public int ck; public int cs; public int sk; public int ss; }
public class DragonAllScoresUpdateDown { public int ak; public int ars; public int wk; public int ws; public int ck; public int cs; public int sk; public int ss; }
public class DragonScoreUploadUp { public int did; public int score; public ScoreType scoreType; public string gid; public int ur; }
public class DragonScoreUploadDown { public DragonError errorCode; }
public class DragonInviteUp { public int did; public string inviteID; public string gid; public int ur; }
public class DragonInviteDown { public int did; }
public class DragonCheckInviteUp { public int did; public string gid; public int ur; }
public class DragonDBGetScoresDown { public int riq; public int did; public int arcadeKills; public int arcadeScore; public int waveKills; public int waveScore; public int crossingKills; public int crossingScore; public int slaughterKills; public int slaughterScore; }

public class Player
{
	public int did;
	public string uid;
	public int ur;
	public string invite;
	public int is_invited;
	public int pend_inv;
	public int arcadeKills, arcadeScore, waveKills, waveScore, crossingKills, crossingScore, slaughterKills, slaughterScore;
}

public class Social
{
	public const string BadPlayer = "IDOURCN";
	const string CodeChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
	static readonly JsonSerializerOptions ReadOptions = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
	static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { IncludeFields = true };
	static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	readonly Settings settings;
	readonly string path;
	readonly List<Player> players;

	public Social(Settings settings, string path)
	{
		this.settings = settings;
		this.path = path;
		players = File.Exists(path) ? JsonSerializer.Deserialize<List<Player>>(File.ReadAllText(path), FileOptions) : new List<Player>();
	}

	string RequestKey => settings.Get("social.request_key") ?? "CleanedObject";
	string ResponseKey => (settings.Get("social.response_key") ?? "RESPONSE_KEY_PLACEHOLDER") + (settings.Get("social.response_salt") ?? "SALT_PLACEHOLDER");

	static string Crypt(string text, string pass, bool encrypt)
	{
		byte[] p = Encoding.ASCII.GetBytes(pass);
		using Aes aes = Aes.Create();
		ICryptoTransform t = encrypt ? aes.CreateEncryptor(SHA256.HashData(p), MD5.HashData(p)) : aes.CreateDecryptor(SHA256.HashData(p), MD5.HashData(p));
		byte[] data = encrypt ? Encoding.ASCII.GetBytes(text) : Convert.FromBase64String(text);
		byte[] result = t.TransformFinalBlock(data, 0, data.Length);
		return encrypt ? Convert.ToBase64String(result) : Encoding.ASCII.GetString(result);
	}

	public string Answer(int type, string reqData)
	{
		try
		{
			string json = Crypt((reqData ?? "").Replace(' ', '+'), RequestKey, false);
			string reply;
			lock (players) reply = Answer((RequestType)type, json);
			return reply == null ? null : Crypt(reply, ResponseKey, true);
		}
		catch (Exception e) when (e is CryptographicException || e is FormatException || e is JsonException)
		{
			return null;
		}
	}

	static T Read<T>(string json) => JsonSerializer.Deserialize<T>(json, ReadOptions);
	static string Write(object o) => JsonSerializer.Serialize(o, WriteOptions);

	string Answer(RequestType type, string json)
	{
		switch (type)
		{
			case RequestType.GetDBidAndScores: return FriendsScores(Read<DragonDBIDDataUp[]>(json));
			case RequestType.RegisterNewPlayer: return Register(Read<DragonDBIDDataUp>(json));
			case RequestType.UploadScore: return UploadScore(Read<DragonScoreUploadUp>(json));
			case RequestType.EnterInvite: return EnterInvite(Read<DragonInviteUp>(json));
			case RequestType.CheckInvite: return CheckInvite(Read<DragonCheckInviteUp>(json));
			case RequestType.UpdateAllScores: return UpdateAllScores(Read<DragonAllScoresUpdateUp>(json));
			default: return null;
		}
	}

	Player Find(int did, int ur) => players.FirstOrDefault(p => p.did == did && p.ur == ur);

	void Save() => File.WriteAllText(path, JsonSerializer.Serialize(players, FileOptions));

	static ref int Score(Player p, int type)
	{
		switch ((ScoreType)type)
		{
			case ScoreType.ArcadeKills: return ref p.arcadeKills;
			case ScoreType.ArcadeScore: return ref p.arcadeScore;
			case ScoreType.WaveKills: return ref p.waveKills;
			case ScoreType.WaveScore: return ref p.waveScore;
			case ScoreType.CrossingKills: return ref p.crossingKills;
			case ScoreType.CrossingScore: return ref p.crossingScore;
			case ScoreType.SlaughterKills: return ref p.slaughterKills;
			default: return ref p.slaughterScore;
		}
	}

	string Register(DragonDBIDDataUp up)
	{
		if (string.IsNullOrEmpty(up.uid)) return Write(new[] { new DragonDBIDDataDown { riq = up.riq, did = -2 } });
		Player p = players.FirstOrDefault(x => x.uid == up.uid);
		int unreg = 0;
		if (p == null)
		{
			string code;
			do code = new string(Enumerable.Range(0, 6).Select(_ => CodeChars[Random.Shared.Next(CodeChars.Length)]).ToArray());
			while (players.Any(x => x.invite == code));
			p = new Player { did = players.Count == 0 ? 1 : players.Max(x => x.did) + 1, uid = up.uid, ur = Random.Shared.Next(100000, 1000000), invite = code };
			players.Add(p);
			unreg = 1;
		}
		var down = new DragonDBIDDataDown { riq = up.riq, did = p.did, invite = p.invite, ur = p.ur, is_invited = p.is_invited, pend_inv = p.pend_inv, unreg = unreg };
		p.pend_inv = 0;
		Save();
		return Write(new[] { down });
	}

	string FriendsScores(DragonDBIDDataUp[] ups)
	{
		if (ups.Length == 0 || ups[0] == null || Find(ups[0].cdid, ups[0].ur) == null) return BadPlayer;
		var downs = new List<DragonDBGetScoresDown>();
		foreach (DragonDBIDDataUp up in ups)
		{
			Player p = up == null ? null : players.FirstOrDefault(x => up.did >= 0 ? x.did == up.did : x.uid == up.uid);
			if (p != null)
				downs.Add(new DragonDBGetScoresDown { riq = up.riq, did = p.did, arcadeKills = p.arcadeKills, arcadeScore = p.arcadeScore, waveKills = p.waveKills, waveScore = p.waveScore,
					crossingKills = p.crossingKills, crossingScore = p.crossingScore, slaughterKills = p.slaughterKills, slaughterScore = p.slaughterScore });
		}
		return Write(downs);
	}

	string UploadScore(DragonScoreUploadUp up)
	{
		Player p = Find(up.did, up.ur);
		if (p == null || up.scoreType < ScoreType.ArcadeKills || up.scoreType > ScoreType.SlaughterScore)
			return Write(new DragonScoreUploadDown { errorCode = DragonError.ErrorStoringUploadedScore });
		ref int score = ref Score(p, (int)up.scoreType);
		score = Math.Max(score, up.score);
		Save();
		return Write(new DragonScoreUploadDown { errorCode = DragonError.None });
	}

	string UpdateAllScores(DragonAllScoresUpdateUp up)
	{
		Player p = Find(up.did, up.ur);
		if (p == null) return BadPlayer;
		int[] sent = { up.ak, up.ars, up.wk, up.ws, up.ck, up.cs, up.sk, up.ss };
		for (int i = 0; i < sent.Length; i++)
			Score(p, i) = Math.Max(Score(p, i), sent[i]);
		Save();
		return Write(new DragonAllScoresUpdateDown { ak = p.arcadeKills, ars = p.arcadeScore, wk = p.waveKills, ws = p.waveScore, ck = p.crossingKills, cs = p.crossingScore, sk = p.slaughterKills, ss = p.slaughterScore });
	}

	string EnterInvite(DragonInviteUp up)
	{
		Player p = Find(up.did, up.ur);
		string code = (up.inviteID ?? "").Trim().ToUpperInvariant();
		Player inviter = players.FirstOrDefault(x => x.invite == code);
		if (p == null) return Write(new DragonInviteDown { did = 2 });
		if (p.is_invited == 1) return Write(new DragonInviteDown { did = 1 });
		if (inviter == null || inviter == p) return Write(new DragonInviteDown { did = 2 });
		p.is_invited = 1;
		inviter.pend_inv++;
		Save();
		return Write(new DragonInviteDown { did = 0 });
	}

	string CheckInvite(DragonCheckInviteUp up)
	{
		Player p = Find(up.did, up.ur);
		if (p == null) return BadPlayer;
		int pending = p.pend_inv;
		p.pend_inv = 0;
		if (pending > 0) Save();
		return pending.ToString();
	}
}
