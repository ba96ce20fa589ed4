/*
 * Persists the player's settings, coins and flags through NorvitiaSave by reflection over every
 * instance field of a supported type, private ones included, so adding such a field is enough to
 * save it. Enums are stored as ints. Save writes every field and then flushes PlayerPrefs. Load
 * reads every field, then pushes the loaded sound volume to the audio listener.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Norvitia
{
	// Settings, coins and flags. Every int, bool, float, string and enum field is saved under
	// "s.options." plus its name; a key not saved yet keeps the default below.
	public class Options
	{
		private const string prefixSave = "s.options.";
		private NorvitiaSave save;

		public int pengs = 0;

		public float musicVolume = 1f;
		/// <summary>
		/// Private but still saved, because GetSavedFields includes non-public fields; change it
		/// through SetSoundVolume so that AudioListener follows.
		/// </summary>
		private float soundVolume = 1f;
		public string language = "English";

		public bool showBloodSplats = true;
		public int bloodType = 0; // 0 red, 1 green, 2 none
		public bool allowAutoGfxChange = true;
		public bool enableFacebook = true;

		public bool firstLaunch = true;
		public bool isOldVersion = false;
		public bool haveBoughtCoins = false;
		public int buyerBonus = 0;

		public bool showAskRate = true;
		public int askRateCount = 0;

		public int currentPlayerDID = -1;
		public int userrr = 0;
		public string inviteCode = string.Empty;
		public int is_invited = 0;
		public int pendInvs = 0;
		public int unfinishedScoreUpload_Score = 0;
		/// <summary>
		/// Stored as the enum's number, so reordering DragonCommon.ScoreType changes what a saved
		/// value means.
		/// </summary>
		public DragonCommon.ScoreType unfinishedScoreUpload_Type = DragonCommon.ScoreType.ArcadeKills;
		public string forrigeGang = string.Empty;

		public int selectedArena = 0;
		public int selectedTrain = 0;
		public bool hasSelectedDifferentArena = false;
		public bool hasSelectedDifferentTrain = false;

		public bool shownMainTutorial = false;
		public bool shownTutorialRails = false;
		public bool shownTutorialPowerup = false;
		public bool shownTutorialDied = false;
		public bool visitedShop = false;

		public Options(NorvitiaSave s)
		{
			save = s;
		}

		public float GetSoundVolume()
		{
			return soundVolume;
		}

		// Sound effects follow the listener volume; the music sources ignore it (AudioManager).
		public void SetSoundVolume(float v)
		{
			soundVolume = v;
			AudioListener.volume = v;
		}

		public void Save(bool saveToiCloud = true)
		{
			foreach (FieldInfo f in GetSavedFields())
			{
				string key = prefixSave + f.Name;
				object value = f.GetValue(this);
				if (f.FieldType == typeof(bool))
				{
					save.SetBool(key, (bool)value, saveToiCloud);
				}
				else if (f.FieldType == typeof(float))
				{
					save.SetFloat(key, (float)value, saveToiCloud);
				}
				else if (f.FieldType == typeof(string))
				{
					save.SetString(key, (string)value, saveToiCloud);
				}
				else
				{
					// Reached by int and enum fields; Convert.ToInt32 turns an enum into its
					// underlying number.
					save.SetInt(key, Convert.ToInt32(value), saveToiCloud);
				}
			}
			// Writes PlayerPrefs to disk once, after all the fields are set.
			PlayerPrefs.Save();
		}

		public void Load()
		{
			foreach (FieldInfo f in GetSavedFields())
			{
				string key = prefixSave + f.Name;
				object value = f.GetValue(this);
				if (f.FieldType == typeof(bool))
				{
					f.SetValue(this, save.GetBool(key, (bool)value));
				}
				else if (f.FieldType == typeof(float))
				{
					f.SetValue(this, save.GetFloat(key, (float)value));
				}
				else if (f.FieldType == typeof(string))
				{
					f.SetValue(this, save.GetString(key, (string)value));
				}
				else if (f.FieldType.IsEnum)
				{
					// Enum.ToObject turns the stored int back into the enum, even when the number
					// has no named member.
					f.SetValue(this, Enum.ToObject(f.FieldType, save.GetInt(key, Convert.ToInt32(value))));
				}
				else
				{
					// Only int fields reach this branch, because GetSavedFields admits no other
					// types.
					f.SetValue(this, save.GetInt(key, (int)value));
				}
			}
			// Reflection only stored the loaded value; this call applies it to
			// AudioListener.volume.
			SetSoundVolume(soundVolume);
		}

		FieldInfo[] GetSavedFields()
		{
			// The save field is excluded because its type is NorvitiaSave, and prefixSave is
			// excluded because a const is static and the Instance flag leaves it out.
			return Array.FindAll(GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
				f => f.FieldType == typeof(int) || f.FieldType == typeof(bool) || f.FieldType == typeof(float) || f.FieldType == typeof(string) || f.FieldType.IsEnum);
		}
	}
}
