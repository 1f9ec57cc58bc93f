// Saved settings: the Observable prefs over MKPlayerPrefs, and MKAndroidPrefs' migration of a
// legacy save file, which runs once a process and so is tried in the built host's own process.
using System;
using System.IO;
using TorvaRa;
using UnityEngine;
using Xunit;

public class PrefsTests : Play
{
    [Fact]
    public void PrefsSaveAtOnceFollowTheirKeyAndComeBackAfterARestart()
    {
        // The Kind is also checked below, because DateTime equality compares ticks only and
        // ignores Kind.
        var date = new DateTime(2024, 2, 29, 13, 45, 7, DateTimeKind.Utc);
        var number = new ObservablePrefInt("Test_Int", 3);
        // A second pref on the same key with no default reads the first one's value, since each
        // write is saved at once under the shared key.
        var same = new ObservablePrefInt("Test_Int");
        int changes = 0;
        number.AddObserver(() => changes++);
        Assert.Equal(3, number.Value);
        // Setting the same value twice notifies the observer only once, so the observer counts
        // only real changes.
        number.Value = 8;
        number.Value = 8;
        Assert.Equal(1, changes);
        Assert.Equal(8, same.Value);
        new ObservablePrefFloat("Test_Float").Value = 2.5f;
        new ObservablePrefBool("Test_Bool").Value = true;
        new ObservablePrefString("Test_String").Value = "hi";
        new ObservablePrefEnum<BoostType>("Test_Enum").Value = BoostType.Magnet;
        new ObservablePrefDateTime("Test_Date").Value = date;
        // The dictionary makes one pref per key under the Test_Step_ prefix and returns the same
        // instance for repeated lookups; keys that were never set take the default true.
        var steps = new ObservablePrefDictionary<ObservablePrefBool, bool>("Test_Step_", true);
        Assert.Same(steps["A"], steps["A"]);
        Assert.True(steps["B"].Value);
        steps["A"].Value = false;

        // Reading after Engine.Reset checks what each pref stored, including the dictionary entry
        // read back through a plain pref on the prefixed key Test_Step_A.
        Engine.Reset();
        Assert.Equal(8, new ObservablePrefInt("Test_Int").Value);
        Assert.Equal(2.5f, new ObservablePrefFloat("Test_Float").Value);
        Assert.True(new ObservablePrefBool("Test_Bool").Value);
        Assert.Equal("hi", new ObservablePrefString("Test_String").Value);
        Assert.Equal(BoostType.Magnet, new ObservablePrefEnum<BoostType>("Test_Enum").Value);
        Assert.Equal(date, new ObservablePrefDateTime("Test_Date").Value);
        Assert.Equal(DateTimeKind.Utc, new ObservablePrefDateTime("Test_Date").Value.Kind);
        Assert.False(new ObservablePrefBool("Test_Step_A", true).Value);
        Assert.False(new ObservablePrefDictionary<ObservablePrefBool, bool>("Test_Step_", true)["A"].Value);
    }

    string SaveFile => Path.Combine(dataPath, "savefile");

    /// <summary>
    /// Starts and quits the built host in a process of its own on this test's saved-data folder,
    /// holding a legacy save file and, unless null, the code version of the last launch; then
    /// reads back what it saved.
    /// </summary>
    void StartWithLegacySave(string lastVersion, string save)
    {
        // The legacy file goes in the folder the child process uses as its data path, and a stored
        // code version stands for an earlier launch; afterwards the child is expected to have
        // recorded version 1.0.
        Directory.CreateDirectory(dataPath);
        File.WriteAllText(SaveFile, save);
        if (lastVersion != null) PlayerPrefs.SetString("MKPlayerPrefs/codeVersion", lastVersion);
        PlayerPrefs.Save();
        RunHostProcess("quit");
        // The reset lets this process read back the prefs that the child process wrote.
        Engine.Reset();
        Assert.Equal("1.0", PlayerPrefs.GetString("MKPlayerPrefs/codeVersion"));
    }

    [Fact]
    public void AFirstLaunchMigratesACommaSeparatedSaveByTheTypeEachValueReadsAs()
    {
        // Each line splits at its first comma only, so the name keeps its comma and space; each
        // value is stored as an int, float or string by what it parses as. A line with no
        // separator is skipped, and the file is deleted afterwards.
        StartWithLegacySave(null, "Legacy_Coins,120\nLegacy_Volume,0.5\nLegacy_Name,Ann, Lee\nLegacy_NoValue\n");
        Assert.Equal(120, PlayerPrefs.GetInt("Legacy_Coins"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Legacy_Volume"));
        Assert.Equal("Ann, Lee", PlayerPrefs.GetString("Legacy_Name"));
        Assert.False(PlayerPrefs.HasKey("Legacy_NoValue"));
        Assert.False(File.Exists(SaveFile));
    }

    [Fact]
    public void ASaveFromBeforeVersionOneIsReadWithPipes()
    {
        // When the recorded version is 0.9 the separator is the pipe, so the comma line is not
        // migrated.
        StartWithLegacySave("0.9", "Legacy_Coins|7\nLegacy_Comma,5\n");
        Assert.Equal(7, PlayerPrefs.GetInt("Legacy_Coins"));
        Assert.False(PlayerPrefs.HasKey("Legacy_Comma"));
        Assert.False(File.Exists(SaveFile));
    }

    [Fact]
    public void FromVersionOneOnTheLegacySaveIsLeftAlone()
    {
        // At version 1.0 no migration runs and the file stays in place.
        StartWithLegacySave("1.0", "Legacy_Coins|7\n");
        Assert.False(PlayerPrefs.HasKey("Legacy_Coins"));
        Assert.True(File.Exists(SaveFile));
    }
}
