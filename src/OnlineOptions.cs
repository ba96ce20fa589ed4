/*
 * Keeps ten static integer settings that start at built-in defaults and can be replaced from a
 * server. Load restores the last saved values. Update posts a form to the server and starts a
 * polling coroutine. On a reply without error, the coroutine parses the text into the static
 * fields and then Save writes every field back. A failed or timed-out request leaves the fields as
 * they were.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Norvitia;

public class OnlineOptions {
	// Update

	private static string url = "http://options.example/update.aspx";
	/// <summary>
	/// Shared between Update and the coroutine. The coroutine disposes it and sets it to null when
	/// it ends, whether the reply arrived or the 20-second limit passed.
	/// </summary>
	private static WWW www;

	/// <summary>
	/// Built-in defaults, used until Load finds saved values or a server reply replaces them. The
	/// fields are public, so other code reads the current value directly.
	/// </summary>
	public static int inv_value = 5000;
	public static int rewardConnectFB = 5000;
	public static int rewardShareDaily = 2000;
	public static int rewardBuyer = 10000;
	
	public static int allowFB = 1;
	public static int showad1 = 1;
	public static int showad2 = 1;
	public static int showad3 = 1;
	public static int showrating = 0;
	public static int rewardUser = 5000;

	/// <summary>
	/// Returns at once. The reply is handled later by WaitForResponse, which runs as a coroutine on
	/// Globals.sp.adminBehavior, so that object has to be in place for the update to finish.
	/// </summary>
	public static void Update() {
		WWWForm form = new WWWForm();
		form.AddField("Key", "YOUR_PULL_DATA_KEY");
		// The platform enum is sent as its integer value.
		form.AddField("Platform", (int)NorvitiaPlatform.platformType);
		
		www = new WWW(url, form);
		Globals.sp.adminBehavior.StartCoroutine(WaitForResponse());
	}

	private static IEnumerator WaitForResponse() {
		// Polls every 0.25 seconds instead of blocking. After 20 seconds without completion the
		// request is dropped and the settings stay unchanged.
		TimeSpan timeout = new TimeSpan(0,0,20);
		DateTime startTime = DateTime.Now;
		while (true) {
			if(www!=null && www.isDone) {
				if(www.error != null) {
					Debug.Log("OnlineOptions failed: " + www.error);
				} else {
					// Parsing comes before Save, so only values from a reply that arrived without
					// error reach the save.
					ParseText(www.text);
					Save();
				}
				www.Dispose();
				www = null;
				break;
			}
			if (DateTime.Now - startTime > timeout) {
				www.Dispose();
				www = null;
				break;
			}

			yield return new WaitForSeconds(0.25f);
		}
	}

	// !Update

	private static Dictionary<string, int> cd;

	/// <summary>
	/// Expects "key=value" pairs split by ';', each side trimmed, e.g. "showad1 =
	/// 0;rewardUser=3000;" sets showad1 to 0 and rewardUser to 3000. Pairs with an empty key or
	/// value, or without '=', are skipped.
	/// </summary>
	static void ParseText(string text) {
		int index = 0;
		bool done = false;
		while (!done) {
			// For "a=1;b" the first pass reads "a=1" (index 0 up to the ';' at 3). The second pass
			// reads "b", which has no '=' and is skipped.
			int newindex = text.IndexOf(";", index);
			if (newindex == -1) {
				newindex = text.Length;
			}

			string key = text.Substring(index, newindex - index);
			string value = key;

			// With no '=', IndexOf gives -1, Math.Max turns it into 0 and the key becomes empty,
			// so the pair is dropped. With "k=a=b" the first '=' splits it into key "k" and value
			// "a=b".
			key = key.Substring(0, Math.Max(key.IndexOf("="), 0)).Trim();
			value = value.Substring(value.IndexOf("=")+1).Trim();
			
			if(key != null && key.Length > 0 && 
			   value != null && value.Length > 0) {
				RetrieveValue(key, value);
			}
			
			// Moves past the ';' that ended this pair. The loop stops once no text follows.
			index = text.IndexOf(";", index);
			if (index == -1) {
				done = true;
			} else {
				index += 1;
				if (index >= text.Length) {
					done = true;
				}
			}
		}
	}

	/// <summary>
	/// Any text int.TryParse rejects, such as "abc" or a number beyond the int range, yields 0. A
	/// bad value therefore overwrites the setting with 0 rather than keeping the old one.
	/// </summary>
	static int TryParseInt(string s) {
		int n;
		bool isNumeric = int.TryParse(s, out n);
		
		if (isNumeric)
			return n;
		return 0;
	}
	
	/// <summary>
	/// Unknown keys are only logged. If a key appears twice in one reply, the later value wins,
	/// because each pair is applied as soon as it is read.
	/// </summary>
	static void RetrieveValue(string key, string value) {
		switch(key){
		case "inv_value": inv_value = TryParseInt(value); break;
		case "rewardConnectFB": rewardConnectFB = TryParseInt(value); break;
		case "rewardShareDaily": rewardShareDaily = TryParseInt(value); break;
		case "allowFB": allowFB = TryParseInt(value); break;
		case "rewardBuyer": rewardBuyer = TryParseInt(value); break;
		case "showad1": showad1 = TryParseInt(value); break;
		case "showad2": showad2 = TryParseInt(value); break;
		case "showad3": showad3 = TryParseInt(value); break;
		case "showrating": showrating = TryParseInt(value); break;
		case "rewardUser": rewardUser = TryParseInt(value); break;

		default: Debug.Log("Invalid Update: " + key + ": " + value); break;
		}
	}
	
	/// <summary>
	/// Writes all ten settings, whether or not the reply named them, under "s.ooptions." keys that
	/// Load reads on a later run.
	/// </summary>
	static void Save() {
		Globals.sp.savegame.save.SetInt("s.ooptions.inv_value", inv_value, true);
		Globals.sp.savegame.save.SetInt("s.ooptions.rewardConnectFB", rewardConnectFB, true);
		Globals.sp.savegame.save.SetInt("s.ooptions.rewardShareDaily", rewardShareDaily, true);
		Globals.sp.savegame.save.SetInt("s.ooptions.rewardBuyer", rewardBuyer, true);
		Globals.sp.savegame.save.SetInt("s.ooptions.allowFB", allowFB, true);
		Globals.sp.savegame.save.SetInt("s.ooptions.showad1", showad1, true);
		Globals.sp.savegame.save.SetInt("s.ooptions.showad2", showad2, true);
		Globals.sp.savegame.save.SetInt("s.ooptions.showad3", showad3, true);
		Globals.sp.savegame.save.SetInt("s.ooptions.showrating", showrating, true);
		Globals.sp.savegame.save.SetInt("s.ooptions.rewardUser", rewardUser, true);
	}
	
	/// <summary>
	/// Each current field is passed as the default, so a key that was never saved keeps its
	/// built-in value.
	/// </summary>
	public static void Load() {
		inv_value = Globals.sp.savegame.save.GetInt("s.ooptions.inv_value", inv_value, false, false, false);
		rewardConnectFB = Globals.sp.savegame.save.GetInt("s.ooptions.rewardConnectFB", rewardConnectFB, false, false, false);
		rewardShareDaily = Globals.sp.savegame.save.GetInt("s.ooptions.rewardShareDaily", rewardShareDaily, false, false, false);
		rewardBuyer = Globals.sp.savegame.save.GetInt("s.ooptions.rewardBuyer", rewardBuyer, false, false, false);
		allowFB = Globals.sp.savegame.save.GetInt("s.ooptions.allowFB", allowFB, false, false, false);
		showad1 = Globals.sp.savegame.save.GetInt("s.ooptions.showad1", showad1, false, false, false);
		showad2 = Globals.sp.savegame.save.GetInt("s.ooptions.showad2", showad2, false, false, false);
		showad3 = Globals.sp.savegame.save.GetInt("s.ooptions.showad3", showad3, false, false, false);
		showrating = Globals.sp.savegame.save.GetInt("s.ooptions.showrating", showrating, false, false, false);
		rewardUser = Globals.sp.savegame.save.GetInt("s.ooptions.rewardUser", rewardUser, false, false, false);
	}
}
