/*
 * Builds a catalogue of ten equipment items and eight upgrades, loads each one's owned count from
 * a shared save object, and tracks which equipment sits in three selection slots. AddonManager
 * owns the arrays and passes itself to every Equipment and Upgrade, so each can read and write its
 * count through the manager's save field under a prefix plus its short id. SelectionManager stores
 * the slot contents as integer enum values under per-index keys. Selecting, consuming and
 * deselecting equipment all go through AddonManager, which writes the slots back at once; Save and
 * Load walk the whole catalogue.
 */
using UnityEngine;
using System;
using JsonFx.Json;

//================================================================
public class AddonManager
{
	#region MEMBERS

	/// <summary>
	/// Filled in a fixed order by the constructor; the lookup methods scan it and return the first
	/// entry with a matching type.
	/// </summary>
	public Equipment[]		equipment;
	public Upgrade[]		upgrades;

	/// <summary>
	/// Must be assigned before any Equipment or Upgrade is built, because their constructors call
	/// Load, which reads through this field.
	/// </summary>
	public Norvitia.NorvitiaSave	save;
	
	public SelectionManager selectionManager;

	/// <summary>
	/// Matches the ten entries the constructor writes; a larger value without more entries would
	/// leave null elements that Save and Load dereference.
	/// </summary>
	public const int numEquipment = 10;
	public const int numUpgrade = 8;
	/// <summary>
	/// Equals numEquipment plus numUpgrade.
	/// </summary>
	public const int numShopItems = 18;
	
	/// <summary>
	/// Persisted keys are this prefix followed by an item's id, so changing either leaves
	/// previously saved counts under keys nothing reads.
	/// </summary>
	public const string prefixEquipment = "s.ccea.c.";
	public const string prefixUpgrade = "s.cauc.n.";
	
	public const int KillBoost1Count = 100;
	public const int KillBoost2Count = 500;
	public const int KillBoostPointsPerKill = 0;
	public const int KillsBonus250Sum = 25000;

	public const int DoubleCoinsLevel1 = 1000;
	public const int DoubleCoinsLevel2 = 800;
	public const int DoubleCoinsLevel3 = 600;

	public static int KillBoostAmount = 0;
	public static int KillBoostPoints = 0;
	public static bool KillsBonus25Active = false;
	
	/// <summary>
	/// Points at the ScoreBonus entry, captured right after it is created.
	/// </summary>
	private Upgrade quickPointsbonus;
	
	#endregion
	
	#region PUBLIC METHODS
	
