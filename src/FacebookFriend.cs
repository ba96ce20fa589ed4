/*
 * Record of one friend's identity and per-mode kill and score totals, read and written by JsonFx;
 * listObject is left out of JSON.
 */
using UnityEngine;
using JsonFx.Json;


public class FacebookFriend
{
	[JsonIgnore]
	public GameObject listObject;
	
	public string uid;
	public string name;
	public string pic_square;
	public int arcadeKills;
	public int arcadeScore;
	public int waveKills;
	public int waveScore;
	public int crossingKills;
	public int crossingScore;
	public int slaughterKills;
	public int slaughterScore;
	/// <summary>
	/// Stays -1 unless the data supplies a value.
	/// </summary>
	public int did = -1;

}
