/*
 * Holds the constants, enums and plain data classes shared by the score and invite requests, along
 * with a check of which request types count as valid.
 */
using UnityEngine;

public class DragonCommon
{
	public const string KeyNameReqType = "ReqType"; //common parameter 
	public const string KeyNameReqData = "ReqData"; //common parameter 
	
	public const int InviteIdLength = 6;
	
	/// <summary>
	/// Accepts the six named request types other than None; None, or any other integer cast to
	/// RequestType, returns false.
	/// </summary>
	public static bool IsValidRequestType(RequestType type)
	{
		switch (type)
		{
		case RequestType.GetDBidAndScores :
			return true;
		case RequestType.RegisterNewPlayer:
			return true;
		case RequestType.UploadScore:
			return true;			
		case RequestType.EnterInvite:
			return true;
		case RequestType.CheckInvite:
			return true;
		case RequestType.UpdateAllScores:
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Value 2 is not used.
	/// </summary>
	public enum RequestType 
	{
		None=0,
		GetDBidAndScores=1,
		RegisterNewPlayer=3,
		UploadScore=4,
		EnterInvite=5,
		CheckInvite=6,
		UpdateAllScores=7,
	}//RequestType
	
	/// <summary>
	/// One kills value and one score value for each of four modes; DragonScoreUploadUp carries one
	/// of these.
	/// </summary>
	public enum ScoreType 
	{
		ArcadeKills = 0,
		ArcadeScore = 1,
		WaveKills = 2,
		WaveScore = 3,
		CrossingKills = 4,
		CrossingScore = 5,
		SlaughterKills = 6,
		SlaughterScore = 7,
	}
	
	
	public enum DragonError 
	{
		None = 0,
		ErrorStoringUploadedScore = 1,
	}
	
	
	/// <summary>
	/// This class and the ones below hold only public fields, grouped by request, with names ending
	/// in Up or Down.
	/// </summary>
	public class DragonDBIDDataUp{
		public int riq;
		public int did;
		public string uid;
		public string gid;
		public int ur;
		public int cdid;
	}
	
	public class DragonDBIDDataDown{
		public int riq;
		public int did;
		public string invite;
		public int ur;
		public int is_invited;
		public int pend_inv;
		public int unreg;
	}
	
	//--------------------------Update All Scores------------------
	
	public class DragonAllScoresUpdateUp{
		public int did;
		public int ur;
		public string gid;
		public int ak;
		public int ars;
		public int wk;
		public int ws;
		public int ck;
		public int cs;
		public int sk;
		public int ss;
	}
	
	public class DragonAllScoresUpdateDown
	{
		public int ak;
		public int ars;
		public int wk;
		public int ws;
		public int ck;
		public int cs;
		public int sk;
		public int ss;
	}
	
	//--------------------------Score Upload-----------------------
	public class DragonScoreUploadUp{
		public int did;
		public int score;
		public ScoreType scoreType;
		public string gid;
		public int ur;
	}
	
	public class DragonScoreUploadDown{
		/// <summary>
		/// Reports the outcome of a score upload as a DragonError value.
		/// </summary>
		public DragonError errorCode;
	}
	
	//--------------------------Enter Invite-----------------------
	public class DragonInviteUp{
		public int did;
		public string inviteID;
		public string gid;
		public int ur;
	}
	public class DragonInviteDown{
		public int did;
	}
	
	//--------------------------Check Invite-----------------------
	public class DragonCheckInviteUp{
		public int did;
		public string gid;
		public int ur;
	}
	
	/// <summary>
	/// Carries a kills field and a score field for each of the four modes named in ScoreType.
	/// </summary>
	public class DragonDBGetScoresDown{
		public int riq;
		public int did;
		public int arcadeKills;
		public int arcadeScore;
		public int waveKills;
		public int waveScore;
		public int crossingKills;
		public int crossingScore;
		public int slaughterKills;
		public int slaughterScore;
	}
	
}