	//================================================================
	public AddonManager(Norvitia.NorvitiaSave s)
	{
		// Save is set first, then SelectionManager is created, and its constructor loads the slots
		// from this save object.
		save = s;
		selectionManager = new SelectionManager(save);
		
		int index = 0;
		
		equipment = new Equipment[numEquipment];

		index = 0;
		// Each id string here is what Equipment.GetTypeFromString maps back to the type, compared
		// case-insensitively.
		equipment[index] = new Equipment(Equipment.Type.Cannon,		"CA",	"item cannons",				this,	"item cannons description",				1500,"equipment-cannons", true);
		index++;
		equipment[index] = new Equipment(Equipment.Type.ZBomb,		"ZB",	"item zombie bomb",			this,	"item zombie bomb description",			1500,"equipment-zbomb", true);
		index++;
		equipment[index] = new Equipment(Equipment.Type.FasterTrains,"FT",	"item faster trains",		this,	"item faster trains description",		1500,"equipment-fastertrains", true);
		index++;
		equipment[index] = new Equipment(Equipment.Type.StartupPowerup,"SP","item startup powerup",		this,	"item startup powerup description",		500,"equipment-startuppowerup");
		index++;
		equipment[index] = new Equipment(Equipment.Type.KillsBonus250,"KB",	"item kills bonus",			this,	"item kills bonus description",			1000,"equipment-killbonus");
		index++;
		equipment[index] = new Equipment(Equipment.Type.KillBoost1,	"K1",	"item kill boost 100",		this,	"item kill boost 100 description",		250,"equipment-killboost1");
		index++;
		equipment[index] = new Equipment(Equipment.Type.KillBoost2,	"K2",	"item kill boost 500",		this,	"item kill boost 500 description",		1800,"equipment-killboost2");
		index++;
		// The only entry created with visibleInStore false; all others are visible, explicitly or
		// by the default.
		equipment[index] = new Equipment(Equipment.Type.WaveBoost1,	"W1",	"item wave boost 2",		this,	"item wave boost 2 description",		500,"equipment-waveboost1", false);
		index++;
		equipment[index] = new Equipment(Equipment.Type.WaveBoost2,	"W2",	"item wave boost 4",		this,	"item wave boost 4 description",		1500,"equipment-waveboost2");
		index++;
		equipment[index] = new Equipment(Equipment.Type.OneMoreRound,"MR",	"item one more round",		this,	"item one more round description",		2000,"equipment-onemoreround");
		index++;
		
		upgrades = new Upgrade[numUpgrade];
		
		index = 0;
		// The int array, level count and sprite array are stored as given; Load keeps the saved
		// level below the level count.
		upgrades[index] = new Upgrade(Upgrade.Type.EquipmentSlot,	"UES",	"upgrade slot",			this,	"upgrade slot description",				new int[]{ 5000 },											2,			new string[]{"upgrade-equipmentslot"});
		index++;
		upgrades[index] = new Upgrade(Upgrade.Type.ScoreBonus,		"USB",	"upgrade score",		this,	"upgrade score description",			new int[]{ 4000, 15000 },3,			new string[]{"upgrade-scorebonus1", "upgrade-scorebonus2"});
		// Keeps a direct reference so GetUpgradeLevelQuickBonusPoints needs no search.
		quickPointsbonus = upgrades[index];
		index++;
		upgrades[index] = new Upgrade(Upgrade.Type.FireTrain,		"UFT",	"upgrade fire",			this,	"upgrade fire description",				new int[]{ 4000, 8000, 20000 },4,			new string[]{"upgrade-firetrain1", "upgrade-firetrain2", "upgrade-firetrain3"});
		index++;
		upgrades[index] = new Upgrade(Upgrade.Type.SlowMotion,		"USM",	"upgrade slow",			this,	"upgrade slow description",				new int[]{ 4000, 8000, 20000 },4,		new string[]{"upgrade-slowmotion1", "upgrade-slowmotion2", "upgrade-slowmotion3"});
		index++;
		upgrades[index] = new Upgrade(Upgrade.Type.MassDeath,		"UMD",	"upgrade massdeath",	this,	"upgrade massdeath description",		new int[]{ 3000, 6000, 20000 },4,	new string[]{"upgrade-massdeath1", "upgrade-massdeath2", "upgrade-massdeath3"});
		index++;
		upgrades[index] = new Upgrade(Upgrade.Type.FinalScoreBoost,	"UFB",	"upgrade bonus",		this,	"upgrade bonus description",			new int[]{ 3000, 8000, 20000 },4,	new string[]{"upgrade-finalscoreboost", "upgrade-finalscoreboost", "upgrade-finalscoreboost"});
		index++;
		upgrades[index] = new Upgrade(Upgrade.Type.MoreBonutItems,	"UBI",	"upgrade powerups",		this,	"upgrade powerups description",			new int[]{ 3000, 8000, 15000 },4,	new string[]{"upgrade-morebonusitems", "upgrade-morebonusitems", "upgrade-morebonusitems"});
		index++;
		upgrades[index] = new Upgrade(Upgrade.Type.DoubleCoins,		"UDC",	"upgrade coins",		this,	"upgrade coins description",			new int[]{ 5000, 10000, 20000 },4,	new string[]{"upgrade-doublecoins", "upgrade-doublecoins", "upgrade-doublecoins"});
		index++;
	}
	
