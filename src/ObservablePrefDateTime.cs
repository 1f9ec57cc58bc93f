/*
 * Loads and saves a DateTime under its key through MKPlayerPrefs, and falls back to the default
 * when nothing is stored.
 */
using System;
using TorvaRa;

/// <summary>
/// Represents a DateTime stored in player prefs.
/// </summary>
public class ObservablePrefDateTime : ObservablePref<DateTime>
{
    public ObservablePrefDateTime()
    {

    }

    /// <summary>
    /// new DateTime() equals DateTime.MinValue, so that is the default when none is given.
    /// </summary>
    public ObservablePrefDateTime(string key, DateTime defaultValue = new DateTime())
        : base(key, defaultValue)
    {

    }

    protected override void LoadPref()
    {
        value = MKPlayerPrefs.GetDate(key, defaultValue);
    }

    protected override void SavePref()
    {
        MKPlayerPrefs.SetDate(key, value);
        MKPlayerPrefs.Save(true);
    }
}
