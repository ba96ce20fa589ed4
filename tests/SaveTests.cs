/*
 * Checks the typed save store: values set and flushed by one instance are read back by a new one
 * after a restart on the same prefs, unsaved keys give the caller's default, and a getter with the
 * cloud flag returns the value stored under the ICLOUD_PREFIX key.
 */
using System;
using Norvitia;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void ValuesWrittenByOneRunAreReadByTheNext()
	{
		// Restart later reuses the prefs returned here, so the second half reads what the first
		// half wrote.
		string prefs = TestSupport.NewInstall();
		NorvitiaSave save = new NorvitiaSave();
		kTimer timer = new kTimer();
		timer.Start(10f);
		DateTime when = new DateTime(2026, 12, 13, 10, 30, 15, 250);
		save.SetInt("i", 42);
		save.SetFloat("f", 1.5f);
		save.SetBool("b", true);
		save.SetString("s", "zombies");
		save.SetVector3("v", new Vector3(1, 2, 3));
		save.SetKTimer("t", timer);
		save.SetDateTime("d", when);
		PlayerPrefs.Save();

		TestSupport.Restart(prefs);
		save = new NorvitiaSave();
		Assert.Equal(42, save.GetInt("i"));
		Assert.Equal(1.5f, save.GetFloat("f"));
		Assert.True(save.GetBool("b"));
		Assert.Equal("zombies", save.GetString("s"));
		Assert.Equal(new Vector3(1, 2, 3), save.GetVector3("v"));
		Assert.Equal(10f, save.GetKTimer("t").GetLength());
		Assert.Equal(when, save.GetDateTime("d"));
	}

	[Fact]
	public void AKeyNeverSavedGivesTheCallersDefault()
	{
		TestSupport.NewInstall();
		NorvitiaSave save = new NorvitiaSave();
		Assert.Equal(7, save.GetInt("missing", 7));
		Assert.Equal(2.5f, save.GetFloat("missing", 2.5f));
		Assert.True(save.GetBool("missing", true));
		Assert.Equal("none", save.GetString("missing", "none"));
		// Timers and dates take no default here: a missing timer gives null and a missing date
		// gives zero ticks.
		Assert.Null(save.GetKTimer("missing"));
		Assert.Equal(new DateTime(0), save.GetDateTime("missing"));
	}

	[Fact]
	public void ACloudCheckMergesTheValueStoredUnderTheCloudKey()
	{
		TestSupport.NewInstall();
		NorvitiaSave save = new NorvitiaSave();
		string ic = NorvitiaSave.ICLOUD_PREFIX;
		save.SetInt("i", 3);
		save.SetInt(ic + "i", 9);
		save.SetFloat("f", 1.5f);
		save.SetFloat(ic + "f", 2.5f);
		save.SetBool("b", false);
		save.SetBool(ic + "b", true);
		save.SetString("s", "");
		save.SetString(ic + "s", "zombies");
		// Both keys hold values, 3 and 9, and with the cloud flag the getter returns 9; the two
		// further flags still give 9, and an empty local string also yields to the prefixed
		// "zombies".
		Assert.Equal(9, save.GetInt("i", 0, true));
		Assert.Equal(9, save.GetInt("i", 0, true, false, true));
		Assert.Equal(2.5f, save.GetFloat("f", 0f, true));
		Assert.True(save.GetBool("b", false, true));
		Assert.Equal("zombies", save.GetString("s", "none", true));
	}
}