	//================================================================
	public void SelectEquipment(int slot, Equipment.Type t)
	{
		// Clears every slot holding t, so an item occupies at most one slot, and also clears the
		// other member of the KillBoost1/KillBoost2 pair and of the WaveBoost1/WaveBoost2 pair, so
		// one of each pair stays selected. Example: slots [KillBoost1, ZBomb, None] and
		// SelectEquipment(2, KillBoost2) end as [None, ZBomb, KillBoost2].
		for(int i=0; i<selectionManager.selected.Length; ++i)
		{
			if(selectionManager.selected[i] == t)//deiindividualizam daca e deja selectata totusi
			{
				selectionManager.selected[i] = Equipment.Type.None;
			}
			if(t == Equipment.Type.KillBoost1 && selectionManager.selected[i] == Equipment.Type.KillBoost2)
			{
				selectionManager.selected[i] = Equipment.Type.None;
			}
			if(t == Equipment.Type.KillBoost2 && selectionManager.selected[i] == Equipment.Type.KillBoost1)
			{
				selectionManager.selected[i] = Equipment.Type.None;
			}
			
			if(t == Equipment.Type.WaveBoost1 && selectionManager.selected[i] == Equipment.Type.WaveBoost2)
			{
				selectionManager.selected[i] = Equipment.Type.None;
			}
			if(t == Equipment.Type.WaveBoost2 && selectionManager.selected[i] == Equipment.Type.WaveBoost1)
			{
				selectionManager.selected[i] = Equipment.Type.None;
			}
		}
		
		// An out-of-range slot such as -1 skips placement, so the call then only removes t and its
		// paired type from the slots.
		if(slot > -1 && slot < selectionManager.selected.Length)
			selectionManager.selected[slot] = t;
		
		selectionManager.Save();
	}
	
	//================================================================
	public void ConsumeEquipment(Equipment.Type t)
	{
		// Example: a count of 1 becomes 0, so the type is removed from every slot and the count
		// stays 0; a count already at 0 goes to -1 and is reset to 0.
		for(int i=0; i<equipment.Length; ++i)
		{
			if(equipment[i].type == t)
			{
				equipment[i].count--;
				if(equipment[i].count <= 0)
				{
					DeSelectEquipment(t);
					equipment[i].count = 0;
				}
			}
		}
		// Persists every equipment and upgrade count, not only the one that changed.
		Save();
	}
	
	//================================================================
	public void DeSelectEquipment(Equipment.Type t)
	{
		for(int i=0; i<selectionManager.selected.Length; ++i)
		{
			if(selectionManager.selected[i] == t)
			{
				selectionManager.selected[i] = Equipment.Type.None;
			}
		}
		selectionManager.Save();
	}
	
	//=====================================================================================================
	public void Save()
	{
		// Each item writes its own key; the selection slots are saved separately by
		// SelectionManager.
		if(equipment != null)
			foreach(Equipment e in equipment)
				e.Save();
		if(upgrades != null)
			foreach(Upgrade u in upgrades)
				u.Save();
	}
	
	//=====================================================================================================
	public void Load(bool checkIcloud)
	{
		// Slots load first, then equipment counts, then upgrade levels; the flag is passed
		// unchanged to every item's Load.
		if(selectionManager != null)
			selectionManager.Load(checkIcloud);
							
		if(equipment != null)
			foreach(Equipment e in equipment)
				e.Load(checkIcloud);
		
		if(upgrades != null)
			foreach(Upgrade u in upgrades)
				u.Load(checkIcloud);
	}
	
	//=====================================================================================================
	public int GetUpgradeLevel(Upgrade.Type type)
	{
		// Returns the level of the first upgrade with that type, or 0 when none matches.
		if(upgrades != null)
			foreach(Upgrade u in upgrades)
				if(u.type == type)
					return u.count;
		return 0;
	}
	
	//=====================================================================================================
	public Equipment GetEquipment(Equipment.Type type)
	{
		// Returns null when no entry has the type, for example Equipment.Type.None, so callers
		// must check.
		if(equipment != null)
			foreach(Equipment e in equipment)
				if(e.type == type)
					return e;
		return null;
	}
	
	//=====================================================================================================
	public Upgrade GetUpgrade(Upgrade.Type type)
	{
		if(upgrades != null)
			foreach(Upgrade u in upgrades)
				if(u.type == type)
					return u;
		return null;
	}
	
	//=====================================================================================================
	public int GetUpgradeLevelQuickBonusPoints()
	{
		// Level of the ScoreBonus upgrade, read straight from the stored reference.
		return quickPointsbonus.count;
	}
	#endregion
}
//================================================================
public class SelectionManager
{
	/// <summary>
	/// Three slots; an empty slot holds Equipment.Type.None.
	/// </summary>
	public Equipment.Type[] selected;
	private Norvitia.NorvitiaSave save;
		
	//================================================================
	public SelectionManager(Norvitia.NorvitiaSave s)
	{
		save = s;
		// Load overwrites every slot right after this fill, falling back to 0 when a key is
		// absent.
		selected = new Equipment.Type[3];
		selected[0] = Equipment.Type.None;
		selected[1] = Equipment.Type.None;
		selected[2] = Equipment.Type.None;
		Load(false);
	}
	
	//================================================================
	public bool IsSelected(Equipment.Type type)
	{
		// True if any of the slots holds the type.
		for(int i=0; i<selected.Length; ++i)
		{
			if(selected[i] == type)
				return true;
		}
		return false;
	}
	
	//================================================================
	public void Save()
	{
		// Each slot is stored as its enum's integer under a key ending in the slot index.
		for(int i=0; i<selected.Length; ++i)
			save.SetInt("s.csme.e."+i, (int)selected[i], true);
	}
	
	//================================================================
	public void Load(bool checkIcloud)
	{
		// Casts the stored int back to the enum; the default 0 yields None because None is
		// declared as 0.
		for(int i=0; i<selected.Length; ++i)
			selected[i] = (Equipment.Type)save.GetInt("s.csme.e."+i, 0, checkIcloud, true, false);//DEFAULT 0
	}
}

//================================================================
public class Equipment
{
	#region MEMBERS
	
	/// <summary>
	/// SelectionManager persists these members as integers, so inserting a member before others
	/// shifts their values and changes what already-saved slots decode to.
	/// </summary>
	public enum	Type
	{
		None = 0,
		ZBomb,
		KillBoost1,
		KillBoost2,
		WaveBoost1,
		WaveBoost2,
		FasterTrains,
		StartupPowerup,
		KillsBonus250,
		OneMoreRound,
		Cannon
	}
	
	public Type type;
	public int count;
	public string name = string.Empty;
	public string id;
	public string description;
	public string spriteName;
	public int p;
	public bool visibleInStore = true;
	
	private AddonManager manager;
	
	
	#endregion
	
	#region PUBLIC METHODS
	
	//================================================================
	public Equipment(Type t, string i, string theName, AddonManager m, string theDescription, int theP, string theSpriteName, bool isVisibleInStore = true)
	{
		type = t;
		id = i;
		name = theName;
		manager = m;
		description = theDescription;
		p = theP;
		spriteName = theSpriteName;
		visibleInStore = isVisibleInStore;
		// Reads the saved count during construction, so the manager passed in must already hold
		// its save object.
		Load(false);
	}
	
	//================================================================
	public void Load(bool checkIcloud)
	{
		// A missing key gives a count of 0.
		count = manager.save.GetInt(AddonManager.prefixEquipment + id, 0, checkIcloud, true, false);
	}
	
	//================================================================
	public void Save()
	{
		manager.save.SetInt(AddonManager.prefixEquipment + id, count, true);
	}
	
	//================================================================
	public static Type GetTypeFromString(string theTextType)
	{
		Type ret = Type.None;
		// Lower-casing makes matching case-insensitive, so "CA" and "ca" both give Cannon; any
		// unknown string falls through to None, and a null argument throws when ToLower is called.
		switch(theTextType.ToLower())
		{
		case "ca":
			ret = Type.Cannon;
			break;
		case "zb":
			ret = Type.ZBomb;
			break;
		case "k1":
			ret = Type.KillBoost1;
			break;
		case "k2":
			ret = Type.KillBoost2;
			break;
		case "w1":
			ret = Type.WaveBoost1;
			break;
		case "w2":
			ret = Type.WaveBoost2;
			break;
		case "ft":
			ret = Type.FasterTrains;
			break;
		case "sp":
			ret = Type.StartupPowerup;
			break;
		case "kb":
			ret = Type.KillsBonus250;
			break;
		case "mr":
			ret = Type.OneMoreRound;
			break;
		}
		return ret;
	}
	#endregion
}
//================================================================
public class Upgrade
{
	#region MEMBERS
	
	public enum Type
	{
		None = 0,
		FireTrain,
		SlowMotion,
		MassDeath,
		ScoreBonus,
		FinalScoreBoost,
		EquipmentSlot,
		MoreBonutItems,
		DoubleCoins
	}
	
	public Type type;
	public int count;
	public string name = string.Empty;
	public string description = string.Empty;
	public string id;
	public int[] p;
	public string[] spriteName;
	/// <summary>
	/// Levels run from 0 to numLevels-1; Load clamps to that top.
	/// </summary>
	public int numLevels;
	
	private AddonManager manager;
	
	#endregion
	
	#region PUBLIC METHODS
	
	//================================================================
	public Upgrade(Type t, string i, string theName, AddonManager m, string theDescription, int[] theP, int theNumLevels, string[] theSpriteName)
	{
		type = t;
		id = i;
		name = theName;
		manager = m;
		description = theDescription;
		p = theP;
		numLevels = theNumLevels;
		spriteName = theSpriteName;
		// Like Equipment, loads its level immediately through the manager's save object.
		Load(false);
	}

	//================================================================
	public string GetDescription(int theLevel)
	{
		string ret = Norvitia.Globals.sp.GameTextCore.GetText(description);
		// The localized text holds one line per level, separated by CRLF.
		string[] arrStr = ret.Split(new []{"\r\n"}, StringSplitOptions.None);
		int newLevel = theLevel;
		// Levels past the last line reuse it: with three lines, theLevel 5 becomes index 2.
		if(newLevel > arrStr.Length-1)
			newLevel = arrStr.Length-1;
		
		ret = arrStr[newLevel];
		return ret;
	}
	
	//================================================================
	public void Load(bool checkIcloud)
	{
		count = manager.save.GetInt(AddonManager.prefixUpgrade + id, 0, checkIcloud, true, false);
		// Example: numLevels 4 and a saved 7 load as 3; the clamped value is only written back on
		// the next Save.
		if(count >= numLevels)
			count = numLevels-1;
	}
	
	//================================================================
	public void Save()
	{
		// Written under prefixUpgrade plus id, which differs from the equipment prefix, so upgrade
		// and equipment keys do not collide.
		manager.save.SetInt(AddonManager.prefixUpgrade + id, count, true);
	}
	
	//================================================================
	public static Type GetTypeFromString(string theTextType)
	{
		Type ret = Type.None;
		// Same case-insensitive matching as Equipment.GetTypeFromString, mapping upgrade ids such
		// as "UFT" to their types and anything else to None.
		switch(theTextType.ToLower())
		{
		case "uft":
			ret = Type.FireTrain;
			break;
		case "usm":
			ret = Type.SlowMotion;
			break;
		case "umd":
			ret = Type.MassDeath;
			break;
		case "usb":
			ret = Type.ScoreBonus;
			break;
		case "ufb":
			ret = Type.FinalScoreBoost;
			break;
		case "ues":
			ret = Type.EquipmentSlot;
			break;
		case "ubi":
			ret = Type.MoreBonutItems;
			break;
		case "udc":
			ret = Type.DoubleCoins;
			break;
		}
		return ret;
	}
	#endregion
}
